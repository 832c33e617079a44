using System.Text.RegularExpressions;
using Xunit;
using static Apps.Tests.BraroFen.BraroFenRun;

namespace Apps.Tests.BraroFen
{
    /// <summary>Mobile top-up, quick cash, moratorium, cheque and letter requests, signed in as member 12345
    /// of institution 061-501-ucp, the only one that shows the server's confirmation messages and offers quick cash and moratorium.</summary>
    public class RequestsTests
    {
        internal static readonly string SignIn = "tap 1\n" + BraroFenSignInTests.GiaFirst[BraroFenSignInTests.Login.Length..].Replace("23456", "12345").Replace("Savanna77", "Harbour24")
            .Replace("555-0202", "555-0101").Replace("marcus", "janelle");
        /// <summary>Check Balance, the loans, the personal loan's activity and its more options.</summary>
        const string Loan = "tap 1\ntap 2\nitem 3 0\ntap 4\n";

        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        static string Screen(string commands) => Run(new System.IO.StringReader(SignIn + commands), null, As("061-501-ucp")).ReplaceLineEndings("\n");

        [Fact]
        public void MobileTopUpOfATypedNumberDebitsTheAccount()
        {
            var s = Screen("tap 6\ntap 1\ntap 19\ntype 2 (868) 555-7788\ntap 10\ntap 19\ntap 3\nOK\nNO\n");
            Assert.Contains("Please select a value for amount.", s);
            Assert.Contains("Send To:\n8685557788\nPayment Method\nRegular Savings\nAmount\n(VAT inclusive):\n$22.50\nFees\n$1.00\nYou will be charged:\n$23.50", s);
            Assert.Contains("! Alert Mobile Top Up: Top up of $22.50 to 8685557788 was successful.", s);
            Assert.True(Logged("[MobileTopUp] member 00012345: Top up of $22.50 to 8685557788"));
            Assert.Equal(1, Count(ServerLog, "[MobileTopUp] member 00012345: Top up of $22.50 to 8685557788"));
        }

        [Fact]
        public void TopUpAddsVatAndTheProvidersFeeAndTakesTenDigitNumbersOrContacts()
        {
            var s = Screen("tap 6\ntap 1\ntype 2 (868) 555\ntap 7\ntap 19\nOK\ntype 2 (868) 111-1111\ntap 19\nOK\n"
                + "tap 3\nAllow\nAllow\nAna Lopez\ntap 7\ntap 19\ntap 2\ntap 3\nBen Carter\ntap 13\ntap 19\ntap 2\n");
            Assert.Equal(2, Count(s, "! Alert Mobile Top Up: Enter a valid phone number. Eg. (868) 555-0100 [OK]"));
            Assert.Contains("[2] Entry: (868) 555-0140", s); // +1 868 555 0140 in the contacts
            Assert.Contains("8685550140\nPayment Method\nRegular Savings\nAmount\n(VAT inclusive):\n$5.63\nFees\n$1.00\nYou will be charged:\n$6.63", s);
            Assert.Contains("[2] Entry: (868) 555-0141", s); // 555-0141
            Assert.Contains("8685550141\nPayment Method\nRegular Savings\nAmount\n(VAT inclusive):\n$56.25\nFees\n$1.00\nYou will be charged:\n$57.25", s);
            Assert.DoesNotContain("to 868555014", ServerLog);
        }

        /// <summary>The commands; from the line "offline" on, the server is out of reach (the branches already known), until the line "online".</summary>
        internal sealed class GoesOffline(string commands) : System.IO.StringReader(commands)
        {
            public override string ReadLine()
            {
                var line = base.ReadLine();
                if (line != "offline" && line != "online") return line;
                var helper = typeof(global::BraroFen.App).Assembly.GetType("BraroFen.HelperClasses");
                if (line == "offline") helper.GetMethod("GetAllLocationsResults").Invoke(null, null);
                helper.GetField("host").SetValue(null, line == "offline" ? "http://127.0.0.1:9/" : Host());
                return ReadLine();
            }
        }

