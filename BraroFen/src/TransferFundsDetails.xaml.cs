/*
 * Builds a form for four kinds of money movement, chosen by the integer passed to the constructor:
 * 1 moves funds between the user's own accounts, 2 sends to another member, 3 pays the user's own
 * loan, and 4 pays another member's loan. The constructor sets the title and which member-detail
 * rows show, loads carousel ads and checks connectivity. It then calls populatePickers, which
 * fills the source and destination pickers from allBalances and loginResults. Each picker entry is
 * kept in step with an item in a matching helper list, so a selected index can be looked up there.
 * RefreshScreen reloads balances in the background and rebuilds both pickers, and ContactPage
 * dials a branch phone number or shows the Find Us section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Forms.Controls;
using PanCardView;

using static BraroFen.HelperClasses;
using Rg.Plugins.Popup.Services;
using System.Globalization;
using Xamarin.Forms.PlatformConfiguration;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferFundsDetails : ContentPage
    {
        /// <summary>
        /// Kind of transfer, from 1 to 4, stored by the constructor and read by every branch of
        /// populatePickers; any other value leaves both pickers empty.
        /// </summary>
        private int transfer_type = 0;
        /// <summary>
        /// Destination entries, one per item in destinationAccountPicker and in the same order, so
        /// destinationAccountPicker.SelectedIndex is also an index into this list.
        /// </summary>
        List<FundsTransferHelper> FundsTransferToList
        {
            get;
            set;
        }

        /// <summary>
        /// Source entries, kept in the same order as fromAccountPicker.Items so the two can be
        /// matched by index.
        /// </summary>
        List<FundsTransferHelper> FundsTransferFromList
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so it is shared by every instance of this page; each constructor call resets it
        /// to false.
        /// </summary>
        public static bool predetermined_val
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters here: transfer_type is stored before populatePickers runs, because that
        /// method picks its branches from the field, and the due-date block reads
        /// FundsTransferToList only after populatePickers has filled it.
        /// </summary>
        public TransferFundsDetails(int transfer_type)
        {          
            InitializeComponent();

            double screen_width = Application.Current.MainPage.Width;
            // Screens of 320 units or less lose 4 points of font size on the four value buttons,
            // those from 321 to 350 lose 2, and wider screens keep the XAML size; for example a
            // width of 340 takes the second branch.
            if (screen_width <= 320)
            {
                val1.FontSize -= 4;
                val2.FontSize -= 4;
                val3.FontSize -= 4;
                val4.FontSize -= 4;
            }
            else if (screen_width <= 350)
            {
                val1.FontSize -= 2;
                val2.FontSize -= 2;
                val3.FontSize -= 2;
                val4.FontSize -= 2;
            }

            // The due-date and amount-due rows start hidden and are shown only by the loan-payment
            // check at the end of the constructor.
            this.dueDateGrid.IsVisible = false;
            this.loanAmtDueGrid.IsVisible = false;

            val1.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            val2.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            val3.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            val4.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));

            // Button borders take their colour from a hex string in companyDetails, so each
            // deployment can style them differently.
            val1.BorderColor = Color.FromHex(companyDetails.BoxBorderColor);
            val2.BorderColor = Color.FromHex(companyDetails.BoxBorderColor);
            val3.BorderColor = Color.FromHex(companyDetails.BoxBorderColor);
            val4.BorderColor = Color.FromHex(companyDetails.BoxBorderColor);

            this.transfer_type = transfer_type;
           // Member-to-member transfer: the member-detail stack is shown, and the first- and
           // last-name rows show only when companyDetails.serial equals this exact serial string.
           if (transfer_type == 2)
           {
                this.Title = "Transfer Funds";
                memDetStack.IsVisible = true;
                if (companyDetails.serial.CompareTo("101-610-lnx") == 0)
                {
                    memFirstNameGrid1.IsVisible = true;
                    memFirstNameGrid2.IsVisible = true;
                    memFirstNameGrid3.IsVisible = true;
                    memLastNameGrid1.IsVisible = true;
                    memLastNameGrid2.IsVisible = true;
                    memLastNameGrid3.IsVisible = true;
                }
                else
                {
                    memFirstNameGrid1.IsVisible = false;
                    memFirstNameGrid2.IsVisible = false;
                    memFirstNameGrid3.IsVisible = false;
                    memLastNameGrid1.IsVisible = false;
                    memLastNameGrid2.IsVisible = false;
                    memLastNameGrid3.IsVisible = false;
                }
            }
            else if (transfer_type == 1)
            {
                // Transfers between the user's own accounts need no details of another member, so
                // the whole member block is hidden.
                this.Title = "Transfer Funds";
                memDetStack.IsVisible = false;
                memFirstNameGrid1.IsVisible = false;
                memFirstNameGrid2.IsVisible = false;
                memFirstNameGrid3.IsVisible = false;
                memLastNameGrid1.IsVisible = false;
                memLastNameGrid2.IsVisible = false;
                memLastNameGrid3.IsVisible = false;
            }
            else if (transfer_type == 3)
            {
                // Paying the user's own loan also hides every member field; the due-date rows may
                // be turned on further down.
                this.Title = "Pay My Loan";
                memDetStack.IsVisible = false;
                memFirstNameGrid1.IsVisible = false;
                memFirstNameGrid2.IsVisible = false;
                memFirstNameGrid3.IsVisible = false;
                memLastNameGrid1.IsVisible = false;
                memLastNameGrid2.IsVisible = false;
                memLastNameGrid3.IsVisible = false;
            }
            else if (transfer_type == 4)
           {
                // Paying another member's loan shows the member block, and the name rows follow
                // the same serial test as type 2.
                this.Title = "Pay a Loan";
                memDetStack.IsVisible = true;
                if (companyDetails.serial.CompareTo("101-610-lnx") == 0)
                {
                    memFirstNameGrid1.IsVisible = true;
                    memFirstNameGrid2.IsVisible = true;
                    memFirstNameGrid3.IsVisible = true;
                    memLastNameGrid1.IsVisible = true;
                    memLastNameGrid2.IsVisible = true;
                    memLastNameGrid3.IsVisible = true;
                }
                else
                {
                    memFirstNameGrid1.IsVisible = false;
                    memFirstNameGrid2.IsVisible = false;
                    memFirstNameGrid3.IsVisible = false;
                    memLastNameGrid1.IsVisible = false;
                    memLastNameGrid2.IsVisible = false;
                    memLastNameGrid3.IsVisible = false;
                }
            }

            predetermined_val = false;

            // The ad carousel loads before the connectivity check, so ads are requested even when
            // the pickers stay empty.
            loadDataforCarousel(this.CarouselAds);

            // When CheckConnectivity returns false the constructor stops here, so populatePickers
            // never runs and both pickers and lists are left empty.
            if (!CheckConnectivity(this))
                return;
            // process data  
            this.populatePickers();

           // The next-payment date and repayment amount are shown only for this one serial and
           // only when paying the user's own loan.
           if(companyDetails.serial.CompareTo("106-620-lnx") == 0 )
            {
                if (transfer_type == 3)
                {

                    // populatePickers ends by setting SelectedIndex to 0, so this usually picks
                    // the first loan; the index is valid for FundsTransferToList because the two
                    // are filled in step.
                    var index = destinationAccountPicker.SelectedIndex;
                    if (index > -1)
                    {


                        // DateTime.MinValue marks a loan with no next payment date, and in that
                        // case both rows stay hidden.
                        if (FundsTransferToList[index].NextPaymentDate == DateTime.MinValue)
                        {
                            this.dueDateGrid.IsVisible = false;
                            this.loanAmtDueGrid.IsVisible = false;
                        }
                        else
                        {
                            this.dueDateGrid.IsVisible = true;
                            this.loanAmtDueGrid.IsVisible = true;
                            // The date text is built as the three-letter month name, the day
                            // passed through HelperClasses.Ordinal, a comma, and the four-digit
                            // year.
                            var datetext = String.Format("{0} {1}, {2}", FundsTransferToList[index].NextPaymentDate.ToString("MMM"), HelperClasses.Ordinal(FundsTransferToList[index].NextPaymentDate.Date.Day), FundsTransferToList[index].NextPaymentDate.Date.ToString("yyyy"));


                            // The "C" format with en-US culture gives a dollar amount with
                            // separators and two decimals, so 1234.5 shows as "$1,234.50" whatever
                            // the device culture is.
                            repaymentAmt.Text = FundsTransferToList[index].RepaymentAmount.ToString("C",
                                                               new CultureInfo("en-US"));
                            nextPaymentDate.Text = datetext;
                        }


                    }
                    else
                    {
                        // No destination loan is selected, for example when the list is empty, so
                        // there is no date or amount to show.
                        this.dueDateGrid.IsVisible = false;
                        this.loanAmtDueGrid.IsVisible = false;
                    }
                }
                else
                {
                    this.dueDateGrid.IsVisible = false;
                    this.loanAmtDueGrid.IsVisible = false;
                }


            }
                
        }


        /// <summary>
        /// Takes focus away from both pickers, so any open picker dialog is dismissed.
        /// </summary>
        public void UnFocusFormDets()
        {
            fromAccountPicker.Unfocus();
            destinationAccountPicker.Unfocus();
        }

        /// <summary>
        /// Appends to both pickers and both lists without clearing them, so a repeat call must be
        /// preceded by the clearing done in RefreshScreen. Each Add to a list is paired with an
        /// Items.Add on the matching picker, which keeps their indexes aligned.
        /// </summary>
        public void populatePickers()
        {
            int l_indx = -1;
            // l_indx stays -1 when no login feature name starts with "LoanPayment"; in that case
            // products whose code begins with 'L' are never offered as destinations, and type 4
            // gets no destinations at all.
            l_indx = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("LoanPayment"));

            int prod_indx = -1;

            int cnt = allBalances.SavingsBalances.Count;
            FundsTransferToList = new List<FundsTransferHelper>();
            FundsTransferFromList = new List<FundsTransferHelper>();
            // The first pass goes over savings balances and builds the source list for every type,
            // along with savings destinations for type 1.
            for (int i = 0; i < cnt; i++)
            {
                // For savings entries item_no is the position in allBalances.SavingsBalances, and
                // SubAccount is copied from the balance.
                FundsTransferHelper ff = new FundsTransferHelper
                {
                    item_no = i,
                    Product = allBalances.SavingsBalances[i].Product,
                    ProductFullName = allBalances.SavingsBalances[i].ProductFullName,
                    SubAccount = allBalances.SavingsBalances[i].SubAccount
                };


                if (this.transfer_type == 1)
                {

                    prod_indx = -1;
                    // FindIndex returns the first catalogue product whose code starts with the
                    // balance's product code; for example a balance code "S1" would match a
                    // catalogue entry "S10" if that came first.
                    prod_indx = loginResults.Products.FindIndex(y => y.Product.StartsWith(allBalances.SavingsBalances[i].Product));
                    if (prod_indx > -1)
                    {
                        if (loginResults.Products[prod_indx].TransferFundsSourceProduct)
                        {
                            FundsTransferFromList.Add(ff);
                            fromAccountPicker.Items.Add(allBalances.SavingsBalances[i].ProductFullName.Trim() + " - " + allBalances.SavingsBalances[i].formattedBalance);
                        }

                        // Savings products whose code begins with 'F' can act as sources but are
                        // never listed as own-account destinations.
                        if (allBalances.SavingsBalances[i].Product[0].CompareTo('F') != 0)
                        {

                            if (loginResults.Products[prod_indx].TransferFundsDestinationProduct)
                            {
                                FundsTransferToList.Add(ff);
                                destinationAccountPicker.Items.Add(allBalances.SavingsBalances[i].ProductFullName.Trim() + " - " + allBalances.SavingsBalances[i].formattedBalance);
                            }

                        }


                    }

                }


             
                // Member-to-member sources need the MembertoMemberSourceProduct flag instead of
                // TransferFundsSourceProduct, and savings destinations are not added here.
                if (this.transfer_type == 2)
                 {

                    prod_indx = -1;
                    prod_indx = loginResults.Products.FindIndex(y => y.Product.StartsWith(allBalances.SavingsBalances[i].Product));
                    if (prod_indx > -1)
                    {
                        if (loginResults.Products[prod_indx].MembertoMemberSourceProduct)
                        {
                            FundsTransferFromList.Add(ff);
                            fromAccountPicker.Items.Add(allBalances.SavingsBalances[i].ProductFullName.Trim() + " - " + allBalances.SavingsBalances[i].formattedBalance);
                        }


                    }
                }

                //Loan repayment source accounts
                if (this.transfer_type == 3 || this.transfer_type == 4)
                {
                    prod_indx = -1;
                    
                    prod_indx = loginResults.Products.FindIndex(y => y.Product.StartsWith(allBalances.SavingsBalances[i].Product));
                    if (prod_indx > -1)
                    {
                        // Paying the user's own loan uses the own-account source flag, while
                        // paying another member's loan uses the member-to-member source flag.
                        if ((loginResults.Products[prod_indx].TransferFundsSourceProduct && this.transfer_type == 3) ||
                            (loginResults.Products[prod_indx].MembertoMemberSourceProduct && this.transfer_type == 4) )
                        {
                            FundsTransferFromList.Add(ff);
                            fromAccountPicker.Items.Add(allBalances.SavingsBalances[i].ProductFullName.Trim() + " - " + allBalances.SavingsBalances[i].formattedBalance);
                        }
                    }
                }
            }



            //adding destination products in member to member transfer
            if (this.transfer_type == 2)
            {


                // Member-to-member destinations come from the product catalogue, not from the
                // user's balances, so SubAccount is -1 and item_no is the catalogue index.
                // Products beginning with 'F' are skipped.
                for (int i = 0; i < loginResults.Products.Count; i++)
                {
                    if (loginResults.Products[i].Product[0].CompareTo('F') != 0)
                    {


                        FundsTransferHelper ff = new FundsTransferHelper
                        {
                            item_no = i,
                            Product = loginResults.Products[i].Product,
                            ProductFullName = loginResults.Products[i].Description,
                            SubAccount = -1
                        };


                        // 'L' products need both the LoanPayment feature and the destination flag,
                        // while other products need only the flag; these two branches together
                        // cover every product.
                        if (l_indx > -1 && loginResults.Products[i].Product[0].CompareTo('L') == 0)
                        {

                            if (loginResults.Products[i].MembertoMemberDestinationProduct)
                            {
                                FundsTransferToList.Add(ff);
                                destinationAccountPicker.Items.Add(loginResults.Products[i].Description);
                            }

                        }
                        else if (loginResults.Products[i].Product[0].CompareTo('L') != 0)
                        {
                            if (loginResults.Products[i].MembertoMemberDestinationProduct)
                            {
                                FundsTransferToList.Add(ff);
                                destinationAccountPicker.Items.Add(loginResults.Products[i].Description);
                            }
                        }

                    }
                }


            }





            //If transfer between own accounts, adding destination products
            if (this.transfer_type == 1)
            {
                //Load to Products
                int j = FundsTransferToList.Count;
                // Own-account loan destinations are appended after the savings destinations, so
                // their picker indexes follow on from those.
                for (int i = 0; i < allBalances.LoanBalances.Count; i++)
                {
                    prod_indx = -1;
                    // Only loans with principal or interest still owing are offered; a loan with
                    // both balances at zero or below is skipped.
                    if (allBalances.LoanBalances[i].PrincipalBalance > 0 || allBalances.LoanBalances[i].InterestBalance > 0)
                    {
                        j++;

                        FundsTransferHelper ff = new FundsTransferHelper
                        {
                            item_no = j,
                            Product = allBalances.LoanBalances[i].Product,
                            ProductFullName = allBalances.LoanBalances[i].ProductFullName,
                            SubAccount = allBalances.LoanBalances[i].SubAccount
                        };

                        // The same 'L' rule as for member destinations, but the catalogue entry is
                        // found by prefix match against the loan's product code and must carry
                        // TransferFundsDestinationProduct.
                        if (l_indx > -1 && allBalances.LoanBalances[i].Product[0].CompareTo('L') == 0)
                        {
                            prod_indx = -1;
                            prod_indx = loginResults.Products.FindIndex(m => m.Product.StartsWith(allBalances.LoanBalances[i].Product));
                            if (prod_indx > -1)
                            {
                                if (loginResults.Products[prod_indx].TransferFundsDestinationProduct)
                                {
                                    FundsTransferToList.Add(ff);
                                    destinationAccountPicker.Items.Add(allBalances.LoanBalances[i].ProductFullName.Trim() + " - " + allBalances.LoanBalances[i].formattedBalance);
                                }
                            }
                        }else if (allBalances.LoanBalances[i].Product[0].CompareTo('L') != 0)
                        {
                            prod_indx = -1;
                            prod_indx = loginResults.Products.FindIndex(s => s.Product.StartsWith(allBalances.LoanBalances[i].Product));
                            if (prod_indx > -1)
                            {
                                if (loginResults.Products[prod_indx].TransferFundsDestinationProduct)
                                {
                                    FundsTransferToList.Add(ff);
                                    destinationAccountPicker.Items.Add(allBalances.LoanBalances[i].ProductFullName.Trim() + " - " + allBalances.LoanBalances[i].formattedBalance);
                                }
                            }
                        }
                    }
                }
            }

            //If paying own loan, adding only destination products
            if (this.transfer_type == 3)
            {
                //Load to Products
                int j = FundsTransferToList.Count;
                // Loan destinations for paying the user's own loan; no savings destinations were
                // added for this type, so the list holds only loans.
                for (int i = 0; i < allBalances.LoanBalances.Count; i++)
                {
                    if (allBalances.LoanBalances[i].PrincipalBalance > 0 || allBalances.LoanBalances[i].InterestBalance > 0)
                    {
                        prod_indx = -1;
                        j++;

                        // Only this type copies NextPaymentDate and RepaymentAmount, which the
                        // constructor reads to fill the due-date and amount-due rows.
                        FundsTransferHelper ff = new FundsTransferHelper
                        {
                            item_no = j,
                            Product = allBalances.LoanBalances[i].Product,
                            ProductFullName = allBalances.LoanBalances[i].ProductFullName,
                            SubAccount = allBalances.LoanBalances[i].SubAccount,
                            NextPaymentDate = allBalances.LoanBalances[i].NextPaymentDate,
                            RepaymentAmount = allBalances.LoanBalances[i].RepaymentAmount,
                        };

                        if (l_indx > -1 && allBalances.LoanBalances[i].Product[0].CompareTo('L') == 0)
                        {
                            prod_indx = loginResults.Products.FindIndex(@as => @as.Product.StartsWith(allBalances.LoanBalances[i].Product));
                            if (prod_indx > -1)
                            {
                                if (loginResults.Products[prod_indx].TransferFundsDestinationProduct)
                                {
                                    FundsTransferToList.Add(ff);
                                    destinationAccountPicker.Items.Add(allBalances.LoanBalances[i].ProductFullName.Trim() + " - " + allBalances.LoanBalances[i].formattedBalance);
                                }
                            }

                        }
                        else if (allBalances.LoanBalances[i].Product[0].CompareTo('L') != 0)
                        {
                            prod_indx = loginResults.Products.FindIndex(cp => cp.Product.StartsWith(allBalances.LoanBalances[i].Product));
                            if (prod_indx > -1)
                            {
                                if (loginResults.Products[prod_indx].TransferFundsDestinationProduct)
                                {
                                    FundsTransferToList.Add(ff);
                                    destinationAccountPicker.Items.Add(allBalances.LoanBalances[i].ProductFullName.Trim() + " - " + allBalances.LoanBalances[i].formattedBalance);
                                }
                            }
                        }

                    }
                }
            }

            //Paying another member's loan, adding loan destination products
            if (this.transfer_type == 4)
            {
                // Another member's loans are not in this user's balances, so catalogue products
                // beginning with 'L' are offered, with SubAccount -1, provided LoanPayment is
                // enabled and the member-to-member destination flag is set.
                for (int i = 0; i < loginResults.Products.Count; i++)
                {
                    if (loginResults.Products[i].Product[0].CompareTo('L') == 0)
                    {


                        FundsTransferHelper ff = new FundsTransferHelper
                        {
                            item_no = i,
                            Product = loginResults.Products[i].Product,
                            ProductFullName = loginResults.Products[i].Description,
                            SubAccount = -1
                        };


                        if (l_indx > -1 && loginResults.Products[i].Product[0].CompareTo('L') == 0)
                        {

                            if (loginResults.Products[i].MembertoMemberDestinationProduct)
                            {
                                FundsTransferToList.Add(ff);
                                destinationAccountPicker.Items.Add(loginResults.Products[i].Description);
                            }

                        }
                    }
                }
            }


            // Both pickers start on their first entry, which the constructor's due-date check
            // relies on.
            fromAccountPicker.SelectedIndex = 0;
            destinationAccountPicker.SelectedIndex = 0;

        }

        /// <summary>
        /// async void, so callers cannot await it; the pickers are rebuilt after the background
        /// balance fetch finishes.
        /// </summary>
        public async void RefreshScreen()
        {
            // Both pickers and lists are emptied first, because populatePickers only appends and
            // would otherwise add duplicates.
            this.fromAccountPicker.Items.Clear();
            this.destinationAccountPicker.Items.Clear();
            this.FundsTransferToList = new List<FundsTransferHelper>();
            this.FundsTransferFromList = new List<FundsTransferHelper>();
           
            ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");

            // GetAllBalances runs on a worker thread and reports failure through error; the
            // progress indicator is hidden on both outcomes.
            if (await Task.Run(() => GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                this.populatePickers();
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // The logout check returns a code. Null or an empty string means nothing more is
                // done here, and only "not_specified" leads on to an error message.
                string ErrDetCode = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                if (ErrDetCode != null && ErrDetCode.CompareTo("") != 0)
                {
                    if (ErrDetCode.CompareTo("not_specified") == 0)
                    {
                        // formattedErrMsg is cleared before formatting so that an earlier error's
                        // text cannot be shown. The popup appears only when CErrFormatter produced
                        // text; otherwise the raw message is shown in a toast.
                        formattedErrMsg = null;
                        formattedErrMsg = CErrFormatter(error);
                        if (formattedErrMsg != null)
                        {                         
                            var page = new ErrMsgPopUp(this, "TransferFundsDetails");
                            await PopupNavigation.Instance.PushAsync(page);
                        }
                        else
                        {
                            DependencyService.Get<IToast>().Show(error.Message);
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Gets the Phone or Locations
        /// to Contact Us. 
        /// </summary>
        public void ContactPage()
        {
            // IsBusy guards against re-entry, for example a double tap, and is reset on both exit
            // paths below.
            if (IsBusy)
                return;
            IsBusy = true;

            string PhoneNum = "";
            // After this call the method reads AllLocations; if it is null or has no branches,
            // control falls through to the Find Us section.
            GetAllLocationsResults();

            bool PhoneFound = false;
            List<BranchLocation> lBranchLocations = new List<BranchLocation>();
            if (AllLocations != null)
            {
                if (AllLocations.BranchLocations.Count > 0)
                {
                    lBranchLocations = AllLocations.BranchLocations;
                    // Sorting by Id makes the chosen phone number the one from the lowest-Id
                    // branch with a non-blank number.
                    lBranchLocations = lBranchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < lBranchLocations.Count; i++)
                    {
                        // Numbers that are empty or only whitespace are skipped.
                        if (lBranchLocations[i].phoneNumber.Trim().Length > 0)
                        {
                            PhoneNum = lBranchLocations[i].phoneNumber;
                            PhoneFound = true;
                            break;
                        }
                    }
                    if (PhoneFound)
                    {
                        // A tel: URI hands the number to the device's dialler.
                        Device.OpenUri(new Uri(String.Format("tel:{0}", PhoneNum)));
                        IsBusy = false;
                        return;
                    }
                }
            }

            // or display the Find Us section.
            DisplayFindUsSection();
            // Reached when no usable phone number was found; releases the busy guard after the
            // Find Us section is shown.
            IsBusy = false;
        }
    }
}
