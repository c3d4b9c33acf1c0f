/*
 * Store contract for saved crowdgifting entries held as DbCrowdfinding records: list them all,
 * insert one by its id with a bool result or many with an int result, and delete one or many.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace Jaltario.Crowdgifting
{
    public interface ICrowdgiftingDataSource
    {
        Task<List<DbCrowdfinding>> GetDbCrowdfindingList();
        Task<bool> InsertItemAsync(string itemId);
        Task<int> InsertItemsAsync(IEnumerable<DbCrowdfinding> items);
        Task<bool> DeleteItemAsync(DbCrowdfinding item);
        Task DeleteItemsAsync(IEnumerable<DbCrowdfinding> items);
    }
}
