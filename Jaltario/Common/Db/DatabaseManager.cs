/*
 * Wraps one SQLite-net async connection to a database file in the app's local folder and offers
 * generic insert, update, delete, lookup and query calls over it. Every public call first awaits
 * GetConnection, which creates all twelve entity tables on first use and again after its flag is
 * cleared, so callers need no setup step. Write calls turn the affected-row count into a bool.
 * Clean drops four tables and clears the flag so the next call recreates them empty.
 */
namespace Jaltario.Common.Db
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    using Jaltario.Common.Image;
    using Jaltario.Contacts;
    using Jaltario.Core.Interfaces;
    using Jaltario.Core.Services;
    using Jaltario.Crowdgifting;
    using Jaltario.GeneralGroups;
    using Jaltario.Messenger;
    using Jaltario.MessengerNew;
    using Jaltario.Payments;
    using Jaltario.Personalization;
    using Jaltario.Push;
    using Jaltario.TemplatePayment;
    using Jaltario.Common.Tutorial;

    using SQLite;

    public class DatabaseManager : IDatabaseManager, ICleanable
    {
        #region Constants

        /// <summary>
        /// Joined to the local folder path in the constructor; a different name opens a different,
        /// empty file.
        /// </summary>
        private const string DBName = "DATABASENAME.db";

        #endregion

        #region Fields

        private readonly SQLiteAsyncConnection _connection;

        /// <summary>
        /// Means the tables were created through this instance, not that the file exists on disk;
        /// Clean resets it.
        /// </summary>
        private bool _dbExist;

        #endregion

        #region Constructors

        public DatabaseManager(IFilesService filesService)
        {
            // Opened without FullMutex, so SQLite-net takes its lock around every call and a drop in
            // Clean never runs while another call still steps a query. The last argument true makes
            // SQLite-net store DateTime values as ticks. Changing it alters how dates already
            // written to this file are read.
            this._connection = new SQLiteAsyncConnection(System.IO.Path.Combine(filesService.GetLocalFolderPath(), DBName), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, true);
            this._dbExist = false;
        }

        #endregion

        /// <summary>
        /// Every public member passes through here, so the constructor does no table work and the
        /// first query pays for it.
        /// </summary>
        private async Task<SQLiteAsyncConnection> GetConnection()
        {
            if (!this._dbExist)
            {
                await this.CreateDatabasesAsync();
            }
            return this._connection;
        }

        private async Task CreateDatabasesAsync()
        {
            // SQLite-net creates whichever of these tables are missing and adds missing columns to
            // existing ones, so rerunning this after Clean rebuilds only the dropped tables. An
            // entity type left out here never gets a table.
            await this._connection.CreateTablesAsync(CreateFlags.None, typeof(DbPush), typeof(DbLocalPush), typeof(DbPhoneNumber), typeof(DbChatEvent), 
                                                     typeof(DbChatEventNew), typeof(DbCrowdfinding), typeof(DbImage), typeof(DbUsageCounter), typeof(DbTutorialViewedInfo), typeof(DbHintedField),
                                                     typeof(DbStatisticsAction), typeof(DbClusterDimensions));
            this._dbExist = true;
            Log.Debug("DatabaseManager\tTables created");
        }

        public async Task<bool> DeleteAllAsync<T>()
        {
            var db = await this.GetConnection();
            // True only when the returned count is above zero, so a count of 0 gives false.
            return await WriteOperations.DeleteAllAsync<T>(db) > 0;
        }

        public async Task<bool> DeleteAsync<T>(Expression<Func<T, bool>> predExpr) where T : new()
        {
            var db = await this.GetConnection();
            return await WriteOperations.DeleteAsync<T>(db, predExpr) > 0;
        }

        public async Task<bool> DeleteAsync(object item)
        {
            var db = await this.GetConnection();
            // SQLite-net deletes by the item's primary key, so an item whose key matches no row
            // gives false.
            return await db.DeleteAsync(item) > 0;
        }

        public async Task<bool> DeleteAllAsync<T>(IEnumerable<T> objects)
        {
            var db = await this.GetConnection();
            return await WriteOperations.DeleteAllAsync<T>(db, objects) > 0;
        }

        public async Task<bool> DropTableAsync<T>() where T : new()
        {
            var db = await this.GetConnection();
            // Unlike the other write calls, this maps a returned 0 to true and any other count to
            // false.
            return await db.DropTableAsync<T>() == 0;
        }

        public async Task<T> FindAsync<T>(object pk) where T : new()
        {
            var db = await this.GetConnection();
            // Returns null when no row has this key, whereas GetAsync throws instead.
            return await db.FindAsync<T>(pk);
        }

        public async Task<T> FindAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            var db = await this.GetConnection();
            return await db.FindAsync(predicate);
        }

        public async Task<T> GetAsync<T>(object pk) where T : new()
        {
            var db = await this.GetConnection();
            return await db.GetAsync<T>(pk);
        }

        public async Task<T> GetAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            var db = await this.GetConnection();
            return await db.GetAsync(predicate);
        }

        public async Task<int> InsertAllAsync(IEnumerable items)
        {
            var db = await this.GetConnection();
            // Passes the row count through unchanged rather than turning it into a bool like the
            // single-item calls.
            return await db.InsertAllAsync(items);
        }

        public async Task<bool> InsertAsync(object item)
        {
            var db = await this.GetConnection();
            // True only for exactly one inserted row, a stricter test than InsertOrReplaceAsync's
            // positive count.
            return await db.InsertAsync(item) == 1;
        }

        public async Task<bool> InsertOrReplaceAsync(object item)
        {
            var db = await this.GetConnection();
            return await db.InsertOrReplaceAsync(item) > 0;
        }

        public async Task<AsyncTableQuery<T>> Table<T>() where T : new()
        {
            // Returns a deferred query; no SQL runs until the caller materialises it, but the
            // tables exist by then.
            return (await this.GetConnection()).Table<T>();
        }

        public async Task<bool> UpdateAllAsync(IEnumerable items)
        {
            var db = await this.GetConnection();
            // True if at least one item matched a row by its key.
            return await db.UpdateAllAsync(items) > 0;
        }

        public async Task<bool> UpdateAsync(object item)
        {
            var db = await this.GetConnection();
            return await db.UpdateAsync(item) > 0;
        }

        /// <summary>
        /// Being async void, Clean returns to its caller at the first await, so the caller cannot
        /// wait for the drops.
        /// </summary>
        public async void Clean(CleaningState state)
        {
            // Relies on the numeric order of CleaningState: only states at or above ClearResponse
            // drop data.
            if (state >= CleaningState.ClearResponse)
            {
                // Each drop goes through GetConnection itself; resetting the flag only after all
                // four keeps these calls from recreating every table in between.
                await this.DropTableAsync<DbPhoneNumber>();
                await this.DropTableAsync<DbHintedField>();
                await this.DropTableAsync<DbStatisticsAction>();
                await this.DropTableAsync<DbClusterDimensions>();
            
                this._dbExist = false; //выставляем в false флаг, чтобы данные заново подтянулись
            }
        }
    }
}
