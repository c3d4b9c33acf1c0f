/*
 * Stores settings in secure storage as JSON encrypted with AES, under a key made by hashing the
 * string given to SetEncryptKey. Get and Set hand the current key to CryptoHelper, and it stays
 * null until SetEncryptKey receives a non-null value.
 */
using Newtonsoft.Json;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;

namespace Jaltario.Common.Configuration
{
    public class SecureUserSettings : BaseSettings, ISecureUserSettings
    {
        private string _encryptKey;

        public SecureUserSettings(IDemoService demoService, IStorageSettingsServiceFabric storageSettingsServiceFabric) : base(demoService, storageSettingsServiceFabric)
        {
        }

        protected override StorageSettingsType GetStorageSettingsServiceType()
        {
            return StorageSettingsType.Secure;
        }

        protected override T Get<T>(string key, T defaultValue = default(T))
        {
            var encryptedStoredValue = SettingsService.Get(key);
            // A missing entry, or one that decrypts to null, is overwritten in storage with the
            // default, which is then returned.
            if (encryptedStoredValue == null)
            {
                Set(key, defaultValue);
                return defaultValue;
            }

            var storedValue = CryptoHelper.DecryptAES(encryptedStoredValue, _encryptKey);
            if (storedValue == null)
            {
                Set(key, defaultValue);
                return defaultValue;
            }

            return JsonConvert.DeserializeObject<T>(storedValue);
        }

        protected override void Set(string key, object input)
        {
            var valueAsJson = JsonConvert.SerializeObject(input);
            var encryptedString = CryptoHelper.EncryptAES(valueAsJson, _encryptKey);
            
            // A null encryption result leaves any existing stored value untouched and raises no
            // error.
            if (encryptedString == null)
            {
                return;
            }

            SettingsService.Set(key, encryptedString);
        }

        public void SetEncryptKey(string key)
        {
            // A null key is ignored, so the previous hashed key stays in use.
            if (key != null)
            {
                _encryptKey = CryptoHelper.ComputeSHA256(key);
            }
        }
    }
}
