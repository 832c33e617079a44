/*
 * A mobile top-up page that opens carousel ad links, starts a top-up either for a number chosen
 * later or for the logged-in user's own number, and offers a call-or-find-branch fallback. Both
 * top-up handlers fetch balances on a worker thread behind a spinner, then either navigate to
 * MobileTopUpPhone or pass the error through a logout check, followed by a popup or toast. IsBusy
 * guards every handler against re-entry while one is running. Static fields on HelperClasses carry
 * the selected number and formatted error between pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using PanCardView.Controls;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTopUpPage : ContentPage
    {
        /// <summary>
        /// Taken from HelperClasses.loggedInUserDetails at construction; OnTopUpMyPhone reads its
        /// phone number, so it must be non-null by then.
        /// </summary>
        private RegistrationDet reg = null;

        public MobileTopUpPage()
        {
            this.reg = HelperClasses.loggedInUserDetails;

            InitializeComponent();

            Title = "Mobile Top Up";

            // Needs the CarouselAds view that InitializeComponent creates, so it must follow that
            // call.
            HelperClasses.loadDataforCarousel(CarouselAds);
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // The tapped image's ClassId holds the URL to open; the cast throws if the sender is
            // not an Image.
            Image img = (Image)sender;
            String url = img.ClassId;

            Device.OpenUri(new System.Uri(url));

            IsBusy = false;
        }

        async void OnTopUpAPhoneTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Clears any earlier selection, unlike OnTopUpMyPhone, which presets the user's own
            // number.
            HelperClasses.contactPhoneNoSelected = null;

            HelperClasses.ErrorResponse error = null;

            //Show progress icon
            DependencyService.Get<IProgressInterface>().Show("Loading");

            // The lambda captures error, so after the await it holds the failure details that the
            // else branch relies on. The spinner is hidden on both branches.
            if (await Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                await HelperClasses.SetCurrentPage(new MobileTopUpPhone(), false);
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // Result blocks until the check completes. A null or empty status ends handling
                // here, and only "not_specified" leads to a message.
                string statusVal = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                if (statusVal != null && statusVal.CompareTo("")!=0)
                {
                    if (statusVal.CompareTo("not_specified")==0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        // The formatted text is kept in a static field before the popup is built;
                        // if formatting yields null, the raw message is shown as a toast instead.
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            ErrMsgPopUp pop = new ErrMsgPopUp(this, "mobileTopUpPage");
                            await PopupNavigation.Instance.PushAsync(pop, true);
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                }
            }

            IsBusy = false;
        }

        public void ContactPage()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            string phone = "";
            // Run before AllLocations is read, since every check below depends on it.
            HelperClasses.GetAllLocationsResults();

            bool loc_found = false;
            List<HelperClasses.BranchLocation> new_list = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    new_list = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id makes the lowest-Id branch with a number win; for example,
                    // with Ids 3, 1 and 2 where branch 1 has a blank number, branch 2 is dialled.
                    new_list = new_list.OrderBy(i => i.Id).ToList();
                    for (int i = 0; i < new_list.Count; i++)
                    {
                        // Trim makes whitespace-only numbers count as missing.
                        if (new_list[i].phoneNumber.Trim().Length > 0)
                        {
                            phone = new_list[i].phoneNumber;
                            loc_found = true;
                            break;
                        }
                    }
                    if (loc_found)
                    {
                        Device.OpenUri(new System.Uri(string.Format("tel:{0}", phone)));
                        // Reset here because the early return skips the reset at the end.
                        IsBusy = false;
                        return;
                    }
                }
            }

            // Reached when there are no locations, the list is empty, or every number is blank.
            DisplayFindUsSection();
            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();  //To set it as not logged in

            Permission CurrentPermission = Permission.Location;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            // The permission is requested only if it is not already granted, and navigation
            // happens only once it is granted; otherwise the page stays as it is.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        async void OnTopUpMyPhone(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            HelperClasses.phoneBookReqLoc = 0;

            // Presets the user's own formatted number as the top-up target; this throws if reg or
            // its phone number is null.
            HelperClasses.contactPhoneNoSelected = HelperClasses.FormatPhoneNumber(reg.Phonenumber.ToString());

            HelperClasses.ErrorResponse error = null;

            //Show progress icon
            DependencyService.Get<IProgressInterface>().Show("Loading");

            // From here the flow matches OnTopUpAPhoneTapped.
            if (await Task.Run(() => HelperClasses.GetAllBalances(out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();
                await HelperClasses.SetCurrentPage(new MobileTopUpPhone(), false);
            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                string statusVal = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                if (statusVal != null && statusVal.CompareTo("") != 0)
                {
                    if (statusVal.CompareTo("not_specified") == 0)
                    {
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                        if (HelperClasses.formattedErrMsg != null)
                        {
                            ErrMsgPopUp pop = new ErrMsgPopUp(this, "mobileTopUpPage");
                            await PopupNavigation.Instance.PushAsync(pop, true);
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                }
            }

            // Cleared only after navigation or error display has finished.
            IsBusy = false;
        }
    }
}
