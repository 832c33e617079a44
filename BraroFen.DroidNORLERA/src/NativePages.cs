/*
 * Provides the Android side of INative: device facts, display metrics, contact lookup, activity
 * launching and reading content URIs, all through MainActivity.Instance or Android's Build class.
 * GetContact subscribes an ActivityResultListener to MainActivity.ActivityResult and then starts
 * the picker. The listener's task yields the returned data URI, which UritoContact can turn into a
 * Contact. GetProject returns fixed branding values.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Provider;
using Android.Util;
using Plugin.CurrentActivity;
using System.IO;

namespace BraroFen.DroidNORLERA
{
    public class NativePages : INative
    {
        /// <summary>
        /// Bridges one activity result into a Task: it subscribes in the constructor and
        /// unsubscribes on the first result it receives.
        /// </summary>
        private class ActivityResultListener
        {
            public Task<string> Task { get { return Complete.Task; } }

            private TaskCompletionSource<string> Complete = new TaskCompletionSource<string>();

            public ActivityResultListener()
            {
                var activity = MainActivity.Instance;
                activity.ActivityResult += OnActivityResult;
            }

            /// <summary>
            /// Any activity result completes the task, whatever its request code. A result other
            /// than Ok gives null; Ok gives the intent's data URI as a string.
            /// </summary>
            private void OnActivityResult(int requestCode, Result resultCode, Intent intent)
            {
                var activity = MainActivity.Instance;
                activity.ActivityResult -= OnActivityResult;

                if (resultCode != Result.Ok)
                {
                    Complete.TrySetResult(null);
                    return;
                }

                Complete.TrySetResult(intent.Data.ToString());
            }
        }

        public NativePages()
        {
        }

        public Project GetProject()
        {
            return new Project("portland_live", "101-610-lnx", "", "#012d71", "#FFFFFF", "#012d71", "#cccccc", "#D4AF37", "#D4AF37", "#012d71", "#012d71", "#FFFFFF", "#D4AF37", "#012d71", "#FFFFFF", "#D4AF37", "#012d71", "creditunionlogo.png");
        }


        /// <summary>
        /// A MemoryStream is converted directly, and any other stream is first copied into a new
        /// MemoryStream. Both streams are disposed by the using blocks.
        /// </summary>
        public byte[] getBytesFromUri(Android.Net.Uri uri)
        {
            using (var stream = MainActivity.Instance.ContentResolver.OpenInputStream(uri))
            {
                if (stream is MemoryStream)
                {
                    return ((MemoryStream)stream).ToArray();
                }

                using (var output = new MemoryStream())
                {
                    stream.CopyTo(output);
                    return output.ToArray();
                }
            }
        }

        public void PressBackBtn()
        {
            MainActivity.Instance.OnBackPressed();
        }
        public void StartActivityForResult(Intent intent, int flags)
        {
            MainActivity.Instance.StartActivityForResult(intent, flags);
        }
        public void StartActivity(Intent intent)
        {
            MainActivity.Instance.StartActivity(intent);
        }


        public Task<string> GetContact(Intent intent, int flags)
        {
            var listener = new ActivityResultListener();

            // The listener is subscribed before the launch, so even a quick result reaches it.
            StartActivityForResult(intent, flags);

            return listener.Task;
        }

        /// <summary>
        /// The institution's connector, named by the project's subpath.
        /// </summary>
        public string GetAuthorConn()
        {
            return HelperClasses.companyDetails.subpath;
        }

        /// <summary>
        /// The server address the registration relay forwards to.
        /// </summary>
        public string get_google_url()
        {
            return HelperClasses.host;
        }

        /// <summary>
        /// Returns an empty string every time; no device identifier is read.
        /// </summary>
        public string GetIMEI()
        {
            string imei = string.Empty;
            return imei;
        }
        public DisplayDetails GetMetrics()
        {
            DisplayDetails displayDetails = new DisplayDetails();

            // These defaults are overwritten below from the real display metrics.
            displayDetails.Density = 2.0f;
            displayDetails.HeightPixels = 0;
            displayDetails.WidthPixels = 0;

            DisplayMetrics metrics = new DisplayMetrics();
            IWindowManager windowManager = Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

            windowManager.DefaultDisplay.GetMetrics(metrics);

            // Dividing by density turns pixels into density-independent units, truncated by the
            // cast. For example, 1080 px wide at density 2.625 gives 411.
            displayDetails.HeightPixels = (long)(metrics.HeightPixels / metrics.Density);
            displayDetails.WidthPixels = (long)(metrics.WidthPixels / metrics.Density);
            displayDetails.Density = (float)metrics.Density;

            return displayDetails;
        }
        public string GetManufacturer()
        {
            return Build.Manufacturer;
        }
        public string GetModel()
        {
            return Build.Model;
        }
        public string GetPhoneId()
        {
            return Build.Id;
        }
        public string GetRelease()
        {
            // Build.VERSION.Sdk is the API level as a string, such as "28", not the release name.
            return Build.VERSION.Sdk;
        }
        public Contact UritoContact(string uri)
        {
            Contact _contact = null;

            string[] projection = { ContactsContract.Contacts.InterfaceConsts.DisplayName,
                ContactsContract.Contacts.InterfaceConsts.PhotoUri,ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Number,
                ContactsContract.Contacts.InterfaceConsts.Id,ContactsContract.Contacts.InterfaceConsts.PhotoThumbnailUri};
            var phoneContact = MainActivity.Instance.ContentResolver.Query(Android.Net.Uri.Parse(uri), projection, null, null, null);
            string phone = string.Empty;
            // Each row overwrites _contact, so the last row wins; if there are no rows, it stays
            // null.
            if (phoneContact.MoveToFirst())
            {
                do
                {
                    _contact = new Contact(uri, phoneContact.GetString(phoneContact.GetColumnIndex(projection[0]))
                      , phoneContact.GetString(phoneContact.GetColumnIndex(projection[1])),
                      phoneContact.GetString(phoneContact.GetColumnIndex(projection[2])), phoneContact.GetLong(phoneContact.GetColumnIndex(projection[3])));
                } while (phoneContact.MoveToNext());
            }
            return _contact;
        }
    }
}
