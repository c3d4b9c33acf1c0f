/*
 * Settings classes built on this store each value as a JSON string under a key in a storage
 * settings service. The base class gets that service from the fabric each time it is used: in demo
 * mode it always uses the Demo storage type, and otherwise the type the subclass returns. Get
 * deserializes the stored JSON, Set serializes the value, and Clean wipes the subclass's storage.
 */
using Newtonsoft.Json;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Configuration
{
    public abstract class BaseSettings : ICleanable
    {
        protected readonly IDemoService _demoService;
        private readonly IStorageSettingsServiceFabric _storageSettingsServiceFabric;

        protected abstract StorageSettingsType GetStorageSettingsServiceType();

        protected IStorageSettingsService SettingsService
        {
            get
            {
                // The service is resolved on every access, so switching demo mode on or off
                // redirects the very next Get or Set.
                if (_demoService.IsDemo) return _storageSettingsServiceFabric.GetStorageSettingsService(StorageSettingsType.Demo);
                return _storageSettingsServiceFabric.GetStorageSettingsService(GetStorageSettingsServiceType());
            }
        }

        protected BaseSettings(IDemoService demoService, IStorageSettingsServiceFabric storageSettingsServiceFabric)
        {
            _demoService = demoService;
            _storageSettingsServiceFabric = storageSettingsServiceFabric;
        }

        protected virtual T Get<T>(string key, T defaultValue = default(T))
        {
            var json = SettingsService.Get(key);
            // A missing key writes the default back, so later reads find a stored value; e.g.
            // Get<int>("x", 5) on empty storage stores "5" and returns 5.
            if (json == null)
            {
                Set(key, defaultValue);
                return defaultValue;
            }
            return JsonConvert.DeserializeObject<T>(json);
        }


        protected virtual void Set(string key, object input)
        {
            var json = JsonConvert.SerializeObject(input);
            SettingsService.Set(key, json);
        }

        public virtual void Clean(CleaningState state)
        {
            if (state >= CleaningState.CleanPermanentCache)
            {
                // Uses the subclass type directly, without the demo check, so only the subclass's
                // own storage is wiped here and demo storage is not.
                var settingsService = _storageSettingsServiceFabric.GetStorageSettingsService(GetStorageSettingsServiceType());
                settingsService.Clean();
            }
        }
    }
}
