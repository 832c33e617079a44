using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    /// <summary>The signed-out landing page: the institution's logo and the way to log in.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            creditUnionLogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;
        }

        private async void LoginBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            await HelperClasses.SetCurrentPageMain(new LoginPage(), false);
            IsBusy = false;
        }
    }
}
