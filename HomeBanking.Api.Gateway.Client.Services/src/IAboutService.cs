/*
 * Declares the About calls: three return typed ApiResponse results, and two, the app logo and the
 * login image, return ApiStreamResponse.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.About;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IAboutService
    {
        Task<ApiResponse<DisclosureResponse>> GetDisclosureAsync(DisclosureRequest request);
        Task<ApiResponse<SettingsResponse>> GetSettingsAsync(Models.Client.DeviceRequest request);
        Task<ApiResponse<LocationsResponse>> GetLocationsAsync(LocationsRequest request);
        Task<ApiStreamResponse> GetAppImageLogoAsync(Models.Client.ClientRequest request);
        Task<ApiStreamResponse> GetLoginImageAsync(Models.Client.DeviceRequest request);
    }
}
