/*
 * Code-behind for a XAML view that does nothing beyond loading its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActivityOverlay : ContentView
	{
		public ActivityOverlay()
		{
			InitializeComponent();
		}
	}
}
