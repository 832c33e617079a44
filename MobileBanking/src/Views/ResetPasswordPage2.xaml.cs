/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout and sets a back-button
 * title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ResetPasswordPage2 : ContentPage
	{
		public ResetPasswordPage2()
		{
			InitializeComponent();
            
            // The title set here labels the back button shown on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "Back");
		}
	}
}
