using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Enroll
{
    /// <summary>
    /// Response for checking if username is available
    /// </summary>
    public class CheckUsernameResponse : ClientResponse
    {
        /// <summary>
        /// If username exists
        /// </summary>
        public bool DoesUserExist { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public CheckUsernameResponse()
        {
        }

        /// <summary>
        /// DoesUserExist starts false until set.
        /// </summary>
        public CheckUsernameResponse(Header header)
            : base(header)
        {
            
        }
    }
}
