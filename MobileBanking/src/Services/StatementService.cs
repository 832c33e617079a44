/*
 * Forwards statement and tax-form downloads to the gateway statement service, adding
 * WellKnownData.Header to each request. Both calls return a stream response that callers must
 * check and dispose.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Statement;
using System.Threading.Tasks;

namespace MobileBanking.Services
{
    public class StatementService : IStatementService
    {
        private HomeBanking.Api.Gateway.Client.Services.IStatementService _statementService;

        public StatementService(HomeBanking.Api.Gateway.Client.Services.IStatementService statementService)
        {
            _statementService = statementService;
        }

        /// <summary>
        /// Year, month and insertOnly are passed through to the request, with insertOnly defaulting
        /// to false.
        /// </summary>
        public Task<ApiStreamResponse> GetStatementAsync(int year, int month, bool insertOnly = false)
        {
            return _statementService.GetStatementAsync(new GetStatementRequest(WellKnownData.Header, year, month, insertOnly));
        }

        /// <summary>
        /// The form type string and index, which defaults to 0, are passed through unchanged.
        /// </summary>
        public Task<ApiStreamResponse> GetTaxFormAsync(int year, string type, int index = 0)
        {
            return _statementService.GetTaxFormAsync(new GetTaxFormRequest(WellKnownData.Header, year, type, index));
        }
    }
}
