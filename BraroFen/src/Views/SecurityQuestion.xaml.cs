/*
 * Runs the security-question step of a password reset. The constructor copies the registration
 * details and question list from static fields on HelperClasses, picks one question at random, and
 * keeps its index. Submit checks the answer, trims it and hands it to ValidateSecurityQuestion.
 * That method sends the answer and branches on the reply: success replaces the modal stack with
 * LoginPage, wrong answers count toward a three-try limit, and other errors are resent up to three
 * times. ContactPage dials the first branch phone number it finds, or falls back to
 * DisplayFindUsSection, which asks for location permission before showing FindUsTabbedPage.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace BraroFen.Views
{
    public partial class SecurityQuestion : ContentPage
    {
        /// <summary>
        /// Counts wrong answers for the life of this page instance and is never reset, so tries
        /// from separate submissions add up.
        /// </summary>
        int security_ques_tries = 0;
        /// <summary>
        /// The index is sent as QuestionNumber, which tells the receiver which question this answer
        /// belongs to.
        /// </summary>
        int quesNo = 0;
        RegistrationDet regDetails = new RegistrationDet();
        List<string> securityQuestions = new List<string>();

        public SecurityQuestion()
        {
            InitializeComponent();

            // The static fields must be filled before the page is built. The question list needs
            // at least one entry, because with none Next(0, 0) returns 0 and indexing the empty
            // list throws.
            regDetails = HelperClasses.regDetailsSec;
            securityQuestions = HelperClasses.securityQuestions;
            int length = securityQuestions.Count;
            Random rnd = new Random();
            // The upper bound is exclusive, so with 4 questions quesNo is 0 to 3.
            quesNo = rnd.Next(0, length);
            securityQues.Text = securityQuestions[quesNo];
        }

        public async void SubmitBtnClickedAsync(object sender, EventArgs e)
        {
            string sec_answer = SQAns.Text;
            // The submission is only processed when the company serial equals this fixed value;
            // otherwise tapping Submit does nothing.
            if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0)
            {
                // Only null or empty input is rejected here; an answer made only of spaces passes
                // and is sent as an empty string after Trim.
                if (sec_answer == null || sec_answer == "")
                {
                    sqErr.IsVisible = true;
                    sqErr.Text = "Please enter your answer";
                    IsBusy = false;
                    return;
                }
                sec_answer = sec_answer.Trim();
                sqErr.IsVisible = false;
                await ValidateSecurityQuestion(regDetails, sec_answer, quesNo);
            }
        }

        /// <summary>
        /// The IsBusy guard stops repeated taps. PopModalAsync is not awaited, so the flag is
        /// cleared as soon as the pop starts.
        /// </summary>
        public void CancelBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            Navigation.PopModalAsync(false);
            IsBusy = false;
        }

        /// <summary>
        /// resend_attempts ends the loop at 3: it counts resends after non-answer errors and is
        /// also forced to 3 after a success or a wrong answer.
        /// </summary>
        public async Task ValidateSecurityQuestion(RegistrationDet regDetails, string sec_answer, int quesNo)
        {
            HelperClasses.AnswerQuestion quesAnsItem = new HelperClasses.AnswerQuestion
            {
                Account = regDetails.Memberid,
                Answer = sec_answer,
                QuestionNumber = quesNo
            };
            HelperClasses.ErrorResponse error = null;

            DependencyService.Get<IProgressInterface>().Show("Loading");
            int resend_attempts = 0;
            while (resend_attempts != 3)
            {
                // Task.Run moves the synchronous helper off the UI thread. The lambda captures
                // error, so the out value the helper sets can be read after the await.
                bool questionResponse = await Task.Run(() => HelperClasses.SendSecurityQuesResponse(regDetails, quesAnsItem, out error));
                if (questionResponse)
                {
                    DependencyService.Get<IProgressInterface>().Hide();
                    string display_email = "";
                    string domain = regDetails.Email.Split('@').Last();
                    string firstChar = regDetails.Email.Substring(0, 1);
                    int hidden_len = regDetails.Email.Length - (domain.Length + 2);
                    string hidden_space = "";
                    for (int x = 0; x < hidden_len; x++)
                    {
                        hidden_space = hidden_space + "*";
                    }
                    display_email = (firstChar + hidden_space + "@" + domain);
                    await DisplayAlert("Password Reset", "Password Reset Successful! Your new password was sent to your email address.", "OK");
                    resend_attempts = 3;
                    securityQues.Text = "";
                    SQAns.Text = "";
                    App thisapp = (App)App.Current;
                    NavigationPage masterDetail = thisapp.MainPage as NavigationPage;
                    // The count is read before popping, so every modal, this page included, is
                    // removed. LoginPage is then pushed as the only modal.
                    int total_pages = masterDetail.Navigation.ModalStack.Count;
                    for (int x = 0; x < total_pages; x++)
                    {
                        await masterDetail.Navigation.PopModalAsync(false);
                    }
                    await masterDetail.Navigation.PushModalAsync(new LoginPage(), false);
                }
                else
                {
                    // A wrong answer is recognised by this text in the message, ignoring case. It
                    // is not resent; it counts toward security_ques_tries instead.
                    if (error.Message.ToLower().Contains("invalid information"))
                    {
                        security_ques_tries++;
                        // The first and second wrong answers show an alert and return, leaving the
                        // page open to try again. The third switches to MainPage and shows the
                        // formatted error.
                        if(security_ques_tries >= 3)
                        {
                            resend_attempts = 3;
                            DependencyService.Get<IProgressInterface>().Hide();
                            HelperClasses.formattedErrMsg = null;
                            HelperClasses.formattedErrMsg = HelperClasses.ResetPwdErrFormatter(error);
                            await HelperClasses.SetCurrentPageMain(new MainPage(), false);

                            // The popup appears only if ResetPwdErrFormatter produced a message;
                            // otherwise the user only sees MainPage.
                            if (HelperClasses.formattedErrMsg != null)
                            {
                                ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "SecurityQuesPg");
                                await PopupNavigation.Instance.PushAsync(errMsgPopUp);
                            }
                            return;
                        }
                        else
                        {
                            DependencyService.Get<IProgressInterface>().Hide();
                            await DisplayAlert("Password Reset", "The answer to your security question was incorrect.", "OK");
                            resend_attempts = 3;
                            return;
                        }
                    }
                    else
                    {
                        // Any other error is resent. For example, failures on passes 1 and 2 loop
                        // again, and a failure on pass 3 reports the error.
                        resend_attempts++;

                        if (resend_attempts == 3)
                        {
                            
                            // A timeout is recognised by an exact match on its message and is
                            // shown as a toast without the logout check.
                            if (error.Message.CompareTo("The connection took to long to respond. Please try again!") == 0)
                            {
                                DependencyService.Get<IProgressInterface>().Hide();
                                DependencyService.Get<IToast>().Show(error.Message);
                                return;
                            }
                            else
                            {
                                DependencyService.Get<IProgressInterface>().Hide();

                                ICheckMobStatHelper check = DependencyService.Get<ICheckMobStatHelper>();
                                // Only the reply "not_specified" leads to a popup or toast here.
                                // Null, empty or any other reply ends the method with nothing more
                                // shown.
                                string dataresp = check.LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;

                                if (dataresp != null && dataresp.CompareTo("") != 0)
                                {
                                    if (dataresp.CompareTo("not_specified") == 0)
                                    {
                                        HelperClasses.formattedErrMsg = null;
                                        HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(error);

                                        if (HelperClasses.formattedErrMsg != null)
                                        {
                                            ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(this, "SecurityQuesPg");
                                            await PopupNavigation.Instance.PushAsync(errMsgPopUp);
                                        }
                                        else
                                            DependencyService.Get<IToast>().Show(error.Message);
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This is reached when the loop ends without a return, as after a success, so the
            // progress indicator is hidden once more.
            DependencyService.Get<IProgressInterface>().Hide();
        }

        public void ContactPage()
        {
            // IsBusy blocks reentry while a dial or fallback is being started, and every path
            // below clears it.
            if (IsBusy)
                return;

            IsBusy = true;

            string contact_phone = "";
            // This refreshes HelperClasses.AllLocations before it is read below.
            HelperClasses.GetAllLocationsResults();
            bool phone_flag = false;


            List<HelperClasses.BranchLocation> locations = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    locations = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id makes the lowest-Id branch with a non-blank number win. For
                    // example, if Id 2 has a blank number and Id 5 has one, Id 5's number is
                    // dialled.
                    locations = locations.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int x = 0; x < locations.Count; x++)
                    {
                        if (locations[x].phoneNumber.Trim().Length > 0)
                        {
                            contact_phone = locations[x].phoneNumber;
                            phone_flag = true;
                            break;
                        }
                    }

                    if (phone_flag)
                    {
                        // IsBusy is cleared once the dialer has been opened.
                        Device.OpenUri(new Uri(String.Format("tel:{0}", contact_phone)));
                        IsBusy = false;
                    }
                    else
                    {
                        // Each case with no usable phone number, whether there are no phone
                        // numbers, no branches or no location data, falls back to the Find Us
                        // screen.
                        DisplayFindUsSection();
                        IsBusy = false;
                    }
                }
                else
                {
                    DisplayFindUsSection();
                    IsBusy = false;
                }
            }
            else
            {
                DisplayFindUsSection();
                IsBusy = false;
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it. ContactPage clears IsBusy before the
        /// permission prompt or navigation finishes.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            // Both location flags are cleared before the permission check, so they stay cleared
            // even if permission is refused.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            var permission = Permission.Location;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            // Permission is requested only when it is not already granted. A refusal leaves the
            // user on this page without navigating.
            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(permission);
            }
            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }
    }
}
