/*
 * Code-behind for a page that only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPage : ContentPage
	{
		public ForgotPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
