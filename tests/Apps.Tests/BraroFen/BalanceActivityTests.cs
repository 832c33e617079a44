using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xunit;
using static Apps.Tests.BraroFen.BraroFenRun;

namespace Apps.Tests.BraroFen
{
    /// <summary>Check balance, account activity, the home page and the menu, signed in as member 45678 (kept for these tests)
    /// of institution 061-501-ucp, the only one offering quick cash and moratorium on loans.</summary>
    public class BalanceActivityTests
    {
        /// <summary>First account-number sign-in of 45678: deposits DSAV and fixed FDEP, DRET (no balance enquiry), shares SHR, loan LPL.</summary>
        static readonly string SignIn = "tap 1\n" + BraroFenSignInTests.GiaFirst[BraroFenSignInTests.Login.Length..].Replace("23456", "45678").Replace("Savanna77", "Coral58").Replace("555-0202", "555-0404");

        static string Go(string commands) => Run(new System.IO.StringReader(SignIn + commands), null, As("061-501-ucp"));

        /// <summary>What the screen showed after the first cmd once signed in, up to the next command (or next).</summary>
        static string After(string screen, string cmd, string next = "\n> ")
        {
            screen = screen.ReplaceLineEndings("\n");
            int at = screen.IndexOf("> " + cmd + "\n", screen.IndexOf("== (HomePage) =="));
            int end = screen.IndexOf(next, at + cmd.Length + 3);
            return screen[at..(end < 0 ? screen.Length : end)];
        }

        [Fact]
        public void CheckBalanceSplitsTheServersBalancesByProduct()
        {
            var s = Go("tap 1\ntap 1\nitem 3 0\nback\ntap 1\nitem 3 0\ntap 4\ntap 2\n");
            var deposits = After(s, "tap 1");
            Assert.Contains("Deposits\n$14,804.40\n", deposits); // available 4,804.40 (100.00 held) + fixed 10,000.00
            Assert.Contains("  0 Regular Savings $ 4,804.40 ", deposits);
            Assert.Contains("  1 Fixed Deposit $ 10,000.00 ", deposits);
            Assert.Contains("Shares\n$1,500.00\n", s);
            Assert.Contains("  0 Member Shares $ 1,500.00 ", s);
            Assert.Contains("Loans\n$8,040.00\n", s); // principal 8,000.00 + interest 40.00
            Assert.Contains("  0 Personal Loan $ 8,040.00 ", s);
            Assert.DoesNotContain("Retirement Savings", s); // no balance enquiry for its product
            Assert.Matches(@"Member Shares\n\$ 1,500.00 available\n(.*\n)*Share purchase\n1,500.00\n", After(s, "item 3 0")); // a share's statement
            Assert.Contains("Personal Loan\n$ 8,040.00 available\n", After(s, "tap 4"));
            Assert.Contains("[4] Button: Pay Loan\n[5] Button: Quick Cash\n[6] Button: Request Moratorium\n", After(s, "tap 4"));
            Assert.Contains("Member Shares\n$ 1,500.00 available\n", After(s, "tap 2")); // the loan's right arrow
        }

        [Fact]
        public void AccountActivityShowsTheLast30DaysThenAMonth()
        {
            int back = DateTime.Now.Month > 1 ? 1 : 0; // the calendar offers this year's months only
            var s = Go($"tap 2\ntap 3\npick 1 {back}\ntap 7\n");
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-back);
            // Member 45678's DSAV statement lines in the seed: days from today, booked at 9:00 + their index.
            var lines = new[] { (-50, "Opening deposit"), (-33, "Salary deposit"), (-25, "Grocery purchase"), (-3, "Mobile top up") }
                .Select((l, i) => (Date: DateTime.Today.AddDays(l.Item1).AddHours(9 + i), Text: l.Item2)).ToList();
            string recent = After(s, "tap 2"), shown = After(s, "tap 7");
            Assert.Contains("Regular Savings\n$ 4,804.40 available\n", recent);
            foreach (var l in lines)
            {
                Assert.Equal(l.Date > DateTime.Now.AddDays(-30), recent.Contains(l.Text));
                Assert.Equal(l.Date.Year == month.Year && l.Date.Month == month.Month, shown.Contains(l.Text));
            }
            if (!lines.Any(l => l.Date.Month == month.Month && l.Date.Year == month.Year))
                Assert.Contains($"No details to display for {month:MMMM}.", shown);
            Assert.Contains($"[2] Date: {month:yyyy-MM-dd}\n", After(s, $"pick 1 {back}"));
        }

        [Fact]
        public void MonthFilterKeepsTheWholeFirstAndLastDays()
        {
            var app = typeof(global::BraroFen.App).Assembly;
            var list = (IList)JsonConvert.DeserializeObject("[{Date:'2026-02-28T23:30:00'},{Date:'2026-03-01T00:00:00'},{Date:'2026-03-15T12:00:00'},{Date:'2026-03-31T23:59:00'},{Date:'2026-04-01T00:00:00'}]",
                typeof(System.Collections.Generic.List<>).MakeGenericType(app.GetType("BraroFen.HelperClasses+Transaction")));
            app.GetType("BraroFen.HelperClasses").GetProperty("transactionList").SetValue(null, list);
            var page = RuntimeHelpers.GetUninitializedObject(typeof(global::BraroFen.TransactionHistoryPage));
            var f = typeof(global::BraroFen.TransactionHistoryPage).GetField("allTransactions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            f.SetValue(page, list);
            ((global::BraroFen.TransactionHistoryPage)page).TransFilter(new DateTime(2026, 3, 1), new DateTime(2026, 3, 31)); // as the calendar gives March
            var kept = (IList)page.GetType().GetField("FilteredTransList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            Assert.Equal(new[] { list[3], list[2], list[1] }, kept.Cast<object>()); // newest first
        }

        [Fact]
        public void HomeTilesFollowTheFeatureOrderAndTheMenuOpensEachPage()
        {
            var titles = new[] { "Check Balance (CheckBalancePage)", "Request Letters (RequestLetters)", "Request Cheque (RequestCheque)", "Pay a Bill (BillPaymentPage)",
                "Pay a Loan (PayLoanPage)", "Transfer Funds (FundsTransferPage)", "Mobile Top Up (MobileTopUpPage)", "(FindUsPage)", "Settings (SettingsPage)", "Help (HelperPage)" };
            var s = Go(string.Concat(Enumerable.Range(1, 10).Select(i => $"menu\nitem 2 {i}\n" + (i == 8 ? "Allow\n" : ""))) + "menu\nitem 2 0\n");
            // Seed orders: BalanceEnquiry 9, Statement 8, TransferWithinMember 7 (TransferAnotherMember 6 shares its tile), LoanPayment 5, BillPayment 4, DigicelMobileTopUp 3.
            Assert.Contains("[1] Button: CHECK BALANCE\n[2] Button: ACCOUNT ACTIVITY\n[3] Button: TRANSFER FUNDS\n[4] Button: PAY LOANS\n[5] Button: PAY BILLS\n[6] Button: MOBILE TOP UP\n", s[s.IndexOf("== (HomePage) ==")..]);
            for (int i = 1; i <= 10; i++)
                Assert.Contains($"== {titles[i - 1]} ==", After(s, $"item 2 {i}", "> menu"));
            Assert.Contains("== (HomePage) ==", After(s, "item 2 0"));
        }
    }
}
