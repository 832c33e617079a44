using System;
using System.IO;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Apps.Tests.MobileBanking
{
    public class MobileBankingStartTests
    {
        /// <summary>
        /// Starts the app from its MainActivity on the stand-in host, with fresh app data and no server
        /// answering, so it starts without settings; the login page is shown.
        /// </summary>
        [Fact]
        public void StartShowsLoginPage()
        {
            var data = Directory.CreateTempSubdirectory().FullName;
            var before = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            Environment.SetEnvironmentVariable("HOMEBANKING_API_URI", "http://127.0.0.1:9/api/v1");
            Environment.SetEnvironmentVariable("HOMEBANKING_TOKEN_URI", "http://127.0.0.1:9");
            var screen = new StringWriter();
            try
            {
                Assert.Equal(0, Launcher.Run(typeof(global::MobileBanking.Droid.MainActivity).Assembly, new StringReader("quit\n"), screen));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
                Directory.Delete(data, true);
            }
            Assert.Contains("== (LoginPage) ==", screen.ToString());
            Assert.Contains("Entry Enter your User ID", screen.ToString());
        }
    }
}
