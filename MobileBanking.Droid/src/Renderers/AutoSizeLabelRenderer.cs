/*
 * Lets Android shrink a label's text to fit, uniformly between 12 sp and the label's own font
 * size.
 */
using Android.Content;
using Android.Util;
using AndroidX.Core.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileBanking.Droid.Renderers
{
    public class AutoSizeLabelRenderer : LabelRenderer
    {
        public AutoSizeLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null && Element != null && (int)Element.FontSize > 12)
            {
                // Steps are 1 sp apart; a font size of 12 or less skips this, since the minimum
                // would not be below the maximum.
                TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(Control, 12, (int)Element.FontSize, 1, (int)ComplexUnitType.Sp);
            }
        }
    }
}
