using HomeBanking.Api.Models.Shared;
using HomeBanking.Api.Models.Client.Security;

namespace HomeBanking.Api.Models.Client.Login
{
    /// <summary>
    /// Response after logging in
    /// </summary>
    public class LoginResponse : SessionResponse, IUserAuthenticationOptions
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
        /// If the login is valid
        /// </summary>
        public bool IsLoginValid { get; set; }
        /// <summary>
        /// If a new password needs to be chosen
        /// </summary>
        public bool NeedsNewPassword { get; set; }
        /// <summary>
        /// If the new answers need to be chosen
        /// </summary>
        public bool NeedsNewSecurityQuestions { get; set; }
        /// <summary>
        /// Multi factor auth data for the user
        /// </summary>
        public MultiFactorAuthentication MultiFactorAuthentication { get; set; }
        /// <summary>
        /// Security question to be answered
        /// </summary>
        public SecurityQuestion SecurityQuestion { get; set; }
        /// <summary>
        /// Security image
        /// </summary>
        public SecurityImage SecurityImage { get; set; }
        /// <summary>
        /// Temporary device key 
        /// </summary>
        public string TempDeviceKey { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public LoginResponse()
        {
            
        }

        /// <summary>
        /// All validity flags start false, so a response built here reads as a failed login until
        /// each is set.
        /// </summary>
        public LoginResponse(Header header)
            : base(header)
        {
            
        }
    }
}
