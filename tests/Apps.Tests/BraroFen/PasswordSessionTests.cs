using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BraroFen;
using BraroFen.DroidNORLERA;
using Xunit;
using static Apps.Tests.BraroFen.BraroFenRun;
using static Apps.Tests.BraroFen.BraroFenSignInTests;

namespace Apps.Tests.BraroFen
{
    /// <summary>Change and reset password, session timeout, forced sign-out and the back key, from the app's start.</summary>
    public class PasswordSessionTests
    {
        /// <summary>Member 12345 registered by email with Secret#123, signed in.</summary>
        const string EmailUser = Register + "OK\ntype 1 janelle@example.com\ntype 2 Secret#123\ntap 4\n";

        sealed class Lines(IEnumerable<string> lines) : TextReader
        {
            readonly IEnumerator<string> next = lines.GetEnumerator();
            public override string ReadLine() => next.MoveNext() ? next.Current : null;
        }

        /// <summary>Commands given as the app asks for them: text, or functions run at that point (waits, what the server sent).</summary>
        static TextReader Paced(params object[] parts) => new Lines(parts.SelectMany(p => ((p as Func<string>)?.Invoke() ?? (string)p).Split('\n')));

        static Func<string> Wait(int ms, string then) => () => { Thread.Sleep(ms); return then; };

        /// <summary>The command with the first group of the next server line matching pattern (printed after this call).</summary>
        static Func<string> Sent(string pattern, string command)
        {
            int seen = Regex.Matches(ServerLog, pattern).Count;
            return () =>
            {
                for (int i = 0; i < 100 && Regex.Matches(ServerLog, pattern).Count <= seen; i++) Thread.Sleep(100);
                return string.Format(command, Regex.Matches(ServerLog, pattern)[^1].Groups[1].Value);
            };
        }

        static string After(string screen, string command) => screen.ReplaceLineEndings("\n")[screen.ReplaceLineEndings("\n").LastIndexOf("> " + command + "\n")..];

        [Fact]
        public void ChangePasswordChecksTheOldOneThenSignsOut()
        {
            var screen = Run(EmailUser + "menu\nitem 2 9\ntap 1\ntype 1 Secret#123\ntype 2 Reef55xyz\ntype 3 Reef55qqq\ntap 4\ntype 1 Wrong#123\ntype 2 New#Pass1\ntype 3 New#Pass1\ntap 4\ntype 1 Secret#123\ntap 4\nOK\n"
                + "type 2 Secret#123\ntap 4\ntype 2 New#Pass1\ntap 4\n");
            Assert.Contains("Password Mismatch!", screen[..screen.IndexOf("> type 1 Wrong#123")]);
            Assert.Contains("Invalid old password provided.", screen);
            Assert.Contains("! Alert Change Password: Password change was successful. [OK]", screen);
            Assert.StartsWith("> OK\n== Login (LoginPage) ==", After(screen, "OK"));
            Assert.Contains("! Invalid Username/Password Combination", After(screen, "type 2 Secret#123"));
            Assert.EndsWith("MOBILE TOP UP", screen.Trim());
            Assert.True(Logged("[ChangePassword] member 00012345"));
            Assert.Single(Regex.Matches(ServerLog[ServerLog.LastIndexOf("[Register]")..], @"\[ChangePassword\] member 00012345"));
        }

        [Fact]
        public void ResetByEmailSendsACodeThenSetsTheNewPassword()
        {
            var screen = Run(Paced(Register + "OK\ntap 5\ntype 2 janelle@example.com\ntap 4\n", Sent(@"reset code is (\d+)", "type 2 {0}"),
                "tap 5\ntype 1 Reset#456\ntype 2 Reset#456\ntap 3\nOK\ntype 2 Reset#456\ntap 4\n"));
            Assert.Contains("A reset code was sent to janelle@example.com.", screen);
            Assert.Contains("== Change Password (SetNewPasswordPage) ==", screen);
            Assert.Contains("! Alert Password Reset: Successful password change!", screen);
            Assert.EndsWith("MOBILE TOP UP", screen.Trim());
        }

