using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    /// <summary>Adds a bill payee: a company from the login results and the member's account number with it.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagePayeePage : ContentPage
    {
        public ManagePayeePage()
        {
            InitializeComponent();
            // The company list the picker popup shows.
            HelperClasses.companyListSorted = HelperClasses.loginResults.BillCompanies.OrderBy(company => company.CompanyName).ToList();
        }

        /// <summary>Called by the picker popup once the chosen company is in billPayeesItem.</summary>
        public void SetCompanyName()
        {
            if (HelperClasses.billPayeesItem != null)
                companyBtn.Text = HelperClasses.billPayeesItem.CompanyName;
        }

        public void UnFocusFormDets()
        {
            acctVal.Unfocus();
        }

        public void ContactPage()
        {
            new HelperClasses().DisplayFindUsSection();
        }

        private async void CompanyBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            await PopupNavigation.Instance.PushAsync(new BillPayeesPopUpList(this));
            IsBusy = false;
        }

        private async void SaveBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            var company = HelperClasses.billPayeesItem;
            string accountNo = acctVal.Text?.Trim();
            companyErrMsg.IsVisible = company == null;
            acctErrMsg.IsVisible = string.IsNullOrEmpty(accountNo) || accountNo.Length > 20;

            if (!companyErrMsg.IsVisible && !acctErrMsg.IsVisible)
            {
                var payee = new MyBillPayees
                {
                    MemberAcNo = HelperClasses.loggedInUserDetails.Memberid,
                    CompanyID = company.CompanyId,
                    CompanyName = company.CompanyName,
                    ButtonTitle = company.ButtonTitle,
                    AcNoAtCU = accountNo
                };

                if (App.BillPaymentDatabase.SavePayeeDetails(payee) == 1)
                {
                    await DisplayAlert(Title, "Payee successfully added!", "OK");
                    // The refreshed payee list replaces this page and the list it came from.
                    await HelperClasses.BillPaymentPgUpdate(new BillPaymentPage(), 2);
                }
                else
                {
                    await DisplayAlert(Title, "Error occurred adding payee.", "OK");
                }
            }

            IsBusy = false;
        }
    }
}
