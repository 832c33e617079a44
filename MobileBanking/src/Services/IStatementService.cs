using System.Threading.Tasks;
using HomeBanking.Api.Gateway.Shared;

namespace MobileBanking.Services
{
    public interface IStatementService
    {
        Task<ApiStreamResponse> GetStatementAsync(int year, int month, bool insertOnly = false);
        Task<ApiStreamResponse> GetTaxFormAsync(int year, string type, int index = 0);
    }
}
