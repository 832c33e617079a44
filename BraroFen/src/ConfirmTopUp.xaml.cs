/*
 * Shows a mobile top-up summary in a popup, asks the user to confirm it, and then submits it. The
 * constructor reads the login results, top-up item and formatted summary from static HelperClasses
 * fields, so those must be filled before the popup is created. On confirm, the request runs on a
 * worker thread behind a progress indicator. Success clears the source form and offers another
 * transaction; failure goes through a logout check and then an error popup or a toast. IsBusy
 * stops repeated taps from starting a handler twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmTopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        private HelperClasses.LoginResults loginResults = null;
        /// <summary>
        /// Kept so its form can be cleared after a successful top-up.
        /// </summary>
        MobileTopUpPhone mobileTopUpPhone = new MobileTopUpPhone();

        HelperClasses.FormattedMobileTopUpInfo formattedMobile = new HelperClasses.FormattedMobileTopUpInfo();
        HelperClasses.TopUp topUp = new HelperClasses.TopUp();

        public ConfirmTopUp(MobileTopUpPhone mobileTopUpPhone)
        {
            loginResults = HelperClasses.loginResults;
            this.mobileTopUpPhone = mobileTopUpPhone;
            topUp = HelperClasses.TopUpItem;
            formattedMobile = HelperClasses.formattedMobileTopUpInfo;
            InitializeComponent();

            string phone = formattedMobile.fmtdPhoneNo;
            phoneNumber.Text = phone.Trim();
            paymentMethodVal.Text = formattedMobile.fmtedPaymentAc.Trim();
            amtVal.Text = formattedMobile.fmtdAmt.Trim();
            feeVal.Text = formattedMobile.fees.Trim();
            totalCharges.Text = formattedMobile.frmtedTotalCharges.Trim();

            // The same integer flag is passed to SendTopUpReq, so the checkbox only reflects it;
            // toggling the box does not change what is sent.
            if (formattedMobile.fmtedEmail == 1)
                confirmCheckbox.IsChecked = true;
            else
                confirmCheckbox.IsChecked = false;
        }

        public void ContactPage()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            string phoneToDial = "";

            // Called before HelperClasses.AllLocations is read below.
            HelperClasses.GetAllLocationsResults();

            bool validPhone = false;

            List<HelperClasses.BranchLocation> Locations = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    Locations = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id means the lowest Id with a phone wins: with Ids 3, 1, 2 and a
                    // blank phone on Id 1, the number from Id 2 is dialed.
                    Locations = Locations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < Locations.Count; i++)
                    {
                        // Numbers made only of whitespace count as missing and are skipped.
                        if (Locations[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneToDial = Locations[i].phoneNumber;
                            validPhone = true;
                            break;
                        }
                    }

                    if (validPhone)
                    {
                        Device.OpenUri(new Uri(String.Format("tel:{0}",phoneToDial)));
                        IsBusy = false;
                        return;
                    }
                }
            }

            // Reached when there are no locations or none has a non-blank phone.
            DisplayFindUsSection();

            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {

            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();

            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Plugin.Permissions.Abstractions.Permission CurrentPermission = Plugin.Permissions.Abstractions.Permission.Location;

            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            // The user is asked only if permission is not already granted; if it is still not
            // granted afterwards, the method ends without navigating.
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                // Replaces the main page with the find-us tabs.
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        async void CancelBtnClicked(System.Object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            await Navigation.PopPopupAsync();

            IsBusy = false;
        }

        async void ConfirmBtnClicked(System.Object sender, System.EventArgs e)
        {
            // Connectivity is checked before IsBusy is set, so an offline tap leaves the flag
            // untouched.
            if (!HelperClasses.CheckConnectivity(this))
                return;

            if (IsBusy)
                return;

            IsBusy = true;

            HelperClasses.ErrorResponse error = null;

            //Add progress bar
            DependencyService.Get<IProgressInterface>().Show("Loading");

            // Task.Run keeps the request off the UI thread; the error is returned through the
            // captured local declared above.
            var getResponse = await Task.Run(() =>
            {
                return HelperClasses.SendTopUpReq(topUp, formattedMobile.fmtedEmail, out error);
            });

            if (getResponse)
            {
                DependencyService.Get<IProgressInterface>().Hide();

                mobileTopUpPhone.ClearTopUpPhoneForm();

                // Only for this one company serial is the default response message shown before
                // the success prompt.
                if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
                {
                    if (HelperClasses.DefaultResponseMessage != null)
                    {
                        await DisplayAlert("Mobile Top Up", HelperClasses.DefaultResponseMessage, "OK");
                    }
                }

                // The accept button is "NO", so answer is true when the user declines another
                // transaction and is sent home; choosing "YES" falls through and only closes this
                // popup.
                var answer = await DisplayAlert("Mobile Top Up", "Mobile Top Up was successful!"
                                                                                +"\r\n"+ 
                                                                                 "Would you like to perform another transaction?", 
                                                                                 "NO", 
                                                                                 "YES");

                if (answer)
                {
                    await HelperClasses.GoToHome(new HomePage());
                }
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // .Result waits synchronously for the logout check; a null or empty result skips
                // all further error display.
                string logoutUserCheckResult = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new Xamarin.Forms.ContentPage(), this, error.Message, false).Result;

                if (logoutUserCheckResult != null && logoutUserCheckResult.CompareTo("") != 0)
                {
                    // "not_specified" is the only result handled here; any other value just closes
                    // the popup at the end.
                    if (logoutUserCheckResult.CompareTo("not_specified") == 0)
                    {
                        // The shared message is reset before formatting, so ErrMsgPopUp cannot
                        // show an older error.
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);

                        if (HelperClasses.formattedErrMsg != null)
                        {
                            // This popup is closed before the error popup is pushed; the early
                            // return avoids a second pop below.
                            await Navigation.PopPopupAsync();
                            PopupPage errMsgPopUp = new ErrMsgPopUp(this, "ConfirmTopUp");
                            await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);
                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            DependencyService.Get<IToast>().Show(error.Message);
                        }
                    }
                }
            }

            // Reached after success and after failures not shown in ErrMsgPopUp, and closes the
            // confirmation popup.
            IsBusy = false;
            //Go back to previous page
            await Navigation.PopPopupAsync();
        }
    }
}
