
/*
 * Runs the member registration screen. The constructor sizes the logo and fills both ID pickers
 * according to the company serial. It also sets has_birth_cert, which RegisterBtnClicked later
 * reads to turn picker indexes into named ID fields. RegisterBtnClicked checks every field, sends
 * the request on a background task, saves the returned member details with an encrypted password,
 * stores the username and opens the login page. On failure it passes the error to the
 * mobile-status helper, then shows a popup or a toast. Most handlers share the page's IsBusy flag
 * so that they cannot run on top of each other, and OnPhoneNumberTextChanged keeps the phone entry
 * in a fixed-length mask.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.DeviceInfo;
using Plugin.Permissions.Abstractions;

using Rg.Plugins.Popup.Services;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : ContentPage

    {
        /// <summary>
        /// Cursor position that OnPhoneNumberTextChanged works out after rewriting the phone text.
        /// It is applied again when the rewrite raises its own TextChanged event.
        /// </summary>
        int cp = 0;

        /// <summary>
        /// True between the handler assigning phoneNo.Text and the TextChanged event that this
        /// assignment raises, so that event is not treated as user input.
        /// </summary>
        bool is_set = false;

        /// <summary>
        /// Flips on each echo event handled while is_set is true, so the stored cursor position is
        /// applied on one echo and skipped on the next.
        /// </summary>
        bool removed_one = false;

        /// <summary>
        /// Static, so every instance shares it. RegisterBtnClicked sets it from the email field and
        /// StoreUsername saves whatever it holds.
        /// </summary>
        public static string username
        {
            get;
            set;
        }

        /// <summary>
        /// True only when both pickers list "Birth Certificate" at index 1. That shifts every other
        /// ID type down by one index, so RegisterBtnClicked reads this flag to pick the matching
        /// index-to-field mapping.
        /// </summary>
        public static bool has_birth_cert
        {
            get;
            set;
        }

        public RegistrationPage()
        {
            InitializeComponent();

            // Resets the shared terms-and-conditions page marker only when it holds 4. Any other
            // value is left as it is.
            if (HelperClasses.termsAndConditionsPg == 4)
            {
                HelperClasses.termsAndConditionsPg = 0;
            }

            double width = Application.Current.MainPage.Width;

            // Gives the contact link and both pickers the account-number entry's font size. The
            // picker sizes are replaced again at the end of the constructor.
            contactUs.FontSize = accountNumber.FontSize;
            IdentificationForm2.FontSize = accountNumber.FontSize;
            IdentificationForm1.FontSize = accountNumber.FontSize;

            creditUnionLogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;

            // Two serials get a fixed square logo size. Every other serial keeps the size set in
            // XAML unless one of the later checks matches it.
            if (HelperClasses.companyDetails.serial.CompareTo("023-620-ucp") == 0 || HelperClasses.companyDetails.serial.CompareTo("082-570-ucp") == 0)
            {
                creditUnionLogo.HeightRequest = 100;
                creditUnionLogo.WidthRequest = 100;
            }

            if (HelperClasses.companyDetails.serial.CompareTo("101-610-lnx") == 0)
            {
                creditUnionLogo.HeightRequest = 140;
                creditUnionLogo.WidthRequest = 350;

                // On screens 350 units wide or less, a larger negative bottom margin pulls the
                // content up under the tall logo.
                if (width <= 350)
                {
                    Grid1Logo.Margin = new Thickness(0, 20, 0, -40);
                }

                else
                {
                    Grid1Logo.Margin = new Thickness(0, 20, 0, -15);
                }
            }

            if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
            {
                creditUnionLogo.HeightRequest = 100;
                creditUnionLogo.WidthRequest = 300;

                if (width <= 350)
                {
                    Grid1Logo.Margin = new Thickness(0, 20, 0, 0);
                }

                else
                {
                    Grid1Logo.Margin = new Thickness(0, 20, 0, 0);
                }
            }

            // For these three serials the second ID section is hidden. RegisterBtnClicked skips
            // the second-ID check for the same three serials, so both lists must change together.
            if (HelperClasses.companyDetails.serial.CompareTo("172-900-TEL") == 0 || HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0 || HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
            {
                identificatio2Grid.IsVisible = false;
            }

            else
            {
                identificatio2Grid.IsVisible = true;
            }

            // On screens 350 units wide or less, the email grid moves left and up.
            if (width <= 350)
            {
                emailGrid.Margin = new Thickness(20, -20, 0, 0);
            }

            // Set to false before the serial check, so it becomes true only when the serial
            // matches below.
            has_birth_cert = false;

            // Index 0 is a placeholder. Validation treats index 0 as "nothing selected".
            IdentificationForm1.Items.Add("Select ID Type");

            // For this serial the list is Birth Certificate=1, BIR/TRN=2, Driver's Permit=3, ID
            // Card=4, Passport=5. For any other serial it is BIR/TRN=1, Driver's Permit=2, ID
            // Card=3, Passport=4.
            if (HelperClasses.companyDetails.serial.CompareTo("015-650-ucp") == 0)
            {
                has_birth_cert = true;

                IdentificationForm1.Items.Add("Birth Certificate");
            }

            IdentificationForm1.Items.Add("BIR/TRN");
            IdentificationForm1.Items.Add("Driver's Permit");
            IdentificationForm1.Items.Add("ID Card");
            IdentificationForm1.Items.Add("Passport");

            IdentificationForm1.SelectedIndex = 0;

            // The second picker is built in the same order as the first, so an equal SelectedIndex
            // means the same ID type. The duplicate check in RegisterBtnClicked depends on this.
            IdentificationForm2.Items.Add("Select ID Type");

            if (HelperClasses.companyDetails.serial.CompareTo("015-650-ucp") == 0)
            {
                has_birth_cert = true;

                IdentificationForm2.Items.Add("Birth Certificate");
            }

            IdentificationForm2.Items.Add("BIR/TRN");
            IdentificationForm2.Items.Add("Driver's Permit");
            IdentificationForm2.Items.Add("ID Card");
            IdentificationForm2.Items.Add("Passport");

            IdentificationForm2.SelectedIndex = 0;

            // Mask text that OnPhoneNumberTextChanged edits in place. Each digit typed replaces an
            // X instead of being inserted.
            phoneNo.Text = "(XXX) XXX-XXXX";

            termsAndConditions.TextColor = Color.White;

            IdentificationForm1.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
            IdentificationForm2.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
        }

        //This is called when the button "Register" is pressed , and it validates all the details and sends them to the switch to be registered 
        async void RegisterBtnClicked(object sender, EventArgs e)
        {
            // Connectivity is checked before IsBusy is set, so an offline press returns without
            // leaving the page busy.
            if (!HelperClasses.CheckConnectivity(this))
            {
                return;
            }

            // Blocks a second press while a registration is still running. IsBusy is cleared again
            // at the end of the method on both the success and the failure path.
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            // Counts failed checks. Every check runs even after an earlier one fails, so all error
            // messages show at once, and the request is sent only when the count stays 0.
            int error_msg = 0;

            // Written to the static property, so StoreUsername can later read the value entered
            // here.
            username = userName.Text;
            string phoneNum = phoneNo.Text;
            string accountNum = accountNumber.Text;

            int firstIdentificationPosition = IdentificationForm1.SelectedIndex;
            string firstIdentification = identificationValue1.Text;

            int secondIdentificationPosition = IdentificationForm2.SelectedIndex;
            string secondIdentification = identificationValue2.Text;

            string reg_password = reg_pwd.Text;
            string confirm_password = confirm_reg_pwd.Text;

            // Requires one or more ASCII digits and nothing else.
            Regex r = new Regex("^[0-9]+$");
            Regex r2 = new Regex("^[a-zA-Z0-9]*$");

            //Counts how many of the two password fields passed validation
            int has_pwd = 0;



            //Checks account number
            if (accountNum == null || accountNum == "")
            {
                error_msg++;

                //Gives an error if nothing is entered into the account holder's account number field
                accountNoErrorMsg.Text = "Enter your account number";
                accountNoErrorMsg.IsVisible = true;
            }

            else
            {
                // The value is trimmed before matching, so " 12345678 " passes and the trimmed
                // number is what gets sent.
                accountNum = accountNum.Trim();

                if (!r.IsMatch(accountNum))
                {
                    error_msg++;

                    //Gives an error if the account number entered is not only digits
                    accountNoErrorMsg.Text = "Must be your 8 or 11 digit account number";
                    accountNoErrorMsg.IsVisible = true;

                }

                else if (accountNum.Length != 8 && accountNum.Length != 11)
                {
                    // Digits-only input of the wrong length fails here: "1234567" (7 digits) is
                    // rejected, while "12345678" and "00038382001" pass.
                    accountNoErrorMsg.Text = "Must be your 8 or 11 digit account number";
                    accountNoErrorMsg.IsVisible = true;
                    error_msg++;
                }

                else
                {
                    accountNoErrorMsg.IsVisible = false;
                }
            }



            //Checks first form of identification
            if (IdentificationForm1.SelectedIndex == 0 || firstIdentification == null || firstIdentification == "")
            {
                // Fails when the picker is still on the placeholder or the number box is empty.
                error_msg++;

                //Gives an error if nothing is entered into the first form of identification.
                identificationPickerErrMsg.Text = "Please select a form of identification";
                identificationPickerErrMsg.IsVisible = true;
            }

            else
            {
                firstIdentification = firstIdentification.Trim();
                firstIdentificationPosition = IdentificationForm1.SelectedIndex;

                identificationPickerErrMsg.IsVisible = false;
            }



            //Checks second form of identification
            if (HelperClasses.companyDetails.serial.CompareTo("172-900-TEL") == 0 || HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0 || HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
            {
                // For serials without a second ID, the position becomes -1. It can then never
                // equal the first position or any mapping index, so only the first ID is sent.
                secondIdentificationPosition = -1;
            }

            else
            {
                if (IdentificationForm2.SelectedIndex == 0 || secondIdentification == null || secondIdentification == "")
                {
                    error_msg++;

                    //Gives an error if nothing is entered into the second form of identification.
                    identificationPickerErrMsg2.Text = "Please select a form of identification";
                    identificationPickerErrMsg2.IsVisible = true;
                }

                else
                {
                    secondIdentification = secondIdentification.Trim();
                    secondIdentificationPosition = IdentificationForm2.SelectedIndex;

                    identificationPickerErrMsg2.IsVisible = false;
                }


                // Equal indexes mean the same ID type, because both pickers share one order. The
                // first picker's message is hidden so that only this message shows.
                if (firstIdentificationPosition == secondIdentificationPosition && firstIdentificationPosition != 0)
                {
                    error_msg++;

                    identificationPickerErrMsg.IsVisible = false;

                    identificationPickerErrMsg2.Text = "Please select two different forms of identification";
                    identificationPickerErrMsg2.IsVisible = true;
                }
            }
           

            //Checks email
            if (username == null || username == "")
            {
                error_msg++;

                //Gives an error if nothing is entered into the email address field
                userNameErrorMsg.Text = "Enter your email address";
                userNameErrorMsg.IsVisible = true;
            }

            else
            {
                // The trimmed address is also what the static username keeps and what gets sent.
                username = username.Trim();

                try
                {
                    //Checks if the email is a valid address
                    var addr = new System.Net.Mail.MailAddress(username);
                    userNameErrorMsg.IsVisible = false;
                }
                catch (Exception)
                {
                    error_msg++;

                    //Gives an error if the email address is not valid
                    userNameErrorMsg.Text = "Enter a valid email address. Eg john@gmail.com";
                    userNameErrorMsg.IsVisible = true;
                }
            }



            //Checks phone number
            if (phoneNum == null || phoneNum == "")
            {
                error_msg++;

                //Gives an error if nothing is entered into the phone number field
                phoneNoErrorMsg.Text = "Enter your phone number";
                phoneNoErrorMsg.IsVisible = true;
            }

            else
            {
                phoneNum = phoneNum.Trim();

                // Keeps only digits, so "(868) 555-0100" becomes "8685550100". The untouched mask
                // "(XXX) XXX-XXXX" is not empty, but it leaves 0 digits and so fails the length
                // check below.
                phoneNum = new string(phoneNum.Where(char.IsDigit).ToArray());

                if (phoneNum.Length != 10)
                {
                    error_msg++;

                    //Gives an error if the phone number does not have exactly 10 digits
                    phoneNoErrorMsg.Text = "Enter a valid phone number. Eg. (868) 555-0100";
                    phoneNoErrorMsg.IsVisible = true;
                }

                else
                {
                    phoneNoErrorMsg.IsVisible = false;
                }
            }



            //Checks password
            if (reg_password == null || reg_password == "")
            {
                error_msg++;

                //Gives an error if nothing is entered into the password field
                pwdErrorMsg.Text = "Enter your password";
                pwdErrorMsg.IsVisible = true;
            }

            else
            {
                // Trimmed before validation, and the trimmed value is the one sent and stored.
                reg_password = reg_password.Trim();

                if (!ValidatePassword(reg_password))
                {
                    // ValidatePassword accepts null or empty input, but empty input never reaches
                    // it because of the check above.
                    error_msg++;

                    //Gives an error if the password is invalid. Password must have  at least 5 characters and contain uppercase/lowercase and numbers. Password cannot just be numbers.
                    pwdErrorMsg.Text = "Password must contain at least 5 characters, including uppercase/lowercase and numbers.";
                    pwdErrorMsg.IsVisible = true;
                }

                else
                {
                    pwdErrorMsg.IsVisible = false;

                    has_pwd++;
                }
            }



            //Checks password confirmation
            if (confirm_password == null || confirm_password == "")
            {
                error_msg++;

                //Gives an error if nothing is entered into the password field
                confirmPwdErrorMsg.Text = "Enter your confirmation password";
                confirmPwdErrorMsg.IsVisible = true;
            }

            else
            {
                // Trimmed the same way as the password, so a trailing space alone does not cause a
                // mismatch.
                confirm_password = confirm_password.Trim();

                confirmPwdErrorMsg.IsVisible = false;

                // Only a non-empty confirmation counts. When both counts are reached, has_pwd
                // equals 2 and the two values are compared.
                has_pwd++;
            }

            // Computed in every case but used only when both fields passed. String.Compare accepts
            // null arguments.
            int res = String.Compare(reg_password, confirm_password);

            //Only compares the passwords when both fields passed validation
            if (has_pwd == 2)
            {
                //Checks if the confirmation password is the same as the registration password
                if (res == 0)
                {
                    pwdErrorMsg.IsVisible = false;
                    confirmPwdErrorMsg.IsVisible = false;
                }

                //Gives an error if the password are not the same
                else
                {
                    error_msg++;

                    // The mismatch message appears under the password field, and the confirmation
                    // message is hidden.
                    pwdErrorMsg.IsVisible = true;
                    confirmPwdErrorMsg.IsVisible = false;
                    pwdErrorMsg.Text = "Password Mismatch!";
                }
            }



            //Checks terms and conditions
            if (termsAndConditions.IsChecked == false)
            {
                // The checkbox is reset to unchecked after each successful registration, so it
                // must be ticked again for every attempt.
                error_msg++;

                termsAndConditionsErrMsg.Text = "You must agree to the terms and conditions to register!";
                termsAndConditionsErrMsg.IsVisible = true;
            }
            else
            {
                termsAndConditionsErrMsg.IsVisible = false;
            }
            


            //Checks if all the necessary validations were passed . If all were passed , the relevant details are sent to the switch to be registered and a message indicating successful registration is shown
            if (error_msg == 0)
            {
                // Each ID field stays null unless one of the two selected positions maps to it.
                // The request therefore carries at most two ID values.
                string idCardNum = null;
                string birthCert = null;
                string driversPermitNum = null;
                string nis = null;
                string passport = null;

                string formattedPhoneNumber = phoneNum.Replace("-", "");

                // Cannot fail here: validation already reduced phoneNum to exactly 10 digits,
                // which always fits in a long.
                long phoneNumberAsL = Convert.ToInt64(formattedPhoneNumber);

                if (accountNum.Length == 11)
                {
                    // Eleven-digit numbers lose their last three digits, so "00038382001" is sent
                    // as "00038382". Eight-digit numbers are sent unchanged.
                    accountNum= accountNum.Remove(accountNum.Length - 3, 3);
                }

                // Picks the index mapping from has_birth_cert. For example, with a birth
                // certificate, index 2 (BIR/TRN) fills nis; without one, index 1 fills nis. The
                // first picker wins through else-if, although the duplicate check already stops
                // both pickers naming one type.
                if (has_birth_cert == true)
                {
                    if (firstIdentificationPosition == 1)
                    {
                        birthCert = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 1)
                    {
                        birthCert = secondIdentification;
                    }

                    if (firstIdentificationPosition == 2)
                    {
                        nis = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 2)
                    {
                        nis = secondIdentification;
                    }

                    if (firstIdentificationPosition == 3)
                    {
                        driversPermitNum = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 3)
                    {
                        driversPermitNum = secondIdentification;
                    }

                    if (firstIdentificationPosition == 4)
                    {
                        idCardNum = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 4)
                    {
                        idCardNum = secondIdentification;
                    }

                    if (firstIdentificationPosition == 5)
                    {
                        passport = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 5)
                    {
                        passport = secondIdentification;
                    }
                }

                else
                {
                    // Mapping for lists without the birth certificate entry. Position -1 from a
                    // hidden second section matches none of these cases.
                    if (firstIdentificationPosition == 1)
                    {
                        nis = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 1)
                    {
                        nis = secondIdentification;
                    }

                    if (firstIdentificationPosition == 2)
                    {
                        driversPermitNum = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 2)
                    {
                        driversPermitNum = secondIdentification;
                    }

                    if (firstIdentificationPosition == 3)
                    {
                        idCardNum = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 3)
                    {
                        idCardNum = secondIdentification;
                    }

                    if (firstIdentificationPosition == 4)
                    {
                        passport = firstIdentification;
                    }
                    else if (secondIdentificationPosition == 4)
                    {
                        passport = secondIdentification;
                    }
                }



                // Request payload. The password here is the plain trimmed value, and
                // VerificationCode is sent empty.
                RegistrationDet memberItem = new RegistrationDet()
                {
                    Username = username,

                    Memberid = accountNum,

                    NationalID = idCardNum,
                    DriverPermit = driversPermitNum,
                    Passport = passport,
                    TaxNumber = nis,
                    BirthCertificate = birthCert,

                    Password = reg_password,

                    Phonenumber = phoneNumberAsL,

                    VerificationCode = ""
                };

                HelperClasses.ErrorResponse error = null;

                // Starts as the request object. SendRegistrationRequest replaces it through its
                // out parameter, and the replacement is what gets saved locally.
                RegistrationDet tempMemDet = memberItem;

                // The progress dialog is shown before the background call and hidden first on both
                // result branches.
                DependencyService.Get<IProgressInterface>().Show("Loading");

                // The blocking request runs on a worker thread. After the await, error and
                // tempMemDet hold whatever the call set through its out parameters.
                if (await Task.Run(() => HelperClasses.SendRegistrationRequest(memberItem, out error, out tempMemDet)) == true)
                {
                    DependencyService.Get<IProgressInterface>().Hide();

                    // Only the locally saved copy carries the AesCrypt-encrypted password. The
                    // request above carried the plain one.
                    string encrpted_password = AesCrypt.Encrypt(reg_password);

                    tempMemDet.Password = encrpted_password;

                    App.Database.SaveMemberDetails(tempMemDet);

                    await DisplayAlert("Registration", "Registration was successful!", "OK");

                    // Runs after the success alert is dismissed. It replaces any stored username
                    // with the one just registered.
                    StoreUsername();

                    // Clears the form for another use. The phone field goes back to its mask
                    // rather than to empty.
                    accountNumber.Text = null;
                    IdentificationForm1.SelectedIndex = 0;
                    IdentificationForm2.SelectedIndex = 0;
                    identificationValue1.Text = null;
                    identificationValue2.Text = null;
                    userName.Text = null;
                    phoneNo.Text = "(XXX) XXX-XXXX";
                    reg_pwd.Text = null;
                    confirm_reg_pwd.Text = null;
                    termsAndConditions.IsChecked = false;
                    await Navigation.PushModalAsync((new LoginPage()), false);
                }

                else
                {
                    DependencyService.Get<IProgressInterface>().Hide();

                    //Turned into a synchonous call for now because if there's an error with the phone number, checkMobStatSync
                    //Freezes when awaited asynchronously
                    string logoutMessage = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new ContentPage(), this, error.Message, false).Result;

                    // A null or empty result ends handling here. Only "not_specified" leads to a
                    // popup or toast; any other non-empty value gets no further handling in this
                    // method.
                    if (logoutMessage != null && logoutMessage.CompareTo("") != 0)
                    {
                        // The shared formatted message is cleared first, so that a message left
                        // over from an earlier failure cannot survive when the formatter returns
                        // null.
                        HelperClasses.formattedErrMsg = null;
                        HelperClasses.formattedErrMsg = HelperClasses.ErrorMsgRegFormatter(error);

                        if (logoutMessage.CompareTo("not_specified") == 0)
                        {
                            if (HelperClasses.formattedErrMsg != null)
                            {
                                // The popup is shown only when the formatter produced a message.
                                // Otherwise the raw error text appears as a toast.
                                ErrMsgPopUp errMsgPopUp = new ErrMsgPopUp(null, this);
                                await PopupNavigation.Instance.PushAsync(errMsgPopUp, true);
                            }
                            else
                            {
                                DependencyService.Get<IToast>().Show((error.Message));
                            }
                        }
                    }
                }
            }

            // Reached on every path that got past the busy guard, including validation failures,
            // so the button works again.
            this.IsBusy = false;
        }

        /// <summary>
        /// Dials the first branch that has a phone number. If there is none, it opens the find-us
        /// section.
        /// </summary>
        public void ContactPage()
        {
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            string phoneNumber = "";

            // Called synchronously before HelperClasses.AllLocations is read.
            HelperClasses.GetAllLocationsResults();

            Boolean has_phonenumber = false;

            List<HelperClasses.BranchLocation> phoneList = new List<HelperClasses.BranchLocation>();

            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    phoneList = HelperClasses.AllLocations.BranchLocations;//Stores the location list

                    // Sorted by Id, so the branch with the lowest Id and a non-blank number is
                    // chosen. For example, with Ids 3, 1 and 2, where Id 1 is blank, branch 2 is
                    // dialled.
                    phoneList = phoneList.OrderBy(BranchLocation => BranchLocation.Id).ToList();

                    for (int i = 0; i < phoneList.Count; i++)
                    {
                        // Numbers that are blank or only whitespace are skipped, but the untrimmed
                        // number is the one dialled.
                        if (phoneList[i].phoneNumber.Trim().Length > 0)
                        {
                            phoneNumber = phoneList[i].phoneNumber;

                            has_phonenumber = true;

                            break;
                        }
                    }

                    if (has_phonenumber)
                    {
                        // A tel: URI opens the device dialer with the number filled in.
                        Device.OpenUri(new Uri(String.Format("tel:{0}", phoneNumber)));

                        this.IsBusy = false;

                        return;
                    }
                }
            }

            // Fallback when the location list is null or empty, or when every number in it is
            // blank.
            DisplayFindUsSection();

            // DisplayFindUsSection is async void and is not awaited, so IsBusy clears before the
            // permission prompt or the page change finishes.
            this.IsBusy = false;
        }

        /// <summary>
        /// Clears the two location-helper flags, then checks location permission and asks for it
        /// only if it is not already granted. It navigates to the find-us pages only when
        /// permission ends up granted; otherwise the page stays as it is.
        /// </summary>
        public async void DisplayFindUsSection()
        {
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission permission = Permission.Location;

            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            if (status != PermissionStatus.Granted)
            {
                status = await HelperClasses.CheckPermissions(permission);
            }

            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        /// <summary>
        /// Keeps one stored username row: it saves directly when none exists, and otherwise deletes
        /// the existing row first. Although marked async, it runs synchronously because .Result
        /// blocks on each database task.
        /// </summary>
        public async void StoreUsername()
        {
            UserAdditionDet memberItem = new UserAdditionDet()
            {
                Username = username
            };

            UserAdditionDet user = App.UserAddDetDatabase.GetUserAddDetailsAsync().Result;

            if (user == null)
            {
                App.UserAddDetDatabase.SaveMemberDetails(memberItem);
            }

            //Clears the databse before anything if not blank
            else
            {
                int results = App.UserAddDetDatabase.DeleteMemberDetails(user).Result;

                // If the delete reports any count other than 1, the new username is not saved.
                if (results == 1)
                {
                    App.UserAddDetDatabase.SaveMemberDetails(memberItem);
                }
            }
        }

        //Checks if the password given is 5-32 characters long and contains at least one uppercase, one lowercase and a numeric character
        public static bool ValidatePassword(string password)
        {
            // The lookaheads need at least one digit, one lowercase letter and one uppercase
            // letter anywhere, and .{5,32} limits the length. "Abc12" passes, "abc12" fails for
            // lack of an uppercase letter, and "Abcde" fails for lack of a digit.
            string minMaxUpperLowerNumber = @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{5,32}$";

            // Null or empty input skips the regex and returns true, so callers must check for
            // emptiness themselves.
            if (!string.IsNullOrEmpty(password))
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(password, minMaxUpperLowerNumber))
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Strips non-digits and inserts hyphens as the number grows. Three or fewer digits come
        /// back unchanged.
        /// </summary>
        private string PhoneNumberFormatter(string value)
        {
            Regex pattern = new Regex(@"\D");
            value = pattern.Replace(value, string.Empty);

            if (value.Length > 3 && value.Length < 7)
            {
                // Four to six digits: "8685" becomes "868-5".
                value = string.Format("{0}-{1}", value.Substring(0, 3), value.Substring(3, (value.Length - 3)));

                return value;
            }
            else if (value.Length > 6 && value.Length < 11)
            {
                // Seven to ten digits: "8685550" becomes "868-555-0", and "8685550100" becomes
                // "868-555-0100".
                value = string.Format("{0}-{1}-{2}", value.Substring(0, 3), value.Substring(3, 3), value.Substring(6));

                return value;
            }
            else if(value.Length > 10)
            {
                // Only one trailing digit is dropped. Eleven digits, "86855501001", become
                // "868-555-0100", while twelve digits would keep five after the second hyphen.
                value = value.Remove(value.Length - 1, 1);

                value = string.Format("{0}-{1}-{2}", value.Substring(0, 3), value.Substring(3, 3), value.Substring(6));

                return value;
            }

            else
            {
                return value;
            }
        }

        private void AccountNumberInfoTapped(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            // DisplayAlert is not awaited, so IsBusy clears straight away instead of waiting for
            // the alert to close.
            DisplayAlert("Account Number Tip", "Your member account number can be either eight or eleven digits.\nEg.00039393 or 00038382001", "OK");

            this.IsBusy = false;
        }

        //Method that runs aftr a user has tapped the info button and shows a pop-up with a message about creating a password
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            // Not awaited either. The limits stated in this tip match the regex in
            // ValidatePassword.
            DisplayAlert("Password Tip", "Your password must be at least 5 characters and no more than 32 characters.\nIt must include at least one upper case letter, one lower case letter and one numeric digit", "OK");

            this.IsBusy = false;
        }

        public async void termsAndConditionsTapped(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            // Sets the shared page marker to 2 before navigating away. The constructor resets this
            // marker only when it holds 4.
            HelperClasses.termsAndConditionsPg = 2;

            // Two serials show the terms in a web view page. Every other serial uses
            // TermsAndConditionsPage.
            if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0 || HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0)
            {
                await HelperClasses.SetCurrentPageMain(new BraroFen.Views.WebViewPage(), false);
            }

            else
            {
                await HelperClasses.SetCurrentPageMain(new TermsAndConditionsPage(), false);
            }

            this.IsBusy = false;
        }

        private void TappedDownArrowForIdForm1(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            // Tapping the arrow image gives the picker focus, which opens its list.
            IdentificationForm1.Focus();

            this.IsBusy = false;
        }

        private void TappedDownArrowForIdForm2(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;

            IdentificationForm2.Focus();

            this.IsBusy = false;
        }

        private void IdentificationForm2_PropertyChanging(object sender, EventArgs e)
        {
            // Moves focus from the second picker to its number box, so the user can type the ID
            // right after choosing a type.
            identificationValue2.Focus();
        }

        private void IdentificationForm1_PropertyChanging(object sender, EventArgs e)
        {
            identificationValue1.Focus();
        }

        private void OnPhoneNumberTextChanged(object sender, TextChangedEventArgs args)
        {
            // The mask keeps a fixed length: deletions turn a character back into X and insertions
            // overwrite one character. Every change made here raises TextChanged again, and that
            // event lands in the is_set branch.
            int difference_position = 0;

            if (is_set == false)
            {
                // OldTextValue is null on the first assignment, such as the mask set in the
                // constructor, and that change is left alone.
                if(args.OldTextValue != null)
                {
                    if (args.NewTextValue.Length < args.OldTextValue.Length)
                    {
                        difference_position = phoneNo.CursorPosition;

                        StringBuilder sb = new StringBuilder(args.OldTextValue);

                        // E.g. old "(86X) XXX-XXXX" with the cursor at 3 gives sb[2] = 'X', i.e.
                        // "(8XX) XXX-XXXX". A cursor of 0 leaves the old text as it was.
                        if (difference_position > 0)
                        {
                            sb[difference_position - 1] = 'X';
                        }

                        is_set = true;

                        phoneNo.Text = sb.ToString();

                        // Puts the cursor on the restored X, but never before position 0.
                        cp = Math.Max(difference_position - 1, 0);

                        phoneNo.CursorPosition = cp;
                    }

                    else
                    {
                        // Counts the matching leading characters and adds 1 to get the 1-based
                        // position of the first change, capped at the old length so the index
                        // stays in range. Example: old "(XXX) XXX-XXXX", user types 8 after "("
                        // giving "(8XXX) XXX-XXXX"; one character matches, so the position is 2.
                        difference_position = Math.Min(args.OldTextValue.Zip(args.NewTextValue, (c1, c2) => c1 == c2).TakeWhile(b => b).Count() + 1, args.OldTextValue.Length);

                        StringBuilder sb = new StringBuilder(args.OldTextValue);

                        // Copies the typed character over the old one at that position without
                        // shifting the rest. Continuing the example, sb[1] becomes '8', giving
                        // "(8XX) XXX-XXXX".
                        sb[difference_position - 1] = args.NewTextValue[difference_position - 1];

                        is_set = true;

                        phoneNo.Text = sb.ToString();

                        // Places the cursor just after the overwritten character, at 2 in the
                        // example.
                        cp = difference_position;

                        phoneNo.CursorPosition = cp;
                    }
                }
            }

            else
            {
                // Echo of the handler's own assignment. is_set is cleared so the next event counts
                // as user input again.
                is_set = false;

                if(removed_one == false)
                {
                    // A stored position of 0 is never applied again here.
                    if (cp > 0)
                    {
                        removed_one = true;

                        phoneNo.CursorPosition = cp;
                    }
                }

                else
                {
                    removed_one = false;
                }
            }
        }
    }
}
