// Stand-in for Android.App of the Android platform assembly: activities, the application object and dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using DeviceScreen;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    public class Application : Context
    {
        private static Application current;
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        public Application() { current = this; }
        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { current = this; }

        /// <summary>The application's context: the application object, made plain when the app has none of its own.</summary>
        public static Context Context => current ?? new Application();

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);

        internal static void Tell(Action<IActivityLifecycleCallbacks> call)
        {
            if (current != null)
                foreach (var callback in current.callbacks.ToArray()) call(callback);
        }
    }

    public class Activity : Context
    {
        private Window window;
        private int pendingRequest = -1;

        public Activity() { }
        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Window Window => window ??= new Window();
        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public View CurrentFocus { get; set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Tell(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Application.Tell(c => c.OnActivityStarted(this));
        protected virtual void OnResume() => Application.Tell(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => Application.Tell(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application.Tell(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Application.Tell(c => c.OnActivityDestroyed(this));

        public virtual void OnBackPressed() => Finish();
        public virtual void OnUserInteraction() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public virtual void Finish()
        {
            IsFinishing = true;
            Screen.Notice("App closed");
        }

        /// <summary>Starts the other screen; its result comes back to OnActivityResult once the user leaves it.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            pendingRequest = requestCode;
            if (intent.Action == Intent.ActionPick)
                Pick(intent, requestCode);
            else
            {
                StartActivity(intent);
                Deliver(requestCode, null);
            }
        }

        private async void Pick(Intent intent, int requestCode) => Deliver(requestCode, await ContentResolver.PickAsync(intent));

        private void Deliver(int requestCode, Intent data)
        {
            if (pendingRequest != requestCode) return;
            pendingRequest = -1;
            OnActivityResult(requestCode, data == null ? Result.Canceled : Result.Ok, data);
        }
    }

    public class ProgressDialog : Java.Lang.Object
    {
        private string message;

        public ProgressDialog(Context context) { }

        public int Progress { get; set; }
        public int Max { get; set; }

        public void SetCancelable(bool flag) { }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void SetMessage(string message) => this.message = message;
        public void Show() => Screen.ShowProgress(message ?? "");
        public void Dismiss() => Screen.HideProgress();
    }

    public class AlertDialog : Java.Lang.Object
    {
        private string title, message, positive;
        private EventHandler<DialogClickEventArgs> onPositive;

        /// <summary>Shows the dialog; the user closes it with its button.</summary>
        public async void Show()
        {
            if (await Screen.Ask($"{title}\n{message}", positive ?? "OK") == positive)
                onPositive?.Invoke(this, new DialogClickEventArgs(-1));
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positive = text;
                dialog.onPositive = handler;
                return this;
            }
            public AlertDialog Create() => dialog;
        }
    }
}
