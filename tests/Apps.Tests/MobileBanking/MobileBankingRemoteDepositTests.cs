using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using HomeBanking.Api.Models.Client;
using MobileBanking.Converters;
using MobileBanking.Models;
using MobileBanking.Validators;
using SkiaSharp;
using MobileBanking.ViewModels;
using Xamarin.Forms;
using Xunit;
using static Apps.Tests.MobileBanking.MobileBankingRun;

namespace Apps.Tests.MobileBanking
{
    /// <summary>Remote deposit: enrolment, a deposit with its photos, history and images, from the app's start against the server stand-in; and the rules beneath.</summary>
    public class MobileBankingRemoteDepositTests
    {

        static string After(string screen, string command) => screen[screen.LastIndexOf("> " + command)..];

        [Fact]
        public void EnrolmentAddsTheUserOnceTheDisclosureIsAgreed()
        {
            var screen = Run(Alice.Replace("alice", "gina") + "tab 2\ntap 3\nTry Again\ntype 1 555123\ntap 2\nClose\ntype 1 5559876543\ntap 2\nquit");
            Assert.Contains("! Alert Agreement Required: You must accept the Signup Agreement to use Mobile Deposit.", screen);
            Assert.Contains("! Alert : Please enter a valid phone number.", screen);
            Assert.Matches("\\(RemoteDepositPage1\\)[^!]+2 Checking ¤842.10", After(screen, "tap 2"));
        }

        [Fact]
        public void PendingAndDeniedUsersAreToldSo()
        {
            foreach (var (user, told) in new[] { ("hank", "Awaiting Approval\nYou have not yet been approved"), ("iris", "Access Denied\nThe credit union has revoked your access") })
                Assert.Matches("\\(RemoteDepositPage1\\)[^>]+No valid accounts[^>]+" + told, After(Run(Alice.Replace("alice", user) + "tab 2\nquit"), "tab 2"));
        }

        [Fact]
        public void DepositIsSubmittedAndInHistoryWithItsImages()
        {
            // The camera sees a small picture; a file that is no image fails in the renderer, which lets the user try again.
            var (photo, notImage) = (Path.GetTempFileName(), Path.GetTempFileName());
            using var picture = new SKBitmap(40, 20);
            picture.Erase(SKColors.SeaGreen);
            var png = picture.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            File.WriteAllBytes(photo, png);
            File.WriteAllText(notImage, "not an image");
            var screen = Run(Alice + $"tab 2\ntype 1 12.50\ntap 2\nitem 3 2\ntap 4\nOK\nallow\nphoto {notImage}\ntap 1\ntap 2\nphoto {photo}\ntap 1\n"
                + "wait 2\ntap 1\ntap 1\ntap 7\ntap 2\ntap 1\ntap 1\nquit"); // the wait: the page shows its tick for 1.5 s, then the back's Next
            File.Delete(photo);
            File.Delete(notImage);
            Assert.Contains("== Front of Check (RemoteDepositPhotoPage) ==\n[1] Button: Take photo\n[2] Tap: Auto\n", screen);
            Assert.Contains($"> tap 1\n! Camera shutter sound\n> tap 2\n== Front of Check (RemoteDepositPhotoPage) ==\n[1] Button: Take photo\n[2] Tap: On\n> photo {photo}", screen);
            var jpeg = Regex.Match(screen, @"\[4\] Tap: \(picture, (\d+) bytes\)\n\[5\] Tap: \(picture, \1 bytes\)").Groups[1].Value;
            Assert.NotEqual(png.Length.ToString(), jpeg); // the app's JPEG, not the file
            Assert.Matches("\\(RemoteDepositPage2\\)[^>]+¤12.50\\s+Checking", After(screen, "tap 7"));
            Assert.Contains("Your deposit was successfully submitted.", After(screen, "tap 2"));
            Assert.Matches("\\(RemoteDepositHistoryPage\\)[^>]+Checking ¤12.50 \\S+ Received\n[^>]+Rejected Note: The check was not endorsed.", screen);
            Assert.Contains($"Checking ¤12.50 {System.DateTime.Today:M/d/yyyy} Received (picture, {jpeg} bytes) (picture, {jpeg} bytes)", After(screen, "tap 1"));
        }

        [Fact]
        public void AmountAccountAndPhotosAreChecked()
        {
            var vm = (RemoteDepositPage1ViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RemoteDepositPage1ViewModel));
            var validator = new RemoteDepositPage1Validator();
            string First() => validator.Validate(vm).Errors.FirstOrDefault()?.ErrorMessage ?? "";
            foreach (var amount in new decimal?[] { null, 0m, -1m, 1000000m, 12.345m })
            {
                vm.Amount = amount;
                Assert.Equal("Please enter an amount.", First());
            }
            vm.Amount = 999999.99m;
            Assert.Equal("Please select an account.", First());
            vm.SelectedAccount = new MemberAccount("ALICE SAMPLE");
            Assert.Equal("Please select an account.", First());
            vm.SelectedAccount = new MemberAccount(new Account());
            (vm.FrontPhoto, vm.BackPhoto) = (new byte[1], null);
            Assert.Equal("Please take a photo of the check.", First());
            vm.BackPhoto = new byte[1];
            Assert.Equal("", First());
        }

        [Fact]
        public void HistoryStatusesHaveTheirColours()
        {
            var converter = new RemoteDepositItemStatusToColorConverter();
            Assert.Equal(new object[] { Color.Green, Color.Goldenrod, Color.DarkRed },
                new[] { RemoteDepositItemStatus.Approved, RemoteDepositItemStatus.Pending, RemoteDepositItemStatus.Rejected }.Select(s => converter.Convert(s, null, null, null)));
        }
    }
}
