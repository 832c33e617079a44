/*
 * Extends the cached SVG image with a bindable TintColor. Each change of the property calls
 * SetNewTint, which updates a single tint transformation owned by the control. It attaches that
 * transformation when a non-default color is set and detaches it when the color returns to
 * default, then reloads the image so the new tint is drawn.
 */
#nullable enable

using System;

using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;

using MobileBanking.Extensions;

using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class TintedSvgImage : SvgCachedImage
    {
        public static BindableProperty TintColorProperty = BindableProperty.Create(
            nameof(TintColor), typeof(Color), typeof(TintedSvgImage),
            default(Color),
            BindingMode.TwoWay,
            propertyChanged: OnTintColorPropertyChanged);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        private TintTransformation _tintTransformation;

        public TintedSvgImage()
        {
            _tintTransformation = new TintTransformation
            {
                EnableSolidColor = true
            };
        }

        public void SetNewTint(Color color)
        {
            _tintTransformation.SetTintColor(color);

            // The Contains checks keep the one transformation from being added twice, or from
            // being removed when it is absent.
            if (color != default && !Transformations.Contains(_tintTransformation))
                Transformations.Add(_tintTransformation);
            else if (color == default && Transformations.Contains(_tintTransformation))
                Transformations.Remove(_tintTransformation);

            ReloadImage();
        }

        private static void OnTintColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var image = (TintedSvgImage)bindable;
            image.SetNewTint((Color)newValue);
        }
    }
}
