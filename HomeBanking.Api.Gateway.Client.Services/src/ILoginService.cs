/*
 * Declares the login steps plus logout and multi-factor calls, and exposes IsLoggedIn so callers
 * can check session state without holding the gateway client.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Profile;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface ILoginService
    {
        bool IsLoggedIn { get; }

        Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync(VerifyUserRequest request);
        Task<ApiResponse<VerifyPasswordResponse>> VerifyPasswordAsync(VerifyPasswordRequest request);
        Task<ApiResponse<AuthenticateUserDeviceResponse>> AuthenticateUserDeviceAsync(AuthenticateUserDeviceRequest request);
        Task<ApiResponse<LoginResponse>> LoginAsync(LoginRequest request);
        /// <summary>
        /// Returns an UpdateProfileResponse from the Profile models rather than a login response
        /// type.
        /// </summary>
        Task<ApiResponse<UpdateProfileResponse>> NewPasswordAsync(NewPasswordRequest request);
        /// <summary>
        /// Returns void rather than a Task, so callers cannot await the gateway's logout reply.
        /// </summary>
        void Logout(ClientRequest request);
        Task<ApiResponse<MultiFactorAuthResponse>> SendMultiFactorAuthCodeAsync(MultiFactorAuthRequest request);
        Task<ApiResponse<UpdateAuthFactorResponse>> ForcedUpdateAuthFactorAsync(ForcedUpdateAuthFactorRequest request);
    }
}
