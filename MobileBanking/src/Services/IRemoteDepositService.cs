using System.Collections.Generic;
using System.Threading.Tasks;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.RemoteDeposit;

namespace MobileBanking.Services
{
    public interface IRemoteDepositService
    {
        Task<ApiResponse<VerifyUserResponse>> VerifyUserAsync();
        Task<ApiResponse<AddUserResponse>> AddUserAsync(string phoneNumber = null);
        Task<ApiResponse<SubmitDepositResponse>> SubmitDepositAsync(decimal amount, Account account, byte[] frontImage, byte[] backImage);
        Task<ApiResponse<HistoryResponse>> GetHistoryAsync(IList<Member> members);
        Task<ApiResponse<ImagesResponse>> GetImagesAsync(string itemId);
    }
}
