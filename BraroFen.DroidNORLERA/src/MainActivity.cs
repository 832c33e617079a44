/*
 * Hosts the Xamarin.Forms app as the portrait launcher activity and routes Android events into it.
 * OnCreate sets the static Instance, creates the SessionManager, initialises the popup, barcode
 * and Forms libraries, then loads App. OnBackPressed chooses a back action from the navigation
 * state. OnUserInteraction extends the session on each touch, and an expired session goes through
 * ISessionExpiredHelper to a new login page. Activity results are rebroadcast through the
 * ActivityResult event, which NativePages listens to.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using BraroFen.DroidNORLERA;
using Plugin.Permissions;

namespace BraroFen.DroidNORLERA
{
    [Activity(Label = "NORLERA Mobile App", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Set at the start of OnCreate. MinimizeAppHelper, MyProgressBar, ProgressLoader and
        /// NativePages read it, so they need the activity to have been created.
        /// </summary>
        internal static MainActivity Instance { get; private set; }
        /// <summary>
        /// Carries the request code, result and intent of every activity result; the listener in
        /// NativePages detaches itself after one call.
        /// </summary>
        public event Action<int, Result, Intent> ActivityResult;

        protected override void OnCreate(Bundle bundle)
        {
            Instance = this;
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // Create SessionManager and attach event handler
            SessionManager.Instance = new SessionManager();
            // The expiry handler is attached before base.OnCreate, so it is in place before any
            // page loads.
            SessionManager.Instance.OnSessionExpired += HandleSessionExpired;

            base.OnCreate(bundle);
            //Popup is load method
            Rg.Plugins.Popup.Popup.Init(this, bundle);


            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            // Forms.Init must run before LoadApplication constructs App.
            Xamarin.Forms.Forms.Init(this, bundle);            

            //Check if app was launched from an External site (LocationDetails page)
            //so log them into anonymous internet banking for this case
            Xamarin.Forms.DependencyService.Get<BraroFen.ILocDetHelper>().UnsetIXMETORAppExpress();

            LoadApplication(new App());

            var window = Window;

            // Sets the status bar to a dark grey, RGB 23, 23, 23.
            window.SetStatusBarColor(Android.Graphics.Color.Rgb(23, 23, 23));
        }

        public override void OnBackPressed()
        {
            App thisapp = (App)Xamarin.Forms.Application.Current;
            MainNavPage masterDetail = thisapp.AppNavigation;
			// Without the menu page or its detail there is nothing to navigate, so Android's
			// default back handling runs.
			if (masterDetail == null || masterDetail.Detail == null)
			{
                base.OnBackPressed();
                return;
			}
            else
            {
                // Every back press that gets this far first closes the side menu.
                masterDetail.IsPresented = false;
            }

            NavigationPage navigationDetail = masterDetail.Detail as NavigationPage;
            bool isLocDet = Xamarin.Forms.DependencyService.Get<BraroFen.ILocDetHelper>().CheckIfLocDet();
            if (isLocDet)
            {
                bool isLoggedIn = Xamarin.Forms.DependencyService.Get<BraroFen.ILocDetHelper>().CheckLoggedInStatus();

                // Takes the top page of the detail stack; for a stack of [Home, FindUs] it takes
                // FindUs and casts it to FindUsTabbedPage.
                FindUsTabbedPage findUsTabbedPage = ((Xamarin.Forms.Application.Current as App).AppNavigation.Detail.Navigation.NavigationStack[(Xamarin.Forms.Application.Current as App).AppNavigation.Detail.Navigation.NavigationStack.Count - 1]) as FindUsTabbedPage;

                if (isLoggedIn)
                {
                    //if logged in (e.g. quickbalance is displayed), 
                    //back button will return user back to quick balance
                    findUsTabbedPage.UnloadLocDetPage();
                    return;
                }
                else {
                    //if pop up is displayed, just dismiss pop up
                    navigationDetail.Navigation.PopModalAsync();
                    return;
                }
            }
            // An open popup takes the back press: all popups close and nothing else happens.
            if (Rg.Plugins.Popup.Popup.SendBackPressed())
            {
                Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(navigationDetail.Navigation, true);
                return;
            }

            // A single-page detail stack minimises the app instead of closing it.
            int stackLength = navigationDetail.Navigation.NavigationStack.Count;
            if (stackLength == 1)
			{
                Xamarin.Forms.DependencyService.Get<BraroFen.IMinimizeHelper>().MinimizeApp();
            }
            else if (stackLength > 1)
			{
                navigationDetail.Navigation.PopAsync();
            }
            else
			{
                if (navigationDetail == null)
				{
                    base.OnBackPressed();
                }
			}
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the result to Plugin.Permissions so its pending permission requests can
            // complete; the base method is not called.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }
        public override void OnUserInteraction()
        {
            base.OnUserInteraction();

            // Extend the current session
            SessionManager.Instance.ExtendSession();
        }

        public void HandleSessionExpired(object sender, EventArgs e)
        {
            // Passes a new LoginPage with no animation; the returned task is not awaited.
            Xamarin.Forms.DependencyService.Get<BraroFen.ISessionExpiredHelper>().SessionExp(new LoginPage(), false);
        }
    }
}
