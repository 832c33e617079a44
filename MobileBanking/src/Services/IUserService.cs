using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Enroll;
using HomeBanking.Api.Models.Client.Forgot;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Profile;
using MobileBanking.Models.Entity;
using System;
using System.Threading.Tasks;

namespace MobileBanking.Services
{
    /// <summary>
    /// Contract only: the members returning ApiResponse wrap a remote call, while the User lookups
    /// and AddOrUpdate work on users kept on the device. Members taking no username act on the
    /// current user, so they need a signed-in session first.
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Synchronous, unlike the other lookups, so it can be read where awaiting is not possible.
        /// </summary>
        User GetLastUser();
        /// <summary>
        /// Returns a task of the stored user; callers should be ready for no match rather than
        /// assume one exists.
        /// </summary>
        Task<User> GetByUsernameAsync(string username);
        /// <summary>
        /// Looks up by the id stored with the user, which stays fixed if the username is changed
        /// through recovery.
        /// </summary>
        Task<User> GetByIdAsync(Guid id);
        /// <summary>
        /// Synchronous and asynchronous versions of the same store; callers choose by context, and
        /// both insert when the user is new and update otherwise.
        /// </summary>
        void AddOrUpdate(User user);
        /// <summary>
        /// Prefer this overload on UI threads so the store write does not block.
        /// </summary>
        Task AddOrUpdateAsync(User user);

        /// <summary>
        /// Login to the mobile banking system
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="deviceId">The unique Identifier for this device</param>
        /// <param name="deviceVerification">The device authentication token for verification</param>
        Task<ApiResponse<LoginResponse>> LoginAsync(string username, string password, Guid deviceId, string deviceVerification, string fingerprint = null, string multiFactorAuthCode = null, AuthenticationMode requestedAuthMode = AuthenticationMode.None, bool shouldTrustDevice = false, bool makeRequestedAuthModeDefault = false);

        /// <summary>
        /// Fingerpint login to the mobile banking system
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="fingerprint">Fingerprint PIN</param>
        /// <param name="deviceId">The unique Identifier for this device</param>
        /// <param name="deviceVerification">The device authentication token for verification</param>
        Task<ApiResponse<LoginResponse>> FingerprintLoginAsync(string username, string fingerprint, Guid deviceId, string deviceVerification, string multiFactorAuthCode = null, AuthenticationMode requestedAuthMode = AuthenticationMode.None, bool shouldTrustDevice = false, bool makeRequestedAuthModeDefault = false);

        /// <summary>
        /// Verify the user's password by logging into the service
        /// </summary>
        Task<ApiResponse<VerifyPasswordResponse>> VerifyPasswordAsync(string username, string password);

        /// <summary>
        /// Authenticate a user using their security answer
        /// </summary>
        Task<ApiResponse<AuthenticateUserDeviceResponse>> AuthenticateUserAsync(string username, string securityAnswer, SecurityQuestionGroup securityQestionNum);

        /// <summary>
        /// Authenticate a user using their multi-factor authentication code
        /// </summary>
        Task<ApiResponse<AuthenticateUserDeviceResponse>> AuthenticateUserAsync(string username, string verificationCode, AuthenticationMode authMode, bool shouldTrustDevice, bool makeDefault);

        /// <summary>
        /// Validate / verify that a user is available to enroll
        /// </summary>
        Task<ApiResponse<CheckUsernameResponse>> CheckUsernameAsync(string username);

        /// <summary>
        /// Enroll a user in the mobile banking service as a new user
        /// </summary>
        Task<ApiResponse<EnrollResponse>> EnrollAsync(EnrollRequest request);

        /// <summary>
        /// Verify a username exists and that it is an active user
        /// </summary>
        Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync(string username);

        /// <summary>
        /// Reset a user's password using their security answer
        /// </summary>
        Task<ApiResponse<ForgotPasswordResponse>> ResetPasswordAsync(string username, SecurityQuestionGroup securityQuestionId, string securityAnswer);

        /// <summary>
        /// Reset a user's password using their authentication code
        /// </summary>
        Task<ApiResponse<ForgotPasswordResponse>> ResetPasswordAsync(string username, string verificationCode, AuthenticationMode authMode, bool makeDefault);

        /// <summary>
        /// Change the current user's password using authentication
        /// </summary>
        Task<ApiResponse<UpdateProfileResponse>> ChangePasswordAsync(string newPassword, string currentPassword);

        /// <summary>
        /// Change the current user's password using their fingerprint PIN
        /// </summary>
        Task<ApiResponse<UpdateProfileResponse>> ChangePasswordFingerprintAsync(string newPassword, string fingerprint);

        /// <summary>
        /// Identify a user for username reset
        /// </summary>
        Task<ApiResponse<ForgotUsernameResponse>> ForgotUsernameAsync(string accountNumber, string lastName, int last4Ssn);

        /// <summary>
        /// Verify reset username request using security question
        /// </summary>
        Task<ApiResponse<ForgotUsernameVerifyResponse>> ForgotUsernameVerifyAsync(string usernameHash, SecurityQuestionGroup securityQuestionId, string securityAnswer);

        /// <summary>
        /// Verify reset username request using multi-factor authentication code
        /// </summary>
        Task<ApiResponse<ForgotUsernameVerifyResponse>> ForgotUsernameVerifyAsync(string usernameHash, string verificationCode, AuthenticationMode authMode, bool makeDefault);

        /// <summary>
        /// Send authentication code to selected authentication method (mode)
        /// </summary>
        Task<ApiResponse<MultiFactorAuthResponse>> SendAuthCodeAsync(string username, Guid deviceId, string deviceVerification, AuthenticationMode authMode);

        /// <summary>
        /// Second way to request a code, keyed by a temporary device key instead of a device id and
        /// verification token; which overload applies depends on whether the device already has an
        /// id and token to send.
        /// </summary>
        Task<ApiResponse<MultiFactorAuthResponse>> SendAuthCodeAsync(string username, string tempDeviceKey, AuthenticationMode authMode);

        /// <summary>
        /// Updates the current user's authentication factor / contact in the Profile settings
        /// </summary>
        Task<ApiResponse<UpdateAuthFactorResponse>> UpdateAuthFactorAsync(AuthenticationMode authMode, string contactPoint = null);
        

        /// <summary>
        /// Verifies the current user's authentication factor / contact
        /// </summary>
        Task<ApiResponse<VerifyAuthFactorResponse>> VerifyUpdateAuthFactorAsync(string verificationCode, AuthenticationMode authMode, bool shouldTrustDevice, bool makeDefault);

        /// <summary>
        /// Forced updating of the authentication factor if the ForceMFA flag was raised or device unregistered at login
        /// </summary>
        Task<ApiResponse<UpdateAuthFactorResponse>> ForcedUpdateAuthFactorAsync(string username, string password, AuthenticationMode requestedAuthMode, Guid? deviceId = null, string deviceVerification = null, string tempDeviceKey = null, string fingerprint = null, string contactPoint = null);
    }
}
