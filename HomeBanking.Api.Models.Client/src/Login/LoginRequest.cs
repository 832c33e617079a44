using System;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request for user login, including auth data and device data
    /// </summary>
    public class LoginRequest : DeviceRequest
    {
        /// <summary>
        /// Username/email
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Device Id
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// Device verification
        /// </summary>
        public string DeviceVerification { get; set; }
        /// <summary>
        /// User password
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Device fingerprint
        /// </summary>
        public string Fingerprint { get; set; }
        /// <summary>
        /// Multi factor auth code
        /// </summary>
        public string MultiFactorAuthCode { get; set; }
        /// <summary>
        /// Mode to do multi factor authentication
        /// </summary>
        public AuthenticationMode RequestedAuthMode { get; set; }
        /// <summary>
        /// Should the device be trusted/saved
        /// </summary>
        public bool ShouldTrustDevice { get; set; }
        /// <summary>
        /// If MFA mode needs to stay the default
        /// </summary>
        public bool MakeRequestedAuthModeDefault { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public LoginRequest()
        {
            
        }


        /// <summary>
        /// Only the first eight values are required; a plain password login leaves fingerprint and
        /// code null, mode None and both flags false.
        /// </summary>
        public LoginRequest(ClientHeader header, DeviceType deviceType, Version assemblyVersion, string deviceVersion, string username, string deviceId, 
                            string deviceVerification, string password, string fingerprint = null, string multiFactorAuthCode = null, 
                            AuthenticationMode requestedAuthMode = AuthenticationMode.None, bool shouldTrustDevice = false, bool makeRequestedAuthModeDefault = false)
            : base (header, deviceType, assemblyVersion, deviceVersion)
        {
            // Every argument is copied straight through with no checks, so null or empty values
            // reach the server as given.
            Username = username;
            DeviceId = deviceId;
            DeviceVerification = deviceVerification;
            Password = password;
            Fingerprint = fingerprint;
            MultiFactorAuthCode = multiFactorAuthCode;
            RequestedAuthMode = requestedAuthMode;
            ShouldTrustDevice = shouldTrustDevice;
            MakeRequestedAuthModeDefault = makeRequestedAuthModeDefault;
        }
    }
}
