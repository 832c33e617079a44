/*
 * Drives a tap-to-open list picker. Tapping the header flips _isOpen and animates the list's
 * height, opacity and arrow icon. Choosing a row pushes it out through SelectedItem, recolours the
 * label and reuses the tap handler to close. Assigning ItemsSource caches the item count that
 * sizes the opened list, collapses the list at once and clears the selection, which in turn clears
 * the list's own selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MobileBanking.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropDownListView : ContentView
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(DropDownListView), default(string), BindingMode.OneWay, null, OnLabelChanged);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DropDownListView), default(IEnumerable), BindingMode.OneWay, null, OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DropDownListView), default(DataTemplate), BindingMode.OneWay, null, OnItemTemplateChanged);
        /// <summary>
        /// OneWayToSource: the control writes the picked item out to the bound source rather than
        /// reading one in.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DropDownListView), default(object), BindingMode.OneWayToSource, null, OnSelectedItemChanged);

        /// <summary>
        /// Item count cached when ItemsSource is set; the open height is derived from it, so it is
        /// not refreshed if the collection later grows or shrinks.
        /// </summary>
        private int _currentCount = 0;
        private bool _isOpen = false;
        private string _labelFallback;

        public DropDownListView()
        {
            InitializeComponent();

            _dropDown.Tapped += OnDropDownTapped;
            _listView.ItemSelected += OnListViewItemSelected;
        }

        public virtual string ItemNameBindingPath
        {
            // Write-only; the rows it builds show the property at the given path. This and
            // ItemTemplate both assign the list's template, so whichever is set last wins.
            set => _listView.ItemTemplate = new DataTemplate(() => GenerateItem(value));
        }

        public string LabelFallback
        {
            get => _labelFallback;
            set
            {
                _labelFallback = value;
                // Shown at once, and shown again whenever Label is set to null.
                _label.Text = _labelFallback;
            }
        }

        public ListView ListView => _listView;

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        private static void OnLabelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropDown = (DropDownListView)bindable;
            dropDown._label.Text = newValue == null
                ? dropDown.LabelFallback
                : newValue.ToString();
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropDown = (DropDownListView)bindable;
            // The source must implement ICollection (or be null) or this cast throws; null leaves
            // the count at 0, so opening yields a zero-height list.
            var currentSource = (ICollection)newValue;

            dropDown._currentCount = currentSource?.Count ?? 0;

            // The "BorderColor" resource must exist in the application's resources; it marks the
            // header as having no selection.
            dropDown._label.TextColor = (Color)Application.Current.Resources["BorderColor"];
        
            dropDown._listView.ItemsSource = currentSource;
            // Collapses without animation, and the reset of _isOpen below keeps the next tap
            // opening rather than closing.
            dropDown._listView.HeightRequest = 0;
            dropDown._listView.Opacity = 0;

            // Raises OnSelectedItemChanged, which also clears the list's own selection.
            dropDown.SelectedItem = null;

            dropDown._isOpen = false;
        }

        private static void OnItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropDown = (DropDownListView)bindable;

            dropDown._listView.ItemTemplate = (DataTemplate)newValue;
        }

        protected virtual void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the list's selection in OnSelectedItemChanged raises this event with null;
            // ignoring it avoids recolouring and toggling the list.
            if (e.SelectedItem == null)
                return;

            _label.TextColor = (Color)Application.Current.Resources["TextColor"];
            SelectedItem = e.SelectedItem;

            // The list is open while a row is picked, so the toggle closes it.
            OnDropDownTapped(this, EventArgs.Empty);
        }

        private void OnDropDownTapped(object sender, EventArgs e)
        {
            if (_isOpen)
            {
                // The three animations are not awaited, so they run together over 160 ms.
                _listView.HeightTo(0, 160, Easing.SinOut);
                _listView.FadeTo(0, 160, Easing.SinOut);
                _dropDownIcon.RotateTo(0, 160, Easing.SinOut);

                _isOpen = false;

                return;
            }

            // E.g. 5 items with RowHeight 40 open to 200; the height comes from RowHeight, not
            // from the generated cells.
            _listView.HeightTo(_currentCount * _listView.RowHeight, 160, Easing.SinOut);
            _listView.FadeTo(1, 160, Easing.SinOut);
            _dropDownIcon.RotateTo(180, 160, Easing.SinOut);

            _isOpen = true;
        }

        private ViewCell GenerateItem(string itemNameBindingPath)
        {
            var stack = new StackLayout { Spacing = 0 };

            var contentLabel = new Label
            {
                Margin = new Thickness(8f, 0f),
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 27.5f,
                FontSize = 15,
            };

            contentLabel.SetBinding(Xamarin.Forms.Label.TextProperty, itemNameBindingPath);

            stack.Children.Add(contentLabel);

            // A 0.5-high separator under each row.
            stack.Children.Add(new BoxView { HeightRequest = 0.5f });

            return new ViewCell { View = stack };
        }

         private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropDown = (DropDownListView)bindable;

            // Only acts when the list still holds a selection, so a null set with nothing selected
            // changes nothing.
            if (newValue == null && dropDown != null && dropDown._listView.SelectedItem != null)
            {
                dropDown._label.TextColor = (Color)Application.Current.Resources["BorderColor"];
                dropDown._listView.SelectedItem = null;
            }
        }
    }
}
