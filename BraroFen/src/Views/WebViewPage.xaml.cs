/*
 * Navigation page with a back button that colours the shared navigation bar from
 * HelperClasses.companyDetails and, when the page disappears, advances the shared
 * HelperClasses.termsAndConditionsPg state.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            // The casts that follow need Application.Current.MainPage to be a NavigationPage, or
            // they throw InvalidCastException.
            InitializeComponent();

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundColor);
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundTxtColor);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The bar and back-button settings are applied again each time the page appears, not
            // only at construction.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
        }

        protected override void OnDisappearing()
        {
            // Moves 1 to 3 and 2 to 4 when the page is left; other values stay unchanged.
            if (HelperClasses.termsAndConditionsPg == 1)
            {
                HelperClasses.termsAndConditionsPg = 3;
            }

            if (HelperClasses.termsAndConditionsPg == 2)
            {
                HelperClasses.termsAndConditionsPg = 4;
            }

            base.OnDisappearing();
        }
    }
}
