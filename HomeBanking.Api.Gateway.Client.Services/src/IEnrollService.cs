/*
 * Declares the enrollment calls, a username check and the enroll call itself, each returning a
 * typed ApiResponse.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Enroll;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IEnrollService
    {
        Task<ApiResponse<CheckUsernameResponse>> CheckUsernameAsync(CheckUsernameRequest request);
        Task<ApiResponse<EnrollResponse>> EnrollAsync(EnrollRequest request);
    }
}
