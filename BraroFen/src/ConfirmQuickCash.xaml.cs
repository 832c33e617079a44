/*
 * Shows a confirmation popup for a quick cash top-up and submits it when confirmed. The
 * constructor fills the labels from the shared HelperClasses.loanRequestSubItem, which must
 * already be set, and the same item is sent on confirm. IsBusy works as a shared guard so repeated
 * taps on any button are ignored while one action runs. On success the caller's form is cleared.
 * On failure the error is routed through a logout check, then an error popup or a toast. A contact
 * path dials the first branch phone found or opens the find-us screen.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Linq;
using Plugin.Connectivity;
using System.Globalization;


namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmQuickCash : Rg.Plugins.Popup.Pages.PopupPage
    {
        QuickCashTopUp quickCashTopUp = new QuickCashTopUp();

        public ConfirmQuickCash(QuickCashTopUp quickCashTopUp)
        {
            // The passed-in form replaces the field's initial instance, so ClearForm after a
            // successful request acts on the caller's page.
            this.quickCashTopUp = quickCashTopUp;
            InitializeComponent();
            fromAccountVal.Text = HelperClasses.FormatName(HelperClasses.loanRequestSubItem.SourceDescription);
            amtVal.Text = HelperClasses.loanRequestSubItem.Amount.ToString("C", new CultureInfo("en-US"));
            fees.Text = HelperClasses.loanRequestSubItem.Fee.ToString("C", new CultureInfo("en-US"));
            // Values are formatted as US currency; for example, Amount 100 and Fee 5 show a total
            // of $105.00.
            totalCharges.Text = (HelperClasses.loanRequestSubItem.Fee + HelperClasses.loanRequestSubItem.Amount).ToString("C", new CultureInfo("en-US"));
        }

        async void CancelBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
            { 
                return;
            }

            IsBusy = true;
            await Navigation.PopPopupAsync(true);
            IsBusy = false;
        }
        public void ContactPage()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            String phoneNumber = "";
            // Only branch data already present in HelperClasses.AllLocations is used below; a null
            // or empty list falls through to the find-us screen.
            HelperClasses.GetAllLocationsResults();
            bool phonePresent = false;
            List<HelperClasses.BranchLocation> BranchLocations = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    BranchLocations = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id makes the dialed number the one from the lowest-Id branch
                    // whose phone is not blank after trimming.
                    BranchLocations = BranchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int i = 0; i < BranchLocations.Count; i++)
                    {
                        if (BranchLocations[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = BranchLocations[i].phoneNumber;
                            phonePresent = true;
                            break;
                        }
                    }
                    if (phonePresent)
                    {
                        Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumber)));
                        IsBusy = false;
                        return;
                    }
                }
            }
            DisplayFindUsSection();
            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();
            Permission CurrentPermission = Permission.Phone;

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            // The permission is requested only when not already granted, and the find-us page
            // opens only if the final status is Granted; otherwise nothing is shown.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }
            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        async void ConfirmBtnClicked(object sender, EventArgs e)
        {
            // The connectivity check runs before the busy guard, so an offline tap returns without
            // setting IsBusy.
            if (!HelperClasses.CheckConnectivity(this))
            {
                return;
            }

            if (IsBusy)
            { 
                return;
            }
            IsBusy = true;

            HelperClasses.ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");
            // The request runs on a worker thread; the out parameter carries the error back when
            // it returns false.
            if (await Task.Run(() => HelperClasses.SendLoanRequest(HelperClasses.loanRequestSubItem, 1, out error)))
            {
                 DependencyService.Get<IProgressInterface>().Hide();
                 quickCashTopUp.ClearForm();

                // This extra server message is shown only when the company serial equals this
                // exact value and a default response message exists.
                if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
                {
                    if (HelperClasses.DefaultResponseMessage != null)
                    {
                        await DisplayAlert("Quick Cash Top Up", HelperClasses.DefaultResponseMessage, "OK");
                    }
                }
                // Accept is labelled NO and cancel YES, so answer is true when the user taps NO
                // and goes home; tapping YES falls through and just closes the popup.
                bool answer = await DisplayAlert("Quick Cash Top Up", "Quick Cash Top Up was successful!\r\nWould you like to perform another transaction?", "NO", "YES");
                if (answer)
                {
                    await HelperClasses.GoToHome(new HomePage());
                }
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                // Blocks on the check's Result; only the not_specified action leads to formatted
                // error handling, and any other non-empty action just closes the popup.
                string action = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                if (action != null && !action.Equals(""))
                {
                    if (action.Equals("not_specified"))
                    {
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            // This popup is closed before the error popup is pushed, and the early
                            // return skips the second pop at the end.
                            await Navigation.PopPopupAsync(true);
                            ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "ConfirmQuickCash");
                            await PopupNavigation.Instance.PushAsync(errMsgPopUp);

                            IsBusy = false;
                            return;

                        }
                        else
                        {
                            DependencyService.Get<IToast>().Show(error.Message);
                        }
                    }
                }
            }

            IsBusy = false;
            await Navigation.PopPopupAsync(true);
        }
    }
}
