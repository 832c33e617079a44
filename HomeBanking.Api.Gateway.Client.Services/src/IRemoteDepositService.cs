/*
 * Declares the remote deposit calls: checking and adding the deposit user, submitting a deposit,
 * and reading history and images.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IRemoteDepositService
    {
        Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync(ClientRequest request);
        Task<ApiResponse<AddUserResponse>> AddUserAsync(AddUserRequest request);
        /// <summary>
        /// The front and back images are passed as separate byte arrays beside the request object
        /// rather than inside it.
        /// </summary>
        Task<ApiResponse<SubmitDepositResponse>> SubmitDepositAsync(SubmitDepositRequest request, byte[] frontImage, byte[] backImage);
        Task<ApiResponse<HistoryResponse>> GetHistoryAsync(HistoryRequest request);
        Task<ApiResponse<ImagesResponse>> GetImagesAsync(ImagesRequest request);
    }
}
