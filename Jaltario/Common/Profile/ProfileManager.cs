/*
 * Keeps the signed-in user's profile state in memory and fetches avatar, region and phone data
 * from the server through the request manager. The getters check a private field first and call
 * the server only when that field holds no usable value, so later calls are answered from memory
 * until Clean, at Deep level or above, resets the person, avatar, region-list and phone fields.
 * The avatar uses two fields: a server path, which comes from the profile info or from an upload,
 * and a local path, which the image manager returns for that server path. SetSelectedRegion skips
 * the request when the region is already selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Api;
using Jaltario.Api.Extensions;
using Jaltario.Api.SessionAuthorization;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Contacts;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Common.Profile
{
    public class ProfileManager : IProfileManager, ICleanable
    {
        /// <summary>
        /// Clean compares AvatarImageKey with this constant. They are equal only when the settings
        /// GUID formats as "-1".
        /// </summary>
        private const string AvatarImageKeyDemoUser = "Avatar -1";
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IImageManager _imageManager;
        private readonly IPayService _payService;
        private readonly IUserSettings _userSettings;
        /// <summary>
        /// The count of one lets only one GetAvatarPathAsync run at a time, so two concurrent
        /// callers cannot both fetch and store the avatar.
        /// </summary>
        private readonly SemaphoreSlim _getAvatarSyncLock;

        /// <summary>
        /// A sentinel region with Id "0". It is the first entry of every list that GetRegions
        /// builds, and it is the selection before any other region is chosen.
        /// </summary>
        private readonly Region _allRegions = new Region()
        {
            Id = "0",
            Description = LocalizeStrings.Get("Все регионы")
        };

        private string AvatarImageKey => $"Avatar {_userSettings.GUID}";

        public Region SelectedRegion => _selectedRegion;

        public PersonType Person
        {
            get { return _person; }
            // Only a non-null region or a non-empty avatar path replaces the cached value, so a
            // person without them keeps the previously cached region and avatar path.
            set
            {
                _person = value;
                if (_person?.Region != null)
                {
                    _selectedRegion = _person.Region;
                }

                if (!string.IsNullOrEmpty(_person?.AvatarPath))
                {
                    _serverAvatartPath = _person.AvatarPath;
                }
            }
        }

        public DateTimeOffset AuthTime { get; set; }

        #region Кеширование данных

        private List<Region> _regions;
        private readonly Dictionary<string, List<Region>> _subRegions;

        private string _localAvatartPath;
        private string _serverAvatartPath;
        private Region _piter;
        private Region _moscow;
        private Region _selectedRegion;
        private PersonType _person;
        private string _phoneNumber;

        #endregion

        //работаем с объектом пользователя
        public ProfileManager(IEribRequestManager eribRequestManager, IImageManager imageManager,
            IUserSettings userSettings, IPayService payService)
        {
            _eribRequestManager = eribRequestManager;
            _imageManager = imageManager;
            _payService = payService;
            _userSettings = userSettings;

            _regions = null;
            _selectedRegion = _allRegions;
            _getAvatarSyncLock = new SemaphoreSlim(1, 1);
            _subRegions = new Dictionary<string, List<Region>>();
        }

        public async Task<string> GetAvatarPathAsync()
        {
            await _getAvatarSyncLock.WaitAsync();

            try
            {
                // A null local path means nothing is cached yet. An empty string is a cached "no
                // avatar" and is returned as is.
                if (_localAvatartPath != null)
                {
                    return _localAvatartPath;
                }

                if (_serverAvatartPath == null)
                {
                    _serverAvatartPath = await GetServerAvatarPathAsync();
                }

                // If the server call failed, both paths stay null and the next call asks the
                // server again. If the server reported no avatar, the empty string is cached and
                // later calls return it without a request.
                if (string.IsNullOrEmpty(_serverAvatartPath))
                {
                    _localAvatartPath = _serverAvatartPath;
                    return string.Empty;
                }

                _localAvatartPath = await _imageManager.Get(new AvatarImageUrlsProvider(_serverAvatartPath), _serverAvatartPath);
                return _localAvatartPath;
            }
            finally
            {
                _getAvatarSyncLock.Release();
            }
        }

        /// <summary>
        /// Builds image URLs by putting the big-avatar prefixes from ImageUrlHelper in front of the
        /// server path. An empty path gives empty URLs.
        /// </summary>
        private class AvatarImageUrlsProvider : IImageUrlsProvider
        {
            private readonly string _url;

            public AvatarImageUrlsProvider(string url)
            {
                _url = url;
            }

            public string StaticImageUrl
            {
                get { return string.IsNullOrEmpty(_url) ? string.Empty : $"{ImageUrlHelper.AvatarBigStaticUrlPrefix}{_url}"; }
            }

            public string DynamicImageUrl
            {
                get { return string.IsNullOrEmpty(_url) ? string.Empty : $"{ImageUrlHelper.AvatarBigDynamicUrlPrefix}{_url}"; }
            }
        }

        /// <summary>
        /// Returns null when the status code is non-zero and an empty string when the profile has
        /// no avatar, so the caller can tell "retry later" from "no avatar".
        /// </summary>
        private async Task<string> GetServerAvatarPathAsync()
        {
            var profileInfo = await _eribRequestManager.GetProfileInfo();
            // Ошибки игнорим )))
            return profileInfo.Status.Code != 0 ? null : (profileInfo.Detail?.AvatarPath ?? string.Empty);
        }

        /// <summary>
        /// Stores the bytes under the user-specific key and returns that local path at once. The
        /// server upload is started and not awaited.
        /// </summary>
        public async Task<string> SaveAvatarAsync(byte[] fileBytes, int width, int height)
        {
            if (fileBytes == null)
            {
                return string.Empty;
            }

            // Может вернуть сброшенную кэшированную картинку
            _localAvatartPath = await _imageManager.Set(AvatarImageKey, fileBytes);
            SaveAvatarToServerAsync(fileBytes, width, height); // намеренно не ждем, пусть выполняется в фоне
            return _localAvatartPath;
        }

        /// <summary>
        /// Upload first, then AvatarSave with zero for its first two arguments and the given width
        /// and height. A non-zero status at either step stops the method, so only the local copy
        /// made by SaveAvatarAsync remains.
        /// </summary>
        private async Task SaveAvatarToServerAsync(byte[] fileBytes, int width, int height)
        {
            var uploadResult = await _eribRequestManager.AvatarUpload(fileBytes);
            if (uploadResult.Status.Code != 0)
            {
                return;
            }

            var saveResult = await _eribRequestManager.AvatarSave(0, 0, width, height);
            if (saveResult.Status.Code != 0)
            {
                return;
            }

            // After both steps succeed, the image is stored again under its server path, and the
            // local path is replaced with the one for that key.
            if (!string.IsNullOrEmpty(uploadResult.Path))
            {
                _serverAvatartPath = uploadResult.Path;

                // Может вернуть закэшированную старую картинку
                _localAvatartPath = await _imageManager.Set(_serverAvatartPath, fileBytes);
            }
        }

        /// <summary>
        /// The cached paths change only when the server confirms the delete. Setting both to empty
        /// strings makes GetAvatarPathAsync return "" without asking the server.
        /// </summary>
        public async Task RemoveAvatar()
        {
            var result = await _eribRequestManager.AvatarDelete();
            if (result.Status.Code != 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_serverAvatartPath))
            {
                await _imageManager.Delete(_serverAvatartPath);
            }

            _serverAvatartPath = string.Empty;
            _localAvatartPath = string.Empty;
        }

        public bool HaveUdbo
        {
            // False when there is no person or no creation type. True only for Online.
            get { return Person?.CreationType?.Value == CreationType.Online; }
        }

        // загружаем весь список регионов для автора платежа и регионов продажи
        public async Task<List<Region>> GetRegions()
        {
            // A null or empty server answer is not cached, so the next call asks the server again.
            if (_regions != null)
                return _regions;

            var result = await _eribRequestManager.Regions();
            if ((result?.Regions?.Length ?? 0) == 0)
                return null;

            // Ids "193" and "69" are held back and then inserted at index 1, "193" first. For
            // input ids A, "69", B, "193", the list becomes [all, A, B], then [all, "193", A, B],
            // then [all, "69", "193", A, B].
            _regions = new List<Region>() { _allRegions };
            foreach (var oneRegion in result.Regions)
            {
                switch (oneRegion.Id)
                {
                    case "193":
                        _piter = oneRegion;
                        break;
                    case "69":
                        _moscow = oneRegion;
                        break;
                    default:
                        _regions.Add(oneRegion);
                        break;
                }
            }

            if (_piter != null)
            {
                _regions.Insert(1, _piter);
            }

            if (_moscow != null)
            {
                _regions.Insert(1, _moscow);
            }
            return _regions;
        }

        //регионы продажи услуг
        public async Task<List<Region>> GetSubRegions(string id)
        {
            // Results are cached per id. A non-zero status (null result) and an empty list are not
            // cached, so both are requested again on the next call.
            if (_subRegions.ContainsKey(id))
            {
                return _subRegions[id];
            }

            var result = await _eribRequestManager.Regions(id);
            if (result.Status.Code != 0)
            {
                return null;
            }

            if ((result?.Regions?.Length ?? 0) == 0)
            {
                return new List<Region>();
            }

            var regions = result.Regions.ToList();
            _subRegions.Add(id, regions);
            return regions;
        }

        public async Task<bool> SetSelectedRegion(Region region)
        {
            // If the ids match, the method reports success without sending a request. Otherwise
            // the local selection changes only after the server accepts it.
            if (_selectedRegion?.Id == region.Id)
                return true;

            var result = await _eribRequestManager.RegionSelectRequest(region.Id);
            if (result.Status.Code != 0)
            {
                return false;
            }

            _selectedRegion = region;
            return true;
        }

        public async Task<string> GetPhoneNumber()
        {
            // Only a non-empty number counts as cached, so a start step that has no phone field is
            // retried on the next call.
            if (!string.IsNullOrEmpty(_phoneNumber))
            {
                return _phoneNumber;
            }

            // The phone number is read from the result fields of a payment start step. The first
            // field of type FieldPhone is used.
            var payParams = PrepareItunesPaymentParameters();
            var step = await _payService.Start(payParams);
            if (!step.IsSuccess)
            {
                return string.Empty;
            }

            var phone = step.ResultFields?.FirstOrDefault(p => p is FieldPhone);
            _phoneNumber = phone?.Value ?? string.Empty;
            return _phoneNumber;
        }

        /// <summary>
        /// Builds a Payment-type form with a single custom parameter, RurPayJurParams, whose
        /// service type is CustomServiceType.ItunesFreePayment.
        /// </summary>
        private PayParameters PrepareItunesPaymentParameters()
        {
            var paymentParams = new PayParameters
            {
                PaymentType = PaymentFormType.Payment,
            };
            paymentParams.AddCustomParameter(new RurPayJurParams
            {
                CustomServiceType = CustomServiceType.ItunesFreePayment
            });

            return paymentParams;
        }

        /// <summary>
        /// Called when a sign-in starts again. The profile caches no banners, so there is nothing
        /// to drop here; the profile data itself is dropped by Clean.
        /// </summary>
        public void ClearCachedBanners()
        {
        }

        public void Clean(CleaningState state)
        {
            // Lighter cleaning states leave every cached value in place.
            if (state >= CleaningState.Deep)
            {
                // Временное решение, пока в бэке нету явного поля для определения типа пользователя
                if (Person != null && AvatarImageKey == AvatarImageKeyDemoUser)
                {
                    _imageManager.Delete(AvatarImageKey);
                }

                // Setting null through the property leaves _selectedRegion untouched, because the
                // setter copies only non-null values.
                Person = null;
                _localAvatartPath = null;
                _serverAvatartPath = null;

                _regions = null;

                _piter = null;
                _moscow = null;
                _phoneNumber = null;
            }
        }
    }
}
