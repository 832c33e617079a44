/*
 * Replaces the Frame's native background with a rounded rectangle filled with its BackgroundColor
 * and outlined by a 2-pixel stroke in its BorderColor.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileBanking.Droid.Renderers {
    public class CustomFrameRenderer : FrameRenderer {

        public CustomFrameRenderer(Context context) : base(context) {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e) {

            base.OnElementChanged(e);

            if (e.NewElement == null) {
                return;
            }

            var gradientDrawable = new GradientDrawable();

            gradientDrawable.SetColor(Element.BackgroundColor.ToAndroid());
            // A CornerRadius of −1 is treated as 10; every other value is used as given.
            gradientDrawable.SetCornerRadius((Element.CornerRadius != -1) ? Element.CornerRadius : 10);
            gradientDrawable.SetStroke(2, Element.BorderColor.ToAndroid());

            Background = gradientDrawable;
        }
    }
}
