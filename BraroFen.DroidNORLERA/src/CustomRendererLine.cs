/*
 * Registered as the Android renderer for BraroFen.CustomEntry. It replaces the native background
 * with a transparent GradientDrawable and sets the password input variation.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using BraroFen.DroidNORLERA;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BraroFen.CustomEntry), typeof(CustomRendererLine))]
namespace BraroFen.DroidNORLERA
{
    public class CustomRendererLine : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();

                gd.SetColor((int)Android.Graphics.Color.Transparent); // Change the color here
                Control.SetBackgroundDrawable(gd);

                // SetRawInputType changes only the input type the keyboard sees, not how the text
                // is drawn, so this call alone does not mask characters.
                Control.SetRawInputType(Android.Text.InputTypes.TextVariationPassword);               
            }
        }
    }
}
