using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Apps.Tests.BraroFen.BraroFenRun;

namespace Apps.Tests.BraroFen
{
    /// <summary>Transfers, loan payments, bill payments and payees, as member 12345 paying member 23456; balances read before and after on the app's screens.</summary>
    public class TransfersBillsTests
    {
        static readonly string Janelle = BraroFenSignInTests.GiaFirst.Replace("23456", "12345").Replace("Savanna77", "Harbour24")
            .Replace("555-0202", "555-0101").Replace("marcus", "janelle");
        /// <summary>Member 23456's Pay My Loan page: his savings and vehicle loan balances.</summary>
        static string Marcus() => Run(BraroFenSignInTests.GiaFirst + "tap 4\ntap 1\n");

        /// <summary>The account's balance as first (or last) shown on the screen, in pickers or Check Balance.</summary>
        static decimal Bal(string s, string account, bool last = true)
        {
            var m = Regex.Matches(s, Regex.Escape(account) + @"(?: -)? \$ ([\d,]+\.\d\d)");
            return decimal.Parse((last ? m.Last() : m.First()).Groups[1].Value.Replace(",", ""));
        }

        [Fact]
        public void OwnTransferChecksTheFormThenMovesTheMoney()
        {
            var s = Run(Janelle + "tap 3\ntap 1\ntap 11\npick 3 1\ntype 9 19999\ntap 11\ntap 3\ntype 9 100.50\ntap 11\ntap 3\nNO\ntap 1\n");
            Assert.Contains("The accounts to transfer from and to must differ.", s);
            Assert.Contains("Enter a value for amount.", s);
            Assert.Contains("! Insufficient Funds", s);
            Assert.Contains("! Alert Funds Transfer: Funds Transfer was successful!", s);
            Assert.Equal(Bal(s, "Regular Savings", false) - 100.50m, Bal(s, "Regular Savings"));
            Assert.Equal(Bal(s, "Christmas Club", false) + 100.50m, Bal(s, "Christmas Club"));
            Assert.True(Logged("[email to janelle@example.com] Transfer of $100.50 to Christmas Club"));
        }

        [Fact]
        public void MemberTransferNeedsAMemberNumberAndPaysTheFee()
        {
            var before = Marcus();
            var s = Run(Janelle + "tap 3\ntap 2\ntap 12\ntype 5 2345600001\ntype 10 75\ntap 12\ntype 5 23456\ntap 12\ntap 3\nNO\ntap 1\n");
            Assert.Contains("Enter the member account number of the person expected to receive the funds", s);
            Assert.True(Logged("[TransferAnotherMember] member 00012345: Transfer of $75.00 to Regular Savings of member 00023456"));
            Assert.Single(Regex.Matches(ServerLog, @"\[TransferAnotherMember] member 00012345: Transfer of \$75\.00")); // not for the 10-digit number
            Assert.Contains("Fees:\n$2.50\nYou will be charged:\n$77.50", s.ReplaceLineEndings("\n"));
            Assert.Equal(Bal(s, "Regular Savings", false) - 77.50m, Bal(s, "Regular Savings"));
            Assert.Equal(Bal(before, "Regular Savings") + 75, Bal(Marcus(), "Regular Savings"));
        }

        [Fact]
        public void MemberTransferTakesTheNamesWhereTheSerialAsksAndTheServerChecksThem()
        {
            var s = Run(new System.IO.StringReader(RequestsTests.SignIn + "tap 3\ntap 2\ntype 5 23456\ntype 6 Marcus1\ntype 12 31.25\ntap 14\n" +
                "type 6 Mark\ntype 7 Charles\ntap 14\ntap 3\ntype 6 marcus\ntap 14\ntap 3\nNO\ntap 1\n"), null, As("101-610-lnx")).ReplaceLineEndings("\n");
            Assert.Contains("Please enter a valid member's first name", s);
            Assert.Contains("Enter the last name of the person expected to receive the funds.", s);
            Assert.Contains("> tap 3\n! The name given does not match the destination account", s);
            Assert.Contains("00023456\nFirst Name:\nmarcus\nLast Name:\nCharles", s);
            Assert.True(Logged("[TransferAnotherMember] member 00012345: Transfer of $31.25 to Regular Savings of member 00023456"));
            Assert.Single(Regex.Matches(ServerLog, @"\[TransferAnotherMember] member 00012345: Transfer of \$31\.25")); // not for the wrong name
            Assert.Equal(Bal(s, "Regular Savings", false) - 33.75m, Bal(s, "Regular Savings"));
        }

