/*
 * Builds a collapsible accordion menu from a bound list of UserMenuItem. Assigning an
 * IEnumerable<UserMenuItem> to ItemsSource rebuilds Content as a vertical stack. AddMenuItem turns
 * each item into a row and recurses into the children of parent items. Each parent's children go
 * into a ScrollView that starts at height zero, and tapping the parent row toggles it through
 * ExecuteParentTappedCommand. Tapping a leaf row writes SelectedItem back to the binding and then
 * runs ItemSelectedCommand. Items with no name that are not parents become one-unit separator
 * lines.
 */
using System.Collections.Generic;
using FFImageLoading.Svg.Forms;
using MobileBanking.Extensions;
using HomeBanking.Api.Models.Client.User;
using Prism.Commands;
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class Menu : ScrollView
    {
        /// <summary>
        /// Every parent row registered by AddMenuItem, kept so CollapseMenu can close the ones that
        /// are open.
        /// </summary>
        readonly List<ParentMenu> _parents;
        /// <summary>
        /// Used to tint nested rows. It stays white unless the constructor switches it to black.
        /// </summary>
        readonly Color _menuFadeColor = Color.FromRgba(1, 1, 1, 1);

        public Menu()
        {
            _parents = new List<ParentMenu>();

            // Expects a Color named MenuBackgroundColor in the application resources. A light
            // background (luminosity above 0.5) gets a black tint so nested rows darken, and a
            // dark one keeps the white tint so they lighten.
            var menuBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["MenuBackgroundColor"];

            if (menuBackgroundColor.Luminosity > 0.5)
            {
                _menuFadeColor = Color.FromRgba(0, 0, 0, 1);
            }

            _parentTappedCommand = new DelegateCommand<ParentMenu>(ExecuteParentTappedCommand);
            _childTappedCommand = new DelegateCommand<UserMenuItem>(ExecuteChildTappedCommand);
        }

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: nameof(ItemsSource),
            returnType: typeof(IEnumerable<UserMenuItem>),
            declaringType: typeof(Menu),
            propertyChanged: OnItemsSourceChanged);

        public IEnumerable<UserMenuItem> ItemsSource
        {
            get
            {
                return (IEnumerable<UserMenuItem>)GetValue(ItemsSourceProperty);
            }

            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public static readonly BindableProperty ItemSelectedCommandProperty = BindableProperty.Create(
            propertyName: nameof(ItemSelectedCommand),
            returnType: typeof(System.Windows.Input.ICommand),
            declaringType: typeof(Menu));

        public System.Windows.Input.ICommand ItemSelectedCommand
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(ItemSelectedCommandProperty);
            }
            set
            {
                SetValue(ItemSelectedCommandProperty, value);
            }
        }

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            propertyName: nameof(SelectedItem),
            returnType: typeof(UserMenuItem),
            declaringType: typeof(Menu),
            defaultBindingMode: BindingMode.OneWayToSource);

        /// <summary>
        /// The binding mode is OneWayToSource, so this pushes the tapped leaf out to the view model
        /// and is not meant to be set from it.
        /// </summary>
        public UserMenuItem SelectedItem
        {
            get
            {
                return (UserMenuItem)GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Reuses the toggle handler, so each open parent closes with the same animation as a tap,
        /// and closed parents are left alone.
        /// </summary>
        public void CollapseMenu()
        {
            foreach (var menu in _parents)
            {
                if (menu.IsOpen)
                {
                    ExecuteParentTappedCommand(menu);
                }
            }
        }

        /// <summary>
        /// Builds the whole tree in a new StackLayout before assigning Content, replacing the
        /// previous menu in one step.
        /// </summary>
        private void SetMenu(IEnumerable<UserMenuItem> source)
        {
            var menu = new StackLayout()
            {
                Spacing = 0,
            };

            foreach (var item in source)
            {
                AddMenuItem(menu, item);
            }

            Content = menu;
        }

        private void AddMenuItem(StackLayout layout, UserMenuItem menuItem, int childMenuLevel = 1)
        {
            // Clamping keeps the indent margin and tint alpha from going negative.
            if (childMenuLevel < 1)
            {
                childMenuLevel = 1;
            }

            // The tint alpha grows by 0.2 per nesting level. Level 1 gives 0 (no tint), level 2
            // gives 0.2 and level 3 gives 0.4.
            var content = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba(_menuFadeColor.R, _menuFadeColor.G, _menuFadeColor.B, 0.2 * (childMenuLevel - 1))
            };

            // The row is added before any child ScrollView, so the header sits directly above its
            // children.
            layout.Children.Add(content);

            // A row is built when the item has a name or is a parent. Otherwise it becomes a
            // separator.
            if (!string.IsNullOrEmpty(menuItem.Name) || menuItem.IsParent)
            {
                content.HeightRequest = 48;

                // Top-level leaves and all parents are bold, and only nested leaves use normal
                // weight. The indent is 16 per level: 16 at level 1 and 32 at level 2.
                var menuTitle = new Label
                {
                    Text = menuItem.Name,
                    FontSize = 16,
                    FontAttributes = childMenuLevel > 1 && !menuItem.IsParent ? FontAttributes.None : FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(16 * childMenuLevel, 0, 0, 0),
                };

                // SetDynamicResource makes the text follow later changes to the MenuTextColor
                // resource.
                menuTitle.SetDynamicResource(Label.TextColorProperty, "MenuTextColor");

                if (menuItem.IsParent)
                {
                    var tintedSvgArrowDown = new TintedSvgImage
                    {
                        Source = SvgImageSource.FromResource("MobileBanking.Resources.arrow_down.svg"),
                        HeightRequest = 16,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 0, 16, 0),
                    };

                    tintedSvgArrowDown.SetDynamicResource(TintedSvgImage.TintColorProperty, "MenuTextColor");

                    var parent = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    parent.Children.Add(menuTitle);
                    parent.Children.Add(tintedSvgArrowDown);

                    content.Content = parent;

                    var scrollView = new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Spacing = 0,
                        }
                    };

                    // The cast relies on the StackLayout assigned as Content just above. The
                    // children are built one level deeper, so they get more indent and a stronger
                    // tint.
                    foreach (var item in menuItem.MenuItems)
                    {
                        AddMenuItem((StackLayout)scrollView.Content, item, childMenuLevel + 1);
                    }

                    layout.Children.Add(scrollView);

                    // The ParentMenu constructor sets the child view's height to zero, so every
                    // group starts collapsed.
                    var grouped = new ParentMenu(scrollView, tintedSvgArrowDown);

                    _parents.Add(grouped);

                    // The tap parameter is the ParentMenu, so the handler knows which group and
                    // arrow to animate.
                    content.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = _parentTappedCommand,
                        CommandParameter = grouped,
                    });
                }
                else
                {
                    content.Content = menuTitle;
                    // The tap parameter is the UserMenuItem itself, which becomes SelectedItem.
                    content.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = _childTappedCommand,
                        CommandParameter = menuItem,
                    });
                }
            }
            else
            {
                // The separator uses the text colour so it stays visible against the menu
                // background.
                var separator = new BoxView
                {
                    HeightRequest = 1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                separator.SetDynamicResource(BoxView.ColorProperty, "MenuTextColor");

                content.Content = separator;
            }
        }

        /// <summary>
        /// Holds the open or closed state of one parent, its collapsible child ScrollView and the
        /// arrow that rotates with it.
        /// </summary>
        class ParentMenu
        {
            public bool IsOpen { get; set; }

            public ScrollView ChildView { get; }

            public View ParentIcon { get; }

            public ParentMenu(ScrollView childView, View parentIcon)
            {
                childView.HeightRequest = 0;

                ChildView = childView;
                ParentIcon = parentIcon;
            }
        }

        readonly DelegateCommand<ParentMenu> _parentTappedCommand;

        /// <summary>
        /// Closing animates the child height to 0 and the arrow back to 0 degrees. Opening measures
        /// the child content's requested height, animates to that height, and turns the arrow 180
        /// degrees. Both animations take 160 ms, and IsOpen flips after they start.
        /// </summary>
        void ExecuteParentTappedCommand(ParentMenu menu)
        {
            if (menu.IsOpen)
            {
                menu.ChildView.HeightTo(0, 160, Easing.SinOut);
                menu.ParentIcon.RotateTo(0, 160, Easing.SinOut);

                menu.IsOpen = false;
            }
            else
            {
                // The target height is measured when the group opens, not stored when it is built.
                var measuredSize = menu.ChildView.Content.Measure(0, 0);

                menu.ChildView.HeightTo(measuredSize.Request.Height, 160, Easing.SinOut);
                menu.ParentIcon.RotateTo(180, 160, Easing.SinOut);

                menu.IsOpen = true;
            }
        }

        readonly DelegateCommand<UserMenuItem> _childTappedCommand;

        private void ExecuteChildTappedCommand(UserMenuItem selectedItem)
        {
            // SelectedItem is set before the command runs, so a bound view model can read it
            // inside the command. The command itself is given a null parameter.
            SelectedItem = selectedItem;

            if (ItemSelectedCommand != null && ItemSelectedCommand.CanExecute(null))
            {
                ItemSelectedCommand.Execute(null);
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null values, or values that are not IEnumerable<UserMenuItem>, return early and
            // leave the current menu in place.
            if (!(newValue is IEnumerable<UserMenuItem> source))
            {
                return;
            }

            ((Menu)bindable).SetMenu(source);
        }
    }
}
