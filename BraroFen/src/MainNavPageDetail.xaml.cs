/*
 * Code-behind for a detail content page that only loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainNavPageDetail : ContentPage
	{
		public MainNavPageDetail ()
		{
			InitializeComponent ();
		}
	}
}
