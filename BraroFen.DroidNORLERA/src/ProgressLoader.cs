/*
 * Shows and hides an AndHUD loading overlay on MainActivity, moving both calls onto the UI thread
 * so they can be made from any thread.
 */
using Xamarin.Forms;

namespace BraroFen.DroidNORLERA
{
    public class ProgressLoader : IProgressInterface
    {
        public void Hide()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AndroidHUD.AndHUD.Shared.Dismiss();
            });

        }

        public void Show(string title = "Loading")
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AndroidHUD.AndHUD.Shared.Show(MainActivity.Instance, title);
            });

        }
    }
}
