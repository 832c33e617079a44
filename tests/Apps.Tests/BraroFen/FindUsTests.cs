using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Apps.Tests.BraroFen
{
    /// <summary>Find us, location details, contact us, help and terms, from the app's start.</summary>
    public class FindUsTests
    {
        // Lakeshore, then registration of member 12345 with ID Card id and its driver's permit.
        static string Register(string id) => $"tap 2\ntap 1\ntap 6\ntype 1 00012345\npick 3 3\ntype 5 {id}\npick 6 2\ntype 8 DP123456\n" +
            "type 9 (868) 555-9876\ntype 10 j@example.com\ntype 11 Passw0rd!\ntype 13 Passw0rd!\ntap 14\ntap 16\n";

        [Fact]
        public void FindUsFromTheMenuListsTheServersLocationsAndOpensOneWithItsPin()
        {
            var seed = JsonNode.Parse(File.ReadAllText(Directory.GetFiles(System.AppContext.BaseDirectory + "../../../../../stubs/BraroFenServer", "seed.json").Single()),
                documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            var s = BraroFenRun.Run(Register("19850312004") + "OK\ntype 1 j@example.com\ntype 2 Passw0rd!\ntap 4\nmenu\nitem 2 8\nAllow\n" +
                "tap 2\ntap 7\ntab 2\ntab 0\nitem 1 0\nback\nmenu\nitem 2 10\n");
            var at = s.IndexOf("== (FindUsPage)");
            var list = s[at..s.IndexOf("> tap 2", at)];
            foreach (var l in seed["Branches"].AsArray().Concat(seed["ATMs"].AsArray()))
            {
                Assert.Contains($"{l["Name"]} address.png {l["Address"]}", list);
                Assert.Contains($"Business Hours: {l["BusinessHours"]}", list);
                Assert.Contains($"pin {l["Type"]}, {l["Address"]} ({(double)l["GPSCoordinates"]["Latitude"]}, {(double)l["GPSCoordinates"]["Longitude"]})", list);
            }
            Assert.Contains("> tap 2\n! Opened tel:8685550200", s); // Eastgate Branch, first by name
            Assert.Contains("> tap 7\n! Opened https://maps.google.com/?daddr=10.655,-61.5021", s); // Main Branch ATM, found by its own Id
            Assert.Matches(@"== \(ATMPage\) ==\nTabs: .*\nMap:\n  pin ATM, 12 Harbour Road, Port City \(10.655, -61.5021\)\n  pin ATM, Eastgate Mall, Eastgate \(10.6311, -61.284\)\n\[1\] List:\n", s);
            Assert.Contains("> item 1 0\n== Location Details (LocationDetails) ==\nMap:\n  pin Branch, 4 Savanna Street, Eastgate (10.6303, -61.2829)\n", s);
            Assert.Contains("> back\n== (FindUsPage) ==", s);
            Assert.Contains("== Help (HelperPage) ==\nComing Soon!", s);
        }

        [Fact]
        public void ContactUsFromAnErrorDialsTheFirstBranchOrOpensFindUs()
        {
            Assert.Contains("Please contact us to provide more forms of identification.\n[1] Tap: Contact Us\n[2] Tap: OK\n> tap 1\n! Opened tel:8685550100",
                BraroFenRun.Run(Register("11111111111") + "tap 1\n"));
            // No server: no branch to dial, so Find Us opens (empty) once location access is allowed.
            typeof(global::BraroFen.App).Assembly.GetType("BraroFen.HelperClasses").GetProperty("AllLocations").SetValue(null, null); // as at a first start
            Assert.Contains("== (FindUsPage) ==\nTabs: *0 All Locations | 1 Branch | 2 ATM\nMap:\n[1] List:\n",
                BraroFenRun.Run(Register("19850312004") + "tap 1\nAllow\n", "http://127.0.0.1:9/"));
        }

        [Fact]
        public void TermsOpenFromRegistrationAndFromAccountNumberSignIn()
        {
            var s = BraroFenRun.Run("tap 2\ntap 1\ntap 6\ntap 15\nback\nback\ntype 1 12345\ntype 2 Harbour24\ntap 4\ntap 4\ntap 1\n");
            Assert.Contains("> tap 15\n== Terms and Conditions (TermsAndConditionsPage) ==\n> back\n== Registration (RegistrationPage)", s);
            Assert.Contains("> tap 4\n== (TermsAndConditionsPopUp) ==\nTerms and Conditions\nOur Terms and Conditions.\n[1] Tap: OK\n> tap 1\n== (AddGIARegDet) ==", s);
        }

        [Fact]
        public void TermsPdfOpensInTheWebViewFromRegistrationAndSignInWhereTheSerialShowsIt()
        {
            var s = BraroFenRun.Run(new StringReader("tap 1\ntap 6\ntap 12\nback\nback\ntype 1 12345\ntype 2 Harbour24\ntap 4\ntap 4\nback\n"), null, BraroFenRun.As("083-570-ucp"));
            const string Pdf = "== Terms and Conditions \\(WebViewPage\\) ==\n([^>].*\n)*WebView: MobileAppTermsAndConditions.pdf\n  Mobile App Terms and Conditions\n> back\n";
            Assert.Matches("> tap 12\n" + Pdf + "== Registration", s);
            Assert.Matches("> tap 4\n" + Pdf + "== \\(AddGIARegDet\\)", s);
        }
    }
}
