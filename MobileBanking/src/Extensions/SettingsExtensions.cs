/*
 * Applies a server settings response to the local Settings entity and builds the password-rule
 * tooltip from the stored settings.
 */
using HomeBanking.Api.Models.Client.About;
using Settings = MobileBanking.Models.Entity.Settings;

namespace MobileBanking.Extensions
{
    public static class SettingsExtensions
    {
        /// <summary>
        /// Copies every top-level field unconditionally, so null or default values in the response
        /// overwrite local ones. The entity is only changed in memory here; nothing is saved.
        /// </summary>
        public static void UpdateFromResponse(this Settings settings, SettingsResponse response)
        {
            settings.AllowCheckPickup = response.AllowCheckPickup;
            settings.AllowCheckWithdrawal = response.AllowCheckWithdrawal;
            settings.ControlAccountFormat = response.ControlAccountFormat;
            settings.CUContactEmail = response.CUContactEmail;
            settings.CUContactPhone = response.CUContactPhone;
            settings.CUWebsite = response.CUWebsite;
            settings.CUContactHours = response.CUContactHours;
            settings.HasAtmLocator = response.HasAtmLocator;
            settings.Name = response.Name;
            settings.PasswordLengthMax = response.PasswordLengthMax;
            settings.PasswordLengthMin = response.PasswordLengthMin;
            settings.PasswordRequireCapital = response.PasswordRequireCapital;
            settings.PasswordRequireNumber = response.PasswordRequireNumber;
            settings.PasswordRequireSpecial = response.PasswordRequireSpecial;
            settings.SecurityQuestionMode = response.SecurityQuestionMode;
            settings.UseSavingsChecking = response.UseSavingsChecking;

            // Colour and branding fields change only when MobileAppSettings is present; otherwise
            // the earlier values are kept.
            if (response.MobileAppSettings != null)
            {
                settings.BackgroundColor = response.MobileAppSettings.BackgroundColor;
                settings.BorderColor = response.MobileAppSettings.BorderColor;
                settings.ContainerBackgroundColor = response.MobileAppSettings.ContainerBackgroundColor;
                settings.EntryTextColor = response.MobileAppSettings.EntryTextColor;
                settings.LinkColor = response.MobileAppSettings.LinkColor;
                settings.MenuBackgroundColor = response.MobileAppSettings.MenuBackgroundColor;
                settings.MenuHeadingColor = response.MobileAppSettings.MenuHeadingColor;
                settings.MenuHeadingTextColor = response.MobileAppSettings.MenuHeadingTextColor;
                settings.MenuTextColor = response.MobileAppSettings.MenuTextColor;
                settings.PrimaryColor = response.MobileAppSettings.PrimaryColor;
                settings.PrimaryTextColor = response.MobileAppSettings.PrimaryTextColor;
                settings.SecondaryColor = response.MobileAppSettings.SecondaryColor;
                settings.SecondaryTextColor = response.MobileAppSettings.SecondaryTextColor;
                settings.TextColor = response.MobileAppSettings.TextColor;
                settings.TextLogo = response.MobileAppSettings.TextLogo;
                settings.IsLightPrimary = response.MobileAppSettings.IsLightPrimary;

                settings.NavigationBarBackgroundColor = response.MobileAppSettings.NavigationBarBackgroundColor;
                settings.NavigationBarTextColor = response.MobileAppSettings.NavigationBarTextColor;

                settings.LogoBarBackgroundColor = response.MobileAppSettings.LogoBarBackgroundColor;
                settings.LogoBarTextColor = response.MobileAppSettings.LogoBarTextColor;

                settings.DarkModeLinkColor = response.MobileAppSettings.DarkModeLinkColor;
                settings.IsDarkPrimary = response.MobileAppSettings.IsDarkPrimary;
            }
        }

        /// <summary>
        /// Only the minimum length is stated; PasswordLengthMax is not mentioned. Example: a
        /// minimum of 8 with capital and number required gives "Password must be at least 8
        /// characters. Requires an UPPERCASE letter. Requires a number."
        /// </summary>
        public static string GetPasswordTooltip(this Settings settings)
        {            
            var tip = $"Password must be at least {settings.PasswordLengthMin} characters.";

            // Each requirement adds its own sentence, with a leading space, in the fixed order
            // capital, number, special.
            if (settings.PasswordRequireCapital)
            {
                tip += " Requires an UPPERCASE letter.";
            }

            if (settings.PasswordRequireNumber)
            {
                tip += " Requires a number.";
            }

            if (settings.PasswordRequireSpecial)
            {
                tip += " Requires a special character.";
            }

            return tip;
        }
    }
}
