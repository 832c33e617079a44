// Stand-in for the AndHUD progress overlay: shows and hides the progress message on the device screen.
using Android.Content;
using DeviceScreen;

namespace AndroidHUD
{
    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public void Show(Context context, string status = null) => Screen.ShowProgress(status ?? "");
        public void Dismiss(Context context = null) => Screen.HideProgress();
    }
}
