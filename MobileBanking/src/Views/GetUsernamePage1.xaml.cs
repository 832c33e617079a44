/*
 * Builds a page from its compiled XAML layout and sets the label of the back button that returns
 * to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetUsernamePage1 : ContentPage
    {
        public GetUsernamePage1()
        {
            InitializeComponent();

            // The label appears on pages pushed on top of this one, not on this page.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
    }
}
