using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using static Apps.Tests.MobileBanking.MobileBankingRun;

namespace Apps.Tests.MobileBanking
{
    /// <summary>The pages a signed-out user reaches from the login page, and the theme, against the server stand-in.</summary>
    public class MobileBankingInfoTests
    {
        static string With(string name, string value, Func<string> run)
        {
            var before = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            try { return run(); } finally { Environment.SetEnvironmentVariable(name, before); }
        }

        /// <summary>Branches & ATMs: the server's locations within a mile of the device, or of the stored position when location is denied.</summary>
        [Fact]
        public void LocationsShowTheServersPlacesAroundThePosition()
        {
            var near = With("DEVICE_LOCATION", "42.9151,-78.877", () => Run("OK\ntap 9\nallow"));
            Assert.Contains("  pin Elmwood Branch, 812 Elmwood Ave (42.9151, -78.877)", near);
            Assert.DoesNotContain("Main Office", near);
            var denied = Run("OK\ntap 9\ndeny\nOK");
            Assert.Contains("! Alert Location Denied:", denied);
            Assert.Contains("Map:\n  pin Main Office, 100 Harbor St (42.8864, -78.8784)\n  pin Canalside ATM, 44 Prime St (42.879, -78.878)\n", denied);
        }

        /// <summary>Contact: call, email (sent or copied from the sheet), links from the settings; and the enrolment disclosure's text.</summary>
        [Fact]
        public void ContactCallsMailsAndOpensLinks()
        {
            var screen = Run("OK\ntap 10\ntap 1\ntap 2\nSend Email\ntap 2\nCopy Address\ntap 4\nback\ntap 8");
            Assert.Contains("! Dialling +15550100200", screen);
            Assert.Contains("! Sheet help@example.org: [Copy Address] [Send Email] [Cancel]", screen);
            Assert.Contains("! New email to help@example.org", screen);
            Assert.Contains("> Copy Address\n! Copied to the clipboard", screen);
            Assert.Contains("! Browser opened https://www.example.org/rates", screen);
            Assert.Contains("WebView: By enrolling in online and mobile banking you agree to the Electronic Services Agreement.", screen);
        }

        /// <summary>The theme follows the phone's setting at start and on resume, with the server's link colour for each.</summary>
        [Fact]
        public void ThemeFollowsThePhoneAtStartAndOnResume()
        {
            var seen = new List<string>();
            With("DEVICE_THEME", "dark", () => Run("OK\nsleep\ntheme light\nresume\nsleep\ntheme dark\nresume",
                step: () => seen.Add($"{((Color)Application.Current.Resources["LinkColor"]).ToHex()} {((Color)Application.Current.Resources["EntryPlaceholderColor"]).ToHex()}")));
            Assert.Equal(new[] { "#FF5DADE2 #FF757575", "#FF1F618D #FF9E9E9E", "#FF5DADE2 #FF757575" }, seen.Where((s, i) => i == 0 || s != seen[i - 1]));
        }
    }
}
