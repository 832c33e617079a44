using System.Collections.Generic;
using System.Threading.Tasks;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public interface INotificationRepository
    {
        Task<bool> ExistsAsync(string revisionId);
        Task CleanAsync(IList<string> revisionIds);
        Task AddAsync(Notification notification);
    }
}