        [Fact]
        public void ResetByQuestionsMailsAPasswordThatSignsIn()
        {
            // Only the institution with serial 083-570-ucp signs in by account number alone; the selection screen doesn't list it.
            var setup = () => { App.CurrentClientDatabase.SaveCurrentClientDetails(new CurrentClientDet { CurrentClientSerial = "083-570-ucp", CurrentClientVersion = "x", CurrentClientLogo = "creditunionlogo.png" }); };
            var mailed = Sent(@"new password is (\S+)", "{0}");
            string pw = null;
            var screen = Run(Paced("tap 1\n" + GiaFirst[Login.Length..] + "menu\ntap 1\ntap 1\ntap 5\ntype 2 23456\ntap 4\ntype 1 Cat\ntap 3\nOK\ntype 1 rex\ntap 3\nOK\n",
                () => $"type 1 23456\ntype 2 {pw = mailed()}\ntap 4\nmenu\nitem 2 9\ntap 1\ntype 1 {pw}",
                // Back to the seeded password, which other tests use.
                "type 2 Savanna77\ntype 3 Savanna77\ntap 4\nOK\n"), null, setup);
            Assert.Contains("Security Question:\nWhat is the name of your first pet?", screen.ReplaceLineEndings("\n"));
            Assert.Contains("! Alert Password Reset: The answer to your security question was incorrect. [OK]", screen);
            Assert.Contains("! Alert Password Reset: Password Reset Successful! Your new password was sent to your email address. [OK]", screen);
            Assert.Contains("MOBILE TOP UP", After(screen, $"type 2 {pw}"));
            Assert.StartsWith("> OK\n== Login (LoginPage) ==", After(screen, "OK"));
        }

        [Fact]
        public void ClosedMobileStatusEndsAtMainPageWithAnAlert()
        {
            var screen = Run(Login + "type 1 34567\ntype 2 Closed99\ntap 4\ntype 1 (868) 555-0303\ntype 2 dexter@example.com\ntap 3\ntap 6\nOK\n");
            Assert.Contains("== (MainPage) ==\n[1] Button: LOGIN\n! Alert Cannot Login: Unable to login because the mobile status is closed. [OK]", screen.ReplaceLineEndings("\n"));
            Assert.EndsWith("> OK\n== (MainPage) ==\n[1] Button: LOGIN", screen.ReplaceLineEndings("\n").Trim());
        }

        [Fact]
        public void BackClosesAPopupThenPopsThenMinimises()
        {
            var backs = Run(EmailUser + "tap 2\ntap 3\nback\nback\nback\n").ReplaceLineEndings("\n").Split("> back\n")[1..];
            Assert.StartsWith("== (TransactionHistoryPage) ==", backs[0]);
            Assert.StartsWith("== (HomePage) ==", backs[1]);
            Assert.Equal("! Home screen", backs[2].Trim());
        }

        [Fact]
        public void IdleSessionTimesOutUnlessACommandExtendsIt()
        {
            var timeout = typeof(MainActivity).Assembly.GetType("BraroFen.HelperClasses").GetField("sessionTimeOut");
            var before = timeout.GetValue(null);
            timeout.SetValue(null, TimeSpan.FromSeconds(3));
            try
            {
                // The calendar popup open; two commands 2 s apart keep the session alive past 3 s, then it lapses.
                var screen = Run(Paced(EmailUser + "tap 2\ntap 3\n", Wait(2000, "pick 1 0"), Wait(2000, "pick 1 0"), Wait(6000, "OK")));
                var end = After(screen, "pick 1 0");
                Assert.Contains("! Alert Session Timed Out: Your session has expired due to inactivity. Please re-login to continue [OK]", end);
                Assert.DoesNotContain("TransactionPopupView", end[end.IndexOf("! Alert")..]);
                Assert.Contains("> OK\n== Login (LoginPage) ==", end);
                Assert.False(SessionManager.Instance.IsSessionActive);
                // On the transfer list page, which has the transfer form's title.
                end = After(Run(Paced(EmailUser + "tap 3\n", Wait(5000, "OK"))), "tap 3");
                Assert.Contains("== Transfer Funds (FundsTransferPage) ==", end);
                Assert.Contains("! Alert Session Timed Out", end);
                Assert.Contains("> OK\n== Login (LoginPage) ==", end);
            }
            finally { timeout.SetValue(null, before); }
        }

        [Fact]
        public void SessionTimerRules()
        {
            var keep = SessionManager.Instance;
            try
            {
                var s = SessionManager.Instance = new SessionManager();
                int fired = 0;
                var run = s.StartTrackSessionAsync(TimeSpan.FromSeconds(1.5), (o, e) => fired++);
                Thread.Sleep(1000);
                s.ExtendSession();
                Thread.Sleep(1000);
                Assert.True(s.IsSessionActive);
                Assert.True(run.Wait(3000));
                Assert.Equal(1, fired);
                Assert.False(s.IsSessionActive);
                // Ended through another instance (as DependencyService hands out), the timer stops without an expiry.
                run = s.StartTrackSessionAsync(TimeSpan.FromMinutes(5), (o, e) => fired++);
                new SessionManager().EndTrackSession();
                Assert.True(run.Wait(3000));
                Assert.Equal(1, fired);
            }
            finally { SessionManager.Instance = keep; }
        }
    }
}
