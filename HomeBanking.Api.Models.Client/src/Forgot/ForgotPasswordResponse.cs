using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Forgot
{
    /// <summary>
    /// Response for forgot password reset
    /// </summary>
    public class ForgotPasswordResponse : ClientResponse
    {
        /// <summary>
        /// If password was reset
        /// </summary>
        public bool WasReset { get; set; }
        /// <summary>
        /// If the user is locked out 
        /// </summary>
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// Email address
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public ForgotPasswordResponse()
        {
        }

        /// <summary>
        /// WasReset and IsLockedOut start false until set.
        /// </summary>
        public ForgotPasswordResponse(Header header)
            : base(header)
        {
            
        }
    }
}
