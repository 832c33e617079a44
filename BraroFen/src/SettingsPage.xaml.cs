/*
 * Settings page whose tap handlers share the page's IsBusy flag as a guard, so a tap is ignored
 * while another handler runs. The password handler awaits HelperClasses.SetCurrentPage with a new
 * ChangePasswordPage before clearing the flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            // Builds the XAML-defined layout, so it has to run before any control is used.
            InitializeComponent();
        }

        private async void OnChangePasswordTapped(object sender,EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage(new ChangePasswordPage(),false);
            // The flag is cleared only after the await finishes, so taps that arrive meanwhile
            // return at the check above.
            IsBusy = false;
        }
        private void OnAlertsTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            IsBusy = false;
        }

        private void OnNicknameAccountTapped(object sender,EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            IsBusy = false;
        }

        private void OnMobileNumberTapped(object sender,EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            IsBusy = false;
        }
    }
}
