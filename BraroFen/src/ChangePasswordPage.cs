/*
 * Lets a logged-in member change their password. The button handler validates the three entry
 * fields and, on most paths, checks the old password locally. It then sends the change request,
 * retrying up to three times off the UI thread. On success it stores the new encrypted password,
 * clears the fields, resets navigation to the login page and ends the session; failures branch by
 * error text into alerts, a toast, an error popup or a logout after repeated old-password
 * mismatches. The constructor sets the static gia flag that ValidatePassword reads, and
 * ContactPage dials a branch phone number or falls back to DisplayFindUsSection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage {
        
        /// <summary>
        /// Static, so it is shared by every instance and by the static ValidatePassword; each
        /// constructor overwrites it from the current registration.
        /// </summary>
        public static bool gia = false;
        
        /// <summary>
        /// Counts server-reported old-password mismatches for the life of this page instance,
        /// across button presses; the third mismatch takes the logout path instead of another
        /// alert.
        /// </summary>
        private int incorrect_pwd_attempts = 0;
        
        /// <summary>
        /// Holds the logged-in member's details; after a successful change its Password is
        /// overwritten in place and written back to the database.
        /// </summary>
        private RegistrationDet registration = null;
        
        public ChangePasswordPage() {
            // Read before the gia check below dereferences it, so
            // HelperClasses.loggedInUserDetails must be set before this page is created.
            registration = HelperClasses.loggedInUserDetails;
            InitializeComponent();
            // check if the gia flag is false or true
            if (registration.GIAUsername == "" || registration.GIAUsername == null)
                gia = false;
            else {
                gia = true;
            }
        }
        
        /// <summary>
        /// Returns true for null or empty input, so callers must test emptiness first, as the click
        /// handler does. Otherwise it needs a digit, a lowercase and an uppercase letter, with
        /// length 5 to 12 when gia and 5 to 32 otherwise. For example, "Abc12" passes, "abc12"
        /// fails for lacking an uppercase letter, and a valid 13-character mix fails only when gia.
        /// </summary>
        public static bool ValidatePassword(string password) {
            string regExpression = "";
            // 5 to 12 for gia else 5 to 32
            if (gia)
                regExpression = @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{5,12}$";
            else
                regExpression = @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{5,32}$";
            
            // With no RegexOptions the dot does not match a newline, so a password containing one
            // never matches.
            if (!String.IsNullOrEmpty(password)) {
                //Regular Expression Pattern for Password
                if (!Regex.IsMatch(password, @regExpression)) {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// The IsBusy guard stops a second tap from starting another lookup while this one runs;
        /// every return path below clears it.
        /// </summary>
        public void ContactPage() {
            if (IsBusy)
                return;
            IsBusy = true;
            string contactNo = "";
            // Its return value is ignored; the method relies on HelperClasses.AllLocations being
            // populated afterwards.
            HelperClasses.GetAllLocationsResults();
            // Find a branch with a phone number
            Boolean valid_phone_no = false;
            List<HelperClasses.BranchLocation> branches = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null) {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0) {
                    branches = HelperClasses.AllLocations.BranchLocations;
                    // Sort by Id ASC
                    branches = branches.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    // // Loop through until we find a location with a phone number
                    for (int x = 0; x < branches.Count; x++) {
                        // Whitespace-only numbers are skipped, and the first usable number in Id
                        // order wins. For example, with branches Id 3 and Id 1 that both have
                        // numbers, Id 1's number is dialed.
                        if (branches[x].phoneNumber.Trim().Length > 0) {
                            contactNo = branches[x].phoneNumber;
                            valid_phone_no = true;
                            break;
                        }
                    }
                    if (valid_phone_no) {
                        // Opens the phone dialer with a tel: URI built from the untrimmed number.
                        Device.OpenUri(new Uri(string.Format("tel:{0}", contactNo)));
                        IsBusy = false;
                        return;
                    }
                }
            }
            // No valid location is found, show Find Us
            DisplayFindUsSection();
            // Reached when there are no locations, the list is empty or no branch has a number.
            // DisplayFindUsSection is async void, so IsBusy is cleared before its permission
            // prompt finishes.
            IsBusy = false;
        }
        
        /// <summary>
        /// Clears the location-detail and logged-in flags first, whatever the permission outcome.
        /// Location permission is requested only if not already granted, and FindUsTabbedPage
        /// becomes the main page only on Granted; otherwise nothing further happens.
        /// </summary>
        public async void DisplayFindUsSection() {
            DependencyService.Get<BraroFen.ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<BraroFen.ILocDetHelper>().UnsetLoggedIn();
            Plugin.Permissions.Abstractions.Permission CurrentPermission = Plugin.Permissions.Abstractions.Permission.Location;
            Plugin.Permissions.Abstractions.PermissionStatus status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted) {
                // A permission is denied
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }
            if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted) {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }
        
        /// <summary>
        /// Steps run in a fixed order: connectivity, busy guard, account-type gate, per-field
        /// checks, match check, local old-password check, then the send loop. Each early exit
        /// clears IsBusy itself.
        /// </summary>
        private async void ChangePasswordBtnClicked(object sender, EventArgs e) {
            if (!HelperClasses.CheckConnectivity(this))
                return;
            if (IsBusy)
                return;
            IsBusy = true;
            int error_msg = 0;
            int has_pwd = 0;
            string oldPasswordTxt = oldPassword.Text;
            string newPasswordTxt = newPassword.Text;
            string confirmPasswordTxt = confirmPassword.Text;
            int resend_attempts = 0;
            // check if it is a gia user
            if (((registration.Username == null) || (registration.Username == "")) && HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") != 0) {
                // Reached when the member has no Username and the company serial differs from the
                // hard-coded one; the fields are cleared and the member is sent to the website
                // instead.
                oldPassword.Text = "";
                newPassword.Text = "";
                confirmPassword.Text = "";
                await DisplayAlert("Change Password", "To change your password, please login to your GIA account on the website.", "OK");
                IsBusy = false;
                return;
            }
            // Each field is checked independently so all three messages can show at once.
            // error_msg counts failures and has_pwd counts accepted fields.
            if (oldPasswordTxt == null || oldPasswordTxt == "") {
                error_msg++;
                this.oldPasswordErrMsg.Text = "Please enter your old password.";
                this.oldPasswordErrMsg.IsVisible = true;
            }
            else {
                // Only accepted values are trimmed. The new password is validated before trimming,
                // so leading or trailing spaces count toward its length and pattern.
                oldPasswordTxt = oldPasswordTxt.Trim();
                this.oldPasswordErrMsg.IsVisible = false;
                has_pwd++;
            }
            if (newPasswordTxt == null || newPasswordTxt == "") {
                error_msg++;
                this.newPasswordErrMsg.Text = "Please enter your new password.";
                this.newPasswordErrMsg.IsVisible = true;
            }
            else if (!ValidatePassword(newPasswordTxt)) {
                error_msg++;
                if (gia) {
                    // The length decides the message: over the limit gives the length message,
                    // anything else the composition message. For example, with gia,
                    // "Abcdefghijkl1" (13 characters) gets "should not exceed 12".
                    if (newPasswordTxt.Length > 12)
                        this.newPasswordErrMsg.Text = "Password should not exceed 12 characters";
                    else
                        this.newPasswordErrMsg.Text = "Password must contain at least 5 characters, including uppercase/lowercase and numbers.";
                }
                else {
                    if (newPasswordTxt.Length > 32)
                        this.newPasswordErrMsg.Text = "Password should not exceed 32 characters";
                    else
                        this.newPasswordErrMsg.Text = "Password must contain at least 5 characters, including uppercase/lowercase and numbers.";
                }
                this.newPasswordErrMsg.IsVisible = true;
            }
            else {
                newPasswordTxt = newPasswordTxt.Trim();
                this.newPasswordErrMsg.IsVisible = false;
                has_pwd++;
            }
            if (confirmPasswordTxt == null || confirmPasswordTxt == "") {
                error_msg++;
                this.confirmPasswordErrMsg.Text = "Enter your confirmation password";
                this.confirmPasswordErrMsg.IsVisible = true;
            }
            else {
                confirmPasswordTxt = confirmPasswordTxt.Trim();
                this.confirmPasswordErrMsg.IsVisible = false;
                has_pwd++;
            }
            // Returning here means the mismatch check below only runs when all three fields were
            // accepted.
            if (error_msg > 0) {
                IsBusy = false;
                return;
            }
            // Let us check if the two passwords match
            int res = string.Compare(newPasswordTxt, confirmPasswordTxt);
            // has_pwd is always 3 whenever error_msg is 0, because each field either adds an error
            // or increments it. A mismatch is reported under the new-password field and skips the
            // request.
            if (has_pwd == 3) {
                if (res == 0) {
                    this.newPasswordErrMsg.IsVisible = false;
                    this.confirmPasswordErrMsg.IsVisible = false;
                }
                else {
                    error_msg++;
                    this.newPasswordErrMsg.IsVisible = true;
                    this.confirmPasswordErrMsg.IsVisible = false;
                    newPasswordErrMsg.Text = "Password Mismatch!";
                }
            }
            //if everything is ok then proceed
            if (error_msg == 0) {
                string encrypted_old_pass = "";
                int results = -1;
                HelperClasses.ChangePasswordInfo changePassword = new HelperClasses.ChangePasswordInfo();
                // With the hard-coded serial, a non-gia member is checked locally, while a gia
                // member sends Memberid and the plain old password with no local check. Every
                // other serial always gets the local check.
                if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0) {
                    if (registration.GIAUsername == "" || registration.GIAUsername == null) {
                        // Compares the encrypted entry with the stored value; a mismatch stops
                        // before any request. In local-check paths the stored encrypted value, not
                        // the typed text, is sent as OldPassword.
                        encrypted_old_pass = AesCrypt.Encrypt(oldPasswordTxt);
                        results = string.Compare(encrypted_old_pass, registration.Password);
                        if (results != 0) {
                            this.oldPasswordErrMsg.Text = "Invalid old password provided.";
                            this.oldPasswordErrMsg.IsVisible = true;
                            IsBusy = false;
                            return;
                        }
                        changePassword = new HelperClasses.ChangePasswordInfo { Username = registration.Username, OldPassword = registration.Password, Password = newPasswordTxt };
                    }
                    else {
                        // do the direct change
                        changePassword = new HelperClasses.ChangePasswordInfo { Username = registration.Memberid, OldPassword = oldPasswordTxt, Password = newPasswordTxt };
                    }
                }
                else {
                    encrypted_old_pass = AesCrypt.Encrypt(oldPasswordTxt);
                    results = string.Compare(encrypted_old_pass, registration.Password);
                    if (results != 0) {
                        this.oldPasswordErrMsg.Text = "Invalid old password provided.";
                        this.oldPasswordErrMsg.IsVisible = true;
                        IsBusy = false;
                        return;
                    }
                    changePassword = new HelperClasses.ChangePasswordInfo { Username = registration.Username, OldPassword = registration.Password, Password = newPasswordTxt };
                }
                HelperClasses.ErrorResponse error = null;
                // The progress indicator is shown once here, and every exit below hides it, either
                // on its own path or at the end of the method.
                DependencyService.Get<IProgressInterface>().Show("Loading");
                // Sends the request
                while (resend_attempts != 3) {
                    // Task.Run keeps the synchronous request off the UI thread. The error filled
                    // by the out argument is read only in the failure branch.
                    if (await Task.Run(() => HelperClasses.SendPasswordChangeRequest(changePassword, registration, out error))) {
                        // Setting the counter to 3 ends the loop once this success path finishes.
                        resend_attempts = 3;
                        DependencyService.Get<IProgressInterface>().Hide();
                        // The stored password is replaced before the database update, so later
                        // local checks compare against the new password.
                        registration.Password = AesCrypt.Encrypt(newPasswordTxt);
                        await App.Database.UpdateMemberDetails(registration, registration);
                        await DisplayAlert("Change Password", "Password change was successful.", "OK");
                        // clear all fields data
                        oldPassword.Text = null;
                        newPassword.Text = null;
                        confirmPassword.Text = null;
                        BraroFen.App thisapp = ((BraroFen.App)global::Xamarin.Forms.Application.Current);
                        BraroFen.MainNavPage masterDetail = thisapp.AppNavigation;
                        if (!(masterDetail == null)) {
                            NavigationPage navigationPage = (masterDetail.Detail as NavigationPage);
                            if (!(navigationPage == null)) {
                                await navigationPage.Navigation.PopAsync(false);
                            }
                        }
                        // The count is taken before popping, since ModalStack shrinks with each
                        // pop. The login page is then pushed as the only modal.
                        int total_pages = masterDetail.Navigation.ModalStack.Count;
                        for (int x = 0; x < total_pages; x++) {
                            await masterDetail.Navigation.PopModalAsync(false);
                        }
                        await masterDetail.Navigation.PushModalAsync(new LoginPage(), false);
                        DependencyService.Get<BraroFen.ILocDetHelper>().UnsetLoggedIn();
                        DependencyService.Get<BraroFen.MySessionManager>().EndTrackSession();
                    }
                    else {
                        // The error text is matched case-insensitively. The first and second
                        // mismatches show an alert and stop. The third clears the login, ends
                        // session tracking and returns to MainPage, then shows the popup if
                        // formatting produced a message.
                        if (error.Message.ToLower().Contains("old password doesn't match")) {
                            incorrect_pwd_attempts += 1;
                            if (incorrect_pwd_attempts < 3) {
                                DependencyService.Get<IProgressInterface>().Hide();
                                await DisplayAlert("Change Password", "You entered an incorrect old password Please try again!.", "OK");
                                resend_attempts = 3;
                                IsBusy = false;
                                return;
                            }
                            resend_attempts = 3;
                            // get the error message
                            DependencyService.Get<IProgressInterface>().Hide();
                            HelperClasses.formattedErrMsg = null;
                            // formattedErrMsg is reset and then set before ErrMsgPopUp is created;
                            // the popup is pushed only when the formatter returned non-null.
                            HelperClasses.formattedErrMsg = HelperClasses.ResetPwdErrFormatter(error);
                            // handle go back
                            IsBusy = false;
                            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();
                            DependencyService.Get<MySessionManager>().EndTrackSession();
                            await HelperClasses.SetCurrentPageMain(new MainPage(), false);
                            if (!(HelperClasses.formattedErrMsg == null)) {
                                ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "ChangePasswordPage");
                                await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);
                            }
                            IsBusy = false;
                            return;
                        }
                        // Any other error mentioning a password is shown verbatim and is not
                        // retried.
                        if (error.Message.ToLower().Contains("password")) {
                            DependencyService.Get<IProgressInterface>().Hide();
                            await DisplayAlert("Change Password", error.Message, "OK");
                            resend_attempts = 3;
                            IsBusy = false;
                            return;
                        }
                        // Only errors matching neither check above are retried, so the request is
                        // sent at most three times in all.
                        resend_attempts++;
                        if (resend_attempts == 3) {
                            // On the third failure, the timeout message is shown as a toast and
                            // nothing else happens.
                            if (error.Message.CompareTo("The connection took to long to respond. Please try again!") == 0) {
                                DependencyService.Get<IProgressInterface>().Hide();
                                DependencyService.Get<IToast>().Show(error.Message);
                                IsBusy = false;
                                return;
                            }
                            // other errors
                            DependencyService.Get<IProgressInterface>().Hide();
                            // Waits synchronously for the logout check. A null or empty result, or
                            // any value other than "not_specified", adds no message here.
                            string resultCheck = DependencyService.Get<BraroFen.ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                            if (!(resultCheck == null) && resultCheck.CompareTo("") != 0) {
                                if (resultCheck.CompareTo("not_specified") == 0) {
                                    HelperClasses.formattedErrMsg = null;
                                    HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                                    if (!(HelperClasses.formattedErrMsg == null)) {
                                        ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "ChangePasswordPage");
                                        await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);
                                        IsBusy = false;
                                        return;
                                    }
                                    // Reached when the formatter returned null, so the raw error
                                    // text is shown instead of the popup.
                                    DependencyService.Get<IToast>().Show(error.Message);
                                }
                            }
                        }
                    }
                }
            }
            // Reached after a password mismatch, after success, or after the third failure when no
            // branch returned early; it hides the progress indicator and clears IsBusy.
            DependencyService.Get<IProgressInterface>().Hide();
            IsBusy = false;
        }
    }
}
