/*
 * Builds the letter request form: two pickers are filled from HelperClasses.loginResults, each
 * with a placeholder at index 0, and the user enters a recipient or company plus an address. On
 * submit the inputs are validated, the choices are stored in HelperClasses.letterItem, and a
 * confirmation popup is pushed that receives this page. IsBusy guards each handler so repeated
 * taps are ignored while one is running. List rows get alternating background colours as their
 * cells appear.
 */
using Rg.Plugins.Popup.Services;
using Plugin.DeviceInfo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestLetters : ContentPage
    {
        /// <summary>
        /// Flips on every appearing cell, so the colours alternate in the order cells appear, not
        /// by their index in the list.
        /// </summary>
        private bool isRowEven = new bool();
        public RequestLetters()
        {
            InitializeComponent();
            Title = "Request Letters";
            // Both fill methods read HelperClasses.loginResults directly, so it must already be
            // loaded when this page is constructed.
            showLetters();
            showBranch();
        }

        private async void LetterBtn_ClickedAsync(object sender, EventArgs e)
        {
            if (!HelperClasses.CheckConnectivity(this)) return;
            // Because this handler awaits the popup push, the IsBusy check stops a second tap from
            // validating and pushing another popup meanwhile.
            if (IsBusy)
                return;
            IsBusy = true;

            // This value is passed to the confirmation page unchanged and is always 1 here.
            int sendEmail = 1;
            int err_count = 0;
            string company_name = comp.Text;
            string recipient = recip.Text;
            string address = raddress.Text;
            int letterPosition = LetterList.SelectedIndex;
            int branchPosition = BranchList.SelectedIndex;

            // The check fails only when both names are empty; a company alone is enough, and the
            // 25-character limit applies only to a non-null recipient.
            if ((String.IsNullOrEmpty(recipient)) && (String.IsNullOrEmpty(company_name)))
            {
                err_count++;
                recipientErrorMsg.Text = "Please enter a name for recipient or company";
                recipientErrorMsg.IsVisible = true;
            }
            else if(recipient != null && recipient.Length > 25)
            {
                err_count++;
                recipientErrorMsg.Text = "The name for the recipient should not exceed 25 characters.";

                recipientErrorMsg.IsVisible = true;
            }
            else
            {
                recipientErrorMsg.IsVisible = false;
            }

            if(String.IsNullOrEmpty(address))
            {
                err_count++;
                addressErrorMsg.IsVisible = true;
            }
            else
                addressErrorMsg.IsVisible = false;

            // Index 0 is the placeholder entry, so it counts as no letter chosen.
            if (LetterList.SelectedIndex == 0)
            {
                err_count++;
                letterPickerErrMsg.Text = "Please select the type of letter requesting";
                letterPickerErrMsg.IsVisible = true;
            }
            else
            {
                letterPosition = LetterList.SelectedIndex;
                letterPickerErrMsg.IsVisible = false;
            }

            if (BranchList.SelectedIndex == 0)
            {
                err_count++;
                branchPickerErrMsg.Text = "Please select a branch to collect the letter";
                branchPickerErrMsg.IsVisible = true;
            }
            else
            {
                branchPosition = BranchList.SelectedIndex;
                branchPickerErrMsg.IsVisible = false;
            }

            if (err_count == 0)
            {
                // Picker indexes are one ahead of the lists because of the placeholder: selecting
                // index 3 maps to Letters[2] and Branches[2].
                HelperClasses.letterItem = new HelperClasses.LetterSubmission()
                {
                    LetterSpecifics = HelperClasses.loginResults.Letters[letterPosition - 1],
                    PickupLocation = HelperClasses.loginResults.Branches[branchPosition - 1],
                    Recipient = recipient,
                    Address = address,
                    CompanyName = company_name
                };

                LettersConfirmationPage lettersConfirmationPage = new LettersConfirmationPage(this,sendEmail);
                await PopupNavigation.Instance.PushAsync(lettersConfirmationPage);
            }

            // Reached on both outcomes, after the push completes or after validation fails, so the
            // page is usable again either way.
            IsBusy = false;
        }

        private void showLetters()
        {
            // The placeholder is added and selected first so that SelectedIndex 0 means nothing is
            // chosen, matching the check in the submit handler.
            LetterList.Items.Add("Select the type of Letter");
            LetterList.SelectedIndex = 0;
            for (var i = 0; i < HelperClasses.loginResults.Letters.Count; ++i)
            {
                LetterList.Items.Add(HelperClasses.loginResults.Letters[i].Description);
            }
        }
        private void showBranch()
        {
            BranchList.Items.Add("Select Branch");
            BranchList.SelectedIndex = 0;
            for (var i = 0; i < HelperClasses.loginResults.Branches.Count; ++i)
            {
                BranchList.Items.Add(HelperClasses.loginResults.Branches[i].Name);
            }
        }
        /// <summary>
        /// Puts the form back to its starting state: empty text fields and both pickers on their
        /// placeholders.
        /// </summary>
        public void ClearLetReqFormDets()
        {
            comp.Text = "";
            recip.Text = "";
            raddress.Text = "";
            BranchList.SelectedIndex = 0;
            LetterList.SelectedIndex = 0;
        }
        
        public void UnFocusFormDets()
        {
            BranchList.Unfocus();
            LetterList.Unfocus();
        }
        private void CancelBtn_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            recip.Text = "";
            raddress.Text = "";
            BranchList.SelectedIndex = 0;
            LetterList.SelectedIndex = 0;
            IsBusy = false;
        }
        private void ViewCell_Appearing(object sender, EventArgs e)
        {
            ViewCell cell = (ViewCell)sender;
            // Only a cell whose view still has the default background is coloured, so reappearing
            // cells keep their first colour, but the flag flips either way.
            if (cell.View != null && cell.View.BackgroundColor == default(Color))
            {
                if (isRowEven)
                {
                    cell.View.BackgroundColor = Color.FromHex("#eef7fa");
                }
                else
                {
                    cell.View.BackgroundColor = Color.FromRgb(255, 218, 185);
                }
            }
            isRowEven = !isRowEven;
        }

        private void TappedDownArrowForLetter(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Focusing the picker opens it, so tapping the arrow acts like tapping the picker
            // itself.
            LetterList.Focus();
            IsBusy = false;
        }
        private void TappedDownArrowBranchList(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            BranchList.Focus();
            IsBusy = false;
        }
        public void LetterListPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the picker hides the soft keyboard through the platform
            // IKeyboardHelper resolved by DependencyService.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }
        void BranchListPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }
    }
}
