/*
 * Shows two loan-payment choices, each enabled only when the logged-in member's feature list holds
 * a matching transfer feature. Either click loads all balances on a background task behind a
 * progress overlay, then opens the transfer details page; on failure it runs a logout check and
 * may show an error popup or toast. The page's IsBusy flag is shared by both click handlers and
 * ContactPage, so while one runs the others return at once. ContactPage dials the first branch
 * phone number in Id order, or else opens the find-us page once location permission is granted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayLoanPage : ContentPage
    {
        /// <summary>
        /// Copied from the static HelperClasses.loginResults in the constructor, and its Features
        /// list is read straight away, so that value must already be set when this page is built.
        /// </summary>
        HelperClasses.LoginResults loginResults = null;

        public PayLoanPage()
        {
            loginResults = HelperClasses.loginResults;
            InitializeComponent();

            Title = "Pay a Loan";

            int indexToPayLoan = -1;
            // FindIndex gives -1 when no feature name starts with the prefix; because StartsWith
            // is used, any longer name beginning with it also enables the button.
            indexToPayLoan = loginResults.Features.FindIndex(x =>
                            x.FeatureName.StartsWith("TransferWithinMember"));
            // Without the feature the button is disabled and shown with a grey image and text;
            // with it, the text takes the company's second button text colour.
            if (indexToPayLoan == -1)
            {
                payMyLoanBtn.IsEnabled = false;
                payMyLoanBtn.Image = "pay_loan_64_grey.png";
                payMyLoanBtn.TextColor = Color.FromHex("#cccccc");
            }
            else
            {
                payMyLoanBtn.IsEnabled = true;
                payMyLoanBtn.Image = "pay_loan.png";
                payMyLoanBtn.TextColor = Color.FromHex(HelperClasses.companyDetails.ButtonTextColor2);
            }

            // The same check is repeated for transfers to another member, reusing the index
            // variable.
            indexToPayLoan = -1;
            indexToPayLoan = loginResults.Features.FindIndex(x =>
                            x.FeatureName.StartsWith("TransferAnotherMember"));
            if (indexToPayLoan == -1)
            {
                paySomeoneElseLoanBtn.IsEnabled = false;
                paySomeoneElseLoanBtn.Image = "transfer_funds_grey_64.png";
                paySomeoneElseLoanBtn.TextColor = Color.FromHex("#cccccc");
            }
            else
            {
                paySomeoneElseLoanBtn.IsEnabled = true;
                paySomeoneElseLoanBtn.Image = "transfer_064.png";
                paySomeoneElseLoanBtn.TextColor = Color.FromHex(HelperClasses.companyDetails.ButtonTextColor2);
            }
        }

        async void PayMyLoanClicked(object sender, EventArgs e)
        {
            // Guards against a second tap while a balance load or another action on this page is
            // still running.
            if (IsBusy)
                return;

            IsBusy = true;

            HelperClasses.ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");
            // GetAllBalances runs off the UI thread; its out parameter writes into the captured
            // error, which is only read after the await completes.
            if (await System.Threading.Tasks.Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // The argument 3 is what separates this path from PaySomeoneElseLoanClicked, which
                // passes 4.
                await HelperClasses.SetCurrentPage(new TransferFundsDetails(3));
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // A null or empty result ends the handler with nothing more shown; only
                // "not_specified" leads on to the error display, and any other value also ends it.
                string inactive = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message).Result;
                if (inactive != null && inactive.CompareTo("") != 0)
                {
                    if (inactive.CompareTo("not_specified") == 0)
                    {
                        // The formatted message is held on HelperClasses, so it is cleared before
                        // being set again; a null result skips the popup.
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if ((HelperClasses.formattedErrMsg != null))
                        {
                            ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "PayLoanPage");
                            // push new popup for the errmsg
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(errMsgPopUp);
                        }
                        // The toast appears whether or not the popup was pushed.
                        DependencyService.Get<IToast>().Show(error.Message);
                    }
                }
            }

            // Reset on every path that got past the guard.
            base.IsBusy = false;
        }

        public void ContactPage()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            string phoneNumberToCall = "";

            // Fills HelperClasses.AllLocations; if it is null or holds no branches, control drops
            // to the find-us fallback.
            HelperClasses.GetAllLocationsResults();
            bool LocationWithPhoneNumberFound = false;

            List<HelperClasses.BranchLocation> LocList = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    LocList = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id makes the choice stable: with Ids 5 (no number), 2 (only
                    // spaces) and 7 (a number), the loop visits 2, 5, 7, skips the first two
                    // because trimming leaves them empty, and dials branch 7.
                    LocList = LocList.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < LocList.Count; i++)
                    {
                        if (LocList[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumberToCall = LocList[i].phoneNumber;
                            LocationWithPhoneNumberFound = true;
                            break;
                        }
                    }

                    if (LocationWithPhoneNumberFound)
                    {
                        // IsBusy is cleared here because this early return skips the reset at the
                        // end.
                        Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumberToCall)));
                        IsBusy = false;
                        return;
                    }
                }
            }
            DisplayFindUsSection();

            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            // Two flags on the platform location helper are cleared before the permission check.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;

            // The permission is requested only when not already granted; if it is still not
            // granted afterwards, nothing happens and the page stays as it is.
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }
            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage());
            }
        }

        async void PaySomeoneElseLoanClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            HelperClasses.ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");
            if (await System.Threading.Tasks.Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // The argument 4 is what separates this path from PayMyLoanClicked, which passes
                // 3.
                await HelperClasses.SetCurrentPage(new TransferFundsDetails(4));
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                string inactive = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message).Result;
                if (inactive != null && inactive.CompareTo("") != 0)
                {
                    if (inactive.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        // Here the toast is shown only when no formatted message was produced, so
                        // the user sees either the popup or the toast.
                        if ((HelperClasses.formattedErrMsg != null))
                        {
                            ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "PayLoanPage");
                            // push new popup for the errmsg
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(errMsgPopUp);
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                }
            }

            base.IsBusy = false;
        }
    }
}
