/*
 * Declares the recovery calls for a forgotten password or username; the password call and the
 * username verification step take the same AuthenticateUserRequest, while the username request has
 * its own type.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Forgot;
using HomeBanking.Api.Models.Client.Login;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IForgotService
    {
        Task<ApiResponse<ForgotPasswordResponse>> ForgotPasswordAsync(AuthenticateUserRequest request);
        Task<ApiResponse<ForgotUsernameResponse>> ForgotUsernameAsync(ForgotUsernameRequest request);
        Task<ApiResponse<ForgotUsernameVerifyResponse>> ForgotUsernameVerifyAsync(AuthenticateUserRequest request);
    }
}
