/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteDepositHistoryPage : ContentPage
    {
        public RemoteDepositHistoryPage()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
