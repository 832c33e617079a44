/*
 * Holds the app-wide constants and the little mutable global state the mobile banking client
 * needs: the client header sent to the API, the app version, map defaults, navigation routes and
 * parameter keys, resource names, and the security image list. Most members are compile-time
 * constants, so callers get the values inlined when they build. Only Header and Version can change
 * at run time. Header starts with client id 20053 and is swapped for the demo id by UseDemoHeader.
 * Version stays null until SetVersion is called, so anything that reads it must run after that
 * call.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using MobileBanking.Models;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MobileBanking
{
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "Global scope for multi-project use")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global", Justification = "Global scope for multi-project use")]
    [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Preference")]
    public static class WellKnownData
    {
        internal const string ApiClient = "Public-";
        /// <summary>
        /// Null until SetVersion assigns it; the private setter means SetVersion is the only way to
        /// change it from outside.
        /// </summary>
        internal static Version Version { get; private set; }
        
        /// <summary>
        /// Starts with client id 20053; UseDemoHeader is the only code here that replaces it.
        /// </summary>
        internal static ClientHeader Header { get; private set; } =
            new ClientHeader(20053, ApplicationType.MobileBanking);

        /// <summary>
        /// Replaces the whole header object rather than editing it, so code that kept the old
        /// instance still sees id 20053. The id 9997 is written here directly and matches
        /// Demo.ClientId only by value, so changing one means changing the other. Nothing here
        /// switches back to the default header.
        /// </summary>
        public static void UseDemoHeader()
        {
            Header = new ClientHeader(9997, ApplicationType.MobileBanking);
        }

        /// <summary>
        /// Overwrites any earlier value; a null argument makes Version null again.
        /// </summary>
        public static void SetVersion(Version newVersion)
        {
            Version = newVersion;
        }

        public static class DefaultValues
        {
            public const string TextLogo = "Mobile Banking";
            public const double SearchRadius = 1; // miles
            /// <summary>
            /// Built once when DefaultValues is first used, centred on the Position constants with
            /// a radius of SearchRadius miles (1 mile). Latitude, Longitude and SearchRadius are
            /// constants, so field order cannot leave them unset here. Position is qualified with
            /// its namespace because the nested Position class below has the same short name.
            /// </summary>
            public static readonly MapSpan SearchArea = MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(Position.Latitude, Position.Longitude), Distance.FromMiles(SearchRadius));
            /// <summary>
            /// Nested only to group the default centre point; its two constants feed SearchArea
            /// above.
            /// </summary>
            public static class Position
            {
                public const double Latitude = 42.8864;
                public const double Longitude = -78.8784;
            }

            public const string BarcodeValue = "0";

            public const string MobileBankingTitle = "Mobile Banking";
        }

        internal static class WebsiteUrls
        {
            /// <summary>
            /// A format string whose {0} and {1} take the API session id and the theme. The client
            /// id is appended as the literal 20053 when the field is initialised, so it stays 20053
            /// even after UseDemoHeader runs.
            /// </summary>
            public static readonly string LoginBypassParameters =
                "?ApiSessionId={0}&Theme={1}&LogoClientId=" + 20053;

        }

        public static class Colors
        {
            public static readonly Color DarkRed = Color.FromRgb(140, 24, 24);
        }

        public static class SecurityImages
        {
            /// <summary>
            /// A single shared instance with 32 entries in a fixed order. It is an
            /// ObservableCollection in a static readonly field, so the reference cannot be replaced
            /// but items can still be added or removed, and every screen bound to it sees those
            /// changes.
            /// </summary>
            public static readonly ObservableCollection<ObservableSecurityImage> Collection =
                new ObservableCollection<ObservableSecurityImage>
                {
                    new ObservableSecurityImage("WdDvSP", "jpg", "White cat"),
                    new ObservableSecurityImage("Y5rexP", "jpg", "Ship"),
                    new ObservableSecurityImage("cpUFet", "jpg", "Frog"),
                    new ObservableSecurityImage("3QsHrY", "jpg", "Caffe Latte"),
                    new ObservableSecurityImage("4jB4RQ", "jpg", "Golf Shot"),
                    new ObservableSecurityImage("tjJgmm", "jpg", "Handsome Dog"),
                    new ObservableSecurityImage("stv8Zm", "jpg", "Poker Chips"),
                    new ObservableSecurityImage("AeX5CV", "jpg", "Bald Eagle"),
                    new ObservableSecurityImage("NYrQ2t", "jpg", "Masks"),
                    new ObservableSecurityImage("Sutuse", "jpg", "Jaguar"),
                    new ObservableSecurityImage("E2Wu6q", "jpg", "Ducati Bike"),
                    new ObservableSecurityImage("E7jz5m", "jpg", "Orange Flower"),
                    new ObservableSecurityImage("7tHwua", "jpg", "Steak and Potatoes"),
                    new ObservableSecurityImage("QRbPjQ", "jpg", "Stretching Bear"),
                    new ObservableSecurityImage("cB8Cf6", "jpg", "Kiwis"),
                    new ObservableSecurityImage("Un2bLG", "jpg", "Snowy Mountains"),
                    new ObservableSecurityImage("gpAvhV", "jpg", "Train"),
                    new ObservableSecurityImage("UNNdHf", "jpg", "Adorable Bunny"),
                    new ObservableSecurityImage("g3kDM9", "jpg", "Music"),
                    new ObservableSecurityImage("krDp54", "jpg", "Gorilla"),
                    new ObservableSecurityImage("B49LZS", "jpg", "Lighthouse"),
                    new ObservableSecurityImage("dF6CGx", "jpg", "Fireworks"),
                    new ObservableSecurityImage("yrZG9Q", "jpg", "Penguin"),
                    new ObservableSecurityImage("srvVu8", "jpg", "Coins"),
                    new ObservableSecurityImage("2WUkqk", "jpg", "Robot"),
                    new ObservableSecurityImage("rcmEG4", "jpg", "Old Black Car"),
                    new ObservableSecurityImage("JF8qkp", "jpg", "Owl"),
                    new ObservableSecurityImage("KKBuad", "jpg", "Hot Air Balloon"),
                    new ObservableSecurityImage("QGTmPB", "jpg", "Strawberries"),
                    new ObservableSecurityImage("k4esPu", "jpg", "Horse"),
                    new ObservableSecurityImage("EgkMaw", "jpg", "Butterfly"),
                    new ObservableSecurityImage("gWddZd", "jpg", "Peppers")
                };
        }

        public static class AnimationDuration
        {
            public const int Fast = 160;
            public const int Slow = 500;
        }

        public static class AppCenterKeys
        {
            /// <summary>
            /// One value per platform, chosen by the platform the app is running on.
            /// </summary>
            public const string Android = "<APPCENTER_ANDROID_APP_SECRET>";
            public const string Ios = "<APPCENTER_IOS_APP_SECRET>";
            public const string Uwp = "<APPCENTER_UWP_APP_SECRET>";
        }

        public static class CameraFlash
        {
            /// <summary>
            /// nameof makes each value the identifier's own text ("Off", "Auto", "On"), so renaming
            /// a constant also changes the string it stands for.
            /// </summary>
            public const string Off = nameof(Off);
            public const string Auto = nameof(Auto);
            public const string On = nameof(On);
        }

        public static class CheckPhotos
        {
            /// <summary>
            /// Same nameof pattern as CameraFlash: Front is "Front" and Back is "Back".
            /// </summary>
            public const string Front = nameof(Front);
            public const string Back = nameof(Back);
        }

        public static class Demo
        {
            /// <summary>
            /// Holds the same number that UseDemoHeader writes into Header.
            /// </summary>
            public const int ClientId = 9997;
            public const string ApiKey = "<DEMO_API_KEY>";
            public const string TestUsername = "sampleuser0001";
        }

        public static class Filenames
        {
            public const string Database = "MobileBanking.db3";
            public const string SleepImage = "sleep.jpg";
            public const string LogoImage = "logo.png";
            public const string DefaultLoginImage = "login_bg.jpg";
            public const string CheckFront = "check_front.png";
            public const string CheckBack = "check_back.png";
        }

        public static class NavigationPages
        {
            /// <summary>
            /// Relative prefix with a trailing slash. Appending nameof gives routes such as
            /// "Navigation/HomeBankingPage", so renaming a page constant also renames its route.
            /// </summary>
            public const string NavigationPage = "Navigation/";
            /// <summary>
            /// LoginPage and RootPage begin with a slash, unlike the routes built from
            /// NavigationPage, which start without one.
            /// </summary>
            public const string LoginPage = "/Navigation/Login";
            public const string RootPage = "/Index/";
            public const string HomeBankingPage = NavigationPage + nameof(HomeBankingPage);
            public const string TabbedMainPage = NavigationPage + nameof(TabbedMainPage);
            public const string LocationsPage = NavigationPage + nameof(LocationsPage);
            public const string ContactPage = NavigationPage + nameof(ContactPage);
        }

        public static class NavigationParameters
        {
            /// <summary>
            /// Key strings used to pass values between pages. A sender and its receiver must use
            /// the same constant for a value to arrive.
            /// </summary>
            public const string Settings = "settings";
            public const string NeedsSettings = "needsSettings";
            public const string NeedsNotifications = "needsNotifications";
            public const string Timeout = "timeout";
            public const string LoginImageDate = "loginImageDate";
            public const string Source = "source";
            public const string Disclosure = "disclosure";
            public const string CollectPhoneNumber = "collectPhoneNumber";
            public const string Agreed = "agreed";
            public const string NextPage = "nextPage";
            public const string NoFingerprint = "noFingerprint";
            public const string StepDefinitions = "stepDefinitions";
            public const string Username = "username";
            public const string UsernameHash = "usernameHash";
            public const string AuthOptionsResponse = "authOptionsResponse";
            public const string AccountFrom = "accountFrom";
            public const string AccountTo = "accountTo";
            public const string Amount = "amount";
            public const string PhotoFront = "photoFront";
            public const string PhotoBack = "photoBack";
            public const string Transition = "transition";
            public const string Orientation = "orientation";
            public const string PhoneNumber = "phoneNumber";
            public const string Reset = "reset";
            public const string Members = "members";
            public const string Destination = "destination";

            public static class Values
            {
                public static class Destinations
                {
                    /// <summary>
                    /// Values for the Destination key; by nameof they are "DepositHistory" and
                    /// "Accounts".
                    /// </summary>
                    public const string DepositHistory = nameof(DepositHistory);
                    public const string Accounts = nameof(Accounts);
                }
            }
        }

        public static class RemoteDeposit
        {
            /// <summary>
            /// HistoryDays and SpelledHistoryDays describe the same number, so a change to one
            /// needs a matching change to the other.
            /// </summary>
            public const int HistoryDays = 60;
            public const string SpelledHistoryDays = "sixty";
            
            // Check dimensions are 7.375" x 2.9885"
            // These are the dimensions (aspect ratio) used for Remote Deposit Overlay
            public const double OverlayAspectRatio = 7.375/2.9885;
        }

        public static class ResourceKeys
        {
            /// <summary>
            /// Every key is its identifier via nameof, so OneActualPixel is "OneActualPixel". A key
            /// and the resource it looks up only match while the text is the same.
            /// </summary>
            public const string OneActualPixel = nameof(OneActualPixel);
            public const string BackgroundColor = nameof(BackgroundColor);
            public const string TextColor = nameof(TextColor);
            public const string LinkColor = nameof(LinkColor);
            public const string EntryTextColor = nameof(EntryTextColor);
            public const string IosEntryOutlineColor = nameof(IosEntryOutlineColor);
            public const string EntryPlaceholderColor = nameof(EntryPlaceholderColor);
            public const string AndroidUnselectedTabColor = nameof(AndroidUnselectedTabColor);
            public const string AndroidTabBarBackgroundColor = nameof(AndroidTabBarBackgroundColor);
            public const string BorderColor = nameof(BorderColor);
            public const string ContainerBackgroundColor = nameof(ContainerBackgroundColor);
            public const string PrimaryColor = nameof(PrimaryColor);
            public const string PrimaryTextColor = nameof(PrimaryTextColor);
            public const string SecondaryColor = nameof(SecondaryColor);
            public const string SecondaryTextColor = nameof(SecondaryTextColor);
            public const string NavigationBarBackgroundColor = nameof(NavigationBarBackgroundColor);
            public const string NavigationBarTextColor = nameof(NavigationBarTextColor);
            public const string LogoBarBackgroundColor = nameof(LogoBarBackgroundColor);
            public const string LogoBarTextColor = nameof(LogoBarTextColor);
            public const string MenuBackgroundColor = nameof(MenuBackgroundColor);
            public const string MenuTextColor = nameof(MenuTextColor);
            public const string MenuHeadingColor = nameof(MenuHeadingColor);
            public const string MenuHeadingTextColor = nameof(MenuHeadingTextColor);
            public const string IconTintColor = nameof(IconTintColor);
            public const string AltButtonTextColor = nameof(AltButtonTextColor);
            public const string PrimaryOrWhiteColor = nameof(PrimaryOrWhiteColor);
        }

        public static class Resources
        {
            /// <summary>
            /// Dotted prefix for resource names. SecurityImages and Cancel write the same prefix
            /// out in full rather than building on BasePath.
            /// </summary>
            public const string BasePath = "MobileBanking.Resources.";
            public const string SecurityImages = "MobileBanking.Resources.Security.";
            public const string Cancel = "MobileBanking.Resources.cancel.png";

            /// <summary>
            /// Each icon name is BasePath plus a file name; for example Ncua becomes
            /// "MobileBanking.Resources.ncua.svg".
            /// </summary>
            public const string Ncua = BasePath + "ncua.svg";
            public const string Error = BasePath + "error.svg";
            public const string Checked = BasePath + "checked.svg";
            public const string Circle = BasePath + "circle.svg";
            public const string Checkmark = BasePath + "checkmark.svg";
            public const string Email = BasePath + "email.svg";
            public const string Sms = BasePath + "sms.svg";
            public const string SmsAlt = BasePath + "sms2.svg";
            public const string Totp = BasePath + "totp.svg";
            public const string Key = BasePath + "key.svg";
            public const string SecurityQuestion = BasePath + "sec_question.svg";
            public const string ArrowDown = BasePath + "arrow_down.svg";
            public const string X = BasePath + "x.svg";
            public const string Clear = BasePath + "clear.svg";
        }

        internal static class UrlSchemes
        {
            /// <summary>
            /// URI scheme name, without the "://" that follows it in a full URI.
            /// </summary>
            public const string GoogleAuth = "otpauth";
        }
    }
}
