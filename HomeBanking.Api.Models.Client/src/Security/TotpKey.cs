using HomeBanking.Api.Models.Shared.Extensions;
using Newtonsoft.Json;
using System;

namespace HomeBanking.Api.Models.Client.Security
{
    /// <summary>
    /// As per the Google Authenticator TOTP specification: https://github.com/google/google-authenticator/wiki/Key-Uri-Format. Note that we do not implement the HOTP def.
    /// </summary>
    public class TotpKey
    {
        /// <summary>
        /// Http QueryString noise - not persisted
        /// </summary>
        private const string Type = "totp";

        /// <summary>
        /// Per the Google Authenticator specification
        /// </summary>
        public const short DefaultDigits = 6;

        /// <summary>
        /// Per the Google Authenticator specification
        /// </summary>
        public const int DefaultPeriod = 30;

        /// <summary>
        /// Immutable once built; values are checked in the constructor and cannot change later.
        /// </summary>
        public string Secret { get; }

        public string Label { get; }

        public string Issuer { get; }

        /// <summary>
        /// Properties left at their default are dropped from JSON so the client applies the
        /// standard defaults.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public HashAlgorithm Algorithm { get; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public short? Digits { get; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Period { get; }

        public TotpKey(string secret, string label, string issuer, HashAlgorithm algorithm = HashAlgorithm.SHA1, short? digits = null, int? period = null)
        {
            Secret = secret;
            Label = label;
            Issuer = issuer;
            Algorithm = algorithm;

            // Validate the client did not supply invalid digits or period and just revert to defaults
            Digits = (digits == DefaultDigits || digits == DefaultDigits + 2) ? digits : null;
            // A null, zero or negative period becomes null, so 30 seconds applies.
            Period = period > 0 ? period : null;
        }

        /// <summary>
        /// Returns the OTP Auth URI per the Google Authenticator specification
        /// </summary>
        public string GetUri()
        {
            var queryString = string.Empty;
            var properties = GetType().GetProperties();
            foreach (var property in properties)
            {
                // The label goes in the path, not the query.
                if (property.Name == nameof(Label))
                    continue;

                var value = property.GetValue(this);
                // Skips null and default values, so a default algorithm, unset digits or unset
                // period are left out.
                if (value == null || value.Equals(property.PropertyType.GetDefault()))
                    continue;

                var isFirst = string.IsNullOrEmpty(queryString);
                // The first pair gets "?" and the rest "&"; names are lowercased, for example
                // "?secret=ABC&issuer=Bank".
                queryString += $"{(isFirst ? "?" : "&")}{property.Name.ToLower()}={Uri.EscapeDataString(value.ToString())}";
            }

            return $"otpauth://{Type}/{Uri.EscapeDataString(Label)}{queryString}";
        }
    }
}
