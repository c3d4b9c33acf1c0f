/*
 * A string-keyed dictionary of loose values with typed readers for string, bool and long. Each
 * reader succeeds only when the key exists and its value is non-null and of exactly that type.
 */
using System.Collections.Generic;

namespace Jaltario.Workflow
{
    public class PrimitiveKeyValue : Dictionary<string, object>
    {
        public bool TryGetString(string key, out string value)
        {
            return TryGet(key, out value);
        }

        public bool TryGetBool(string key, out bool value)
        {
            return TryGet(key, out value);
        }

        public bool TryGetInt64(string key, out long value)
        {
            return TryGet(key, out value);
        }

        /// <summary>
        /// Compares runtime types exactly and tries no conversion. For example, an int 5 stored
        /// under a key makes TryGetInt64 return false and give 0.
        /// </summary>
        private bool TryGet<T>(string key, out T value)
        {
            // Set first, so every failing path leaves value at its default: null, false or 0.
            value = default(T);

            object raw;
            if (!TryGetValue(key, out raw))
            {
                return false;
            }

            // A key that is present but holds null is treated as missing.
            if (raw == null)
            {
                return false;
            }
            if (raw.GetType() != typeof(T))
            {
                return false;
            }
            else
            {
                value = (T)raw;
            }

            return true;
        }
    }
}
