/*
 * A FlexLayout that fills its children from ItemsSource using ItemTemplate, with optional
 * SeparatorTemplate views placed between items. Changing any of the three properties rebuilds
 * everything through CreateContent. ItemsSourceChanging moves the CollectionChanged subscription
 * from the old source to the new one. Because of that, any change to an observable source also
 * triggers a full rebuild.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class RepeaterView : FlexLayout
    {
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate",
             typeof(DataTemplate), typeof(RepeaterView), null, propertyChanged: ItemsSourceOrTemplateChanged);

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }


        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(IEnumerable),
            declaringType: typeof(RepeaterView),
			defaultValue: null,
			propertyChanging: ItemsSourceChanging,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: ItemsSourceOrTemplateChanged);

        /// <summary>
        /// The getter casts to ICollection, so a bound source must implement ICollection even
        /// though the bindable property is declared as IEnumerable.
        /// </summary>
        public ICollection ItemsSource
        {
            get { return (ICollection)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }


        public static readonly BindableProperty SeparatorTemplateProperty = BindableProperty.Create("SeparatorTemplate",
             typeof(DataTemplate), typeof(RepeaterView), null, propertyChanged: ItemsSourceOrTemplateChanged);

        public DataTemplate SeparatorTemplate
        {
            get { return (DataTemplate)GetValue(SeparatorTemplateProperty); }
            set { SetValue(SeparatorTemplateProperty, value); }
        }


        /// <summary>
        /// A template may produce a View or a ViewCell, and a ViewCell is unwrapped to its View.
        /// The item becomes the view's BindingContext. Without a template this returns null, and
        /// CreateContent then adds nothing for that item.
        /// </summary>
        protected virtual View CreateItem(object item)
        {
            if (ItemTemplate != null)
            {
                var viewCell = ItemTemplate.CreateContent();
                var view = viewCell is View ? viewCell as View : (viewCell as ViewCell).View;
                view.BindingContext = item;

                return view;
            }

            return null;
        }

        /// <summary>
        /// Separators get no BindingContext of their own here. With no SeparatorTemplate this
        /// returns null, and no separator is added.
        /// </summary>
        protected virtual View CreateSeparator()
        {
            if (SeparatorTemplate != null)
            {
                var viewCell = SeparatorTemplate.CreateContent();
                return viewCell is View ? viewCell as View : (viewCell as ViewCell).View;
            }

            return null;
        }

        private void CreateContent()
        {
            // Clearing first means each rebuild replaces the children instead of adding
            // duplicates.
            Children.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            // A separator is added before every item except the first. Three items give item,
            // separator, item, separator, item.
            var firstRun = true;

            foreach (var item in ItemsSource)
            {
                if (!firstRun)
                {
                    var separator = CreateSeparator();

                    if (separator != null)
                    {
                        Children.Add(separator);
                    }
                }

                firstRun = false;

                var child = CreateItem(item);

                if (child != null)
                {
                    Children.Add(child);
                }
            }
        }

        /// <summary>
        /// Runs before the new value is stored. It unhooks the old observable source and hooks the
        /// new one, so only the current source can trigger rebuilds.
        /// </summary>
        private static void ItemsSourceChanging(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != null)
            {
                if (oldValue is INotifyCollectionChanged observable)
                {
                    observable.CollectionChanged -= (bindable as RepeaterView).OnCollectionChanged;
                }
            }

            if (newValue != null)
            {
                if (newValue is INotifyCollectionChanged observable)
                {
                    observable.CollectionChanged += (bindable as RepeaterView).OnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Every kind of change (add, remove, reset and others) rebuilds all children rather than
        /// updating just the affected ones.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateContent();
        }

        private static void ItemsSourceOrTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is RepeaterView repeater))
            {
                return;
            }

            repeater.CreateContent();
        }
    }
}
