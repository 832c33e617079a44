/*
 * Submits a verification code for an authentication mode, along with whether to trust the device
 * and whether to make that mode the default.
 */
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Profile
{
    public class VerifyAuthFactorRequest : ClientRequest
    {
        public string VerificationCode { get; set; }

        public AuthenticationMode AuthMode { get; set; }

        public bool ShouldTrustDevice { get; set; }

        public bool MakeDefault { get; set; }

        public VerifyAuthFactorRequest()
        {
        }

        /// <summary>
        /// Only this constructor sets all four values together; the parameterless one leaves them
        /// at their defaults.
        /// </summary>
        public VerifyAuthFactorRequest(ClientHeader header, string verificationCode, AuthenticationMode authMode, bool shouldTrustDevice, bool makeDefault) : base(header)
        {
            VerificationCode = verificationCode;
            AuthMode = authMode;
            ShouldTrustDevice = shouldTrustDevice;
            MakeDefault = makeDefault;
        }
    }
}
