/*
 * A popup asks the user for the SMS verification code sent to their phone. It checks the code on a
 * background thread and, on success, tells the owning LoginPage to allow login. On failure it
 * shows a formatted error popup or an alert. Every Confirm tap counts as an attempt, and from the
 * third attempt on the popup resets the login options and closes. IsBusy guards the handlers
 * against taps that arrive while one is still running. ContactPage dials the first branch that has
 * a phone number, or otherwise opens the Find Us page.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SMSAuthenticationPopUpPage : PopupPage
    {

        /// <summary>
        /// The page that opened this popup; its ResetLoginOptions or SMSAllowLogin is called before
        /// the popup closes.
        /// </summary>
        LoginPage login = null;
        /// <summary>
        /// Counts Confirm taps, including empty submissions, and is never reset within this page.
        /// Once it reaches 3, a failing attempt closes the popup.
        /// </summary>
        int total_checks = 0;
        RegistrationDet reg = null;


        #region Constructors
        public SMSAuthenticationPopUpPage(LoginPage login)
        {
            InitializeComponent();
            this.login = login;
            reg = HelperClasses.loggedInUserDetails;
            // On narrow screens (width 320 or less) the image shrinks to 40x40 and the layout gets
            // 20-unit side margins.
            var width = (Application.Current.MainPage.Width);
            string message = "A text message with a verification code was just sent to (***) ***-**";
            if (width <= 320)
            {
                displayImg.WidthRequest = 40;
                displayImg.HeightRequest = 40;
                stackLayout.Margin = new Thickness(20, 0, 20, 0);
            }
            // Appends the last two characters of the phone number, so 5551234567 gives "(***)
            // ***-**67".
            message += (reg.Phonenumber.ToString().Substring(reg.Phonenumber.ToString().Length - 2));
            verifMsg.Text = message;
        }
        #endregion

        #region SMS Verification Button Clicks
        private async void CancelBtnClicked(object sender, EventArgs e)
        {
            // Ignores a second tap while the first is still popping, so the popup is not popped
            // twice.
            if (IsBusy)
                return;
            IsBusy = true;

            login.ResetLoginOptions();
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);
            IsBusy = false;
        }

        async void ConfirmBtnClicked(object sender, EventArgs e)
        {

            if (IsBusy)
                return;
            IsBusy = true;


            int error_msg = 0;
            var verifCode = this.verificationCode.Text;
            // Incremented before validation, so an empty submission uses up one of the three
            // attempts.
            total_checks++;
            // On empty input the user sees a prompt and IsBusy is cleared so they can retry. The
            // exception is the third attempt, which closes the popup instead.
            if (verifCode == null || verifCode == "")
            {
                error_msg++;
                this.verificationErrorMsg.Text = "Please enter your verification code.";
                this.verificationErrorMsg.IsVisible = true;
                IsBusy = false;
                if (total_checks >= 3)
                {
                    login.ResetLoginOptions();
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation, true);
                    return;
                }
            }
            else
            {
                verifCode = verifCode.Trim();
            }

            // error_msg is nonzero only for empty input, so the server check runs only when a code
            // was entered.
            if (error_msg == 0)
            {
                HelperClasses.ErrorResponse errorResponse = null;
                DependencyService.Get<IProgressInterface>().Show("Loading");
                // GetSMSCode returns success as a bool and fills errorResponse through its out
                // parameter. errorResponse is read only after the awaited task finishes.
                var response = await Task.Run(() => HelperClasses.GetSMSCode(out errorResponse, verifCode));
                if (response)
                {
                    DependencyService.Get<IProgressInterface>().Hide();

                    IsBusy = true;
                    login.SMSAllowLogin();
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation, true);
                    return;
                }
                else
                {
                    DependencyService.Get<IProgressInterface>().Hide();
                    // The returned string picks the next step. Only "not_specified" leads to the
                    // error display below. Null, empty or any other value shows nothing here and
                    // falls through to the attempt check.
                    var response_cup = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, errorResponse.Message, false).Result;
                    if (response_cup != null && response_cup.CompareTo("") != 0)
                    {
                        if (response_cup.CompareTo("not_specified") == 0)
                        {
                            HelperClasses.formattedErrMsg = null;
                            // When the formatter produces a message, the popup closes and
                            // ErrMsgPopUp is pushed with this page and the "SMSAuthenticationPg"
                            // tag. Otherwise the raw server message appears in an alert.
                            HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(errorResponse);
                            if (HelperClasses.formattedErrMsg != null)
                            {

                                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation, true);

                                ErrMsgPopUp testPopUp = new ErrMsgPopUp(this, "SMSAuthenticationPg");
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(testPopUp);
                                IsBusy = false;
                                return;
                            }
                            else
                            {
                                await DisplayAlert("2-Step Verification", errorResponse.Message, "OK");
                            }
                        }
                    }
                }
            }
            // Reached after a rejected code or an empty entry. On the third attempt, login options
            // reset and the popup closes.
            IsBusy = false;
            if (total_checks >= 3)
            {
                login.ResetLoginOptions();
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation, true);
            }
        }



        #endregion

        public void ContactPage()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            string phoneNumber = "";
            // Refreshes HelperClasses.AllLocations before it is read. If that is null or has no
            // branches, the Find Us page is shown instead of dialing.
            HelperClasses.GetAllLocationsResults();
            Boolean getLocation = false;
            var list_bl = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    list_bl = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id makes the lowest-Id branch with a non-blank phone win. For
                    // example, with Ids 3, 1 and 2, where branch 1's phone is blank, branch 2 is
                    // dialed.
                    list_bl = list_bl.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int x = 0; x < list_bl.Count; x++)
                    {
                        if (list_bl[x].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = list_bl[x].phoneNumber;
                            getLocation = true;
                            break;
                        }
                    }

                    if (getLocation)
                    {
                        Device.OpenUri(new Uri(string.Format("tel:{0}", phoneNumber)));
                        // Clears IsBusy before returning, so taps on this page work again after
                        // dialing.
                        IsBusy = false;
                        return;
                    }
                }
            }
            DisplayFindUsSection();
            IsBusy = false;
        }

        /*Displaying the Find Us Page Tabbed page*/
        public async void DisplayFindUsSection()
        {
            {
                // Clears the location-detail flag and the logged-in state before anything else.
                // Location permission is then checked and requested only if not already granted.
                // The Find Us page becomes the main page only when the permission ends up granted;
                // otherwise nothing further happens.
                DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
                DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();
                Plugin.Permissions.Abstractions.Permission CurrentPermission = Plugin.Permissions.Abstractions.Permission.Location;
                Plugin.Permissions.Abstractions.PermissionStatus status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    status = await HelperClasses.CheckPermissions(CurrentPermission);
                }
                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
                }
            }
        }


        private void ResendVerificationCodeTappedAsync(Object sender, EventArgs e)
        {

        }
    }
}
