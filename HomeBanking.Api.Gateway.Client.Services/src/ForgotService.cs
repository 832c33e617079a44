/*
 * Forwards the three forgot-password and forgot-username requests to their /Forgot routes through
 * the shared Client and returns each ApiResponse unchanged; unlike login and enroll, none of these
 * calls touches the stored session.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Forgot;
using HomeBanking.Api.Models.Client.Login;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class ForgotService : BaseService, IForgotService
    {
        public ForgotService(IGatewayClient client) : base(client)
        {
        }

        /// <summary>
        /// Takes the same AuthenticateUserRequest type as ForgotUsernameVerifyAsync; only the route
        /// differs, "/Forgot/Password" versus "/Forgot/Username/Verify".
        /// </summary>
        public async Task<ApiResponse<ForgotPasswordResponse>> ForgotPasswordAsync(AuthenticateUserRequest request)
        {
            return await Client.GetResponseAsync<ForgotPasswordResponse>(Endpoints.ForgotEndpoints.Password, request);
        }

        public async Task<ApiResponse<ForgotUsernameResponse>> ForgotUsernameAsync(ForgotUsernameRequest request)
        {
            return await Client.GetResponseAsync<ForgotUsernameResponse>(Endpoints.ForgotEndpoints.Username, request);
        }

        public async Task<ApiResponse<ForgotUsernameVerifyResponse>> ForgotUsernameVerifyAsync(AuthenticateUserRequest request)
        {
            return await Client.GetResponseAsync<ForgotUsernameVerifyResponse>(Endpoints.ForgotEndpoints.UsernameVerify, request);
        }
    }
}
