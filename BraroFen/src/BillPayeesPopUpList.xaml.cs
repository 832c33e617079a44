/*
 * Shows a popup list of bill payees taken from the shared HelperClasses.companyListSorted, with a
 * search bar that filters them by title. A payee without a button title is shown under its company
 * name. Tapping a payee stores it in HelperClasses.billPayeesItem, closes the popup and then calls
 * SetCompanyName on the ManagePayeePage passed in, so that page must be supplied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillPayeesPopUpList : PopupPage
    {
        List<HelperClasses.BillPayees> companyList = new List<HelperClasses.BillPayees>();
        ObservableCollection<HelperClasses.BillPayees> companyListCollection = new ObservableCollection<HelperClasses.BillPayees>();
        ManagePayeePage managePayeePage = null;

        public BillPayeesPopUpList(ManagePayeePage managePayeePage)
        {
            // This shares the list rather than copying it, so filling in blank titles below also
            // changes the shared payee objects.
            companyList = HelperClasses.companyListSorted;
            this.managePayeePage = managePayeePage;
            InitializeComponent();
            for (int i = 0; i < companyList.Count; i++)
            {
                if (companyList[i].ButtonTitle.Length == 0)
                    companyList[i].ButtonTitle = companyList[i].CompanyName;

                companyListCollection.Add(companyList[i]);
            }

            // The binding is sorted by ButtonTitle, so that field must be filled in for every item
            // first.
            listView.ItemsSource = companyListCollection.OrderBy(BillPayees => BillPayees.ButtonTitle);

            if (companyList.Count == 0)
                DependencyService.Get<IToast>().Show("No company details to display!");
        }

        void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            listView.BeginRefresh();

            // A null new text is treated as empty, which restores the full sorted list.
            var lowerKeyword = (e.NewTextValue ?? string.Empty).ToLower();
            if (string.IsNullOrWhiteSpace(lowerKeyword))
                listView.ItemsSource = companyList.OrderBy(BillPayees => BillPayees.ButtonTitle);
            else
                listView.ItemsSource = companyList.Where(i => i.ButtonTitle.ToLower().Contains(lowerKeyword));

            listView.EndRefresh();
        }

        void BillPayeeOnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy)
                return;

            // IsBusy blocks a second tap while this handler runs.
            IsBusy = true;
            HelperClasses.billPayeesItem = null;
            HelperClasses.billPayeesItem = e.Item as HelperClasses.BillPayees;
            base.Navigation.PopPopupAsync(true);
            managePayeePage.SetCompanyName();
            IsBusy = false;
        }

        void CloseBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            base.Navigation.PopPopupAsync(true);
            IsBusy = false;
        }
    }
}
