/*
 * Wraps the platform's KOI8-R encoding in an Encoding subclass. Every override passes the call to
 * one shared instance that the static constructor builds once.
 */
using System.Text;

namespace Jaltario.Core.Encodings
{
    /// <summary>
    /// The KOI8-R (code page 20866) Cyrillic encoding, in which payment codes marked ST00013 carry their text.
    /// </summary>
    public class CP20866Encoding : Encoding
    {
        private static readonly Encoding Koi8R;

        static CP20866Encoding()
        {
            // Code page 20866 is not built into .NET Core and UWP runtimes, so GetEncoding fails
            // for it unless the code-pages provider is registered first.
            RegisterProvider(CodePagesEncodingProvider.Instance);
            // With replacement fallbacks, characters that KOI8-R lacks become a replacement
            // character instead of throwing.
            Koi8R = GetEncoding(20866, EncoderFallback.ReplacementFallback, DecoderFallback.ReplacementFallback);
        }

        public override int GetByteCount(char[] chars, int index, int count) => Koi8R.GetByteCount(chars, index, count);

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex) =>
            Koi8R.GetBytes(chars, charIndex, charCount, bytes, byteIndex);

        public override int GetCharCount(byte[] bytes, int index, int count) => Koi8R.GetCharCount(bytes, index, count);

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) =>
            Koi8R.GetChars(bytes, byteIndex, byteCount, chars, charIndex);

        public override int GetMaxByteCount(int charCount) => Koi8R.GetMaxByteCount(charCount);

        public override int GetMaxCharCount(int byteCount) => Koi8R.GetMaxCharCount(byteCount);
    }
}
