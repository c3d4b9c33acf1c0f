/*
 * Hands out settings services over the app's local settings. One works on the root LocalSettings
 * values and is built in the constructor. Three more work on named sub-containers for app, user
 * and demo settings. Each sub-container service is created on its first request and cached in its
 * field, so later requests for the same type return the same instance.
 */
using Jaltario.Common;
using Windows.Storage;

namespace Jaltario.Core.Services
{
    public class StorageSettingsServiceFabric : IStorageSettingsServiceFabric
    {
        private const string _demoContainerKey = "DemoSettings";
        private const string _appContainerKey = "AppSettings";
        private const string _userContainerKey = "UserSettings";

        private readonly IStorageSettingsService _all;
        private IStorageSettingsService _demoSettings;
        private IStorageSettingsService _appSettings;
        private IStorageSettingsService _userSettings;

        public StorageSettingsServiceFabric()
        {
            _all = new StorageSettingsService(ApplicationData.Current.LocalSettings);
        }

        public IStorageSettingsService GetStorageSettingsService(StorageSettingsType type)
        {
            switch (type)
            {
                case StorageSettingsType.AppConfiguration:
                    return GetStorageSettingsService(ref _appSettings, _appContainerKey);
                case StorageSettingsType.UserConfiguration:
                    return GetStorageSettingsService(ref _userSettings, _userContainerKey);
                case StorageSettingsType.DemoContainer:
                    return GetStorageSettingsService(ref _demoSettings, _demoContainerKey);
                // Any type other than the three listed gets the root-level service.
                default:
                    return _all;
            }
        }

        /// <summary>
        /// The ref parameter lets one helper fill whichever cache field is passed in. Always opens
        /// the container if it exists and creates it otherwise, so stored values survive between
        /// runs.
        /// </summary>
        private IStorageSettingsService GetStorageSettingsService(ref IStorageSettingsService service, string containerKey)
        {
            if (service != null)
                return service;

            service = new StorageSettingsService(ApplicationData.Current.LocalSettings.CreateContainer(containerKey, ApplicationDataCreateDisposition.Always));
            return service;
        }
    }
}
