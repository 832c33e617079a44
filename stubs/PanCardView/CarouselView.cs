// Stand-in for CardsView (PanCardView): a carousel showing its current item.
using System.Collections;
using System.Linq;
using PanCardView.Processors;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>Shows its first item through ItemTemplate (the stand-in screen neither swipes nor animates).</summary>
    public class CarouselView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView),
            propertyChanged: (b, o, n) => ((CarouselView)b).Show());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView),
            propertyChanged: (b, o, n) => ((CarouselView)b).Show());

        private View shown;

        public CarouselView(BaseCarouselFrontViewProcessor frontViewProcessor, BaseCarouselBackViewProcessor backViewProcessor) { }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SlideShowDuration { get; set; }

        private void Show()
        {
            var item = ItemsSource?.Cast<object>().FirstOrDefault();
            if (shown != null) Children.Remove(shown);
            shown = null;
            if (item == null || ItemTemplate == null) return;
            shown = (View)ItemTemplate.CreateContent();
            shown.BindingContext = item;
            Children.Insert(0, shown);
        }
    }
}

namespace PanCardView.Processors
{
    public class BaseCarouselFrontViewProcessor
    {
        public double ScaleFactor { get; set; }
        public double OpacityFactor { get; set; }
        public double RotationFactor { get; set; }
    }

    public class BaseCarouselBackViewProcessor
    {
        public double ScaleFactor { get; set; }
        public double OpacityFactor { get; set; }
        public double RotationFactor { get; set; }
    }
}

namespace PanCardView.Controls
{
    /// <summary>The position dots under a carousel.</summary>
    public class IndicatorsControl : StackLayout
    {
        public int ToFadeDuration { get; set; }
    }
}
