/*
 * Binds the reply to the address book synchronization request. The response root holds four
 * wrapper elements, and each is read into its own SbContact array. SbContacts maps a single
 * contacts wrapper that uses the same item type.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Contacts
{
    /// <summary>
    /// Запрос 1.11.2. Синхронизация адресной книги
    /// </summary>
    [XmlRoot("response")]
    public class ContactsSynchronizeResponse : EmptyResponse
    {
        /// <summary>
        /// XmlSerializer leaves an array null when its wrapper element is absent and makes it empty
        /// when the wrapper has no contact children.
        /// </summary>
        [XmlArray("sbercontacts")]
        [XmlArrayItem("contact", typeof(SbContact))]
        public SbContact[] ContactsDrasaren { get; set; }

        [XmlArray("nosbercontacts")]
        [XmlArrayItem("contact", typeof(SbContact))]
        public SbContact[] ContactsNoDrasaren { get; set; }

        [XmlArray("incognitocontacts")]
        [XmlArrayItem("contact", typeof(SbContact))]
        public SbContact[] ContactsIncognito { get; set; }

        [XmlArray("unlimitedcontacts")]
        [XmlArrayItem("contact", typeof(SbContact))]
        public SbContact[] ContactsUnlimited { get; set; }
    }
    public class SbContacts
    {
        [XmlArray("contacts")]
        [XmlArrayItem("contact", typeof(SbContact))]
        public SbContact[] Contacts { get; set; }
    }
    public class SbContact
    {
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// XmlElement on an array reads each repeated phone element into one entry, with no wrapper
        /// element around them.
        /// </summary>
        [XmlElement("phone")]
        public string[] ServerPhones { get; set; }
    }
}
