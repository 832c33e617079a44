/*
 * Loads a drawable resource through the application context and returns it rescaled to a square of
 * the requested pixel size, which the password toggle code uses for its eye icons.
 */
using Android.Graphics;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using BraroFen.DroidNORLERA;
using BraroFen.DroidNORLERA.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Support.V4.Content;
using Android.Content.Res;
using Application = Android.App.Application;
using Android.Content;


namespace BraroFen.DroidNORLERA.Effects
{
    public class BitMapHelper
    {
        public static BitmapDrawable GetDrawable(int resID, int size)
        {
            var context = Application.Context;
            var imageDrawable = ContextCompat.GetDrawable(context, resID);
            // Only bitmap-backed resources fit here, since the drawable is cast to BitmapDrawable
            // to reach its pixels.
            var bitmap = ((BitmapDrawable)imageDrawable).Bitmap;

            // Width and height both take size, with filtering on. For example, size 50 gives a
            // 50x50 bitmap whatever the source aspect ratio.
            return new BitmapDrawable(Resources.System, Bitmap.CreateScaledBitmap(bitmap, size, size, true));
        }
    }
}
