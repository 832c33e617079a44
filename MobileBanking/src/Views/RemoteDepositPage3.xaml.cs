/*
 * Loads the page's compiled XAML layout, then sets the back-button text shown on pages pushed
 * above it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RemoteDepositPage3 : ContentPage
	{
		public RemoteDepositPage3()
		{
			InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, "Back");
		}
	}
}
