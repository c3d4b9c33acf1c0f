/*
 * Loads the phone's address-book contacts into cached, observable ContactItem lists and enriches
 * them from three sources. Each phone number is normalized, and only numbers in the transfer
 * format go on to the further steps: joining with saved database rows, a server sync that tags
 * each one as client, non-client, incognito or no-permission, avatar download, and two-way merging
 * of favorites with the server's bookmark list. GetContacts is the entry point: the first call
 * after construction or Clean builds both lists under a one-slot semaphore and starts Sync, and
 * later calls return the cached lists. Sync writes results to SyncTypeNoUi off the UI thread, then
 * copies them to SyncType on the UI thread. Clean cancels in-flight work and drops every cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Contacts;
using Windows.Storage;
using Windows.System.Threading;
using ThreadPool = Windows.System.Threading.ThreadPool;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Encodings;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Contacts
{
    public class ContactsManager : IContactsManager, ICleanable
    {
        /// <summary>
        /// Matches every non-digit character, so replacing with an empty string leaves only the
        /// digits of a phone number.
        /// </summary>
        private static readonly Regex NumericRegex = new Regex(@"[^0-9]");

        private readonly IDemoService _demoService;
        private readonly IAppSettings _applicationSettings;
        private readonly IInternalContactsManager _internalContactsManager;
        private readonly IAppConfigurations _configurationManager;
        private readonly IUserSettings _userSettings;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IImageManager _imageManager;
        private readonly IPhoneNumbersDataSource _phoneNumbersDataSource;

        /// <summary>
        /// Every contact phone that yields at least one digit; null means the lists must be rebuilt
        /// on the next GetContacts call.
        /// </summary>
        private ObservableCollection<ContactItem> ContactsList { get; set; }
        /// <summary>
        /// Subset of ContactsList whose numbers passed the transfer normalization. Sync, the
        /// database rows and favorites all work only on this list, and Sync's result array is
        /// indexed in step with it.
        /// </summary>
        private ObservableCollection<ContactItem> ContactsIsTransferList { get; set; }
        /// <summary>
        /// Database rows kept in step with ContactsIsTransferList: rows with no matching contact
        /// are dropped on load, and new contacts are appended when saved.
        /// </summary>
        private List<DbPhoneNumber> _dbPhones;

        /// <summary>
        /// Single-slot gate so only one GetContacts call at a time can build or read the cached
        /// lists.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Its token is captured by each load and sync; Clean cancels it and swaps in a fresh
        /// source, so work started before a logout aborts at its next token check.
        /// </summary>
        private CancellationTokenSource _cancellationSource = new CancellationTokenSource();

        private bool _incognito;
        /// <summary>
        /// True once the server's incognito flag has been read or set successfully, after which
        /// GetIncognito answers from _incognito without a request.
        /// </summary>
        private bool _incognitoIsExist;
        /// <summary>
        /// _isSyncing guards against a second concurrent Sync; _isSynced records whether the last
        /// server sync succeeded, so GetContacts knows whether to start another.
        /// </summary>
        private bool _isSyncing;
        private bool _isSynced;

        /// <summary>
        /// Upper bound on how many favorites MergeFav counts before it stops adopting further
        /// server bookmarks.
        /// </summary>
        public static int MaxFavoritsNumbers => 50;

        public ContactsManager(IDemoService demoService, IAppSettings applicationSettings, IInternalContactsManager internalContatsManager, IEribRequestManager eribRequestManager,
            IPhoneNumbersDataSource phoneNumbersDataSource, IAppConfigurations configurationManager, IUserSettings userSettings, IUserConfigurations userConfigurations, IImageManager imageManager)
        {
            _demoService = demoService;
            _applicationSettings = applicationSettings;
            _internalContactsManager = internalContatsManager;
            _eribRequestManager = eribRequestManager;
            _phoneNumbersDataSource = phoneNumbersDataSource;
            _configurationManager = configurationManager;
            _userSettings = userSettings;
            _userConfigurations = userConfigurations;
            _imageManager = imageManager;
        }

        /// <summary>
        /// Demo mode and a disabled contacts setting short-circuit without taking the lock and
        /// clear the cache. Otherwise the first call loads and syncs everything before returning,
        /// and later calls return the cached list with every IsChecked reset. isTransfer selects
        /// the transfer-only subset instead of the full list. Failures are logged and rethrown.
        /// </summary>
        public async Task<ObservableCollection<ContactItem>> GetContacts(bool isTransfer)
        {
            if (_demoService.IsDemo)
                return DemoMode();

            if (!_applicationSettings.ContactsSetting)
                return EmptyData();

            try
            {
                // Released in the finally block, so a failing load does not leave later callers
                // blocked.
                await _lock.WaitAsync();

                var token = _cancellationSource.Token;

                // Full load: device contacts, then database rows, then favorites merge, then the
                // server sync. Each later step reads ContactsIsTransferList and _dbPhones, so this
                // order matters.
                if (ContactsList == null)
                {
                    var taskSource = new TaskCompletionSource<bool>();

                    // The work item lambda is async, so RunAsync finishes at the first await
                    // inside it. The TaskCompletionSource is what tells us the loading has really
                    // finished. If the body throws, the exception is passed to taskSource so the
                    // await below rethrows it.
                    await ThreadPool.RunAsync(async workItem =>
                       {
                           try
                           {
                           ContactsList = await GetInternalContacts();

                           foreach (var item in ContactsList)
                               item.IsChecked = false;

                           // Filtering here, before the database and favorites steps, means those
                           // steps see only normalized transfer numbers.
                           ContactsIsTransferList = new ObservableCollection<ContactItem>(ContactsList.Where(x => x.PhoneNumber.IsTransfer).ToList());

                           if (token.IsCancellationRequested)
                               throw new RequestCanceledException("Sync contacts cancel").OnUI();

                           // Must be loaded before GetDataFromDb, which iterates and prunes this
                           // list.
                           _dbPhones = await _phoneNumbersDataSource.GetAllPhoneNumbers();

                           await GetDataFromDb(token);

                           await SyncFavorits();

                           // Sync is async void, so this call does not wait for the server sync;
                           // GetContacts returns while sync types and avatars are still being
                           // filled in.
                           Sync(token);

                           taskSource.TrySetResult(true);
                           }
                           catch (Exception e)
                           {
                               taskSource.TrySetException(e);
                           }
                       });

                    await taskSource.Task;
                    return isTransfer ? ContactsIsTransferList : ContactsList;
                }

                // Runs only when no earlier sync succeeded and none is running. _isSynced is
                // cleared by a failed sync, by SetIncognito and by Clean, so each of those cases
                // leads to a retry on the next call here.
                if (!_isSynced && !_isSyncing)
                {
                    await ThreadPool.RunAsync(_ => Sync(token));
                }

                foreach (var item in ContactsList)
                    item.IsChecked = false;

                return isTransfer ? ContactsIsTransferList : ContactsList;
            }
            catch (Exception ex)
            {
                Log.Error("get contacts failed", ex);
                throw;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Asks the internal manager for device contacts and flattens them into ContactItems.
        /// </summary>
        private async Task<ObservableCollection<ContactItem>> GetInternalContacts()
        {
            var contacts = await _internalContactsManager.GetInternalContacts();
            return ConvertToInternal(contacts);
        }

        /// <summary>
        /// Produces one ContactItem per phone entry, so a contact with three numbers yields three
        /// items sharing its name and OriginalContact. Contacts without a phone list and numbers
        /// with no digits are skipped, and an empty display name gets a localized placeholder. Any
        /// exception returns an empty collection rather than a partial one.
        /// </summary>
        private ObservableCollection<ContactItem> ConvertToInternal(IReadOnlyList<IContact> contacts)
        {
            var phoneItems = new ObservableCollection<ContactItem>();

            if (contacts == null)
                return phoneItems;

            try
            {
                var items = contacts
                    .Where(contact => contact.Phones != null)
                    .SelectMany(contact => contact.Phones, (contact, phone) => new { contact, phone })
                    .Select(a => new { a.contact, a.phone, p = FormatPhoneNumber(a.phone.Number) })
                    .Where(a => a.p != null)
                    .Select(a => new ContactItem
                    {
                        PhoneNumber = a.p,
                        OriginalContact = a.contact.OriginalContact,
                        Name = (!string.IsNullOrEmpty(a.contact.DisplayName)) ? a.contact.DisplayName : LocalizeStrings.Get("<Без имени>")
                    });

                foreach (var item in items)
                {
                    phoneItems.Add(item);
                    // Fire-and-forget: LocalUrl is filled in after this returns, once the
                    // thumbnail has been resolved.
                    GetLocalAvatarImage(item);
                }

                return phoneItems;
            }
            catch (Exception ex)
            {
                Log.Debug("ContactsManager.ConvertToInternal", ex);
                return new ObservableCollection<ContactItem>();
            }
        }

        /// <summary>
        /// Returns null for a null or digit-free input; otherwise a PhoneItem whose Number is all
        /// digits. Eleven digits starting with 79, eleven starting with 89 and ten starting with 9
        /// are normalized to the 7-prefixed 11-digit form and marked IsTransfer. Any other number
        /// keeps its bare digits as both Number and NumberFormated, and NumberForCompare stays
        /// unset.
        /// </summary>
        private PhoneItem FormatPhoneNumber(string phoneNumber)
        {
            if (phoneNumber == null) return null;

            // For example "8 (916) 123-45-67" becomes "89161234567" here.
            string number = NumericRegex.Replace(phoneNumber, "");

            if (string.IsNullOrEmpty(number))
                return null;

            var item = new PhoneItem();

            if (number.Length == 11)
            {
                if (number.StartsWith("79"))
                {
                    item.IsTransfer = true;
                }
                else if (number.StartsWith("89"))
                {
                    // "89161234567" becomes "79161234567"; the 10-digit branch below turns
                    // "9161234567" into the same value.
                    number = "7" + number.Remove(0, 1);
                    item.IsTransfer = true;
                }
            }
            else if (number.Length == 10 && number[0] == '9')
            {
                number = "7" + number;
                item.IsTransfer = true;
            }

            item.Number = number;

            // The transfer branches always leave exactly 11 digits, which the fixed insert
            // positions and substrings below rely on.
            if (item.IsTransfer)
            {
                // "79161234567" becomes "7 916 1234567", then "7 916 123-4567", then "7 916
                // 123-45-67", and finally "+7 916 123-45-67".
                item.NumberFormated = "+" + number.Insert(1, " ").Insert(5, " ").Insert(9, "-").Insert(12, "-");
                // Keeps the three digits after the country code plus the last four: "79161234567"
                // gives "9164567". MergeFav and SyncWithServerAvatars match server phones by this
                // key.
                item.NumberForCompare = number.Substring(1, 3) + number.Substring(7, 4);
            }
            else
            {
                item.NumberFormated = number;
            }

            return item;
        }

        /// <summary>
        /// Copies saved sync state, server ids, avatar paths and favorite flags from each database
        /// row onto the transfer contact with the same full number, and marks that contact
        /// IsExistInDb. Rows with no matching contact are removed both from _dbPhones and from the
        /// data source. Cancellation is checked before the scan and again before the delete.
        /// </summary>
        private async Task GetDataFromDb(CancellationToken token)
        {
            if (token.IsCancellationRequested)
                throw new RequestCanceledException("Sync contacts cancel").OnUI();

            var toRemove = new List<DbPhoneNumber>();

            // When several contacts share a number, only the first one receives the row's data.
            foreach (var dbItem in _dbPhones)
            {
                var item = ContactsIsTransferList?.FirstOrDefault(x => dbItem.PhoneNumber == x.PhoneNumber.Number);
                if (item != null)
                {
                    item.SyncType = dbItem.SyncType;
                    item.SyncTypeNoUi = dbItem.SyncType;
                    item.ServerId = dbItem.ServerId;
                    item.ServerUrl = dbItem.ServerUrl;
                    item.LocalUrl = dbItem.LocalUrl;
                    item.IsFavorite = dbItem.IsFav;
                    item.IsFavoriteSync = dbItem.IsFavSync;
                    item.IsExistInDb = true;
                    item.DbItem = dbItem;
                }
                else
                {
                    toRemove.Add(dbItem);
                }
            }

            foreach (var dbItem in toRemove)
            {
                _dbPhones.Remove(dbItem);
            }

            if (token.IsCancellationRequested)
                throw new RequestCanceledException("Sync contacts cancel").OnUI();

            await _phoneNumbersDataSource.RemoveItemsAsync(toRemove);
        }

        /// <summary>
        /// Persists the whole transfer list: contacts already tied to a row are written back only
        /// when their data differs from that row, and new numbers get a fresh row unless one with
        /// that number as Id already exists or is queued. Unlike SetItemToDb, it returns at once
        /// when there are no transfer contacts or the database list is not loaded.
        /// </summary>
        private async void SetDataToDb()
        {
            // Skips everything when there are no transfer contacts or the DB list is not loaded.
            if (ContactsIsTransferList.IsEmpty() || _dbPhones == null)
                return;

            var toInsertDb = new List<DbPhoneNumber>();
            var toUpdateDb = new List<DbPhoneNumber>();

            foreach (var item in ContactsIsTransferList)
            {
                if (item.IsExistInDb)
                {
                    // Compares the stored row with the live item, so unchanged contacts cause no
                    // database write.
                    if (!item.DbItem.Equals(item))
                    {
                        item.DbItem.SetData(item);
                        toUpdateDb.Add(item.DbItem);
                    }
                }
                else if (_dbPhones.All(x => x.Id != item.PhoneNumber.Number) &&
                         toInsertDb.All(x => x.Id != item.PhoneNumber.Number))
                {
                    var dbItem = new DbPhoneNumber(item);
                    toInsertDb.Add(dbItem);
                    item.DbItem = dbItem;
                }
            }

            // Appended before the insert runs, so later duplicate checks in the same session see
            // these rows.
            _dbPhones.AddRange(toInsertDb);
            await _phoneNumbersDataSource.InsertItemsAsync(toInsertDb);
            await _phoneNumbersDataSource.UpdateItemsAsync(toUpdateDb);
        }

        /// <summary>
        /// Same insert-or-update rule as SetDataToDb for a single contact, used when a favorite is
        /// toggled.
        /// </summary>
        private async void SetItemToDb(ContactItem item)
        {
            var toInsertDb = new List<DbPhoneNumber>();
            var toUpdateDb = new List<DbPhoneNumber>();

            if (item.IsExistInDb)
            {
                if (!item.DbItem.Equals(item))
                {
                    item.DbItem.SetData(item);
                    toUpdateDb.Add(item.DbItem);
                }
            }
            else if (_dbPhones.All(x => x.Id != item.PhoneNumber.Number) &&
                     toInsertDb.All(x => x.Id != item.PhoneNumber.Number))
            {
                var dbItem = new DbPhoneNumber(item);
                toInsertDb.Add(dbItem);
                item.DbItem = dbItem;
            }

            _dbPhones.AddRange(toInsertDb);
            await _phoneNumbersDataSource.InsertItemsAsync(toInsertDb);
            await _phoneNumbersDataSource.UpdateItemsAsync(toUpdateDb);
        }



        /// <summary>
        /// Pulls the server's contact list and reconciles favorites only when there is at least one
        /// transfer contact. Any exception is logged and reported as false, so the initial load
        /// continues.
        /// </summary>
        private async Task<bool> SyncFavorits()
        {
            try
            {
                if (ContactsIsTransferList.Count > 0)
                {
                    var serverFav = await _eribRequestManager.GetFavContacts();
                    return await SyncFavoritsIner(serverFav);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Debug("ContactsManager.SyncFavorits", ex);
                return false;
            }
        }

        /// <summary>
        /// Three cases. If the server status is not success, local favorites not yet synced are
        /// pushed one by one. If the server returned contacts, local favorites are merged with the
        /// server entries whose category is BOOKMARK. If it succeeded with no contacts, favorites
        /// that were synced earlier are cleared locally, since the server no longer holds them, and
        /// the rest are pushed.
        /// </summary>
        private async Task<bool> SyncFavoritsIner(ContactsResponse obj)
        {
            try
            {
                var localFav = ContactsIsTransferList.Where(x => x.IsFavorite).ToList();

                if (obj.Status.Code != ResultCode.Success)
                {
                    foreach (var item in localFav.Where(item => !item.IsFavoriteSync))
                    {
                        await AddToFavorits(item);
                    }

                    return true;
                }

                //мержим избранное локальное с сервера
                if (obj.AddressBook?.Length > 0)
                {
                    // Only bookmark entries take part in the merge; other address-book categories
                    // are ignored.
                    var fav = obj.AddressBook.Where(x => !string.IsNullOrEmpty(x.Category) && x.Category.Equals("BOOKMARK")).ToList();
                    await MergeFav(localFav, fav);
                    return true;
                }

                foreach (var item in localFav)
                {
                    if (item.IsFavoriteSync)
                    {
                        item.IsFavorite = false;
                        item.IsFavoriteSync = false;
                        continue;
                    }
                    await AddToFavorits(item);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Debug("ContactsManager.SyncFavoritsIner", ex);
                return false;
            }
        }

        /// <summary>
        /// Consumes matched entries from fav as it goes, so whatever is left afterwards is a server
        /// bookmark with no local counterpart. A synced local favorite that has a ServerId is kept
        /// if its id is in fav or if a per-number lookup finds it bookmarked, and otherwise it
        /// loses its favorite flags. Any other local favorite is pushed with AddToFavorits.
        /// Leftover server bookmarks are then adopted onto local contacts until the count reaches
        /// MaxFavoritsNumbers. The method always returns true.
        /// </summary>
        private async Task<bool> MergeFav(List<ContactItem> localFav, List<AddressBookContact> fav)
        {
            var serverFavsNumber = 0;

            foreach (var item in localFav)
            {
                // Favorites not yet confirmed by the server, or lacking an id, skip the lookup and
                // fall through to AddToFavorits below.
                if (item.IsFavoriteSync && !string.IsNullOrEmpty(item.ServerId))
                {
                    //если айдишник фаворита найден в серверном списке - условие выполнится
                    var serverFav = fav.FirstOrDefault(x => x.Id.Equals(item.ServerId));
                    if (serverFav != null)
                    {
                        fav.Remove(serverFav);
                        serverFavsNumber++;
                        continue;
                    }
                    var exisInServer = false;

                    //если не найден - выполняем запрос на сервер
                    var response = await _eribRequestManager.GetContacts(item.PhoneNumber.Number);
                    if (response.Status.Code == ResultCode.Success &&
                        response.AddressBook != null &&
                        response.AddressBook.Length > 0 &&
                        response.AddressBook[0].Category != null &&
                        response.AddressBook[0].Category.Equals("BOOKMARK"))
                    {
                        exisInServer = true;
                        item.ServerId = response.AddressBook[0].Id;
                        //убираем его из списка серверных фаворитов
                        var favInServerList = fav.FirstOrDefault(x => x.Id.Equals(item.ServerId));
                        if (favInServerList != null)
                            fav.Remove(favInServerList);

                        serverFavsNumber++;
                    }

                    if (exisInServer)
                    {
                        continue;
                    }
                    //если не найден убираем признак и из локального списка
                    item.IsFavorite = false;
                    item.IsFavoriteSync = false;

                    continue;
                }
                //добавляем если что то не найдено
                await AddToFavorits(item);
                serverFavsNumber++;
            }

            // serverFavsNumber counts kept, confirmed and pushed local favorites, so with 45
            // already counted at most 5 server bookmarks are adopted. Each pass removes fav[0],
            // which ends the loop once fav is empty.
            while (serverFavsNumber < MaxFavoritsNumbers && fav.Count > 0)
            {
                var serverFav = fav[0];
                if (!string.IsNullOrEmpty(serverFav.Phone))
                {
                    // Server phones without the country code are reduced to the same key as
                    // NumberForCompare: "9161234567" gives "916" plus "4567", i.e. "9164567".
                    var phoneClean = serverFav.PhoneNumberForCompare;
                    if (phoneClean.Length == 10) phoneClean = $"{phoneClean.Substring(0, 3)}{phoneClean.Substring(6, 4)}";

                    var clientFavs = ContactsIsTransferList.Where(x => x.PhoneNumber.NumberForCompare == phoneClean).ToList();

                    // Adopted only when exactly one local transfer contact has this key; with zero
                    // or several matches the bookmark is dropped without marking anything.
                    if (clientFavs.Count == 1)
                    {
                        clientFavs[0].IsFavorite = true;
                        clientFavs[0].IsFavoriteSync = true;
                        clientFavs[0].ServerId = serverFav.Id;
                        serverFavsNumber++;
                    }
                }
                fav.Remove(serverFav);
            }
            return true;
        }

        /// <summary>
        /// Looks the number up on the server and stores the first result's id. If that contact is
        /// already a bookmark, it only sets IsFavoriteSync; otherwise it asks the server to mark
        /// it, and IsFavoriteSync is set only on success. A failed or empty lookup leaves the item
        /// unsynced so a later sync can try again. The result is true on every path.
        /// </summary>
        public async Task<bool> AddToFavorits(ContactItem phone)
        {
            var response = await _eribRequestManager.GetContacts(phone.PhoneNumber.Number);

            if (response.Status.Code != ResultCode.Success)
                return true;

            if (response.AddressBook == null || response.AddressBook.Length == 0)
                return true;

            phone.ServerId = response.AddressBook[0].Id;
            if (response.AddressBook[0].Category != null && response.AddressBook[0].Category.Equals("BOOKMARK"))
                phone.IsFavoriteSync = true;

            if (phone.IsFavoriteSync)
                return true;

            var editResult = await _eribRequestManager.EditContact(phone.ServerId, true);
            if (editResult.Status.Code == ResultCode.Success)
                phone.IsFavoriteSync = true;

            return true;
        }

        /// <summary>
        /// Marks the contact as a local favorite and saves it before any network call, so the
        /// choice survives a failed request with IsFavoriteSync false. It resolves the server id if
        /// missing, skips the edit when the server already has it bookmarked, and saves again with
        /// the final sync flag. If the server has no contact for the number, it returns after the
        /// first save.
        /// </summary>
        public async Task AddToFavorite(ContactItem phone)
        {
            phone.IsFavorite = true;
            phone.IsFavoriteSync = false;

            SetItemToDb(phone);

            // Only the first address-book entry returned for the number is used.
            if (string.IsNullOrEmpty(phone.ServerId))
            {
                var result = await FindContactOnServer(phone);

                if (result == null)
                    return;

                phone.ServerId = result.Id;

                if (result.Category?.Equals("BOOKMARK") == true)
                {
                    phone.IsFavoriteSync = true;
                }
            }

            if (!phone.IsFavoriteSync)
            {
                var result = await _eribRequestManager.EditContact(phone.ServerId, true);

                phone.IsFavoriteSync = result.Status.Code == ResultCode.Success;
            }

            // Second save records the ServerId and IsFavoriteSync obtained above.
            SetItemToDb(phone);
        }

        /// <summary>
        /// Mirror of AddToFavorite for removal. Here IsFavoriteSync true means the server already
        /// agrees that the contact is not a bookmark, so when the looked-up server contact is not a
        /// bookmark, no edit request is sent.
        /// </summary>
        public async Task DeleteFavorite(ContactItem phone)
        {
            phone.IsFavorite = false;
            phone.IsFavoriteSync = false;

            SetItemToDb(phone);

            if (string.IsNullOrEmpty(phone.ServerId))
            {
                var result = await FindContactOnServer(phone);

                if (result == null)
                    return;

                phone.ServerId = result.Id;

                // A null Category also counts as not bookmarked.
                if (result.Category?.Equals("BOOKMARK") != true)
                {
                    phone.IsFavoriteSync = true;
                }
            }

            if (!phone.IsFavoriteSync)
            {
                var result = await _eribRequestManager.EditContact(phone.ServerId, false);

                phone.IsFavoriteSync = result.Status.Code == ResultCode.Success;
            }

            SetItemToDb(phone);
        }


        /// <summary>
        /// Returns the first address-book entry for the contact's number, or null when the response
        /// or its list is missing.
        /// </summary>
        private async Task<AddressBookContact> FindContactOnServer(ContactItem phone)
        {
            var response = await _eribRequestManager.GetContacts(phone.PhoneNumber.Number);

            return response?.AddressBook?.FirstOrDefault();
        }


        /// <summary>
        /// Classifies every transfer contact for the UI. A missing permission marks all of them
        /// noPermission, and incognito mode marks all of them incognito. Otherwise the names and
        /// numbers are sent as XML and each number is tagged from the server's lists. After
        /// tagging, avatars are refreshed and the database is updated; the no-permission path skips
        /// both. On any exception both flags are cleared so GetContacts can start it again.
        /// </summary>
        private async void Sync(CancellationToken token)
        {
            try
            {
                // Guards against overlapping runs, since GetContacts can start Sync again while an
                // earlier run is still awaiting.
                if (_isSyncing)
                    return;

                _isSyncing = true;

                // temp[i] belongs to ContactsIsTransferList[i]; entries the server does not
                // mention keep the enum's default value.
                var temp = new PhoneSyncType[ContactsIsTransferList.Count];

                await _userConfigurations.LoadPermissions();

                if (token.IsCancellationRequested)
                    throw new RequestCanceledException("Sync contacts cancel").OnUI();

                // Permissions are reloaded on every sync, so a permission change takes effect on
                // the next run.
                if (!(bool)_userConfigurations.SyncContactPermission)
                {
                    for (int i = 0; i < ContactsIsTransferList.Count; i++)
                        temp[i] = PhoneSyncType.noPermission;

                    UpdateContactListNoUI(temp);
                    UpdateContactListUI();

                    _isSyncing = false;
                    _isSynced = true;
                    return;
                }

                var incognito = await GetIncognito();

                if (token.IsCancellationRequested)
                    throw new RequestCanceledException("Sync contacts cancel").OnUI();

                if (incognito)
                {
                    for (int i = 0; i < ContactsIsTransferList.Count; i++)
                        temp[i] = PhoneSyncType.incognito;

                    UpdateContactListNoUI(temp);
                    UpdateContactListUI();

                    await SyncWithServerAvatars(token);

                    if (token.IsCancellationRequested)
                        throw new RequestCanceledException("Sync contacts cancel").OnUI();

                    SetDataToDb();

                    _isSyncing = false;
                    _isSynced = true;
                    return;
                }

                // Names go through PrepareString so they fit the 60-character, CP1251-safe form
                // used in the request.
                var list = ContactsIsTransferList.Select(item => new SbContact { Name = PrepareString(item.Name), ServerPhones = new[] { item.PhoneNumber.Number } }).ToList();

                if (list.Count > 0)
                {
                    var request = GenerateRequestString(list);

                    var response = await _eribRequestManager.SynchronizeContacts(request);

                    if (token.IsCancellationRequested)
                        throw new RequestCanceledException("Sync contacts cancel").OnUI();

                    // Applied in order, so a number found in several server lists ends up with the
                    // type from the last list that contains it. Incognito server contacts are
                    // shown as noclient.
                    if (response.Status.Code == ResultCode.Success)
                    {
                        if (response.ContactsDrasaren != null)
                        {
                            var masClient = response.ContactsDrasaren.SelectMany(x => x.ServerPhones);
                            SetPhoneType(masClient, PhoneSyncType.client, temp);
                        }

                        if (response.ContactsNoDrasaren != null)
                        {
                            var masNoClient = response.ContactsNoDrasaren.SelectMany(x => x.ServerPhones);
                            SetPhoneType(masNoClient, PhoneSyncType.noclient, temp);
                        }

                        if (response.ContactsIncognito != null)
                        {
                            var masNoClient = response.ContactsIncognito.SelectMany(x => x.ServerPhones);
                            SetPhoneType(masNoClient, PhoneSyncType.noclient, temp);
                        }
                        _isSynced = true;
                    }
                    else
                    {
                        // A failed response leaves _isSynced false, so the next GetContacts call
                        // starts another sync.
                        _isSynced = false;
                    }

                    // The background copy goes first because SyncWithServerAvatars filters on
                    // SyncTypeNoUi; the UI-thread copy only drives the display.
                    UpdateContactListNoUI(temp);
                    UpdateContactListUI();

                    await SyncWithServerAvatars(token);

                    if (token.IsCancellationRequested)
                        throw new RequestCanceledException("Sync contacts cancel").OnUI();

                    SetDataToDb();
                }

                _isSyncing = false;
                temp = null;
            }
            catch (Exception ex)
            {
                Log.Debug("ContactsManager.Sync", ex);
                _isSynced = false;
                _isSyncing = false;
                throw new RequestCanceledException("Sync contacts fail").OnUI();
            }
        }

        /// <summary>
        /// Writes type into temp at every index whose contact number appears in masPhone. masPhone
        /// is searched in full for each contact.
        /// </summary>
        private void SetPhoneType(IEnumerable<string> masPhone, PhoneSyncType type, PhoneSyncType[] temp)
        {
            var contacts = ContactsIsTransferList;
            if (contacts == null) return;

            for (var i = 0; i < contacts.Count; i++)
            {
                if (!masPhone.Any(x => x == contacts[i].PhoneNumber.Number))
                    continue;

                temp[i] = type;
            }
        }

        /// <summary>
        /// Stores the computed types on the contacts from a background thread; SyncType itself is
        /// changed only on the UI thread.
        /// </summary>
        private void UpdateContactListNoUI(PhoneSyncType[] temp)
        {
            try
            {
                var contacts = ContactsIsTransferList;

                if (contacts == null || temp == null)
                    return;

                for (var i = 0; i < contacts.Count; i++)
                {
                    if (contacts[i] == null)
                        continue;

                    contacts[i].SyncTypeNoUi = temp[i];
                }
            }
            catch { }
        }

        /// <summary>
        /// Queues the copy from SyncTypeNoUi to the bound SyncType on the UI thread and returns
        /// without waiting for it.
        /// </summary>
        private void UpdateContactListUI()
        {
            Execute.BeginOnUIThread(() =>
            {
                try
                {
                    var contacts = ContactsIsTransferList;

                    if (contacts == null)
                        return;

                    foreach (var item in contacts)
                    {
                        if (item == null)
                            continue;

                        item.SyncType = item.SyncTypeNoUi;
                    }
                }
                catch { }
            });
        }


        /// <summary>
        /// Fetches server data only for client contacts, sending numbers in comma-separated
        /// batches. Each batch holds one contact per NumberForCompare key, and the extras become
        /// the next batch. With contacts A, B and C sharing a key, the batches are A, then B, then
        /// C. For each contact the server record's id and avatar URL are stored, and the cached
        /// LocalUrl is reset when the server has no record or a different avatar. Downloads run
        /// concurrently and are awaited together at the end.
        /// </summary>
        private async Task<bool> SyncWithServerAvatars(CancellationToken token)
        {
            var contacts = ContactsIsTransferList?.Where(x => x.SyncTypeNoUi == PhoneSyncType.client).ToList();

            if (contacts == null)
                return false;

            var tasks = new List<Task>();

            while (true)
            {
                var duplicates = contacts.GroupBy(s => s.PhoneNumber.NumberForCompare).Where(grp => grp.Count() > 1);
                var toDel = duplicates.SelectMany(grp => grp.Skip(1)).ToList();

                foreach (var item in toDel)
                    contacts.Remove(item);

                // For two contacts this builds "79161234567,79261234567," and the trailing comma
                // is stripped below; an empty string means nothing is left to request.
                var numbers = contacts.Aggregate("", (current, item) => $"{current}{item.PhoneNumber.Number},");

                if (string.IsNullOrEmpty(numbers))
                    break;

                numbers = numbers.Remove(numbers.Length - 1);

                var res = await _eribRequestManager.GetContacts(numbers);

                if (token.IsCancellationRequested)
                    throw new RequestCanceledException("Sync contacts cancel").OnUI();

                if (res.Status.Code == ResultCode.Success)
                {
                    foreach (var item in contacts)
                    {
                        var contact = res.AddressBook?.FirstOrDefault(x => x.PhoneNumberForCompare == item.PhoneNumber.NumberForCompare);

                        if (contact == null)
                        {
                            item.ServerUrl = null;

                            //если на сервере не найден то сбрасываем локальный путь
                            if (!string.IsNullOrEmpty(item.LocalUrl))
                            {
                                item.LocalUrl = null;
                            }
                            continue;
                        }

                        item.ServerId = contact.Id;
                        //если не было серверной аватарки - ставим ее, если есть качаем
                        if (string.IsNullOrEmpty(item.ServerUrl))
                        {
                            item.ServerUrl = contact.Avatar;
                        }
                        else if (!item.ServerUrl.Equals(contact.Avatar))
                        {
                            item.ServerUrl = contact.Avatar;
                            item.LocalUrl = null;
                        }

                        if (!string.IsNullOrEmpty(item.ServerUrl) && string.IsNullOrEmpty(item.LocalUrl))
                        {
                            tasks.Add(GetServerAvatarImage(item));
                        }
                    }
                }
                // The extras removed above are the next batch; the loop stops once none remain.
                contacts = toDel;
                if (contacts.Count <= 0)
                    break;
            }

            if (tasks.Count > 0)
                await Task.WhenAll(tasks);

            return true;
        }

        /// <summary>
        /// async void, started from ConvertToInternal without awaiting. A thumbnail that is a
        /// StorageFile is used in place through its path. Other thumbnails are hashed with MD5 to
        /// form a file name, so identical images share one stored file, which is written only when
        /// the image manager does not already hold it.
        /// </summary>
        private async void GetLocalAvatarImage(ContactItem phone)
        {
            if (phone.OriginalContact is Contact contact && contact.Thumbnail != null)
            {
                if (contact.Thumbnail is StorageFile file)
                {
                    phone.LocalUrl = file.Path;
                }
                else
                {
                    var bytes = await contact.Thumbnail.ToBytesAsync();

                    var fileName = CryptoHelper.ComputeMD5(bytes);

                    phone.LocalUrl = await _imageManager.Get((string)null, fileName) ?? await _imageManager.Set(fileName, bytes);
                }
            }
        }

        /// <summary>
        /// Lets the image manager resolve or download the avatar for this contact and stores the
        /// returned local path.
        /// </summary>
        private async Task GetServerAvatarImage(ContactItem phone)
        {
            phone.LocalUrl = await _imageManager.Get(phone, null);
        }


        /// <summary>
        /// In demo mode it reads the stored user setting. Otherwise the value is fetched from the
        /// server once and cached until Clean. An empty server value counts as incognito, as does
        /// the lowercase text of true. A failed request leaves the previous cached value, initially
        /// false, and does not mark it as known.
        /// </summary>
        public async Task<bool> GetIncognito()
        {
            if (_demoService.IsDemo)
            {
                _incognito = _userSettings.IsIncognito;
                return _incognito;
            }

            if (_incognitoIsExist)
                return _incognito;

            var response = await _eribRequestManager.GetIncognito();

            if (response.Status.Code == ResultCode.Success)
            {
                _incognitoIsExist = true;
                // The result is also written to user settings, so the demo branch and other
                // readers see the last known value.
                _incognito = string.IsNullOrEmpty(response.Incognito) || response.Incognito == true.ToLowerString();
                _userSettings.IsIncognito = _incognito;
            }

            return _incognito;
        }

        /// <summary>
        /// In demo mode only local state changes. Otherwise the local flag changes only when the
        /// server accepts the change, and the result reports that outcome.
        /// </summary>
        public async Task<bool> SetIncognito(bool status)
        {
            if (_demoService.IsDemo)
            {
                _userSettings.IsIncognito = status;
                _incognito = status;
                return true;
            }

            var response = await _eribRequestManager.SetIncognito(status);

            if (response.Status.Code == ResultCode.Success)
            {
                _incognitoIsExist = true;
                _incognito = status;
                _userSettings.IsIncognito = _incognito;
            }

            // Cleared whether or not the request succeeded, so the next GetContacts call resyncs
            // and picks up incognito tagging.
            _isSynced = false;

            return response.Status.Code == ResultCode.Success;
        }


        /// <summary>
        /// Replaces characters the CP1251 helper flags as unavailable, then keeps at most the first
        /// 60 characters; a 75-character name is cut to 60.
        /// </summary>
        public static string PrepareString(string s)
        {
            return  CP1251Encoding.ReplaceUnavailableSymbols(s).Substring(0, s.Length > 60 ? 60 : s.Length);
        }

        /// <summary>
        /// Serializes the contact list and strips the SbContacts wrapper and the UTF-16 XML
        /// declaration, so the request carries only the inner contact elements. If serialization
        /// throws, an empty &lt;contacts/&gt; element is sent instead.
        /// </summary>
        private static string GenerateRequestString(List<SbContact> list)
        {
            var contacts = new SbContacts { Contacts = list.ToArray() };

            string result;
            try
            {
                result = XmlUtility.Obj2XmlStr(contacts).Replace("<SbContacts>", "").Replace("</SbContacts>", "").Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
            }
            catch (Exception ex)
            {
                Log.Debug("ContactsManager.GenerateRequestString", ex);
                result = "<contacts/>";
            }
            return result;
        }


        /// <summary>
        /// Clears the cache so that re-enabling the contacts setting forces a full reload.
        /// </summary>
        private ObservableCollection<ContactItem> EmptyData()
        {
            ContactsList = null;
            return new ObservableCollection<ContactItem>();
        }

        /// <summary>
        /// Clears the cache for the same reason; when contacts are disabled it returns an empty
        /// list even in demo mode.
        /// </summary>
        private ObservableCollection<ContactItem> DemoMode()
        {
            ContactsList = null;
            if (!_applicationSettings.ContactsSetting)
                return new ObservableCollection<ContactItem>();

            return GetDemoData();
        }

        /// <summary>
        /// A fresh set of four fixed entries on each call, with sync types already set, so demo
        /// mode needs no server or database.
        /// </summary>
        private static ObservableCollection<ContactItem> GetDemoData()
        {
            var items = new ObservableCollection<ContactItem>
            {
                new ContactItem {Name = "Остап Бендер", SyncType = PhoneSyncType.client, PhoneNumber = new PhoneItem{Number = "79873333333", NumberFormated = "79873333333", IsTransfer = true}},
                new ContactItem {Name = "Юрий Гагарин", SyncType = PhoneSyncType.client, PhoneNumber = new PhoneItem{Number = "79872112121", NumberFormated = "79872112121", IsTransfer = true}},
                new ContactItem {Name = "Иван Иванов", SyncType = PhoneSyncType.client, PhoneNumber = new PhoneItem{Number = "79811234556", NumberFormated = "79811234556", IsTransfer = true}},
                new ContactItem {Name = "Михаил Лермонтов", SyncType = PhoneSyncType.noclient, PhoneNumber = new PhoneItem{Number = "79021111111", NumberFormated = "79021111111", IsTransfer = true}}
            };

            return items;
        }

        /// <summary>
        /// Acts only at Logout or a later state. It cancels running loads and syncs, installs a
        /// fresh token source for the next session, and forgets the contacts, database rows and
        /// cached incognito flag so the next GetContacts starts from scratch.
        /// </summary>
        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.Logout)
            {
                _cancellationSource.Cancel();
                // Replaced after cancelling, because a cancelled source cannot be reset and new
                // work needs a token that is not cancelled.
                _cancellationSource = new CancellationTokenSource();
                _isSynced = false;
                ContactsList = null;
                ContactsIsTransferList = null;
                _dbPhones = null;
                _incognito = false;
                _incognitoIsExist = false;
            }
        }
    }
}
