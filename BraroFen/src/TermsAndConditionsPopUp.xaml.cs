/*
 * Shows a popup page that closes itself when OK is tapped.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPopUp : PopupPage
    {
        public TermsAndConditionsPopUp()
        {
            InitializeComponent();
        }

        async void OKTapped(object sender, EventArgs e)
        {
            // The IsBusy flag drops repeated taps, so a second pop is not started while the first
            // is still being awaited.
            if (IsBusy)
                return;
            IsBusy = true;
            await Navigation.PopPopupAsync();
            IsBusy = false;
        }
    }

}
