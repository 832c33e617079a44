/*
 * Builds the funds-transfer menu page and routes taps on its buttons to the next page. Each of the
 * three buttons is enabled only when the logged-in user's feature list has a matching feature
 * name. Both transfer handlers fetch balances on a background thread, then open
 * TransferFundsDetails with a different integer argument, and send failures through a logout check
 * that decides whether an error popup or toast is shown. The page's IsBusy flag is the shared
 * guard that keeps a handler from running twice at once. ContactPage dials the first branch phone
 * number it finds, falling back to the location-permission path in DisplayFindUsSection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using static BraroFen.HelperClasses;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FundsTransferPage : ContentPage
    {
        /// <summary>
        /// Copy of the shared login results taken at construction; the constructor reads its
        /// Features list, so HelperClasses.loginResults must be set before this page is created.
        /// </summary>
        LoginResults loginResults = null;
        

        public FundsTransferPage ()
        {
            // Must run before the feature checks below, which dereference loginResults.Features.
            loginResults = HelperClasses.loginResults;

            InitializeComponent();
            Title = "Transfer Funds";

            //Pay a bill - if the user has the bill pay insight
            int indx = -1;
            // StartsWith is a prefix match, so any feature name beginning with "BillPayment"
            // enables the button; with no match FindIndex returns -1 and the button is disabled
            // with grey text and a grey icon.
            indx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BillPayment"));
            if (indx == -1)
            {
                payABill.IsEnabled = false;
                payABill.TextColor = Color.FromHex("#cccccc");
                payABill.Image = "pay_loan_64_grey.png";
            }
            else
            {
                payABill.IsEnabled = true;
                // Enabled buttons take their text color from the company details, so
                // HelperClasses.companyDetails must also be loaded before construction.
                payABill.TextColor = Color.FromHex(HelperClasses.companyDetails.ButtonTextColor2);
                payABill.Image = "bill_64.png";
            }

            //Transfer to someone else - if the user has the Transfer Another Member insight
            indx = -1;
            // Same prefix-match rule, gating the button for transfers to another member.
            indx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferAnotherMember"));
            if (indx == -1)
            {
                transferToSomeoneElse.IsEnabled = false;
                transferToSomeoneElse.TextColor = Color.FromHex("#cccccc");
                transferToSomeoneElse.Image = "transfer_funds_grey_64.png";
            }
            else
            {
                transferToSomeoneElse.IsEnabled = true;
                transferToSomeoneElse.TextColor = Color.FromHex(HelperClasses.companyDetails.ButtonTextColor2);
                transferToSomeoneElse.Image = "transfer_064.png";
            }

            //Transfer to my account - if the user has the Transfer Within Members insight
            indx = -1;
            // Same rule again, for transfers between the user's own accounts.
            indx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferWithinMember"));
            if (indx == -1)
            {
                transferToMyAccount.IsEnabled = false;
                transferToMyAccount.TextColor = Color.FromHex("#cccccc");
                transferToMyAccount.Image = "mobile_transfer_64_grey.png";
            }
            else
            {
                transferToMyAccount.IsEnabled = true;
                transferToMyAccount.TextColor = Color.FromHex(HelperClasses.companyDetails.ButtonTextColor2);
                transferToMyAccount.Image = "mobile_transfer_64.png";
            }
        }

        private async void transferToMyAccountClicked(object sender, EventArgs e)
        {
            // IsBusy blocks a second tap while the awaits below are pending; it is cleared only at
            // the end of the method.
            if (IsBusy)
                return;
            IsBusy = true;
            
            ErrorResponse error = null;
            DependencyService.Get<IProgressInterface>().Show("Loading");
            
            // GetAllBalances runs off the UI thread; the lambda writes the captured error
            // variable, which is read only on the failure branch. The progress indicator is hidden
            // on both branches before navigating or reporting.
            if (await Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // The argument 1 marks a transfer started from the own-account button; the other
                // transfer handler passes 2.
                await HelperClasses.SetCurrentPage(new TransferFundsDetails(1), false);
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // .Result waits synchronously for the logout check. A null or empty status shows
                // nothing; only "not_specified" leads to the user-facing error below, and any
                // other value ends the handling here.
                string status = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                if (status != null && status.CompareTo("") != 0)
                {
                    if (status.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        // When the formatter yields a message, it is shown in a popup created with
                        // this page and its name; otherwise the raw error message is shown as a
                        // toast.
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            ErrMsgPopUp CustomMsg = new ErrMsgPopUp(this, "FundsTransferPage");
                            await PopupNavigation.Instance.PushAsync(CustomMsg);
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Mirrors transferToMyAccountClicked step for step, differing only in passing 2 to
        /// TransferFundsDetails.
        /// </summary>
        private async void transferToSomeoneElseClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            
            ErrorResponse error = null;
            DependencyService.Get<IProgressInterface>().Show("Loading");

            if (await Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                await HelperClasses.SetCurrentPage(new TransferFundsDetails(2), false);
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                string status = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;

                if (status != null && status.CompareTo("") != 0)
                {
                    if (status.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            ErrMsgPopUp CustomMsg = new ErrMsgPopUp(this, "FundsTransferPage");
                            await PopupNavigation.Instance.PushAsync(CustomMsg);
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                }
            }
            IsBusy = false;
        }

        public void ContactPage()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            string number = "";

            // Refreshes HelperClasses.AllLocations, which is read right after; if it stays null or
            // has no branches, the method falls back to DisplayFindUsSection.
            HelperClasses.GetAllLocationsResults();

            bool phone = false;
            List<BranchLocation> locs = new List<BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    locs = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id makes the choice deterministic: with branches of Id 3, 1 and 2
                    // where Id 1 has an empty number and Id 2 only spaces, the loop skips both and
                    // dials the number of Id 3.
                    locs = locs.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < locs.Count; i++)
                    {
                        if (locs[i].phoneNumber.Trim().Length > 0)
                        {
                            number = locs[i].phoneNumber;
                            phone = true;
                            break;
                        }
                    }

                    if (phone)
                    {
                        // Opens the dialer through a tel: URI; IsBusy is cleared before returning
                        // because the fallback below is skipped.
                        Device.OpenUri(new System.Uri(string.Format("tel:{0}", number)));
                        IsBusy = false;
                        return;
                    }
                }
            }

            // DisplayFindUsSection is async void, so IsBusy is cleared here before its permission
            // prompt and navigation finish.
            DisplayFindUsSection();
            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            // Both location-detail flags are cleared before the permission check, whether or not
            // permission ends up granted.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            // Only a status other than Granted triggers the request helper; if the result is still
            // not Granted, the method returns without navigating.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }
            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }

        }

        /// <summary>
        /// Bill payment needs no balance fetch; IsBusy still guards against a double navigation
        /// while SetCurrentPage is awaited.
        /// </summary>
        private async void billPaymentClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            await HelperClasses.SetCurrentPage(new BillPaymentPage(), false);
            IsBusy = false;
        }
    }
}
