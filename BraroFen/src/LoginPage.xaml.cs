/*
 * Runs the login screen. The constructor sizes the logo and sets the username placeholder for the
 * current company serial, then fills in any username saved by the remember-me option. A login
 * press checks and normalises the input. An email address logs in directly; any other ID is first
 * looked up in the local registration store, and then either logs in or opens the AddGIARegDet
 * popup to collect registration details. DefaultLogin and SendGIARegDetails send their requests on
 * a background task, then open the SMS popup or the main navigation page, or route the server's
 * error message to a toast, alert, re-registration or error popup. The static username,
 * user_passwrd and store_username carry the entered values between these steps and into
 * RememberMeCheck.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System.Net.Http;
using System.Net.Mail;
using BraroFen.Views;

namespace BraroFen
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Static and set by LoginBtnClicked. DefaultLogin, RememberMeCheck and the error paths
        /// read it after the entry fields have been cleared, so it holds the trimmed and possibly
        /// zero-padded value rather than what was typed.
        /// </summary>
        public static string username { get; set; }
        public static string user_passwrd = "";
        /// <summary>
        /// When true, RememberMeCheck saves username as the single remember-me record; when false,
        /// it deletes any saved record. LoginBtnClicked copies it from the checkbox, but the
        /// registration paths force it to true.
        /// </summary>
        public static bool store_username = false;

        /// <summary>
        /// Set by the MailAddress parse in LoginBtnClicked. DefaultLogin reads it on "Account not
        /// Registered" to choose between the registration page and the registration popup.
        /// </summary>
        private bool is_email = false;

        /// <summary>
        /// Passed to ErrorMsgFormatter; it becomes true only when a local registration matched the
        /// entered ID.
        /// </summary>
        private bool already_registered = false;

        public LoginPage()
        {
            InitializeComponent();

            creditUnionLogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;

            // All the narrow-screen choices below compare this width against 350.
            var current_width = Application.Current.MainPage.Width;

            // CompareTo returning 0 means an exact serial match; any serial not listed keeps the
            // logo size set in XAML.
            if (HelperClasses.companyDetails.serial.CompareTo("101-610-lnx") == 0)
            {
                creditUnionLogo.HeightRequest = 150;
                creditUnionLogo.WidthRequest = 350;
            }
            if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
            {
                creditUnionLogo.HeightRequest = 150;
                creditUnionLogo.WidthRequest = 350;

                if(current_width<= 350)
                {
                    // On narrow screens the first grid row switches to Auto so it shrinks to fit
                    // the smaller 300x100 logo.
                    GridLayout.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);
                    creditUnionLogo.HeightRequest = 100;
                    creditUnionLogo.WidthRequest = 300;
                }
                
            }
            if (HelperClasses.companyDetails.serial.CompareTo("023-620-ucp") == 0)
            {
                if(current_width <= 350)
                {
                    creditUnionLogo.HeightRequest = 50;
                    creditUnionLogo.WidthRequest = 50;
                }
                else
                {
                    creditUnionLogo.HeightRequest = 200;
                }
                
            }

            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundColor);
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundTxtColor);

            if(HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0)
            {
                Username.Placeholder = "Account No.";
            }
            else
            {
                Username.Placeholder = "Email or Username";
            }

            // The saved remember-me record is read synchronously through Result. A non-null record
            // means the user asked to be remembered, so the checkbox is ticked to match the
            // pre-filled username.
            var userDets = App.UserAddDetDatabase.GetUserAddDetailsAsync().Result;
            if (userDets != null)
            {
                Username.Text = userDets.Username;
                remMeCheckBox.IsChecked = true;
            }
            else
                remMeCheckBox.IsChecked = false;


            // When termsAndConditionsPg equals 3, the popup is pushed with the
            // reregForTermsAndCond flag. The value is then reset to 0 so the same check in
            // OnAppearing does not push a second popup unless something sets it to 3 again.
            if(HelperClasses.termsAndConditionsPg == 3)
            {
                var addGIARegDetPopUP = new AddGIARegDet(this, HelperClasses.reregForTermsAndCond);
                PopupNavigation.Instance.PushAsync(addGIARegDetPopUP);   

                HelperClasses.termsAndConditionsPg = 0;                
            }
        }

        protected override void OnAppearing()
        {
            // Unlike the constructor, this check does not reset termsAndConditionsPg, so each
            // appearance while it stays 3 pushes another popup.
            if (HelperClasses.termsAndConditionsPg == 3)
            {
                var addGIARegDetPopUP = new AddGIARegDet(this, HelperClasses.reregForTermsAndCond);
                PopupNavigation.Instance.PushAsync(addGIARegDetPopUP);
            }


            base.OnAppearing();
        }

        //this means its a GIA Username with a Password entered
        public async void LoginBtnClicked(object sender, EventArgs e)
        {
            // Clearing RegItem stops a registration from an earlier attempt being reused;
            // DefaultLogin tests it for null on the email path.
            HelperClasses.RegItem = null;

            if (HelperClasses.CheckConnectivity(this) == false)
                return;

            // The guard ignores repeated taps while a login is running. Every path after IsBusy is
            // set reaches the reset at the end of the method.
            if (IsBusy)
                return;

            IsBusy = true;

            store_username = false;

            int err_count = 0;

            // Null or empty text becomes string.Empty so the Trim calls below always have a string
            // to work on.
            if (Username.Text == null || Username.Text == "")
                username = string.Empty;
            else
                username = Username.Text;

            if (user_pwd.Text == null || user_pwd.Text == "")
                user_passwrd = string.Empty;
            else
                user_passwrd = user_pwd.Text;


            username = username.Trim();
            user_passwrd = user_passwrd.Trim();

            // After trimming, whitespace-only input counts as empty. Each empty field shows its
            // own error and adds to err_count, so both messages can show at once.
            if (username == null || username == "")
            {
                err_count++;

                usernameErrorMsg.IsVisible = true;
            }
            else
                usernameErrorMsg.IsVisible = false;

            if (user_passwrd == null || user_passwrd == "")
            {
                err_count++;

                pwdErrorMsg.IsVisible = true;
            }
            else
                pwdErrorMsg.IsVisible = false;

            if (err_count == 0)
            {
                if (remMeCheckBox.IsChecked == true)
                    store_username = true;
                else
                    store_username = false;

                username = username.Trim();

                try
                {
                    MailAddress addr = new MailAddress(username);

                    is_email = true;
                }
                catch (Exception Ex)
                {
                    is_email = false;
                }

                if (is_email == false)
                {
                    // Non-email IDs are left-padded with zeros to a width that depends on the
                    // serial: 6 for these three serials, 8 for the next one, and 7 otherwise. For
                    // example, "1234" becomes "001234", "00001234" or "0001234"; IDs already long
                    // enough stay as they are.
                    if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0 || HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0 || HelperClasses.companyDetails.serial.CompareTo("023-620-ucp") == 0)
                    {
                        if (username.Length < 6)
                        {
                            username = username.PadLeft(6, '0');
                        }
                    }
                    else if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
                    {
                        if (username.Length < 8)
                        {
                            username = username.PadLeft(8, '0');
                        }
                    }
                    else
                    {
                        if (username.Length < 7)
                        {
                            username = username.PadLeft(7, '0');
                        }
                    }



                    // The padded ID is looked up in the local registration store, which decides
                    // whether this device already holds a registration for it.
                    var reg = App.Database.GetMemGIARegDetailsAsync(username).Result;

                    user_passwrd = user_passwrd.Trim();

                    string user_encrpted_password = AesCrypt.Encrypt(user_passwrd);

                    //have to check for GIA Username annd Password with App not being paired
                    if (reg == null)
                    {
                        IsBusy = false;

                        // With no local registration, RegItem is seeded with the entered
                        // credentials and store_username is forced true, so the username is
                        // remembered once registration completes through SendGIARegDetails.
                        already_registered = false;
                        HelperClasses.RegItem = new RegistrationDet() { GIAUsername = username, GIAPassword = user_passwrd };
                        store_username = true;

                        //Show pop up screen of the other required personal details!
                        var addGIARegDetPopUP = new AddGIARegDet(this, false);
                        await PopupNavigation.Instance.PushAsync(addGIARegDetPopUP);
                    }
                    else if (reg.GIAUsername.CompareTo(username) == 0)
                    {
                        // A stored registration whose GIAUsername matches exactly becomes RegItem,
                        // and login proceeds with is_gia_details true. If reg exists but does not
                        // match, neither branch runs and the method only clears IsBusy.
                        IsBusy = false;
                        already_registered = true;
                        HelperClasses.RegItem = reg;

                        DefaultLogin(true);
                    }

                }
                else
                {
                    IsBusy = false;

                    // Email logins skip the padding and the local lookup, and log in with
                    // is_gia_details false.
                    DefaultLogin(false);
                }
            }
            // This also covers the validation-failure path. DefaultLogin is not awaited, so this
            // line runs once DefaultLogin reaches its first await.
            IsBusy = false;
        }

        /// <summary>
        /// Sends the static username and user_passwrd through SendLoginDetails on a thread-pool
        /// task while the progress indicator shows. Hiding the indicator and clearing IsBusy happen
        /// on both outcomes before any navigation.
        /// </summary>
        public async void DefaultLogin(bool is_gia_details)
        {
            HelperClasses.ErrorResponse results = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");

            // The lambda fills results through the out argument; the failure branch reads
            // results.Message after the await.
            if (await Task.Run(() => HelperClasses.SendLoginDetails(username, user_passwrd, is_gia_details, out results)))
            {

                DependencyService.Get<IProgressInterface>().Hide();
                IsBusy = false;
                //Go to the back-up SMS Authentication
                if (HelperClasses.companyDetails.serial.CompareTo("133-670-win") == 0 && HelperClasses.google_test == false)
                {
                    // For this serial, unless google_test is set, login finishes only after the
                    // SMS popup, which receives this page. SMSAllowLogin repeats the steps in the
                    // else branch.
                    var smsAuthenticationPopUp = new SMSAuthenticationPopUpPage(this);
                    await PopupNavigation.Instance.PushAsync(smsAuthenticationPopUp);
                }
                else
                {
                    // The fields are cleared first. RememberMeCheck then writes username back into
                    // Username.Text when store_username is set.
                    Username.Text = null;
                    user_pwd.Text = null;

                    pwdErrorMsg.IsVisible = false;

                    RememberMeCheck();

                    // The main page is pushed modally without animation. The session timeout is
                    // set before tracking starts so that tracking uses it.
                    await Navigation.PushModalAsync(new MainNavPage(), false);

                    DependencyService.Get<MySessionManager>().setSessionTimeOut(HelperClasses.sessionTimeOut);
                    await DependencyService.Get<MySessionManager>().StartTrackSessionAsync();
                }


            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();
                IsBusy = false;

                // LogoutUserCheck receives the server message. Only a result of "not_specified"
                // leads to the local handling below; any other result leaves the response to that
                // helper.
                string check_mob_stat = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, results.Message).Result.ToString();

                if (check_mob_stat.CompareTo("not_specified") == 0)
                {
                    //Check account no. if its its Deleted/Closed
                    if (results.Message.CompareTo("Invalid GIA userid or Password") == 0)
                    {
                        DependencyService.Get<IToast>().Show("Invalid GIA User ID/Password combination.");
                    }
                    else if (results.Message.CompareTo("Account not Registered") == 0)
                    {
                        // For an email login, RegItem is still null from LoginBtnClicked, so the
                        // record to delete is looked up by username.
                        if (is_email)
                        {
                            RegistrationDet reg = new RegistrationDet();

                            if (HelperClasses.RegItem == null)
                            {
                                reg = App.Database.GetMemRegDetailsAsync(username).Result;
                            }
                            else
                                reg = HelperClasses.RegItem;

                            int del_res = App.Database.DeleteItemAsync(reg).Result;

                            await DisplayAlert("Login", "Your account details are no longer registered. Please re-register your account to continue using our services.", "OK");

                            RegistrationPage newpage = new RegistrationPage();
                            NavigationPage.SetHasNavigationBar(newpage, false);

                            Page page = null;

                            // The registration page is pushed unless the top modal page is already
                            // titled "Registration Page", which avoids stacking a duplicate.
                            var total_pages = Navigation.ModalStack.Count;
                            if (total_pages > 0)
                            {
                                page = Navigation.ModalStack[total_pages - 1];

                                if (page.Title != null && page.Title != "" && page.Title.CompareTo("Registration Page") == 0)
                                {

                                }
                                else
                                {
                                    await Navigation.PushModalAsync(newpage, false);
                                }
                            }
                            else
                            {
                                await Navigation.PushModalAsync(newpage, false);
                            }
                        }
                        else
                        {
                            // For a non-email ID, the stale record is deleted and RegItem is
                            // reseeded with the credentials. reregForTermsAndCond is set to true,
                            // which is the flag the constructor and OnAppearing pass to
                            // AddGIARegDet.
                            var del_resp = App.Database.DeleteItemAsync(HelperClasses.RegItem).Result;

                            HelperClasses.RegItem = new RegistrationDet() { GIAUsername = username, GIAPassword = user_passwrd };
                            //Show pop up screen of the other required personal details!
                            store_username = true;
                            HelperClasses.reregForTermsAndCond = true;

                            var addGIARegDetPopUP = new AddGIARegDet(this, true);
                            await PopupNavigation.Instance.PushAsync(addGIARegDetPopUP);
                        }
                    }
                    else
                    {
                        HelperClasses.formattedErrMsg = null;
                        // The formatter receives the login kind and already_registered. A null
                        // result means there is no formatted text, so the raw server message is
                        // shown as a toast instead.
                        HelperClasses.formattedErrMsg = HelperClasses.ErrorMsgFormatter(results, is_gia_details, already_registered);

                        if (HelperClasses.formattedErrMsg != null)
                        {
                            var customPopUp = new ErrMsgPopUp(this);

                            await PopupNavigation.Instance.PushAsync(customPopUp);
                        }
                        else
                            DependencyService.Get<IToast>().Show(results.Message);
                    }
                }

            }
        }

        /// <summary>
        /// Checks the storage permission first and requests it through CheckPermissions only when
        /// it is not granted. Returns the resulting status, which may still be denied.
        /// </summary>
        private async Task<PermissionStatus> DataStoragePermission()
        {
            var permission = Plugin.Permissions.Abstractions.Permission.Storage;

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(permission);
            }

            return status;
        }

        /// <summary>
        /// Clears the form and restores the remember-me state in the same way the constructor does,
        /// reading the saved record again.
        /// </summary>
        public void ResetLoginOptions()
        {
            Username.Text = null;
            user_pwd.Text = null;

            pwdErrorMsg.IsVisible = false;

            //set the remember me option
            var details = App.UserAddDetDatabase.GetUserAddDetailsAsync().Result;

            if (details != null)
            {
                Username.Text = details.Username;
                remMeCheckBox.IsChecked = true;
            }
            else
                remMeCheckBox.IsChecked = false;
        }


        /// <summary>
        /// Finishes a login after SMS authentication with the same steps as the success branch of
        /// DefaultLogin, relying on the static username and store_username that are still set.
        /// </summary>
        public async void SMSAllowLogin()
        {
            Username.Text = null;
            user_pwd.Text = null;

            pwdErrorMsg.IsVisible = false;


            RememberMeCheck();

            await Navigation.PushModalAsync(new MainNavPage(), false);

            DependencyService.Get<MySessionManager>().setSessionTimeOut(HelperClasses.sessionTimeOut);
            await DependencyService.Get<MySessionManager>().StartTrackSessionAsync();
        }

        //To navigate tothe Registration Page
        private async void RegistrationLinkTapped(object sender, EventArgs e)
        {
            // IsBusy is shared with login, so the link is ignored while a login is running.
            if (IsBusy)
                return;

            IsBusy = true;

            await HelperClasses.SetCurrentPageMain(new RegistrationPage(), false);

            IsBusy = false;
        }

        /// <summary>
        /// Keeps at most one remember-me record. When storing, an existing record is deleted first,
        /// and the new one is saved only if the delete reports exactly 1 row. Username.Text is set
        /// to the stored value, so a padded ID such as "0001234" shows in the field.
        /// </summary>
        public async void RememberMeCheck()
        {

            //checked to store username
            if (store_username)
            {
                UserAdditionDet memberItem = new UserAdditionDet()
                {
                    Username = username,
                };

                Username.Text = username;

                var additionalDets = App.UserAddDetDatabase.GetUserAddDetailsAsync().Result;

                if (additionalDets == null)
                {
                    App.UserAddDetDatabase.SaveMemberDetails(memberItem);
                }
                else
                {
                    int result = App.UserAddDetDatabase.DeleteMemberDetails(additionalDets).Result;

                    if (result == 1)
                    {
                        App.UserAddDetDatabase.SaveMemberDetails(memberItem);
                    }
                }
            }

            //unchecked and it exists it need to be remvoed
            if (!store_username)
            {
                //set the remember me option
                var userdetails = App.UserAddDetDatabase.GetUserAddDetailsAsync().Result;

                // When remembering is off, any saved username is removed so the next launch shows
                // an empty field and an unticked box.
                if (userdetails != null)
                {
                    await App.UserAddDetDatabase.DeleteMemberDetails(userdetails);
                }
            }

        }


        /// <summary>
        /// Sends RegItem through SendGIARegRequest on a background task. On success, the returned
        /// registration is saved locally and treated as the login result, so no separate
        /// SendLoginDetails call is made.
        /// </summary>
        public async void SendGIARegDetails()
        {
            HelperClasses.loginResults = null;

            var dets = HelperClasses.RegItem;

            HelperClasses.ErrorResponse error = null;
            RegistrationDet tempMemDet = HelperClasses.RegItem;

            DependencyService.Get<IProgressInterface>().Show("Loading");

            if (await Task.Run(() => HelperClasses.SendGIARegRequest(HelperClasses.RegItem, out error)))
            {
                DependencyService.Get<IProgressInterface>().Hide();

                //save the registration data into the DB
                var memDetails = App.Database.GetMemRegDetByAcNo(HelperClasses.giaRegDet.registrationInfo.Memberid).Result;

                // Saving is keyed on Memberid: a new row is inserted when none exists. Otherwise
                // the response replaces the stored object but keeps its ID, so the existing row is
                // updated rather than duplicated.
                if (memDetails == null)
                {
                    App.Database.SaveMemberDetails(HelperClasses.giaRegDet.registrationInfo);
                }
                else
                {
                    int returnid = memDetails.ID;
                    memDetails = HelperClasses.giaRegDet.registrationInfo;
                    memDetails.ID = returnid;

                    await App.Database.UpdateMemberDetails(memDetails, memDetails);
                }

                DependencyService.Get<IProgressInterface>().Hide();
                // These shared fields are filled from the registration response, which stands
                // where DefaultLogin's login request would otherwise supply them.
                HelperClasses.loginResults = HelperClasses.giaRegDet.LoginResultsInfo;
                HelperClasses.loggedInUserDetails = HelperClasses.giaRegDet.registrationInfo;

                Username.Text = null;
                user_pwd.Text = null;
                pwdErrorMsg.IsVisible = false;

                IsBusy = false;

                // Unlike DefaultLogin, this serial check ignores google_test. RememberMeCheck runs
                // before the popup, so the username is saved even before SMS authentication.
                if (HelperClasses.companyDetails.serial.CompareTo("133-670-win") == 0)
                {
                    RememberMeCheck();

                    var smsAuthenticationPopUp = new SMSAuthenticationPopUpPage(this);
                    await PopupNavigation.Instance.PushAsync(smsAuthenticationPopUp);
                }
                else
                {
                    RememberMeCheck();

                    await Navigation.PushModalAsync(new MainNavPage(), false);

                    DependencyService.Get<MySessionManager>().setSessionTimeOut(HelperClasses.sessionTimeOut);
                    await DependencyService.Get<MySessionManager>().StartTrackSessionAsync();
                }

                

            }
            else
            {
                DependencyService.Get<IProgressInterface>().Hide();

                // As in DefaultLogin, only a "not_specified" result from LogoutUserCheck is
                // handled here.
                string check_mob_stat = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message).Result.ToString();

                if (check_mob_stat.CompareTo("not_specified") == 0)
                {
                    HelperClasses.formattedErrMsg = null;
                    // The order differs from DefaultLogin: the formatter is tried first, and the
                    // invalid-credentials toast is shown only when it returns null.
                    HelperClasses.formattedErrMsg = HelperClasses.ErrorMsgFormatter(error, true, false);

                    if (HelperClasses.formattedErrMsg != null)
                    {
                        var customPopUp = new ErrMsgPopUp(this);

                        await PopupNavigation.Instance.PushAsync(customPopUp);
                    }
                    else
                    {
                        if (error.Message.CompareTo("Invalid GIA userid or Password") == 0)
                        {
                            DependencyService.Get<IToast>().Show("Invalid GIA User ID/Password combination.");
                        }
                        else
                            DependencyService.Get<IToast>().Show(error.Message);
                    }
                }

            }

        }


        /// <summary>
        /// Dials the first branch, ordered by Id, that has a non-blank phone number. If no such
        /// branch exists or no locations are loaded, it opens the find-us pages instead.
        /// </summary>
        public void ContactUsPg()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            string phoneNumber = "";

            // Called synchronously; it fills AllLocations, which is read just below.
            HelperClasses.GetAllLocationsResults();

            bool continueOn = false;

            var BranchLocations = new List<HelperClasses.BranchLocation>();

            //check if there is a number to be called from one of the branches that have a phone number
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    BranchLocations = HelperClasses.AllLocations.BranchLocations;

                    // Sorting by Id makes the dialled number depend on branch order rather than
                    // list order; for example, with Ids 3 and 1, branch 1 is tried first.
                    BranchLocations = BranchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < BranchLocations.Count; i++)
                    {
                        if (BranchLocations[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = BranchLocations[i].phoneNumber;
                            continueOn = true;
                            break;
                        }
                    }

                    if (continueOn)        //if theres a phone number to call then called it
                    {
                        // The tel: scheme hands the number to the platform dialer. IsBusy is
                        // cleared before returning.
                        Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumber)));

                        IsBusy = false;

                        return;
                    }
                }
            }
            // This is reached when no phone number was found; DisplayFindUsSection is not awaited,
            // so IsBusy clears right away.
            DisplayFindUsSection();

            IsBusy = false;
        }

        /// <summary>
        /// Clears the location-detail and logged-in flags, then requests location permission if
        /// needed. It navigates to FindUsTabbedPage only when permission ends up granted; otherwise
        /// it does nothing further.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            var permission = Plugin.Permissions.Abstractions.Permission.Location;

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(permission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        private async void ForgetYourPaswordTapped(object sender, EventArgs e)
        {
            // The same IsBusy guard as the other links, so a reset-password tap during login or
            // navigation is ignored.
            if (IsBusy)
                return;

            IsBusy = true;

            await HelperClasses.SetCurrentPageMain(new ResetPasswordPage(), false);

            IsBusy = false;

        }
    }
}
