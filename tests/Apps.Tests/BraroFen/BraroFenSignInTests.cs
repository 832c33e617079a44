using System.Text.RegularExpressions;
using System.Threading;
using BraroFen.DroidNORLERA;
using Xunit;
using static Apps.Tests.BraroFen.BraroFenRun;

namespace Apps.Tests.BraroFen
{
    /// <summary>The start, registration, sign-in and sign-out, as a new user does them on the text screen.</summary>
    public class BraroFenSignInTests
    {
        /// <summary>The first institution (serial 134-670-win), then LOGIN on the signed-out page.</summary>
        internal const string Login = "tap 2\ntap 1\n";
        /// <summary>Registers member 12345 with two IDs from the pickers, email as user name, password and phone.</summary>
        internal const string Register = Login + "tap 6\ntype 1 00012345\npick 3 3\ntype 5 19850312004\npick 6 2\ntype 8 DP123456\n"
            + "type 9 (868) 555-0101\ntype 10 janelle@example.com\ntype 11 Secret#123\ntype 13 Secret#123\ntap 14\ntap 16\n";
        /// <summary>Account number 23456 (with remember me): the first sign-in asks for phone, email and the terms.</summary>
        internal const string GiaFirst = Login + "type 1 23456\ntype 2 Savanna77\ntap 3\ntap 4\ntype 1 (868) 555-0202\ntype 2 marcus@example.com\ntap 3\ntap 6\n";

        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void StartShowsInstitutionsThenLoginPage()
        {
            var screen = Run(Login);
            Assert.StartsWith("== AppSelectionScreen (AppSelectionScreen) ==", screen);
            Assert.Contains("> tap 1\n== Login (LoginPage) ==\n", screen.ReplaceLineEndings("\n"));
        }

        [Fact]
        public void RegistrationChecksItsFieldsThenRegistersAndShowsLogin()
        {
            var screen = Run(Login + "tap 6\ntap 16\n" + Register.Substring(Login.Length) + "OK\n");
            Assert.Contains("Enter your account number", screen);
            Assert.Contains("You must agree to the terms and conditions to register!", screen);
            Assert.Contains("! Alert Registration: Registration was successful! [OK]", screen);
            Assert.Contains("> OK\n== Login (LoginPage) ==", screen.ReplaceLineEndings("\n"));
            Assert.True(Logged("[Register] member 00012345 as janelle@example.com"));
            // No answer from the server is not a registration.
            screen = Run(Register, "http://127.0.0.1:9/");
            Assert.Contains("There was a problem connecting to our service", screen);
            Assert.DoesNotContain("successful", screen);
        }

        [Fact]
        public void EmailSignInChecksTheLocalRegistrationFirst()
        {
            Thread.Sleep(500);
            int logins = Count(ServerLog, "/Login/");
            var screen = Run(Login + "type 1 janelle@example.com\ntype 2 Secret#123\ntap 4\n");
            Assert.Contains("! Invalid Username/Password Combination", screen);
            Thread.Sleep(500);
            Assert.Equal(logins, Count(ServerLog, "/Login/"));

            screen = Run(Register + "OK\ntype 1 janelle@example.com\ntype 2 Wrong#123\ntap 4\ntype 2 Secret#123\ntap 3\ntap 4\nmenu\ntap 1\ntap 1\n");
            Assert.Contains("! Invalid Username/Password Combination", screen);
            Assert.Contains("Janelle, What would you like to do today?", screen);
            Assert.Contains("[6] Button: MOBILE TOP UP", screen);
            Assert.Contains("Janelle Roberts", screen);
            Assert.Contains("10 info_64.png Help", screen);
            // Registration ticked remember me; unticked at sign-in, the user name is forgotten.
            Assert.Contains("[1] Entry Email or Username:\n[2]", screen[screen.LastIndexOf("> tap 1")..].ReplaceLineEndings("\n"));
        }

        [Fact]
        public void AccountNumberFirstSignInRegistersThenShowsHome()
        {
            var screen = Run(GiaFirst.Replace("Savanna77", "Wrong77"));
            Assert.Contains("! Invalid GIA User ID/Password combination.", screen);
            screen = Run(GiaFirst + "menu\n");
            Assert.Contains("== (AddGIARegDet) ==", screen);
            Assert.Contains("Marcus, What would you like to do today?", screen);
            Assert.Contains("6 transfer_64.png Transfer Funds", screen);
            Assert.True(Logged("[RegisterWithGIALogin] member 00023456 as 0023456,"));
            // No answer from the server: the login page's own error popup, no registration.
            screen = Run(GiaFirst, "http://127.0.0.1:9/");
            Assert.Contains("== (ErrMsgPopUp) ==\nThere was a problem connecting to our service", screen.ReplaceLineEndings("\n"));
            Assert.DoesNotContain("HomePage", screen);
            // Contact Us on that popup dials a branch; the login page then still signs in.
            screen = Run(new RequestsTests.GoesOffline(GiaFirst.Replace("tap 3\ntap 6\n", "tap 3\noffline\ntap 6\ntap 1\nonline\n") + GiaFirst[Login.Length..]));
            Assert.Contains("> tap 1\n! Opened tel:", screen.ReplaceLineEndings("\n"));
            Assert.Contains("(HomePage)", screen[screen.LastIndexOf("> tap 6")..]);
        }

        [Fact]
        public void SignOutReturnsToMainPageAndEndsTheSession()
        {
            var screen = Run(GiaFirst + "menu\ntap 1\n");
            Assert.EndsWith("! You have successfully logged out\n== (MainPage) ==\n[1] Button: LOGIN", screen.ReplaceLineEndings("\n").Trim());
            Assert.False(SessionManager.Instance.IsSessionActive);
            // Signed in again: the user name is remembered and the registration kept, so no details are asked.
            screen = Run(GiaFirst + "menu\ntap 1\ntap 1\ntype 2 Savanna77\ntap 4\n");
            Assert.Contains("[1] Entry Email or Username: 0023456", screen);
            Assert.DoesNotContain("AddGIARegDet", screen[screen.LastIndexOf("> tap 4")..]);
            Assert.EndsWith("MOBILE TOP UP", screen.Trim());
        }

        [Theory]
        [InlineData("tap 6\n", "12345", "012345")]
        [InlineData("tap 2\n", "12345", "0012345")]
        [InlineData("tap 6\n", "00000012345", "00000012345")]
        public void AccountNumberIsZeroPaddedByInstitution(string institution, string typed, string sent)
        {
            Run(institution + $"tap 1\ntype 1 {typed}\ntype 2 Harbour24\ntap 4\ntype 1 (868) 555-0101\ntype 2 j@example.com\ntap 3\ntap 6\n");
            Assert.True(Logged($"[RegisterWithGIALogin] member 00012345 as {sent},"));
        }
    }
}
