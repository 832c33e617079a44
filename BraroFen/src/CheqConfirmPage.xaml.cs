/*
 * Shows a popup where the user reviews a pending cheque request before sending it, filling its
 * labels from shared state in HelperClasses: the cheque item, the formatted transfer text and the
 * login results. The constructor works out the fee and total and writes the fee back onto the
 * shared cheque object, which the confirm handler later sends on a worker thread. On success the
 * request form is cleared and the user is asked whether to go home. On failure a logout check
 * decides between an error popup and a toast. ContactPage dials the first branch phone number it
 * finds, or falls back to the Find Us map, and IsBusy keeps each handler from running twice at
 * once.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheqConfirmPage : PopupPage
    {
        HelperClasses.ChequeSubmission cheqInfo = null;
        RequestCheque requestCheque = null;
        int emailSent = 0;
        HelperClasses.LoginResults loginResults = new HelperClasses.LoginResults();

        public CheqConfirmPage(RequestCheque requestCheque, int emailSent)
        {
            InitializeComponent();

            // This checkbox value is overwritten at the end of the constructor from the formatted
            // email flag.
            this.confirmCheckbox.IsChecked = true;
            this.emailSent = emailSent;
            this.requestCheque = requestCheque;

            cheqInfo = HelperClasses.chequeItem;
            System.Double total = 0;
            System.Int32 i = -1;

            loginResults = HelperClasses.loginResults;

            nameVal.Text = cheqInfo.Recipient.Trim();
            branchVal.Text = cheqInfo.PickupLocation.Name.Trim();
            fromAccountVal.Text = HelperClasses.formattedFundsTrans.fmtedFromAc.Trim();
            amtVal.Text = HelperClasses.formattedFundsTrans.fmtedAmt;

            // The fee comes from the first feature whose name starts with "ChequeRequest". If none
            // matches, i stays -1 and the fee stays zero.
            i = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("ChequeRequest"));

            if (i != -1)
            {
                total = loginResults.Features[i].Local_CUFee;
            }

            // Amounts use US-dollar formatting whatever the device culture. For example, a fee of
            // 2.5 on an amount of 100 shows "$2.50" and "$102.50".
            fees.Text = total.ToString("C", new CultureInfo("en-US"));
            totalCharges.Text = (total + HelperClasses.chequeItem.Amount).ToString("C", new CultureInfo("en-US"));

            // Storing the fee on the shared cheque item means it goes out with the request in
            // SendChequeDetails.
            cheqInfo.Fee = total;

            // Only a flag value of 1 checks the box; any other value unchecks it.
            if (HelperClasses.formattedFundsTrans.fmtedEmail == 1 )
                this.confirmCheckbox.IsChecked = true;
            else
                this.confirmCheckbox.IsChecked = false;
        }

        public void ContactPage()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            String phoneNo = "";

            // Loads HelperClasses.AllLocations before it is read below.
            HelperClasses.GetAllLocationsResults();

            bool phoneNoFound = false;

            List<HelperClasses.BranchLocation> branchLocations = new List<HelperClasses.BranchLocation>();

            if( HelperClasses.AllLocations != null )
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    branchLocations = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id means the number chosen belongs to the lowest-Id branch whose
                    // phone number is not blank.
                    branchLocations = branchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int x = 0; x < branchLocations.Count; x++)
                    {
                        if (branchLocations[x].phoneNumber.Trim().Length > 0)
                        {
                            phoneNo = branchLocations[x].phoneNumber;
                            phoneNoFound = true;
                            break;
                        }
                    }

                    if (phoneNoFound && phoneNo.Trim().Length > 0)
                    {
                        // This path clears IsBusy before it returns, so later calls to ContactPage
                        // still run.
                        Device.OpenUri(new System.Uri(String.Format("tel:{0}", phoneNo)));

                        IsBusy = false;
                        return;
                    }
                }
            }

            /* Default to Map */
            DisplayFindUsSection();
            // DisplayFindUsSection is async void, so IsBusy is cleared before its permission check
            // and navigation finish.
            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            // Clears the location-detail and logged-in flags on the platform helper before the map
            // page opens.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            var CurrentPermission = Permission.Location;

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            // If location permission is not granted yet, HelperClasses.CheckPermissions asks for
            // it. If it is still not granted, the method returns without navigating.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }

            return;
        }

        void CancelBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            Navigation.PopPopupAsync();
            IsBusy = false;
        }


        async void ConfirmBtnClicked(object sender, EventArgs e)
        {
            // Connectivity is checked before the busy flag is set, so an offline tap leaves IsBusy
            // unchanged.
            if (!HelperClasses.CheckConnectivity(this))
                return;

            if (IsBusy)
                return;

            IsBusy = true;
            HelperClasses.ErrorResponse results = null;
            DependencyService.Get<IProgressInterface>().Show("Loading");

            // SendChequeDetails runs off the UI thread. Its out parameter fills results, which the
            // failure branch reads for its message.
            if (await Task.Run(() => HelperClasses.SendChequeDetails(cheqInfo, emailSent, out results)))
            {
                DependencyService.Get<IProgressInterface>().Hide();

                requestCheque.ClearLetReqFormDets();

                // For one specific company serial, the default response message is shown first, if
                // there is one.
                if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
                {
                    if (HelperClasses.DefaultResponseMessage != null)
                    {
                        await DisplayAlert("Cheque Request", HelperClasses.DefaultResponseMessage, "OK");
                    }
                }

                // DisplayAlert returns true for its accept button, which is labelled "NO" here. So
                // true means no further request, and the user is sent home.
                var answer = await DisplayAlert("Cheque Request", "Cheque request sent succesfully!\r\nWould you like send another request?", "NO", "YES");

                if (answer == true)
                {
                    IsBusy = false;

                    await HelperClasses.GoToHome(new HomePage());

                    await Navigation.PopPopupAsync();
                    return;
                }
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // A null or empty code from the logout check skips the error handling, and the
                // popup just closes below.
                var LogoutStatusCode = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, results.Message, false).Result;

                if (LogoutStatusCode != null && LogoutStatusCode.CompareTo("") != 0)
                {
                    // Only "not_specified" shows an error here. A formatted message opens
                    // ErrMsgPopUp after this popup closes; otherwise the raw message appears as a
                    // toast.
                    if (LogoutStatusCode.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;

                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(results);

                        if (HelperClasses.formattedErrMsg != null)
                        {
                            await Navigation.PopPopupAsync();
                            var errMsspopUp = new ErrMsgPopUp(this, "CheqConfirmPage");
                            await PopupNavigation.Instance.PushAsync(errMsspopUp);
                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            DependencyService.Get<IToast>().Show(results.Message);
                        }
                    }
                }
            }

            // Reached when the user chooses to send another request, or after a failure the error
            // popup did not handle. Both paths close this popup.
            IsBusy = false;

            await Navigation.PopPopupAsync();
        }
    }
}
