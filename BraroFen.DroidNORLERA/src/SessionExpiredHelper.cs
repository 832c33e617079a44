/*
 * Ends an expired session by leaving the open page and returning to a fresh page, in
 * MainActivity's case a new LoginPage. SessionExp unfocuses the current form, pops the current
 * detail page and clears App.AppNavigation. If the old menu page's detail is then not a
 * NavigationPage, a new NavigationPage is built around the given page. Otherwise popups and one
 * modal page close and the timeout alert is shown. Both paths hide the menu and return true.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace BraroFen.DroidNORLERA
{
    public class SessionExpiredHelper : ISessionExpiredHelper
    {
        public async Task<bool> SessionExp(ContentPage page, bool animation = false)
        {
            // A null page returns true at once, the same value a completed logout returns.
            if (page == null)
            {
                return true;
            }

            App thisapp = (App)Xamarin.Forms.Application.Current; 
            MainNavPage masterDetail = thisapp.AppNavigation;
            // Requires AppNavigation to be set: it is used before any null check.
            NavigationPage navigationPage = masterDetail.Detail as NavigationPage;
            if (navigationPage != null && navigationPage.CurrentPage.Title != null)
            {
                // The title picks which form loses focus before pages are popped. The list pages
                // share some titles with the forms, so the casts may give null.
                if (navigationPage.CurrentPage.Title.CompareTo("Request Letters") == 0)
                {
                    RequestLetters reqLetters = navigationPage.CurrentPage as RequestLetters;
                    reqLetters.UnFocusFormDets();
                }
                if (navigationPage.CurrentPage.Title.CompareTo("Request Cheque") == 0)
                {
                    RequestCheque requestCheque = navigationPage.CurrentPage as RequestCheque;
                    requestCheque.UnFocusFormDets();
                }
                if (navigationPage.CurrentPage.Title.CompareTo("Transfer Funds") == 0)
                {
                    TransferFundsDetails transferFunds = navigationPage.CurrentPage as TransferFundsDetails;
                    transferFunds?.UnFocusFormDets();
                }
                // Both loan titles use the transfer form page.
                if (navigationPage.CurrentPage.Title.CompareTo("Pay My Loan") == 0 || navigationPage.CurrentPage.Title.CompareTo("Pay a Loan") == 0)
                {
                    TransferFundsDetails transferFunds = navigationPage.CurrentPage as TransferFundsDetails;
                    transferFunds?.UnFocusFormDets();
                }
                if (navigationPage.CurrentPage.Title.CompareTo("Manage Payees") == 0)
                {
                    ManagePayeePage managePayeePage = navigationPage.CurrentPage as ManagePayeePage;
                    managePayeePage.UnFocusFormDets();
                }
                if (navigationPage.CurrentPage.Title.CompareTo("Mobile Top Up") == 0)
                {
                    MobileTopUpPhone mobTopUpPage = navigationPage.CurrentPage as MobileTopUpPhone;
                    mobTopUpPage?.UnFocusFormDets();
                }
            }

            // Call this before setting to null...  
            if (masterDetail != null)
            {
                if (navigationPage != null)
                {
                    // This pop is awaited, so it finishes before AppNavigation is cleared.
                    await navigationPage.Navigation.PopAsync(false);
                }
            }

            thisapp.AppNavigation = null;


            // Then close the sub pages
            navigationPage = masterDetail.Detail as NavigationPage;

            if (navigationPage == null)
            {
                // For example, if the detail is a plain ContentPage, it is replaced by a
                // NavigationPage rooted at the given page and no alert is shown.
                masterDetail.Detail = new NavigationPage(page);
                masterDetail.IsPresented = false;
                return true;
            }


            // Open popups close first, then the modal page, if one is shown, is popped. The timeout
            // alert waits for OK before the menu is hidden.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await navigationPage.Navigation.PopAllPopupAsync();
            }

            if (navigationPage.Navigation.ModalStack.Count > 0)
            {
                // Only the top modal page is popped.
                await navigationPage.Navigation.PopModalAsync(false);
            }
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Session Timed Out", "Your session has expired due to inactivity. Please re-login to continue", "OK");
            masterDetail.IsPresented = false;

            return true;
        }

        /// <summary>
        /// The parameterless overload does nothing and returns false, unlike the true that every
        /// path above returns.
        /// </summary>
        public Task<bool> SessionExp()
        {
            return Task.FromResult(false);
        }
    }
}
