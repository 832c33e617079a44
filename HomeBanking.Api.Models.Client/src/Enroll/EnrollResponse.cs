using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Enroll
{
    /// <summary>
    /// Response when enrolling username
    /// </summary>
    public class EnrollResponse : SessionResponse
    {
        /// <summary>
        /// If registration was successful
        /// </summary>
        public bool WasSuccessful { get; set; }
        /// <summary>
        /// Private device id to be stored on device, for saving device
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// private device verification to be stored on device, for saving device
        /// </summary>
        public string DeviceVerification { get; set; }
        /// <summary>
        /// If the user is logged in (only logged in if using HB-Login)
        /// </summary>
        public bool IsLoggedIn { get; set; }
        /// <summary>
        /// If mfa is available
        /// </summary>
        public MultiFactorAuthentication MultiFactorAuthentication { get; set; }
        
        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public EnrollResponse()
        {
        }

        /// <summary>
        /// WasSuccessful and IsLoggedIn start false until set.
        /// </summary>
        public EnrollResponse(Header header)
            : base(header)
        {
        }
    }
}
