using System.Collections.Generic;
using System.Threading.Tasks;
using HomeBanking.Api.Models.Client.Entity;

namespace MobileBanking.Repositories
{
    public interface IHelpfulLinkRepository
    {
        Task DeleteAndAddAllAsync(IEnumerable<HelpfulLink> links);
        IEnumerable<HelpfulLink> Get(short? maxPriority = null);
        Task<IEnumerable<HelpfulLink>> GetAsync(short? maxPriority = null);
    }
}
