/*
 * Registered for every Xamarin.Forms Entry. It adds an eye icon at the end of the field and passes
 * touches to OnDrawableTouchListener, which toggles text masking when the icon is tapped.
 * CustomEntry padding still applies through the base renderer.
 */
using Android.Content;
using Android.Widget;
using AndroidX.Core.Content;
using MobileBanking.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(FriendlyPasswordEntryRenderer))]
namespace MobileBanking.Droid.Renderers
{
    public class FriendlyPasswordEntryRenderer : CustomEntryRenderer
    {
        Android.Graphics.Drawables.Drawable _show;
        Android.Graphics.Drawables.Drawable _hide;

        public FriendlyPasswordEntryRenderer(Context context) : base(context)
        {
            var showIcon = ContextCompat.GetDrawable(Context, Resource.Drawable.eye_show);
            var hideIcon = ContextCompat.GetDrawable(Context, Resource.Drawable.eye_hide);

            // Both icons must be bitmap drawables for these casts. Each renderer scales them once
            // to 48x48-pixel bitmaps.
            _show = new Android.Graphics.Drawables.BitmapDrawable(Context.Resources, Android.Graphics.Bitmap.CreateScaledBitmap(((Android.Graphics.Drawables.BitmapDrawable)showIcon).Bitmap, 48, 48, true));
            _hide = new Android.Graphics.Drawables.BitmapDrawable(Context.Resources, Android.Graphics.Bitmap.CreateScaledBitmap(((Android.Graphics.Drawables.BitmapDrawable)hideIcon).Bitmap, 48, 48, true));
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // The field starts with the show icon; the listener swaps icons on each toggle.
                Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, _show, null);
                Control.SetOnTouchListener(new OnDrawableTouchListener(_show, _hide));
            }
        }
    }
}
