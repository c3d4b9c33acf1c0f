/*
 * Keeps device-wide app preferences as typed properties, each reading through the base class Get
 * with its own key and a fallback value and writing through Set under the same key. The
 * GetStorageSettingsServiceType override selects local storage for all of these keys. The last app
 * configuration is kept apart from the key-value settings, as a JSON text file handled by the
 * injected files service: Newtonsoft.Json serializes it on write and deserializes it on read.
 */
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Map;
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Jaltario.Common.Configuration
{
    public class AppSettings : BaseSettings, IAppSettings
    {
        private readonly IFilesService _filesService;

        public AppSettings(IDemoService demoService, IStorageSettingsServiceFabric storageSettingsServiceFabric, IFilesService filesService)
            : base(demoService, storageSettingsServiceFabric)
        {
            _filesService = filesService;
        }

        /// <summary>
        /// Picks local storage, where UserSettings picks roaming storage, so moving a property
        /// between the two classes changes which store holds its key.
        /// </summary>
        protected override StorageSettingsType GetStorageSettingsServiceType()
        {
            return StorageSettingsType.LocalStorage;
        }

        /// <summary>
        /// Empty override that does not call base.Clean, unlike UserSettings.Clean.
        /// </summary>
        public override void Clean(Jaltario.Core.Interfaces.CleaningState state)
        {
        }

        private const string FirstLaunchKey = "firstLaunch";
        public bool FirstLaunch
        {
            get { return Get(FirstLaunchKey, true); }
            set { Set(FirstLaunchKey, value); }
        }

        private const string GpsSettingsKey = "gpsIsAllowed";
        public bool GpsSetting
        {
            get { return Get(GpsSettingsKey, true); }
            set { Set(GpsSettingsKey, value); }
        }

        private const string CameraSettingsKey = "cameraIsAllowed";
        public bool CameraSetting
        {
            get { return Get(CameraSettingsKey, true); }
            set { Set(CameraSettingsKey, value); }
        }

        private const string ContactsSettingsKey = "contactsIsAllowed";
        public bool ContactsSetting
        {
            get { return Get(ContactsSettingsKey, true); }
            set { Set(ContactsSettingsKey, value); }
        }

        private const string SelectedTileBackgroudKey = "selectedTileBackgroud";
        public int SelectedTileBackgroud
        {
            get { return Get(SelectedTileBackgroudKey, 0); }
            set { Set(SelectedTileBackgroudKey, value); }
        }

        private const string FraudApplicationKeyKey = "fraudApplicationKey";
        public string FraudApplicationKey
        {
            get { return Get(FraudApplicationKeyKey, String.Empty); }
            set { Set(FraudApplicationKeyKey, value); }
        }

        private const string CurrentStandKey = "currentStandKey";
        public StandType CurrentStand
        {
            get { return Get(CurrentStandKey, StandType.Prom); }
            set { Set(CurrentStandKey, value); }
        }

        private const string LastKnowUserPositionKey = "lastKnowUserPositionKey";
        public InnerGeopoint LastKnowUserPosition
        {
            get
            {
                // A new fallback InnerGeopoint with a fixed coordinate pair is built on every
                // read, even when a stored position exists.
                return Get(LastKnowUserPositionKey,
                    new InnerGeopoint { Latitude = 55.752115, Longitude = 37.617701 });
            }
            set { Set(LastKnowUserPositionKey, value); }
        }

        private const string MapTypeFilterKey = "mapTypeFilter";
        public ObjType MapTypeFilter
        {
            // The fallback is the bitwise OR of atm, ipk and branch, so all three values start
            // combined in the filter.
            get { return Get(MapTypeFilterKey, ObjType.atm | ObjType.ipk | ObjType.branch); }
            set { Set(MapTypeFilterKey, value); }
        }

        private const string ShowRatingTimeKey = "showRatingTime";
        public DateTime ShowRatingTime
        {
            get { return Get(ShowRatingTimeKey, new DateTime(1900, 1, 1)); }
            set { Set(ShowRatingTimeKey, value); }
        }

        private const string BetaFirstLaunchTimeKey = "betaFirstLaunchTime";
        public DateTime? BetaFirstLaunchTime
        {
            // The explicit DateTime? type argument is needed because a bare null fallback gives
            // the compiler no type to infer; null then stands for no recorded time.
            get { return Get<DateTime?>(BetaFirstLaunchTimeKey, null); }
            set { Set(BetaFirstLaunchTimeKey, value); }
        }

        /// <summary>
        /// Passed to the files service as a file name, not used as a settings key.
        /// </summary>
        private const string LastConfigurationKey = "lastConfiguration";

        /// <summary>
        /// Returns null when the file text is null or empty; otherwise Newtonsoft deserializes it,
        /// which throws on malformed JSON.
        /// </summary>
        public async Task<AppConfigSettings> GetLastAppConfiguration()
        {
            var json = await _filesService.ReadTextFileAsync(LastConfigurationKey);
            if (string.IsNullOrEmpty(json))
                return null;
            return JsonConvert.DeserializeObject<AppConfigSettings>(json);
        }

        /// <summary>
        /// Writes under the same name GetLastAppConfiguration reads; a null configuration is
        /// written as the text null, which DeserializeObject reads back as null.
        /// </summary>
        public async Task SetLastAppConfiguration(AppConfigSettings configuration)
        {
            var json = JsonConvert.SerializeObject(configuration);
            await _filesService.SaveFileAsync(json, LastConfigurationKey);
        }
    }
}
