/*
 * Lets the user pick one of three preset clients, either by tapping its logo or its name, and then
 * opens the main page. Each tap handler writes a serial, a subpath and a logo file name into the
 * shared static HelperClasses.companyDetails, and passes the same three values to StoreCurrClient,
 * which keeps a single current-client record in App.CurrentClientDatabase. Only after that does it
 * push a new MainPage modally. The back button never leaves this page; it minimizes the app
 * instead.
 */
using Plugin.InputKit.Shared.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace BraroFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSelectionScreen : ContentPage
    {
        public AppSelectionScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Logo and name taps for the first client do identical work, so a change to one handler
        /// must be copied to its twin.
        /// </summary>
        void OnAppLogoSelTapped1(object sender, EventArgs e)
        {
            HelperClasses.companyDetails.serial = "023-620-ucp";
            HelperClasses.companyDetails.subpath = "galnero_ixmetor";
            HelperClasses.companyDetails.CreditUnionCompanyLogo = "creditunionlogo_galnero.png";

            StoreCurrClient(HelperClasses.companyDetails.subpath, HelperClasses.companyDetails.serial, HelperClasses.companyDetails.CreditUnionCompanyLogo);

            MainPage mainpg = new MainPage();
            // The second argument, false, turns off the modal transition animation; the returned
            // task is not awaited, so the handler returns at once.
            Navigation.PushModalAsync(mainpg, false);
        }

        void OnAppNameTapped1(object sender, EventArgs e)
        {
            HelperClasses.companyDetails.serial = "023-620-ucp";
            HelperClasses.companyDetails.subpath = "galnero_ixmetor";
            HelperClasses.companyDetails.CreditUnionCompanyLogo = "creditunionlogo_galnero.png";

            StoreCurrClient(HelperClasses.companyDetails.subpath, HelperClasses.companyDetails.serial, HelperClasses.companyDetails.CreditUnionCompanyLogo);

            MainPage mainpg = new MainPage();
            Navigation.PushModalAsync(mainpg, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Gets the platform's IMinimizeHelper implementation through Xamarin.Forms
            // DependencyService.
            var minimize = DependencyService.Get<IMinimizeHelper>();
            minimize.MinimizeApp();
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop this
            // page.
            return true;
        }

        /// <summary>
        /// Replaces the stored current-client record with the given values; subpath is stored as
        /// CurrentClientVersion.
        /// </summary>
        public void StoreCurrClient(string subpath, string serial, string company_logo)

        {
            CurrentClientDet currentClientDet = new CurrentClientDet()
            {
                CurrentClientLogo = company_logo,
                CurrentClientSerial = serial,
                CurrentClientVersion = subpath
            };

            // Blocks on the async read with .Result, so the tap handler waits for the database
            // before navigating.
            CurrentClientDet clientdetail = App.CurrentClientDatabase.GetCurrClientDetailsAsync().Result;
            if (clientdetail == null)
            {
                // With no existing record, the new one is simply saved.
                App.CurrentClientDatabase.SaveCurrentClientDetails(currentClientDet);
            }
            else
            {
                // An existing record is deleted first, so the table keeps at most the one record
                // written here.
                int result = App.CurrentClientDatabase.DeleteCurrentClientDetails(clientdetail).Result;

                // The new record is saved only when the delete reports exactly 1 row; for any
                // other count nothing new is written.
                if (result == 1)
                {
                    App.CurrentClientDatabase.SaveCurrentClientDetails(currentClientDet);
                }
            }
        }


        /// <summary>
        /// Second client: logo and name taps set the same three values and open MainPage the same
        /// way.
        /// </summary>
        void OnAppLogoSelTapped2(object sender, EventArgs e)
        {
            HelperClasses.companyDetails.serial = "082-570-ucp";
            HelperClasses.companyDetails.subpath = "fenteto_ixmetor";
            HelperClasses.companyDetails.CreditUnionCompanyLogo = "creditunionlogo_fenteto.png";

            StoreCurrClient(HelperClasses.companyDetails.subpath, HelperClasses.companyDetails.serial, HelperClasses.companyDetails.CreditUnionCompanyLogo);

            MainPage mainpg = new MainPage();
            Navigation.PushModalAsync(mainpg, false);
        }

        void OnAppNameTapped2(object sender, EventArgs e)
        {
            HelperClasses.companyDetails.serial = "082-570-ucp";
            HelperClasses.companyDetails.subpath = "fenteto_ixmetor";
            HelperClasses.companyDetails.CreditUnionCompanyLogo = "creditunionlogo_fenteto.png";

            StoreCurrClient(HelperClasses.companyDetails.subpath, HelperClasses.companyDetails.serial, HelperClasses.companyDetails.CreditUnionCompanyLogo);

            MainPage mainpg = new MainPage();
            Navigation.PushModalAsync(mainpg, false);
        }
        
        /// <summary>
        /// Third client, wired like the other two; its serial ends in a different suffix from
        /// theirs.
        /// </summary>
        void OnAppLogoSelTapped3(object sender, EventArgs e)
        {
            HelperClasses.companyDetails.serial = "134-670-win";
            HelperClasses.companyDetails.subpath = "braveren_ixmetor";
            HelperClasses.companyDetails.CreditUnionCompanyLogo = "creditunionlogo_braveren.png";

            StoreCurrClient(HelperClasses.companyDetails.subpath, HelperClasses.companyDetails.serial, HelperClasses.companyDetails.CreditUnionCompanyLogo);

            MainPage mainpg = new MainPage();
            Navigation.PushModalAsync(mainpg, false);
        }

        void OnAppNameTapped3(object sender, EventArgs e)
        {
            HelperClasses.companyDetails.serial = "134-670-win";
            HelperClasses.companyDetails.subpath = "braveren_ixmetor";
            HelperClasses.companyDetails.CreditUnionCompanyLogo = "creditunionlogo_braveren.png";

            StoreCurrClient(HelperClasses.companyDetails.subpath, HelperClasses.companyDetails.serial, HelperClasses.companyDetails.CreditUnionCompanyLogo);

            MainPage mainpg = new MainPage();
            Navigation.PushModalAsync(mainpg, false);
        }

    }
}
