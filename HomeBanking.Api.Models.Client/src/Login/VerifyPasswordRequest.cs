/*
 * Request model pairing a username and password with the client session header for a password
 * check.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request to verify password
    /// </summary>
    public class VerifyPasswordRequest : ClientRequest
    {
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Leaves ClientHeader, Username and Password null.
        /// </summary>
        public VerifyPasswordRequest()
        {
        }

        /// <summary>
        /// Stores both values as given; null or empty strings are not checked here.
        /// </summary>
        public VerifyPasswordRequest(ClientHeader header, string username, string password)
            : base(header)
        {
            Username = username;
            Password = password;
        }
    }
}
