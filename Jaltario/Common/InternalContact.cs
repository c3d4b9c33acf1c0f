/*
 * Adapts a platform Contact to the app's IContact. Name properties are read live from the wrapped
 * contact, while phone numbers are copied once.
 */
using Windows.ApplicationModel.Contacts;
using Jaltario.Core;
using System.Linq;
using System.Collections.Generic;

namespace Jaltario.Common
{
    public class InternalContact : IContact
    {
        private readonly Contact _contact;

        public InternalContact(Contact contact)
        {
            _contact = contact;
            // Phones are snapshotted here into InnerPhone items, so later changes to the contact's
            // phone list do not show up in Phones. Cast gives a List of the interface type.
            Phones = contact.Phones.Select(x => new InnerPhone { Number = x.Number }).Cast<IPhone>().ToList();
        }

        /// <summary>
        /// Exposes the wrapped platform Contact for callers that need it directly.
        /// </summary>
        public object OriginalContact => _contact;

        public string DisplayName => _contact.DisplayName;

        public string FirstName => _contact.FirstName;

        public string HonorificNamePrefix => _contact.HonorificNamePrefix;

        public string HonorificNameSuffix => _contact.HonorificNameSuffix;

        public string LastName => _contact.LastName;

        public string MiddleName => _contact.MiddleName;

        public string YomiDisplayName => _contact.YomiDisplayName;

        public string YomiFamilyName => _contact.YomiFamilyName;

        public string YomiGivenName => _contact.YomiGivenName;

        public List<IPhone> Phones { get; }
    }

    public class InnerPhone : IPhone
    {
        public string Number { get; set; }
    }
}
