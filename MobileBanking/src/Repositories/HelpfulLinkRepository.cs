/*
 * Caches helpful links in the local KeyedHelpfulLink table, wrapping each link in a
 * KeyedHelpfulLink row on write and returning the rows as HelpfulLink on read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HomeBanking.Api.Models.Client.Entity;
using MobileBanking.Databases;
using MobileBanking.Extensions;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public class HelpfulLinkRepository : BaseRepository, IHelpfulLinkRepository
    {
        public HelpfulLinkRepository(IDatabase database) : base(database)
        {
        }

        /// <summary>
        /// Deletes every stored row first and then inserts the given links, so afterwards the table
        /// holds exactly this set.
        /// </summary>
        public async Task DeleteAndAddAllAsync(IEnumerable<HelpfulLink> links)
        {
            await AsyncConnection.DeleteAllAsync<KeyedHelpfulLink>();

            await AsyncConnection.InsertAllAsync(links.Select(link => new KeyedHelpfulLink(link)));
        }

        /// <summary>
        /// Null returns every row; otherwise only rows at or below the limit are returned, e.g.
        /// maxPriority 2 keeps priorities 1 and 2 and drops 3.
        /// </summary>
        public IEnumerable<HelpfulLink> Get(short? maxPriority = null)
        {
            if (maxPriority == null)
                return Connection.GetAll<KeyedHelpfulLink>();

            return Connection.Query<KeyedHelpfulLink>(@"
				SELECT *
				FROM KeyedHelpfulLink
				WHERE Priority <= ?", maxPriority);
        }

        /// <summary>
        /// Async counterpart of Get, with the same null and priority handling.
        /// </summary>
        public async Task<IEnumerable<HelpfulLink>> GetAsync(short? maxPriority = null)
        {
            if (maxPriority == null)
                return await AsyncConnection.GetAllAsync<KeyedHelpfulLink>();

            return await AsyncConnection.QueryAsync<KeyedHelpfulLink>(@"
					SELECT *
					FROM KeyedHelpfulLink
					WHERE Priority <= ?", maxPriority);
        }
    }
}
