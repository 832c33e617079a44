/*
 * Returns two flags from a code check: whether the code was valid and whether the factor was
 * updated. The header constructor leaves both false.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Profile
{
    public class VerifyAuthFactorResponse : ClientResponse
    {
        public bool WasUpdated { get; set; }

        public bool WasCodeValid { get; set; }

        public VerifyAuthFactorResponse()
        {
        }

        public VerifyAuthFactorResponse(Header header) : base(header)
        {
        }
    }
}
