/*
 * Stores string settings in the Values of one ApplicationDataContainer and clears them when a
 * cleaning state asks for it.
 */
using Jaltario.Core.Interfaces;
using Windows.Storage;

namespace Jaltario.Core.Services
{
    public class StorageSettingsService : Common.IStorageSettingsService, ICleanable
    {
        private readonly ApplicationDataContainer _storage;

        public StorageSettingsService(ApplicationDataContainer storage)
        {
            _storage = storage;
        }

        public void Clean()
        {
            // Clears this container's values; when the storage or its Values is null it does
            // nothing.
            _storage?.Values?.Clear();
        }

        public void Clean(CleaningState state)
        {
            // Relies on enum order: only SessionClean and states declared after it clear the
            // storage.
            if (state >= CleaningState.SessionClean)
                Clean();
        }

        public string Get(string key)
        {
            // Returns null both for a missing key and for a stored value that is not a string.
            if (!_storage.Values.ContainsKey(key))
                return null;

            return _storage.Values[key] as string;
        }

        public void Set(string key, string input)
        {
            // Adds a new key or overwrites the existing value.
            if (!_storage.Values.ContainsKey(key))
                _storage.Values.Add(key, input);
            else
                _storage.Values[key] = input;
        }
    }
}
