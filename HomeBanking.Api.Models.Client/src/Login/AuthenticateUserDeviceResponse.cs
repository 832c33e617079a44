using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Login
{

    /// <summary>
    /// Response when authenticating user - including device information
    /// </summary>
    public class AuthenticateUserDeviceResponse : ClientResponse
    {
        /// <summary>
        /// If user is currently locked out
        /// </summary>
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// If security answer provided is valid
        /// </summary>
        public bool IsAnswerValid { get; set; }
        /// <summary>
        /// Device id, used for saving device
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// Device verification, used for saving device
        /// </summary>
        public string DeviceVerification { get; set; }
        /// <summary>
        /// Security Image for this user
        /// </summary>
        public SecurityImage SecurityImage { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public AuthenticateUserDeviceResponse()
        {
            
        }

        /// <summary>
        /// Lockout, answer and device fields stay false or null until the caller sets them.
        /// </summary>
        public AuthenticateUserDeviceResponse(Header header)
            : base(header)
        {
            
        }
    }
}
