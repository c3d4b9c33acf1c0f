/*
 * Manages crowdgifting requests: it creates outgoing requests, fetches and caches incoming and
 * outgoing lists, and rejects, reads and closes items. Each server call goes through the request
 * manager, and most calls pass the response status to the status message service for display.
 * Incoming items are marked unknown when none of their phones matches a cached contact. Outgoing
 * items are flagged when the local archive store holds their id. Fetching the unread count also
 * sets the enable permission, so CrowdgiftingCheckIsEnabled triggers that fetch first, and Clean
 * drops the caches in tiers.
 */
namespace Jaltario.Crowdgifting
{
    using Jaltario.Common;
    using Jaltario.Common.Interfaces;
    using Jaltario.Common.Managers;
    using Jaltario.Common.Utils;
    using Jaltario.Contacts;
    using Jaltario.Core;
    using Jaltario.Core.Extensions;
    using Jaltario.Core.Interfaces;
    using Jaltario.RequestManagers.Erib;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Keeps per-session caches in fields, so a single instance is expected to serve the session
    /// until Clean resets it.
    /// </summary>
    public class CrowdgiftingManager : ICrowdgiftingManager, ICleanable
    {
        private readonly IEribRequestManager _requestManager;
        private readonly IProductsManager _productManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly ICrowdgiftingDataSource _crowdgiftingDataSource;
        private readonly IContactsManager _contactManager;
        private readonly IImageManager _imageManager;

        /// <summary>
        /// Loaded lazily on the first incoming item processed and reused afterwards; only a Clean
        /// at SwitchUser level or above resets it.
        /// </summary>
        private ObservableCollection<ContactItem> _contacts;
        /// <summary>
        /// Stays null until the first incoming fetch; a full fetch replaces it and
        /// UpdateCrowdgiftingIncomingItemList appends to it.
        /// </summary>
        private List<IncomingCrowdgiftingRequest> _incomingList;
        private List<OutgoingCrowdgiftingRequest> _outgoingList;
        /// <summary>
        /// Set only by the unread-count fetch; it stays false until that fetch returns a non-null
        /// result.
        /// </summary>
        private bool _crowdgiftingEnablePermission;
        /// <summary>
        /// A null or empty value means the count has not been fetched yet; any other value is
        /// returned as cached.
        /// </summary>
        private string _crowdgiftingIncomingUnreadCount;

        /// <summary>
        /// Starts true so the first outgoing-list call goes to the server; a successful creation
        /// sets it again to force a refetch.
        /// </summary>
        public bool WasNewOutgoingRequest { get; set; } = true;

        public CrowdgiftingManager(IEribRequestManager requestManager,
            IStatusMessageService statusMessageService,
            ICrowdgiftingDataSource crowdgiftingDataSource,
            IContactsManager contactManager, IProductsManager productManager, IImageManager imageManager)
        {
            _requestManager = requestManager;
            _statusMessageService = statusMessageService;
            _crowdgiftingDataSource = crowdgiftingDataSource;
            _contactManager = contactManager;
            _productManager = productManager;
            _imageManager = imageManager;
        }

        public async Task<bool> CreateOutgoingCroudgifting(string message, List<ContactItem> contactsList,
            string requiredSum, string reccomendSum)
        {
            // The deadline is fixed at 30 days from today, in day.month.year form.
            var deadline = DateTime.Today.AddDays(30d).ToString("dd.MM.yyyy");

            // Two contacts produce "first,second", with the numbers joined by commas and no
            // spaces.
            var alertPhones = string.Join(",", contactsList.Select(p => p.PhoneNumber.Number));

            // Products are reloaded and awaited first, so the card list read on the next line is
            // current.
            await _productManager.GetProductsAsync(false);

            // The debit account is the id of the first card with a RUB balance, or null when no
            // such card exists.
            var debetAccount = _productManager.GetCards().FirstOrDefault(c => c.Balance.Currency == CurrenciesDictionary.RUB)?.Id;

            // With no RUB card the method returns false and makes no server call.
            if (string.IsNullOrEmpty(debetAccount))
            {
                return false;
            }

            var result = await _requestManager.CreateCrowdgifting(message, debetAccount, alertPhones, deadline, requiredSum, reccomendSum);
            // The status is shown for both success and failure.
            _statusMessageService.SetDataToShow(result.Status);

            // Code 0 means success.
            if (result.Status.Code == 0)
            {
                WasNewOutgoingRequest = true;
                return true;
            }

            return false;
        }

