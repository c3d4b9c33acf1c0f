/*
 * Contract for loading contacts as an observable collection, with a flag for the transfer case,
 * for reading and setting incognito status, and for adding or removing favorites.
 */
using Jaltario.Contacts;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Jaltario.Contacts
{
    public interface IContactsManager
    {
        Task<ObservableCollection<ContactItem>> GetContacts(bool isTransfer);
        Task<bool> SetIncognito(bool status);
        Task<bool> GetIncognito();
        Task AddToFavorite(ContactItem phone);
        Task DeleteFavorite(ContactItem phone);
    }
}
