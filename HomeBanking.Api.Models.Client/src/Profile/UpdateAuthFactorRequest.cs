/*
 * Requests a change to one authentication factor, naming the mode and optionally the new contact
 * point.
 */
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Profile
{
    /// <summary>
    /// New as of 7.0
    /// </summary>
    public class UpdateAuthFactorRequest : ClientRequest
    {
        public AuthenticationMode AuthMode { get; set; }

        public string ContactPoint { get; set; }

        public UpdateAuthFactorRequest()
        {
        }

        public UpdateAuthFactorRequest(ClientHeader header, AuthenticationMode authMode) : base(header)
        {
            AuthMode = authMode;
        }

        /// <summary>
        /// Chains to the two-argument form so the header and AuthMode are set first, then adds
        /// contactPoint. The shorter form leaves ContactPoint null.
        /// </summary>
        public UpdateAuthFactorRequest(ClientHeader header, AuthenticationMode authMode, string contactPoint) : this(header, authMode)
        {
            ContactPoint = contactPoint;
        }
    }
}
