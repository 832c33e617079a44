/*
 * Code-behind for a page whose layout comes from compiled XAML, plus a custom back-button label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetUsernamePage3 : ContentPage
    {
        public GetUsernamePage3()
        {
            InitializeComponent();
            // Labels the back button that returns to this page.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
    }
}
