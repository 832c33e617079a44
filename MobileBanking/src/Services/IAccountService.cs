using System.Collections.ObjectModel;
using System.Threading.Tasks;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Inquiry;
using MobileBanking.Models;
using AccountType = HomeBanking.Api.Models.Shared.AccountType;

namespace MobileBanking.Services
{
    public interface IAccountService
    {
        Task<ApiResponse<AccountsResponse>> GetAccountsAsync(AccessLevel minimumAccessLevel, AccountType accountTypes);
        Task<ObservableCollection<Account>> GetAccountListAsync(AccessLevel minimumAccessLevel, AccountType accountTypes);
        Task<ObservableCollection<MemberAccount>> GetMemberAccountListAsync(AccessLevel minimumAccessLevel, AccountType accountTypes);
    }
}
