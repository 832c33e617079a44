/*
 * Handles touches on an EditText so that lifting a finger over the drawable in its right slot
 * toggles password masking and swaps the icon. The icon size is chosen from the Forms main page
 * dimensions, and the new icon is built by BitMapHelper. Touches that land anywhere else are not
 * consumed.
 */
using System;
using Android.Widget;
using Android.Text.Method;
using Android.Views;
using static Android.Views.View;
using Xamarin.Forms;
using Android.Graphics;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using BraroFen.DroidNORLERA;
using BraroFen.DroidNORLERA.Effects;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;
using View = Android.Views.View;
using Android.Content.Res;

namespace BraroFen.DroidNORLERA.Effects
{
    public class OnDrawableTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            int size = 90;

            Double width = Xamarin.Forms.Application.Current.MainPage.Width;
            Double height = Xamarin.Forms.Application.Current.MainPage.Height;

            // Size defaults to 90, becomes 30 for pages at most 320 wide and 750 tall, and becomes
            // 50 for any page taller than 750. For example, a 360x640 page keeps 90.
            if (width <= 320 && height <= 750)
            {
                
                size = 30;
            }
            if (height > 750)
            {
                size = 50;
            }

            if (v is EditText && e.Action == MotionEventActions.Up)

            {
                var txt = (EditText)v;

                // Index 2 of the compound drawables is the right slot. A 400-wide field with a
                // 50-wide icon reacts at x of 350 or more.
                if (e.GetX() >= (txt.Width - ((TextView)txt).GetCompoundDrawables()[2].Bounds.Width()))

                {

                    // A null transformation means the text is shown in clear, so this branch masks
                    // it and shows eye_view_select; the other branch unmasks it and shows
                    // visibility.
                    if (((TextView)txt).TransformationMethod == null)

                    {
                        ((TextView)txt).TransformationMethod = PasswordTransformationMethod.Instance;

                        ((TextView)txt).SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null,
                            BitMapHelper.GetDrawable(Resource.Drawable.eye_view_select, size), null);

                        // Puts the cursor after the last character once the transformation has
                        // changed.
                        txt.SetSelection(((TextView)txt).Length());

                    }

                    else

                    {
                        ((TextView)txt).TransformationMethod = null;
                        ((TextView)txt).SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null,
                            BitMapHelper.GetDrawable(Resource.Drawable.visibility, size), null);

                        txt.SetSelection(((TextView)txt).Length());

                    }
                    // Returning true consumes the event, so the field does not also act on this
                    // tap.
                    return true;

                }

            }
            // Other touches return false so the EditText handles them normally.
            return false;

        }
    }
}
