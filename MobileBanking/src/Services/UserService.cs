/*
 * Gives callers one entry point for user work. Local user records go to the user repository, and
 * each remote call builds a request object and hands it to the login, enroll, forgot or profile
 * gateway service. Most requests carry WellKnownData.Header, and the login-style requests also
 * carry the device type, the app version and the OS version string from Xamarin.Essentials. The
 * methods return the gateway's ApiResponse task without awaiting or inspecting it, so the caller
 * handles errors and results.
 */
using System;
using System.Threading.Tasks;
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Enroll;
using HomeBanking.Api.Models.Client.Forgot;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Profile;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Extensions;
using MobileBanking.Models.Entity;
using MobileBanking.Repositories;
using Xamarin.Essentials;
using DeviceType = HomeBanking.Api.Models.Shared.DeviceType;

namespace MobileBanking.Services
{
	public class UserService : IUserService
	{
        #region Instance Variables
        private IUserRepository _userRepository;
        private ILoginService _loginService;
        private IEnrollService _enrollService;
        private IForgotService _forgotService;
        private IProfileService _profileService;
        /// <summary>
        /// Computed once in the constructor from the platform that DeviceInfo reports, then reused
        /// by every request that needs a device type.
        /// </summary>
        private DeviceType _deviceType;
        #endregion

