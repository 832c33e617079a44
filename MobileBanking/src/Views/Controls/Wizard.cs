/*
 * Draws a horizontal step indicator: a row of circles joined by gray lines above a row of step
 * names. The control keeps the ItemStepChanged event of StepDefinitions wired to
 * OnStepDefinitionsChanged, which clears both rows and rebuilds them from the collection and
 * ActiveStepIndex. Steps before the active index get a tinted circle with a checkmark. The active
 * step gets a tinted circle with its number and a bold name. Later steps get a gray circle with a
 * white number.
 */
using System;

using MobileBanking.Definitions;
using MobileBanking.Extensions;

using Xamarin.Forms;

using FFSvgImage = FFImageLoading.Svg.Forms.SvgCachedImage;

namespace MobileBanking.Views.Controls
{
    public class Wizard : ContentView
    {
        public static readonly BindableProperty StepDefinitionsProperty =
            BindableProperty.Create(nameof(StepDefinitions),
                typeof(StepDefinitionCollection),
                typeof(Wizard),
                null,
                BindingMode.OneWay,
                propertyChanged: OnStepDefinitionsPropertyChanged,
                defaultValueCreator: (bindable) =>
                {
                    var definitions = new StepDefinitionCollection();
                    definitions.ItemStepChanged += ((Wizard)bindable).OnStepDefinitionsChanged;
                    return definitions;
                });
        public static BindableProperty ActiveStepIndexProperty =
            BindableProperty.Create(nameof(ActiveStepIndex),
                typeof(int),
                typeof(Wizard),
                default(int),
                BindingMode.OneWay);

        private static void OnStepDefinitionsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Moves the subscription from the old collection to the new one, so a replaced
            // collection stops redrawing this control, then redraws at once for the new contents.
            if (oldValue != null)
                (oldValue as StepDefinitionCollection).ItemStepChanged -= ((Wizard)bindable).OnStepDefinitionsChanged;
            if (newValue != null)
            {
                var wizard = (Wizard)bindable;
                (newValue as StepDefinitionCollection).ItemStepChanged += wizard.OnStepDefinitionsChanged;
                wizard.OnStepDefinitionsChanged(newValue, EventArgs.Empty);
            }
        }
       
        public StepDefinitionCollection StepDefinitions
        {
            get => (StepDefinitionCollection)GetValue(StepDefinitionsProperty);
            set => SetValue(StepDefinitionsProperty, value);
        }

        public int ActiveStepIndex
        {
            get => (int)GetValue(ActiveStepIndexProperty);
            set => SetValue(ActiveStepIndexProperty, value);
        }

        public Wizard()
        {
            MinimumHeightRequest = 72;
            // The first child of this StackLayout holds the circles and connecting lines, and the
            // second holds the names. OnStepDefinitionsChanged finds them by these positions.
            Content = new StackLayout
            {
                Margin = new Thickness(0, 8),
                Spacing = 8
            };
            ((StackLayout)Content).Children.Add(new Grid //top
            {
                ColumnSpacing = 0
            });
            ((StackLayout)Content).Children.Add(new Grid //bottom
            {
                ColumnSpacing = 0
            });
        }

        private void OnStepDefinitionsChanged(object sender, EventArgs e)
        {
            var container = ((StackLayout)Content);
            var numbers = (Grid)container.Children[0];
            var names = (Grid)container.Children[1];

            // Both resource keys must exist in the application resources and hold Color values for
            // the casts to succeed.
            var primaryColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
            var primaryTextColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"];

            var definitions = StepDefinitions;
            var currentActiveIndex = ActiveStepIndex;

            var index = 0;

            // Both rows are emptied first, so each call rebuilds the whole indicator rather than
            // patching it.
            names.Children.Clear();
            numbers.Children.Clear();
            foreach (var stepDefinition in definitions)
            {
                var name = new Label
                {
                    FontSize = 15,
                    Text = stepDefinition.Name,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                if (currentActiveIndex == index)
                    name.FontAttributes = FontAttributes.Bold;
                // Each step starts three grid columns after the previous one and spans two of
                // them: step 0 uses columns 0–1, step 1 uses columns 3–4 and step 2 uses columns
                // 6–7.
                var column = (index + 1) * 3 - 3;
                names.Children.Add(name, column, column + 2, 0, 1);

                var numberContainer = new Grid();

                var circle = new FFSvgImage
                {
                    Source = FFImageLoading.Svg.Forms.SvgImageSource.FromResource("MobileBanking.Resources.circle.svg"),
                    HeightRequest = 30
                };
                // Completed and active steps, with index up to ActiveStepIndex, are tinted with
                // PrimaryColor. Later steps use an opaque gray.
                circle.Transformations.Add(currentActiveIndex >= index
                    ? new FFImageLoading.Transformations.TintTransformation(primaryColor.ToHexString(true)) { EnableSolidColor = true }
                    : new FFImageLoading.Transformations.TintTransformation(112, 112, 112, 255) { EnableSolidColor = true });
                numberContainer.Children.Add(circle);

                // Only steps before the active one show the checkmark. The active step and later
                // steps show their one-based number instead.
                if (currentActiveIndex > index)
                {
                    var checkmark = new FFSvgImage()
                    {
                        Source = FFImageLoading.Svg.Forms.SvgImageSource.FromResource("MobileBanking.Resources.checkmark.svg"),
                        HeightRequest = 16,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    checkmark.Transformations.Add(new FFImageLoading.Transformations.TintTransformation(primaryTextColor.ToHexString(true))
                    { EnableSolidColor = true });
                    numberContainer.Children.Add(checkmark);
                }
                else
                {
                    numberContainer.Children.Add(new Label
                    {
                        FontSize = 15,
                        Text = (index + 1).ToString(),
                        TextColor = currentActiveIndex == index ? primaryTextColor : Color.White,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    });
                }

                numbers.Children.Add(numberContainer, column, column + 2, 0, 1);

                // No connector follows the last step. For step 0 the line spans columns 1 through
                // 3, reaching from the second column of step 0 into the first column of step 1,
                // with 20-unit side margins.
                if (index < definitions.Count - 1)
                {
                    var line = new BoxView
                    {
                        HeightRequest = 2,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(20, 0, 20, 0),
                        Color = Color.FromRgb(192, 192, 192)
                    };
                    numbers.Children.Add(line, column + 1, column + 4, 0, 1);
                }

                index++;
            }
        }
    }
}
