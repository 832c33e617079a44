// Stand-in for the AndroidX core, Android support v4 and Material bindings: drawables, file URIs, auto-size text, Material buttons.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>The stand-in ships no image resources: each drawable id gives a blank 96 × 96 bitmap.</summary>
        public static Drawable GetDrawable(Context context, int id) =>
            new BitmapDrawable(context.Resources, Bitmap.CreateBitmap(96, 96, Bitmap.Config.Argb8888));
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse($"content://{authority}/files/{System.Uri.EscapeDataString(file.Name)}");
    }
}

namespace AndroidX.Core.Widget
{
    public static class TextViewCompat
    {
        /// <summary>The stand-in draws no native text, so the sizing rule has nothing to act on.</summary>
        public static void SetAutoSizeTextTypeUniformWithConfiguration(TextView textView, int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit) { }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => AndroidX.Core.Content.ContextCompat.GetDrawable(context, id);
    }
}

namespace Google.Android.Material.Button
{
    public class MaterialButton : global::Android.Widget.Button
    {
        public MaterialButton(Context context) : base(context) { }
    }
}
