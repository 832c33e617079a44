/*
 * Implements IProfileService by sending each request to its /Profile route through the shared
 * Client and returning the task directly; none of these calls reads or changes the stored session.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Profile;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class ProfileService : BaseService, IProfileService
    {
        public ProfileService(IGatewayClient client) : base(client)
        {
        }

        public Task<ApiResponse<UpdateProfileResponse>> UpdateProfileAsync(UpdateProfileRequest request) => Client.GetResponseAsync<UpdateProfileResponse>(Endpoints.ProfileEndpoints.Update, request);

        /// <summary>
        /// Targets "/Profile/UpdateAuthFactor", not the login flow's forced update at
        /// "/Login/UpdateAuthFactor".
        /// </summary>
        public Task<ApiResponse<UpdateAuthFactorResponse>> UpdateAuthFactorAsync(UpdateAuthFactorRequest request) => Client.GetResponseAsync<UpdateAuthFactorResponse>(Endpoints.ProfileEndpoints.UpdateAuthFactor, request);

        public Task<ApiResponse<VerifyAuthFactorResponse>> VerifyAuthFactorAsync(VerifyAuthFactorRequest request) => Client.GetResponseAsync<VerifyAuthFactorResponse>(Endpoints.ProfileEndpoints.VerifyAuthFactor, request);
    }
}
