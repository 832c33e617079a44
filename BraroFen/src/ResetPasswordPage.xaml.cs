/*
 * Runs a password-reset flow on one page that switches between an identifier step and a code-entry
 * step. Submit routes the entry to an account-number lookup or an email lookup, depending on
 * acc_no_screen; once is_verification is set, it routes to the code check instead. A matched
 * record is kept in the static regDetails. SendResetPasswordAsync stamps it with a random
 * five-digit code, sends it through HelperClasses.PasswordResetRequest and saves it locally, and
 * VerificationCodeScreen compares the typed code with it before opening SetNewPasswordPage.
 * Account-number records that carry a GIA username go to the security questions page instead.
 * IsBusy keeps handlers from re-entering, and ResetContent returns the fields and flags to the
 * first step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using XLabs.Forms.Controls;
using System.Text.RegularExpressions;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        /// <summary>
        /// Static, so the matched record is shared by every instance of this page.
        /// VerificationCodeScreen and ResendVerificationCodeTappedAsync read it, so a lookup must
        /// set it before either runs. ResetContent sets it back to null.
        /// </summary>
        public static RegistrationDet regDetails = null;
        /// <summary>
        /// 0 means the entry field takes an email address or account number, and 1 means it takes
        /// the reset code. It becomes 1 when a code is sent or found pending, and returns to 0
        /// after three wrong codes or a reset.
        /// </summary>
        int is_verification = 0;
        /// <summary>
        /// Counts consecutive wrong codes. On the third it wraps back to 0 and the stored code is
        /// blanked.
        /// </summary>
        int tries = 0;
        /// <summary>
        /// Set to 1 by the resend handler so the next successful send shows a "resent" toast.
        /// SendResetPasswordAsync clears it after showing the toast.
        /// </summary>
        int code_reset = 0;
        /// <summary>
        /// When true, Submit treats the entry as an account number instead of an email address.
        /// </summary>
        bool acc_no_screen = false;

        public ResetPasswordPage()
        {
            InitializeComponent();
            // Fresh shared objects for the security-questions path, so values left by an earlier
            // reset are not reused by this page.
            HelperClasses.securityQuestions = new List<string>();
            HelperClasses.regDetailsSec = new RegistrationDet();
            int stackCount = Navigation.NavigationStack.Count;
            creditUnionLogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;
            // Each serial compared here gets its own logo size plus a 40-unit top margin. The
            // serials differ, so at most one of these blocks applies.
            if (HelperClasses.companyDetails.serial.CompareTo("101-610-lnx") == 0)
            {
                creditUnionLogo.HeightRequest = 150;
                creditUnionLogo.WidthRequest = 350;
                creditUnionStack.Margin = new Thickness(0, 40, 0, 0);
            }

            if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
            {
                creditUnionLogo.HeightRequest = 100;
                creditUnionLogo.WidthRequest = 300;
                creditUnionStack.Margin = new Thickness(0, 40, 0, 0);
            }

            if (HelperClasses.companyDetails.serial.CompareTo("082-570-ucp") == 0)
            {
                creditUnionLogo.HeightRequest = 100;
                creditUnionLogo.WidthRequest = 300;
                creditUnionStack.Margin = new Thickness(0, 40, 0, 0);
            }

            // For this serial the page opens in account-number mode rather than email mode.
            if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0)
            {
                AcceptAccountNoScreen();
            }
        }

        /// <summary>
        /// Switches the entry to a numeric account-number field, shows the instruction and username
        /// grids and hides the resend grid. Both the constructor and ResetContent call it for the
        /// same serial.
        /// </summary>
        public void AcceptAccountNoScreen()
        {
            acc_no_screen = true;
            email_address.Placeholder = "Account No.";
            instructions.Text = "Please enter the account no. used during registration.";
            iconImg.Source = "user_img.png";
            email_address.Keyboard = Keyboard.Numeric;
            instructionsGrid.IsVisible = true;
            userNameGrid.IsVisible = true;
            usernameErrGrid.IsVisible = true;
            resendVerCodeGrid.IsVisible = false;
        }

        void CancelBtnClicked(object sender, EventArgs e)
        {
            // Ignores a second tap while one is in progress. PopModalAsync is not awaited, so the
            // flag clears as soon as the pop starts.
            if (IsBusy)
                return;

            IsBusy = true;
            Navigation.PopModalAsync(false);
            IsBusy = false;
        }

        public async void SubmitBtnClickedAsync(object sender, EventArgs e)
        {
            // Connectivity is checked before IsBusy is set, so an offline tap leaves the flag
            // unchanged.
            if (!HelperClasses.CheckConnectivity(this))
                return;

            if (IsBusy)
                return;

            IsBusy = true;
            string email_entered = email_address.Text;

            if (acc_no_screen)
            {
                Regex regex = new Regex("^[0-9]+$");

                // Only emptiness is checked here. Digits and length are checked in
                // AccountNoFormAsync.
                if (email_entered == null || email_entered == "")
                {
                    emailErrorMsg.IsVisible = true;
                    emailErrorMsg.Text = "Please enter your account number. Eg 00003234";
                    IsBusy = false;
                    return;
                }

                await AccountNoFormAsync(email_entered);
            }
            else
            {
                // The error label is hidden first, and the called method shows it again if the
                // input fails its own checks.
                emailErrorMsg.IsVisible = false;
                if (is_verification == 0)
                    await EmailFormAsync(email_entered);
                else
                    await VerificationCodeScreen(email_entered);
            }

            // Cleared after whichever branch finished. Some branches inside the called methods
            // also clear it earlier.
            IsBusy = false;
        }

        /// <summary>
        /// Trims the entry and compares it with regDetails.VerificationCode. A match opens
        /// SetNewPasswordPage for that username and resets this page. A mismatch counts toward
        /// three tries; the third blanks the stored code and sends the user back to the email step
        /// to request a new one.
        /// </summary>
        public async Task VerificationCodeScreen(string email_entered)
        {
            int error_msg = 0;

            if (email_entered == null || email_entered == "")
            {
                error_msg++;
                emailErrorMsg.Text = "Please enter the verification code";
                emailErrorMsg.IsVisible = true;
            }

            if (error_msg == 0)
            {
                // Trimming keeps leading or trailing spaces from turning a correct code into a
                // mismatch.
                email_entered = email_entered.Trim();
                emailErrorMsg.IsVisible = false;

                if (email_entered.CompareTo(regDetails.VerificationCode) == 0)
                {
                    await Navigation.PushModalAsync(new SetNewPasswordPage(regDetails.Username), false);
                    // Runs after the new page is pushed, so coming back here shows a clean first
                    // step.
                    ResetContent();
                }
                else
                {
                    //check how many tries left
                    if (tries < 3)
                    {
                        tries++;

                        // Example: wrong entries take tries from 0 to 1 and 1 to 2, each showing
                        // the retry message. The next one takes it from 2 to 3 and enters this
                        // block, which puts tries back to 0.
                        if (tries == 3)
                        {
                            tries = 0;
                            regDetails.VerificationCode = "";
                            // The blanked code is saved, so a later EmailFormAsync lookup finds no
                            // pending code and sends a fresh one.
                            await App.Database.UpdateMemberDetails(regDetails, regDetails);
                            instructions.Text = "You entered the reset code incorrectly 3 consecutive times. Please enter the email address used during registration. A new password reset code will be sent. ";
                            resendVerificationCode.IsVisible = false;
                            is_verification = 0;
                            iconImg.Source = "envelope_33.png";
                            email_address.Text = "";
                            email_address.Placeholder = "Email Address";
                        }
                        else
                        {
                            instructions.Text = "The reset code entered is incorrect.Re - enter the last code that was sent or repeat the password reset process.";
                            resendVerificationCode.IsVisible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the account number and normalises its length, then picks the lookup by length. A
        /// record with no GIA username gets an emailed code; otherwise the security questions are
        /// fetched and shown.
        /// </summary>
        public async Task AccountNoFormAsync(string email_entered)
        {
            RegistrationDet reg = null;
            Regex regex = new Regex("^[0-9]+$");

            //check for missing formatting or incorrect length on account no. entered
            if (regex.IsMatch(email_entered) == false || email_entered.Length > 11)
            {
                // Reached when the entry has a non-digit or is longer than 11 characters.
                instructions.Text = "The account no. entered is either incorrect or is not part of our record.";
                IsBusy = false;
                return;
            }

            //pad out account number with zeros
            if (email_entered.Length < 6)
                email_entered = email_entered.PadLeft(6, '0');

            // Entries shorter than 6 are left-padded with zeros, and an 11-digit entry loses its
            // last three digits. Example: "42" becomes "000042" and goes to the GIA lookup;
            // "12345678901" becomes "12345678" and goes to the account-number lookup. Lengths 7 to
            // 10 pass through unchanged.
            if (email_entered.Length == 11)
                email_entered = email_entered.Remove(email_entered.Length - 3, 3);

            //get credentials based on match
            if (email_entered.Length == 6)
                reg = App.Database.GetMemGIARegDetailsAsync(email_entered).Result;
            else
                reg = App.Database.GetMemRegDetByAcNo(email_entered).Result;

            // No record for either lookup: show the same message as a bad format and stay on this
            // step.
            if (reg == null)
            {
                instructions.Text = "The account no. entered is either incorrect or is not part of our record.";
                IsBusy = false;
                return;
            }

            regDetails = reg;

            // Without a GIA username the email-code path is used. acc_no_screen is turned off so
            // the next Submit goes to the code check.
            if (reg.GIAUsername == "" || reg.GIAUsername == null)
            {
                acc_no_screen = false;
                await SendResetPasswordAsync(reg);
            }
            else
            {
                HelperClasses.ErrorResponse errorResponse = null;
                HelperClasses.regDetailsSec = new RegistrationDet();
                // Puts the record in HelperClasses so the security questions page can use it.
                HelperClasses.regDetailsSec = regDetails;
                int resend_attempts = 0;
                DependencyService.Get<IProgressInterface>().Show("Loading");
                // Up to three attempts. Success sets the counter to 3 to leave the loop.
                while (resend_attempts != 3)
                {
                    // Runs the request off the UI thread. errorResponse is filled through the out
                    // parameter when it fails.
                    if (await Task.Run(() => HelperClasses.GetSecurityQuestions(out errorResponse, reg)))
                    {
                        resend_attempts = 3;
                        email_address.Text = "";
                        DependencyService.Get<IProgressInterface>().Hide();
                        await HelperClasses.SetCurrentPageMain(new BraroFen.Views.SecurityQuestion(), false);
                    }
                    else
                    {
                        resend_attempts++;
                        if (resend_attempts == 3)
                        {
                            // A timeout message only gets a toast and returns early. Submit clears
                            // IsBusy after this method returns.
                            if (errorResponse.Message.CompareTo("The connection took to long to respond. Please try again!") == 0)
                            {
                                DependencyService.Get<IProgressInterface>().Hide();
                                DependencyService.Get<IToast>().Show(errorResponse.Message);
                                return;
                            }

                            DependencyService.Get<IProgressInterface>().Hide();
                            // LogoutUserCheck decides from the message. "not_specified" means the
                            // error does not force a logout, so it is shown here; other results
                            // are left to that helper.
                            string res = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, errorResponse.Message, false).Result;

                            if (res != null && res.CompareTo("") != 0)
                            {
                                if (res.CompareTo("not_specified") == 0)
                                {
                                    //check errors that do not force logout and proceed with response
                                    HelperClasses.formattedErrMsg = null;
                                    // The formatted message is stored in the shared field before
                                    // the popup is built. A null result falls back to a toast of
                                    // the raw message.
                                    HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(errorResponse);
                                    if (HelperClasses.formattedErrMsg != null)
                                    {
                                        ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "ResetPwdPage");
                                        await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);
                                    }
                                    else
                                        DependencyService.Get<IToast>().Show(errorResponse.Message);
                                }
                            }
                        }
                    }
                }
                IsBusy = false;
                DependencyService.Get<IProgressInterface>().Hide();
            }
        }

        /// <summary>
        /// Handles the email step. It validates the address, looks up the member, and either sends
        /// a new code or, if one is already pending, switches to code entry without sending.
        /// </summary>
        public async Task EmailFormAsync(string email_entered)
        {
            int error_msg = 0;
            if (email_entered == null || email_entered == "")
            {
                error_msg++;
                if (is_verification == 0)
                {
                    resendVerificationCode.IsVisible = false;
                    emailErrorMsg.Text = "Enter an email address";
                    emailErrorMsg.IsVisible = true;
                }
                else
                {
                    resendVerificationCode.IsVisible = true;
                    emailErrorMsg.Text = "Please enter the verification code";
                    emailErrorMsg.IsVisible = true;
                }
            }
            else
            {
                email_entered = email_entered.Trim();
                try
                {
                    // The MailAddress constructor throwing is the format check; the object itself
                    // is not used.
                    var addr = new MailAddress(email_entered);
                    emailErrorMsg.IsVisible = false;
                }
                catch (Exception)
                {
                    error_msg++;
                    emailErrorMsg.Text = "Enter a valid email address. Eg user@example.com";
                    emailErrorMsg.IsVisible = true;
                }
            }

            if (error_msg == 0)
            {
                // The lookup uses the trimmed address.
                var reg = App.Database.GetMemRegDetailsAsync(email_entered).Result;

                if (reg == null)
                {
                    instructions.Text = "The email address entered is either incorrect or is not part of our record.";
                }
                else
                {
                    regDetails = reg;

                    // An existing code is not replaced. The page moves to code entry so the
                    // earlier code still works, and the resend link is offered.
                    if (reg.VerificationCode == "" || reg.VerificationCode == null)
                    {
                        await SendResetPasswordAsync(reg);
                    }
                    else
                    {
                        resendVerificationCode.IsVisible = true;
                        regDetails = reg;

                        instructions.Text = "A reset code was already sent to " + reg.Username + ".\n" + "Please enter that code below";
                        iconImg.Source = "key.png";

                        is_verification = 1;
                        email_address.Text = "";
                        email_address.Placeholder = "Code";
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new code, sends it up to three times until accepted, then saves the record and
        /// moves the page to code entry. Failures show a timeout toast or the error handling shared
        /// with AccountNoFormAsync.
        /// </summary>
        public async Task SendResetPasswordAsync(RegistrationDet reg)
        {
            int resend_attempts = 0;
            var regOld = reg;

            //generate 5-digit code
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator r = RandomNumberGenerator.Create())
            {
                r.GetBytes(randomBytes);
            }
            // Four random bytes read as an unsigned int, modulo 100000, give 0 to 99999. "D5"
            // zero-pads the result, for example 42 becomes "00042".
            int randNum = (int)(BitConverter.ToUInt32(randomBytes, 0) % 100000);
            string fiveDigitNumber = randNum.ToString("D5");
            // Set before the request so the record sent carries the new code.
            reg.VerificationCode = fiveDigitNumber;
            HelperClasses.ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");
            // The resend area is shown before sending, whatever the outcome.
            resendVerCodeGrid.IsVisible = true;

            while (resend_attempts != 3)
            {
                if (await Task.Run(() => HelperClasses.PasswordResetRequest(reg, out error)))
                {
                    resendVerificationCode.IsVisible = true;
                    instructions.Text = "A reset code was sent to " + reg.Username + ".\n" + "Please enter that code below";
                    iconImg.Source = "key.png";

                    email_address.Text = "";
                    is_verification = 1;
                    email_address.Placeholder = "Code";

                    // Saved locally only after the request succeeds, and regDetails is updated so
                    // VerificationCodeScreen compares against this code.
                    await App.Database.UpdateMemberDetails(regOld, reg);
                    regDetails = reg;

                    if (code_reset == 1)
                    {
                        code_reset = 0;
                        DependencyService.Get<IToast>().Show("Password Code Successfully Resent!");
                    }
                    resend_attempts = 3;
                }
                else
                {
                    resend_attempts++;
                    if (resend_attempts == 3)
                    {
                        // Same timeout handling as in AccountNoFormAsync: a toast and an early
                        // return.
                        if (error.Message.CompareTo("The connection took to long to respond. Please try again!") == 0)
                        {
                            DependencyService.Get<IProgressInterface>().Hide();
                            DependencyService.Get<IToast>().Show(error.Message);
                            return;
                        }

                        DependencyService.Get<IProgressInterface>().Hide();
                        string res = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;

                        if (res != null && res.CompareTo("") != 0)
                        {
                            if (res.CompareTo("not_specified") == 0)
                            {
                                //check errors that do not force logout and proceed with response
                                HelperClasses.formattedErrMsg = null;
                                HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);
                                if (HelperClasses.formattedErrMsg != null)
                                {
                                    ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "ResetPwdPage");
                                    await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);
                                }
                                else
                                    DependencyService.Get<IToast>().Show(error.Message);
                            }
                        }
                    }
                }
            }
            // Hides the progress indicator after success or a non-timeout failure.
            DependencyService.Get<IProgressInterface>().Hide();
        }

        /// <summary>
        /// Dials the phone number of the first branch, in Id order, that has a non-blank number. If
        /// no branch has one, it opens the find-us section instead.
        /// </summary>
        public void ContactPage()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            string number = "";
            // Called before HelperClasses.AllLocations is read below.
            HelperClasses.GetAllLocationsResults();
            bool hasNumber = false;
            List<HelperClasses.BranchLocation> br = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    br = HelperClasses.AllLocations.BranchLocations;
                    br = br.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int i = 0; i < br.Count; i++)
                    {
                        if (br[i].phoneNumber.Trim().Length > 0)
                        {
                            number = br[i].phoneNumber;
                            hasNumber = true;
                            break;
                        }
                    }
                    if (hasNumber)
                    {
                        Device.OpenUri(new Uri(string.Format("tel:{0}", number)));
                        IsBusy = false;
                        return;
                    }
                }
            }

            DisplayFindUsSection();
            IsBusy = false;
        }

        /// <summary>
        /// Clears every flag and the shared record, then rebuilds the first step. The company
        /// serial decides between account-number and email mode.
        /// </summary>
        public void ResetContent()
        {
            is_verification = 0;
            regDetails = null;
            tries = 0;
            code_reset = 0;
            acc_no_screen = false;

            email_address.Text = "";

            if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0)
            {
                AcceptAccountNoScreen();
            }
            else
            {
                instructions.Text = "Please enter the email address used during registration. A password reset code will be sent.";
                iconImg.Source = "envelope_33.png";

                email_address.Text = "";
                email_address.Placeholder = "Email Address";
                resendVerificationCode.IsVisible = false;
            }
        }

        /// <summary>
        /// Clears the location-detail and logged-in flags, and asks for location permission if it
        /// is not already granted. FindUsTabbedPage opens only when permission ends up granted;
        /// otherwise nothing happens.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();
            Permission CurrentPermission = Permission.Location;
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

        /// <summary>
        /// Resends using the record from the previous lookup. code_reset makes the successful send
        /// show the "resent" toast.
        /// </summary>
        public async void ResendVerificationCodeTappedAsync(object sender, EventArgs e)
        {
            if (!HelperClasses.CheckConnectivity(this))
                return;

            if (IsBusy)
                return;

            IsBusy = true;

            code_reset = 1;
            await SendResetPasswordAsync(regDetails);

            IsBusy = false;
        }

        /// <summary>
        /// Tapping the icon moves focus to the entry field, with the same IsBusy guard as the other
        /// handlers.
        /// </summary>
        void OnEmailImgTapped(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            email_address.Focus();
            IsBusy = false;
        }
    }
}
