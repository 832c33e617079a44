using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Enroll
{
    /// <summary>
    /// Request to verify if username is available
    /// </summary>
    public class CheckUsernameRequest : ClientRequest
    {
        /// <summary>
        /// Proposed username
        /// </summary>
        public string Username { get; set; }
        
        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public CheckUsernameRequest()
        {
            
        }

        /// <summary>
        /// The username is sent as given, with no trimming or case change.
        /// </summary>
        public CheckUsernameRequest(ClientHeader header, string username) : base(header)
        {
            Username = username;
        }
    }

}
