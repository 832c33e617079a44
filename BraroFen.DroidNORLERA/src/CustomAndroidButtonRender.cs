/*
 * Renders a Xamarin.Forms Button with Android's ButtonRenderer. Each renderer instance gets its
 * own ButtonGestureListener wrapped in a GestureDetector, created once in the constructor.
 */
using Android.Graphics;
using Android.Views;
using BraroFen.DroidNORLERA;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BraroFen.DroidNORLERA
{
    public class CustomAndroidButtonRender : ButtonRenderer
    {
        private readonly ButtonGestureListener _listener;
        private readonly GestureDetector _detector;

        public CustomAndroidButtonRender()
        {
            _listener = new ButtonGestureListener();
            _detector = new GestureDetector(_listener);
        }
    }
}