        public string LastAcceptedIncomingRequestId { get; set; }

        /// <summary>
        /// Looks in the cache first, comparing trimmed ids. On a miss it fetches the whole incoming
        /// list and picks the match, which it does not add to the cache. Returns null when no item
        /// matches.
        /// </summary>
        public async Task<IncomingCrowdgiftingRequest> GetIncomingCrowdginfingItemById(string id)
        {
            var idTrimed = id.Trim();
            if (_incomingList != null)
            {
                var item = _incomingList.FirstOrDefault(c => c.Id.Trim().Equals(idTrimed));

                if (item != null)
                {
                    return item;
                }
            }

            var response = await _requestManager.CrowdgiftingIncomingRequestList(null);

            var incomingItem = response.IncomingRequests?.FirstOrDefault(c => c.Id.Trim().Equals(idTrimed));
            // LoadImage and ProcessingIncomingItem both tolerate a missing match.
            incomingItem?.LoadImage(_imageManager);

            await ProcessingIncomingItem(incomingItem);

            return incomingItem;
        }

        /// <summary>
        /// With needUpdate false and an existing cache, the server is not called. Either way the
        /// result holds only items whose IsActive equals isActive, sorted newest first by
        /// DateForSort.
        /// </summary>
        public async Task<List<IncomingCrowdgiftingRequest>> GetCrowdgiftingIncomingItemList(bool needUpdate = true, string fromDate = null, bool isActive = true)
        {
            if (!needUpdate && _incomingList != null)
            {
                return _incomingList.Where(l => l.IsActive == isActive).OrderByDescending(x => x.DateForSort).ToList();
            }

            // When the status is not 0 or the list is null, the cache is replaced with this empty
            // list rather than kept.
            var incomingList = new List<IncomingCrowdgiftingRequest>();
            var response = await _requestManager.CrowdgiftingIncomingRequestList(fromDate);

            if (response.Status.Code == 0 && response.IncomingRequests != null)
            {
                var listForUpdate = response.IncomingRequests;

                if (listForUpdate.Any())
                {
                    foreach (var incomingItem in listForUpdate)
                    {
                        await ProcessingIncomingItem(incomingItem);
                        incomingList.Add(incomingItem);
                    }
                }
            }

            _statusMessageService.SetDataToShow(response.Status);
            _incomingList = incomingList;
            // Images load after the cache is replaced, because LoadIncomingImage walks
            // _incomingList.
            LoadIncomingImage();

            return _incomingList.Where(l => l.IsActive == isActive).OrderByDescending(x => x.DateForSort).ToList();
        }

        private void LoadIncomingImage()
        {
            foreach (var req in _incomingList)
            {
                req.LoadImage(_imageManager);
            }
        }

        /// <summary>
        /// Fetches all incoming items and keeps those not already cached, using
        /// IncomingCrowdgiftingRequest as its own equality comparer. _incomingList must already be
        /// loaded, because Except throws on a null second sequence. Returns null on a failed
        /// status, an empty response or no new items.
        /// </summary>
        public async Task<List<IncomingCrowdgiftingRequest>> UpdateCrowdgiftingIncomingItemList()
        {
            var response = await _requestManager.CrowdgiftingIncomingRequestList(null);

            if (response.Status.Code != 0 || response.IncomingRequests.IsEmpty())
            {
                return null;
            }

            var listForUpdate = response.IncomingRequests.Except(_incomingList, new IncomingCrowdgiftingRequest()).ToList();

            if (listForUpdate.IsEmpty())
            {
                return null;
            }

            // Only unread new items are processed and cached, but the returned list holds every
            // new item. With three new items, one of them read, the cache gains two and the caller
            // gets three.
            foreach (var incomingItem in listForUpdate.Where(newItem => !newItem.IsReaded))
            {
                incomingItem.LoadImage(_imageManager);
                await ProcessingIncomingItem(incomingItem);
                _incomingList.Add(incomingItem);
            }

            return listForUpdate.OrderByDescending(x => x.DateForSort).ToList();
        }

