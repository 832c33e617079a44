/*
 * Implements IInquiryService by forwarding the AccountsRequest to "/Inquiry/Accounts" through the
 * shared Client and returning that call's task directly, with no session handling or result
 * checks.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Inquiry;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class InquiryService : BaseService, IInquiryService
    {
        public InquiryService(IGatewayClient client) : base(client)
        {
        }

        public Task<ApiResponse<AccountsResponse>> GetAccountsAsync(AccountsRequest request) => Client.GetResponseAsync<AccountsResponse>(Endpoints.InquiryEndpoints.Accounts, request);
    }
}
