// Stand-in for the WriteableBitmapEx library (WinRT build, namespace Windows.UI.Xaml.Media.Imaging): BitmapFactory.FromStream
// decodes a PNG (8-bit, not interlaced) into a WriteableBitmap of premultiplied BGRA pixels; other formats are refused.
// WriteableBitmapExtensions crops, resizes (nearest neighbour or bilinear) and returns the pixel bytes.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.UI.Xaml.Media.Imaging
{
    public static class BitmapFactory
    {
        /// <summary>
        /// Unlike the library, whose WinRT FromStream hands the stream to the platform's
        /// BitmapDecoder and so also reads JPEG, BMP, GIF and TIFF images, this stub copies the
        /// whole stream into memory and decodes it only through PngDecoder, which throws
        /// NotSupportedException for any other input.
        /// </summary>
        public static async Task<WriteableBitmap> FromStream(IRandomAccessStream stream)
        {
            byte[] data;
            using (var memory = new MemoryStream())
            {
                await stream.AsStreamForRead().CopyToAsync(memory);
                data = memory.ToArray();
            }

            int width;
            int height;
            var pixels = PngDecoder.Decode(data, out width, out height);
            return WriteableBitmapExtensions.Create(width, height, pixels);
        }
    }

    public static class WriteableBitmapExtensions
    {
        public enum Interpolation
        {
            NearestNeighbor = 0,
            Bilinear = 1
        }

        /// <summary>
        /// The BGRA pixel bytes, row by row.
        /// </summary>
        public static byte[] ToByteArray(this WriteableBitmap bmp)
        {
            return bmp.PixelBuffer.ToArray();
        }

        /// <summary>
        /// The part of the bitmap inside the region; the region is clipped to the bitmap.
        /// </summary>
        public static WriteableBitmap Crop(this WriteableBitmap bmp, Rect region)
        {
            var x = (int)region.X;
            var y = (int)region.Y;
            var width = (int)region.Width;
            var height = (int)region.Height;
            var srcWidth = bmp.PixelWidth;
            var srcHeight = bmp.PixelHeight;

            if (x > srcWidth - 1) x = srcWidth - 1;
            if (y > srcHeight - 1) y = srcHeight - 1;
            if (x < 0) x = 0;
            if (y < 0) y = 0;
            if (x + width > srcWidth) width = srcWidth - x;
            if (y + height > srcHeight) height = srcHeight - y;
            if (width < 0) width = 0;
            if (height < 0) height = 0;

            var source = bmp.ToByteArray();
            var result = new byte[width * height * 4];
            for (var line = 0; line < height; line++)
            {
                global::System.Buffer.BlockCopy(source, ((y + line) * srcWidth + x) * 4, result, line * width * 4, width * 4);
            }

            return Create(width, height, result);
        }

        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation)
        {
            var source = bmp.ToByteArray();
            var srcWidth = bmp.PixelWidth;
            var srcHeight = bmp.PixelHeight;
            var result = new byte[width * height * 4];
            if (srcWidth == 0 || srcHeight == 0)
            {
                return Create(width, height, result);
            }

            var xScale = (double)srcWidth / width;
            var yScale = (double)srcHeight / height;

            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var target = (y * width + x) * 4;
                    if (interpolation == Interpolation.NearestNeighbor)
                    {
                        var sx = Math.Min(srcWidth - 1, (int)(x * xScale));
                        var sy = Math.Min(srcHeight - 1, (int)(y * yScale));
                        global::System.Buffer.BlockCopy(source, (sy * srcWidth + sx) * 4, result, target, 4);
                        continue;
                    }

                    var fx = Math.Max(0, (x + 0.5) * xScale - 0.5);
                    var fy = Math.Max(0, (y + 0.5) * yScale - 0.5);
                    var x0 = Math.Min(srcWidth - 1, (int)fx);
                    var y0 = Math.Min(srcHeight - 1, (int)fy);
                    var x1 = Math.Min(srcWidth - 1, x0 + 1);
                    var y1 = Math.Min(srcHeight - 1, y0 + 1);
                    var dx = fx - x0;
                    var dy = fy - y0;
                    for (var c = 0; c < 4; c++)
                    {
                        var top = source[(y0 * srcWidth + x0) * 4 + c] * (1 - dx) + source[(y0 * srcWidth + x1) * 4 + c] * dx;
                        var bottom = source[(y1 * srcWidth + x0) * 4 + c] * (1 - dx) + source[(y1 * srcWidth + x1) * 4 + c] * dx;
                        result[target + c] = (byte)Math.Round(top * (1 - dy) + bottom * dy);
                    }
                }
            }

            return Create(width, height, result);
        }

        internal static WriteableBitmap Create(int width, int height, byte[] pixels)
        {
            var bitmap = new WriteableBitmap(width, height);
            pixels.CopyTo(bitmap.PixelBuffer);
            return bitmap;
        }
    }

    /// <summary>
    /// Decodes 8-bit, non-interlaced PNG (grey, grey+alpha, RGB, RGBA, palette) to premultiplied BGRA.
    /// </summary>
    internal static class PngDecoder
    {
        public static byte[] Decode(byte[] data, out int width, out int height)
        {
            var signature = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data.Length < 8 || !new ReadOnlySpan<byte>(data, 0, 8).SequenceEqual(signature))
            {
                throw new NotSupportedException("Only PNG images can be decoded here.");
            }

            width = 0;
            height = 0;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            byte[] transparency = null;
            var compressed = new MemoryStream();
            var at = 8;
            while (at + 8 <= data.Length)
            {
                var length = ReadInt(data, at);
                var type = global::System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                var body = at + 8;
                switch (type)
                {
                    case "IHDR":
                        width = ReadInt(data, body);
                        height = ReadInt(data, body + 4);
                        bitDepth = data[body + 8];
                        colorType = data[body + 9];
                        interlace = data[body + 12];
                        break;
                    case "PLTE":
                        palette = new byte[length];
                        global::System.Buffer.BlockCopy(data, body, palette, 0, length);
                        break;
                    case "tRNS":
                        transparency = new byte[length];
                        global::System.Buffer.BlockCopy(data, body, transparency, 0, length);
                        break;
                    case "IDAT":
                        compressed.Write(data, body, length);
                        break;
                }

                if (type == "IEND")
                {
                    break;
                }

                at = body + length + 4;
            }

            if (bitDepth != 8 || interlace != 0)
            {
                throw new NotSupportedException("Only 8-bit, non-interlaced PNG images can be decoded here.");
            }

            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: throw new NotSupportedException("Unknown PNG colour type " + colorType + ".");
            }

            var stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            compressed.Position = 0;
            using (var zlib = new ZLibStream(compressed, CompressionMode.Decompress))
            {
                var read = 0;
                int n;
                while (read < raw.Length && (n = zlib.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
            }

            var pixels = new byte[width * height * 4];
            var previous = new byte[stride];
            var line = new byte[stride];
            for (var y = 0; y < height; y++)
            {
                var filter = raw[y * (stride + 1)];
                global::System.Buffer.BlockCopy(raw, y * (stride + 1) + 1, line, 0, stride);
                Unfilter(filter, line, previous, channels);

                for (var x = 0; x < width; x++)
                {
                    byte r, g, b, a = 255;
                    var i = x * channels;
                    switch (colorType)
                    {
                        case 0: r = g = b = line[i]; break;
                        case 4: r = g = b = line[i]; a = line[i + 1]; break;
                        case 2: r = line[i]; g = line[i + 1]; b = line[i + 2]; break;
                        case 3:
                            var index = line[i];
                            r = palette[index * 3];
                            g = palette[index * 3 + 1];
                            b = palette[index * 3 + 2];
                            if (transparency != null && index < transparency.Length)
                            {
                                a = transparency[index];
                            }
                            break;
                        default: r = line[i]; g = line[i + 1]; b = line[i + 2]; a = line[i + 3]; break;
                    }

                    var o = (y * width + x) * 4;
                    pixels[o] = (byte)(b * a / 255);
                    pixels[o + 1] = (byte)(g * a / 255);
                    pixels[o + 2] = (byte)(r * a / 255);
                    pixels[o + 3] = a;
                }

                var swap = previous;
                previous = line;
                line = swap;
            }

            return pixels;
        }

        private static void Unfilter(byte filter, byte[] line, byte[] previous, int bpp)
        {
            for (var i = 0; i < line.Length; i++)
            {
                int left = i >= bpp ? line[i - bpp] : 0;
                int up = previous[i];
                int upLeft = i >= bpp ? previous[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 1: add = left; break;
                    case 2: add = up; break;
                    case 3: add = (left + up) / 2; break;
                    case 4:
                        var p = left + up - upLeft;
                        var pa = Math.Abs(p - left);
                        var pb = Math.Abs(p - up);
                        var pc = Math.Abs(p - upLeft);
                        add = pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft;
                        break;
                    default: add = 0; break;
                }

                line[i] = (byte)(line[i] + add);
            }
        }

        private static int ReadInt(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }
    }
}
