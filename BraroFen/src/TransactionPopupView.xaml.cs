/*
 * Lets the user pick a date range for filtering transactions, either by choosing a month of the
 * current year or by setting the start and end date pickers directly. The constructor fills the
 * month picker with "This Month" and then earlier month names back to January. Picking an entry
 * sets both date pickers to that month's first and last day. Confirm checks the range, closes the
 * popup and then passes the dates to the owning TransactionHistoryPage. IsBusy keeps the tap
 * handlers from running twice at once.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionPopupView : PopupPage
    {
        private DateTime firstDayOfMonth;
        private DateTime lastDayOfMonth;
        TransactionHistoryPage transaction = null;
        int month;

        public TransactionPopupView(TransactionHistoryPage transaction)
        {
            month = DateTime.Now.Month;
            InitializeComponent();
            this.transaction = transaction;
            monthPicker.Items.Add("This Month");
            int s = 0;
            // Adds one entry per earlier month of this year, e.g. in May (5) it adds April, March,
            // February and January; in January it adds none, so only "This Month" remains.
            for (int i = month - 1; i > 0; i--)
            {
                s--;
                DateTime previousMonth = DateTime.Now;
                DateTime nextPreviousMonthDate = previousMonth.AddMonths(s);
                var nextPreviousMonthName = nextPreviousMonthDate.ToString("MMMM");
                monthPicker.Items.Add(nextPreviousMonthName);
            }
            // Makes "This Month" the default choice.
            monthPicker.SelectedIndex = 0;
        }



        void monthPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            string month1 = monthPicker.Items[monthPicker.SelectedIndex];
            // The picker index counts back from the current month, e.g. month 5 with index 2 gives
            // March (3); because the list stops at January, the result stays between 1 and the
            // current month.
            int monthSelected = month - monthPicker.SelectedIndex;

            var firstDayCurrentMonth = new DateTime(DateTime.Now.Year, monthSelected, 1);
            firstDayOfMonth = new DateTime(firstDayCurrentMonth.Year, firstDayCurrentMonth.Month, 1);
            // The month's last day is the first day plus one month minus one day, e.g. 1 Feb 2024
            // gives 29 Feb 2024.
            lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);


            // Both bounds are built as day-abbreviated month-year text and read back by
            // Convert.ToDateTime using the current culture.
            string firstDayOfMonthfrmt = string.Format("{0}-{1}-{2}", firstDayOfMonth.Date.Day, firstDayOfMonth.Date.ToString("MMM"), firstDayOfMonth.Date.ToString("yyyy"));
            string lastDayOfMonthfrmt = string.Format("{0}-{1}-{2}", lastDayOfMonth.Date.Day, lastDayOfMonth.Date.ToString("MMM"), lastDayOfMonth.Date.ToString("yyyy"));

            startDatePicker.Date = Convert.ToDateTime(firstDayOfMonthfrmt);
            endDatePicker.Date = Convert.ToDateTime(lastDayOfMonthfrmt);

        }

        #region Methods
        /// <summary>
        /// The 11, 12 and 13 endings are checked before the last digit, so 112 gives "112th" while
        /// 22 gives "22nd".
        /// </summary>
        public static String Ordinal(int number)
        {
            string ret = number.ToString();
            if ((number % 100 == 11) || (number % 100 == 12) || number % 100 == 13)
            {
                return ret += "th";
            }
            int rem = number % 10;
            switch (rem)
            {
                case 1:
                    ret += "st";
                    break;
                case 2:
                    ret += "nd";
                    break;
                case 3:
                    ret += "rd";
                    break;
                default:
                    ret += "th";
                    break;
            }
            return ret; ;

        }
        #endregion

        #region Events
        async void CancelBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await Navigation.PopPopupAsync(true);
            IsBusy = false;
        }

        public async void ConfirmBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            DateTime stardt = startDatePicker.Date;
            DateTime enddt = endDatePicker.Date;
            // An invalid range leaves the popup open and clears IsBusy so the user can correct the
            // dates.
            if (stardt > enddt)
            {
                DisplayAlert("Calendar", "Please enter a valid date range.", "Ok");
                IsBusy = false;
            }
            else
            {
                // The popup is closed first, and the filter request on the history page runs
                // afterwards.
                await Navigation.PopPopupAsync(true);

                transaction.TransactionsFilterRequest(stardt, enddt);
                IsBusy = false;

                startDatePicker.Unfocus();
                endDatePicker.Unfocus();
                monthPicker.Unfocus();
            }
        }

        void StartDtCalTapped(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // Focusing the date picker opens its date selection, so tapping the calendar icon
            // works like tapping the picker.
            startDatePicker.Focus();
            IsBusy = false;
        }

        void EndDateTapped(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            endDatePicker.Focus();
            IsBusy = false;
        }


        /// <summary>
        /// Removes focus as soon as a picker property starts to change, which closes the picker
        /// once a date is chosen.
        /// </summary>
        private void StartDatePicker_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            startDatePicker.Unfocus();
        }

        private void EndDatePicker_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            endDatePicker.Unfocus();
        }

        #endregion



    }
}
