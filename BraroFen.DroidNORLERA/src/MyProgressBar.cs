/*
 * Shows a cancelable "Loading..." spinner dialog on MainActivity and starts a background thread
 * that raises its progress in ten steps over about one second.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BraroFen.DroidNORLERA
{
    public class MyProgressBar : IProgressBarHelper
    {
        int progressBarStatus;

        public void SetProgressBar()
        {
            ProgressDialog progress = new ProgressDialog(MainActivity.Instance);
            progress.SetCancelable(true);
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading...");
            progress.Progress = 0;
            progress.Max = 100;
            progress.Show();
            progressBarStatus = 0;
            new System.Threading.Thread(new System.Threading.ThreadStart(delegate
            {
                while (progressBarStatus < 100)
                {
                    progressBarStatus += 10;
                    // Each step adds the running status, not 10. The additions are 10, 20 and so
                    // on up to 100, summing to 550 against a Max of 100, and the loop stops once
                    // the status reaches 100.
                    progress.Progress += progressBarStatus;
                    // Thread.Sleep will simulate processing time and will increment our progress bar.
                    System.Threading.Thread.Sleep(100);

                }
            })).Start();
        }
    }
}
