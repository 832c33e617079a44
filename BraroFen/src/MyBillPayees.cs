/*
 * Defines two SQLite row types. MyBillPayees holds one saved bill payee per row, and
 * ConfigVariables holds one member's payment limits and loan minimums. Both use an auto-increment
 * integer Id as the primary key. Each has an Assigned method that sets many fields in a single
 * call. Many amounts, dates and limits are kept as strings rather than numbers. MemberAcNo ties
 * rows to a member, and the delete page matches a payee by MemberAcNo together with CompanyID.
 */
using System;
using SQLite;
namespace BraroFen
{
    /// <summary>
    /// A payee row. The last-payment fields below are not set by Assigned, so they change
    /// separately from the payee's setup fields.
    /// </summary>
    public class MyBillPayees
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Holds the member id as text. The delete page compares it with the logged-in member's
        /// Memberid.ToString(), so both must use the same string format.
        /// </summary>
        public string MemberAcNo { get; set; }
        public string BillNickname { get; set; }
        public string AccountNumber { get; set; }
        public string Amount { get; set; }
        /// <summary>
        /// Together with MemberAcNo, this is the key the delete page uses to find the row to
        /// remove. Only the first row that matches is deleted.
        /// </summary>
        public string CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string AccountNumberToDisplay { get; set; }
        public bool OneTime { get; set; }
        public string SkippedPayments { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string PercentVariance { get; set; }
        public string AmountVariance { get; set; }
        public string ConvenienceFee { get; set; }
        public string Status { get; set; }
        public int VarianceOption { get; set; }
        public string Comment { get; set; }
        public string Period { get; set; }
        public string CompanyType { get; set; }
        public string BillCategory { get; set; }
        public string NickName { get; set; }
        public bool OnlineBillPay { get; set; }
        /// <summary>
        /// When this is non-empty it is the payee's display name in the delete prompt. Otherwise
        /// CompanyName is shown.
        /// </summary>
        public string ButtonTitle { get; set; }
        /// <summary>
        /// What the last payment used: amount, the account number at the company (empty until the
        /// first payment), the paying product and sub-account, and when it was made.
        /// </summary>
        public double LastAmtPaid { get; set; }
        public string AcNoAtCU { get; set; } = "";
        public string PaymntProduct { get; set; }
        public long PaymntSubAc { get; set; }
        public DateTime LastPaidDate { get; set; }
        /// <summary>
        /// Copies the payee's setup values into the row but leaves Id, MemberAcNo and the
        /// last-payment fields untouched. The caller must set MemberAcNo separately, or the row
        /// won't match the member when the delete page searches for it.
        /// </summary>
        public void Assigned(string billnickname,string acno, string amt, string companyID, string companyname, 
            string accountfordisplay, bool onetime, string skippedpayments, string startdte, string enddte,
            string percentvariance,string amtvariance,string feeamt,string status,int variancetype,string comment,
            char paymentfrequency, string companytype,string billcategory,string nickname,bool onlinebillpayment,string buttontitle)
        {
           BillNickname = billnickname;
            AccountNumber = acno;
            Amount = amt;
            CompanyID = companyID;
            CompanyName = companyname;
            AccountNumberToDisplay = accountfordisplay;
            OneTime = onetime;
            SkippedPayments = skippedpayments;
            StartDate = startdte;
            EndDate = enddte;
            PercentVariance = percentvariance;
            AmountVariance = amtvariance;
            ConvenienceFee = feeamt;
            Status = status;
            VarianceOption = variancetype;
            Comment = comment;
            // The one-character frequency code is stored as a one-character string. For example,
            // 'M' becomes "M".
            Period = paymentfrequency.ToString();
            CompanyType = companytype;
            BillCategory = billcategory;
            NickName = nickname;
            OnlineBillPay = onlinebillpayment;
            ButtonTitle = buttontitle;
        }
    }

    /// <summary>
    /// One row of per-member settings: the available and remaining payment amounts, the maximum
    /// number of active bills, percentage limits and minimums for each card type, a credit card
    /// rate, and minimum payments for several loan types.
    /// </summary>
    public class ConfigVariables
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MemberAcNo { get; set; }
        /// <summary>
        /// The available and remaining amounts are strings, so any arithmetic on them needs the
        /// caller to parse them first.
        /// </summary>
        public string PaymentsAvailLimit { get; set; }
        public string PaymentsAvailRemaining { get; set; }
        public int MaxActiveBills { get; set; }
        public int VisaPcntPaymentLimit { get; set; }
        public int VisaPcntPaymentMinimum { get; set; }
        public int MasterCardPcntPaymentLimit { get; set; }
        public int MasterCardPcntPaymentMinimum { get; set; }
        public string CreditCardInterestRate { get; set; }
        public int PowerPayMinimum { get; set; }
        public int LifeLineMinimum { get; set; }
        public int TaxiMinimum { get; set; }
        public int AutoLoanMinimum { get; set; }
        public int LandShoreMinimum { get; set; }
        public int HouseLoanMinimum { get; set; }

        /// <summary>
        /// Unlike the payee's Assigned, this one sets Id itself by parsing index. A non-numeric
        /// index throws FormatException, and a null index throws ArgumentNullException.
        /// </summary>
        public void Assigned(string index, string accountno, string avail, string remaining,int maxnobills, int visalimit, int visamin, int mastercardlimit, int mastercardmin, string creditcardrate, int powpaymin, int lifeminpay,
            int taxipaymin,int autoloanminpay,int landshoreminpay, int houseloanmin)
        {
            Id =int.Parse(index);
            MemberAcNo = accountno;
            PaymentsAvailLimit = avail;
            PaymentsAvailRemaining = remaining;
            MaxActiveBills = maxnobills;
            VisaPcntPaymentLimit = visalimit;
            VisaPcntPaymentMinimum = visamin;
            MasterCardPcntPaymentLimit = mastercardlimit;
            MasterCardPcntPaymentMinimum =mastercardmin;
            CreditCardInterestRate = creditcardrate;
            PowerPayMinimum = powpaymin;
            LifeLineMinimum = lifeminpay;
            TaxiMinimum = taxipaymin;
            AutoLoanMinimum = autoloanminpay;
            LandShoreMinimum = landshoreminpay;
            HouseLoanMinimum = houseloanmin;
        }
    }
}
