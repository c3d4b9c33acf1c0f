using System.Linq;
using System.Text;

namespace Jaltario.Core.Encodings
{
    /// <summary>
    /// The Windows-1251 (Cyrillic) encoding the bank's servers use, and checks for text it cannot
    /// carry (emoji, most currency signs and the like). An instance is that encoding itself.
    /// </summary>
    public class CP1251Encoding : Encoding
    {
        private const char Replacement = '?';

        static CP1251Encoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            CP1251 = Encoding.GetEncoding(1251, EncoderFallback.ExceptionFallback, DecoderFallback.ReplacementFallback);
        }

        public static Encoding CP1251 { get; }

        public override int GetByteCount(char[] chars, int index, int count) => CP1251.GetByteCount(chars, index, count);

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex) =>
            CP1251.GetBytes(chars, charIndex, charCount, bytes, byteIndex);

        public override int GetCharCount(byte[] bytes, int index, int count) => CP1251.GetCharCount(bytes, index, count);

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) =>
            CP1251.GetChars(bytes, byteIndex, byteCount, chars, charIndex);

        public override int GetMaxByteCount(int charCount) => CP1251.GetMaxByteCount(charCount);

        public override int GetMaxCharCount(int byteCount) => CP1251.GetMaxCharCount(byteCount);

        /// <summary>
        /// True when the text holds a character that Windows-1251 cannot carry.
        /// </summary>
        public static bool CheckUnavailableSymbols(ref string input)
        {
            return input != null && input.Any(c => !IsAvailable(c));
        }

        /// <summary>
        /// Puts '?' in place of each character Windows-1251 cannot carry, so the length stays.
        /// </summary>
        public static string ReplaceUnavailableSymbols(string input)
        {
            if (input == null)
            {
                return null;
            }

            return new string(input.Select(c => IsAvailable(c) ? c : Replacement).ToArray());
        }

        /// <summary>
        /// Percent-encodes the Windows-1251 bytes of the text; null gives an empty string.
        /// </summary>
        public static string GetUrlEncodedString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            var bytes = Encoding.GetEncoding(1251).GetBytes(input);
            var builder = new StringBuilder();
            foreach (var b in bytes)
            {
                var c = (char)b;
                if (b < 0x80 && (char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.' || c == '~'))
                {
                    builder.Append(c);
                }
                else if (c == ' ')
                {
                    builder.Append('+');
                }
                else
                {
                    builder.Append('%').Append(b.ToString("X2"));
                }
            }

            return builder.ToString();
        }

        private static bool IsAvailable(char c)
        {
            if (c < 0x80)
            {
                return true;
            }

            try
            {
                CP1251.GetByteCount(new[] { c });
                return true;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
        }
    }
}
