/*
 * Reports the result of an authentication factor update. It returns the resulting factor, whether
 * a code could be sent, any TOTP key, and a flag for an expired key.
 */
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Profile
{
    /// <summary>
    /// New as of 7.0
    /// </summary>
    public class UpdateAuthFactorResponse : ClientResponse
    {
        public AuthenticationFactor AuthenticationFactor { get; set; }

        public bool CouldSendCode { get; set; }

        public TotpKey TotpKey { get; set; }

        public bool HadExpiredTotpKey { get; set; }

        public UpdateAuthFactorResponse()
        {
        }

        public UpdateAuthFactorResponse(Header header) : base(header)
        {
        }
    }
}
