using System.Reflection;
using System.Runtime.CompilerServices;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Models;
using MobileBanking.Models.Entity;
using MobileBanking.Services;
using MobileBanking.Validators;
using MobileBanking.ViewModels;
using Xunit;
using static Apps.Tests.MobileBanking.MobileBankingRun;

namespace Apps.Tests.MobileBanking
{
    /// <summary>Enrolment, User ID recovery and password reset from the app's start against the server stand-in; each run has its own server (its own session length), as these change its users.</summary>
    public class MobileBankingEnrollTests
    {
        static string After(string screen, string command) => screen[screen.LastIndexOf("> " + command)..];

        [Fact]
        public void EnrollAfterTheDisclosureThenSignIn()
        {
            var screen = Run("OK\ntap 8\ntap 2\ntap 17\nClose\ntype 1 3300\ntype 2 Tester\ntype 3 4321\ntype 4 t@example.org\ntype 5 t@example.org\ntype 6 alice\ntype 6 tess\n"
                + "type 7 Tess#2026ok\ntype 8 Tess#2026ok\ntap 9\nitem 19 0\ntype 10 Rex\ntap 11\nitem 19 0\ntype 12 Ford\ntap 13\nitem 19 0\ntype 14 Maple\ntap 15\ntap 20\ntap 17\n"
                + "tap 1\ntype 3 Tess#2026ok\ntap 7\nquit", session: 3601);
            Assert.Contains("By enrolling in online and mobile banking you agree", screen);
            Assert.Contains("! Alert : 'Account Number' must not be empty.", screen);
            Assert.Contains("User ID is already taken", screen);
            Assert.Contains("User ID is available", After(screen, "type 6 tess"));
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 17"));
            Assert.DoesNotContain("Fingerprint Login", screen); // enrolment links no fingerprint sign-in
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 7"));
        }

        [Fact]
        public void ForgotUsernameSendsItAfterTheCode()
        {
            var screen = Run("OK\ntap 7\ntap 1\ntap 5\nOK\ntype 1 2050\ntype 2 Example\ntype 3 5678\ntap 5\ntype 1 {sent}\ntap 5\nquit", session: 3602);
            Assert.Contains("! Alert : 'Account Number' must not be empty.", screen);
            Assert.Matches("code sent to .*4567", screen);
            Assert.Contains("== Retrieve User ID (GetUsernamePage3) ==", After(screen, "tap 5"));
            Assert.Contains("Your account was successfully verified.", After(screen, "tap 5"));
            Assert.Contains("your User ID is bob", Printed.ToString());
        }

        [Fact]
        public void ResetPasswordThenTheNewPasswordSignsIn()
        {
            var screen = Run("OK\ntap 7\ntap 2\ntap 3\nOK\ntype 1 alice\ntap 3\ntype 1 {answer}\ntap 4\ntap 1\ntype 1 alice\ntype 3 {sent}\ntap 7\ntype 1 {answer}\ntap 3\n"
                + "type 1 short\ntype 2 short\ntap 3\nOK\ntype 1 Ok#2026new\ntype 2 Ok#2026new\ntap 3\ntap 1\ntype 1 alice\ntype 3 Ok#2026new\ntap 7\nquit", session: 3603);
            Assert.Contains("! Alert : Please enter your User ID.", screen);
            Assert.Contains("Your Password Reset is approved.", screen);
            Assert.Contains("'New Password' must be between 8 and 32 characters.", screen);
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 3"));
            Assert.Contains("(HomeBankingPage)", After(screen, "tap 7"));
        }

