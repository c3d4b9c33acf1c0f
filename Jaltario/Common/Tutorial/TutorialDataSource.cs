/*
 * Reads and writes tutorial-viewed records through the database manager. One semaphore serializes
 * reads, batch upserts and cleanup so they never interleave. Each record is converted to a row on
 * write and back to the model on read.
 */
using Jaltario.Common.Db;
using Jaltario.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.Common.Tutorial
{
    public class TutorialDataSource : ITutorialDataSource, ICleanable
    {
        private readonly IDatabaseManager _databaseManager;
        /// <summary>
        /// Capacity 1 makes this an async mutex shared by all three operations.
        /// </summary>
        private readonly SemaphoreSlim _syncLock;

        public TutorialDataSource(IDatabaseManager databaseManager)
        {
            _databaseManager = databaseManager;
            _syncLock = new SemaphoreSlim(1, 1);
        }

        public async Task<List<TutorialViewedInfo>> GetInfosAsync()
        {
            await _syncLock.WaitAsync();
            try
            {
                var query = await _databaseManager.Table<DbTutorialViewedInfo>();
                var infos = await query.ToListAsync();
                // A malformed stored version or status throws here. The finally block still
                // releases the lock.
                return infos.Select(x => x.GetDataModel()).ToList();
            }
            finally
            {
                _syncLock.Release();
            }
        }

        public async Task<int> InsertOrReplaceInfosAsync(IEnumerable<TutorialViewedInfo> info)
        {
            await _syncLock.WaitAsync();
            try
            {
                var rows = 0;
                foreach (var item in info)
                {
                    var result = await _databaseManager.InsertOrReplaceAsync(new DbTutorialViewedInfo(item));
                    // Counts only the upserts that report success. For example, three items with
                    // one failed upsert return 2.
                    rows += result ? 1 : 0;
                }
                return rows;
            }
            finally
            {
                _syncLock.Release();
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and control returns to them at the
        /// first await.
        /// </summary>
        public async void Clean(CleaningState state)
        {
            // Relies on the enum order, so OpenSessionError and every later state trigger the
            // deletion.
            if (state >= CleaningState.OpenSessionError)
            {
                await _syncLock.WaitAsync();
                try
                {
                    var query = await _databaseManager.Table<DbTutorialViewedInfo>();
                    // Deletes only the rows recorded after login and keeps the pre-login rows.
                    var infos = await query.Where(x => !x.IsPreLogin).ToListAsync();
                    await _databaseManager.DeleteAllAsync(infos);
                }
                finally
                {
                    _syncLock.Release();
                }
            }
        }
    }
}
