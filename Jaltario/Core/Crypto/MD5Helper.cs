using Jaltario.Common.Utils;

namespace Jaltario.Core.Crypto
{
    /// <summary>
    /// Вычисление MD5, которое даёт платформа.
    /// </summary>
    public interface IMD5Helper
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes of the string, as lower-case hex.
        /// </summary>
        string ComputeHash(string input);
    }

    /// <summary>
    /// Entry point for portable code; the platform implementation is set once by App.Configure.
    /// </summary>
    public static class MD5Helper
    {
        private static IMD5Helper _helper;

        public static void Configure(IMD5Helper helper)
        {
            _helper = helper;
        }

        public static string ComputeHash(string input)
        {
            return _helper.ComputeHash(input);
        }
    }

    /// <summary>
    /// MD5 through the phone's cryptography provider.
    /// </summary>
    public class WP81MD5Helper : IMD5Helper
    {
        public string ComputeHash(string input)
        {
            return CryptoHelper.ComputeMD5(input);
        }
    }
}
