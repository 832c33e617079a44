/*
 * Extends the user authentication request with the device the user signs in from. Each public
 * constructor first builds the base request for one path, either a security answer or an MFA code,
 * and then records the device details through InitDevice. Only the MFA path sets
 * ShouldTrustDevice.
 */
using System;
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Request to authenticate user - including device information
    /// </summary>
    public class AuthenticateUserDeviceRequest : AuthenticateUserRequest, IDeviceRequest
    {
        public string DeviceName { get; set; }
        public DeviceType DeviceType { get; set; }
        public Version AssemblyVersion { get; set; }
        public string DeviceVersion { get; set; }
        /// <summary>
        /// Stays false on the security-question path and after the parameterless constructor.
        /// </summary>
        public bool ShouldTrustDevice { get; set; }

        public AuthenticateUserDeviceRequest()
        {
        }

        //used if user is answering security question
        public AuthenticateUserDeviceRequest(ClientHeader header, string username, SecurityQuestionGroup securityQuestionNum, string securityAnswer, string deviceName, DeviceType deviceType, Version assemblyVersion, string deviceVersion)
            : base(header, username, securityQuestionNum, securityAnswer)
        {
            // Runs after the base constructor has already set the header, username and answer
            // fields.
            InitDevice(deviceName, deviceType, assemblyVersion, deviceVersion);
        }

        //used if user is providing mfa code
        public AuthenticateUserDeviceRequest(ClientHeader header, string username, string multiFactorAuthCode, AuthenticationMode requestedAuthMode, string deviceName, DeviceType deviceType, Version assemblyVersion, string deviceVersion, bool shouldTrustDevice, bool makeRequestedAuthModeDefault = false)
            : base(header, username, multiFactorAuthCode, requestedAuthMode, makeRequestedAuthModeDefault)
        {
            InitDevice(deviceName, deviceType, assemblyVersion, deviceVersion);
            ShouldTrustDevice = shouldTrustDevice;
        }

        /// <summary>
        /// Shared by both constructors so the four device fields are assigned the same way on
        /// either path.
        /// </summary>
        private void InitDevice(string deviceName, DeviceType deviceType, Version assemblyVersion, string deviceVersion)
        {
            DeviceName = deviceName;
            DeviceType = deviceType;
            AssemblyVersion = assemblyVersion;
            DeviceVersion = deviceVersion;
        }
    }
}
