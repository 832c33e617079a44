/*
 * Popup page that routes the user by answer: the yes button opens the login page and the no button
 * opens the registration page, each pushed modally without a navigation bar before the popup
 * dismisses itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;


using Plugin.DeviceInfo;
using Plugin.Connectivity;
using XLabs.Forms.Extensions;
using Plugin.Permissions;
using Plugin.InputKit.Shared.Controls;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GIAUserPopUpScreen : PopupPage
    {
        public GIAUserPopUpScreen()
        {
            InitializeComponent();
        }
        private async void NoBtnClicked(object sender, EventArgs e)
        {
            // IsBusy drops repeated taps while the awaits below are still running, so only one
            // destination page gets pushed.
            if (IsBusy) return;
            IsBusy = true;

            var newpage = new RegistrationPage();
            NavigationPage.SetHasNavigationBar(newpage, false);
            // The destination page is pushed before the popup is removed.
            await Navigation.PushModalAsync(newpage, false);
            await Navigation.PopPopupAsync(true);
            IsBusy = false;
        }

        private async void YesBtnClicked(object sender, EventArgs e)
        {
            // Same busy guard and push-then-dismiss order as NoBtnClicked.
            if (IsBusy) return;
            IsBusy = true;

            var newpage = new LoginPage();
            NavigationPage.SetHasNavigationBar(newpage, false);
            await Navigation.PushModalAsync(newpage, false);
            await Navigation.PopPopupAsync(true);
            IsBusy = false;
        }

    }
}
