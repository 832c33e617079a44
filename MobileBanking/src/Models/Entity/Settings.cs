using System;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Shared;
using SQLite;

namespace MobileBanking.Models.Entity
{
    /// <summary>
    /// Locally stored institution configuration and branding. The colors are kept as strings and
    /// must be parseable as Xamarin.Forms colors by whatever applies them. ImageLogo and LoginImage
    /// are raw bytes stored in the row; their *Date properties record when each was set, and
    /// UpdateSettingsResult.LoginImageDate carries the matching value from a refresh.
    /// IsLightPrimary and IsDarkPrimary are independent flags, so nothing here stops both from
    /// being set or both being clear. PasswordLengthMin and PasswordLengthMax are stored as
    /// received, with no ordering check. FingerprintUserId defaults to Guid.Empty until assigned.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Gets or sets a unique identifier for the settings
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the application
        /// </summary>
        public string UniqueAppId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the institution allows check withdraws
        /// </summary>
        public bool AllowCheckWithdrawal { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the institution allows check pickup
        /// </summary>
        public bool AllowCheckPickup { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the institution has savings and checking
        /// </summary>
        public bool UseSavingsChecking { get; set; }

        /// <summary>
        /// Gets or sets the contact phone number
        /// </summary>
        public string CUContactPhone { get; set; }

        /// <summary>
        /// Gets or sets the contact email address
        /// </summary>
        public string CUContactEmail { get; set; }

        /// <summary>
        /// Gets or sets the web page address
        /// </summary>
        public string CUWebsite { get; set; }

        /// <summary>
        /// Gets or sets the contact hours
        /// </summary>
        public string CUContactHours { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the password must contain a special character
        /// </summary>
        public bool PasswordRequireSpecial { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the password must contain a number
        /// </summary>
        public bool PasswordRequireNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the password must contain a capital letter
        /// </summary>
        public bool PasswordRequireCapital { get; set; }

        /// <summary>
        /// Gets or sets the maximum password length allowed
        /// </summary>
        public int PasswordLengthMax { get; set; }

        /// <summary>
        /// Gets or sets the minimum password length allowed
        /// </summary>
        public int PasswordLengthMin { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="SecurityQuestionMode" />
        /// </summary>
        public SecurityQuestionMode SecurityQuestionMode { get; set; }

        /// <summary>
        /// Gets or sets the format used for control accounts
        /// </summary>
        public ControlAccountFormat ControlAccountFormat { get; set; }

        /// <summary>
        /// Gets or sets the value indicating if there is an ATM locator
        /// </summary>
        public bool HasAtmLocator { get; set; }

        /// <summary>
        /// Gets or sets the institution name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the text version of the logo
        /// </summary>
        public string TextLogo { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the heading text
        /// </summary>
        public string MenuHeadingTextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the heading
        /// </summary>
        public string MenuHeadingColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the menu items
        /// </summary>
        public string MenuTextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the menu background
        /// </summary>
        public string MenuBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the secondary text
        /// </summary>
        public string SecondaryTextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the secondary color
        /// </summary>
        public string SecondaryColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the primary color
        /// </summary>
        public string PrimaryColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the containter background
        /// </summary>
        public string ContainerBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the entry field text
        /// </summary>
        public string EntryTextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the border
        /// </summary>
        public string BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the links
        /// </summary>
        public string LinkColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the text
        /// </summary>
        public string TextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the background
        /// </summary>
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the text on the primary color
        /// </summary>
        public string PrimaryTextColor { get; set; }

        /// <summary>
        /// Gets or sets the institution image logo as a <see cref="byte"/> array
        /// </summary>
        public byte[] ImageLogo { get; set; }

        /// <summary>
        /// Gets or sets the last time the <see cref="ImageLogo"/> was set
        /// </summary>
        public DateTime ImageLogoDate { get; set; }

        /// <summary>
        /// Gets or sets the login image 
        /// </summary>
        public byte[] LoginImage { get; set; }

        /// <summary>
        /// Gets or sets the last time the <see cref="LoginImage"/> was set
        /// </summary>
        public DateTime LoginImageDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the primary color is "light"
        /// </summary>
        public bool IsLightPrimary { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the navigation bar
        /// </summary>
        public string NavigationBarBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the text on the navigation bar
        /// </summary>
        public string NavigationBarTextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the logo bar
        /// </summary>
        public string LogoBarBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string of the text on the logo bar
        /// </summary>
        public string LogoBarTextColor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Xamarin.Forms.Color"/> as a string for links in dark mode
        /// </summary>
        public string DarkModeLinkColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the primary color is "dark"
        /// </summary>
        public bool IsDarkPrimary { get; set; }

        /// <summary>
        /// Gets or sets a unique identifier maintained on the client for fingerprint login.
        /// </summary>
        public Guid FingerprintUserId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class
        /// </summary>
        public Settings()
        {
            // Each instance gets a new primary key, so code that keeps a single settings row has
            // to reuse a loaded instance instead of constructing a new one.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class
        /// </summary>
        /// <param name="uniqueAppId">The unique identifier of the settings</param>
        public Settings( string uniqueAppId )
            : this()
        {
            // The chained this() call generates the row Id. UniqueAppId is a separate value and
            // not the key.
            UniqueAppId = uniqueAppId;
        }
    }
}
