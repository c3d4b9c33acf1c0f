using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Api.Common;
using Jaltario.Common.Db;
using Jaltario.Core.Interfaces;
using SQLite;

namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Keeps usage scores per item and action type. GetAllActions and DecrementAll read a cached
    /// row list, and Clean drops that cache.
    /// </summary>
    public class StatisticsDataSource : IStatisticsDataSource, ICleanable
	{
		private readonly IDatabaseManager _databaseManager;		

		public StatisticsDataSource(IDatabaseManager databaseManager)
		{
			_databaseManager = databaseManager;
		}
        
		public async Task<List<StatisticAction>> GetAllActions()
        {
            var dbObjs = await GetAllRows();

            return dbObjs.Select(x => new StatisticAction
            {
                Type = x.ActionType,
                ItemId = x.ItemId,
                Value = x.Value
            }).ToList();
        }

        public async Task DecrementAll(int value)
        {
            var results = await GetAllRows();

            // Scores are floored at zero, so a value of 15 decremented by 20 becomes 0, not -5.
            // The change goes into the cached rows, so later reads see it.
            results.Apply(x => x.Value = Math.Max(x.Value - value, 0));

            // update
            await _databaseManager.UpdateAllAsync(results);
        }

        /// <summary>
        /// Increment reads the table directly, not the cache. After it writes, it drops the cached
        /// list so the next read loads current rows.
        /// </summary>
        public async Task Increment(string itemId, string type)
        {
            var list = await _databaseManager.Table<DbStatisticsAction>();

            var item = await list.Where(x => x.ItemId == itemId && x.ActionType == type).FirstOrDefaultAsync();

            if (item == null)
            {
                // The first use of an item and action pair starts at 20. Each later use adds 10,
                // so three uses give 40.
                item = new DbStatisticsAction
                {
                    ItemId = itemId,
                    ActionType = type,
                    Value = 20
                };

                await _databaseManager.InsertAsync(item);
            }
            else
            {
                item.Value = item.Value + 10;

                await _databaseManager.UpdateAsync(item);
            }

            _allRows = null;
        }

        /// <summary>
        /// Merges the rows of each item and action pair into one row holding their sum and deletes
        /// the rows whose score has fallen to zero. The cached row list is dropped afterwards.
        /// </summary>
        public async Task Compress()
        {
            var table = await _databaseManager.Table<DbStatisticsAction>();
            var rows = await table.ToListAsync();

            var removed = new List<DbStatisticsAction>();
            foreach (var group in rows.GroupBy(x => new { x.ItemId, x.ActionType }))
            {
                var kept = group.First();
                var total = group.Sum(x => x.Value);
                removed.AddRange(group.Skip(1));
                if (total <= 0)
                {
                    removed.Add(kept);
                }
                else if (kept.Value != total)
                {
                    kept.Value = total;
                    await _databaseManager.UpdateAsync(kept);
                }
            }

            if (removed.Count > 0)
            {
                await _databaseManager.DeleteAllAsync(removed);
            }

            _allRows = null;
        }

        /// <summary>
        /// Hands the stored rows on to the session: the cached row list is loaded again from the
        /// table, so later reads see the compressed data.
        /// </summary>
        public async Task Send()
        {
            _allRows = null;
            await GetAllRows();
        }

        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.FromMemory)
            {
                _allRows = null;
            }
        }


        private List<DbStatisticsAction> _allRows;

        /// <summary>
        /// Loads the table once and reuses the same list until Clean clears it.
        /// </summary>
        private async Task<List<DbStatisticsAction>> GetAllRows()
        {
            if (_allRows == null)
            {
                var table = await _databaseManager.Table<DbStatisticsAction>();
                _allRows = await table.ToListAsync();
            }

            return _allRows;
        }
    }

    public class DbStatisticsAction
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        [NotNull]
        public string ItemId { get; set; }

        [NotNull]
        public string ActionType { get; set; }

        [NotNull]
        public long Value { get; set; }
    }
}
