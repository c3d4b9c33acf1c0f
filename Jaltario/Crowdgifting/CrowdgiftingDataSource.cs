/*
 * Reads and writes the table of archived items through IDatabaseManager. Reads return every stored
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Db;

namespace Jaltario.Crowdgifting
{
    /// <summary>
    /// Сборы, перенесённые пользователем в архив; хранится только идентификатор.
    /// </summary>
    public class CrowdgiftingDataSource : ICrowdgiftingDataSource
    {
        private readonly IDatabaseManager _databaseManager;

        public CrowdgiftingDataSource(IDatabaseManager databaseManager)
        {
            _databaseManager = databaseManager;
        }

        public async Task<List<DbCrowdfinding>> GetDbCrowdfindingList()
        {
            // The table is obtained asynchronously first and then read in full.
            var table = await _databaseManager.Table<DbCrowdfinding>();
            return await table.ToListAsync();
        }

        /// <summary>
        /// An id already archived is kept once.
        /// </summary>
        public Task<bool> InsertItemAsync(string itemId)
        {
            return _databaseManager.InsertOrReplaceAsync(new DbCrowdfinding { CrowdgiftingId = itemId });
        }

        /// <summary>
        /// Returns how many items were stored.
        /// </summary>
        public async Task<int> InsertItemsAsync(IEnumerable<DbCrowdfinding> items)
        {
            var rows = 0;
            // The sequence is copied to a list first, so it is enumerated once, before the awaits
            // start.
            foreach (var item in items.ToList())
            {
                // Items are written one at a time, in order. Only writes reported as successful
                // add to the count, so three items with one failed write give 2.
                rows += await _databaseManager.InsertOrReplaceAsync(item) ? 1 : 0;
            }

            return rows;
        }

        public Task<bool> DeleteItemAsync(DbCrowdfinding item)
        {
            return _databaseManager.DeleteAsync(item);
        }

        public Task DeleteItemsAsync(IEnumerable<DbCrowdfinding> items)
        {
            // All the given rows are deleted in a single call to the manager.
            return _databaseManager.DeleteAllAsync(items);
        }
    }
}
