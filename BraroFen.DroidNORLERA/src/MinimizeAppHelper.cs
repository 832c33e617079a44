/*
 * Sends the app to the background by starting the home screen with a NewTask main/home intent from
 * MainActivity.Instance. The activity itself is not finished.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms;

namespace BraroFen.DroidNORLERA
{
    public class MinimizeAppHelper : IMinimizeHelper
    {
        public void MinimizeApp()
        {
            Intent mStartActivity = new Intent(Intent.ActionMain);
            mStartActivity.AddCategory(Intent.CategoryHome);
            mStartActivity.SetFlags(ActivityFlags.NewTask);

            MainActivity.Instance.StartActivity(mStartActivity);
        }
    }
}
