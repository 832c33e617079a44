using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request to get multi factor authentication code
    /// </summary>
    public class MultiFactorAuthRequest : VerifyUserRequest
    {
        /// <summary>
        /// Type of MFA mode that needs to be used (Sms, Email)
        /// </summary>
        public AuthenticationMode AuthMode { get; set; }
        /// <summary>
        /// Temporary device key - used if user has logged in but did not submit code
        /// </summary>
        public string TempDeviceKey { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public MultiFactorAuthRequest()
        {
            
        }

        /// <summary>
        /// Used when a device id is known; TempDeviceKey stays null.
        /// </summary>
        public MultiFactorAuthRequest(ClientHeader header, string username, string deviceId, string deviceVerification, AuthenticationMode authMode)
            : base(header, username, deviceId, deviceVerification)
        {
            AuthMode = authMode;
        }

        // called if user has logged in but did not submit code.
        public MultiFactorAuthRequest(ClientHeader header, string username, string tempDeviceKey, AuthenticationMode authMode)
            : base (header, username)
        {
            // Device id and verification stay null on this path, so the temporary key is what ties
            // the code request to the earlier login.
            AuthMode = authMode;
            TempDeviceKey = tempDeviceKey;
        }
    }
}
