using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace MobileBanking.Droid.Listeners
{
    /// <summary>
    /// Completes with the result of the activity the main activity starts for SHOW_FILE, then
    /// stops listening.
    /// </summary>
    public class ActivityResultListener
    {
        public const int SHOW_FILE = 1;

        private readonly MainActivity _activity;
        private readonly TaskCompletionSource<Result> _result = new TaskCompletionSource<Result>();

        public ActivityResultListener(MainActivity activity)
        {
            _activity = activity;
            _activity.ActivityResult += OnActivityResult;
        }

        public Task<Result> Task => _result.Task;

        private void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == SHOW_FILE)
            {
                _activity.ActivityResult -= OnActivityResult;
                _result.TrySetResult(resultCode);
            }
        }
    }
}
