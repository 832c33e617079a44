/*
 * Fetches statements and tax forms from their /Statements routes through the shared Client's
 * GetStreamResponseAsync, returning an ApiStreamResponse rather than a typed model, so the caller
 * gets the raw content to read itself.
 */
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Statement;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public class StatementService : BaseService, IStatementService
    {
        public StatementService(IGatewayClient client) : base(client)
        {
        }

        public Task<ApiStreamResponse> GetStatementAsync(GetStatementRequest request) => Client.GetStreamResponseAsync(Endpoints.StatementEndpoints.GetStatement, request);

        public Task<ApiStreamResponse> GetTaxFormAsync(GetTaxFormRequest request) => Client.GetStreamResponseAsync(Endpoints.StatementEndpoints.GetTaxForm, request);
    }
}
