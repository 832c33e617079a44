using System;
using Android.App;
using Android.Content;
using Android.OS;
using MobileBanking.Droid.Helpers;
using MobileBanking.Droid.Services;
using MobileBanking.Helpers;
using MobileBanking.Services;
using Plugin.CurrentActivity;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileBanking.Droid
{
    /// <summary>
    /// The activity Android starts; it hands the platform's services to the app and loads it.
    /// </summary>
    [Activity(Label = "MobileBanking", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity, IPlatformInitializer
    {
        /// <summary>
        /// Raised for every result of an activity started for one.
        /// </summary>
        public event Action<int, Result, Intent> ActivityResult;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            CrossCurrentActivity.Current.Init(this, bundle);
            Forms.Init(this, bundle);
            LoadApplication(new App(this));
        }

        /// <summary>
        /// Runs before the app's own registrations, which need the file helper for the database.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            DependencyService.Register<IFileHelper, FileHelper>();
            DependencyService.Register<IPlatformEnvironmentHelper, PlatformEnvironmentHelper>();
            containerRegistry.RegisterSingleton<IDocumentViewerService, DocumentViewerService>();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }
    }
}
