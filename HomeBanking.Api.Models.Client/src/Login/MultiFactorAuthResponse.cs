using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Response getting multi factor authentication code
    /// </summary>
    public class MultiFactorAuthResponse : ClientResponse
    {
        /// <summary>
        /// If the code was sent out
        /// </summary>
        public bool WasCodeSent { get; set; }
        /// <summary>
        /// Authentication code factor (Sms, Email)
        /// </summary>
        public AuthenticationFactor Factor { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public MultiFactorAuthResponse()
        {
        }

        /// <summary>
        /// WasCodeSent stays false unless set.
        /// </summary>
        public MultiFactorAuthResponse(Header header)
            : base(header)
        {
            
        }
    }
}
