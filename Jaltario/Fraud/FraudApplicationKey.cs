/*
 * Keeps one application key in settings and returns it on each call. getApplicationKey returns the
 * stored FraudApplicationKey when its length is 24, twice DEVICE_BINDING_DATA_LENGTH. Otherwise it
 * encodes the first 12 bytes of a new Guid, stores that text and returns it, so later calls get
 * the same key.
 */
using System;
using System.Linq;
using Jaltario.Common.Configuration;

namespace Jaltario.Fraud
{
    static class FraudApplicationKey
    {
        public const Int32 DEVICE_BINDING_DATA_LENGTH = 12;

        public static string getApplicationKey(IAppSettings settings)
        {
            var stored = getStoredApplicationKey(settings);

            if (!String.IsNullOrEmpty(stored))
                return stored;

            var key = generateApplicationKey();
            storeApplicationKey(settings, key);

            return key;
        }

        private static string getStoredApplicationKey(IAppSettings settings)
        {
            var value = settings.FraudApplicationKey;
            // A stored value of any other length counts as absent, so the caller generates a new
            // key to replace it.
            return (value.Length != DEVICE_BINDING_DATA_LENGTH * 2) ? null : value;
        }

        private static string generateApplicationKey()
        {
            var guid = Guid.NewGuid();
            var bytes = guid.ToByteArray().Take(DEVICE_BINDING_DATA_LENGTH).ToArray();

            return FraudUtils.ByteArrayToHexViaByteManipulation(bytes);
        }

        private static void storeApplicationKey(IAppSettings settings, string key)
        {
            // The length check matches the one in getStoredApplicationKey, because a key of any
            // other length would be thrown away on the next read.
            if (key.Length != DEVICE_BINDING_DATA_LENGTH * 2)
                throw new Exception("wrong key length");

            settings.FraudApplicationKey = key;
        }
    }
}
