using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Forgot
{
    /// <summary>
    /// Response for forgot username
    /// </summary>
    public class ForgotUsernameResponse : UserAuthOptionsResponse
    {
        /// <summary>
        /// If the account numebr is valid
        /// </summary>
        public bool IsAccountValid { get; set; }
        /// <summary>
        /// Username hash
        /// </summary>
        public string UsernameHash { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public ForgotUsernameResponse()
        {
        }

        /// <summary>
        /// IsAccountValid starts false and UsernameHash null until set.
        /// </summary>
        public ForgotUsernameResponse(Header header)
            : base(header)
        {
            
        }
    }
}
