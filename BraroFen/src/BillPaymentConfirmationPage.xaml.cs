/*
 * Shows a popup where the user reviews a bill payment before it is sent. The constructor fills the
 * labels from shared state in HelperClasses and works out the fee from the logged-in user's
 * features. Confirming sends a copy of the transfer off the UI thread behind a progress indicator.
 * On success it records the payment on the selected payee in the local bill payment database, then
 * asks where to go next. On failure a platform helper checks the error for logout, otherwise a
 * formatted error popup or a toast is shown; IsBusy keeps the handlers from running twice at once.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
using Plugin.Permissions;
using System.Linq;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillPaymentConfirmationPage : PopupPage
    {
        HelperClasses.LoginResults loginResults = null;
        HelperClasses.FormattedFundsTrans formattedFunds = null;
        HelperClasses.TransferInfo transferInfo = null;
        BillPaymentDetails billPaymentDetails = null;
        MyBillPayees MyBillPayees = null;
        double fee = 0;

        /// <summary>
        /// Reads the selected payee, login results, formatted funds and transfer from
        /// HelperClasses, so those must be set before this page is created. The passed details page
        /// is kept so its fields can be cleared after a successful payment.
        /// </summary>
        public BillPaymentConfirmationPage(BillPaymentDetails billPaymentDetails)
        {
            MyBillPayees = HelperClasses.selectedBillPayee;
            loginResults = HelperClasses.loginResults;
            formattedFunds = HelperClasses.formattedFundsTrans;
            transferInfo = HelperClasses.TransferItem;
            InitializeComponent();
            this.billPaymentDetails = billPaymentDetails;

            int count = 0;
            fee = 0;
            fromAccountVal.Text = formattedFunds.fmtedFromAc.Trim();
            CompanyName.Text = transferInfo.Company.CompanyName.Trim();
            billingNo.Text = transferInfo.BillingAccountNumber.Trim();
            amtVal.Text = formattedFunds.fmtedAmt.Trim();
            confirmCheckbox.IsChecked = true;

            // Takes the fee from the first feature whose name starts with BillPayment; if none
            // matches, the fee stays 0. For example, a fee of 1.5 on an amount of 20 shows $1.50
            // and a total of $21.50, both in en-US currency format whatever the device culture.
            count = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BillPayment"));
            if (count != -1) fee = loginResults.Features[count].Local_CUFee;
            feesVal.Text = fee.ToString("C", new System.Globalization.CultureInfo("en-US"));
            totalCharges.Text = (fee + transferInfo.Amount).ToString("C", new System.Globalization.CultureInfo("en-US"));
            // Stores the fee on the shared transfer so the confirm handler can copy it into the
            // request.
            transferInfo.Fee = fee;
        }

        /// <summary>
        /// Dials the number of the lowest-Id branch that has a non-blank phone number. When
        /// locations are missing or empty, or no branch has a number, it falls back to the Find Us
        /// section.
        /// </summary>
        public void ContactPage()
        {
            if (IsBusy) return;
            IsBusy = true;

            string phone = "";
            HelperClasses.GetAllLocationsResults();
            bool GoToContactUs = false;

            List<HelperClasses.BranchLocation> branchLocations = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    branchLocations = HelperClasses.AllLocations.BranchLocations;
                    branchLocations = branchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int i = 0; i < branchLocations.Count; i++)
                    {
                        if (branchLocations[i].phoneNumber.Trim().Length > 0)
                        {
                            phone = branchLocations[i].phoneNumber;
                            GoToContactUs = true;
                            break;
                        }
                    }

                    if (GoToContactUs)
                    {
                        Device.OpenUri(new Uri(string.Format("tel:{0}", phone)));
                        IsBusy = false;
                        return;
                    }
                }
            }
            DisplayFindUsSection();
            IsBusy = false;
        }


        /// <summary>
        /// Clears the location-details flags, then opens the Find Us tabs only once location
        /// permission is granted, asking for it if the first check fails; if it is still not
        /// granted nothing is shown.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            // Unset the appropriate LocationDetails Helper Class Flags
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            var CurrentPermission = Permission.Location;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }


            if (status == PermissionStatus.Granted)
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);

            // else don't navigate to the page
        }

        private async void CancelBtnClicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;

            // The pop is awaited, so IsBusy stays set until the popup has actually closed.
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation);

            this.IsBusy = false;
        }

        /// <summary>
        /// Returns at once when there is no connectivity or a confirm is already running.
        /// </summary>
        private async void ConfirmBtnClicked(object sender, EventArgs e)
        {
            if (!HelperClasses.CheckConnectivity(this)) return;
            if (IsBusy) return;
            IsBusy = true;
            formattedFunds.fmtedEmail = 1;
            HelperClasses.ErrorResponse error = null;

            // The request gets its own copy of the transfer with the fee set on it, while the
            // original is still used afterwards to update the payee.
            HelperClasses.TransferInfo tempData = new HelperClasses.TransferInfo(transferInfo);
            tempData.Fee = transferInfo.Fee;

            DependencyService.Get<IProgressInterface>().Show("Loading");

            // Runs the request on a worker thread; error is filled through the out parameter and
            // read only on the failure branch.
            if (await Task.Run(() => HelperClasses.TransferFundsRequest(tempData, formattedFunds.fmtedEmail, out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // update current pay to info
                MyBillPayees.LastAmtPaid = transferInfo.Amount;
                MyBillPayees.AcNoAtCU = transferInfo.BillingAccountNumber;
                MyBillPayees.PaymntProduct = transferInfo.SourceProduct;
                MyBillPayees.PaymntSubAc = transferInfo.SourceSubAccount;
                MyBillPayees.LastPaidDate = DateTime.Now;

                var results = App.BillPaymentDatabase.SavePayeeDetails(MyBillPayees);

                // A result of 1 is treated as a saved payee; any other value shows a generic error
                // and the popup is then closed.
                if (results == 1)
                {
                    // Only for one fixed company serial is the server's default response message
                    // shown first, and only when it is set.
                    if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
                    {
                        if (HelperClasses.DefaultResponseMessage != null)
                        {
                            await DisplayAlert("Bill Payment", HelperClasses.DefaultResponseMessage, "OK");
                        }
                    }

                    // bUILD A DIALOG THAT WILL ASK THE USER IF THEY WANT TO GO TO THE HOMEPAGE or STAY
                    bool answer = await DisplayAlert("Bill Payment", "Bill Payment was successful!\r\nWould you like to perform another transaction?", "NO", "YES");

                    // The accept button is labelled NO, so answer is true when the user declines
                    // another transaction and is sent home; YES reopens the bill payment page. The
                    // details page is cleared either way.
                    billPaymentDetails.ClearFields();
                    if (answer)
                    {
                        // go back to HomePage
                        await HelperClasses.GoToHome(new HomePage());
                    }
                    else
                    {
                        // stay on the same page
                        await HelperClasses.SetCurrentPage(new BillPaymentPage(), false);

                    }
                }
                else
                {
                    await DisplayAlert("Bill Payment", "Error occurred", "OK");
                }
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // A null or empty result ends the error handling here; not_specified means the
                // error is to be shown on this page.
                string val = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;

                if (val != null && val.CompareTo("") != 0)
                {
                    if (val.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);

                        // With a formatted message, this popup is closed before the error popup
                        // opens with a reference to it, and the early return skips the final pop
                        // below.
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation);
                            var ErrPopUp = new ErrMsgPopUp(this, "BillPaymentConfirm");
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(ErrPopUp);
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

            // Reached after a non-1 save result, after a successful payment once the user has
            // chosen where to go, or after a failure that did not open the error popup; clears
            // IsBusy and closes this popup.
            IsBusy = false;
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);
        }
    }
}
