/*
 * Persists DbLocalPush records: read all of them, one by string id, or only their count; insert
 * one or many; update or remove in batches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Push
{
	public interface ILocalPushDataSource
	{
		Task<List<DbLocalPush>> GetAllPushes();

		Task<DbLocalPush> GetPushById(string id);

		Task<int> GetPushesCount();
		
		Task InsertItemAsync(DbLocalPush item);

		Task InsertItemsAsync(IEnumerable<DbLocalPush> pushes);
		
		Task UpdateItemsAsync(IEnumerable<DbLocalPush> pushes);

		Task RemoveItemsAsync(IEnumerable<DbLocalPush> pushes);

		/// <summary>
		/// Reset is the only synchronous member.
		/// </summary>
		void Reset();
	}
}
