/*
 * Runs the login steps against the gateway and manages the client's session around them. Verify,
 * authenticate, new password, auth code and forced factor update are plain forwards to /Login
 * routes through the shared Client. LoginAsync is the only method here that stores a session, and
 * both LoginAsync and Logout clear it. IsLoggedIn just reads the Client's own state.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Profile;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class LoginService : BaseService, ILoginService
    {
        public bool IsLoggedIn => Client.IsLoggedIn;

        public LoginService(IGatewayClient client) : base(client)
        {
        }

        public async Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync(VerifyUserRequest request)
        {
            return await Client.GetResponseAsync<VerifyUserResponse>(Endpoints.LoginEndpoints.VerifyUser, request);
        }

        public async Task<ApiResponse<VerifyPasswordResponse>> VerifyPasswordAsync(VerifyPasswordRequest request)
        {
            return await Client.GetResponseAsync<VerifyPasswordResponse>(Endpoints.LoginEndpoints.VerifyPassword, request);
        }

        public async Task<ApiResponse<AuthenticateUserDeviceResponse>> AuthenticateUserDeviceAsync(AuthenticateUserDeviceRequest request)
        {
            return await Client.GetResponseAsync<AuthenticateUserDeviceResponse>(Endpoints.LoginEndpoints.AuthenticateUserDevice, request);
        }

        /// <summary>
        /// A session is added only when the status is a success and IsLoginValid is true; because
        /// clearing runs first, any other outcome leaves the client without the earlier session.
        /// </summary>
        public async Task<ApiResponse<LoginResponse>> LoginAsync(LoginRequest request)
        {
            // Clear out any existing session values
            Client.RemoveSessionAndToken();

            // Make the login API call
            var response = await Client.GetResponseAsync<LoginResponse>(Endpoints.LoginEndpoints.Login, request);

            // Check, was the API call successful?
            if (response.IsSuccessStatusCode && response.Response.IsLoginValid)
            {
                // Unlike EnrollAsync, the stored device id is the one the caller sent in the
                // request, not one returned by the gateway.
                Client.AddSession(response.Response.Session.SessionId, request.DeviceId);
            }

            // Return the response
            return response;
        }

        public Task<ApiResponse<UpdateProfileResponse>> NewPasswordAsync(NewPasswordRequest request) => Client.GetResponseAsync<UpdateProfileResponse>(Endpoints.LoginEndpoints.NewPassword, request);

        /// <summary>
        /// The logout call is started but not awaited, so the session is removed locally at once,
        /// and the gateway's reply and any error from it are not observed here.
        /// </summary>
        public void Logout(ClientRequest request) 
        {
            // Send to Gateway
            Client.GetResponseAsync<LogoutResponse>(Endpoints.LogoutEndpoints.Logout, request);

            // Remove session
            Client.RemoveSessionAndToken();
        }

        public Task<ApiResponse<MultiFactorAuthResponse>> SendMultiFactorAuthCodeAsync(MultiFactorAuthRequest request) => Client.GetResponseAsync<MultiFactorAuthResponse>(Endpoints.LoginEndpoints.SendAuthCode, request);

        public Task<ApiResponse<UpdateAuthFactorResponse>> ForcedUpdateAuthFactorAsync(ForcedUpdateAuthFactorRequest request) => Client.GetResponseAsync<UpdateAuthFactorResponse>(Endpoints.LoginEndpoints.UpdateAuthFactor, request);

    }
}