        [Fact]
        public void LoanPaymentsReduceOwnAndAnotherMembersLoan()
        {
            var before = Marcus();
            var s = Run(Janelle + "tap 4\ntap 1\ntap 11\ntype 9 50\ntap 11\ntap 3\nYES\nback\ntap 2\npick 3 1\ntype 5 00023456002\ntype 10 60\ntap 12\ntap 3\nNO\ntap 1\n");
            Assert.Contains("Enter a value for amount.", s);
            Assert.Contains("Confirm Loan Payment", s);
            Assert.Equal(Bal(s, "Personal Loan", false) - 50, Bal(s[s.LastIndexOf("> YES")..], "Personal Loan", false));
            Assert.Equal(Bal(s, "Regular Savings", false) - 112.50m, Bal(s, "Regular Savings")); // 50 + 60 + 2.50 fee
            Assert.InRange(Bal(before, "Vehicle Loan") - Bal(Marcus(), "Vehicle Loan"), 35, 60); // the loan's 25.00 fees (not shown) are paid first
        }

        /// <summary>Adds member 12345's electricity payee (checking the form first).</summary>
        const string AddPayee = "tap 5\ntap 1\ntap 3\ntap 1\nitem 2 1\ntype 2 NG-778899\ntap 3\nOK\n";

        [Fact]
        public void AddedPayeeIsListedOnBillPaymentForItsMemberOnly()
        {
            // Then member 23456 signs in on the same phone: the payee is not his.
            var s = Run(Janelle + AddPayee + "menu\ntap 1\ntap 1\ntype 1 23456\ntype 2 Savanna77\ntap 4\ntype 1 (868) 555-0202\ntype 2 m@example.com\ntap 3\ntap 6\ntap 5\n").ReplaceLineEndings("\n");
            Assert.Contains("Please select a payee.", s);
            Assert.Contains("[1] Button: Manage Payee\n> tap 1", s); // none saved yet
            Assert.Contains("! Alert Manage Payees: Payee successfully added! [OK]", s);
            Assert.Contains("== Bill Payment (BillPaymentPage) ==\n[1] Button: Manage Payee\n[2] Button: Electricity\n> menu", s);
            Assert.EndsWith("== Bill Payment (BillPaymentPage) ==\n[1] Button: Manage Payee", s.Trim());
        }

        [Fact]
        public void BillPaymentChecksTheFormThenPaysTheSavedPayee()
        {
            var s = Run(Janelle + AddPayee + "tap 2\ntap 7\npick 1 0\ntype 5 .\ntap 7\ntype 5 9000\ntap 7\ntap 3\ntype 5 120\ntap 7\ntap 3\nNO\ntap 1\n").ReplaceLineEndings("\n");
            Assert.Contains("Please select a product.", s);
            Assert.Contains("Enter the amount.", s);
            Assert.Contains("Enter a valid amount.", s);
            Assert.Contains("! Insufficient Funds", s);
            Assert.Contains("NORTHGRID ELECTRIC\nBilling A/C No\nNG-778899\nAmount\n$120.00\nFees\n$1.50\nYou will be charged\n$121.50", s);
            Assert.Equal(Bal(s, "Regular Savings", false) - 121.50m, Bal(s, "Regular Savings"));
            Assert.True(Logged("[BillPayment] member 00012345: Payment of $120.00 to NORTHGRID ELECTRIC for account NG-778899"));
        }

        [Fact]
        public void LongPressOnAPayeeAsksThenDeletesIt()
        {
            var s = Run(Janelle + AddPayee + "tap 1\ntap 1\nitem 2 0\ntype 2 SK-1\ntap 3\nOK\nhold 1\nhold 3\ntap 1\nhold 3\ntap 2\nOK\n").ReplaceLineEndings("\n");
            Assert.Contains("> hold 1\n? nothing to hold there", s);
            Assert.Contains("> hold 3\n== (DeletePayeeConfirmationPage) ==\nConfirm Delete Payee\nDo you want to delete Cable ?", s);
            Assert.Contains("> tap 1\n== Bill Payment (BillPaymentPage) ==\n[1] Button: Manage Payee\n[2] Button: Electricity\n[3] Button: Cable", s);
            Assert.Contains("! Alert Bill Payment: Payee successfully deleted! [OK]", s);
            Assert.EndsWith("[1] Button: Manage Payee\n[2] Button: Electricity", s.Trim());
        }
    }
}
