/*
 * Code-behind for a reset-password page that loads its XAML and sets a back-button label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage3 : ContentPage
    {
        public ResetPasswordPage3()
        {
            InitializeComponent();

            // Labels the back button shown on pages pushed after this one, not this page's own.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
    }
}
