/*
 * Shows the message as a long Android toast using the application context.
 */
namespace BraroFen.DroidNORLERA
{
    public class Toast_Android : IToast
    {
        public void Show(string message)
        {
            Android.Widget.Toast.MakeText(Android.App.Application.Context, message, Android.Widget.ToastLength.Long).Show();
        }
    }
}
