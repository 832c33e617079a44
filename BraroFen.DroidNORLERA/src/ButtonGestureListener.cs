/*
 * Logs each gesture callback that Android's GestureDetector raises to the console, then hands the
 * event to the SimpleOnGestureListener base so default handling is kept. Every override writes the
 * callback's name and returns whatever the base returns, so no gesture result is changed. The
 * listener holds no state; CustomAndroidButtonRender builds one and wraps it in a GestureDetector.
 */
using System;
using Android.Views;

namespace BraroFen.DroidNORLERA
{
    public class ButtonGestureListener : GestureDetector.SimpleOnGestureListener
    {     
        

        public override void OnLongPress(MotionEvent e)
        {
            System.Console.WriteLine("OnLongPress");
            base.OnLongPress(e);
        }
        public override bool OnDoubleTap(MotionEvent e)
        {
            System.Console.WriteLine("OnDoubleTap");
            return base.OnDoubleTap(e);
        }
        public override bool OnDoubleTapEvent(MotionEvent e)
        {
            System.Console.WriteLine("OnDoubleTapEvent");
            return base.OnDoubleTapEvent(e);
        }


        public override bool OnSingleTapUp(MotionEvent e)
        {
            System.Console.WriteLine("OnSingleTapUp");
            return base.OnSingleTapUp(e);
        }
        /// <summary>
        /// Passing the base value through keeps OnDown's result unchanged; SimpleOnGestureListener
        /// itself returns false here.
        /// </summary>
        public override bool OnDown(MotionEvent e)
        {
            System.Console.WriteLine("OnDown");
            return base.OnDown(e);
        }
        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            System.Console.WriteLine("OnFling");
            return base.OnFling(e1, e2, velocityX, velocityY);
        }
        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            System.Console.WriteLine("OnScroll");
            return base.OnScroll(e1, e2, distanceX, distanceY);
        }
        public override void OnShowPress(MotionEvent e)
        {
            System.Console.WriteLine("OnShowPress");
            base.OnShowPress(e);
        }
        /// <summary>
        /// Unlike OnSingleTapUp, this is raised only after the detector has ruled out a double tap.
        /// </summary>
        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            System.Console.WriteLine("OnSingleTapConfirmed");
            return base.OnSingleTapConfirmed(e);
        }
    }
}
