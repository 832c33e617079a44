/*
 * Forwards remote deposit requests to their /RemoteDeposit routes through the shared Client and
 * returns each task unawaited. Most calls send only the request object. The submit call also
 * attaches image bytes, and the images call uses GetFilesResponseAsync instead of
 * GetResponseAsync.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class RemoteDepositService : BaseService, IRemoteDepositService
    {
        public RemoteDepositService(IGatewayClient client) : base(client)
        {
        }

        public Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync(ClientRequest request) => Client.GetResponseAsync<VerifyUserResponse>(Endpoints.RemoteDepositEndpoints.VerifyUser, request);

        public Task<ApiResponse<AddUserResponse>> AddUserAsync(AddUserRequest request) => Client.GetResponseAsync<AddUserResponse>(Endpoints.RemoteDepositEndpoints.AddUser, request);

        /// <summary>
        /// Packs the two images into a dictionary keyed "frontImage" and "backImage" and passes it
        /// as the third argument beside the request, so these key names are what the gateway call
        /// receives.
        /// </summary>
        public Task<ApiResponse<SubmitDepositResponse>> SubmitDepositAsync(SubmitDepositRequest request, byte[] frontImage, byte[] backImage) => Client.GetResponseAsync<SubmitDepositResponse>(Endpoints.RemoteDepositEndpoints.Submit, request, new Dictionary<string, byte[]>() { { "frontImage", frontImage }, { "backImage", backImage } });

        public Task<ApiResponse<HistoryResponse>> GetHistoryAsync(HistoryRequest request) => Client.GetResponseAsync<HistoryResponse>(Endpoints.RemoteDepositEndpoints.History, request);

        public Task<ApiResponse<ImagesResponse>> GetImagesAsync(ImagesRequest request) => Client.GetFilesResponseAsync<ImagesResponse>(Endpoints.RemoteDepositEndpoints.Images, request);
    }
}
