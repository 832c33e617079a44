/*
 * Shows a popup that asks whether to delete the bill payee chosen elsewhere, which it reads from
 * HelperClasses.billPayeesItem when the page is built. No closes the popup. Yes searches the
 * stored payees for one that belongs to the logged-in member and matches the chosen company. It
 * deletes the first such row, reports success, refreshes the bill payment page and closes the
 * popup. If nothing is deleted, it shows an error alert. IsBusy keeps each handler from running
 * twice at once.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
namespace BraroFen
{
    public partial class DeletePayeeConfirmationPage : PopupPage
    {


        /// <summary>
        /// The payee is captured once when the page is built, and both the prompt and the delete
        /// match use this copy.
        /// </summary>
        HelperClasses.BillPayees billPayeeItem = null;

        public DeletePayeeConfirmationPage()
        {
            billPayeeItem = HelperClasses.billPayeesItem;
            InitializeComponent();
            string payeeName = "";
            // ButtonTitle is the prompt name when it is non-empty, otherwise CompanyName is used.
            // For example, an empty ButtonTitle and a CompanyName of "Hydro" give "Do you want to
            // delete Hydro ?".
            if (billPayeeItem.ButtonTitle.Length == 0)
                payeeName = billPayeeItem.CompanyName;
            else
                payeeName = HelperClasses.billPayeesItem.ButtonTitle;

            billPayeePrompt.Text = "Do you want to delete " + payeeName + " ?";
            
          
        }


        async void NoBtnClicked(object sender, EventArgs e)
        {
            // prevent user from double clicking action through the Dispatcher to the UI.
            // make sure set IsBusy back to false after action complete.
            if (IsBusy)
                return;
            IsBusy = true;
            
            await Navigation.PopPopupAsync();

            IsBusy = false;

        }


        public async void YesBtnClicked(object sender, EventArgs e)
        {
            // prevent user from double clicking action through the Dispatcher to the UI.
            // make sure set IsBusy back to false after action complete.
            if (IsBusy)
                return;
            IsBusy = true;
            // All stored payees for every member are loaded, so the loop below must filter by
            // member before matching the company.
            List<MyBillPayees> myBillPayees = App.BillPaymentDatabase.GetAllItemsAsync().Result;
        int     found = 0;
            for (int x = 0; x < myBillPayees.Count; x++)
            {
                // Memberid is turned into a string because MemberAcNo is stored as text.
                if (myBillPayees[x].MemberAcNo == HelperClasses.loggedInUserDetails.Memberid.ToString())
                {
                    if (myBillPayees[x].CompanyID == billPayeeItem.CompanyId )
                    {
                        MyBillPayees temp = myBillPayees[x];
                        int results = App.BillPaymentDatabase.DeletePayeeItemAsync(temp).Result;
                        // A delete count other than 1 leaves found at 0, so the loop stops and the
                        // error alert below is shown.
                        if(results != 1)
                        {
                            break;
                        }
                        await DisplayAlert("Bill Payment", "Payee successfully deleted!", "OK");
                        await HelperClasses.BillPaymentPgUpdate(new BillPaymentPage(), 1);
                        // found only goes up after a delete succeeds, and the break means at most
                        // one matching row is removed.
                        found++;
                        await Navigation.PopPopupAsync();
                        break;
                    }
                }
            }
            // This branch also runs when no row matches both the member and the company.
            if (found == 0)
            {
                await DisplayAlert("Bill Payment", "Error occurred deleting payee.", "OK");

            }
            // reset after awaits
            IsBusy = false;
        }
    }
}
