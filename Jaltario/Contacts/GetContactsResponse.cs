/*
 * Binds the address book reply: an addressbook wrapper of contact entries, each mapped onto the
 * public fields of AddressBookContact. Each contact also offers a phone form computed for
 * comparisons.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;

namespace Jaltario.Contacts
{
    [XmlRoot("response")]
    public class ContactsResponse : EmptyResponse
    {
        [XmlArray("addressbook")]
        [XmlArrayItem("contact", typeof(AddressBookContact))]
        public AddressBookContact[] AddressBook;
    }

    public class AddressBookContact
    {
        [XmlElement("id")]
        public string Id;
        [XmlElement("phone")]
        public string Phone;
        [XmlElement("name")]
        public string Name;

        /// <summary>
        /// XmlSerializer reads these as xs:boolean, which accepts true, false, 1 or 0.
        /// </summary>
        [XmlElement("incognito")]
        public bool Incognito;
        [XmlElement("jaltarioclient")]
        public bool Jaltarioclient;
        [XmlElement("alias")]
        public string Alias;
        [XmlElement("avatar")]
        public string Avatar;
        [XmlElement("cardnumber")]
        public string Cardnumber;
        [XmlElement("category")]
        public string Category;

        /// <summary>
        /// Kept as raw strings; nothing here parses them as numbers.
        /// </summary>
        [XmlElement("trusted")]
        public string Trusted;
        [XmlElement("frequencyp2p")]
        public string Frequencyp2P;
        [XmlElement("frequencypay")]
        public string Frequencypay;

        /// <summary>
        /// Recomputed from Phone on every read through PhoneNumberHelper.ClearPhoneNumber and never
        /// stored. Having no setter, it is skipped by XmlSerializer.
        /// </summary>
        public string PhoneNumberForCompare
        {
            get { return PhoneNumberHelper.ClearPhoneNumber(Phone); }
        }
    }
}
