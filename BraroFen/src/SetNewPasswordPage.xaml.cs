/*
 * Runs the screen where a user sets a new password. It checks both entry fields and confirms they
 * match, then reads the stored registration record for the username and sends the change request
 * on a background task. On success it saves the new password encrypted, clears every modal page
 * and shows the login page. On failure it passes the error to a logout check and then shows either
 * a popup or a toast. A contact action opens a tel: link for the first branch with a phone number,
 * or else opens the find-us pages once location permission is granted.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SetNewPasswordPage : ContentPage
	{
        /// <summary>
        /// Set by the constructor and used as the key to load the member's stored registration
        /// record.
        /// </summary>
        private string username = "";

		public SetNewPasswordPage(string username)
		{
            this.username = username;
            InitializeComponent();
            // Runs after InitializeComponent because the logo control only exists once the XAML
            // has loaded.
            creditunionlogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;
		}

        private async void ChangePasswordBtnClicked(object sender, EventArgs e)
        {
            bool connectivity = HelperClasses.CheckConnectivity(this);
            if (!connectivity) return;

            // Stops a double tap from starting a second request. The connectivity check above
            // returns before IsBusy is set, so it never needs to reset the flag.
            if (IsBusy == true)
                return;
            
            IsBusy = true;

            // error_msg counts failed checks. has_pwd counts fields that passed and reaches 2 only
            // when both fields are valid.
            int error_msg = 0;
            int has_pwd = 0;
            //Start out by checking required field tests
            var newPasswordTxt = newPassword.Text;
            var confirmPasswordTxt = confirmPassword.Text;

            //Required Tests
            if (newPasswordTxt == null || newPasswordTxt==""){
                error_msg++;
                newPasswordErrMsg.Text = "Please enter your new password.";
                newPasswordErrMsg.IsVisible = true;
            }
            else if (!ValidatePassword(newPasswordTxt))
            {
                error_msg++;
                newPasswordErrMsg.Text = "Password must contain at least 5 characters, including uppercase/lowercase and numbers.";
                newPasswordErrMsg.IsVisible = true;
            }
            else {
                // The value is trimmed only after validation. ValidatePassword trims its own copy,
                // so " Abc12 " passes and is sent as "Abc12".
                newPasswordTxt = newPasswordTxt.Trim();
                newPasswordErrMsg.IsVisible = false;
                has_pwd++;
            }

            // The confirmation field is only checked for being non-empty. Its content is covered
            // by the match check below.
            if (confirmPasswordTxt == null || confirmPasswordTxt=="")
            {
                error_msg++;
                confirmPasswordErrMsg.Text = "Enter your confirmation password";
                confirmPasswordErrMsg.IsVisible = true;
            }
            else
            {
                confirmPasswordTxt = confirmPasswordTxt.Trim();
                confirmPasswordErrMsg.IsVisible = false;
                has_pwd++;
            }

            //Are there errors?
            if (error_msg > 0)
            {
                IsBusy = false;
                return;
            }

            //Do the passwords match?
            var res = string.Compare(newPasswordTxt, confirmPasswordTxt);
            // Every earlier failure has already returned, so has_pwd is 2 here. string.Compare is
            // case-sensitive, so "Abc12" against "abc12" gives a non-zero result and counts as a
            // mismatch.
            if (has_pwd == 2)
            {
                if (res == 0)
                {
                    newPasswordErrMsg.IsVisible = false;
                    confirmPasswordErrMsg.IsVisible = false;

                }
                else
                {
                    error_msg++;
                    newPasswordErrMsg.IsVisible = true;
                    confirmPasswordErrMsg.IsVisible = false;
                    newPasswordErrMsg.Text = "Password Mismatch!";
                }
            }

            if (error_msg == 0)
            {
                // Blocks until the stored record for username is read. The Password saved in that
                // record is sent as OldPassword.
                RegistrationDet myDetails = App.Database.GetMemRegDetailsAsync(username).Result;

                HelperClasses.ChangePasswordInfo changePassword = new HelperClasses.ChangePasswordInfo
                {
                    Username = myDetails.Username,
                    OldPassword = myDetails.Password,
                    Password = newPasswordTxt
                };


                // Filled through the out parameter inside the background call and read only on the
                // failure branch.
                HelperClasses.ErrorResponse error = null;
                DependencyService.Get<IProgressInterface>().Show("Loading");
                // Task.Run keeps the network request off the UI thread. Both result branches hide
                // the progress overlay.
                var result = await Task.Run<bool>(()
                        => HelperClasses.SendPasswordChangeRequest(changePassword, myDetails, out error));

                if (result)
                {
                    DependencyService.Get<IProgressInterface>().Hide();

                    // Clears the verification code and stores the new password through AesCrypt
                    // before the record is updated.
                    myDetails.VerificationCode = "";
                    myDetails.Password = AesCrypt.Encrypt(newPasswordTxt);
                    await App.Database.UpdateMemberDetails(myDetails, myDetails);

                    newPassword.Text = null;
                    confirmPassword.Text = null;

                    await DisplayAlert("Password Reset", "Successful password change! You may now login with your email and password.", "OK");

                    //Navigation
                    App thisapp = (App)Application.Current;
                    var masterDetail = thisapp.MainPage as NavigationPage;

                    // The count is taken before popping because each pop shrinks the stack. Once
                    // all modals are popped, LoginPage is pushed and becomes the only modal page.
                    int total_pages = masterDetail.Navigation.ModalStack.Count;

                    for (int x = 0; x < total_pages; x++)
                    {
                        await masterDetail.Navigation.PopModalAsync(false);
                    }

                    await masterDetail.Navigation.PushModalAsync(new LoginPage(), false);

                }
                else
                {
                    DependencyService.Get<IProgressInterface>().Hide();

                    // A null or empty result means nothing more is shown here. Only
                    // "not_specified" leads to a local error display.
                    var s = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;
                    if (s != null && s.CompareTo("") != 0)
                    {
                        if (s.CompareTo("not_specified") == 0)
                        {
                            HelperClasses.formattedErrMsg = null;
                            // The formatted error goes into a shared static field. If formatting
                            // returns null, the raw message is shown as a toast instead.
                            HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                            if (HelperClasses.formattedErrMsg != null)
                            {
                                ErrMsgPopUp pop_up = new ErrMsgPopUp(this, "SetNewPasswordPage");
                                await PopupNavigation.Instance.PushAsync(pop_up);
                            }
                            else
                                DependencyService.Get<IToast>().Show(error.Message);
                        }
                    }
                }

            }

            // Releases the busy flag after validation-free success, password mismatch and failed
            // requests alike.
            IsBusy = false;

        }

        /// <summary>
        /// Sorts branches by Id and opens a tel: link for the first one with a non-blank phone
        /// number. If there are no locations or no branch has a number, it falls back to the
        /// find-us section.
        /// </summary>
        public void ContactPage()
        {
            if (IsBusy == true)
                return;

            IsBusy = true;

            var activecall = "";

            // Fills HelperClasses.AllLocations, which is read right after this call.
            HelperClasses.GetAllLocationsResults();
            var found_activecall = false;


            List<HelperClasses.BranchLocation> mylist = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {

                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    mylist = HelperClasses.AllLocations.BranchLocations;

                    mylist = mylist.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int x = 0; x < mylist.Count; x++)
                    {
                        // The number is trimmed only for this test; the untrimmed value is what
                        // goes into the URI.
                        if (mylist[x].phoneNumber.Trim().Length > 0)
                        {
                            activecall = mylist[x].phoneNumber;
                            found_activecall = true;
                            break;
                        }

                    }

                    if (found_activecall)
                    {
                        // The flag is reset before this early return, because the shared reset at
                        // the end of the method is skipped on this path.
                        IsBusy = false;
                        Device.OpenUri(new Uri(string.Format("tel:{0}", activecall)));
                        return;
                    }                        

                }

            }

                        
            // DisplayFindUsSection is async void, so IsBusy below is cleared before its permission
            // prompt and navigation finish.
            DisplayFindUsSection();           

            IsBusy = false;

        }

        ///<summary>
        /// Display Find us Section from contact page
        ///</summary>
        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Plugin.Permissions.Abstractions.Permission.Location;

            var status
                        =
                        await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            // Asks for permission only when it is not already granted. If the final status is not
            // Granted, no page is shown.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }

        }

        /// <summary>
        /// Requires a digit, a lowercase letter and an uppercase letter, with 5 to 32 characters
        /// after trimming. For example, "abc12" fails and "Abc12" passes. A string that is empty
        /// after trimming returns true, and the input must not be null because Trim is called on
        /// it.
        /// </summary>
        public static bool ValidatePassword(string password)
        {

            password = password.Trim();

            var hasNumber = new Regex(@"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{5,32}$");

            if (!string.IsNullOrEmpty(password))
            {
                if (!hasNumber.IsMatch(password))
                {
                    return false;
                }
            }

            return true;

        }




    }
}
