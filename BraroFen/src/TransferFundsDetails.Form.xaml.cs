using System;
using System.Linq;
using System.Text.RegularExpressions;
using Plugin.Connectivity.Abstractions;
using Permission = Plugin.Permissions.Abstractions.Permission;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.ComponentModel;
using System.Globalization;

namespace BraroFen
{
    public partial class TransferFundsDetails : ContentPage
    {
        /// <summary>
        /// Displays the find us tabbed page
        /// </summary>
        public async void DisplayFindUsSection()
        {
            // Unset the flag.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();

            // Unset the loggedIn flag.
            DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            // Permission status for determining current location.
            var CurrentPermission = Permission.Location;
            // Check the current status first so the permission prompt appears only when access is
            // not already granted.
            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);

            // If permission is not already granted, request permission.
            if(status != PermissionStatus.Granted)
            {
                // The find us page opens only if this request ends as Granted. Otherwise the
                // method returns after both flags have already been unset.
                status = await HelperClasses.CheckPermissions(CurrentPermission);
            }

            // If permission is granted,set the main page.
            if (status == PermissionStatus.Granted)
            {
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }
        }

        /// <summary>
        /// Clears the values in the transfer x to y list boxes and the amount string.
        /// </summary>
        public void ClearTransFundsDet()
        {
            // Both pickers are reset before the destination index is read below. The due-date
            // panel therefore reflects the first entry after a clear.
            this.fromAccountPicker.SelectedIndex = 0;
            this.destinationAccountPicker.SelectedIndex = 0;
            if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
            {
                if (transfer_type == 3)
                {
                    int index = this.destinationAccountPicker.SelectedIndex;
                    if(index > -1)
                    {
                        // DateTime.MinValue marks a loan with no next payment date, so the
                        // due-date and amount-due rows are hidden.
                        if (FundsTransferToList[index].NextPaymentDate == DateTime.MinValue)
                        {
                            this.dueDateGrid.IsVisible = false;
                            this.loanAmtDueGrid.IsVisible = false;
                        }
                        else
                        {
                            this.dueDateGrid.IsVisible = true;
                            this.loanAmtDueGrid.IsVisible = true;
                            // The displayed date is built from the month abbreviation,
                            // HelperClasses.Ordinal of the day and the four-digit year.
                            string fmtedDate = string.Format("{0} {1}, {2}", FundsTransferToList[index].NextPaymentDate.ToString("MMM"), HelperClasses.Ordinal(FundsTransferToList[index].NextPaymentDate.Date.Day), FundsTransferToList[index].NextPaymentDate.Date.ToString("yyyy"));

                            // A fixed en-US culture makes the repayment amount show in dollar
                            // format whatever the device culture is. For example, 1234.5 shows as
                            // "$1,234.50".
                            this.repaymentAmt.Text = FundsTransferToList[index].RepaymentAmount.ToString("C", new System.Globalization.CultureInfo("en-US"));
                            this.nextPaymentDate.Text = fmtedDate;
                        }
                    }
                    else
                    {
                        this.dueDateGrid.IsVisible = false;
                        this.loanAmtDueGrid.IsVisible = false;
                    }                    
                }
            }
            else 
            {
                // The loan due details are shown only for this serial; every other serial hides
                // them.
                this.dueDateGrid.IsVisible = false;
                this.loanAmtDueGrid.IsVisible = false;
            }
            this.memberAccountNum.Text = null;
            // Clearing removes the preset highlight backgrounds but leaves the button text colours
            // unchanged.
            this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.amtValue.Text = null;
            this.amtEntry.Text = null;
        }

