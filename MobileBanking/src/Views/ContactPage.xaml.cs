/*
 * Xamarin.Forms page whose code only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactPage : ContentPage
    {
		public ContactPage()
		{
			// Builds the page's controls from the XAML markup.
			InitializeComponent();
		}
	}
}
