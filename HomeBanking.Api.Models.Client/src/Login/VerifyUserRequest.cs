using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request to verify if a username and optional device id are valid
    /// </summary>
    public class VerifyUserRequest : ClientRequest
    {
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Optional device id
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// Optional device verification
        /// </summary>
        public string DeviceVerification { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public VerifyUserRequest()
        {
        }

        /// <summary>
        /// Device id and verification are optional and default to null when only the username is
        /// checked.
        /// </summary>
        public VerifyUserRequest(ClientHeader header, string username, string deviceId = null, string deviceVerification = null)
            : base(header)
        {
            Username = username;
            DeviceId = deviceId;
            DeviceVerification = deviceVerification;
        }
    }
}
