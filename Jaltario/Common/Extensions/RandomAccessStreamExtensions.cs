/*
 * Converts between platform streams and byte arrays. One method reads everything a stream
 * reference points to into bytes; the other builds a WriteableBitmap from bytes through an
 * in-memory stream.
 */
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace Jaltario.Common.Extensions
{
    /// <summary>
    /// Bytes of a picture or file handed over by the platform, and a bitmap made from bytes.
    /// </summary>
    public static class RandomAccessStreamExtensions
    {
        public static async Task<byte[]> ToBytesAsync(this IRandomAccessStreamReference reference)
        {
            using (var stream = await reference.OpenReadAsync())
            using (var memory = new MemoryStream())
            {
                // The opened stream is copied to its end before ToArray runs, and both streams are
                // disposed only after the array is made.
                await stream.AsStreamForRead().CopyToAsync(memory);
                return memory.ToArray();
            }
        }

        public static async Task<WriteableBitmap> ToWriteableBitmap(this byte[] bytes)
        {
            var stream = new InMemoryRandomAccessStream();
            await stream.WriteAsync(bytes.AsBuffer());
            // Writing leaves the position at the end, so without this rewind the bitmap factory
            // would read no data.
            stream.Seek(0);
            return await BitmapFactory.FromStream(stream);
        }
    }
}
