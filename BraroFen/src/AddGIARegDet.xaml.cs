/*
 * Shows a registration popup that collects a phone number and email address, checks them and the
 * terms checkbox, and hands valid values to the login page. On a valid submit it writes the values
 * into the shared HelperClasses.RegItem, calls loginPage.SendGIARegDetails, and closes itself.
 * Opening the terms saves the typed entries and a page flag in HelperClasses static fields, and
 * the constructor restores them when that flag reads 3. IsBusy blocks overlapping handler runs
 * from repeated taps.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddGIARegDet : Rg.Plugins.Popup.Pages.PopupPage
    {
        LoginPage loginPage = null;
        RegistrationDet RegItem = new RegistrationDet();
        public AddGIARegDet(LoginPage loginPage, bool reregisteration)
        {
            this.loginPage = loginPage;
            InitializeComponent();

            // On screens 320 units wide or narrower, both terms labels shrink by one font size.
            double width = Application.Current.MainPage.Width;
            if (width <= 320)
            {
                termsAndConditionsTxt.FontSize = termsAndConditionsTxt.FontSize - 1;
                termsAndConditionsTxt2.FontSize = termsAndConditionsTxt2.FontSize - 1;

            }

            if (reregisteration)
            {
                RegPrompt.IsVisible = true;
            }
            else
                RegPrompt.IsVisible = false;

            // Restores the entries saved by termsAndConditionsTapped, then resets the flag and
            // saved values so a later open starts empty.
            if (HelperClasses.termsAndConditionsPg == 3)
            {
                phoneNo.Text = HelperClasses.phoneNumStr;
                userName.Text = HelperClasses.usernameStr;
                termsAndConditions.IsChecked = HelperClasses.giaCheckBox;

                HelperClasses.termsAndConditionsPg = 0;
                HelperClasses.phoneNumStr = "";
                HelperClasses.usernameStr = "";
                HelperClasses.giaCheckBox = false;
            }

        }

        async void CancelBtnClicked(object sender, EventArgs e)
        {
            // Ignores taps while another handler is still running, so the popup is not popped
            // twice.
            if (IsBusy) return;
            IsBusy = true;

            await Navigation.PopPopupAsync(true);
            IsBusy = false;
        }

        void SubmitBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            // Counts failed checks; every check runs, so all error messages show at once, and the
            // form submits only when the count is zero.
            int error = 0;

            var phoneNumStr = phoneNo.Text;
            string username = userName.Text;

            if (phoneNumStr == null || phoneNumStr == "")
            {
                error++;
                phoneNoErrorMsg.Text = "Enter your phone number";
                phoneNoErrorMsg.IsVisible = true;
            }
            else
            {
                phoneNumStr = phoneNumStr.Trim();
                // Keeps only digits, so "(555) 555-0100" becomes "5555550100", whose length of 10
                // passes the next check.
                phoneNumStr = new string(phoneNumStr.Where(char.IsDigit).ToArray());

                if (phoneNumStr.Length != 10)
                {
                    error++;
                    phoneNoErrorMsg.Text = "Enter a valid phone number. Eg. (555) 555-0100";
                    phoneNoErrorMsg.IsVisible = true;
                }
                else
                {
                    phoneNoErrorMsg.IsVisible = false;
                }

            }

            if (username == null || username == "")
            {
                error++;
                userNameErrorMsg.Text = "Enter your email address";
                userNameErrorMsg.IsVisible = true;
            }
            else
            {

                username = username.Trim();
                try
                {
                    // The MailAddress constructor throws on a malformed address, so any exception
                    // here counts as an invalid email; the object itself is not used.
                    System.Net.Mail.MailAddress m = new System.Net.Mail.MailAddress(username);
                    userNameErrorMsg.IsVisible = false;
                }
                catch (Exception)
                {
                    error++;
                    userNameErrorMsg.Text = "Enter a valid email address. Eg john@example.com";
                    userNameErrorMsg.IsVisible = true;
                }
            }

            if (termsAndConditions.IsChecked == false)
            {
                error ++;
                termsAndConditionsErrMsg.Text = "You must agree to the terms and conditions to register!";
                termsAndConditionsErrMsg.IsVisible = true;
            }
            else
                termsAndConditionsErrMsg.IsVisible = false;

            if (error == 0)
            {
                //clear the phone num of hyphens
                var phoneNumStr2 = phoneNumStr.Replace("-", "");
                // The string holds exactly 10 digits here, so it always parses and fits in an
                // Int64.
                Int64 phoneNumInt = Convert.ToInt64(phoneNumStr2);
                HelperClasses.RegItem.Phonenumber = phoneNumInt; //set the phone number to the reg item once validation is complete        

                // Stores the trimmed address, not the raw text from the entry.
                HelperClasses.RegItem.Username = username; //set the email to the reg item once validation is complete

                IsBusy = false;
                loginPage.SendGIARegDetails(); 

                Navigation.PopPopupAsync(true);
            }

            IsBusy = false;
        }

        public async void termsAndConditionsTapped(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            // Marks that the terms were opened from this form, and copies the current entries into
            // static fields, since this popup may be closed while the terms show.
            HelperClasses.termsAndConditionsPg = 1;

            HelperClasses.phoneNumStr = phoneNo.Text; 
            HelperClasses.usernameStr = userName.Text;
            HelperClasses.giaCheckBox = termsAndConditions.IsChecked;

            // For these two serial values the terms open as a full main page and this popup
            // closes; for any other serial they open as a popup stacked on this one.
            if (HelperClasses.companyDetails.serial.CompareTo("083-570-ucp") == 0 ||
                HelperClasses.companyDetails.serial.CompareTo("061-501-ucp") == 0 )
           {
                await HelperClasses.SetCurrentPageMain(new Views.WebViewPage(), false);
                await Navigation.PopPopupAsync(true);
           }
            else
            {
                TermsAndConditionsPopUp termsAndConditionsPopUp = new TermsAndConditionsPopUp();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(termsAndConditionsPopUp,true);
            }



            IsBusy = false;
        }
        
    }
}
