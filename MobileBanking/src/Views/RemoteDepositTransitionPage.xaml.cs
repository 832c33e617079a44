/*
 * Page that hides its navigation bar and blocks the hardware back button; Prism's navigation
 * confirmation brings the bar back only when leaving by back navigation, and never refuses to
 * navigate.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    public partial class RemoteDepositTransitionPage : ContentPage, IConfirmNavigation
    {
        public RemoteDepositTransitionPage()
        {
            InitializeComponent();

            // Turning off the back button
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so it cannot close this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public bool CanNavigate(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                NavigationPage.SetHasNavigationBar(this, true);
            }

            return true;
        }
    }
}
