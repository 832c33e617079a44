/*
 * Forwards the About requests to fixed routes in Endpoints.AboutEndpoints through the shared
 * Client and returns each call's task without awaiting it. Disclosure, settings and locations come
 * back as typed ApiResponse objects. The app logo and login image come back as ApiStreamResponse
 * because they are fetched with GetStreamResponseAsync.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.About;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class AboutService : BaseService, IAboutService
    {
        public AboutService(IGatewayClient client) : base(client)
        {
        }

        public Task<ApiResponse<DisclosureResponse>> GetDisclosureAsync(DisclosureRequest request) => Client.GetResponseAsync<DisclosureResponse>(Endpoints.AboutEndpoints.Disclosure, request);
        public Task<ApiResponse<SettingsResponse>> GetSettingsAsync(Models.Client.DeviceRequest request) => Client.GetResponseAsync<SettingsResponse>(Endpoints.AboutEndpoints.Settings, request);
        public Task<ApiResponse<LocationsResponse>> GetLocationsAsync(LocationsRequest request) => Client.GetResponseAsync<LocationsResponse>(Endpoints.AboutEndpoints.Locations, request);
        /// <summary>
        /// The logo call takes a plain ClientRequest, while the settings and login image calls take
        /// a DeviceRequest.
        /// </summary>
        public Task<ApiStreamResponse> GetAppImageLogoAsync(Models.Client.ClientRequest request) => Client.GetStreamResponseAsync(Endpoints.AboutEndpoints.AppLogo, request);
        public Task<ApiStreamResponse> GetLoginImageAsync(Models.Client.DeviceRequest request) => Client.GetStreamResponseAsync(Endpoints.AboutEndpoints.LoginImage, request);
    }
}
