/*
 * A confirmation popup asks whether to request a moratorium on the loan held in
 * HelperClasses.loanRequestSubItem. Yes sends that item on a background thread with request type 1
 * and reports success. On failure, a mobile-access check decides between a formatted error popup
 * and a toast, and No just closes the popup. ContactPage dials the first branch that has a phone
 * number, or opens the Find Us section once location permission is granted. IsBusy guards the
 * handlers and ContactPage against re-entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraroFen.Views;
using Plugin.DeviceInfo;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmMorReq : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Page section

        private TransactionHistoryPage transactionHistoryPage = null;

        /// <summary>
        /// HelperClasses.loanRequestSubItem must be set before this popup is built, because its
        /// SourceDescription forms the prompt text.
        /// </summary>
        public ConfirmMorReq()
        {
            InitializeComponent();
            //Text of morPrompt
            morPrompt.Text = "Are you sure you want to request a moratorium on " + HelperClasses.FormatName(HelperClasses.loanRequestSubItem.SourceDescription) + "?";
            //text size of loan request
            morPrompt.FontSize = morPrompt.FontSize - 2;
        }
        #endregion

        #region Methods section
        public void ContactPage()
        {
            // A second tap while a call or lookup is running is ignored until IsBusy is cleared.
            if (IsBusy)
                return;
            IsBusy = true;

            string phoneNumber = "";

            // Get all available locations
            HelperClasses.GetAllLocationsResults();

            bool phoneNumFound = false;

            List<HelperClasses.BranchLocation> branchLocations = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    // Extract the branch locations and order by id
                    branchLocations = HelperClasses.AllLocations.BranchLocations;
                    // Ordering by Id means the lowest-Id branch with a number wins; for Ids 3, 1,
                    // 2 where branch 1 is blank, branch 2 is dialed.
                    branchLocations = branchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    // Extract the first valid number from the list
                    for (int ctr = 0; ctr < branchLocations.Count; ctr++)
                    {
                        // Trim makes numbers that are only whitespace count as missing.
                        if (branchLocations[ctr].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = branchLocations[ctr].phoneNumber;
                            phoneNumFound = true;
                            break;
                        }
                    }

                    // If there's an available number, call it; else show the find us tab
                    if (phoneNumFound)
                    {
                        Device.OpenUri(new Uri(string.Format("tel:{0}", phoneNumber)));
                        IsBusy = false;
                        return;
                    }
                }
            }

            // Reached when AllLocations is null, has no branches, or no branch has a non-blank
            // number.
            DisplayFindUsSection();
            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;

            // The user is asked only when permission is not already granted; if it is still not
            // granted afterwards, nothing opens.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }
        #endregion
        #region Event handlers section

        async void YesBtnClicked(object sender, EventArgs e)
        {
            if (!HelperClasses.CheckConnectivity(this))
                return;

            if (IsBusy)
                return;
            IsBusy = true;

            HelperClasses.ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");
            // SendLoanRequest is synchronous and reports failure through its out parameter, so
            // Task.Run keeps the UI thread free while the progress dialog shows.
            var resp = await Task.Run(() => HelperClasses.SendLoanRequest(HelperClasses.loanRequestSubItem, 1, out error));
            if (resp)
            {
                DependencyService.Get<IProgressInterface>().Hide();
                await DisplayAlert("Moratorium Request", "Moratorium Request was successful!", "OK");
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                //Get Mobile Access Status
                var MobAccessCode = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false);
                // Result blocks here until LogoutUserCheck finishes.
                var MobAccessStatus = MobAccessCode.Result;

                // A null or empty status shows nothing and falls through to closing the popup.
                if (MobAccessStatus != null && MobAccessStatus.CompareTo("") != 0)
                {
                    if (MobAccessStatus.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            // This popup is closed before the error popup is pushed. The early
                            // return skips the closing pop at the end, which would otherwise run a
                            // second time.
                            await this.Navigation.PopPopupAsync();
                            ErrMsgPopUp ErrorPage = new ErrMsgPopUp(this, "ConfirmMorReq");
                            await PopupNavigation.Instance.PushAsync(ErrorPage);
                            IsBusy = false;
                            return;
                        }
                    }
                    else
                        DependencyService.Get<IToast>().Show(error.Message);
                }
            }
            // Reached after success, after a toast, or when no formatted error message was
            // produced; the popup then closes.
            IsBusy = false;
            await this.Navigation.PopPopupAsync();
        }


        /// <summary>
        /// Declining only closes the popup, with IsBusy stopping a double close.
        /// </summary>
        private async void NoBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await Navigation.PopPopupAsync();
            IsBusy = false;
        }

        #endregion
    }
}
