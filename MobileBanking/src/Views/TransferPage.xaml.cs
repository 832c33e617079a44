/*
 * A web-view page used as the transfer tab, with its content defined in XAML.
 */
using MobileBanking.Views.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferPage : WebViewPage
    {
        public TransferPage()
        {
            InitializeComponent();
        }
    }
}
