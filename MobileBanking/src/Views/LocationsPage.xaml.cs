/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
namespace MobileBanking.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationsPage : ContentPage
    {
        public LocationsPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
