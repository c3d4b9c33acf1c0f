using Jaltario.Interfaces;

namespace Jaltario.Common.Utils
{
    /// <summary>
    /// Localized texts. The key is the Russian text itself; with no resource manager, or no entry
    /// for the key, the key is shown as it is.
    /// </summary>
    public static class LocalizeStrings
    {
        private static IResourceManager _resourceManager;

        public static void Configure(IResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        public static string Get(string key)
        {
            if (string.IsNullOrEmpty(key) || _resourceManager == null)
            {
                return key;
            }

            string text;
            try
            {
                text = _resourceManager.GetString(key);
            }
            catch (System.Exception)
            {
                // A resource key may hold characters the loader does not accept.
                text = null;
            }

            return string.IsNullOrEmpty(text) ? key : text;
        }

        /// <summary>
        /// The word form that goes with a number (Russian rules): the entries are "key_one" (1, 21,
        /// 31...), "key_few" (2-4, 22-24...) and "key_many" (0, 5-20, 25-30...). Without an entry
        /// the key is used.
        /// </summary>
        public static string Get(int count, string key)
        {
            var formKey = key + "_" + PluralForm(count);
            var text = Get(formKey);
            return text == formKey ? Get(key) : text;
        }

        /// <summary>
        /// The text in a grammatical case (entry "key_genetive"; the key itself without one) or in
        /// capitals.
        /// </summary>
        public static string Get(string key, CaseType caseType)
        {
            if (caseType == CaseType.AllCapital)
            {
                return Get(key)?.ToUpper();
            }

            var caseKey = key + "_" + caseType;
            var text = Get(caseKey);
            return text == caseKey ? Get(key) : text;
        }

        private static string PluralForm(int count)
        {
            var n = System.Math.Abs(count);
            if (n % 10 == 1 && n % 100 != 11)
            {
                return "one";
            }

            if (n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20))
            {
                return "few";
            }

            return "many";
        }
    }

    public enum CaseType
    {
        genetive,
        AllCapital
    }
}
