/*
 * Shows a quick-cash top-up form for the loan balance left in the shared
 * HelperClasses.quickCashCurrLoanBal when the page is built. Typed amounts are mirrored with a
 * dollar sign into amtValue, which Submit parses and checks. A valid amount is stored as a
 * LoanRequestSubmission in the shared HelperClasses.loanRequestSubItem before a ConfirmQuickCash
 * popup opens with this page. IsBusy stops repeated taps from running Cancel or Submit twice.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using static BraroFen.HelperClasses;
using Xamarin.Forms;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickCashTopUp : ContentPage
    {
        private LoanBalance currentLoanBal = null;

        public QuickCashTopUp()
        {
            Title = "Quick Cash Top-Up";
            InitializeComponent();
            // The balance is read once here, so a later change to the shared field does not reach
            // an open page.
            currentLoanBal = HelperClasses.quickCashCurrLoanBal;
            if (currentLoanBal != null)
            {
                if (currentLoanBal.ProductFullName.Length > 0)
                  loanName.Text = HelperClasses.FormatName(currentLoanBal.ProductFullName);
                prodValue.Text = currentLoanBal.Product;
               }
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
        }

        

        void CancelBtn_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            amtValue.Text = "";
            amtEntry.Text = "";
            this.Navigation.PopAsync(false);

            this.IsBusy = false;
        }

        async void SubmitBtn_ClickedAsync(object sender, EventArgs e)
        {
            // The connectivity check runs before IsBusy is set, so leaving here keeps the page
            // usable.
            if ( !HelperClasses.CheckConnectivity(this))
                {
                  return;
                }

            if (this.IsBusy)
                return;
            this.IsBusy = true;
            int error_msg = 0;
            string amountAsStr = "";
            double amt = 0;
          
            amountAsStr = amtValue.Text;
            // Strips the display formatting before parsing, so "$1,250.50" becomes "1250.50" and
            // parses to 1250.5.
            amountAsStr = amountAsStr.Replace("$", "");
            amountAsStr = amountAsStr.Replace(",", "");

            if (amountAsStr.Length == 0 || !Double.TryParse(amountAsStr, out amt))
            {
                error_msg++;
                amtErrorMsg.Text = "Enter a value for amount.";
                amtErrorMsg.IsVisible = true;
            }
            else
            {
                amtErrorMsg.IsVisible = false;
                if (amt <= 0)
                {
                    error_msg++;
                    amtErrorMsg.Text = "Amount must be greater than zero.";
                    amtErrorMsg.IsVisible = true;
                }
                else if(amt > 999999999.99)
                {
                    error_msg++;
                    amtErrorMsg.Text = "Amount cannot exceed the value of $999999999.99.";
                    amtErrorMsg.IsVisible = true;
                }
            }

            // error_msg counts failed checks; a request is built only when none failed and a
            // balance was loaded.
            if (error_msg == 0 && currentLoanBal != null)
            {
                HelperClasses.loanRequestSubItem = new HelperClasses.LoanRequestSubmission
                {
                    SourceProduct = currentLoanBal.Product,
                    SourceDescription = currentLoanBal.ProductFullName,
                    Amount = amt,
                    Fee = 0,
                    SubType = "LoanTopUp"
        };
                // Push Confirmation Popup
                ConfirmQuickCash confirmQuickCash = new ConfirmQuickCash(this);
                await PopupNavigation.Instance.PushAsync(confirmQuickCash);
                
            }
            // Runs once the popup push completes, or straight after a failed check.
            this.IsBusy = false;
        }
        void OnAmtEntryTextChanged(object sender, TextChangedEventArgs e)
        {
                // Typing "25" shows "$25", the text that Submit later parses.
                amtValue.Text = "$" + amtEntry.Text;
        }

        /// <summary>
        /// Public so other code holding this page can reset both amount fields.
        /// </summary>
        public void  ClearForm()
        {
            amtValue.Text = "";
            amtEntry.Text = "";
        }
    }

    
   }
