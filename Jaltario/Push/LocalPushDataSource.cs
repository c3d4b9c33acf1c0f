/*
 * Keeps local push records in a SQLite table reached through the injected database manager. Each
 * method awaits the table or manager call and then runs one async count, list, lookup, batch write
 * or delete.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Jaltario.Common.Db;

namespace Jaltario.Push
{
	public class LocalPushDataSource : ILocalPushDataSource
	{
		private readonly IDatabaseManager _databaseManager;

        public LocalPushDataSource(IDatabaseManager databaseManager) 
		{
			_databaseManager = databaseManager;
		}

		public async Task<int> GetPushesCount()
		{
			var table = await _databaseManager.Table<DbLocalPush>();
			var count = await table.CountAsync();

			return count;
		}

		public async Task<List<DbLocalPush>> GetAllPushes()
		{
			var table = await _databaseManager.Table<DbLocalPush>();
			var list  = await table.ToListAsync();

			return list;
		}

		public async Task<DbLocalPush> GetPushById(string id)
		{
			var table = await _databaseManager.Table<DbLocalPush>();

			// Yields null when no row has this MessageId, because FirstOrDefaultAsync returns the
			// default for a reference type.
			var result = await table.Where(push => push.MessageId == id).FirstOrDefaultAsync();
			return result;
		}

		public async Task InsertItemAsync(DbLocalPush item)
		{
            await _databaseManager.InsertAsync(item);
		}

		public async Task InsertItemsAsync(IEnumerable<DbLocalPush> pushes)
		{
			await _databaseManager.InsertAllAsync(pushes);
		}

		public async Task RemoveItemsAsync(IEnumerable<DbLocalPush> pushes)
		{
			await _databaseManager.DeleteAllAsync(pushes);
		}

		public async Task UpdateItemsAsync(IEnumerable<DbLocalPush> pushes)
		{
			await _databaseManager.UpdateAllAsync(pushes);
		}

		/// <summary>
		/// Blocks the caller until every stored push is read and then deleted. Task.Run runs the
		/// async steps off the calling thread before waiting on them.
		/// </summary>
		public void Reset()
		{
			Task.Run(async () =>
			{
				var pushes = await GetAllPushes();
				await _databaseManager.DeleteAllAsync(pushes);
			}).GetAwaiter().GetResult();
		}
	}

	public class DbLocalPush : IDbPush
	{
		/// <summary>
		/// MessageId is the primary key, so each stored push has a distinct id and GetPushById
		/// finds at most one row.
		/// </summary>
		[SQLite.PrimaryKey]
		public string MessageId
		{ get; set; }

		public DateTime SentAt
		{ get; set; }

		public string ShortMessage
		{ get; set; }
	}
}
