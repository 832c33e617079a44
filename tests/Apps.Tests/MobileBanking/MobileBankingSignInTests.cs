using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using MobileBanking.Models.Entity;
using MobileBanking.Validators;
using MobileBanking.ViewModels;
using Xunit;
using static Apps.Tests.MobileBanking.MobileBankingRun;

namespace Apps.Tests.MobileBanking
{
    /// <summary>Sign-in with its second factors, sign-out and session expiry, from the app's start against the server stand-in.</summary>
    public class MobileBankingSignInTests
    {
        const string Bob = "OK\ntype 1 bob\ntype 3 Harbor!77pass\ntap 7\ntap 4\ntap 1\ntype 1 {totp}\n";

        static string After(string screen, string command) => screen[screen.LastIndexOf("> " + command)..];

        [Fact]
        public void SettingsAreFetchedAtStartAndReadFromTheDatabaseNextTime()
        {
            var data = Directory.CreateTempSubdirectory().FullName;
            Assert.Contains("Lakeside CCU", Run("quit", data));
            Assert.True(File.Exists(Path.Combine(data, "MobileBanking.Droid", "MobileBanking.db3")) || Directory.GetFiles(data, "*.db3", SearchOption.AllDirectories).Length > 0);
            Assert.Contains("Lakeside CCU", Run("quit", data, -1));
            Directory.Delete(data, true);
        }

        [Fact]
        public void PasswordSignInWithACodeFactorShowsTheMessagesOnTheWay()
        {
            var screen = Run("OK\ntype 1 bob\ntype 3 wrong\ntap 7\nOK\ntype 3 Harbor!77pass\ntap 7\ntap 5\nOK\ntap 4\ntap 1\ntype 1 000000\ntap 6\nOK\ntype 1 {totp}\ntap 6\nquit");
            Assert.Contains("! Alert : The User ID or Password is incorrect.", screen);
            Assert.Contains("verification code sent to", screen);
            Assert.Contains("! Alert : The verification code is not valid.", screen);
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 6"));
        }

        [Fact]
        public void ReviewUserSignsInThroughTheDemoInstitutionOnly()
        {
            var screen = Run("OK\ntype 1 reviewdemo0001\ntype 3 wrong\ntap 7\nOK\ntype 1 alice\ntype 3 Sunrise#2024\ntap 7\nOK\n"
                + "type 1 reviewdemo0001\ntype 3 Review#0001\ntap 7\ntype 1 {answer}\ntap 3\nquit");
            Assert.Contains("! Alert : The User ID or Password is incorrect.", screen[screen.IndexOf("> tap 7")..screen.IndexOf("> type 1 alice")]);
            Assert.Contains("! Alert : The User ID or Password is incorrect.", After(screen, "type 3 Sunrise#2024"));
            // Its accounts page offers transfers from its own member's checking account.
            var checking = Convert.ToHexString(SHA256.HashData("9001-10"u8))[..16].ToLowerInvariant();
            Assert.Matches("\\(HomeBankingPage\\)[^>]+/m/transfer\\?from=" + checking, After(screen, "tap 3"));
        }

        [Fact]
        public void TrustedDeviceSkipsTheFactorNextTime()
        {
            var data = Directory.CreateTempSubdirectory().FullName;
            Run(Bob + "tap 4\ntap 6\nquit", data);
            var screen = Run("OK\ntype 1 bob\ntype 3 Harbor!77pass\ntap 7\nquit", data);
            Directory.Delete(data, true);
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 7"));
        }

        [Fact]
        public void UserWithoutAFactorAddsAnAuthenticator()
        {
            var screen = Run("OK\ntype 1 dave\ntype 3 Meadow#5150\ntap 7\ntap 1\ntype 3 {totp}\ntap 8\nquit");
            Assert.Contains("Image: otpauth://totp/", screen);
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 8"));
        }

        [Fact]
        public void ExpiredPasswordIsChangedBeforeSignIn()
        {
            var screen = Run("OK\ntype 1 erin\ntype 3 Temp#0001\ntap 7\ntype 1 Blue\ntap 3\ntype 1 short\ntype 2 short\ntap 3\nOK\ntype 1 Bright#Day42\ntype 2 Bright#Day42\ntap 3\nquit");
            Assert.Contains("Password expired.", screen);
            Assert.Contains("'New Password' must be between 8 and 32 characters.", screen);
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 3"));
        }

