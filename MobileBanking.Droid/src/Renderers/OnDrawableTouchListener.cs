/*
 * Toggles password masking when a touch ends over the end-side compound drawable of an EditText.
 * Text with any transformation method is shown plainly with the hide icon, and plain text is
 * masked again with the show icon. The selection is restored after the switch, and the event is
 * consumed only for icon taps.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using Java.Lang;

using Array = Java.Lang.Reflect.Array;

namespace MobileBanking.Droid.Renderers
{
    public class OnDrawableTouchListener : Object, View.IOnTouchListener
    {
        Android.Graphics.Drawables.Drawable _show;
        Android.Graphics.Drawables.Drawable _hide;

        public OnDrawableTouchListener(Android.Graphics.Drawables.Drawable show, Android.Graphics.Drawables.Drawable hide)
        {
            _show = show;
            _hide = hide;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (v is EditText && e.Action == MotionEventActions.Up)
            {
                var editText = (EditText)v;
                // GetX and Width are both relative to the view itself.
                if (e.GetX() >= (editText.Width - editText.GetCompoundDrawables()[2].Bounds.Width()))
                {
                    var selectionStart = editText.SelectionStart;
                    var selectionEnd = editText.SelectionEnd;
                    if (editText.TransformationMethod == null)
                    {
                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, _show, null);
                        editText.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
                    }
                    else
                    {
                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, _hide, null);
                        editText.TransformationMethod = null;
                    }

                    // Reapplies the selection saved before the swap so the cursor stays where it
                    // was.
                    editText.SetSelection(selectionStart, selectionEnd);

                    return true;
                }
            }
            // Other touches return false, so the EditText keeps its normal focus and cursor
            // handling.
            return false;
        }
    }
}
