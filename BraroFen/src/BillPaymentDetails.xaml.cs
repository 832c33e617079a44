/*
 * A Xamarin.Forms page collects a bill payment: source account, payee company, billing account
 * number and amount. The constructor looks for a saved payee record that matches the logged-in
 * member and the company in HelperClasses.billPayeesItem. It then loads balances and fills the
 * from-account picker with savings products whose login product allows bill payment, preselecting
 * the saved source account. Submit validates every field, stores the transfer in
 * HelperClasses.TransferItem and formattedFundsTrans, and opens BillPaymentConfirmationPage.
 * Handlers share the page's IsBusy flag so that repeat taps are ignored while one is running.
 */
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using System.Linq;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillPaymentDetails : ContentPage
    {
        /// <summary>
        /// Accounts that may fund the payment. Entry i matches fromAccountPicker item i because
        /// both are appended in the same step. An entry's item_no is its index in SavingsBalances,
        /// not in this list.
        /// </summary>
        private List<HelperClasses.FundsTransferHelper> FundsTransferFromList { get; set; }

        /// <summary>
        /// Company handed in through HelperClasses.billPayeesItem. When it is null, the user picks
        /// from all bill companies instead.
        /// </summary>
        private HelperClasses.BillPayees billPayees = new HelperClasses.BillPayees();

        public BillPaymentDetails()
        {
            InitializeComponent();

            HelperClasses.ErrorResponse err = null;

            // Reset before the search so that a payee left from an earlier page is never reused
            // when no record matches.
            HelperClasses.selectedBillPayee = new MyBillPayees();

            billPayees = HelperClasses.billPayeesItem;

            this.Title = "Bill Payment";

            // When offline, the constructor stops here, leaving both pickers empty and
            // FundsTransferFromList null.
            if (!HelperClasses.CheckConnectivity(this))
            {
                return;
            }

            // .Result blocks the constructor until the database read finishes.
            var result = App.BillPaymentDatabase.GetAllItemsAsync().Result;

            for (int i = 0; i < result.Count; i++)
            {
                // The first record whose member account number equals the logged-in member id and
                // whose CompanyID equals the given company wins. With billPayees null, no record
                // can match.
                if ((result[i].MemberAcNo == HelperClasses.loggedInUserDetails.Memberid.ToString())
                    && (billPayees != null) && (billPayees.CompanyId == result[i].CompanyID))
                {
                    HelperClasses.selectedBillPayee = (MyBillPayees)result[i];
                    break;
                }
            }

            //  Get the balance for all account.

            if (HelperClasses.GetAllBalances(out err))
            {
                FundsTransferFromList = new List<HelperClasses.FundsTransferHelper>();

                int savingsAcctCount = HelperClasses.allBalances.SavingsBalances.Count;

                for (int i = 0; i < savingsAcctCount; i++)
                {
                    int product_index_in_login_results = -1;

                    // The match is by prefix: a login product "AB12" matches balance product "AB".
                    // The first match in list order is used.
                    product_index_in_login_results = HelperClasses.loginResults.Products.FindIndex(y => y.Product.StartsWith(HelperClasses.allBalances.SavingsBalances[i].Product));

                    // Balances with no matching login product, or whose product disallows bill
                    // payment, are left out of both the list and the picker.
                    if (product_index_in_login_results > -1)
                    {
                        if (HelperClasses.loginResults.Products[product_index_in_login_results].BillPayment)
                        {
                            HelperClasses.FundsTransferHelper f1 = new HelperClasses.FundsTransferHelper
                            {
                                item_no = i,
                                Product = HelperClasses.allBalances.SavingsBalances[i].Product,
                                ProductFullName = HelperClasses.allBalances.SavingsBalances[i].ProductFullName,
                                SubAccount = HelperClasses.allBalances.SavingsBalances[i].SubAccount
                            };

                            FundsTransferFromList.Add(f1);

                            fromAccountPicker.Items.Add(HelperClasses.allBalances.SavingsBalances[i].ProductFullName.Trim() + " - " + HelperClasses.allBalances.SavingsBalances[i].formattedBalance);
                        }
                    }
                }

                // Preselects the first account whose product and sub-account both equal the saved
                // payee's payment product and sub-account. If none match, SelectedIndex keeps its
                // default.
                for (int i = 0; i < fromAccountPicker.Items.Count; i++)
                {
                    if (FundsTransferFromList[i].Product.CompareTo(HelperClasses.selectedBillPayee.PaymntProduct) == 0)
                    {
                        if (FundsTransferFromList[i].SubAccount == HelperClasses.selectedBillPayee.PaymntSubAc)
                        {
                            this.fromAccountPicker.SelectedIndex = i;
                            break;
                        }
                    }
                }

                if (HelperClasses.selectedBillPayee.AcNoAtCU.Length > 0)
                {
                    this.acctVal.Text = HelperClasses.selectedBillPayee.AcNoAtCU;
                }
                else
                {
                    this.acctVal.Text = "";
                }

                // With no preset company, every bill company is listed, the first is selected and
                // the arrow shows the choice can change. A preset company becomes the picker's
                // only item.
                if (billPayees == null)
                {
                    for (int i = 0; i < HelperClasses.loginResults.BillCompanies.Count; i++)
                    {
                        companyPicker.Items.Add(HelperClasses.loginResults.BillCompanies[i].CompanyName);
                    }
                    companyPicker.SelectedIndex = 0;
                    downArrow.IsVisible = true;
                }
                else
                {
                    downArrow.IsVisible = false;
                    this.companyPicker.Items.Add(billPayees.CompanyName);
                    companyPicker.SelectedIndex = 0;
                }
            }
            else
            {
                // LogoutUserCheck decides how the failure is handled, blocking on .Result. Only a
                // "not_specified" reply shows the error here: as a popup if CErrFormatter gives a
                // message, otherwise as a toast.
                string RetVal = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, err.Message, false).Result;

                if ((RetVal != null) && (RetVal.CompareTo("") != 0))
                {
                    if (RetVal.CompareTo("not_specified") == 0)
                    {
                        // Cleared first so the null check below reflects only this call to the
                        // formatter.
                        HelperClasses.formattedErrMsg = null;

                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(err);

                        if (HelperClasses.formattedErrMsg != null)
                        {
                            ErrMsgPopUp loaderPopup = new ErrMsgPopUp(this, "BillPaymentDetails");

                            PopupNavigation.Instance.PushAsync(loaderPopup, true);
                        }
                        else
                        {
                            DependencyService.Get<IToast>().Show(err.Message);
                        }
                    }
                }
            }
        }

        private void CancelBtn_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;

            this.IsBusy = true;

            // PopAsync is not awaited, so IsBusy is cleared right after the pop starts.
            this.Navigation.PopAsync(false);

            this.IsBusy = false;
        }

        /// <summary>
        /// Dials the first branch, in ascending Id order, whose phone number is not blank. When
        /// there are no locations or no such branch, it opens the Find Us section instead.
        /// </summary>
        public void ContactPage()
        {
            if (this.IsBusy)
                return;

            this.IsBusy = true;

            string phoneNumberVal = "";

            HelperClasses.GetAllLocationsResults();

            bool loc_touched = false;

            List<HelperClasses.BranchLocation> branchLocations = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    branchLocations = HelperClasses.AllLocations.BranchLocations;

                    // Example: Ids 3, 1, 2 with phones only on 2 and 3 sort to 1, 2, 3, and branch
                    // 2's number is dialled.
                    branchLocations = branchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < branchLocations.Count; i++)
                    {
                        if (branchLocations[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumberVal = branchLocations[i].phoneNumber;
                            loc_touched = true;
                            break;
                        }
                    }

                    if (loc_touched)
                    {
                        // The tel: URI hands the number to the device's dialer.
                        Xamarin.Forms.Device.OpenUri(new Uri(string.Format("tel:{0}", phoneNumberVal)));

                        this.IsBusy = false;

                        return;
                    }
                }
            }

            DisplayFindUsSection();

            this.IsBusy = false;
        }

        /// <summary>
        /// Clears two flags through ILocDetHelper, then requests location permission if it is not
        /// yet granted. The Find Us page opens only once permission is granted; otherwise nothing
        /// happens. Because this is async void, ContactPage resets IsBusy without waiting for it.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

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
        /// Each check adds to error_msg instead of returning, so every field's message is updated
        /// in one pass before submission is refused.
        /// </summary>
        private async void SubmitBtn_ClickedAsync(object sender, EventArgs e)
        {
            // Connectivity is checked before the busy guard, so an offline tap returns without
            // touching IsBusy.
            if (!HelperClasses.CheckConnectivity(this))
            {
                return;
            }

            if (this.IsBusy)
                return;

            this.IsBusy = true;

            int error_msg = 0;
            int frmPos = 0;
            string amountAsStr = "";
            string billingAcctNo = "";

            double amt = 0.0;

            frmPos = this.fromAccountPicker.SelectedIndex;

            if (frmPos == -1)
            {
                error_msg++;
                fromAcctErrMsg.IsVisible = true;
            }
            else
            {
                fromAcctErrMsg.IsVisible = false;
            }

            HelperClasses.BillPayees comp;

            // With no preset company, the company is the login-results entry at the picker's
            // index; a preset payee is used as it is.
            if (billPayees == null)
                comp = (companyPicker.SelectedIndex >= 0) ? HelperClasses.loginResults.BillCompanies[companyPicker.SelectedIndex] : null;
            else
                comp = billPayees;

            // A missing company has no message label here; it only blocks submission.
            if (comp == null)
                error_msg++;

            billingAcctNo = this.acctVal.Text;

            if ((billingAcctNo == null) || (billingAcctNo == ""))
            {
                error_msg++;
                billingAccNoErrMsg.IsVisible = true;
                this.billingAccNoErrMsg.Text = "Please enter an account number.";
            }
            else
            {
                // The limit is 20 characters: 20 passes and 21 fails.
                if (billingAcctNo.Length > 20)
                {
                    error_msg++;
                    billingAccNoErrMsg.IsVisible = true;
                    this.billingAccNoErrMsg.Text = "Account number cannot exceed 20 characters.";
                }
                else
                    billingAccNoErrMsg.IsVisible = false;
            }

            amountAsStr = this.amtVal.Text;

            if ((amountAsStr == null) || (amountAsStr == ""))
            {
                error_msg++;
                this.amtErrMsg.Text = "Enter the amount.";
                amtErrMsg.IsVisible = true;
            }
            else
            {
                // Hidden first; any failing check below shows it again with its own text.
                amtErrMsg.IsVisible = false;

                // Double.TryParse uses the current culture and rejects text such as "1,2,3" or
                // "."; a Numeric keyboard narrows but does not rule out such input.
                if (!Double.TryParse(amountAsStr, out amt))
                {
                    error_msg++;
                    this.amtErrMsg.Text = "Enter a valid amount.";
                    amtErrMsg.IsVisible = true;
                }
                else if (amt <= 0)
                {
                    // Zero and negative values such as -5 are rejected.
                    error_msg++;
                    this.amtErrMsg.Text = "Amount must be greater than zero.";
                    amtErrMsg.IsVisible = true;
                }
                // The cap is inclusive: 999999999.99 passes and 1000000000.00 fails.
                else if (amt > 999999999.99)
                {
                    error_msg++;
                    this.amtErrMsg.Text = "Amount cannot exceed the value of $999999999.99.";
                    amtErrMsg.IsVisible = true;
                }
            }

            // frmPos is read only here, and a -1 index has already counted as an error, so the
            // list lookups below get a valid index.
            if (error_msg == 0)
            {
                // Both shared objects are set before the confirmation popup is pushed; the popup
                // receives this page.
                HelperClasses.TransferItem = new HelperClasses.TransferInfo
                {
                    SourceSubAccount = FundsTransferFromList[frmPos].SubAccount,
                    SourceProduct = FundsTransferFromList[frmPos].Product,
                    Amount = amt,
                    BillingAccountNumber = billingAcctNo,
                    Company = comp,
                    Type = "BillPayment",
                    SourceDescription = FundsTransferFromList[frmPos].ProductFullName
                };

                // The amount is always formatted as en-US currency, whatever the device culture:
                // 1234.5 becomes "$1,234.50".
                HelperClasses.formattedFundsTrans = new HelperClasses.FormattedFundsTrans
                {
                    fmtedAmt = amt.ToString("C", new CultureInfo("en-US")),
                    fmtedFromAc = FundsTransferFromList[frmPos].ProductFullName
                };

                BillPaymentConfirmationPage loaderPopup = new BillPaymentConfirmationPage(this);

                await PopupNavigation.Instance.PushAsync(loaderPopup, true);
            }

            // IsBusy is released once the popup has been pushed, not once the user confirms.
            this.IsBusy = false;
        }

        /// <summary>
        /// Selects the first item in both pickers and empties the two text fields.
        /// </summary>
        public void ClearFields()
        {
            fromAccountPicker.SelectedIndex = 0;
            companyPicker.SelectedIndex = 0;

            this.acctVal.Text = "";
            this.amtVal.Text = "";
        }

        private void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;

            this.IsBusy = true;

            // The link comes from the tapped Image's ClassId and is opened as a URI.
            var tgr = (Image)sender;

            var lnk = tgr.ClassId;

            Device.OpenUri(new Uri(lnk));

            this.IsBusy = false;
        }

        private void TappedFromAccPicker(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;

            this.IsBusy = true;

            // Focusing the picker opens its list when the user taps beside it.
            fromAccountPicker.Focus();

            this.IsBusy = false;
        }

        private void TappedDownArrowCompanyPicker(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;

            this.IsBusy = true;

            // Tapping the down arrow opens the company list.
            companyPicker.Focus();

            this.IsBusy = false;
        }

        void fromAcPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Hides the soft keyboard on any property change of the from-account picker.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

    }
}
