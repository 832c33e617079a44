/*
 * Declares the statement and tax form downloads, both returned as ApiStreamResponse rather than a
 * typed response model.
 */
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Statement;
using System.Threading.Tasks;

namespace HomeBanking.Api.Gateway.Client.Services
{
    public interface IStatementService
    {
        Task<ApiStreamResponse> GetStatementAsync(GetStatementRequest request);
        Task<ApiStreamResponse> GetTaxFormAsync(GetTaxFormRequest request);
    }
}
