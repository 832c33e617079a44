/*
 * Image type that carries a Gradient as a bindable property.
 */
using Xamarin.Forms;
using MobileBanking.Models;

namespace MobileBanking.Views.Controls
{
    public class GradientMaskImage : Image
    {
        /// <summary>
        /// Default value null; no change callback, so nothing here reacts to changes.
        /// </summary>
        public static readonly BindableProperty GradientProperty =
            BindableProperty.Create(nameof(Gradient), typeof(Gradient), typeof(GradientMaskImage));

        public Gradient Gradient
        {
            get => (Gradient)GetValue(GradientProperty);
            set => SetValue(GradientProperty, value);
        }
    }
}
