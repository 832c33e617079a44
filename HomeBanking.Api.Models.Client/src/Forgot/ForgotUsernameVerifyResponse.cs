using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Forgot
{
    /// <summary>
    /// Response when verifying forgot username
    /// </summary>
    public class ForgotUsernameVerifyResponse : ClientResponse
    {
        /// <summary>
        /// Was username sent out
        /// </summary>
        public bool WasUsernameSent { get; set; }
        /// <summary>
        /// Email address
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public ForgotUsernameVerifyResponse()
        {
        }

        /// <summary>
        /// WasUsernameSent starts false until set.
        /// </summary>
        public ForgotUsernameVerifyResponse(Header header)
            : base(header)
        {
            
        }
    }
}
