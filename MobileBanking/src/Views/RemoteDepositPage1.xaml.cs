/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and sets a back-button title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteDepositPage1 : ContentPage
    {
        public RemoteDepositPage1()
        {
            InitializeComponent();
            // Sets the back-button text on pages pushed after this one, not on this page.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
    }
}
