// Stand-in for DLToolkit FlowListView: a ListView that lays its items out in rows of as many columns as fit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), propertyChanged: ItemsChanged);
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), propertyChanged: (b, o, n) => ((FlowListView)b).Rebuild());
        public static readonly BindableProperty FlowColumnMinWidthProperty = BindableProperty.Create(nameof(FlowColumnMinWidth), typeof(double), typeof(FlowListView), 50d, propertyChanged: (b, o, n) => ((FlowListView)b).Rebuild());
        public static readonly BindableProperty FlowItemTappedCommandProperty = BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));
        public static readonly BindableProperty FlowLastTappedItemProperty = BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), defaultBindingMode: BindingMode.OneWayToSource);

        /// <summary>Kept for the package's start-up call; nothing needs linking here.</summary>
        public static void Init() { }

        public FlowListView()
        {
            SelectionMode = ListViewSelectionMode.None;
            ItemTemplate = new DataTemplate(() => new RowCell(this));
            SizeChanged += (sender, e) => Rebuild();
        }

        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public double FlowColumnMinWidth { get => (double)GetValue(FlowColumnMinWidthProperty); set => SetValue(FlowColumnMinWidthProperty, value); }
        public ICommand FlowItemTappedCommand { get => (ICommand)GetValue(FlowItemTappedCommandProperty); set => SetValue(FlowItemTappedCommandProperty, value); }
        public object FlowLastTappedItem { get => GetValue(FlowLastTappedItemProperty); set => SetValue(FlowLastTappedItemProperty, value); }

        int Columns => Width > 0 && FlowColumnMinWidth > 0 ? Math.Max(1, (int)(Width / FlowColumnMinWidth)) : 1;

        static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= list.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems) newItems.CollectionChanged += list.OnItemsChanged;
            list.Rebuild();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            var columns = Columns;
            ItemsSource = FlowItemsSource?.Cast<object>().Select((item, index) => (item, index))
                .GroupBy(pair => pair.index / columns, pair => pair.item).Select(row => row.ToList()).ToList();
        }

        void Tap(object item)
        {
            FlowLastTappedItem = item;
            if (FlowItemTappedCommand?.CanExecute(item) == true) FlowItemTappedCommand.Execute(item);
        }

        class RowCell : ViewCell
        {
            readonly FlowListView _list;

            public RowCell(FlowListView list) { _list = list; }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var row = new Grid { ColumnSpacing = 0 };
                var columns = _list.Columns;
                for (var i = 0; i < columns; i++) row.ColumnDefinitions.Add(new ColumnDefinition());
                var items = BindingContext as List<object> ?? new List<object>();
                for (var i = 0; i < items.Count && _list.FlowColumnTemplate != null; i++)
                {
                    var item = items[i];
                    var view = (View)_list.FlowColumnTemplate.CreateContent();
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) => _list.Tap(item);
                    view.GestureRecognizers.Add(tap);
                    row.Children.Add(view, i, 0);
                }
                View = row;
            }
        }
    }
}
