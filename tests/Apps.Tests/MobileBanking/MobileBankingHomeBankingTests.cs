using System;
using System.Linq;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Client.Website;
using MobileBanking.Helpers;
using Xunit;
using static Apps.Tests.MobileBanking.MobileBankingRun;

namespace Apps.Tests.MobileBanking
{
    /// <summary>The signed-in web pages (accounts, transfers, statements, tax forms, sign-off and timeout), from the app's start against the server stand-in.</summary>
    public class MobileBankingHomeBankingTests
    {

        static string After(string screen, string command) => screen[screen.LastIndexOf("> " + command)..];

        [Fact]
        public void AccountsPageOpensThroughTheLoginBypassInTabs()
        {
            var screen = Run(Alice + "quit");
            Assert.Matches("WebView: http://127.0.0.1:\\d+/m/sso\\?ApiSessionId=\\w+&Theme=Light", screen);
            Assert.Matches("Tabs: \\*0 Accounts \\| 1 Transfer \\| 2 Mobile Deposit\\s+\\[1\\] Toolbar: Log Out\\s+WebView: \\S+/m/accounts\\s+Accounts\\s", screen);
            Assert.Contains("Link: Transfer (/m/transfer?from=", screen);
        }

        [Fact]
        public void StatementLinkOpensTheDownloadedPdf() =>
            Assert.Contains($"! Opened content://mobilebanking.droid.fileprovider/files/statement-{DateTime.Today.AddMonths(-1):yyyy-MM}.pdf (application/pdf)",
                After(Run(Alice + "tap 4\ntap 7\nquit"), "tap 7"));

        [Fact]
        public void TaxFormLinksOpenTheDownloadedPdfs()
        {
            var screen = Run(Alice + "tap 4\ntap 19\ntap 20\nquit");
            Assert.Contains("files/tax-document-2025-1099-INT.pdf (application/pdf)", After(screen, "tap 19"));
            Assert.Contains("files/tax-document-2025-1098-2.pdf (application/pdf)", After(screen, "tap 20"));
        }

        [Fact]
        public void TransferLinkOpensTheTransferTab() =>
            Assert.Matches("== Transfer \\(TransferPage\\) ==\\s+Tabs: 0 Accounts \\| \\*1 Transfer[^=]+/m/transfer\\?from=\\w+\\s+Transfer\\s",
                After(Run(Alice + "tap 7\nquit"), "tap 7"));

        [Fact]
        public void TabsAndDepositMenuItemFollowTheUsersPermissions()
        {
            foreach (var (method, transfer, tabs, deposit) in new[] { (RemoteDepositMethod.Full, false, true, true), (RemoteDepositMethod.Hybrid, false, false, false), (RemoteDepositMethod.None, true, true, false) })
            {
                var p = new UserPermissions { RemoteDepositMethod = method, HasTransfer = transfer };
                Assert.Equal(tabs, NavigationHelper.UsesTabbedPage(p));
                Assert.Equal(deposit, UserMenuHelper.BuildAppMenu(new UserMenu(), new UrlCatalog(), p, false, null).MenuItems.Any(i => i.Name == "Mobile Deposit"));
            }
        }

        [Fact]
        public void SignOffAndTimeoutPagesSignOutOfTheApp()
        {
            var screen = After(Run(Alice + "tap 5\nquit"), "tap 5");
            Assert.Contains("(LoginPage)", screen);
            Assert.DoesNotContain("Session Timeout", screen);
            screen = Run(Alice + "wait 3\ntap 6\nwait 3\ntap 4\nwait 6\ntap 2\nquit", session: 5);
            Assert.Contains("Statements & Tax Forms", After(screen, "tap 4"));
            Assert.Contains("Session Timeout: You have been signed out due to inactivity.", After(screen, "tap 2"));
        }
    }
}
