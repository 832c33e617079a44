/*
 * Builds the signed-in home screen. The constructor turns the feature list from the shared login
 * results into six fixed buttons, each wired to a handler that opens a feature page, and adds a
 * greeting based on the time of day. When no feature has a positive Order, each button slot
 * belongs to one feature and is enabled or greyed out depending on whether that feature is
 * present. Otherwise the features are sorted by Order and the first six fill the slots in that
 * order. The handlers share the page's IsBusy flag as a guard, so a repeated tap is ignored while
 * navigation or a balance fetch is running. The two account handlers load balances into
 * HelperClasses before opening a page.
 */
using static BraroFen.HelperClasses;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
using System.Linq;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Holds the shared login results read in the constructor. Its Features list is the same
        /// list object as HelperClasses.loginResults.Features, so removals made through it also
        /// change the shared list.
        /// </summary>
        LoginResults loginResults = null;
        /// <summary>
        /// Scratch handler that each branch points at a new lambda before subscribing it. Clicked
        /// keeps the delegate it was given, so later reassigning or nulling this field does not
        /// unhook buttons that were already wired.
        /// </summary>
        public EventHandler itemsProcessed;
        public HomePage()
        {
            // Precondition: HelperClasses.loginResults must already be set, because Features and
            // Firstname are read from it below without a null check.
            loginResults = HelperClasses.loginResults;
           
            // InitializeComponent creates homePgBtn1 to homePgBtn6 and greetings, so it has to run
            // before any of them are touched.
            InitializeComponent();
            var HomePageButtonList = new List<FeatureInfo>();
            // The list created on the line above is replaced at once. From here on,
            // HomePageButtonList and loginResults.Features are the same list.
            HomePageButtonList = loginResults.Features;
           
            
            if (HomePageButtonList.Count > 0)
            {
                int tfIdx = -1;
                // Only the first feature whose name starts with "BmobileMobileTopUp" is removed.
                // Because the list is shared, the Order count below and the sorted layout both
                // leave it out, and it never reaches a slot.
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BmobileMobileTopUp"));
                if (tfIdx > -1)
                    loginResults.Features.Remove(loginResults.Features[tfIdx]);
            }
              
          // Chooses the layout. A count of zero (an empty list, or every Order zero or below)
          // selects the fixed layout, and any positive Order selects the sorted layout. For
          // example, Orders {0, 0, 3} give a count of 1, so the sorted path is taken.
          int count = HomePageButtonList.Count(item => item.Order > 0);
            if (count == 0)
            {
                // In the fixed layout all six slots are shown, and each is then enabled or greyed
                // out by its own feature check. Button text is not set in this branch, so it stays
                // as InitializeComponent left it.
                homePgBtn1.IsVisible = true;
                homePgBtn2.IsVisible = true;
                homePgBtn3.IsVisible = true;
                homePgBtn4.IsVisible = true;
                homePgBtn5.IsVisible = true;
                homePgBtn6.IsVisible = true;

                int tfIdx = -1, tfIdx1 = -1, tfIdx2 = -1;

                tfIdx = -1;
                // Matching uses StartsWith, so any feature name that begins with the key counts.
                // FindIndex returns -1 when nothing matches.
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BalanceEnquiry"));

                // The greyed-out case: the button is disabled, shows a grey icon and the disabled
                // text colour from companyDetails, and gets no click handler.
                if (tfIdx == -1)
                {
                    this.homePgBtn1.IsEnabled = false;
                    this.homePgBtn1.Image = "check_bal_grey_64.png";
                    this.homePgBtn1.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                }
                else
                {
                    this.homePgBtn1.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                    this.homePgBtn1.IsEnabled = true;
                    this.homePgBtn1.Image = "chk_bal_64.png";
                    
                     // A fresh lambda is subscribed once per enabled slot. The constructor runs
                     // once per page instance, so each enabled button ends up with a single
                     // handler.
                     itemsProcessed= null;
                   itemsProcessed = (b, e) => { this.OnCheckBalBtnClicked(); };
                   homePgBtn1.Clicked += itemsProcessed;
                    
                   
                }

                tfIdx = -1;
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("Statement"));

                if (tfIdx == -1)
                {
                    this.homePgBtn2.IsEnabled = false;
                    this.homePgBtn2.Image = "account_activity_grey_64.png";
                    this.homePgBtn2.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                }
                else
                {
                    this.homePgBtn2.IsEnabled = true;
                    this.homePgBtn2.Image = "account_activity.png";
                    this.homePgBtn2.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                   itemsProcessed = null;
                    itemsProcessed = (b, e) => { this.OnAcActivityBtnClicked(); };
                    homePgBtn2.Clicked += itemsProcessed;
                }

                tfIdx = -1;
                tfIdx1 = -1;
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferWithinMember"));
                tfIdx1 = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferAnotherMember"));

                // Slot 3 opens the transfer page if either transfer feature exists. For example,
                // when only TransferAnotherMember is present, the button is still enabled.
                if ((tfIdx > -1) || (tfIdx1 > -1))
                {
                    this.homePgBtn3.IsEnabled = true;

                    this.homePgBtn3.Image = "transfer_064.png";
                    this.homePgBtn3.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);

                  itemsProcessed = null;
                   itemsProcessed = (b, e) => { this.OnTransferBtnClicked(); };
                  
                    homePgBtn3.Clicked += itemsProcessed;
                }
                else
                {
                    this.homePgBtn3.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                    this.homePgBtn3.Image = "transfer_funds_grey_64.png";
                    this.homePgBtn3.IsEnabled = false;
                }

                tfIdx = -1;
                tfIdx1 = -1;
                // Slot 4 depends only on a "DigicelMobileTopUp" feature. The tfIdx1 reset above
                // plays no part in this check.
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("DigicelMobileTopUp"));

                if ((tfIdx > -1))
                {
                    this.homePgBtn4.IsEnabled = true;
                    this.homePgBtn4.Image = "mobile_top_up_064.png";
                    this.homePgBtn4.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                  itemsProcessed = null;
                   itemsProcessed = (b, e) => { this.OnTopUpBtnClicked(); };
                    homePgBtn4.Clicked += itemsProcessed;
                }
                else
                {
                    this.homePgBtn4.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                    this.homePgBtn4.IsEnabled = false;
                    this.homePgBtn4.Image = "mobile_top_up_grey_64.png";
                }

                tfIdx = -1;
                tfIdx1 = -1;
                tfIdx2 = -1;
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferWithinMember"));
                tfIdx1 = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferAnotherMember"));
                tfIdx2 = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("LoanPayment"));

                // Slot 5 needs LoanPayment plus at least one transfer feature. LoanPayment alone
                // leaves the button greyed, exactly as if LoanPayment were missing.
                if (tfIdx2 > -1)
                {
                    if ((tfIdx > -1) || (tfIdx1 > -1))
                    {
                        this.homePgBtn5.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        this.homePgBtn5.IsEnabled = true;
                        this.homePgBtn5.Image = "pay_loan.png";
                       itemsProcessed = null;
                        itemsProcessed = (b, e) => { this.OnPayLoanBtnClicked(); };
                        homePgBtn5.Clicked += itemsProcessed;
                    }
                    else
                    {
                        this.homePgBtn5.IsEnabled = false;
                        this.homePgBtn5.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                        this.homePgBtn5.Image = "pay_loan_64_grey.png";
                    }
                }
                else
                {
                    this.homePgBtn5.IsEnabled = false;
                    this.homePgBtn5.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                    this.homePgBtn5.Image = "pay_loan_64_grey.png";
                }

                tfIdx = -1;
                // Slot 6 follows the same enable-or-grey pattern for a "BillPayment" feature.
                tfIdx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BillPayment"));

                if (tfIdx > -1)
                {
                    this.homePgBtn6.IsEnabled = true;
                    this.homePgBtn6.Image = "bill_64.png";
                    this.homePgBtn6.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                   itemsProcessed = null;
                    itemsProcessed = (b, e) => { this.OnPayBillClicked(); };
                    homePgBtn6.Clicked += itemsProcessed;
                }
                else
                {
                    this.homePgBtn6.IsEnabled = false;
                    this.homePgBtn6.Image = "pay_bill_64_grey.png";
                    this.homePgBtn6.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonDisabledTextColor);
                }
            }
            else
            {

              // Sorted layout: highest Order first, with ties broken by FeatureName ascending.
              // ToList builds a new list, so the removals below leave the shared Features list
              // untouched. Features with Order zero or below are kept and sort to the end, so they
              // can still fill any remaining slots.
              var  HomePageButtonList1 =HomePageButtonList.OrderByDescending(o => o.Order).ThenBy(o => o.FeatureName).ToList();

                int tfIdx = -1;
                // Only the first "Registration" feature is dropped, so it does not take a slot.
                tfIdx = HomePageButtonList1.FindIndex(x => x.FeatureName.StartsWith("Registration"));
                if (tfIdx > -1)
                    HomePageButtonList1.Remove(HomePageButtonList1[tfIdx]);

                tfIdx = -1;
                int tfIdx1 = -1;
                tfIdx = HomePageButtonList1.FindIndex(x => x.FeatureName.StartsWith("TransferWithinMember"));
                tfIdx1 = HomePageButtonList1.FindIndex(x => x.FeatureName.StartsWith("TransferAnotherMember"));

                // When both transfer features exist, only one TRANSFER FUNDS button is kept: the
                // one with the higher Order. On a tie, the else branch drops TransferWithinMember.
                // For example, Within at 2 and Another at 4 removes Within. Only one removal
                // happens, so both indices are still valid when compared.
                if ((tfIdx != -1) && (tfIdx1 != -1))
                {
                    if (HomePageButtonList1[tfIdx].Order > HomePageButtonList1[tfIdx1].Order)
                    {
                        HomePageButtonList1.Remove(HomePageButtonList1[tfIdx1]);
                    }
                    else
                        HomePageButtonList1.Remove(HomePageButtonList1[tfIdx]);
                }


                // Caps the loop at six, the number of slots. Slots past the list's length are not
                // touched in this branch.
                int itemLoopLen = 0;
                if (HomePageButtonList1.Count < 6)
                    itemLoopLen = HomePageButtonList1.Count;
                else
                    itemLoopLen = 6;

                // A throwaway Button serves as a template for text, colour, enabled state and
                // image, which are then copied into the real slot.
                var tmpButton = new Button();

                for (int z = 0; z < itemLoopLen; z++)
                {
                    // Reset on each iteration so a previous feature's handler cannot carry over.
                    // If the feature name matches none of the branches, the field stays null and
                    // subscribing null to Clicked adds nothing, so that slot shows a default
                    // button with no action.
                    itemsProcessed = null;
                    // A new template per iteration keeps values from the previous feature from
                    // leaking into this slot.
                    tmpButton = new Button();

                    if (HomePageButtonList1[z].FeatureName.StartsWith("BalanceEnquiry"))
                    {
                       
                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "chk_bal_64.png";
                       itemsProcessed = (b, e) => { this.OnCheckBalBtnClicked(); };

                        tmpButton.Text = "CHECK BALANCE";
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("Statement"))
                    {
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "account_activity.png";
                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                       
                        itemsProcessed = (b, e) => { this.OnAcActivityBtnClicked(); };

                        tmpButton.Text = "ACCOUNT ACTIVITY";
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("TransferWithinMember") ||
                        HomePageButtonList1[z].FeatureName.StartsWith("TransferAnotherMember"))
                    {
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "transfer_064.png";
                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.Text = "TRANSFER FUNDS";
                       itemsProcessed = (b, e) => { this.OnTransferBtnClicked(); };
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("DigicelMobileTopUp"))
                    {
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "mobile_top_up_064.png";
                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.Text = "MOBILE TOP UP";
                       itemsProcessed = (b, e) => { this.OnTopUpBtnClicked(); };
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("LoanPayment"))
                    {
                        tmpButton.Text = "PAY LOANS";
                     itemsProcessed = (b, e) => { this.OnPayLoanBtnClicked(); };
                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "pay_loan.png";
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("BillPayment"))
                    {
                        tmpButton.Text = "PAY BILLS";
                      itemsProcessed = (b, e) => { this.OnPayBillClicked(); };
                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "bill_64.png";
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("ChequeRequest"))
                    {
                        tmpButton.Text = "REQUEST CHEQUE";
                      // Because the field was nulled at the start of the loop, += here yields just
                      // this one lambda, the same result as the plain assignment in the other
                      // branches.
                      itemsProcessed += (b, e) => { this.OnChequeReqClicked(); };

                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "cheq_request.png";
                    }
                    else if (HomePageButtonList1[z].FeatureName.StartsWith("Letters"))
                    {
                        tmpButton.Text = "REQUEST LETTER";
                       itemsProcessed += (b, e) => { this.OnLetterReqClicked(); };

                        tmpButton.TextColor = Color.FromHex(HelperClasses.companyDetails.HomePageButtonTextColor);
                        tmpButton.IsEnabled = true;
                        tmpButton.Image = "letter_request.png";
                    }

                    // z picks the slot: the z-th sorted feature goes to homePgBtn(z+1). For
                    // example, with Statement at 5, TransferAnotherMember at 4, BalanceEnquiry at
                    // 3, TransferWithinMember at 2 and BillPayment at 0, Within is removed. Slots
                    // 1 to 4 become ACCOUNT ACTIVITY, TRANSFER FUNDS, CHECK BALANCE and PAY BILLS,
                    // and slots 5 and 6 are left as they were.
                    if (z == 0)
                    {
                        homePgBtn1.Text = tmpButton.Text;
                        homePgBtn1.TextColor = tmpButton.TextColor;
                        homePgBtn1.IsEnabled = tmpButton.IsEnabled;
                        homePgBtn1.Image = tmpButton.Image;
                        homePgBtn1.Clicked += itemsProcessed;
                        homePgBtn1.IsVisible = true;
                    }
                    else if (z == 1)
                    {
                        homePgBtn2.Text = tmpButton.Text;
                        homePgBtn2.TextColor = tmpButton.TextColor;
                        homePgBtn2.IsEnabled = tmpButton.IsEnabled;
                        homePgBtn2.Image = tmpButton.Image;
                        homePgBtn2.Clicked += itemsProcessed;
                        homePgBtn2.IsVisible = true;
                    }
                    else if (z == 2)
                    {
                        homePgBtn3.Text = tmpButton.Text;
                        homePgBtn3.TextColor = tmpButton.TextColor;
                        homePgBtn3.IsEnabled = tmpButton.IsEnabled;
                        homePgBtn3.Image = tmpButton.Image;
                        homePgBtn3.Clicked += itemsProcessed;
                        homePgBtn3.IsVisible = true;
                    }
                    else if (z == 3)
                    {
                        homePgBtn4.Text = tmpButton.Text;
                        homePgBtn4.TextColor = tmpButton.TextColor;
                        homePgBtn4.IsEnabled = tmpButton.IsEnabled;
                        homePgBtn4.Image = tmpButton.Image;
                        homePgBtn4.Clicked += itemsProcessed;
                        homePgBtn4.IsVisible = true;
                    }
                    else if (z == 4)
                    {
                        homePgBtn5.Text = tmpButton.Text;
                        homePgBtn5.TextColor = tmpButton.TextColor;
                        homePgBtn5.IsEnabled = tmpButton.IsEnabled;
                        homePgBtn5.Image = tmpButton.Image;
                        homePgBtn5.Clicked += itemsProcessed;
                        homePgBtn5.IsVisible = true;
                    }
                    else if (z == 5)
                    {
                        homePgBtn6.Text = tmpButton.Text;
                        homePgBtn6.TextColor = tmpButton.TextColor;
                        homePgBtn6.IsEnabled = tmpButton.IsEnabled;
                        homePgBtn6.Image = tmpButton.Image;
                        homePgBtn6.Clicked += itemsProcessed;
                        homePgBtn6.IsVisible = true;
                    }
                }

            }

            // The first name is passed through HelperClasses.FormatName before it goes into the
            // greeting.
            var ClientFirstname = HelperClasses.FormatName(loginResults.Firstname);
            var greetingsText = "";

            // Uses the local device hour, 0 to 23. Hours 17 to 23 give evening, 12 to 16 give
            // afternoon, and 0 to 11 give morning. For example, 16 gives "Good Afternoon" and 17
            // gives "Good Evening".
            var halfday = DateTime.Now.Hour;

            if (halfday > 16)
                greetingsText = "Good Evening";
            else if (halfday > 11)
                greetingsText = "Good Afternoon";
            else
                greetingsText = "Good Morning";


            this.greetings.Text = greetingsText + " " + ClientFirstname + ",\nWhat would you like to do today?";
        }
        public static void OrderHomePageBtns()
        {
        }

        async void OnCheckBalBtnClicked()
        {
            // The connectivity check comes before the busy guard, so a false result exits without
            // changing IsBusy.
            if ( !HelperClasses.CheckConnectivity(this))
            { return; }
            // IsBusy is the re-entrancy guard. Every exit path below clears it again, or later
            // taps would be ignored.
            if (IsBusy == true)
                return;
            IsBusy = true;
            App thisapp = (App)Application.Current;
            MainNavPage masterDetail = thisapp.AppNavigation;
            // Without a navigation root or a detail page there is nowhere to navigate, so the busy
            // flag is cleared and the tap is dropped.
            if (masterDetail == null || masterDetail.Detail == null)
            {
                this.IsBusy = false;
                return;
            }
            NavigationPage cp = masterDetail.Detail as NavigationPage;
            Page currPage = cp.CurrentPage;

            // Balances are fetched only when the current page's title is null, empty or "Check
            // Balance". Any other title goes straight to clearing IsBusy at the end.
            if (currPage.Title != null && currPage.Title != "" && currPage.Title != "Check Balance")
            {
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Show("Loading");
                ErrorResponse error = null;
                // GetAllBalances runs on a thread-pool thread while the progress overlay shows.
                // Its out parameter is captured into error, which the failure branch reads. The
                // overlay is hidden first on both branches.
                if (await Task.Run(() => HelperClasses.GetAllBalances(out error)))
                {
                    DependencyService.Get<IProgressInterface>().Hide();
                    await HelperClasses.SetCurrentPage(new CheckBalancePage());
                }
                else
                {
                    DependencyService.Get<IProgressInterface>().Hide();
                   
                    // A timeout is recognised by an exact match on the message text. It gets only
                    // a toast and skips the logout check and the error popup.
                    if (error.Message.CompareTo("The connection took to long to respond. Please try again!")  == 0)
                    {
                        DependencyService.Get<IToast>().Show(error.Message);
                        this.IsBusy = false;
                        return;
                    }
                    // The LogoutUserCheck task is waited on through .Result and its outcome turned
                    // into a string. Only "not_specified" goes on to show the error; any other
                    // result shows nothing more here.
                    string rslt = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new LoginPage(), this, error.Message).Result.ToString();
                    if (rslt.CompareTo("not_specified") == 0)
                    {
                        // formattedErrMsg is shared static state. It is cleared and then refilled
                        // from this error, so the popup choice depends on the current error. When
                        // CErrFormatter gives null, the raw message is shown as a toast instead.
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            ErrMsgPopUp msgpopper = new ErrMsgPopUp(this, "HomePage");
                            await PopupNavigation.Instance.PushAsync(msgpopper);
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                    this.IsBusy = false;
                    return;
                }
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// IsBusy stays set while SetCurrentPage is awaited, so a second tap during navigation is
        /// ignored. The other navigation handlers below follow the same pattern.
        /// </summary>
        public async void OnTransferBtnClicked()
        {
            if (IsBusy == true)
                return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage(new FundsTransferPage());
            this.IsBusy = false;
        }

        public async void OnPayBillClicked()
        {
            if (IsBusy == true)
                return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage(new BillPaymentPage());
            this.IsBusy = false;
        }

        public async void OnLetterReqClicked()
        {
            if (IsBusy == true)
                return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage(new RequestLetters());
            this.IsBusy = false;
        }

        public async void OnChequeReqClicked()
        {
            if (IsBusy == true)
                return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage(new RequestCheque());
            this.IsBusy = false;
        }

        public async void OnAcActivityBtnClicked()
        {
            // As in the balance handler, the connectivity check comes before the busy guard.
            if ( !HelperClasses.CheckConnectivity(this))
             { return; }
            if (IsBusy == true)
                return;
            IsBusy = true;
            ErrorResponse error = null;
            bool is_set = false;
            DependencyService.Get<IProgressInterface>().Show("Loading");
            // Uses the same background balance fetch. On success, HelperClasses.allBalances holds
            // the SavingsBalances and LoanBalances lists that the search below reads.
            if (await Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // Chooses an account by the first letter of Product, in a fixed order of
                // preference. First comes any savings entry starting with D or F (page mode 0),
                // then one starting with S (mode 1), then a loan starting with L (mode 2). For
                // example, Products "S1" and "D2" choose D2 with mode 0, even though S1 comes
                // first in the list.
                int total_items = HelperClasses.allBalances.SavingsBalances.Count;
                for (int z = 0; z < total_items; z++)
                {
                    string product_name = HelperClasses.allBalances.SavingsBalances[z].Product;
                    if ((product_name[0].CompareTo('D') == 0) || (product_name[0].CompareTo('F') == 0))
                    {
                        // The chosen savings entry is kept in HelperClasses.savingsBalanceItem and
                        // also becomes the new page's BindingContext.
                        HelperClasses.savingsBalanceItem = HelperClasses.allBalances.SavingsBalances[z];
                        is_set = true;
                        break;
                    }
                }

                if (is_set)
                {
                    var secondPage = new TransactionHistoryPage(0);
                    secondPage.BindingContext = HelperClasses.savingsBalanceItem;
                    await HelperClasses.SetCurrentPage(secondPage);
                }
                else
                {
                    // Reached only when no savings entry starts with D or F. The same list is
                    // searched again for a product starting with S.
                    for (int z = 0; z < total_items; z++)
                    {
                        string product_name = HelperClasses.allBalances.SavingsBalances[z].Product;
                        if (product_name[0].CompareTo('S') == 0)
                        {
                            HelperClasses.savingsBalanceItem = HelperClasses.allBalances.SavingsBalances[z];
                            is_set = true;
                            break;
                        }
                    }

                    if (is_set)
                    {
                        var secondPage = new TransactionHistoryPage(1);
                        secondPage.BindingContext = HelperClasses.savingsBalanceItem;
                        await HelperClasses.SetCurrentPage(secondPage);
                    }
                }


                // Loans are searched only when no savings entry matched either letter. A match is
                // stored in HelperClasses.loansBalanceItem.
                if (is_set == false)
                {
                    total_items = HelperClasses.allBalances.LoanBalances.Count;
                    for (int z = 0; z < total_items; z++)
                    {
                        string product_name = HelperClasses.allBalances.LoanBalances[z].Product;
                        if (product_name[0].CompareTo('L') == 0)
                        {
                            HelperClasses.loansBalanceItem = HelperClasses.allBalances.LoanBalances[z];
                            is_set = true;
                            break;
                        }
                    }

                    if (is_set)
                    {
                        var secondPage = new TransactionHistoryPage(2);
                        secondPage.BindingContext = HelperClasses.savingsBalanceItem;
                        await HelperClasses.SetCurrentPage(secondPage );
                    }
                }
                // If nothing matched, a toast is shown, the busy flag is cleared and no page is
                // opened.
                if (is_set == false)
                {
                    DependencyService.Get<IToast>().Show("No deposits, shares or loans were found.");
                    this.IsBusy = false;
                    return;
                }


            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // The failure path matches the balance handler, except there is no timeout case
                // and the logout check is passed a new ContentPage.
                string rslt = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message).Result.ToString();
                if (rslt.CompareTo("not_specified") == 0)
                {
                    HelperClasses.formattedErrMsg = null;
                    HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                    if (HelperClasses.formattedErrMsg != null)
                    {
                        ErrMsgPopUp msgpopper = new ErrMsgPopUp(this, "HomePage");
                        await PopupNavigation.Instance.PushAsync(msgpopper);
                    }
                    else
                        DependencyService.Get<IToast>().Show(error.Message);
                }

            }
            this.IsBusy = false;
        }

        public async void OnPayLoanBtnClicked()
        {
            if (IsBusy == true)
               return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage( new PayLoanPage());
            this.IsBusy = false;
            
        }

        public async void OnTopUpBtnClicked()
        {
            if (IsBusy == true)
                return;
            IsBusy = true;
            await HelperClasses.SetCurrentPage(new MobileTopUpPage());
            IsBusy = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the home page is not popped. The
            // app is minimised through a platform helper instead.
            DependencyService.Get<IMinimizeHelper>().MinimizeApp();
            return true;
        }

        public void ContactPage()
        {
            // Dials the first branch, in ascending Id order, whose phoneNumber is non-blank after
            // trimming; the untrimmed value goes into the tel: URI. For example, if branch 1 has a
            // blank number and branch 2 has one, branch 2 is dialled. With no locations or no
            // numbers, the method falls back to DisplayFindUsSection.
            if (IsBusy == true)
                return;
            IsBusy = true;
            var phoneNumber = "";
            // HelperClasses.AllLocations is read right after this call, so the branch search
            // depends on this call having filled it.
            HelperClasses.GetAllLocationsResults();
            var is_premier = false;

            var branchLocations = new List<BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    branchLocations = HelperClasses.AllLocations.BranchLocations;
                    branchLocations = branchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int c = 0; c < branchLocations.Count; c++)
                    {
                        if (branchLocations[c].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = branchLocations[c].phoneNumber;
                            is_premier = true;
                            break;
                        }
                    }

                    if (is_premier)
                    {
                        Device.OpenUri(new Uri(string.Format("tel:{0}", phoneNumber)));
                        this.IsBusy = false;
                        return;
                    }
                }
            }

            // DisplayFindUsSection is async void and is not awaited, so IsBusy is cleared while
            // its permission check may still be running.
            this.DisplayFindUsSection();

            this.IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            // Clears two location-helper flags first, then checks location permission and asks
            // through CheckPermissions only if it is not already granted. FindUsTabbedPage opens
            // through SetCurrentPageMain only when the final status is Granted; otherwise the
            // method ends without any message.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();
            Permission CurrentPermission = Permission.Location;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {

                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage());
            }
        }
    }
}
