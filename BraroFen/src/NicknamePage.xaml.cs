/*
 * Loads all savings and loan balances after a connectivity check and gathers each product's ID and
 * full name into one list, savings entries first and then loans. Tapping the plus sign adds a new
 * picker filled with those full names to the nicknamePicker layout. If the connectivity check or
 * the balance load fails, the list stays empty, so each tap adds an empty picker.
 */
using System;
using System.Collections.Generic;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NicknamePage : ContentPage
	{

		List<HelperClasses.SavingsBalance> savingsBal = new List<HelperClasses.SavingsBalance>();
		List<HelperClasses.LoanBalance> loanBal = new List<HelperClasses.LoanBalance>();
        List<ProductNames> prodNamesList = new List<ProductNames>();

        public NicknamePage ()
		{
			InitializeComponent ();

            // Returning here leaves all three lists as the empty lists set up by their field
            // initialisers.
            if (HelperClasses.CheckConnectivity(this) == false)
                return;

            HelperClasses.ErrorResponse errorResponse = null;
            if (HelperClasses.GetAllBalances(out errorResponse))
            {
                prodNamesList = new List<ProductNames>();
                savingsBal = new List<HelperClasses.SavingsBalance>();
                loanBal = new List<HelperClasses.LoanBalance>();
                savingsBal = HelperClasses.allBalances.SavingsBalances;
                loanBal = HelperClasses.allBalances.LoanBalances;
                // Indexes in prodNamesList follow this order: two savings and one loan product
                // give savings at 0 and 1 and the loan at 2.
                for (int f = 0; f < savingsBal.Count; f++)
                {
                    ProductNames pn = new ProductNames();
                    pn.productID = savingsBal[f].Product;
                    pn.ProductFullName = savingsBal[f].ProductFullName;
                    prodNamesList.Add(pn);
                }
                for (int o = 0; o < loanBal.Count; o++)
                {
                    ProductNames pn = new ProductNames();
                    pn.productID = loanBal[o].Product;
                    pn.ProductFullName = loanBal[o].ProductFullName;
                    prodNamesList.Add(pn);
                }
            }
        }

        void OnPlusSignTapped(object sender, EventArgs e)
        {
            if (IsBusy) return;

            IsBusy = true;

            // Each tap builds a new picker, so repeated taps stack several pickers, each with the
            // same items.
            Picker NicknamepickBox = new Picker();
            int nicknamePickerListCount = prodNamesList.Count;

            for(int i=0; i < nicknamePickerListCount; i++)
            {
                NicknamepickBox.Items.Add(prodNamesList[i].ProductFullName);
            }

            nicknamePicker.Children.Add(NicknamepickBox);

            IsBusy = false;
        }
	}
}
