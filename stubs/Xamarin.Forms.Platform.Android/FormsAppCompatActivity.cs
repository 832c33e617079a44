// Stand-in for FormsAppCompatActivity of the Xamarin.Forms Android platform assembly: the activity that hosts a Forms application.
using System.Linq;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        private Application application;
        private bool asleep;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>Makes the app the current one, starts it and shows it on the text screen.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            application.SendStart();
            TextScreen.Current?.Show(this);
        }

        /// <summary>Back goes to the top modal page, else to the main page; what they leave unhandled closes the app.</summary>
        public override void OnBackPressed()
        {
            var modal = application?.NavigationProxy.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) application.NavigationProxy.PopModalAsync();
            }
            else if (application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (asleep) application?.SendResume();
            asleep = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            asleep = true;
            application?.SendSleep();
        }
    }
}
