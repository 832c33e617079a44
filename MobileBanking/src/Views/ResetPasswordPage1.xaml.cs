/*
 * Builds a compiled-XAML page and sets its back button label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage1 : ContentPage
    {
        public ResetPasswordPage1()
        {
            InitializeComponent();
            // This label appears on the back button of pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
    }

}
