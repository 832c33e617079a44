/*
 * Declares the single account inquiry call, returning an AccountsResponse wrapped in ApiResponse.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Inquiry;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IInquiryService
    {
        Task<ApiResponse<AccountsResponse>> GetAccountsAsync(AccountsRequest request);
    }
}
