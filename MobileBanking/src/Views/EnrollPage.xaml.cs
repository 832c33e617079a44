/*
 * Chains the enrollment form's text entries so that finishing one (its Completed event, usually
 * raised by the keyboard's return key) moves focus to the next, in a fixed order from account
 * number through the security answers. The constructor builds the XAML controls, then subscribes
 * one handler per entry, and each handler only calls Focus on the entry that follows it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnrollPage : ContentPage
    {
        public EnrollPage()
        {
            // This must run before the subscriptions below, because it creates the named entry
            // fields from the XAML; subscribing first would touch null fields.
            InitializeComponent();

            // The order of these lines does not set the focus order; each handler's target does.
            AccountNumberEntry.Completed += AccountNumberEntry_Completed;
            LastNameEntry.Completed += LastNameEntry_Completed;
            Last4SsnEntry.Completed += Last4SsnEntry_Completed;
            EmailAddressEntry.Completed += EmailAddressEntry_Completed;
            EmailAddressRepeatEntry.Completed += EmailAddressRepeatEntry_Completed;
            UsernameEntry.Completed += UsernameEntry_Completed;
            PasswordEntry.Completed += PasswordEntry_Completed;
            PasswordRepeatEntry.Completed += PasswordRepeatEntry_Completed;
            FirstSecurityAnswerEntry.Completed += FirstSecurityAnswerEntry_Completed;
            SecondSecurityAnswerEntry.Completed += SecondSecurityAnswerEntry_Completed;
        }

        private void AccountNumberEntry_Completed(object sender, System.EventArgs e)
        {
            LastNameEntry.Focus();
        }

        private void LastNameEntry_Completed(object sender, System.EventArgs e)
        {
            Last4SsnEntry.Focus();
        }

        private void Last4SsnEntry_Completed(object sender, System.EventArgs e)
        {
            EmailAddressEntry.Focus();
        }

        private void EmailAddressEntry_Completed(object sender, System.EventArgs e)
        {
            EmailAddressRepeatEntry.Focus();
        }

        private void EmailAddressRepeatEntry_Completed(object sender, System.EventArgs e)
        {
            UsernameEntry.Focus();
        }

        private void UsernameEntry_Completed(object sender, System.EventArgs e)
        {
            PasswordEntry.Focus();
        }

        private void PasswordEntry_Completed(object sender, System.EventArgs e)
        {
            PasswordRepeatEntry.Focus();
        }
        /// <summary>
        /// Confirming the password moves the user on to the security answers.
        /// </summary>
        private void PasswordRepeatEntry_Completed(object sender, System.EventArgs e)
        {
            FirstSecurityAnswerEntry.Focus();
        }

        private void FirstSecurityAnswerEntry_Completed(object sender, System.EventArgs e)
        {
            SecondSecurityAnswerEntry.Focus();
        }

        private void SecondSecurityAnswerEntry_Completed(object sender, System.EventArgs e)
        {
            // The chain ends here: nothing in this class handles completing
            // ThirdSecurityAnswerEntry, so focus stays there.
            ThirdSecurityAnswerEntry.Focus();
        }
    }
}
