/*
 * Shows a customer's balances in one of three views (deposits, shares or loans), built from the
 * balance data held in HelperClasses.allBalances and filtered by the product permissions in
 * HelperClasses.loginResults. The static checkBalSelection records which view is showing. The left
 * and right taps rotate it and call GetDeposits, GetShares or GetLoans, and each of these rebuilds
 * the list, the total and the heading. Tapping a row branches on the same selection and checks the
 * product's StatementRequest flag before it opens TransactionHistoryPage with the view index and
 * the tapped item. IsBusy guards each tap handler against re-entry, and an image tap opens the URL
 * stored in that image's ClassId.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CheckBalancePage : ContentPage
    {
        ObservableCollection<HelperClasses.SavingsBalance> allListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
        ObservableCollection<HelperClasses.SavingsBalance> tempAllListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
        ObservableCollection<HelperClasses.LoanBalance> allLoans = new ObservableCollection<HelperClasses.LoanBalance>();
        bool statFeatureDisabled = false;
        int total_products = HelperClasses.loginResults.Products.Count;
        double total_available_balance = 0.0;
        HelperClasses.ErrorResponse errorResponse = null;
        bool results = false;

        int preLast;

        /// <summary>
        /// Because it is static, the value is shared by every instance of this page and outlives
        /// it, so the constructor resets it to 0. The rotate handlers and the row-tap handler all
        /// branch on it.
        /// </summary>
        public static int checkBalSelection = 0;	// 0 - deposits selected, 1 - shares selected, 2 - loans selected

        /// <summary>
        /// Opens on the deposits view. If CheckConnectivity fails it returns before GetDeposits, so
        /// the list stays empty while the date, labels and carousel are already set.
        /// </summary>
        public CheckBalancePage()
        {
            var readProdIdx = -1;
            InitializeComponent();
            checkBalSelection = 0;
            // The "hh" and "tt" parts give a 12-hour clock with an AM/PM designator, so 14:05 is
            // shown as 02:05 PM.
            currentDateAndTime.Text = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt");
            // Always true at this point because the selection was just set to 0. The side labels
            // name the views that the left and right taps lead to.
            if (checkBalSelection == 0)
            {
                leftLabel.Text = "Shares";
                rightLabel.Text = "Loans";
            }
            HelperClasses.loadDataforCarousel(CarouselAds);
            if (!HelperClasses.CheckConnectivity(this)) return;
            // FindIndex returns -1 when no feature name begins with "Statement", and that case
            // sets statFeatureDisabled to true.
            readProdIdx = HelperClasses.loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("Statement"));
            if (readProdIdx == -1)
            {
                statFeatureDisabled = true;
            }
            else
                statFeatureDisabled = false;

            GetDeposits();
        }

        async System.Threading.Tasks.Task<bool> Initializer()
        {
            var ret = await System.Threading.Tasks.Task<bool>.Run(() => HelperClasses.GetAllBalances(out errorResponse));

            if (ret == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        async  System.Threading.Tasks.Task SetProgressLoader()
        {
            DependencyService.Get<IProgressInterface>().Show("Loading");

            results = System.Threading.Tasks.Task.Run(() => HelperClasses.GetAllBalances(out errorResponse)).Result;

            DependencyService.Get<IProgressInterface>().Hide();
        }

        /// <summary>
        /// A carousel image carries its target URL in ClassId. IsBusy is set and cleared around the
        /// open so that a second tap during it is ignored.
        /// </summary>
        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            if (IsBusy) return;
            IsBusy = true;
            Image img = (Image)sender;
            String imgUrl = img.ClassId;
            Device.OpenUri(new Uri(imgUrl));
            IsBusy = false;
        }

        /// <summary>
        /// An async void handler, so IsBusy stays true across the awaited alerts and navigation and
        /// blocks other taps until then. Every early return clears it first.
        /// </summary>
        public async void balanceListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            if (checkBalSelection == 0)
            {
                HelperClasses.savingsBalanceItem = e.Item as HelperClasses.SavingsBalance;
                var prod_idx = -1;
                // Finds the first login product whose name begins with the tapped product code.
                // For example, code "D1" matches a login product "D1", but also "D10" if that one
                // comes first in the list. A result of -1 means there is no permission record, and
                // the tap is then ignored.
                prod_idx = HelperClasses.loginResults.Products.FindIndex(x => x.Product.StartsWith(HelperClasses.savingsBalanceItem.Product));
                if (prod_idx == -1)
                {
                    IsBusy = false;
                    return;
                }
                // When the product forbids statements, an alert is shown instead of navigating and
                // the row selection is cleared.
                if (HelperClasses.loginResults.Products[prod_idx].StatementRequest == false)
                {
                    ((ListView)sender).SelectedItem = null;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(HelperClasses.savingsBalanceItem.ProductFullName, "Cannot view transaction statements for this account", "OK");
                    IsBusy = false;
                    return;
                }
                // Codes starting with 'F' appear in the deposits list (see GetDeposits) but never
                // open statements from this view, even when StatementRequest is true.
                if (HelperClasses.savingsBalanceItem.Product[0].CompareTo('F') == 0)
                {
                    ((ListView)sender).SelectedItem = null;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(HelperClasses.savingsBalanceItem.ProductFullName, "Cannot view transaction statements for this account", "OK");
                    IsBusy = false;
                    return;
                }

                ((ListView)sender).SelectedItem = null;
                HelperClasses.savingsBalanceItem = e.Item as HelperClasses.SavingsBalance;
                // The argument 0 matches the current view index. The tapped item becomes the new
                // page's BindingContext and is also kept in HelperClasses.savingsBalanceItem.
                var secondPage = new TransactionHistoryPage(0)
                {
                    BindingContext = HelperClasses.savingsBalanceItem
                };
                await HelperClasses.SetCurrentPage(secondPage, false);


            }
            else if (checkBalSelection == 1)
            {
                // Shares use the same SavingsBalance type and statement check as deposits, but
                // without the 'F' exclusion.
                HelperClasses.savingsBalanceItem = e.Item as HelperClasses.SavingsBalance;
                var prod_idx = -1;
                prod_idx = HelperClasses.loginResults.Products.FindIndex(x => x.Product.StartsWith(HelperClasses.savingsBalanceItem.Product));
                if (prod_idx == -1)
                {
                    IsBusy = false;
                    return;
                }
                if (HelperClasses.loginResults.Products[prod_idx].StatementRequest == false)
                {
                    ((ListView)sender).SelectedItem = null;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(HelperClasses.savingsBalanceItem.ProductFullName, "Cannot view transaction statements for this account", "OK");
                    IsBusy = false;
                    return;
                }

                ((ListView)sender).SelectedItem = null;
                var secondPage = new TransactionHistoryPage(1)
                {
                    BindingContext = HelperClasses.savingsBalanceItem
                };
                await HelperClasses.SetCurrentPage(secondPage, false);
            }
            else if (checkBalSelection == 2)
            {
                // Loan rows are LoanBalance items, so they are cast and stored separately in
                // loansBalanceItem.
                HelperClasses.loansBalanceItem = e.Item as HelperClasses.LoanBalance;
                var prod_idx = -1;
                prod_idx = HelperClasses.loginResults.Products.FindIndex(x => x.Product.StartsWith(HelperClasses.loansBalanceItem.Product));
                if (prod_idx == -1)
                {
                    IsBusy = false;
                    return;
                }
                if (HelperClasses.loginResults.Products[prod_idx].StatementRequest == false)
                {
                    ((ListView)sender).SelectedItem = null;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(HelperClasses.loansBalanceItem.ProductFullName, "Cannot view transaction statements for this account", "OK");
                    IsBusy = false;
                    return;
                }

                ((ListView)sender).SelectedItem = null;
                var secondPage = new TransactionHistoryPage(2)
                {
                    BindingContext = HelperClasses.loansBalanceItem
                };
                await HelperClasses.SetCurrentPage(secondPage, false);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Rotates forward: Deposits (0), then Shares (1), then Loans (2), then back to Deposits.
        /// After each step the side labels name the neighbouring views; on Shares, for example,
        /// left reads Loans and right reads Deposits.
        /// </summary>
        void OnLeftBalanceTapped(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
            allLoans = new ObservableCollection<HelperClasses.LoanBalance>();
            if (checkBalSelection == 0)
            {
                checkBalSelection = 1;
                productType.Text = "Shares";
                leftLabel.Text = "Loans";
                rightLabel.Text = "Deposits";
                GetShares();
            }
            else if (checkBalSelection == 1)
            {
                checkBalSelection = 2;
                productType.Text = "Loans";
                leftLabel.Text = "Deposits";
                rightLabel.Text = "Shares";
                GetLoans();
            }
            else if (checkBalSelection == 2)
            {
                checkBalSelection = 0;
                productType.Text = "Deposits";
                leftLabel.Text = "Shares";
                rightLabel.Text = "Loans";
                GetDeposits();
            }
            IsBusy = false;
        }

        /// <summary>
        /// Rotates backward, the inverse of the left tap. From Deposits (0) it goes to Loans (2),
        /// and from Shares (1) back to Deposits (0).
        /// </summary>
        void OnRightBalanceTapped(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
            allLoans = new ObservableCollection<HelperClasses.LoanBalance>();
            if (checkBalSelection == 0)
            {
                checkBalSelection = 2;
                productType.Text = "Loans";
                leftLabel.Text = "Deposits";
                rightLabel.Text = "Shares";
                GetLoans();
            }
            else if (checkBalSelection == 1)
            {
                checkBalSelection = 0;
                productType.Text = "Deposits";
                leftLabel.Text = "Shares";
                rightLabel.Text = "Loans";
                GetDeposits();
            }
            else if (checkBalSelection == 2)
            {
                checkBalSelection = 1;
                productType.Text = "Shares";
                leftLabel.Text = "Loans";
                rightLabel.Text = "Deposits";
                GetShares();
            }
            IsBusy = false;
        }

        /// <summary>
        /// A savings balance is listed only when three conditions hold: a login product name starts
        /// with its code, that product allows BalanceEnquiry, and the code begins with 'D' or 'F'.
        /// The total sums the available balances of the listed rows.
        /// </summary>
        public void GetDeposits()
        {
            total_available_balance = 0;
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
            allLoans = new ObservableCollection<HelperClasses.LoanBalance>();
            tempAllListItems = new ObservableCollection<HelperClasses.SavingsBalance>();

            var savings = HelperClasses.allBalances.SavingsBalances;
            productType.Text = "Deposits";

            for (int i = 0; i < HelperClasses.allBalances.SavingsBalances.Count; i++)
            {
                string product_name = HelperClasses.allBalances.SavingsBalances[i].Product;

                var prod_idx = -1;
                prod_idx = HelperClasses.loginResults.Products.FindIndex(x => x.Product.StartsWith(product_name));
                if (prod_idx > -1)
                {
                    if (HelperClasses.loginResults.Products[prod_idx].BalanceEnquiry == true)
                    {
                        // Both 'D' and 'F' codes count as deposits here.
                        if (product_name[0].CompareTo('D') == 0 || product_name[0].CompareTo('F') == 0)
                        {
                            // For 'F' products the available balance is replaced by the ledger
                            // balance. This is written into the shared allBalances list, so later
                            // reads of that row see the replaced value.
                            if (product_name[0].CompareTo('F') == 0)
                                HelperClasses.allBalances.SavingsBalances[i].AvailableBalance = HelperClasses.allBalances.SavingsBalances[i].LedgerBalance;
                            total_available_balance = total_available_balance + HelperClasses.allBalances.SavingsBalances[i].AvailableBalance;
                            allListItems.Add(HelperClasses.allBalances.SavingsBalances[i]);
                        }
                    }
                }
            }
            // The en-US currency format makes 1234.5 read "$1,234.50", whatever the device culture
            // is.
            totalProductValue.Text = "" + total_available_balance.ToString("C", new System.Globalization.CultureInfo("en-US"));
            // Sorted by the Product code with the default string comparer. ItemsSource receives a
            // sorted sequence over this collection rather than the collection object itself.
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>(allListItems.OrderBy(SavingsBalance => SavingsBalance.Product));
            balanceListView.ItemsSource = allListItems.OrderBy(SavingsBalance => SavingsBalance.Product);
            // Shows a toast when no row passed the filters, leaving the list empty and the total
            // at $0.00.
            if (allListItems.Count == 0)
                DependencyService.Get<IToast>().Show("No deposit details to display!");
        }

        /// <summary>
        /// Reads the same savings list as GetDeposits but keeps only codes beginning with 'S'.
        /// Their available balances are summed unchanged.
        /// </summary>
        public void GetShares()
        {
            total_available_balance = 0;
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
            allLoans = new ObservableCollection<HelperClasses.LoanBalance>();
            productType.Text = "Shares";
            int n = HelperClasses.allBalances.SavingsBalances.Count;
            for (int i = 0; i < n; i++)
            {
                string product_name = HelperClasses.allBalances.SavingsBalances[i].Product;

                var prod_idx = -1;
                prod_idx = HelperClasses.loginResults.Products.FindIndex(x => x.Product.StartsWith(product_name));
                if (prod_idx > -1)
                {
                    if (HelperClasses.loginResults.Products[prod_idx].BalanceEnquiry == true)
                    {
                        if (product_name[0].CompareTo('S') == 0)
                        {
                            total_available_balance = total_available_balance + HelperClasses.allBalances.SavingsBalances[i].AvailableBalance;
                            allListItems.Add(HelperClasses.allBalances.SavingsBalances[i]);
                        }
                    }
                }
            }
            totalProductValue.Text = "" + total_available_balance.ToString("C", new System.Globalization.CultureInfo("en-US"));
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>(allListItems.OrderBy(SavingsBalance => SavingsBalance.Product));
            balanceListView.ItemsSource = allListItems.OrderBy(SavingsBalance => SavingsBalance.Product);
            if (allListItems.Count == 0)
                DependencyService.Get<IToast>().Show("No shares details to display!");
        }

        /// <summary>
        /// Reads the separate LoanBalances list and keeps codes beginning with 'L' that pass the
        /// same permission checks. The total is the amount owed, principal plus interest for each
        /// loan: loans of 1000 + 50 and 200 + 5 give $1,255.00.
        /// </summary>
        public void GetLoans()
        {
            total_available_balance = 0;
            // Resetting the savings collection as well means that switching here from a savings
            // view leaves no stale savings rows behind.
            allListItems = new ObservableCollection<HelperClasses.SavingsBalance>();
            allLoans = new ObservableCollection<HelperClasses.LoanBalance>();
            productType.Text = "Loans";

            double tot_balance = 0;

            var n = HelperClasses.allBalances.LoanBalances.Count;
            for (int i = 0; i < n; i++)
            {
                string product_name = HelperClasses.allBalances.LoanBalances[i].Product;

                var prod_idx = HelperClasses.loginResults.Products.FindIndex(x => x.Product.StartsWith(product_name));
                if (prod_idx > -1)
                {
                    if (HelperClasses.loginResults.Products[prod_idx].BalanceEnquiry == true)
                    {
                        if (product_name[0].CompareTo('L') == 0)
                        {
                            tot_balance = tot_balance + HelperClasses.allBalances.LoanBalances[i].PrincipalBalance + HelperClasses.allBalances.LoanBalances[i].InterestBalance;
                            allLoans.Add(HelperClasses.allBalances.LoanBalances[i]);
                        }
                    }
                }
            }
            totalProductValue.Text = "" + tot_balance.ToString("C", new System.Globalization.CultureInfo("en-US"));
            allLoans = new ObservableCollection<HelperClasses.LoanBalance>(allLoans.OrderBy(LoanBalance => LoanBalance.Product));
            balanceListView.ItemsSource = allLoans.OrderBy(LoanBalance => LoanBalance.Product);
            if (allLoans.Count == 0)
                DependencyService.Get<IToast>().Show("No loan details to display!");
        }
        void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }
    }


}
