/*
 * Bindable model for an authentication factor being set up: either a contact-point mode with a
 * length limit, or a TOTP key. ContactPoint raises change notifications through SetProperty so
 * bound input fields update, while every other value is fixed at construction.
 */
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Security;
using Prism.Mvvm;

namespace MobileBanking.Models
{
    public class NewAuthFactor : BindableBase
    {
        private string _contactPoint;
        
        public NewAuthFactor(AuthenticationMode authMode, int maxLength)
        {
            AuthMode = authMode;
            MaxLength = maxLength;
        }

        public NewAuthFactor(TotpKey totpKey, bool hadExpiredTotpKey)
        {
            AuthMode = AuthenticationMode.Totp;
            TotpKey = totpKey;
            // A null key leaves TotpUri null and IsTotp false even though AuthMode is Totp.
            TotpUri = totpKey?.GetUri();
            HadExpiredTotpKey = hadExpiredTotpKey;
        }

        public string ContactPoint
        {
            get => _contactPoint;
            set => SetProperty(ref _contactPoint, value);
        }
        
        public AuthenticationMode AuthMode { get; }

        /// <summary>
        /// Label for the contact point: both SMS modes share "phone number", and any mode not
        /// listed, Totp included, yields null.
        /// </summary>
        public string ContactPointName
        {
            get
            {
                switch (AuthMode)
                {
                    case AuthenticationMode.Sms:
                    case AuthenticationMode.SmsAlternate:
                        return "phone number";
                    case AuthenticationMode.Email:
                        return "email address";
                    default:
                        return null;
                }
            }
        }

        public int MaxLength { get; }

        public TotpKey TotpKey { get; }

        public string TotpUri { get; }

        public bool IsTotp => TotpKey != null;

        public bool HadExpiredTotpKey { get; }
    }
}
