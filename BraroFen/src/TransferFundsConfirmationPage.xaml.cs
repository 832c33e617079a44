/*
 * Shows a popup where the user confirms a pending funds transfer or loan payment before it is
 * sent. The constructor that takes a TransferFundsDetails page reads the login results, the
 * formatted transfer strings and the pending transfer from HelperClasses. It then looks up the fee
 * for the transfer type and fills the labels and grid visibility. ConfirmBtnClicked sends the
 * request on a background thread, then either clears and refreshes the calling page or routes the
 * error to a popup or toast. IsBusy keeps each handler from running again while a previous run is
 * still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Globalization;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferFundsConfirmationPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// These defaults are kept only by the ContentPage constructor; the other constructor
        /// replaces them with the HelperClasses values.
        /// </summary>
        HelperClasses.FormattedFundsTrans formattedFunds = new HelperClasses.FormattedFundsTrans();
        HelperClasses.TransferInfo transferInfo = new HelperClasses.TransferInfo();
        /// <summary>
        /// Holds the page that opened this popup, which is cleared and refreshed after a successful
        /// transfer.
        /// </summary>
        TransferFundsDetails transferFundsDetails = null;
        HelperClasses.LoginResults loginResults = new HelperClasses.LoginResults();

        public TransferFundsConfirmationPage(ContentPage contentPage)
        {
            InitializeComponent();
        }
        
        public TransferFundsConfirmationPage(TransferFundsDetails transferFundsDetails)
        {
            InitializeComponent();

            loginResults = HelperClasses.loginResults;
            formattedFunds = HelperClasses.formattedFundsTrans;
            transferInfo = HelperClasses.TransferItem;
            this.transferFundsDetails = transferFundsDetails;
            int foundIndex = -1;
            double fee = 0.0;
            // An is_loan value of 1 selects the loan header; any other value shows the transfer
            // header.
            if (formattedFunds.is_loan == 1)
                transHeader.Text = "Confirm Loan Payment";
            else
                transHeader.Text = "Confirm Funds Transfer";
            if (transferInfo.Type.CompareTo("TransferAnotherMember") == 0)
            {
                // The fee comes from the first feature whose name starts with the transfer type;
                // when none matches, fee stays 0.0.
                foundIndex = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferAnotherMember"));
                if (foundIndex != -1)
                    fee = loginResults.Features[foundIndex].Local_CUFee;
                // Only when the company serial matches this value are the recipient grids shown,
                // filled with the destination name and member number.
                if (HelperClasses.companyDetails.serial.CompareTo("101-610-lnx") == 0)
                {
                    ToMemGrid.IsVisible = true;
                    lastNameGrid.IsVisible = true;
                    AccNumGrid.IsVisible = true;
                    firstNameGrid.IsVisible = true;
                    ChargesGrid.IsVisible = true;
                    firstNameVal.Text = transferInfo.DestinationFirstName; 
                    lastNameVal.Text= transferInfo.DestinationLastName;
                    accountNoVal.Text= transferInfo.DestinationMember;
                }
                else
                {
                    ToMemGrid.IsVisible = false;
                    lastNameGrid.IsVisible = false;
                    AccNumGrid.IsVisible = false;
                    firstNameGrid.IsVisible = false;
                    ChargesGrid.IsVisible = false;
                }
            }
            else if (transferInfo.Type.CompareTo("TransferWithinMember") == 0)
            {
                ToMemGrid.IsVisible = false;
                lastNameGrid.IsVisible = false;
                AccNumGrid.IsVisible = false;
                firstNameGrid.IsVisible = false;
                ChargesGrid.IsVisible = false;
                foundIndex = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferWithinMember"));
                if (foundIndex != -1)
                    fee = loginResults.Features[foundIndex].Local_CUFee;
            }

            // Uses en-US currency formatting whatever the device culture is; for example, a fee of
            // 1.5 on an Amount of 100 shows "$1.50" here and "$101.50" as the total.
            fees.Text = fee.ToString("C", new CultureInfo("en-US"));
            totalCharges.Text = (fee + transferInfo.Amount).ToString("C", new CultureInfo("en-US"));
            // A null display string becomes empty text; otherwise the value is trimmed before it
            // is shown.
            if (formattedFunds.fmtedFromAc == null) fromAccountVal.Text = ""; else fromAccountVal.Text = formattedFunds.fmtedFromAc.Trim();
            if (formattedFunds.fmtedDestAc == null) destinationAccVal.Text = ""; else destinationAccVal.Text = formattedFunds.fmtedDestAc.Trim();
            // Stores the looked-up fee on the transfer so that the request sent on confirm carries
            // it.
            transferInfo.Fee = fee;
            amtVal.Text = formattedFunds.fmtedAmt;
            // A stored value of 1 pre-checks the email box; ConfirmBtnClicked writes the box state
            // back to fmtedEmail.
            if (formattedFunds.fmtedEmail == 1)
                confirmCheckbox.IsChecked = true;
            else
                confirmCheckbox.IsChecked = false;
        }

        /// <summary>
        /// Dials the first branch, by ascending Id, whose phone number is not blank after trimming;
        /// with no locations or no usable number it opens the Find Us section instead.
        /// </summary>
        public void ContactPage()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            string strPhnNum = "";
            // Location data is refreshed before AllLocations is read below.
            HelperClasses.GetAllLocationsResults();
            bool foundPhNum = false;
            List<HelperClasses.BranchLocation> branchLocations = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    branchLocations = HelperClasses.AllLocations.BranchLocations;
                    branchLocations = branchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int cnt = 0; cnt < branchLocations.Count; cnt++)
                    {
                        if (branchLocations[cnt].phoneNumber.Trim().Length > 0)
                        {
                            strPhnNum = branchLocations[cnt].phoneNumber;
                            foundPhNum = true;
                            break;
                        }
                    }
                    if (foundPhNum)
                    {
                        Device.OpenUri(new Uri(String.Format("tel:{0}", strPhnNum)));
                        // IsBusy is cleared before this early return, otherwise it would stay set
                        // and block later calls.
                        IsBusy = false;
                        return;
                    }
                }
            }
            DisplayFindUsSection();
            IsBusy = false;
        }

        //Method used to display Find Us Page
        public async void DisplayFindUsSection()
        {
            // Clears two platform flags and then checks the location permission, asking for it if
            // it is not yet granted. The Find Us page opens only when the permission ends up
            // granted. Because the method is async void, ContactPage resets IsBusy before this
            // finishes.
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

        /// <summary>
        /// Closes the popup without sending anything.
        /// </summary>
        private async void CancelBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await Navigation.PopPopupAsync(true);
            IsBusy = false;
        }

        private async void ConfirmBtnClicked(object sender, EventArgs e)
        {
            // Connectivity is checked before IsBusy is set, so an offline tap leaves the page
            // usable.
            if (!HelperClasses.CheckConnectivity(this))
                return;
            if (IsBusy)
                return;
            IsBusy = true;
            if (confirmCheckbox.IsChecked)
                formattedFunds.fmtedEmail = 1;
            else
                formattedFunds.fmtedEmail = 0;
            HelperClasses.ErrorResponse error = null;
            DependencyService.Get<IProgressInterface>().Show("Loading");
            // The request runs through Task.Run so the UI thread stays free; the out error set
            // inside the lambda is read in the failure branch after the await.
            if (await Task.Run(() => HelperClasses.TransferFundsRequest(transferInfo, formattedFunds.fmtedEmail, out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // Resets the calling page so the completed transfer is no longer shown there.
                transferFundsDetails.ClearTransFundsDet();
                transferFundsDetails.RefreshScreen();
                // For this company serial only, any DefaultResponseMessage is shown before the
                // success prompt.
                if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
                {
                    if (HelperClasses.DefaultResponseMessage != null)
                    {
                        await DisplayAlert("Funds Transfer", HelperClasses.DefaultResponseMessage, "OK");
                    }
                }
                // The accept button is "NO" and the cancel button is "YES", so answer is true when
                // the user declines another transaction; that path goes to the home page. Choosing
                // "YES" falls through to the final popup close and stays on the details page.
                bool answer = await DisplayAlert("Funds Transfer", "Funds Transfer was successful!\r\nWould you like to perform another transaction?", "NO", "YES");
                if (answer)
                {
                    IsBusy = false;
                    await HelperClasses.GoToHome(new HomePage());
                    await Navigation.PopPopupAsync(true);
                    return;
                }
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // .Result blocks the UI thread until the logout check returns. Only a status of
                // "not_specified" leads to the error display below; null, empty or other values
                // fall through to closing the popup.
                string userStatus = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                if (userStatus != null && userStatus.CompareTo("") != 0)
                {
                    if (userStatus.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        // A non-null formatted message closes this popup and pushes ErrMsgPopUp
                        // tagged with this page; a null result shows the raw error message as a
                        // toast instead.
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            await Navigation.PopPopupAsync(true);
                            ErrMsgPopUp changeContactErrMsgPopUp = new ErrMsgPopUp(this, "TransFundsConfirmPg");
                            await PopupNavigation.Instance.PushAsync(changeContactErrMsgPopUp);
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
            // Reached after a success where the user chose "YES", or after a failure that was not
            // shown in ErrMsgPopUp.
            IsBusy = false;
            await Navigation.PopPopupAsync(true);
        }
    }
}
