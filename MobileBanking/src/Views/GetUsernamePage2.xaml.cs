/*
 * Builds a Xamarin.Forms page from its compiled XAML and sets the text of its navigation back
 * button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetUsernamePage2 : ContentPage
    {
        public GetUsernamePage2()
        {
            InitializeComponent();

            // Sets the back-button text shown on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
    }
}
