/*
 * Declares the profile update call and the update-then-verify pair for an authentication factor,
 * each returning its own typed ApiResponse.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Profile;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IProfileService
    {
        Task<ApiResponse<UpdateProfileResponse>> UpdateProfileAsync(UpdateProfileRequest request);
        Task<ApiResponse<UpdateAuthFactorResponse>> UpdateAuthFactorAsync(UpdateAuthFactorRequest request);
        Task<ApiResponse<VerifyAuthFactorResponse>> VerifyAuthFactorAsync(VerifyAuthFactorRequest request);
    }
}
