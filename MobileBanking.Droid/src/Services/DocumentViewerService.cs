/*
 * Opens a local file in another app through a FileProvider content URI and a chooser, waits for
 * the result, then deletes the file. The activity-result listener is created before the chooser
 * starts, and awaiting its task holds the deletion until the SHOW_FILE result arrives. If no app
 * handles the file's MIME type, or starting the chooser throws, an alert is shown instead and the
 * file is still deleted.
 */
using Android.Content;
using Android.Content.PM;
using Android.App;
using Plugin.CurrentActivity;
using MobileBanking.Services;
using MobileBanking.Droid.Services;
using MobileBanking.Extensions;
using System;
using System.IO;
using System.Threading.Tasks;
using MobileBanking.Droid.Listeners;
using Android.Net;
using AndroidX.Core.Content;
using Java.IO;

namespace MobileBanking.Droid.Services
{
    public class DocumentViewerService : IDocumentViewerService
    {
        public async Task ShowDocumentFileAsync(string filePath)
        {
            var activity = (MainActivity)CrossCurrentActivity.Current.Activity;

            // The authority is the package name plus ".fileprovider" and must match the provider
            // the app declares.
            Android.Net.Uri viewableUri = FileProvider.GetUriForFile(activity.ApplicationContext, $"{activity.PackageName}.fileprovider", new Java.IO.File(filePath));
            var activityResultListener = new ActivityResultListener(activity);

            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(viewableUri, filePath.GetMimeType());
            // Grants the receiving app temporary read access to the content URI.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);

            // Only activities matching the default category are counted; an empty result leads to
            // the error dialog.
            var activities = activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            try
            {
                if (activities.Count > 0)
                {
                    Intent chooser = Intent.CreateChooser(intent, "Open Document");
                    activity.StartActivityForResult(chooser, ActivityResultListener.SHOW_FILE);
                    await activityResultListener.Task;
                }
                else
                {
                    ShowError();
                }
            }
            catch (Exception)
            {
                ShowError();
            }
            System.IO.File.Delete(filePath);
        }

        private void ShowError()
        {
            var builder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
            builder.SetTitle("Cannot Open Document");
            builder.SetMessage("You do not have an app installed on your device that is capable of viewing the requested document.");
            // The OK button only dismisses the dialog.
            builder.SetPositiveButton("OK", (sender, args) => { });
            var dialog = builder.Create();
            dialog.Show();
        }
    }
}