        [Fact]
        public void FingerprintSignsInOnceEnabled()
        {
            var data = Directory.CreateTempSubdirectory().FullName;
            var before = Environment.GetEnvironmentVariable("FINGERPRINT_SENSOR");
            Environment.SetEnvironmentVariable("FINGERPRINT_SENSOR", "1");
            try
            {
                var first = Run("OK\ntap 3\nOK\n" + Bob[3..] + "tap 4\ntap 6\nquit", data);
                Assert.Contains("Please log in with your User ID and Password to enable Fingerprint Login.", first);
                // A tap on the fingerprint icon scans again; removing it takes a double tap.
                var screen = Run("OK\ncancel\ntap2 3\nNo\ntap 3\nenrolled finger\nquit", data);
                Assert.Contains("! Ask: Fingerprint Login: Log in as", screen);
                Assert.Contains("! Alert : Are you sure you wish to remove Fingerprint Login from your account? [Yes] [No]", After(screen, "tap2 3"));
                Assert.DoesNotContain("remove Fingerprint", After(screen, "tap 3"));
                Assert.Contains("(HomeBankingPage)", After(screen, "enrolled finger"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("FINGERPRINT_SENSOR", before);
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void SignOutFromTheMenuReturnsToLogin()
        {
            var screen = Run(Bob + "tap 6\nmenu\ntap 9\nquit");
            Assert.Contains("Tap: Log Out", screen);
            Assert.Contains("(LoginPage)", After(screen, "tap 9"));
        }

        [Fact]
        public void ExpiredSessionReturnsToLoginWithItsMessage()
        {
            var screen = After(Run(Alice + "wait 7\ntab 2\nquit", session: 5), "tab 2");
            Assert.Contains("(LoginPage)", screen);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "Session Timeout: You have been signed out due to inactivity."));
        }

        // The page's Stay signed in link renews the session the native calls share.
        [Fact]
        public void UsingTheAppKeepsTheSessionAlive()
        {
            var screen = After(Run(Alice + "wait 3\ntap 6\nwait 3\ntab 2\nquit", session: 5), "tap 6");
            Assert.Contains("Session active", screen);
            Assert.Contains("(RemoteDepositPage1)", After(screen, "tab 2"));
        }

        [Fact]
        public void ResumingAfterTheSessionTimeSignsOut()
        {
            var screen = Run(Alice + "sleep\nwait 2\nresume\nsleep\nwait 6\nresume\nquit", session: 5);
            Assert.DoesNotContain("Session Timeout", screen[..screen.LastIndexOf("> resume")]);
            Assert.Contains("Session Timeout: You have been signed out due to inactivity.", After(screen, "resume"));
        }

        [Fact]
        public void LoginPageValidatorChecksTheActiveFrameOnly()
        {
            var vm = (LoginPageViewModel)RuntimeHelpers.GetUninitializedObject(typeof(LoginPageViewModel));
            var validator = new LoginPageValidator(new Settings { PasswordLengthMin = 8, PasswordLengthMax = 32, PasswordRequireCapital = true, PasswordRequireNumber = true, PasswordRequireSpecial = true });
            string Errors() => string.Join("|", validator.Validate(vm).Errors.ConvertAll(e => e.ErrorMessage));
            vm.ActiveFrame = LoginPageViewModel.ActiveFrameType.Login;
            Assert.Equal("Please enter your Username.|Please enter your Password.", Errors());
            (vm.Username, vm.Password) = ("bob", "x");
            Assert.Equal("", Errors());
            vm.ActiveFrame = LoginPageViewModel.ActiveFrameType.SecurityQuestion;
            Assert.Equal("Please enter your Answer.", Errors());
            (vm.ActiveFrame, vm.MultiFactorAuthDigits, vm.MultiFactorAuthCode) = (LoginPageViewModel.ActiveFrameType.MultiFactorAuthCode, 6, "123");
            Assert.Equal("Verification Code must be 6 digits.", Errors());
            (vm.ActiveFrame, vm.NewPassword, vm.NewPasswordRepeat) = (LoginPageViewModel.ActiveFrameType.NewPassword, "Bright#Day42", "Bright#Day4");
            Assert.Equal("Passwords must match.", Errors());
            (vm.NewPasswordRepeat, vm.Password) = ("Bright#Day42", "Bright#Day42");
            Assert.Equal("New Password cannot be the same as your current Password.", Errors());
        }

        [Fact]
        public void AuthenticateUserValidatorAsksForAnAnswerOrACodeOfItsDigits()
        {
            var vm = (AuthenticateUserViewModel)RuntimeHelpers.GetUninitializedObject(typeof(ResetPasswordPage2ViewModel));
            var validator = new AuthenticateUserValidator();
            string Errors() => string.Join("|", validator.Validate(vm).Errors.ConvertAll(e => e.ErrorMessage));
            Assert.Equal("Please enter your Answer.", Errors());
            vm.SecurityEntry = "any length answer";
            Assert.Equal("", Errors());
            (vm.MultiFactorAuthDigits, vm.SecurityEntry) = (6, null);
            Assert.StartsWith("Please enter the Verification Code.", Errors());
            vm.SecurityEntry = "12345";
            Assert.Equal("Verification Code must be 6 digits.", Errors());
        }
    }
}