        /// <summary>
        /// Sets IsUnknown to true when no phone of the item exactly equals a contact's number.
        /// </summary>
        private async Task ProcessingIncomingItem(IncomingCrowdgiftingRequest incomingItem)
        {
            if (incomingItem != null)
            {
                _contacts = _contacts ?? await _contactManager.GetContacts(false);

                var inContact = false;
                foreach (var phone in incomingItem.Phones)
                {
                    if (_contacts.Any(x => x.PhoneNumber.Number == phone))
                    {
                        inContact = true;
                    }
                }

                incomingItem.IsUnknown = !inContact;
            }
        }

        /// <summary>
        /// Serves the cache when no new outgoing request is pending and the cache is non-empty.
        /// Otherwise it refetches and marks items whose id appears as a CrowdgiftingId in the local
        /// archive store.
        /// </summary>
        public async Task<List<OutgoingCrowdgiftingRequest>> GetCrowdgiftingOutgoingItemList(string fromDate = null, bool isActive = true)
        {
            if (!WasNewOutgoingRequest && _outgoingList.Any())
            {
                return _outgoingList.Where(l => l.IsActive == isActive).OrderByDescending(x => x.DateForSort).ToList();
            }

            var outgoingList = new List<OutgoingCrowdgiftingRequest>();
            var response = await _requestManager.CrowdgiftingOutgoingRequestList(fromDate);

            // On failure or an empty response, the cache becomes an empty list.
            if (response.Status.Code == 0 && !response.OugoingRequests.IsEmpty())
            {
                _statusMessageService.SetDataToShow(response.Status);

                var outgoingListItem = response.OugoingRequests;

                var archieveItems = await _crowdgiftingDataSource.GetDbCrowdfindingList();

                if (outgoingListItem.Any())
                {
                    if (archieveItems.Any())
                    {
                        foreach (var outgoingItem in outgoingListItem)
                        {
                            if (archieveItems.Any(a => a.CrowdgiftingId.Equals(outgoingItem.Id)))
                            {
                                outgoingItem.IsContainsInArchive = true;
                            }
                        }
                    }

                    outgoingList.AddRange(outgoingListItem);
                }
            }
            _statusMessageService.SetDataToShow(response.Status);
            // The flag is cleared even after a failed fetch; the cache is then empty, so the next
            // call still refetches.
            WasNewOutgoingRequest = false;
            _outgoingList = outgoingList;
            return outgoingList.Where(l => l.IsActive == isActive).OrderByDescending(x => x.DateForSort).ToList();
        }

        /// <summary>
        /// Merges inactive incoming items with inactive outgoing items, newest first. Incoming
        /// items come from the cache when one exists, so fromDate only applies to them when nothing
        /// is cached.
        /// </summary>
        public async Task<List<CrowdgiftingRequest>> GetCrowdgiftingArchiveItemList(string fromDate = null)
        {
            var itemList = new List<CrowdgiftingRequest>();

            var incomingItem = await GetCrowdgiftingIncomingItemList(false, fromDate, false);
            var outgoingItem = await GetCrowdgiftingOutgoingItemList(fromDate, false);

            itemList.AddRange(incomingItem);
            itemList.AddRange(outgoingItem);

            return itemList.OrderByDescending(x => x.DateForSort).ToList();
        }

        /// <summary>
        /// Always asks the server rather than the cache, then applies the archive flag the same way
        /// the list does.
        /// </summary>
        public async Task<OutgoingCrowdgiftingRequest> GetCrowdgiftingOutgoingDetails(string id)
        {
            var result = await _requestManager.CrowdgiftingOutgoingRequestDetails(id);

            _statusMessageService.SetDataToShow(result.Status);

            if (result.OutgoingRequest != null)
            {
                var archives = await _crowdgiftingDataSource.GetDbCrowdfindingList();

                if (archives.Any(a => a.CrowdgiftingId.Equals(result.OutgoingRequest.Id)))
                {
                    result.OutgoingRequest.IsContainsInArchive = true;
                }
            }

            return result.OutgoingRequest;
        }

