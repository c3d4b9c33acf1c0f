using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using Jaltario.Interfaces;

namespace Jaltario.Common.Db {
    /// <summary>
    /// Reads and writes DbPush rows through IDatabaseManager; every call fetches a fresh table
    /// query, so results reflect the database at call time.
    /// </summary>
    public class PushDataSource : IPushDataSource {
        private readonly IDatabaseManager _databaseManager;

        public PushDataSource(IDatabaseManager databaseManager) {
            _databaseManager = databaseManager;
        }

        public async Task<int> GetPushesCount() {
            AsyncTableQuery<DbPush> query = await _databaseManager.Table<DbPush>();
            return await query.CountAsync();
        }

        public async Task<List<DbPush>> GetAllPushes() {
            AsyncTableQuery<DbPush> query = await _databaseManager.Table<DbPush>();
            List<DbPush> pushes = await query.ToListAsync();
            return pushes;
        }

        public async Task<DbPush> GetPushById(string id) {
            AsyncTableQuery<DbPush> query = await _databaseManager.Table<DbPush>();
            // Returns null when no row has this MessageId; if several match, the first one found
            // is returned.
            DbPush push = await query.Where(t => t.MessageId == id).FirstOrDefaultAsync();
            return push;
        }

        public async Task<List<DbPush>> GetUnreadPushes()
        {
            AsyncTableQuery<DbPush> query = await _databaseManager.Table<DbPush>();
            // Compares with false explicitly so SQLite-net can translate the expression into SQL.
            List<DbPush> pushes = await query.Where(t => t.IsRead == false).ToListAsync();
            return pushes;
        }

        /// <summary>
        /// Insert the new Push records into the database.
        /// </summary>
        /// <param name="pushes">
        /// An <see cref="IEnumerable{T}"/> list containing multiple <see cref="DbPush"/> records.
        /// </param>
        public async Task InsertItemsAsync(IEnumerable<DbPush> pushes) {
            await _databaseManager.InsertAllAsync(pushes);
        }

        /// <summary>
        /// Remove a set of Push records from the database.
        /// </summary>
        /// <param name="pushes">
        /// An <see cref="IEnumerable{T}"/> list containing multiple <see cref="DbPush"/> records to 
        /// remove.
        /// </param>
        public async Task RemoveItemsAsync(IEnumerable<DbPush> pushes) {
            await _databaseManager.DeleteAllAsync(pushes);
        }

        /// <summary>
        /// Update a set of Push records in the database.
        /// </summary>
        /// <param name="pushes">
        /// An <see cref="IEnumerable{T}"/> list containing <see cref="DbPush"/> records to update.
        /// </param>
        public async Task UpdateItemsAsync(IEnumerable<DbPush> pushes) {
            await _databaseManager.UpdateAllAsync(pushes);
        }

        /// <summary>
        /// Mark all push records as read.
        /// </summary>
        public async Task MarkAllRead()
        {
            // Loads only unread rows so the batch update touches no already-read records; with
            // none unread, an empty batch is passed on.
            var unreadPushes = await GetUnreadPushes();
            foreach (var push in unreadPushes) {
                push.IsRead = true;
            }

            // The flags changed above are in memory only until this update writes them back.
            await UpdateItemsAsync(unreadPushes);
        }

        /// <summary>
        /// Remove all records from database.
        /// </summary>
        public void Reset() {
            // Deletes only the rows loaded here; a push inserted between the read and the delete
            // survives.
            Task.Run(async () => {
                var pushes = await GetAllPushes();
                await _databaseManager.DeleteAllAsync(pushes);
            }).GetAwaiter().GetResult();
        }
    }
}
