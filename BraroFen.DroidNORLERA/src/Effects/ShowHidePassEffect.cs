/*
 * Xamarin.Forms effect, exported as ShowHidePassEffect under the Effect_GAMAO group. On attach it
 * gives the native EditText the eye_view_select icon at its end and installs
 * OnDrawableTouchListener, which toggles masking on later taps.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using BraroFen.DroidNORLERA;
using BraroFen.DroidNORLERA.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Application = Android.App.Application;

[assembly: ResolutionGroupName("Effect_GAMAO")]
[assembly: Xamarin.Forms.ExportEffect(typeof(ShowHidePassEffect), "ShowHidePassEffect")]
namespace BraroFen.DroidNORLERA.Effects
{

    public class ShowHidePassEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            ConfigureControl();
        }

        protected override void OnDetached()
        {
        }
        private void ConfigureControl()
        {
            int size = 90;

            // Control is cast directly, so the effect expects an element whose native control is
            // an EditText.
            EditText txt = (EditText)Control;

            Double width = Xamarin.Forms.Application.Current.MainPage.Width;
            Double height = Xamarin.Forms.Application.Current.MainPage.Height;

            // These are the same size thresholds as in OnDrawableTouchListener, so the first icon
            // matches the ones swapped in on tap.
            if (width <= 320 && height<= 750)
            {
                
                size = 30;
            }
            if(height > 750)
            {
                size = 50;
            }

            txt.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null,
                BitMapHelper.GetDrawable(Resource.Drawable.eye_view_select, size), null);

            txt.SetOnTouchListener(new OnDrawableTouchListener());
        }

    }
}  
