/*
 * Turns a server error string into a forced logout when it names a blocked mobile status or an
 * expired account. LogoutUserCheck matches the string exactly against seven known messages and
 * rewrites it as a lower-case phrase for the alert. On a match it hides the app's menu, pops the
 * detail page, clears App.AppNavigation, shows MainPage modally, pops to root and alerts the user,
 * then returns an empty string. With no match nothing changes and it returns "not_specified".
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace BraroFen.DroidNORLERA
{
    public class CheckMobStatHelper : ICheckMobStatHelper
    {
        public async Task<string> LogoutUserCheck(ContentPage page, Page currentPage, string errorResponse, bool animation = false)
        {
            // A null page skips every check and returns an empty string, the same value a logout
            // returns.
            if (page == null)
            {
                return "";
            }

            string result = "not_specified";

            bool isLogout = false;
            // CompareTo is case-sensitive here, so "mobile status is closed" with a lower-case m
            // matches no branch and causes no logout.
            if (errorResponse.CompareTo("Mobile Status is Closed") == 0)
            {
                errorResponse = "the mobile status is closed";
                isLogout = true;
            }
            else if (errorResponse.CompareTo("Mobile Status is Hot") == 0)
            {
                errorResponse = "the mobile status is hot";
                isLogout = true;
            }
            else if (errorResponse.CompareTo("Mobile Status is Inactive") == 0)
            {
                errorResponse = "the mobile status is inactive";
                isLogout = true;
            }
            else if (errorResponse.CompareTo("Mobile Status is Stolen") == 0)
            {
                errorResponse = "the mobile status is stolen";
                isLogout = true;
            }
            else if (errorResponse.CompareTo("Mobile Status is Restricted") == 0)
            {
                errorResponse = "the mobile status is restricted";
                isLogout = true;
            }
            else if (errorResponse.CompareTo("Mobile Status is Expired") == 0)
            {
                errorResponse = "the mobile status is expired";
                isLogout = true;
            }
            else if (errorResponse.CompareTo("Account Expired") == 0)
            {
                errorResponse = "your account is expired";
                isLogout = true;
            }

            if (isLogout)
            {
                App thisapp = (App)Xamarin.Forms.Application.Current; 
                MainNavPage masterDetail = thisapp.AppNavigation;
                if (masterDetail != null)
                {
                    masterDetail.IsPresented = false;
                    NavigationPage navigationPage = masterDetail.Detail as NavigationPage;
                    if (navigationPage != null)
                    {
                        // This pop is not awaited, so it may still be running when AppNavigation
                        // is cleared below.
                        navigationPage.Navigation.PopAsync(false);
                    }
                }

                thisapp.AppNavigation = null;

                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new MainPage(), false);
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync();

                // A missing or empty title counts as not being on the login page. For example, a
                // title of "Accounts" ends session tracking and shows "Logged Out", while "Login"
                // shows "Cannot Login".
                if (currentPage.Title == null || currentPage.Title == "" || currentPage.Title.CompareTo("Login") != 0)
                {
                    // End tracking - Logged Out
                    DependencyService.Get<MySessionManager>().EndTrackSession();

                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Logged Out", "You have been logged out because " + errorResponse + ".", "OK");
                    
                }
                else
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Cannot Login", "Unable to login because " + errorResponse + ".", "OK");

                }
                return "";
            }
            return result;
        }


    }
}
