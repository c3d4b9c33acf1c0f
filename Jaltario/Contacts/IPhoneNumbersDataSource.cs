/*
 * Declares the PhoneSyncType states, numbered from none at 0 through incognito at 4 in declaration
 * order. Also declares a store contract for reading all saved phone numbers and for inserting,
 * updating or removing them in batches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Contacts
{
    public enum PhoneSyncType
    {
        none = 0,
        noPermission,
        client,
        noclient,
        incognito
    }

    public interface IPhoneNumbersDataSource
    {
        Task<List<DbPhoneNumber>> GetAllPhoneNumbers();
        Task InsertItemsAsync(IEnumerable<DbPhoneNumber> phones);
        Task UpdateItemsAsync(IEnumerable<DbPhoneNumber> phones);
        Task RemoveItemsAsync(IEnumerable<DbPhoneNumber> phones);
    }
}
