/*
 * Xamarin.Forms page that collects a cheque request: the recipient name, a pickup branch, a source
 * savings account and an amount. The constructor fills the branch picker from the logged-in
 * branches, behind a placeholder at index 0. It fills the account picker from savings balances
 * whose product allows cheque requests, keeping FundsTransferFromList in step with the picker
 * items. Submit validates every field, stores the request in static HelperClasses fields and
 * pushes a confirmation popup that is handed this page. Handlers share the page's IsBusy flag to
 * ignore taps while another guarded action runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestCheque : ContentPage
    {
        public static bool predetermined_val { get; set; }
        /// <summary>
        /// Created only when balances load; entry i always describes fromAccountPicker item i,
        /// because both are appended together in populateFromPicker.
        /// </summary>
        List<HelperClasses.FundsTransferHelper> FundsTransferFromList { get; set; }
        public RequestCheque()
        {
            InitializeComponent();
            Title = "Request Cheque";

            // Both pickers are filled once here, so they show the branches and balances as they
            // were when the page was built.
            showBranch();
            populateFromPicker();
        }
        /// <summary>
        /// Focusing the picker opens its list, so tapping the arrow behaves like tapping the picker
        /// itself.
        /// </summary>
        private void TappedDownArrowBranchList(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            BranchList.Focus();
            IsBusy = false;
        }
        private void BranchListPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every property change of the picker, focus changes included, so the soft
            // keyboard is dismissed whenever the list opens.
            var hidekeyboard = DependencyService.Get<IKeyboardHelper>();
            hidekeyboard.HideKeyboard();
        }
        private void showBranch()
        {
            // The placeholder shifts every branch down by one: picker item k is Branches[k - 1],
            // which submit relies on.
            BranchList.Items.Add("Select Pickup Location");
            BranchList.SelectedIndex = 0;
            int i = HelperClasses.loginResults.Branches.Count;
            for (int j = 0; j < i; j++)
            {
                BranchList.Items.Add(HelperClasses.loginResults.Branches[j].Name);
            }
        }
        private void FromAccountPicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var hidekeyboard = DependencyService.Get<IKeyboardHelper>();
            hidekeyboard.HideKeyboard();
        }
        public void populateFromPicker()
        {
            HelperClasses.ErrorResponse err = null;

            // On success HelperClasses.allBalances holds the balances; on failure err carries the
            // message used below.
            if (HelperClasses.GetAllBalances(out err))
            {
                int i = HelperClasses.allBalances.SavingsBalances.Count;
                FundsTransferFromList = new List<HelperClasses.FundsTransferHelper>();
                int prodPos = -1;
                for (int a = 0; a < i; a++)
                {
                    prodPos = -1;
                    // Finds the first login product whose Product text starts with this balance's
                    // product code, e.g. balance "SAV" matches login product "SAV01". Balances
                    // with no match are left out of the picker.
                    prodPos = HelperClasses.loginResults.Products.FindIndex(y => y.Product.StartsWith(HelperClasses.allBalances.SavingsBalances[a].Product));
                    if (prodPos > -1)
                    {
                        if (HelperClasses.loginResults.Products[prodPos].ChequeRequest)
                        {
                            // item_no keeps the index in SavingsBalances, which can differ from
                            // the picker position once accounts are skipped.
                            HelperClasses.FundsTransferHelper fh = new HelperClasses.FundsTransferHelper()
                            {
                                item_no = a,
                                Product = HelperClasses.allBalances.SavingsBalances[a].Product,
                                ProductFullName = HelperClasses.allBalances.SavingsBalances[a].ProductFullName,
                                SubAccount = HelperClasses.allBalances.SavingsBalances[a].SubAccount,
                            };

                            FundsTransferFromList.Add(fh);
                            // Shown text is the trimmed full name, " - ", then the formatted
                            // balance.
                            fromAccountPicker.Items.Add(HelperClasses.allBalances.SavingsBalances[a].ProductFullName.Trim() + " - " + HelperClasses.allBalances.SavingsBalances[a].formattedBalance);
                        }
                    }
                }
            }
            else
            {
                ICheckMobStatHelper CheckMobStat = DependencyService.Get<ICheckMobStatHelper>();
                // Blocks on the asynchronous check and reads its result; a null or empty status
                // shows nothing further.
                string IStatus = CheckMobStat.LogoutUserCheck(new ContentPage(), this, err.Message, false).Result;
                if (IStatus != null && IStatus.CompareTo("") != 0)
                {
                    if (IStatus.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        // If the error can be formatted, the popup shows it and is told it came
                        // from "RequestCheque"; otherwise the raw message appears as a toast.
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(err);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            var ErrMsgPopUp = new ErrMsgPopUp(this, "RequestCheque");
                            PopupNavigation.Instance.PushAsync(ErrMsgPopUp);
                        }
                        else
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.Show(err.Message);
                        }
                    }
                }
            }

            // Submit treats an index of -1 as no account chosen.
            fromAccountPicker.SelectedIndex = 0;
        }
        /// <summary>
        /// Dials a branch phone number if one is known, otherwise falls back to the find-us screen.
        /// </summary>
        public void ContactPage()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            string num_to_dial = "";
            // Refreshes HelperClasses.AllLocations before it is read.
            HelperClasses.GetAllLocationsResults();
            bool num_avail = false;
            List<HelperClasses.BranchLocation> lstBrLocs = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    lstBrLocs = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id means the lowest-Id branch with a phone number is the one
                    // dialed.
                    lstBrLocs = lstBrLocs.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int i = 0; i < lstBrLocs.Count; i++)
                    {
                        // Blank or whitespace-only numbers are skipped.
                        if (lstBrLocs[i].phoneNumber.Trim().Length > 0)
                        {
                            num_to_dial = lstBrLocs[i].phoneNumber;
                            num_avail = true;
                            break;
                        }
                    }
                    if (num_avail)
                    {
                        // The tel: URI opens the device dialer; IsBusy is cleared here because of
                        // the early return.
                        Device.OpenUri(new Uri(string.Format("tel:{0}", num_to_dial)));
                        IsBusy = false;
                        return;
                    }
                }
            }
            // Reached when there are no locations, the list is empty or no branch has a number.
            DisplayFindUsSection();

            IsBusy = false;
        }
        /// <summary>
        /// async void, so ContactPage clears IsBusy before the permission prompt and navigation
        /// finish.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            var LocStatus = DependencyService.Get<ILocDetHelper>();
            // Clears the platform helper's location-detection and logged-in flags before
            // navigating.
            LocStatus.UnsetLocDetFlag();
            LocStatus.UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;

            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            // Asks for permission only when it is not already granted; if it is still refused, the
            // method ends without navigating.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }
        private void TappedDownArrowFrmPicker(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            fromAccountPicker.Focus();
            IsBusy = false;
        }
        /// <summary>
        /// Resets the form and then leaves the page without animation.
        /// </summary>
        private void CancelBtn_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            fromAccountPicker.SelectedIndex = 0;
            recip.Text = "";
            BranchList.SelectedIndex = 0;
            amtEntry.Text = "";

            Navigation.PopAsync(false);
            IsBusy = false;
        }
        /// <summary>
        /// Same reset as cancel but without navigation; public so other pages can clear this form.
        /// </summary>
        public void ClearLetReqFormDets()
        {
            fromAccountPicker.SelectedIndex = 0;
            recip.Text = "";
            BranchList.SelectedIndex = 0;
            amtEntry.Text = "";
        }
        public void UnFocusFormDets()
        {
            BranchList.Unfocus();
            fromAccountPicker.Unfocus();
        }
        private async void SubmitBtn_ClickedAsync(object sender, EventArgs e)
        {
            // Checked before IsBusy, so an offline tap returns without marking the page busy.
            if (!HelperClasses.CheckConnectivity(this))
                return;

            if (IsBusy)
                return;

            IsBusy = true;

            // Every check runs even after a failure, so all error labels update in one pass; only
            // a zero count submits.
            int err_count = 0;
            // Fixed at 1 and passed both to the stored formatted details and to the confirmation
            // page.
            int sendEmail = 1;

            string recipient = recip.Text;
            int branchPosition = BranchList.SelectedIndex;
            int frmPos = 0;

            frmPos = fromAccountPicker.SelectedIndex;

            //Strings to double variables
            string amountAsStr = "";
            double amt = 0;

            // Length is checked before trimming, so surrounding spaces count toward the
            // 40-character limit.
            if (recipient == null || recipient.Length == 0)
            {
                err_count++;
                recipientErrorMsg.IsVisible = true;
                recipientErrorMsg.Text = "Please enter the recipient's name";
            }
            else if (recipient.Length > 40)
            {
                err_count++;
                recipientErrorMsg.IsVisible = true;
                recipientErrorMsg.Text = "The recipient's name should not exceed 40 characters.";
            }
            else
            {
                recipientErrorMsg.IsVisible = false;
                recipient = recipient.Trim();
            }

            // Index 0 is the placeholder, not a branch.
            if (BranchList.SelectedIndex == 0)
            {
                err_count++;
                branchPickerErrMsg.Text = "Please select a pickup location";
                branchPickerErrMsg.IsVisible = true;
            }
            else
            {
                branchPosition = BranchList.SelectedIndex;
                branchPickerErrMsg.IsVisible = false;
            }
            // -1 means the picker has no selection, e.g. when no eligible account was listed.
            if (frmPos == -1)
            {
                err_count++;
                fromAccountPickerErrMsg.IsVisible = true;
            }
            else
            {
                fromAccountPickerErrMsg.IsVisible = false;
            }

            amountAsStr = amtEntry.Text;

            if (amountAsStr == null || amountAsStr.Length == 0)
            {
                err_count++;
                amtErrorMsg.Text = "Enter a value for amount.";
                amtErrorMsg.IsVisible = true;
            }
            else
            {
                amountAsStr = amountAsStr.Trim();
                amtErrorMsg.IsVisible = false;
                // Parses with the current culture; under en-US "1,234.50" gives 1234.5, while
                // "abc" fails and shows the same message as an empty field.
                if (!Double.TryParse(amountAsStr, out amt))
                {
                    err_count++;
                    amtErrorMsg.Text = "Enter a value for amount.";
                    amtErrorMsg.IsVisible = true;
                }
                else if (amt <= 0)
                {
                    err_count++;
                    amtErrorMsg.Text = "Amount must be greater than zero.";
                    amtErrorMsg.IsVisible = true;
                }
                else if (amt > 999999999.99)
                {
                    // Caps a single cheque: 999999999.99 is allowed, 1000000000 is rejected.
                    err_count++;
                    amtErrorMsg.Text = "Amount cannot exceed $999999999.99 per cheque.";
                    amtErrorMsg.IsVisible = true;
                }
            }

            //end of block to validate user inputs

            if (err_count == 0)
            {
                //Assemble the parameters for the cheque submission
                HelperClasses.chequeItem = new HelperClasses.ChequeSubmission()
                {
                    Recipient = recipient,
                    PickupLocation = HelperClasses.loginResults.Branches[branchPosition - 1],
                    SourceSubAccount = FundsTransferFromList[frmPos].SubAccount,
                    SourceProduct = FundsTransferFromList[frmPos].Product,
                    Amount = amt
                };

                //Code to hold the formatted from and to list for email sending
                HelperClasses.formattedFundsTrans = new HelperClasses.FormattedFundsTrans()
                {
                    fmtedAmt = amt.ToString("C", new CultureInfo("en-US")),
                    fmtedFromAc = FundsTransferFromList[frmPos].ProductFullName,
                    fmtedEmail = sendEmail
                };

                // The static chequeItem and formattedFundsTrans fields are set just before this.
                // Example: branch item 2 maps to Branches[1], and an amount of 1234.5 is formatted
                // as "$1,234.50".
                CheqConfirmPage cheqConfirmPage = new CheqConfirmPage(this, sendEmail);

                await PopupNavigation.Instance.PushAsync(cheqConfirmPage);
            }
            // Reached after a failed validation or after the popup push completes, so the form
            // accepts taps again.
            IsBusy = false;
        }
    }
}
