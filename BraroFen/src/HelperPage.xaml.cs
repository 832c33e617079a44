/*
 * A Xamarin.Forms page built from compiled XAML and titled Help.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HelperPage : ContentPage
	{
		public HelperPage ()
		{
			InitializeComponent ();
            // Set after InitializeComponent, so it overrides any title set in XAML.
            Title = "Help";
		}
	}
}
