// Stands in for the node's other clients and the customer's P2P contacts: the clients of the data
// file's "clients" (found by phone or card for transfers), the contacts list, favourites, the
// sync against the customer's address book, and the incognito setting.
using System.Globalization;
using Jaltario.Contacts;

namespace BankServer.Erib
{
    /// <summary>Another client of the bank, who can be paid by phone or card.</summary>
    public sealed class Client
    {
        public string Id;
        public string Name;
        public string Phone;
        public string Card;
        public bool Incognito;
        /// <summary>Money received from the customer.</summary>
        public decimal Balance;
    }

    public sealed class ContactsState
    {
        public List<Client> Clients;
        public readonly HashSet<string> Favourites = new HashSet<string>();
        /// <summary>The customer's address book as last synchronised: phone to name.</summary>
        public readonly Dictionary<string, string> AddressBook = new Dictionary<string, string>();
        public bool Incognito;
    }

    public static class Clients
    {
        public static List<Client> All(Bank bank)
        {
            var state = bank.State<ContactsState>();
            return state.Clients ??= bank.Section<List<Client>>("clients") ?? new List<Client>();
        }

        /// <summary>The last ten digits of a phone number, however it is written.</summary>
        public static string Phone(string text)
        {
            var digits = new string((text ?? "").Where(char.IsDigit).ToArray());
            return digits.Length >= 10 ? digits.Substring(digits.Length - 10) : digits;
        }

        public static Client ByPhone(Bank bank, string phone)
        {
            var key = Phone(phone);
            return key.Length == 10 ? All(bank).FirstOrDefault(c => Phone(c.Phone) == key) : null;
        }

        public static Client ByCard(Bank bank, string card)
        {
            return All(bank).FirstOrDefault(c => c.Card == card);
        }
    }
}