        public async Task<List<CrowdgiftingCheckPhonesResponse.Info>> CheckListOfPhones(IEnumerable<string> phones)
        {
            var result = await _requestManager.CrowdgiftingCheckPhones(phones.ToList());

            _statusMessageService.SetDataToShow(result.Status);

            // Returns null on any non-zero status code.
            return result.Status.Code != 0 ? null : result.PhonesInfo.ToList();
        }

        public async Task<bool> RejectIncomingItem(string id, string message = null)
        {
            // A null or empty message is replaced with a localized default rejection text.
            if (string.IsNullOrEmpty(message))
            {
                message = LocalizeStrings.Get("Ваш запрос отклонен");
            }

            var result = await _requestManager.CrowdgiftingIncomingRequestReject(id, message);
            _statusMessageService.SetDataToShow(result.Status);

            if (result.Status.Code != 0)
            {
                return false;
            }

            if (_incomingList != null)
            {
                // The id is matched exactly here, without the trimming the lookup by id uses; only
                // the cached copy's State changes.
                var rejectedItem = _incomingList.FirstOrDefault(incomingItem => incomingItem.Id == id);
                if (rejectedItem != null)
                {
                    rejectedItem.State = CrowdgiftingItemStateType.Rejected.ToString();
                }
            }

            return true;
        }

        /// <summary>
        /// After the first successful fetch, the stored string is returned until Clean resets it. A
        /// null result caches "0" and leaves the permission unchanged.
        /// </summary>
        public async Task<string> CrowdgiftingIncomingUnreadCount()
        {
            if (!string.IsNullOrEmpty(_crowdgiftingIncomingUnreadCount))
            {
                return _crowdgiftingIncomingUnreadCount;
            }

            var result = await _requestManager.CrowdgiftingIncomingUnreadCount();

            if (result == null)
            {
                _crowdgiftingIncomingUnreadCount = "0";
                return _crowdgiftingIncomingUnreadCount;
            }

            // Status code 5 disables the feature, and any other code enables it.
            _crowdgiftingEnablePermission = result.Status.Code != 5;

            // A blank count becomes "0", and other counts are trimmed; e.g. " 3 " is stored as
            // "3".
            _crowdgiftingIncomingUnreadCount = string.IsNullOrWhiteSpace(result.Count) ? "0" : result.Count.Trim();

            return _crowdgiftingIncomingUnreadCount;
        }

        public async Task<bool> CrowdgiftingOutgoingRequestClose(string id)
        {
            var statusMessage = await _requestManager.CrowdgiftingOutgoingRequestClose(id);

            _statusMessageService.SetDataToShow(statusMessage.Status);
            if (statusMessage.Status.Code == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The permission is only known after the unread-count fetch, so that fetch runs when the
        /// count is not cached.
        /// </summary>
        public async Task<bool> CrowdgiftingCheckIsEnabled()
        {
            if (string.IsNullOrEmpty(_crowdgiftingIncomingUnreadCount))
            {
                await CrowdgiftingIncomingUnreadCount();
            }

            return _crowdgiftingEnablePermission;
        }

        public async Task<bool> ReadIncomingItem(string id)
        {
            // Only the server is told; the cached item's IsReaded is not changed.
            var result = await _requestManager.CrowdgiftingIncomingRequestRead(id);

            return result.Status.Code == 0;
        }

        /// <summary>
        /// Relies on the CleaningState ordering: SessionEnd and higher clear the lists and the
        /// count, and SwitchUser and higher also drop the contacts.
        /// </summary>
        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.SessionEnd)
            {
                // The lists are cleared rather than nulled. A later incoming call with needUpdate
                // false therefore returns an empty result without a fetch, and the outgoing cache
                // counts as empty, which forces a refetch.
                _incomingList?.Clear();
                _outgoingList?.Clear();
                _crowdgiftingIncomingUnreadCount = null;
            }

            if (state >= CleaningState.SwitchUser)
            {
                _contacts = null;
            }
        }
    }
}