        #region Constructors
        public UserService(IUserRepository userRepository, ILoginService loginService, IEnrollService enrollService, IForgotService forgotService, IProfileService profileService)
		{
            _userRepository = userRepository;
            _loginService = loginService;
            _enrollService = enrollService;
            _forgotService = forgotService;
            _profileService = profileService;
            _deviceType = DeviceInfo.Platform.ToDeviceType();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns null unless the most recently logged-in user chose to be remembered.
        /// </summary>
        public User GetLastUser()
        {
            return _userRepository.GetLast();
        }

        public Task<User> GetByUsernameAsync(string username)
        {
            return _userRepository.GetByUsernameAsync(username);
        }

        public Task<User> GetByIdAsync(Guid id)
        {
            return _userRepository.GetByIdAsync(id);
        }

        public void AddOrUpdate(User user)
        {
            _userRepository.AddOrUpdate(user);
        }

        public async Task AddOrUpdateAsync(User user)
        {
            await _userRepository.AddOrUpdateAsync(user);
        }

        /// <summary>
        /// The device id Guid is sent in string form; optional arguments that are left out are
        /// passed on as null, None or false.
        /// </summary>
        public Task<ApiResponse<LoginResponse>> LoginAsync(string username, string password, Guid deviceId, string deviceVerification, string fingerprint = null, string multiFactorAuthCode = null, AuthenticationMode requestedAuthMode = AuthenticationMode.None, bool shouldTrustDevice = false, bool makeRequestedAuthModeDefault = false)
        {
            return _loginService.LoginAsync(new LoginRequest(WellKnownData.Header, _deviceType, WellKnownData.Version, DeviceInfo.VersionString, username, deviceId.ToString(), deviceVerification, password, fingerprint, multiFactorAuthCode, requestedAuthMode, shouldTrustDevice, makeRequestedAuthModeDefault));
        }

        /// <summary>
        /// Same request as LoginAsync, except that the password argument is always null and the
        /// fingerprint is required.
        /// </summary>
        public Task<ApiResponse<LoginResponse>> FingerprintLoginAsync(string username, string fingerprint, Guid deviceId, string deviceVerification, string multiFactorAuthCode = null, AuthenticationMode requestedAuthMode = AuthenticationMode.None, bool shouldTrustDevice = false, bool makeRequestedAuthModeDefault = false)
        {
            return _loginService.LoginAsync(new LoginRequest(WellKnownData.Header, _deviceType, WellKnownData.Version, DeviceInfo.VersionString, username, deviceId.ToString(), deviceVerification, null, fingerprint, multiFactorAuthCode, requestedAuthMode, shouldTrustDevice, makeRequestedAuthModeDefault));
        }

        public Task<ApiResponse<VerifyPasswordResponse>> VerifyPasswordAsync(string username, string password)
        {
            // Sends only the header, username and password, with no device details.
            return _loginService.VerifyPasswordAsync(new VerifyPasswordRequest(WellKnownData.Header, username, password));
        }

        /// <summary>
        /// Security-question variant: sends the question group and answer together with the device
        /// name, type and versions.
        /// </summary>
        public Task<ApiResponse<AuthenticateUserDeviceResponse>> AuthenticateUserAsync(string username, string securityAnswer, SecurityQuestionGroup securityQestionNum)
        {
            return _loginService.AuthenticateUserDeviceAsync(new AuthenticateUserDeviceRequest(WellKnownData.Header, username, securityQestionNum, securityAnswer, DeviceInfo.Name, _deviceType, WellKnownData.Version, DeviceInfo.VersionString));
        }

        /// <summary>
        /// Verification-code variant of the same gateway call; it also passes whether to trust the
        /// device and whether to make this mode the default.
        /// </summary>
        public Task<ApiResponse<AuthenticateUserDeviceResponse>> AuthenticateUserAsync(string username, string verificationCode, AuthenticationMode authMode, bool shouldTrustDevice, bool makeDefault)
        {
            return _loginService.AuthenticateUserDeviceAsync(new AuthenticateUserDeviceRequest(WellKnownData.Header, username, verificationCode, authMode, DeviceInfo.Name, _deviceType, WellKnownData.Version, DeviceInfo.VersionString, shouldTrustDevice, makeDefault));
        }

        public Task<ApiResponse<CheckUsernameResponse>> CheckUsernameAsync(string username)
		{
            return _enrollService.CheckUsernameAsync(new CheckUsernameRequest(WellKnownData.Header, username));
		}

        /// <summary>
        /// The caller builds the whole enroll request, so no header is added here.
        /// </summary>
        public Task<ApiResponse<EnrollResponse>> EnrollAsync(EnrollRequest request)
        {
            return _enrollService.EnrollAsync(request);
        }

        public Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync(string username)
        {
            return _loginService.VerifyUserAsync(new VerifyUserRequest(WellKnownData.Header, username));
        }

        public Task<ApiResponse<ForgotPasswordResponse>> ResetPasswordAsync(string username, SecurityQuestionGroup securityQuestionNum, string securityAnswer)
        {
            return _forgotService.ForgotPasswordAsync(new AuthenticateUserRequest(WellKnownData.Header, username, securityQuestionNum, securityAnswer));
        }

        /// <summary>
        /// Code-based overload; unlike AuthenticateUserAsync it sends no device details and no
        /// trust flag.
        /// </summary>
        public Task<ApiResponse<ForgotPasswordResponse>> ResetPasswordAsync(string username, string verificationCode, AuthenticationMode authMode, bool makeDefault)
        {
            return _forgotService.ForgotPasswordAsync(new AuthenticateUserRequest(WellKnownData.Header, username, verificationCode, authMode, makeDefault));
        }

        /// <summary>
        /// The new password comes first and the current password second, in the same order as the
        /// request constructor.
        /// </summary>
        public Task<ApiResponse<UpdateProfileResponse>> ChangePasswordAsync(string newPassword, string currentPassword)
        {
            return _loginService.NewPasswordAsync(new NewPasswordRequest(WellKnownData.Header, newPassword, currentPassword));
        }

        /// <summary>
        /// The named argument fingerprint skips the current-password parameter and leaves it at its
        /// default value.
        /// </summary>
        public Task<ApiResponse<UpdateProfileResponse>> ChangePasswordFingerprintAsync(string newPassword, string fingerprint)
        {
            return _loginService.NewPasswordAsync(new NewPasswordRequest(WellKnownData.Header, newPassword, fingerprint: fingerprint));
        }

        /// <summary>
        /// last4Ssn is an int, so leading zeros are not kept in the value; e.g. 0123 is passed as
        /// 123.
        /// </summary>
        public Task<ApiResponse<ForgotUsernameResponse>> ForgotUsernameAsync(string accountNumber, string lastName, int last4Ssn)
        {
            return _forgotService.ForgotUsernameAsync(new ForgotUsernameRequest(WellKnownData.Header, accountNumber, lastName, last4Ssn));
        }

        /// <summary>
        /// Takes a username hash rather than a username and places it in the request's username
        /// slot, alongside the security answer.
        /// </summary>
        public Task<ApiResponse<ForgotUsernameVerifyResponse>> ForgotUsernameVerifyAsync(string usernameHash, SecurityQuestionGroup securityQuestionId, string securityAnswer)
        {
            return _forgotService.ForgotUsernameVerifyAsync(new AuthenticateUserRequest(WellKnownData.Header, usernameHash, securityQuestionId, securityAnswer));
        }

        public Task<ApiResponse<ForgotUsernameVerifyResponse>> ForgotUsernameVerifyAsync(string usernameHash, string verificationCode, AuthenticationMode authMode, bool makeDefault)
        {
            return _forgotService.ForgotUsernameVerifyAsync(new AuthenticateUserRequest(WellKnownData.Header, usernameHash, verificationCode, authMode, makeDefault));
        }

        /// <summary>
        /// Identifies the device by its id string and verification value.
        /// </summary>
        public Task<ApiResponse<MultiFactorAuthResponse>> SendAuthCodeAsync(string username, Guid deviceId, string deviceVerification, AuthenticationMode authMode)
		{
            return _loginService.SendMultiFactorAuthCodeAsync(new MultiFactorAuthRequest(WellKnownData.Header, username, deviceId.ToString(), deviceVerification, authMode));
		}

        /// <summary>
        /// Identifies the device by a temporary key instead of an id and verification value.
        /// </summary>
        public Task<ApiResponse<MultiFactorAuthResponse>> SendAuthCodeAsync(string username, string tempDeviceKey, AuthenticationMode authMode)
		{
            return _loginService.SendMultiFactorAuthCodeAsync(new MultiFactorAuthRequest(WellKnownData.Header, username, tempDeviceKey, authMode));
		}
        
        /// <summary>
        /// contactPoint defaults to null, so a call can send only the mode.
        /// </summary>
        public Task<ApiResponse<UpdateAuthFactorResponse>> UpdateAuthFactorAsync(AuthenticationMode authMode, string contactPoint = null)
		{
            return _profileService.UpdateAuthFactorAsync(new UpdateAuthFactorRequest(WellKnownData.Header, authMode, contactPoint));
		}

        /// <summary>
        /// Sends the verification code with the mode, the trust-device flag and the default flag to
        /// the profile service.
        /// </summary>
        public Task<ApiResponse<VerifyAuthFactorResponse>> VerifyUpdateAuthFactorAsync(string verificationCode, AuthenticationMode authMode, bool shouldTrustDevice, bool makeDefault)
		{
			return _profileService.VerifyAuthFactorAsync(new VerifyAuthFactorRequest(WellKnownData.Header, verificationCode, authMode, shouldTrustDevice, makeDefault));
		}

        /// <summary>
        /// Accepts either a device id with its verification value or a temporary key. The id and
        /// verification are set after construction through an object initializer, and a null
        /// deviceId is sent as a null DeviceId.
        /// </summary>
        public Task<ApiResponse<UpdateAuthFactorResponse>> ForcedUpdateAuthFactorAsync(string username, string password, AuthenticationMode requestedAuthMode, Guid? deviceId = null, string deviceVerification = null, string tempDeviceKey = null, string fingerprint = null, string contactPoint = null)
        {
            return _loginService.ForcedUpdateAuthFactorAsync(new ForcedUpdateAuthFactorRequest(WellKnownData.Header, _deviceType, WellKnownData.Version, DeviceInfo.VersionString, username, tempDeviceKey, password, requestedAuthMode, fingerprint, contactPoint)
            {
                DeviceId = deviceId?.ToString(),
                DeviceVerification = deviceVerification
            });
        }
        #endregion
    }
}
