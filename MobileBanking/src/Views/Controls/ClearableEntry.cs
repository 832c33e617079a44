/*
 * Wraps an Entry in an AbsoluteLayout with a clear button drawn over its right edge. Assigning
 * Entry makes it fill the layout behind the button and hooks its TextChanged, so the button shows
 * only while there is text. Tapping the button empties the text and refocuses the entry.
 */
using FFImageLoading.Svg.Forms;
using MobileBanking.Extensions;
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    /// <summary>
    /// Lets XAML nest the Entry directly as content.
    /// </summary>
    [ContentProperty(nameof(Entry))]
    public class ClearableEntry : ContentView
    {
        public static readonly BindableProperty EntryProperty =
            BindableProperty.Create(nameof(Entry), typeof(Entry), typeof(ClearableEntry), default(Entry),
                propertyChanged: EntryChanged);

        private AbsoluteLayout _layout;
        /// <summary>
        /// Tap area of the clear button; it starts hidden until the entry has text.
        /// </summary>
        private AbsoluteLayout _button;

        public ClearableEntry()
        {
            _layout = new AbsoluteLayout();
            _button = new AbsoluteLayout
            {
                Margin = new Thickness(4),
                BindingContext = this,
                IsVisible = false
            };

            var tap = new TapGestureRecognizer();
            tap.Tapped += Button_Tapped;
            _button.GestureRecognizers.Add(tap);

            var icon = new SvgCachedImage
            {
                Source = SvgImageSource.FromResource("MobileBanking.Resources.clear.svg")
            };
            // The icon is 16 by 16 and centred by the proportional position .5, .5.
            AbsoluteLayout.SetLayoutBounds(icon, new Rectangle(.5, .5, 16, 16));
            AbsoluteLayout.SetLayoutFlags(icon, AbsoluteLayoutFlags.PositionProportional);

            _button.Children.Add(icon);

            // An X of 1 with a proportional flag pins the button to the right edge; the width is
            // an absolute 40 plus the 4 + 4 margin, so 48, and the height is the full layout
            // height.
            AbsoluteLayout.SetLayoutBounds(_button,
                new Rectangle(1, 0, 40 + _button.Margin.Left + _button.Margin.Right, 1));

            AbsoluteLayout.SetLayoutFlags(_button, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.HeightProportional | AbsoluteLayoutFlags.XProportional);

            _layout.Children.Add(_button);

            Content = _layout;
        }

        private void Button_Tapped(object sender, System.EventArgs e)
        {
            Entry.Text = string.Empty;
            Entry.Focus();
        }

        public Entry Entry
        {
            get => (Entry)GetValue(EntryProperty);
            set => SetValue(EntryProperty, value);
        }

        /// <summary>
        /// Sizes the new entry to fill the layout, detaches the old entry's handler and view, then
        /// inserts the new entry at index 0 so the button, added earlier, stays drawn on top.
        /// </summary>
        private static void EntryChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ClearableEntry)bindable;
            var newEntry = (Entry)newValue;

            AbsoluteLayout.SetLayoutBounds(newEntry, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(newEntry,
                AbsoluteLayoutFlags.All);

            if (oldValue != null)
            {
                ((Entry)oldValue).TextChanged -= view.EntryTextChanged;
                view._layout.Children.Remove((Entry)oldValue);
            }

            newEntry.TextChanged += view.EntryTextChanged;

            // Sets visibility right away, since TextChanged fires only on later edits.
            view._button.IsVisible = !string.IsNullOrEmpty(newEntry.Text);
            view._layout.Children.Insert(0, newEntry);
            view.ForceLayout();
        }

        private void EntryTextChanged(object sender, TextChangedEventArgs e)
        {
            _button.IsVisible = !string.IsNullOrEmpty(((Entry)sender).Text);
        }
    }
}
