/*
 * Plain holder of mobile app theme values: colors kept as strings, a text logo, dates for the
 * image logo and login image, and two primary-shade flags. It has no logic of its own;
 * SettingsResponse exposes it as MobileAppSettings.
 */
using System;
namespace HomeBanking.Api.Models.Client.Entity
{
    public class AppSettings
    {
        public string BackgroundColor { get; set; }
        public string TextColor { get; set; }
        public string LinkColor { get; set; }
        public string DarkModeLinkColor { get; set; }
        public string BorderColor { get; set; }
        public string ContainerBackgroundColor { get; set; }
        public string EntryTextColor { get; set; }
        public string PrimaryColor { get; set; }
        public string PrimaryTextColor { get; set; }
        public string SecondaryColor { get; set; }
        public string SecondaryTextColor { get; set; }
        public string MenuBackgroundColor { get; set; }
        public string MenuTextColor { get; set; }
        public string MenuHeadingColor { get; set; }
        public string MenuHeadingTextColor { get; set; }
        public string NavigationBarBackgroundColor { get; set; }
        public string NavigationBarTextColor { get; set; }
        public string LogoBarBackgroundColor { get; set; }
        public string LogoBarTextColor { get; set; }
        public string TextLogo { get; set; }
        /// <summary>
        /// An unset DateTime defaults to DateTime.MinValue.
        /// </summary>
        public DateTime ImageLogoDate { get; set; }
        public DateTime LoginImageDate { get; set; }
        /// <summary>
        /// IsLightPrimary and IsDarkPrimary are separate flags, so nothing here stops both being
        /// true or both false.
        /// </summary>
        public bool IsLightPrimary { get; set; }
        public bool IsDarkPrimary { get; set; }
    }
}
