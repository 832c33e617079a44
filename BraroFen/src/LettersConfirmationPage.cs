/*
 * Shows a pending letter request in a popup for the user to confirm, then submits it. The
 * constructor fills the labels from the shared HelperClasses.letterItem. Confirm runs
 * SendLetterDetails on a background task. On success it clears the request form and asks whether
 * to send another letter. On failure it asks the logout-check helper and then shows either a
 * formatted error popup or a toast. IsBusy keeps repeated taps from running a handler twice, and
 * ContactPage dials the first branch phone number or falls back to the Find Us section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using XLabs.Forms;

using static BraroFen.HelperClasses;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LettersConfirmationPage: Rg.Plugins.Popup.Pages.PopupPage
	{
		// Init Local Vars
		LetterSubmission letterInfo = null;
		LoginResults loginResults = null;
        RequestLetters letterDetails = null;
        int loc = 0;
        double fee = 0;
        /// <summary>
        /// Passed unchanged to SendLetterDetails; it also drives the checkbox state in the
        /// constructor.
        /// </summary>
        int emailSent = 0;

        public LettersConfirmationPage (RequestLetters letterDetails, int emailSent)
		{
            InitializeComponent ();
            confirmCheckbox.IsChecked = true;
            // Init Vars
            loginResults = HelperClasses.loginResults;
            this.emailSent = emailSent;
            this.letterDetails = letterDetails;
            // The displayed and submitted letter comes from the shared letterItem, not from the
            // letterDetails argument, which is used only to clear the form after a successful
            // send.
            letterInfo = HelperClasses.letterItem;

            // Set Letter Details on Confirmation Screen
            compVal.Text = letterInfo.CompanyName?.Trim();
            nameVal.Text = letterInfo.Recipient?.Trim();
            // Unlike CompanyName and Recipient, these values are trimmed without a
            // null-conditional, so Address, LetterSpecifics and PickupLocation must be non-null
            // here.
            addressVal.Text = letterInfo.Address.Trim();
            letterVal.Text = letterInfo.LetterSpecifics.Description.Trim();
            branchVal.Text = letterInfo.PickupLocation.Name.Trim();
            // Always formats as US currency whatever the device culture, e.g. a fee of 12.5 shows
            // as "$12.50".
            feeVal.Text = letterInfo.LetterSpecifics.Fee.ToString("C", new CultureInfo("en-US"));
            // Only the value 1 checks the box; any other value, e.g. 0 or 2, clears it.
            if (emailSent == 1)
                confirmCheckbox.IsChecked = true;
            else
                confirmCheckbox.IsChecked = false;
        }

        // ------------------------------------------------------ Call Us --------------------------------------------
        public void ContactPage()
        {
            // Don't open page again if busy
            if (IsBusy) return;

            // Show loading
            IsBusy = true;
            string phoneNumber = "";

            // Loads AllLocations, which the checks below read.
            HelperClasses.GetAllLocationsResults();
            bool found = false;

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    List<HelperClasses.BranchLocation> branches = HelperClasses.AllLocations.BranchLocations;

                    // Sorting by Id makes the lowest-Id branch with a number win, e.g. Ids 1
                    // (blank) and 3 (has phone): 1 is skipped and 3 is dialed.
                    branches = branches.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < branches.Count; i++)
                    {
                        // Whitespace-only numbers count as missing, but the untrimmed number is
                        // what gets dialed.
                        if (branches[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = branches[i].phoneNumber;
                            found = true;

                            break;
                        }
                    }

                    if (found)
                    {
                        Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumber)));
                        IsBusy = false;
                        return;
                    }
                }
            }

            // Reached when locations are null or empty, or no branch has a number.
            // DisplayFindUsSection is async void, so IsBusy is reset before its awaits complete.
            DisplayFindUsSection();
            IsBusy = false;
        }

        // ----------------------------------- Navigate To Find Us Section -------------------------------------
        public async void DisplayFindUsSection()
        {
            // Let others know we are not logged in
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            // Check permissions
            Permission CurrentPermission = Permission.Location;
            PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            if (status != PermissionStatus.Granted)
            {
                // Asks for permission only when it is not already granted; if it is still not
                // granted, nothing navigates.
                status = await CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        // ------------------------------------------- Cancel Clicked -------------------------------------
        private void CancelBtnClicked(object sender, EventArgs e)
        {
            // Do not allow clicks to queue up
            if (IsBusy)
                return;

            IsBusy = true;

            // The pop is not awaited, so IsBusy is cleared right after the pop starts.
            Navigation.PopPopupAsync(true);

            IsBusy = false;
        }

        // --------------------------------------------- Confirm Clicked ---------------------------------------------
        private async void ConfirmBtnClicked(object sender, EventArgs e)
        {
            // Connectivity is checked before the busy flag is set, so offline taps return without
            // leaving the page busy.
            if (!CheckConnectivity(this))
                return;

            // Do not allow clicks to queue up
            if (IsBusy)
                return;

            IsBusy = true;

            // Filled through the out parameter of SendLetterDetails; the failure branch reads
            // results.Message.
            ErrorResponse results = null;

            // Show loading Symbol
            DependencyService.Get<IProgressInterface>().Show("Loading");

            // Try to submit the letter
            if (await Task.Run(() => SendLetterDetails(letterInfo, emailSent, out results)))
            {
                // Hide activity symbol
                DependencyService.Get<IProgressInterface>().Hide();

                // Clear saved letter info
                letterDetails.ClearLetReqFormDets();

                // The server's default message is shown first only when the company serial equals
                // this literal.
                if (HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
                {
                    if (HelperClasses.DefaultResponseMessage != null)
                    {
                        // Let user know the letter sending was Successful
                        await DisplayAlert("Letter Request", HelperClasses.DefaultResponseMessage, "OK");
                    }
                }

                // DisplayAlert returns true for the accept button, which is labelled "NO", so a
                // true answer means the user does not want another letter and is sent Home.
                bool answer = await DisplayAlert("Letter Request", "Letter request sent succesfully!\r\n" +
                                            "Would you like send another letter?", "NO", "YES");
                if (answer)
                {
                    IsBusy = false;

                    // IsBusy is cleared before going Home, and this popup is closed only after the
                    // Home page is set.
                    await HelperClasses.GoToHome(new HomePage());
                    await Navigation.PopPopupAsync(true);
                    return;
                }
                else
                {
                    // On "YES" the popup closes here, and the cleanup at the end pops again if any
                    // popup is still stacked.
                    if (PopupNavigation.Instance.PopupStack.Any())
                        await Navigation.PopPopupAsync(true);
                }
            }
            else
            {
                // Hide activity symbol
                DependencyService.Get<IProgressInterface>().Hide();

                // Check if the error message was due to session log outs and logout user accordingly
                string response = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, results.Message, false).Result;

                // A null or empty response ends handling here; only "not_specified" leads to error
                // formatting, and any other value falls through to cleanup.
                if (response != null && response.CompareTo("") != 0)
                {
                    if (response.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        // The formatted message is kept in the shared field before ErrMsgPopUp is
                        // pushed.
                        HelperClasses.formattedErrMsg = CErrFormatter(results);

                        if (HelperClasses.formattedErrMsg != null)
                        {
                            // This popup is closed before the error popup opens; the error popup
                            // receives this page and the "LetterConfirmationPg" tag.
                            await Navigation.PopPopupAsync(true);

                            ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "LetterConfirmationPg");
                            await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);

                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            // If formatting gives null, the raw server message is shown as a toast
                            // and the flow falls through to cleanup.
                            DependencyService.Get<IToast>().Show(results.Message);
                        }
                    }
                }
            }

            // Shared exit for the "YES" answer and for failures that did not open the error popup.
            IsBusy = false;

            // Remove Loading popup
            if (PopupNavigation.Instance.PopupStack.Any())
                await Navigation.PopPopupAsync(true);
        }
    }
}
