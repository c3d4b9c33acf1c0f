// Stand-in for the WinRT Windows.Graphics.Imaging bitmap encoder; writes PNG itself, handing on the
// compression to System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Graphics.Imaging
{
    public enum BitmapPixelFormat
    {
        Unknown = 0,
        Rgba8 = 30,
        Bgra8 = 87
    }

    public enum BitmapAlphaMode
    {
        Premultiplied = 0,
        Straight = 1,
        Ignore = 2
    }

    /// <summary>
    /// Encodes pixel data given with SetPixelData to the output stream on FlushAsync. PNG only.
    /// </summary>
    public sealed class BitmapEncoder
    {
        private readonly IRandomAccessStream _stream;
        private BitmapPixelFormat _format;
        private BitmapAlphaMode _alpha;
        private uint _width;
        private uint _height;
        private double _dpiX;
        private double _dpiY;
        private byte[] _pixels;

        private BitmapEncoder(IRandomAccessStream stream)
        {
            _stream = stream;
        }

        public static Guid PngEncoderId { get; } = new Guid("6b7e638f-850a-4f5e-b2b0-a0f5b0b4d3b8");

        public static IAsyncOperation<BitmapEncoder> CreateAsync(Guid encoderId, IRandomAccessStream stream)
        {
            // Any encoder id other than PngEncoderId gives an operation that fails with
            // NotSupportedException. WinRT also provides other encoders, such as JPEG and BMP.
            if (encoderId != PngEncoderId)
                return AsyncOps.From(Task.FromException<BitmapEncoder>(new NotSupportedException("Only the PNG encoder is available.")));
            return AsyncOps.Result(new BitmapEncoder(stream));
        }

        public void SetPixelData(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, uint width, uint height, double dpiX, double dpiY, byte[] pixels)
        {
            // Only Bgra8 and Rgba8 are accepted here, where WinRT's encoder also takes other pixel
            // formats. The data length check throws at once instead of failing at flush.
            if (pixelFormat != BitmapPixelFormat.Bgra8 && pixelFormat != BitmapPixelFormat.Rgba8)
                throw new ArgumentException("Only 8-bit BGRA and RGBA pixels are supported.", nameof(pixelFormat));
            if (pixels == null || pixels.Length < width * height * 4)
                throw new ArgumentException("The pixel data is smaller than the bitmap.", nameof(pixels));
            _format = pixelFormat;
            _alpha = alphaMode;
            _width = width;
            _height = height;
            _dpiX = dpiX;
            _dpiY = dpiY;
            _pixels = pixels;
        }

        public IAsyncAction FlushAsync()
        {
            return AsyncOps.Action(Flush());
        }

        private async Task Flush()
        {
            if (_pixels == null)
                throw new InvalidOperationException("No pixel data was set.");
            var png = EncodePng();
            await _stream.WriteAsync(global::Windows.Storage.Streams.Buffer.Of(png)).AsTask().ConfigureAwait(false);
            await _stream.FlushAsync().AsTask().ConfigureAwait(false);
        }

        private byte[] EncodePng()
        {
            var raw = new byte[(_width * 4 + 1) * _height];
            var at = 0;
            for (var y = 0; y < _height; y++)
            {
                raw[at++] = 0;
                for (var x = 0; x < _width; x++)
                {
                    var i = (int)((y * _width + x) * 4);
                    byte r = _format == BitmapPixelFormat.Bgra8 ? _pixels[i + 2] : _pixels[i];
                    byte g = _pixels[i + 1];
                    byte b = _format == BitmapPixelFormat.Bgra8 ? _pixels[i] : _pixels[i + 2];
                    byte a = _pixels[i + 3];
                    if (_alpha == BitmapAlphaMode.Ignore)
                    {
                        a = 255;
                    }
                    else if (_alpha == BitmapAlphaMode.Premultiplied && a != 0 && a != 255)
                    {
                        r = (byte)Math.Min(255, r * 255 / a);
                        g = (byte)Math.Min(255, g * 255 / a);
                        b = (byte)Math.Min(255, b * 255 / a);
                    }
                    raw[at++] = r;
                    raw[at++] = g;
                    raw[at++] = b;
                    raw[at++] = a;
                }
            }

            byte[] compressed;
            using (var memory = new MemoryStream())
            {
                using (var zlib = new ZLibStream(memory, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = memory.ToArray();
            }

            using (var output = new MemoryStream())
            {
                output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var header = new byte[13];
                PutUInt32(header, 0, _width);
                PutUInt32(header, 4, _height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(output, "IHDR", header);
                var physical = new byte[9];
                PutUInt32(physical, 0, (uint)Math.Round(_dpiX / 0.0254));
                PutUInt32(physical, 4, (uint)Math.Round(_dpiY / 0.0254));
                physical[8] = 1;
                WriteChunk(output, "pHYs", physical);
                WriteChunk(output, "IDAT", compressed);
                WriteChunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        private static void PutUInt32(byte[] target, int offset, uint value)
        {
            target[offset] = (byte)(value >> 24);
            target[offset + 1] = (byte)(value >> 16);
            target[offset + 2] = (byte)(value >> 8);
            target[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var length = new byte[4];
            PutUInt32(length, 0, (uint)data.Length);
            output.Write(length, 0, 4);
            var typeBytes = Encoding.ASCII.GetBytes(type);
            output.Write(typeBytes, 0, 4);
            output.Write(data, 0, data.Length);
            var crc = new byte[4];
            PutUInt32(crc, 0, Crc32(typeBytes, data));
            output.Write(crc, 0, 4);
        }

        private static readonly uint[] CrcTable = BuildCrcTable();

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        private static uint Crc32(byte[] type, byte[] data)
        {
            var c = 0xFFFFFFFFu;
            foreach (var b in type)
                c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            foreach (var b in data)
                c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
