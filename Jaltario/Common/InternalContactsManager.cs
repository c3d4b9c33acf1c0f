/*
 * Reads every contact from the device contact store and wraps each in InternalContact. Failures
 * are reported to analytics and come back as null.
 */
using Windows.ApplicationModel.Contacts;
using Jaltario.Core;
using Jaltario.Core.Services;
using Jaltario.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jaltario.Common
{
    public class InternalContactsManager : IInternalContactsManager
    {
        private readonly IAnalyticsManager _analyticsManager;

        public InternalContactsManager(IAnalyticsManager analyticsManager)
        {
            _analyticsManager = analyticsManager;
        }

        public async Task<IReadOnlyList<IContact>> GetInternalContacts()
        {
            try
            {
                // A null store (no access) gives null rather than an empty list, so callers can
                // tell "no store" from "no contacts".
                var store = await ContactManager.RequestStoreAsync();
                if (store == null)
                {
                    return null;
                }
                var contacts = await store.FindContactsAsync();
                // A null result from the store is treated as no contacts and gives an empty list.
                return (contacts ?? new List<Contact>()).Select(x => new InternalContact(x)).ToList();
            }
            catch (Exception ex)
            {
                string message = ex?.ToString() ?? string.Empty;
                // Failures whose text mentions a full disk also show the disk-space warning; every
                // failure is sent to analytics and returns null.
                if (message.Contains("space on the disk"))
                {
                    DiskSpaceHelper.ShowWarningMessage();
                }
                _analyticsManager.SendError("GetInternalContacts failed", ex);
                return null;
            }
        }
    }
}
