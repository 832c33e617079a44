/*
 * Code-behind for a compiled XAML page that builds its controls and sets its back-button label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteDepositPage2 : ContentPage
    {
		public RemoteDepositPage2()
		{
			InitializeComponent();

            // Pages pushed on top of this one show "Back" on their back button.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
	}
}
