/*
 * Tracks notifications by revision id in the local Notification table: existence lookup,
 * insert-or-replace, and pruning of rows whose ids are not in a given list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileBanking.Databases;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public class NotificationRepository : BaseRepository, INotificationRepository
    {
        public NotificationRepository(IDatabase database)
            : base(database)
        {
        }

        public async Task<bool> ExistsAsync(string revisionId)
        {
            return await AsyncConnection.FindAsync<Notification>(revisionId) != null;
        }

        public Task CleanAsync(IList<string> revisionIds)
        {
            // An empty list becomes one empty-string id, so the IN list still has a placeholder;
            // then every row with a non-empty RevisionId is deleted.
            var ids = revisionIds.Count > 0 ? revisionIds.Cast<object>().ToArray() : new object[] { string.Empty };

            return AsyncConnection.ExecuteAsync(@"
				DELETE
				FROM Notification
				WHERE RevisionId NOT IN (" + string.Join(",", ids.Select(id => "?")) + ")", ids);
        }

        public Task AddAsync(Notification notification)
        {
            return AsyncConnection.InsertOrReplaceAsync(notification);
        }
    }
}
