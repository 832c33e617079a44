using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Response when verifying username and device id
    /// </summary>
    public class VerifyUserResponse : UserAuthOptionsResponse
    {
        /// <summary>
        /// If the user is currently locked out from bad login attempts
        /// </summary>
        public bool IsLockedOut { get; set; }
        /// <summary>
        /// If the user is valid
        /// </summary>
        public bool IsUserValid { get; set; }
        /// <summary>
        /// If the device is valid
        /// </summary>
        public bool IsDeviceValid { get; set; }
        /// <summary>
        /// Security image for this user
        /// </summary>
        public SecurityImage SecurityImage { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public VerifyUserResponse()
        {
        }

        /// <summary>
        /// All flags start false and SecurityImage null until set.
        /// </summary>
        public VerifyUserResponse(Header header)
            : base(header)
        {
            
        }
    }
}
