/*
 * Wraps the gateway inquiry service for account lookups. Each call builds an AccountsRequest from
 * WellKnownData.Header plus the caller's minimum access level and account-type filter. The two
 * list methods share one fetch path and differ only in which extension method shapes the returned
 * members.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Inquiry;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Extensions;
using MobileBanking.Models;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using AccountType = HomeBanking.Api.Models.Shared.AccountType;

namespace MobileBanking.Services
{
    public class AccountService : IAccountService
    {
        private IInquiryService _inquiryService;

        public AccountService(
            IInquiryService inquiryService)
        {
            _inquiryService = inquiryService;
        }

        /// <summary>
        /// Returns the raw ApiResponse unchanged, so callers that need the status code or error
        /// details use this instead of the list methods below.
        /// </summary>
        public Task<ApiResponse<AccountsResponse>> GetAccountsAsync(AccessLevel minimumAccessLevel, AccountType accountTypes)
        {
            return _inquiryService.GetAccountsAsync(new AccountsRequest(WellKnownData.Header, minimumAccessLevel, accountTypes));
        }

        /// <summary>
        /// Each call performs its own gateway request, because nothing is cached between calls.
        /// </summary>
        public async Task<ObservableCollection<Account>> GetAccountListAsync(AccessLevel minimumAccessLevel, AccountType accountTypes)
        {
            var accountsResponse = await GetAccountsAsync(minimumAccessLevel, accountTypes);

            // The null-conditional yields a null collection when the response carries no Response
            // body, for example on a failed call, so callers must check for null rather than for
            // an empty list.
            return accountsResponse.Response?.Members.ToAccountCollection();
        }

        public async Task<ObservableCollection<MemberAccount>> GetMemberAccountListAsync(AccessLevel minimumAccessLevel, AccountType accountTypes)
        {
            var accountsResponse = await GetAccountsAsync(minimumAccessLevel, accountTypes);

            // Same fetch as GetAccountListAsync, but shaped into MemberAccount items by
            // ToMemberAccountCollection.
            return accountsResponse.Response?.Members.ToMemberAccountCollection();
        }
    }
}