        [Fact]
        public void TopUpWithoutTheServerOffersContactUsWhichDialsTheFirstBranch()
        {
            var s = Run(new GoesOffline(SignIn + "tap 6\noffline\ntap 1\ntap 1\n"), null, As("061-501-ucp"));
            Assert.Contains("There was a problem connecting to our service.", s);
            Assert.Contains("[1] Tap: Contact Us\n[2] Tap: OK\n> tap 1\n! Opened tel:8685550100", s.ReplaceLineEndings("\n"));
        }

        [Fact]
        public void QuickCashRequestsATopUpOnTheLoan()
        {
            var s = Screen(Loan + "tap 5\ntap 3\ntype 1 1500\ntap 3\ntap 3\nOK\nNO\n");
            Assert.Contains("Enter a value for amount.", s);
            Assert.Contains("Personal Loan\nAmount:\n$1,500.00\nFees:\n$0.00\nYou will be charged:\n$1,500.00", s);
            Assert.Contains("! Alert Quick Cash Top Up: Your Quick Cash top up request of $1,500.00 on your Personal Loan was received.", s);
            Assert.True(Logged("[LoanTopUp] member 00012345: Your Quick Cash top up request of $1,500.00"));
        }

        [Fact]
        public void MoratoriumIsRequestedOnTheLoansPrincipal()
        {
            var s = Screen(Loan + "tap 6\ntap 2\nOK\n");
            Assert.Contains("Are you sure you want to request a moratorium on Personal Loan?", s);
            Assert.Contains("! Alert Moratorium Request: Moratorium Request was successful! [OK]", s);
            Assert.True(Logged("[Moratorium] member 00012345: Your moratorium request of $"));
        }

        [Fact]
        public void ChequeRequestChargesTheFeeAndNamesTheBranch()
        {
            var s = Screen("menu\nitem 2 3\ntap 8\ntype 1 Kiran Mohammed\npick 2 2\ntype 6 250\ntap 8\ntap 3\nOK\nNO\n");
            Assert.Contains("Please enter the recipient's name", s);
            Assert.Contains("Please select a pickup location", s);
            Assert.Contains("Kiran Mohammed\nPick-up Location\nEastgate Branch\nFrom Product:\nRegular Savings\nAmount:\n$250.00\nFees:\n$10.00\nYou will be charged:\n$260.00", s);
            Assert.Contains("! Alert Cheque Request: Your cheque of $250.00 payable to Kiran Mohammed will be ready for pickup at Eastgate Branch.", s);
            Assert.True(Logged("[ChequeRequest] member 00012345: Your cheque of $250.00 payable to Kiran Mohammed"));
            Assert.Equal(1, Count(ServerLog, "[ChequeRequest] member 00012345: Your cheque of $250.00 payable to Kiran"));
        }

        [Fact]
        public void LetterRequestShowsTheLettersFeeAndTakesACompanyForTheRecipient()
        {
            var s = Screen("menu\nitem 2 2\ntap 8\ntype 1 Atlantic Shipping Ltd\ntype 3 12 Frederick St, Port of Spain\npick 4 2\npick 6 1\ntap 8\ntap 3\nOK\nNO\n");
            Assert.Contains("Please enter a name for recipient or company", s);
            Assert.Contains("Please select the type of letter requesting", s);
            Assert.Contains("Atlantic Shipping Ltd\nRecipient Name:\nAddress\n12 Frederick St, Port of Spain\nType of Letter\nAccount Confirmation Letter\nPick-up Location\nMain Branch\nFee\n$15.00", s);
            Assert.Contains("! Alert Letter Request: Your Account Confirmation Letter addressed to Atlantic Shipping Ltd, 12 Frederick St, Port of Spain will be ready for pickup at Main Branch.", s);
            Assert.True(Logged("[Letters] member 00012345: Your Account Confirmation Letter addressed to Atlantic Shipping Ltd"));
        }
    }
}