        [Fact]
        public void FormValidatorsReportEmptyAndInvalidFields()
        {
            var service = (SettingsService)RuntimeHelpers.GetUninitializedObject(typeof(SettingsService));
            typeof(SettingsService).GetProperty("Settings").SetValue(service, new Settings { ControlAccountFormat = ControlAccountFormat.AccountNumberOnly, PasswordLengthMin = 8,
                PasswordLengthMax = 32, PasswordRequireCapital = true, PasswordRequireNumber = true, PasswordRequireSpecial = true, SecurityQuestionMode = SecurityQuestionMode.RequireFirstLogin });
            T Form<T>() where T : class
            {
                var vm = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
                typeof(T).GetField("_settingsService", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(vm, service);
                return vm;
            }
            string Errors<T>(FluentValidation.AbstractValidator<T> v, T vm) => string.Join("|", v.Validate(vm).Errors.ConvertAll(e => e.ErrorMessage));
            const string Questions = "|'First Security Question' must not be empty.|'First Security Answer' must not be empty.|'Second Security Question' must not be empty."
                + "|'Second Security Answer' must not be empty.|'Third Security Question' must not be empty.|'Third Security Answer' must not be empty.|'Security Image' must not be empty.";

            var enroll = Form<EnrollPageViewModel>();
            var enrollValidator = new EnrollPageValidator(service);
            Assert.Equal("'Account Number' must not be empty.|'Account Number' must be a number.|'Last Name' must not be empty.|'Last 4 SSN' must not be empty.|'Last 4 SSN' must not be empty."
                + "|'Email Address' must not be empty.|Email Addresses must match.|'User ID' must not be empty.|'Password' must not be empty.|Passwords must match." + Questions, Errors(enrollValidator, enroll));
            (enroll.AccountNumber, enroll.LastName, enroll.Last4SsnEntry, enroll.EmailAddress, enroll.EmailAddressRepeat, enroll.Username, enroll.Password, enroll.PasswordRepeat)
                = ("12a4567", "Tester", "0000", "t@example.org", "T@EXAMPLE.ORG", "tess", "password", "Password");
            Assert.Equal("'Account Number' must be a number.|'Account Number' must be between 1 and 6 characters. You entered 7 characters.|'Last 4 SSN' must be between 1 and 9999. You entered 0."
                + "|'Password' must contain a capital letter|'Password' must contain a number|'Password' must contain a non-alphanumeric character.|Passwords must match." + Questions, Errors(enrollValidator, enroll));
            (enroll.AccountNumber, enroll.Last4SsnEntry, enroll.Password, enroll.PasswordRepeat, enroll.SecurityImage) = ("3300", "4321", "Tess#2026ok", "Tess#2026ok", new ObservableSecurityImage("a", "jpg", "A"));
            (enroll.FirstSecurityQuestion, enroll.SecondSecurityQuestion, enroll.ThirdSecurityQuestion) = (new SecurityQuestion(), new SecurityQuestion(), new SecurityQuestion());
            (enroll.FirstSecurityAnswer, enroll.SecondSecurityAnswer, enroll.ThirdSecurityAnswer) = ("Rex", "Ford", "Maple");
            Assert.Equal("", Errors(enrollValidator, enroll));

            var identity = Form<GetUsernamePage1ViewModel>();
            var identityValidator = new GetUsernamePage1Validator(service);
            Assert.Equal("'Account Number' must not be empty.|'Account Number' must be a number.|'Last Name' must not be empty.|'Last 4 SSN' must not be empty.|'Last 4 SSN' must not be empty.",
                Errors(identityValidator, identity));
            (identity.AccountNumber, identity.LastName, identity.Last4SsnEntry) = ("1234567", "Example", "567");
            Assert.Equal("'Account Number' must be between 1 and 6 characters. You entered 7 characters.|'Last 4 SSN' must be 4 characters in length. You entered 3 characters.",
                Errors(identityValidator, identity));
            (identity.AccountNumber, identity.Last4SsnEntry) = ("2050", "5678");
            Assert.Equal("", Errors(identityValidator, identity));

            var disclosure = (DisclosurePageViewModel)RuntimeHelpers.GetUninitializedObject(typeof(DisclosurePageViewModel));
            Assert.Equal("Please enter a valid phone number.", Errors(new DisclosurePageValidator(), disclosure));
            disclosure.PhoneNumber = "555123456x";
            Assert.Equal("Please enter a valid phone number.", Errors(new DisclosurePageValidator(), disclosure));
            disclosure.PhoneNumber = "5551234567";
            Assert.Equal("", Errors(new DisclosurePageValidator(), disclosure));
        }
    }
}
