/*
 * For CustomEntry elements, adds the element's Padding on top of the native text field's existing
 * padding, so the platform insets are extended rather than replaced. Other Entry elements are left
 * unchanged.
 */
using Android.Content;
using Android.Views;
using MobileBanking.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileBanking.Droid.Renderers {
    public class CustomEntryRenderer : EntryRenderer {

        public CustomEntryRenderer(Context context) : base(context) {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e) {

            base.OnElementChanged(e);

            var entry = (Element as CustomEntry);
            if(Control != null && entry != null) {

                // Values are truncated to int; for example, Padding.Left 8.7 added to a native
                // left padding of 12 gives 20.
                Control.SetPadding((int)entry.Padding.Left + Control.PaddingLeft,
                                   (int)entry.Padding.Top + Control.PaddingTop,
                                   (int)entry.Padding.Right + Control.PaddingRight,
                                   (int)entry.Padding.Bottom + Control.PaddingBottom);
            }
        }
    }
}
