/*
 * Shows the transaction history of one savings, share or loan product, and lets the user step
 * through every product whose login entry allows statement requests. The constructor filters the
 * shared deposit, share and loan balances by those login flags, sorts them by product code and
 * loads the tapped product. The arrows move a position index through the filtered lists and cross
 * into the next non-empty category at either end. Each load fetches transactions on a background
 * task, keeps the last 30 days, labels their dates and rebuilds the stack of rows, and
 * TransactionsFilterRequest can re-filter the same fetched list by month. Loan-only buttons for
 * payment, top-up and moratorium depend on the company serial and the product flags, and they pass
 * the displayed loan to other pages through HelperClasses state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionHistoryPage : ContentPage
    {
		/// <summary>
		/// Login result whose Products list supplies the per-product flags (StatementRequest,
		/// LoanTopUp, Moratorium) that are checked throughout this page.
		/// </summary>
		HelperClasses.LoginResults loginResults = null;

		HelperClasses.LoanBalance loanBal = null;
		HelperClasses.SavingsBalance savingsBal = null;
		/// <summary>
		/// The list the arrows walk while a savings or share product is shown. It points at
		/// HelperClasses.filteredDepositBal or filteredShareBal and is swapped when navigation
		/// crosses categories.
		/// </summary>
		List<HelperClasses.SavingsBalance> productBalances = new List<HelperClasses.SavingsBalance>();
		RegistrationDet loggedInDets= null;
		/// <summary>
		/// Every transaction fetched for the product on screen. The 30-day and month filters both
		/// read from this list, so changing the month does not fetch again.
		/// </summary>
		List<HelperClasses.Transaction> allTransactions= new List<HelperClasses.Transaction>();
		List<HelperClasses.Transaction> FilteredTransList = new List<HelperClasses.Transaction>(); //List of transactions that will be displayed in the transaction history page
		/// <summary>
		/// The loan counterpart of productBalances, used while trans_history_type is 2.
		/// </summary>
		List<HelperClasses.LoanBalance> loanProductBalances = new List<HelperClasses.LoanBalance>();
		/// <summary>
		/// Records whether the displayed loan allows a moratorium request. Only AdditionalOptions
		/// sets it.
		/// </summary>
		bool is_reqMorBtnOn = false;
		
		/// <summary>
		/// Index of the displayed product inside productBalances or loanProductBalances, depending
		/// on trans_history_type. last_prod_in_list is that list's Count - 1 and marks the wrap
		/// point for the arrows.
		/// </summary>
		int current_position_in_list, last_prod_in_list;
		/// <summary>
		/// Changes at run time when the arrows wrap from one category into another.
		/// </summary>
		int trans_history_type = 0; //0: product is savings account, 1: product is share, 2: product is loan
		int total_char = 0;
		/// <summary>
		/// Records whether the displayed loan allows a top-up. The quick cash button is shown only
		/// when this flag and payLoanBtn are both on.
		/// </summary>
		bool is_quickCashBtnOn;
		
		/// <summary>
		/// The loan on screen. It is null while a savings or share product is shown, and the
		/// more-options, quick cash and moratorium handlers read it.
		/// </summary>
		HelperClasses.LoanBalance currentDisplayedLoan = null;

		/// <summary>
		/// trans_history_type picks the starting category (0 savings, 1 share, 2 loan). The tapped
		/// item must already be in HelperClasses.savingsBalanceItem or loansBalanceItem, because
		/// the header and the first fetch read it from there.
		/// </summary>
		public TransactionHistoryPage(int trans_history_type)
		{
			this.InitializeComponent();
			loginResults = HelperClasses.loginResults; //Get information about the user's login
			HelperClasses.loadDataforCarousel(CarouselAds);
			this.trans_history_type = trans_history_type;
			loggedInDets = HelperClasses.loggedInUserDetails;
			// The shared filtered lists are rebuilt on every construction, so the arrows only see
			// products that the current login allows.
			HelperClasses.filteredDepositBal = new List<HelperClasses.SavingsBalance>();
			HelperClasses.filteredShareBal = new List<HelperClasses.SavingsBalance>();
			HelperClasses.filteredLoanBal = new List<HelperClasses.LoanBalance>();

			double widthOfLbl = fullProdName.FontSize; //Get the font size of the full name of the product on the header
			int index;
			string prodName;

			for (int i = 0; i < HelperClasses.allDepositBal.Count; i++) //loop through the entire list of allDepositBal
			{
				index = -1;
				// Matches by prefix. For example, a balance with product "SV" matches the first
				// login product whose code starts with "SV", such as "SV01". A balance with no
				// match is left out.
				index = loginResults.Products.FindIndex(y => y.Product.StartsWith(HelperClasses.allDepositBal[i].Product)); //find the position of a particular deposit bal item on the product list returned by the login API

				if (index > -1)
				{
					prodName = loginResults.Products[index].Product; 

					if (loginResults.Products[index].StatementRequest) //check, if the corresponding product for a particular deposit bal item allows statement request, add that to the list of filteredDepositBal
					{
						HelperClasses.filteredDepositBal.Add(HelperClasses.allDepositBal[i]);
					}
				}
			}

			// Sorting happens after filtering, so the arrow order is alphabetical by product code
			// inside each category.
			HelperClasses.filteredDepositBal = HelperClasses.filteredDepositBal.OrderBy(SavingsBalance => SavingsBalance.Product).ToList(); //Sort deposits by alphabetical order of product short codes

			for (int i = 0; i < HelperClasses.allShareBal.Count; i++) //loop through the entire list of allShareBal
			{
				index = -1;
				index = loginResults.Products.FindIndex(y => y.Product.StartsWith(HelperClasses.allShareBal[i].Product)); //find the position of a particular share bal item on the product list returned by the login API

				if (index > -1)
				{
					if (loginResults.Products[index].StatementRequest) //check, if the corresponding product for a particular share bal item allows statement request, add that to the list of filteredShareBal
					{
						HelperClasses.filteredShareBal.Add(HelperClasses.allShareBal[i]);
					}
				}
			}

			HelperClasses.filteredShareBal = HelperClasses.filteredShareBal.OrderBy(SavingsBalance => SavingsBalance.Product).ToList(); //Sort shares by alphabetical order of product short codes

			for (int i = 0; i < HelperClasses.allLoanBal.Count; i++) //loop through the entire list of allLoanBal
			{
				index = -1;
				index = loginResults.Products.FindIndex(y => y.Product.StartsWith(HelperClasses.allLoanBal[i].Product)); //find the position of a particular loan bal item on the product list returned by the login API

				if (index > -1)
				{
					if (loginResults.Products[index].StatementRequest) //check, if the corresponding product for a particular loan bal item allows statement request, add that to the list of filteredLoanBal
					{
						HelperClasses.filteredLoanBal.Add(HelperClasses.allLoanBal[i]);
					}
				}
			}

			HelperClasses.filteredLoanBal = HelperClasses.filteredLoanBal.OrderBy(LoanBalance => LoanBalance.Product).ToList(); //Sort loans by alphabetical order of product short codes

			if (trans_history_type == 0) //product is savings account
			{
				dueDateStack.IsVisible = false;
				repaymentStack.IsVisible = false;

				savingsBal = HelperClasses.savingsBalanceItem; //The savingsBalanceItem tapped on the previous page
				productBalances = HelperClasses.filteredDepositBal; //The filtered list of deposit balances

				// With nothing to page through, the loan buttons and the more-options image are
				// hidden and no transactions are fetched.
				if(productBalances == null || productBalances.Count == 0) //There are no deposit balance items to display
				{
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					payLoanBtn.IsVisible = false;
					moreOptionsImg.IsVisible = false;
				}
				else
				{
					total_char = savingsBal.ProductFullName.Length; //Total number of characters in the full name of the product
					AdjustTransStatementHeaderInfo(total_char);
					// Sets current_position_in_list and last_prod_in_list, which the arrow
					// handlers need before they step.
					SetInitialArrows();
					currentDisplayedLoan = null;
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					payLoanBtn.IsVisible = false;


					// Runs without being awaited, so the constructor returns while the fetch and
					// the rendering continue.
					GetAccountTransList(savingsBal.Product, savingsBal.SubAccount); //Display the Account Transaction list for the present deposit balance item
				}
			}
			else if (trans_history_type == 1) //product is a share
			{
				dueDateStack.IsVisible = false;
				repaymentStack.IsVisible = false;

				savingsBal = HelperClasses.savingsBalanceItem; //The savingsBalanceItem tapped on the previous page
				productBalances = HelperClasses.filteredShareBal; //The filtered list of shares

				if (productBalances == null || productBalances.Count == 0)
				{
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					payLoanBtn.IsVisible = false;
					moreOptionsImg.IsVisible = false;
				}
				else
				{
					total_char = savingsBal.ProductFullName.Length; //Total number of characters in the full name of the product
					AdjustTransStatementHeaderInfo(total_char);
					currentDisplayedLoan = null;
					SetInitialArrows();
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					payLoanBtn.IsVisible = false;
					GetAccountTransList(savingsBal.Product, savingsBal.SubAccount); //Display the Account Transaction list for the present deposit balance item
				}

			}
			else if (trans_history_type == 2) //product is Loan
			{
				loanBal = HelperClasses.loansBalanceItem;
				currentDisplayedLoan = loanBal;
				loanProductBalances = HelperClasses.filteredLoanBal;

				if (loanProductBalances == null || loanProductBalances.Count == 0)
				{
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					payLoanBtn.IsVisible = false;
					moreOptionsImg.IsVisible = false;
				}
				else
				{
					total_char = loanBal.ProductFullName.Length; //Total number of characters in the full name of the product
					AdjustTransStatementHeaderInfo(total_char);
					// The loan branch sets its index and bound here, because SetInitialArrows
					// reads savingsBalanceItem and productBalances instead.
					current_position_in_list = HelperClasses.getPosition(HelperClasses.loansBalanceItem.Product,trans_history_type,HelperClasses.loansBalanceItem.SubAccount);
					last_prod_in_list = loanProductBalances.Count - 1;

					// The due date and repayment amount are shown only for this company serial,
					// and only when the loan has a next payment date. DateTime.MinValue stands for
					// "no date".
					if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
					{
						if (HelperClasses.loansBalanceItem.NextPaymentDate == DateTime.MinValue)
						{
							dueDateStack.IsVisible = false;
							repaymentStack.IsVisible = false;
						}
						else
						{
							dueDateStack.IsVisible = true;
							repaymentStack.IsVisible = true;
							// Builds "MMM <ordinal day>, yyyy", with the day passed through
							// HelperClasses.Ordinal. The repayment amount below is formatted as
							// en-US currency, so 1234.5 shows as "$1,234.50".
							string nxtpmtdt = string.Format("{0} {1}, {2}", HelperClasses.loansBalanceItem.NextPaymentDate.ToString("MMM"), HelperClasses.Ordinal(HelperClasses.loansBalanceItem.NextPaymentDate.Date.Day), HelperClasses.loansBalanceItem.NextPaymentDate.Date.ToString("yyyy"));
							repaymentAmt.Text = HelperClasses.loansBalanceItem.RepaymentAmount.ToString("C", new CultureInfo("en-US"));
							nextPaymentDate.Text = nxtpmtdt;
						}
					}
					else
					{
						dueDateStack.IsVisible = false;
						repaymentStack.IsVisible = false;
					}
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					payLoanBtn.IsVisible = false;
					GetAccountTransList(loanBal.Product, loanBal.SubAccount); //Display the Account Transaction list for the present loan balance item
				}
			}
		}
		
		/// <summary>
		/// Opens the tapped ad image's ClassId as a URI. new Uri throws if ClassId is not a valid
		/// absolute URI.
		/// </summary>
		void OnTapGestureRecognizerTapped(object sender, EventArgs args)

		{
			var source = (Image)sender;
			var x = source.ClassId;
			Device.OpenUri(new Uri(x));
		}

		/// <summary>
		/// Makes both arrows visible and works out where the tapped savings or share item sits in
		/// productBalances. That position is the starting index for the arrow navigation.
		/// </summary>
		public void SetInitialArrows()
		{
			rightArrow.IsVisible = true;
			leftArrow.IsVisible = true;
			current_position_in_list = HelperClasses.getPosition(HelperClasses.savingsBalanceItem.Product, trans_history_type, HelperClasses.savingsBalanceItem.SubAccount); //determine the position in the list of the current product
			last_prod_in_list = productBalances.Count - 1;
		}

		/// <summary>
		/// Fills the header from the item tapped on the previous page, not from the current list
		/// position. The arrow navigation updates the header in SetArrowControls instead.
		/// </summary>
		public void AdjustTransStatementHeaderInfo(int total_char)
		{
			//Update the header fields with information of the particular product type

			fullProdName.HorizontalTextAlignment = TextAlignment.Center;

			if (trans_history_type == 0 || trans_history_type == 1)
			{
				fullProdName.Text = HelperClasses.savingsBalanceItem.ProductFullName.Trim(); //Delete leading and trailing spaces
				productValue.Text = HelperClasses.savingsBalanceItem.formattedBalance +" available" ;
			}
			else
			{
				fullProdName.Text = HelperClasses.loansBalanceItem.ProductFullName.Trim(); //Delete leading and trailing spaces
				productValue.Text = HelperClasses.loansBalanceItem.formattedBalance + " available" ;
			}
		}

		/// <summary>
		/// Fetches and shows the transactions for one product. It clears both transaction lists
		/// first, so an offline check leaves them empty, but the rows already on screen are not
		/// redrawn.
		/// </summary>
		public async void GetAccountTransList(string selectedProduct, long subac)
		{
			HelperClasses.ErrorResponse error = null; //create an object of type errorResponse
			allTransactions = new List<HelperClasses.Transaction>(); //initialize list of transactions to empty list
			HelperClasses.transactionList = new List<HelperClasses.Transaction>(); //initialize list of transactions to empty list

			if (!HelperClasses.CheckConnectivity(this))
				return;

			DependencyService.Get<IProgressInterface>().Show("Loading");
			// A sub-account larger than int.MaxValue does not fit, and the unchecked cast keeps
			// only its low 32 bits.
			int subAcAsInt = (int)subac; //typecast from long to int
			// The REST call runs inside Task.Run so the UI thread stays free. error is filled
			// through the out parameter and read after the await.
			if (await Task.Run(() => HelperClasses.GetTransactionsList(out error, selectedProduct, subAcAsInt))) // Call GetTransactionsList and await till it gets data from REST API 
			{
				allTransactions = HelperClasses.transactionList; //populate allTransactions with the result from GetAccountsList API
				// Order matters: filter first, then label dates on the filtered rows, then set the
				// period text used by the empty message, then build the view.
				LastThirtyDays();
				FormatDateToDisplay();
				HelperClasses.details_period = "the last 30 days";

				PopulateTransVw();
			}

			else
			{
				// A null or empty result means the check handled the error itself, so nothing more
				// is shown. Only "not_specified" leads on to the error-message handling below.
				string output = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message,false).Result;

				if (output != null && output.CompareTo("") !=0)
				{
					if (output.CompareTo("not_specified") == 0)
					{
						HelperClasses.formattedErrMsg = null;
						HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);

						// A formatted message opens the error popup. The progress indicator is
						// hidden here first because the early return skips the Hide at the end.
						if (HelperClasses.formattedErrMsg != null)
						{
							transactionStack.Children.Clear();
							DependencyService.Get<IProgressInterface>().Hide();

							ErrMsgPopUp popUpPg = new ErrMsgPopUp(this, "TransactionHistoryPage");
							await PopupNavigation.Instance.PushAsync(popUpPg);
							return;
						}
						else
						{
							DependencyService.Get<IToast>().Show(error.Message);

							transactionStack.Children.Clear();
							transactionStack.Children.Clear();
						}
					}
				}
			}
			// Hides the progress indicator after success and after every failure path that did not
			// return early.
			DependencyService.Get<IProgressInterface>().Hide();
		}
		/// <summary>
		/// The IsBusy guard ignores repeated taps while this runs. Branches are sorted by Id, and
		/// the first one with a non-blank phone number is dialled. When there is no such number,
		/// the location section is opened instead.
		/// </summary>
		public void ContactPage()
		{
			if (IsBusy)
				return;

			IsBusy = true;
			String phoneNumberNtToCall = "";
			HelperClasses.GetAllLocationsResults();
			bool isPhnNumberAvail = false;
			List<HelperClasses.BranchLocation> orderedBranchLocations = new List<HelperClasses.BranchLocation>();

			if (HelperClasses.AllLocations != null)
			{
				if (HelperClasses.AllLocations.BranchLocations.Count > 0)
				{
					orderedBranchLocations = HelperClasses.AllLocations.BranchLocations;

					// Sorting by Id makes the choice of branch independent of the order the
					// service returned them in.
					orderedBranchLocations = orderedBranchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

					for (int i = 0; i < orderedBranchLocations.Count; i++)
					{
						if (orderedBranchLocations[i].phoneNumber.Trim().Length > 0) //For the first location with phone number
						{
							phoneNumberNtToCall = orderedBranchLocations[i].phoneNumber;
							isPhnNumberAvail = true;
							break;
						}
					}

					if (isPhnNumberAvail)
					{
						Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumberNtToCall)));
						// Clears IsBusy and returns once dialling has started.
						IsBusy = false;
						return;
					}
				}
			}

			// DisplayFindUsSection is async void and is not awaited, so IsBusy is cleared before
			// its permission check or navigation has finished.
			DisplayFindUsSection();
			IsBusy = false;
		}

		/// <summary>
		/// Clears the location and logged-in flags before navigating. If location permission is
		/// still not granted after the request, the method ends and nothing is shown.
		/// </summary>
		public async void DisplayFindUsSection()
		{
			DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag(); //UnsetLocDetFlag - Unset - FALSE!!
			DependencyService.Get<ILocDetHelper>().UnsetLoggedIn(); //Unset member ship number when user wants to see locations of branches

			Permission CurrentPermission = new Permission();
			CurrentPermission = Permission.Location;
			PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

			if (status != PermissionStatus.Granted)
			{
				status = await HelperClasses.CheckPermissions(CurrentPermission);
			}

			if (status == PermissionStatus.Granted)
			{
				await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(),false);
			}
		}

		/// <summary>
		/// Writes DateToDisplay on each filtered transaction. PopulateTransVw later groups rows
		/// whose labels are equal.
		/// </summary>
		public void FormatDateToDisplay()
		{
			for (int i = 0; i < FilteredTransList.Count; i++)
			{

				// Within the current week (as judged by HelperClasses.DatesAreInTheSameWeek),
				// dates show as "Today", "Yesterday" or the weekday name. A yesterday that falls
				// in the previous week gets the full date format instead.
				if (HelperClasses.DatesAreInTheSameWeek(FilteredTransList[i].Date, DateTime.Now)) //transactions in the same week
				{
					if (FilteredTransList[i].Date.Date == DateTime.Today)
					{
						FilteredTransList[i].DateToDisplay = "Today";
					}
					else if (FilteredTransList[i].Date.Date.AddDays(1) == DateTime.Now.Date)
						FilteredTransList[i].DateToDisplay = "Yesterday";
					else
					{
						FilteredTransList[i].DateToDisplay = FilteredTransList[i].Date.DayOfWeek.ToString();
					}
				}
				else //transactions in the previous weeks
				{
					// Older dates use the same "MMM <ordinal day>, yyyy" layout as the loan due
					// date.
					FilteredTransList[i].DateToDisplay = string.Format("{0} {1}, {2}", FilteredTransList[i].Date.ToString("MMM"), HelperClasses.Ordinal(FilteredTransList[i].Date.Day), FilteredTransList[i].Date.ToString("yyyy"));
				}
			}
		}
		
		/// <summary>
		/// Rebuilds transactionStack from FilteredTransList. Consecutive rows with the same
		/// DateToDisplay share one bold header, and each header after the first is preceded by a
		/// grey separator line.
		/// </summary>
		public void PopulateTransVw()
		{
			int count = 0;
			string datetoDisplay = "unset";
			Label trandate = new Label();
			Label transamt = new Label();
			ScrollView SV = new ScrollView();
			transactionStack.Children.Clear();
			transactionStack.BindingContext = SV;


			// An empty result shows one message that names details_period, for example "the last
			// 30 days" or a month name.
			if (FilteredTransList.Count == 0) //No transactions found in the date range
			{
				Label nameofUser = new Label
				{
					Text = "No details to display for " +HelperClasses.details_period+ ". Click the calendar icon to view details for other months."
				};
				nameofUser.Margin = new Thickness(10, 10, 0, 0);
				nameofUser.HorizontalOptions = LayoutOptions.Start;
				nameofUser.TextColor = Color.Black;

				Label welcomenote = nameofUser;

				welcomenote.TextColor = Color.Black;

				transactionStack.Children.Add(welcomenote); //Add the message label to the stackLayout

				transactionStack.MinimumHeightRequest = 100;
			}

			for (int i = 0; i < FilteredTransList.Count; i++)
			{
				// datetoDisplay starts as "unset", so the first row always opens a group. A new
				// header appears only when the label changes, so the list must already be grouped
				// by date, as the filters produce it.
				if (datetoDisplay.CompareTo(FilteredTransList[i].DateToDisplay) != 0)
				{
					count++;

					// count is 1 for the first header, so no separator line is drawn above the top
					// group.
					if (count > 1)
					{
						BoxView line = new BoxView
						{
							Margin = new Thickness(10, 5, 10, 0),
							BackgroundColor = Color.Gray,
							HeightRequest = 1,
							HorizontalOptions = LayoutOptions.FillAndExpand
						};

						transactionStack.Children.Add(line); //Add the separator line to the stackLayout
					}

					Label dateHeader = new Label
					{
						Text = FilteredTransList[i].DateToDisplay
					};
					dateHeader.Margin = new Thickness(10, 10, 10, 0);

					dateHeader.TextColor = Color.Black;
					dateHeader.FontAttributes = FontAttributes.Bold;
					dateHeader.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

					trandate = dateHeader;
					transactionStack.Children.Add(trandate); //Add the date header label to the stackLayout
				}
				datetoDisplay = FilteredTransList[i].DateToDisplay;


				// Each row is a two-column grid split 6:4, with the description on the left and
				// the amount on the right. The -10 top margin pulls rows closer to their header.
				Grid tranEntry = new Grid()
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					Margin = new Thickness(10, -10, 10, 0)
				};
				tranEntry.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				tranEntry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
				tranEntry.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

				Label tranDesc = new Label() { Text = FilteredTransList[i].Description, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.Start };
				tranDesc.TextColor = Color.Black;
				tranEntry.Children.Add(tranDesc, 0, 1);

				// For savings and shares, a non-null Debit is shown with a minus sign and
				// otherwise Credit is shown as is. Loans reverse this: Debit is shown as is and
				// Credit gets the minus sign.
				if (trans_history_type == 0 || trans_history_type == 1) //account type product
				{
					if (FilteredTransList[i].Debit != null)//withdrawals
					{
						Label tranDebitCredit = new Label() { Text = "-" + FilteredTransList[i].Debit, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.End };
						tranDebitCredit.TextColor = Color.Black;
						transamt = tranDebitCredit;
					}
					else
					{
						Label tranDebitCredit = new Label() { Text = FilteredTransList[i].Credit, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.End };
						tranDebitCredit.TextColor = Color.Black;
						transamt = tranDebitCredit;
					}
				}
				else if (trans_history_type == 2) //credits for loan account
				{
					if (FilteredTransList[i].Debit != null)//withdrawals
					{
						Label tranDebitCredit = new Label() { Text = FilteredTransList[i].Debit, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.End };
						tranDebitCredit.TextColor = Color.Black;
						transamt = tranDebitCredit;
					}
					else
					{
						Label tranDebitCredit = new Label() { Text = "-" + FilteredTransList[i].Credit, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.End };
						tranDebitCredit.TextColor = Color.Black;
						transamt = tranDebitCredit;
					}
				}

				tranEntry.Children.Add(transamt, 1, 1);
				transactionStack.Children.Add(tranEntry); //Add the transaction grid as a whole to the parent stack
			}
		}

		/// <summary>
		/// IsBusy blocks overlapping taps while a step runs. payLoanBtn is hidden before
		/// AdditionalOptions runs, so the more-options menu starts closed after each move.
		/// </summary>
		private void OnLeftArrowTapped(object sender, EventArgs e)
		{
			if (IsBusy)
				return;

			IsBusy = true;

			// Checks the list that matches the current category: loanProductBalances for loans,
			// productBalances otherwise.
			if (trans_history_type == 2 ? (loanProductBalances == null || loanProductBalances.Count == 0) : (productBalances == null || productBalances.Count == 0)) //There are no balance items to display
			{
				quickCashBtn.IsVisible = false;
				reqMoratBtn.IsVisible = false;
				payLoanBtn.IsVisible = false;
				moreOptionsImg.IsVisible = false;
				IsBusy = false;
			}
			else
			{
				SetLeftControls();
				quickCashBtn.IsVisible = false;
				reqMoratBtn.IsVisible = false;
				payLoanBtn.IsVisible = false;
				AdditionalOptions();
				IsBusy = false;
			}
		}

		private void OnRightArrowTapped(object sender, EventArgs e)
		{
			if (IsBusy)
				return;

			IsBusy = true;

			if (trans_history_type == 2 ? (loanProductBalances == null || loanProductBalances.Count == 0) : (productBalances == null || productBalances.Count == 0)) //There are no balance items to display
			{
				quickCashBtn.IsVisible = false;
				reqMoratBtn.IsVisible = false;
				payLoanBtn.IsVisible = false;
				moreOptionsImg.IsVisible = false;
				IsBusy = false;
			}
			else
			{
				SetRightControls();
				quickCashBtn.IsVisible = false;
				reqMoratBtn.IsVisible = false;
				payLoanBtn.IsVisible = false;
				AdditionalOptions();
				IsBusy = false;
			}
		}

		/// <summary>
		/// Steps back one product. Going below index 0 moves to the last item of the previous
		/// non-empty category, in the order savings → share → loan → savings. If no other category
		/// has items, it wraps to the end of the same list.
		/// </summary>
		private void SetLeftControls()
		{
			current_position_in_list--;

			if (current_position_in_list <= -1)
			{ 
				if (trans_history_type == 0)
				{
					if (HelperClasses.filteredShareBal.Count > 0)
					{
						productBalances = HelperClasses.filteredShareBal;
						last_prod_in_list = productBalances.Count - 1; 
						trans_history_type = 1;
						current_position_in_list = last_prod_in_list;
					}						
					else if (HelperClasses.filteredLoanBal.Count > 0)
					{
						trans_history_type = 2;
						loanProductBalances = HelperClasses.filteredLoanBal;
						last_prod_in_list = loanProductBalances.Count - 1;
						current_position_in_list = last_prod_in_list;
					}
					else
						current_position_in_list = last_prod_in_list;
				}
				else if (trans_history_type == 1)
				{
					if (HelperClasses.filteredLoanBal.Count > 0)
					{
						trans_history_type = 2;
						loanProductBalances = HelperClasses.filteredLoanBal;
						last_prod_in_list = loanProductBalances.Count - 1;
						current_position_in_list = last_prod_in_list;
					}
					else if (HelperClasses.filteredDepositBal.Count > 0)
					{
						trans_history_type = 0;
						productBalances = HelperClasses.filteredDepositBal;
						last_prod_in_list = HelperClasses.filteredDepositBal.Count - 1;
						current_position_in_list = last_prod_in_list;
					}
					else
						current_position_in_list = last_prod_in_list;
				}
				else if (trans_history_type == 2)
				{
					if (HelperClasses.filteredDepositBal.Count > 0)
					{
						trans_history_type = 0;
						productBalances = HelperClasses.filteredDepositBal;
						last_prod_in_list = HelperClasses.filteredDepositBal.Count - 1;
						current_position_in_list = last_prod_in_list;
					}
					else if (HelperClasses.filteredShareBal.Count > 0)
					{
						productBalances = HelperClasses.filteredShareBal;
						last_prod_in_list = productBalances.Count - 1;
						trans_history_type = 1;
						current_position_in_list = last_prod_in_list;
					}
					else
						current_position_in_list = last_prod_in_list;
				}
			}

			// 2 tells SetArrowControls to keep moving left if it has to skip a product.
			SetArrowControls(2);
		}

		/// <summary>
		/// Steps forward one product. Going past last_prod_in_list resets the index to 0 and moves
		/// to the next non-empty category, in the order savings → loan → share → savings. If none
		/// has items, it restarts the same list.
		/// </summary>
		public void SetRightControls()
		{
			current_position_in_list++;

			// Example: on deposit index 1 of 2 with one loan, the index becomes 2, which is past
			// 1, so it resets to 0 with type 2 and the loan is shown.
			if (current_position_in_list > last_prod_in_list)
			{
				current_position_in_list = 0;

				if (trans_history_type == 0)
				{
					if (HelperClasses.filteredLoanBal.Count > 0)
					{
						trans_history_type = 2;
						loanProductBalances = HelperClasses.filteredLoanBal;
					}
					else if (HelperClasses.filteredShareBal.Count > 0)
					{
						productBalances = HelperClasses.filteredShareBal;
						trans_history_type = 1;
					}
				}
				else if (trans_history_type == 1)
				{
					if (HelperClasses.filteredDepositBal.Count > 0)
					{
						productBalances = HelperClasses.filteredDepositBal;
						trans_history_type = 0;
					}
					else if (loanProductBalances.Count > 0)
					{
						trans_history_type = 2;
						loanProductBalances = HelperClasses.filteredLoanBal;
					}
				}
				else if (trans_history_type == 2)
				{
					if (HelperClasses.filteredShareBal.Count > 0)
					{
						productBalances = HelperClasses.filteredShareBal;
						trans_history_type = 1;
					}
					else if (HelperClasses.filteredDepositBal.Count > 0)
					{
						productBalances = HelperClasses.filteredDepositBal;
						trans_history_type = 0;
					}
				}
			}

			SetArrowControls(1);
		}

		/// <summary>
		/// Shows the product at current_position_in_list and loads its transactions. sel gives the
		/// direction (1 right, 2 left) and is used to keep stepping when a product is skipped.
		/// </summary>
		public void SetArrowControls(int sel)
		{
			string temp = "";
			string temp1 = "";
			string lastEle = "";
			int widthOfLbl = 0;

			if (trans_history_type == 0 || trans_history_type == 1)
			{
				dueDateStack.IsVisible = false;
				repaymentStack.IsVisible = false;

				// Recomputes the bound from the list now in use, because the step may have
				// switched categories.
				last_prod_in_list = productBalances.Count - 1;
				temp = productBalances[0].Product;
				temp1 = productBalances[current_position_in_list].Product;
				currentDisplayedLoan = null;

				int lastEleIndex = productBalances.Count - 1;
				lastEle = productBalances[lastEleIndex].Product;
				widthOfLbl = productBalances[current_position_in_list].ProductFullName.Length;

				// Savings or share products whose code starts with 'F' are passed over by calling
				// the same step again in the direction given by sel. This means they are never
				// displayed through the arrows.
				if (temp1[0].CompareTo('F') == 0) //Fixed deposit temporarily skipped
				{
					
					if (sel == 1)
					{
						SetRightControls(); //Call this method again	
						return;
					}
						
					else
					{
						SetLeftControls(); //Call this method again
						return;
					}						
						
				}

			}
			else if (trans_history_type == 2)
			{

				last_prod_in_list = loanProductBalances.Count - 1;
				temp = loanProductBalances[0].Product;
				temp1 = loanProductBalances[current_position_in_list].Product;
				// Keeping the displayed loan here lets the more-options and moratorium handlers
				// act on the loan now on screen.
				currentDisplayedLoan = loanProductBalances[current_position_in_list];

				int lastEleIndex = loanProductBalances.Count - 1;
				lastEle = loanProductBalances[lastEleIndex].Product;
				widthOfLbl = loanProductBalances[current_position_in_list].ProductFullName.Length;

				// Uses the same serial and MinValue rule as the constructor to decide whether the
				// due date and repayment amount are shown.
				if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
				{
					if (loanProductBalances[current_position_in_list].NextPaymentDate == DateTime.MinValue)
					{
						dueDateStack.IsVisible = false;
						repaymentStack.IsVisible = false;
					}
					else
					{
						dueDateStack.IsVisible = true;
						repaymentStack.IsVisible = true;
						string nxtpmtdt = string.Format("{0} {1}, {2}", loanProductBalances[current_position_in_list].NextPaymentDate.ToString("MMM"), HelperClasses.Ordinal(loanProductBalances[current_position_in_list].NextPaymentDate.Date.Day), loanProductBalances[current_position_in_list].NextPaymentDate.Date.ToString("yyyy"));
						repaymentAmt.Text = loanProductBalances[current_position_in_list].RepaymentAmount.ToString("C", new CultureInfo("en-US"));
						nextPaymentDate.Text = nxtpmtdt;
					}
				}
				else
				{
					dueDateStack.IsVisible = false;
					repaymentStack.IsVisible = false;
				}

			}

			fullProdName.HorizontalTextAlignment = TextAlignment.Center;

			// Updates the header from the list position rather than from the originally tapped
			// item, then starts the fetch without awaiting it.
			if (trans_history_type == 0 || trans_history_type == 1)
			{
				fullProdName.Text = productBalances[current_position_in_list].ProductFullName.Trim();
				productValue.Text = productBalances[current_position_in_list].formattedBalance + " available";
				GetAccountTransList(productBalances[current_position_in_list].Product, productBalances[current_position_in_list].SubAccount); //Display the Account Transaction list for the present deposit balance item
			}
			else
			{
				fullProdName.Text = loanProductBalances[current_position_in_list].ProductFullName.Trim();
				productValue.Text = loanProductBalances[current_position_in_list].formattedBalance + " available";
				GetAccountTransList(loanProductBalances[current_position_in_list].Product, loanProductBalances[current_position_in_list].SubAccount); //Display the Account Transaction list for the present loan balance item
			}
		}

		/// <summary>
		/// Keeps transactions dated strictly after now minus 30 days, including the time of day. It
		/// walks from the end and stops at the first older entry, so allTransactions must be in
		/// ascending date order, and the result comes out newest first.
		/// </summary>
		public void LastThirtyDays()
		{
			FilteredTransList = new List<HelperClasses.Transaction>();
			DateTime thirtydays = DateTime.Now.AddDays(-30);
			var count_allTransactions = allTransactions.Count;

			// Example: if today is day 40, the cutoff is day 10. For a list of day 5, day 12 and
			// day 39, it adds 39 and 12, then returns at day 5.
			for (int i = count_allTransactions - 1; i >= 0; i-- )
			{
				if (allTransactions[i].Date > thirtydays)
				{
					// Reads from HelperClasses.transactionList, which is the same list that
					// GetAccountTransList assigned to allTransactions.
					FilteredTransList.Add(HelperClasses.transactionList[i]);
				}
				else
				{
					return;
				}
			}
		}

		/// <summary>
		/// Opens the month picker popup and passes it this page. The push is not awaited.
		/// </summary>
		private void OnCalendarTapped(object sender, EventArgs e)
		{
			TransactionPopupView popupTranRqPg = new TransactionPopupView(this);
			PopupNavigation.Instance.PushAsync(popupTranRqPg);
		}

		/// <summary>
		/// Applies a month range to the already fetched transactions. It sets details_period to the
		/// month name so that an empty result reads, for example, "No details to display for
		/// March".
		/// </summary>
		public void TransactionsFilterRequest(DateTime firstDateInMonth, DateTime lastDateInMonth)
		{
			TransFilter(firstDateInMonth, lastDateInMonth);
			HelperClasses.details_period = string.Format("{0}",firstDateInMonth.Date.ToString("MMMM"));
			FormatDateToDisplay();
			PopulateTransVw();
		}

		/// <summary>
		/// Scans the whole list backwards, so the kept rows come out newest first. The start bound
		/// compares date and time, while the end bound compares the date only, so every entry on
		/// the last day is included. A null or empty allTransactions gives an empty result.
		/// </summary>
		public void TransFilter(DateTime firstDateInMonth, DateTime lastDateInMonth)
		{
			int lastTrans = 0;
			FilteredTransList = new List<HelperClasses.Transaction>();

			if (allTransactions!=null)
			{
				if (allTransactions.Any()==true)
					lastTrans = allTransactions.Count;
				else
					lastTrans = 0;
			}
			
			for (int i = (lastTrans - 1); i >= 0; i--)
			{
				if ((allTransactions[i].Date >= firstDateInMonth) && (allTransactions[i].Date.Date <= lastDateInMonth))
				{
					FilteredTransList.Add(HelperClasses.transactionList[i]);
				}
			}
		}


		/// <summary>
		/// Toggles payLoanBtn. When it turns on, the serial matches and a loan is displayed, the
		/// quick cash button follows the product's LoanTopUp flag, and the moratorium button
		/// follows Moratorium with a principal balance above zero. Turning it off hides both.
		/// </summary>
		private void OnMoreOptionsTapped(object sender, EventArgs e)
		{
			int index = -1;
			bool ttplnwasvis = false;

			if (payLoanBtn.IsVisible == false)
			{
				payLoanBtn.IsVisible = true;
				ttplnwasvis = true;
			}
			else
			{
				payLoanBtn.IsVisible = false;
				ttplnwasvis = false;
			}

			if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0 && ttplnwasvis)
			{
				if (trans_history_type == 2 && currentDisplayedLoan != null)
				{
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
					index = -1;

					if (currentDisplayedLoan.Product != null)
					{
						// Finds the login product by the same prefix match used in the
						// constructor.
						index = loginResults.Products.FindIndex(y => y.Product.StartsWith(currentDisplayedLoan.Product)); //find the position of a particular loan bal item on the product list returned by the login API

						if (loginResults.Products[index].LoanTopUp)
							quickCashBtn.IsVisible = true;
						else
							quickCashBtn.IsVisible = false;

						if (loginResults.Products[index].Moratorium && currentDisplayedLoan.PrincipalBalance > 0)
							reqMoratBtn.IsVisible = true;
						else
							reqMoratBtn.IsVisible = false;
					}
					else
					{
						quickCashBtn.IsVisible = false;
						reqMoratBtn.IsVisible = false;
					}

				}
				else
				{
					quickCashBtn.IsVisible = false;
					reqMoratBtn.IsVisible = false;
				}
			}
			else
			{
				quickCashBtn.IsVisible = false;
				reqMoratBtn.IsVisible = false;
			}
		}

		/// <summary>
		/// Works out from the company serial and the displayed loan's login product flags whether
		/// top-up and moratorium are allowed, and stores the answers in the two flags. Each button
		/// is shown only when payLoanBtn is visible and its flag is on.
		/// </summary>
		public void AdditionalOptions()
		{
			int index = -1;

			if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
			{
				if (trans_history_type == 2 && currentDisplayedLoan != null)
				{
					index = -1;

					if (currentDisplayedLoan.Product != null)
					{
						index = loginResults.Products.FindIndex(y => y.Product.StartsWith(currentDisplayedLoan.Product)); //find the position of a particular loan bal item on the product list returned by the login API

						// A loan with no matching login product hides the pay button and turns the
						// top-up flag off.
						if (index > -1)
						{
							if (loginResults.Products[index].LoanTopUp)
								is_quickCashBtnOn = true;
							else
								is_quickCashBtnOn = false;

							if (loginResults.Products[index].Moratorium && currentDisplayedLoan.PrincipalBalance > 0)
								is_reqMorBtnOn = true;
							else
								is_reqMorBtnOn = false;
						}
						else
						{
							payLoanBtn.IsVisible = false;
							is_quickCashBtnOn = false;
						}
					}
					else
					{
						payLoanBtn.IsVisible = false;
						is_quickCashBtnOn = false;
					}
				}
				else
				{
					is_quickCashBtnOn = false;
					is_reqMorBtnOn = false;
				}
			}
			else
			{
				is_quickCashBtnOn = false;
				is_reqMorBtnOn = false;
			}

			// Both arrow handlers hide payLoanBtn right before calling this, so after navigation
			// both buttons stay hidden until more options is tapped.
			if ((payLoanBtn.IsVisible) && (is_quickCashBtnOn))
				quickCashBtn.IsVisible = true;
			else
				quickCashBtn.IsVisible = false;

			if ((payLoanBtn.IsVisible) && (is_reqMorBtnOn))
				reqMoratBtn.IsVisible = true;
			else
				reqMoratBtn.IsVisible = false;
		}

		/// <summary>
		/// The IsBusy guard stops double taps from pushing the page twice. It is cleared once the
		/// awaited navigation returns.
		/// </summary>
		public async void OnPayLoanBtnTapped(Object sender, EventArgs e)
		{
			if (IsBusy)
				return;

			IsBusy = true;
			await HelperClasses.SetCurrentPage(new PayLoanPage(),false);
			IsBusy = false;
		}

		private async void OnQuickCashTapped(Object sender, EventArgs e)
		{
			if (IsBusy)
				return;

			IsBusy = true;
			// Passes the displayed loan to the top-up page through shared HelperClasses state
			// before that page is created.
			HelperClasses.quickCashCurrLoanBal = null;
			HelperClasses.quickCashCurrLoanBal = currentDisplayedLoan;

			await HelperClasses.SetCurrentPage(new QuickCashTopUp(),false);
			IsBusy = false;
		}

		private async void OnReqMoratorium(Object sender, EventArgs e)
		{
			if (IsBusy)
				return;

			IsBusy = true;
			HelperClasses.quickCashCurrLoanBal = null;
			HelperClasses.quickCashCurrLoanBal = currentDisplayedLoan;

			// Stores a moratorium request for the displayed loan in shared state before the
			// confirmation popup opens. The amount is the full principal balance and the fee is 0.
			HelperClasses.loanRequestSubItem = new HelperClasses.LoanRequestSubmission
			{
				SourceProduct = HelperClasses.quickCashCurrLoanBal.Product,
				SourceDescription = HelperClasses.quickCashCurrLoanBal.ProductFullName,
				Amount = HelperClasses.quickCashCurrLoanBal.PrincipalBalance,
				Fee = 0,
				SubType = "Moratorium"
			};

			ConfirmMorReq moratoriumConf = new ConfirmMorReq();
			await PopupNavigation.Instance.PushAsync(moratoriumConf);
			IsBusy = false;
		}
	}
}
