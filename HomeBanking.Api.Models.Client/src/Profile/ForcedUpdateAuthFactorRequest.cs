using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Shared;
using System;

namespace HomeBanking.Api.Models.Client.Profile
{
    /// <summary>
    /// Forced subset of Login, because at that point user is not authenticated so normal API methods can not be used. This is needed when Online Services returns a result code of 200 unauthenticated, and legacy client should have updated the contact point (example phone number change).
    /// </summary>
    public class ForcedUpdateAuthFactorRequest : LoginRequest
    {
        /// <summary>
        /// New contact point user entered (example: the user's new phone number)
        /// </summary>
        public string ContactPoint { get; set; }

        public string TempDeviceKey { get; set; }

        public ForcedUpdateAuthFactorRequest()
        {
        }

        /// <summary>
        /// Sign-in by device id and verification; the login's fifth optional argument is passed as
        /// null.
        /// </summary>
        public ForcedUpdateAuthFactorRequest(ClientHeader header, DeviceType deviceType, Version assemblyVersion, string deviceVersion, string username, string deviceId, string deviceVerification, string password, AuthenticationMode requestedAuthMode, string fingerprint = null, string contactPoint = null) : base(header, deviceType, assemblyVersion, deviceVersion, username, deviceId, deviceVerification, password, fingerprint, null, requestedAuthMode)
        {
            ContactPoint = contactPoint;
        }

        /// <summary>
        /// Sign-in with a temporary device key; device id and verification are passed as null so
        /// the key alone identifies the device.
        /// </summary>
        public ForcedUpdateAuthFactorRequest(ClientHeader header, DeviceType deviceType, Version assemblyVersion, string deviceVersion, string username, string tempDeviceKey, string password, AuthenticationMode requestedAuthMode, string fingerprint = null, string contactPoint = null) : base(header, deviceType, assemblyVersion, deviceVersion, username, null, null, password, fingerprint, null, requestedAuthMode)
        {
            ContactPoint = contactPoint;
            TempDeviceKey = tempDeviceKey;
        }
    }
}