        /// <summary>
        /// Tapped Gesture recognizer event handler.
        /// Opens the provided uri in the browser.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="args">event arguments</param>
        private void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // The image's ClassId carries the link to open. new Uri throws if that value is not an
            // absolute URI.
            Image s = (Image)sender;
            var uri = s.ClassId;
            Device.OpenUri(new Uri(uri));
        }

        /// <summary>
        /// Occurs when Val1 is clicked.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Event arguments.</param>
        public void OnVal1Clicked(object sender, EventArgs e)
        {
            // Set this flag before amtEntry.Text changes, because that change raises
            // OnAmtEntryTextChanged. The flag tells that handler the amount came from a preset
            // button, so it keeps this button highlighted and leaves amtValue as it is.
            predetermined_val = true;

            // Change the background colour of this button to dark.
            this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            // Set the text on the text label below this button to its text.
            this.amtValue.Text = this.val1.Text;

            // Remove the $ sign from the beginning of the string for the arithmetic operations.
            string amountAsStr = amtValue.Text.Replace("$","");

            // Display the amount string
            this.amtEntry.Text = amountAsStr;

            // Change the text colour of this button to white.
            this.val1.TextColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxTextColor);

            this.val2.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val3.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val4.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            
            // Set the background colours of the other buttons to white.
            this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
        }

        /// <summary>
        /// Occurs when Val2 is clicked.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Event arguments.</param>
        public void OnVal2Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;
            // Change the background colour of this button to dark.
            this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            // Set the text on the text label below this button to its text.
            this.amtValue.Text = this.val2.Text;

            // Remove the $ sign from the beginning of the string for the arithmetic operations.
            string amountAsStr = amtValue.Text.Replace("$", "");

            // Display the amount string
            this.amtEntry.Text = amountAsStr;

            // Change the text colour of this button to white.
            this.val2.TextColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            this.val1.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val3.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val4.TextColor = Xamarin.Forms.Color.FromHex("#000000");

            // Set the background colours of the other buttons to white.
            this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
        }

        /// <summary>
        /// Occurs when Val3 is clicked.
        /// </summary>
        /// <param name="sender">object that invoked the event</param>
        /// <param name="e">event arguments</param>
        public void OnVal3Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;
            // Change the background colour of this button to dark.
            this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            // Set the text on the text label below this button to its text.
            this.amtValue.Text = this.val3.Text;

            // Remove the $ sign from the beginning of the string for the arithmetic operations.
            string amountAsStr = amtValue.Text.Replace("$", "");

            // Display the amount string
            this.amtEntry.Text = amountAsStr;

            // Change the text colour of this button to white.
            this.val3.TextColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            this.val1.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val2.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val4.TextColor = Xamarin.Forms.Color.FromHex("#000000");

            // Set the background colours of the other buttons to white.
            this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
        }

        /// <summary>
        /// Occurs when Val4 is clicked.
        /// </summary>
        /// <param name="sender">object that invoked the event</param>
        /// <param name="e">event arguments</param>
        public void OnVal4Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;
            // Change the background colour of this button to dark.
            this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            // Set the text on the text label below this button to its text.
            this.amtValue.Text = this.val4.Text;

            // Remove the $ sign from the beginning of the string for the arithmetic operations.
            string amountAsStr = amtValue.Text.Replace("$", "");

            // Display the amount string
            this.amtEntry.Text = amountAsStr;

            // Change the text colour of this button to white.
            this.val4.TextColor = Xamarin.Forms.Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            this.val1.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val2.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val3.TextColor = Xamarin.Forms.Color.FromHex("#000000");

            // Set the background colours of the other buttons to white.
            this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
        }

        /// <summary>
        /// Occurs when the amtEntry text changes.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnAmtEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is true only when a preset value button has just written amtEntry. Typed
            // input reaches this branch, mirrors the entry into amtValue with a "$" prefix and
            // clears every button highlight.
            if (!predetermined_val)
            {
                // Sets the value of the description text below the recipients column.
                this.amtValue.Text = "$" + this.amtEntry.Text;

                // Change the text colour of all the val buttons to black. 
                this.val1.TextColor = Xamarin.Forms.Color.FromHex("#000000");
                this.val2.TextColor = Xamarin.Forms.Color.FromHex("#000000");
                this.val3.TextColor = Xamarin.Forms.Color.FromHex("#000000");
                this.val4.TextColor = Xamarin.Forms.Color.FromHex("#000000");

                this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            }
            // Clear the flag after each change so that the next keystroke is treated as typed
            // input again.
            predetermined_val = false;
        }

        /// <summary>
        /// Occurs when the submit button is clicked.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Event arguments.</param>
        private async void SubmitBtn_ClickedAsync(object sender, EventArgs e)
        {
            // Checking connectivity before scrolling.
            if (!HelperClasses.CheckConnectivity(this)) return;

            // IsBusy blocks a second submit while validation runs or the popup opens. It is
            // cleared at the end whether or not the popup was shown. The connectivity check runs
            // before this, so an offline tap never sets IsBusy.
            if (IsBusy) return;
            IsBusy = true;
             // Digits only. An empty or null number never reaches this match because it is caught
             // earlier.
             Regex regex = new Regex("^[0-9]+$");

            // is_loan ends as 2 for types 1 and 2, 1 for types 3 and 4, and stays 0 for any other
            // type. It is passed on to the confirmation data.
            int is_loan = 0;
            int error_msg = 0;
            int frmPos = 0;
            int destPos = 0;
            string amountAsStr = "";
            double amt = 0.0;
            string memAccNum = "";
            string memFirstName = "";
            string memLastName = "";

            // This is overwritten with 1 before use, so the confirmation always receives 1.
            int email_confirmation = -1;
            frmPos = this.fromAccountPicker.SelectedIndex;
            destPos = this.destinationAccountPicker.SelectedIndex;

            // If destination account has not been selected.
            if (destPos == -1)
            {
                error_msg += 1;
                this.destinationAccountPickerErrMsg.IsVisible = true;
            }
            else 
            {
                this.destinationAccountPickerErrMsg.IsVisible = false;
            }

            // If from account has not been selected.
            if (frmPos == -1)
            {
                error_msg += 1;
                this.fromAccountPickerErrMsg.IsVisible = true;
            }
            else 
            {
                this.fromAccountPickerErrMsg.IsVisible = false;
            }

            // Both choices have been made.
            if ((destPos > -1) && (frmPos > -1))
            {
                // If both the from and destination accounts are the same. Only applied when transferring to the same member.
                if (FundsTransferToList[destPos].Product.CompareTo(FundsTransferFromList[frmPos].Product) == 0 && transfer_type == 1 
                    && FundsTransferToList[destPos].SubAccount == FundsTransferFromList[frmPos].SubAccount)
                {
                    error_msg += 1;
                    this.accountErrorMsg.IsVisible = true;
                }
                else 
                {
                    this.accountErrorMsg.IsVisible = false;
                }
            }

            // Get the amount text.
            amountAsStr = this.amtValue.Text ?? "";
            // Remove the currency from the text.
            amountAsStr = amountAsStr.Replace("$", "");
            // Remove the commas in the text.
            amountAsStr = amountAsStr.Replace(",", "");

            // If the entry is empty.
            if (amountAsStr.Length == 0)
            {
                error_msg += 1;
                this.amtErrorMsg.Text = "Enter a value for amount.";
                this.amtErrorMsg.IsVisible = true;
            }
            else
            {
                // Hide the amount errmsg label.
                this.amtErrorMsg.IsVisible = false;
                // Set the amount value.
                if (!Double.TryParse(amountAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out amt) || amt <= 0)
                {
                    error_msg += 1;
                    this.amtErrorMsg.Text = "Enter a value for amount.";
                    this.amtErrorMsg.IsVisible = true;
                }
                // Check to make sure the amount is not greater than 999 999 999.99.
                // If greater than 999 999 999.99 tell the user that it is an error. 
                // This is to ensure that operations in the back end do not overflow.
                else if (amt > 999999999.99)
                {
                    error_msg += 1;
                    this.amtErrorMsg.Text = "Amount cannot exceed the value of $999999999.99.";
                    this.amtErrorMsg.IsVisible = true;
                }
            }

            // If the transfer type is 2 or 4.
            if ( this.transfer_type == 2 || this.transfer_type == 4)
            {
                // Get the member account number.
                memAccNum = this.memberAccountNum.Text;
                // Check to see if a value is entered.
                if ((memAccNum == null) || (memAccNum == ""))
                {
                    error_msg += 1;
                    this.memberErrorMsg.Text = "Enter the member account number of the person expected to receive the funds.Eg. 01293947001";
                    this.memberErrorMsg.IsVisible = true;
                }
                else if (!regex.IsMatch(memAccNum))
                {
                    error_msg += 1;
                    this.memberErrorMsg.Text = "Enter the member account number of the person expected to receive the funds.Eg. 01293947001";
                    this.memberErrorMsg.IsVisible = true;
                }
                // The member account number has all of the 11 digits.
                // Check to see if the sub account is not correct.
                else if (memAccNum.Length == 11)
                {
                    // An 11-digit number ends in a three-digit sub account, and only 1 to 9 is
                    // accepted. For example, "01293947005" gives "005", which is 5 and valid.
                    // "…000" gives 0 and "…010" gives 10, and both are rejected.
                    string subac = memAccNum.Substring(memAccNum.Length - 3);
                    long subacAsInt = Convert.ToInt64(subac);
                    if (subacAsInt == 0 || subacAsInt > 9)
                    {
                        error_msg += 1;
                        this.memberErrorMsg.Text = "Enter a valid member account number for the person expected to receive the funds.Eg. 01293947001";
                        this.memberErrorMsg.IsVisible = true;
                    }
                    else 
                    {
                        this.memberErrorMsg.IsVisible = false;
                    }
                }
                // When the number has at most 8 digits, pad it to 8 with zeros and append the default sub account.
                else if (memAccNum.Length <= 8)
                {
                    // Short numbers become the 8-digit member part followed by sub account 001.
                    // For example, "1234" becomes "00001234001".
                    memAccNum = memAccNum.PadLeft(8, '0');
                    memAccNum = memAccNum + "001";
                    this.memberErrorMsg.IsVisible = false;
                }
                else 
                {
                    error_msg += 1;
                    this.memberErrorMsg.Text = "Enter the member account number of the person expected to receive the funds.Eg. 01293947001";
                    this.memberErrorMsg.IsVisible = true;
                }

                // Recipient names are required and validated only for this serial. For other
                // serials, memFirstName and memLastName stay "" and are sent that way.
                if (HelperClasses.companyDetails.serial.CompareTo("101-610-lnx") == 0)
                {
                    memFirstName = this.memFirstNameVal.Text;
                    memLastName = this.memLastNameVal.Text;

                    // If first name not entered, throw a prompt
                    if ((memFirstName == null) || (memFirstName == "") || (memFirstName.Length == 0))
                    {
                        error_msg += 1;
                        this.firstNameErrorMsg.Text = "Enter the first name of the person expected to receive the funds.";
                        this.firstNameErrorMsg.IsVisible = true;
                    }
                    else
                    {
                        // Remove leading and trailing white spaces
                        memFirstName = memFirstName.Trim();

                        // The length limit is applied after trimming, so surrounding spaces do not
                        // count toward the 26 characters.
                        if (memFirstName.Length > 26)
                        {
                            error_msg += 1;
                            this.firstNameErrorMsg.Text = "The member's first name should not exceed 26 characters";
                            this.firstNameErrorMsg.IsVisible = true;
                        }
                        // Check if string contains numbers, is not allowed
                        else if (memFirstName.Any(char.IsDigit))
                        {
                            error_msg += 1;
                            this.firstNameErrorMsg.Text = "Please enter a valid member's first name";
                            this.firstNameErrorMsg.IsVisible = true;
                        }
                        else
                        {
                            this.firstNameErrorMsg.IsVisible = false;
                        }
                    }

                    // Validate last name

                    if ((memLastName == null) || (memLastName == "") || (memLastName.Length == 0))
                    {
                        error_msg += 1;
                        this.lastNameErrorMsg.Text = "Enter the last name of the person expected to receive the funds.";
                        this.lastNameErrorMsg.IsVisible = true;
                    }
                    else
                    {
                        // Remove leading and trailing white spaces.
                        memLastName = memLastName.Trim();

                        // The length limit is applied after trimming, so surrounding spaces do not
                        // count toward the 31 characters.
                        if (memLastName.Length > 31)
                        {
                            error_msg += 1;
                            this.lastNameErrorMsg.Text = "The member's last name should not exceed 31 characters.";
                            this.lastNameErrorMsg.IsVisible = true;
                        }
                        else if (memLastName.Any(char.IsDigit))
                        {
                            error_msg += 1;
                            this.lastNameErrorMsg.Text = "Please enter a valid member's last name";
                            this.lastNameErrorMsg.IsVisible = true;
                        }
                        else
                        {
                            this.lastNameErrorMsg.IsVisible = false;
                        }
                    }
                }
            }

            // Email confirmation is the confirmation for sending email to contributor
            email_confirmation = 1;

            if (error_msg == 0)
            {
                // Activate action transfer request.
                if (transfer_type == 1)
                {
                    HelperClasses.TransferItem = new HelperClasses.TransferInfo()
                    {
                        SourceSubAccount = FundsTransferFromList[frmPos].SubAccount,
                        SourceProduct = FundsTransferFromList[frmPos].Product,
                        Amount = amt,
                        DestinationSubAccount = FundsTransferToList[destPos].SubAccount,
                        DestinationProduct = FundsTransferToList[destPos].Product,
                        Type = "TransferWithinMember",
                        SourceDescription = FundsTransferFromList[frmPos].ProductFullName,
                        DestinationDescription = FundsTransferToList[destPos].ProductFullName,
                    };
                    is_loan = 2;
                }

                // Activate action Transfer to another member request.
                if (transfer_type == 2)
                {
                    // When no error was counted, memAccNum is always 11 digits here, either as
                    // entered or padded above. The first 8 characters are the member and the last
                    // 3 are the sub account. For example, "00001234001" gives member "00001234"
                    // and sub account 1.
                    string subac = memAccNum.Substring(memAccNum.Length - 3, 3);
                    string member_acc = memAccNum.Substring(0, 8);
                    long subacc = Convert.ToInt64(subac);
                    HelperClasses.TransferItem = new HelperClasses.TransferInfo()
                    {
                        SourceSubAccount = FundsTransferFromList[frmPos].SubAccount,
                        SourceProduct = FundsTransferFromList[frmPos].Product,
                        Amount = amt,
                        DestinationMember = member_acc,
                        DestinationSubAccount = subacc,
                        DestinationProduct = FundsTransferToList[destPos].Product,
                        Type = "TransferAnotherMember",
                        SourceDescription = FundsTransferFromList[frmPos].ProductFullName,
                        DestinationDescription = FundsTransferToList[destPos].ProductFullName,

                        DestinationFirstName = memFirstName,
                        DestinationLastName = memLastName
                    };
                    is_loan = 2;
                }

                // Activate action loan payment request.
                if (transfer_type == 3)
                {
                    HelperClasses.TransferItem = new HelperClasses.TransferInfo()
                    {
                        SourceSubAccount = FundsTransferFromList[frmPos].SubAccount,
                        SourceProduct = FundsTransferFromList[frmPos].Product,
                        Amount = amt,
                        DestinationSubAccount = FundsTransferToList[destPos].SubAccount,
                        DestinationProduct = FundsTransferToList[destPos].Product,
                        Type = "TransferWithinMember",
                        SourceDescription = FundsTransferFromList[frmPos].ProductFullName,
                        DestinationDescription = FundsTransferToList[destPos].ProductFullName,
                    };

                    is_loan = 1;
                }

                // Activate action fund another member request.
                if (transfer_type == 4)
                {
                    // This uses the same split as transfer type 2, 8 member digits followed by a
                    // 3-digit sub account. It relies on the length checks above having passed.
                    string subac = memAccNum.Substring(memAccNum.Length - 3, 3);
                    string member_acc = memAccNum.Substring(0, 8);
                    long subacc = Convert.ToInt64(subac);
                    HelperClasses.TransferItem = new HelperClasses.TransferInfo()
                    {
                        SourceSubAccount = FundsTransferFromList[frmPos].SubAccount,
                        SourceProduct = FundsTransferFromList[frmPos].Product,
                        Amount = amt,
                        DestinationMember = member_acc,
                        DestinationSubAccount = subacc,
                        DestinationProduct = FundsTransferToList[destPos].Product,
                        Type = "TransferAnotherMember",
                        SourceDescription = FundsTransferFromList[frmPos].ProductFullName,
                        DestinationDescription = FundsTransferToList[destPos].ProductFullName,

                        DestinationFirstName = memFirstName,
                        DestinationLastName = memLastName
                    };
                    is_loan = 1;
                }

                // The confirmation page shows amtValue exactly as displayed, including the "$" and
                // any commas, while TransferItem holds the parsed amount.
                HelperClasses.formattedFundsTrans = new HelperClasses.FormattedFundsTrans()
                { 
                    fmtedAmt = this.amtValue.Text,
                    fmtedDestAc = FundsTransferToList[destPos].ProductFullName,
                    fmtedFromAc = FundsTransferFromList[frmPos].ProductFullName,
                    fmtedEmail = email_confirmation,
                    is_loan = is_loan
                };

                // The page is passed in so the popup can call back into it.
                TransferFundsConfirmationPage transferFundsConfirmationPage = new TransferFundsConfirmationPage(this);
                await PopupNavigation.Instance.PushAsync(transferFundsConfirmationPage, true);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Occurs when the cancel button is clicked.
        /// </summary>
        /// <param name="sender">Object that invoked the event</param>
        /// <param name="e">Event arguments.</param>
        private void CancelBtn_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            // Reset the values and navigate to the previous page.
            this.amtValue.Text = "";
            this.amtEntry.Text = "";
            this.val1.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val2.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val3.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val4.TextColor = Xamarin.Forms.Color.FromHex("#000000");
            this.val1.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val2.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val3.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            this.val4.BackgroundColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
            // Pickers go back to the first entry so the page starts from a known selection if it
            // is shown again.
            this.fromAccountPicker.SelectedIndex = 0;
            this.destinationAccountPicker.SelectedIndex = 0;
            this.Navigation.PopAsync(false);
            IsBusy = false;
        }

        /// <summary>
        /// Called when the down arrow for the fromAccount picker is tapped.
        /// </summary>
        /// <param name="sender">Object that invoked the event</param>
        /// <param name="e">Event arguments.</param>
        void TappedDownArrowFrmPicker(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            this.fromAccountPicker.Focus();
            IsBusy = false;
        }

        /// <summary>
        /// Called when the down arrow for destination picker is tapped.
        /// </summary>
        /// <param name="sender">Object that invoked the event</param>
        /// <param name="e">Event arguments.</param>
        void TappedDownArrowDestPicker(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            this.destinationAccountPicker.Focus();
            IsBusy = false;
        }

        /// <summary>
        /// Occurs when the next or done buttons are clicked on the keyboard after making a selection from the list.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Event arguments.</param>
        private void FromAccountPicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This fires on every property change of the picker, not only on selection, so the
            // keyboard is hidden often.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        /// <summary>
        /// Occurs when the next or done buttons are clicked on the keyboard after making a choice from the list.
        /// </summary>
        /// <param name="sender">Object that invoked the event.</param>
        /// <param name="e">Event arguments.</param>
        private void DestinationAccountPicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        /// <summary>
        /// Occurs when the destinaton picker selection is changed.
        /// </summary>
        /// <param name="sender">Object that invoked the event</param>
        /// <param name="e">Event arguments.</param>
        private void OnDestinationAccountChanged(object sender, EventArgs e)
        {
            Picker destPicker = sender as Picker;
            int index = destPicker.SelectedIndex;
            // This follows the same rules as ClearTransFundsDet. Due details appear only for this
            // serial, transfer type 3, a selected index and a real next payment date.
            if (HelperClasses.companyDetails.serial.CompareTo("106-620-lnx") == 0)
            {
                if (transfer_type == 3)
                {
                    if (index > -1)
                    {
                        // DateTime.MinValue means no next payment date is known, so both rows are
                        // hidden.
                        if (FundsTransferToList[index].NextPaymentDate == DateTime.MinValue)
						{
							this.dueDateGrid.IsVisible = false;
							this.loanAmtDueGrid.IsVisible = false;
						}
						else
						{
							this.dueDateGrid.IsVisible = true;
							this.loanAmtDueGrid.IsVisible = true;
							string fmtedDate = string.Format("{0} {1}, {2}", FundsTransferToList[index].NextPaymentDate.ToString("MMM"), HelperClasses.Ordinal(FundsTransferToList[index].NextPaymentDate.Date.Day), FundsTransferToList[index].NextPaymentDate.Date.ToString("yyyy"));
							
                            // Formatting with en-US makes the currency show in dollar format
                            // regardless of the device culture.
                            this.repaymentAmt.Text = FundsTransferToList[index].RepaymentAmount.ToString("C", new System.Globalization.CultureInfo("en-US"));
							this.nextPaymentDate.Text = fmtedDate;
						}
                    }
                    else 
                    {
                        this.dueDateGrid.IsVisible = false;
                        this.loanAmtDueGrid.IsVisible = false;
                    }                    
                }
            }
            else 
            {
                this.dueDateGrid.IsVisible = false;
                this.loanAmtDueGrid.IsVisible = false;
            }
        }
    }
}
