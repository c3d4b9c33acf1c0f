// Stands in for the node's other clients and the customer's P2P contacts: the clients of the data
// file's "clients" (found by phone or card for transfers), the contacts list, favourites, the
// sync against the customer's address book, and the incognito setting.
using System.Xml.Linq;
using Jaltario.Common.Models;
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
        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/contacts/list.do", call =>
            {
                var state = call.Bank.State<ContactsState>();
                var phones = call["favorite"] == "true" ? state.Favourites.ToList()
                    : (call["phones"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Phone).ToList();
                return new ContactsResponse
                {
                    AddressBook = phones.Where(p => p.Length == 10).Select(p => Contact(call.Bank, p)).Where(c => c != null).ToArray(),
                };
            });
            Erib.Map(app, bank, "/private/contacts/edit.do", call =>
            {
                var state = call.Bank.State<ContactsState>();
                var phone = Phone(call["id"]);
                if (Contact(call.Bank, phone) == null)
                {
                    return Erib.Failed<EmptyResponse>("Контакт не найден.");
                }
                if (call["favorite"] == "true") state.Favourites.Add(phone);
                else state.Favourites.Remove(phone);
                return Erib.Ok();
            });
            // The customer's address book: which of its phones belong to clients of the bank.
            Erib.Map(app, bank, "/private/contacts/sync.do", call =>
            {
                var state = call.Bank.State<ContactsState>();
                var sent = new List<SbContact>();
                foreach (var contact in XElement.Parse($"<contacts>{call["contacts"]}</contacts>").Descendants("contact"))
                {
                    var phones = contact.Elements("phone").Select(p => p.Value).ToArray();
                    sent.Add(new SbContact { Name = (string)contact.Element("name"), ServerPhones = phones });
                    foreach (var phone in phones) state.AddressBook[Phone(phone)] = (string)contact.Element("name");
                }
                SbContact[] Of(Func<Client, bool> kind) => sent.Select(c => new SbContact
                {
                    Name = c.Name,
                    ServerPhones = c.ServerPhones.Where(p => ByPhone(call.Bank, p) is Client client && kind(client)).ToArray(),
                }).Where(c => c.ServerPhones.Length > 0).ToArray();
                return new ContactsSynchronizeResponse
                {
                    ContactsDrasaren = Of(c => !c.Incognito),
                    ContactsIncognito = Of(c => c.Incognito),
                    ContactsNoDrasaren = sent.Select(c => new SbContact { Name = c.Name, ServerPhones = c.ServerPhones.Where(p => ByPhone(call.Bank, p) == null).ToArray() })
                        .Where(c => c.ServerPhones.Length > 0).ToArray(),
                };
            });
            Erib.Map(app, bank, "/private/profile/incognito.do", call =>
            {
                var state = call.Bank.State<ContactsState>();
                if (call.Operation == "set")
                {
                    state.Incognito = call["incognito"] == "true";
                }
                return new IncognitoResponse { Incognito = state.Incognito ? "true" : "false" };
            });
        }

        /// <summary>A phone as the contacts list shows it: a client of the bank, or one of the address book.</summary>
        private static AddressBookContact Contact(Bank bank, string phone)
        {
            var state = bank.State<ContactsState>();
            var client = ByPhone(bank, phone);
            if (client == null && !state.AddressBook.ContainsKey(phone))
            {
                return null;
            }
            return new AddressBookContact
            {
                Id = phone,
                Phone = "+7" + phone,
                Name = state.AddressBook.GetValueOrDefault(phone) ?? client.Name,
                Alias = client?.Name,
                Incognito = client?.Incognito ?? false,
                Jaltarioclient = client != null,
                Cardnumber = client == null || client.Incognito ? null : "•• " + client.Card.Substring(client.Card.Length - 4),
                Category = state.Favourites.Contains(phone) ? "BOOKMARK" : client != null ? "CLIENT" : "CONTACT",
            };
        }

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
