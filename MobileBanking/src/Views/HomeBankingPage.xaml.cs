/*
 * Code-behind for a WebViewPage subclass whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileBanking.Views.Pages;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeBankingPage : WebViewPage
    {
        public HomeBankingPage()
        {
            InitializeComponent();
        }
    }
}
