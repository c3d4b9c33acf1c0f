// Stand-in for the barcode scanner SDK the payment code reader calls (namespace BarcodeScanner: Scanner,
// BarcodeHelper, MWResults, MWResult), which no registry serves. It decodes a grayscale frame with ZXing.Net
// (QR, Data Matrix, PDF417, Aztec and the common 1D codes) and hands the result over in a buffer that MWResults
// reads back: a count, then per result its text and its raw bytes, each as a length and UTF-8 or raw bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZXing;

namespace BarcodeScanner
{
    public static class Scanner
    {
        public const int MWB_RESULT_TYPE_MW = 3;

        private static BarcodeReaderGeneric _reader;

        public static int MWBgetLibVersion()
        {
            return 1;
        }

        public static int MWBgetResultType()
        {
            return MWB_RESULT_TYPE_MW;
        }

        internal static void Init()
        {
            _reader = new BarcodeReaderGeneric { AutoRotate = true, Options = { TryHarder = true } };
        }

        /// <summary>
        /// Decodes a width x height frame of 8-bit gray; writes the result into output and returns the number of
        /// bytes written, or 0 when no code is found.
        /// </summary>
        public static int MWBscanGrayscaleImage(byte[] gray, int width, int height, byte[] output)
        {
            if (_reader == null)
                Init();
            var result = _reader.Decode(new RGBLuminanceSource(gray, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
            if (result == null)
                return 0;

            var segments = result.ResultMetadata != null && result.ResultMetadata.TryGetValue(ResultMetadataType.BYTE_SEGMENTS, out var value)
                ? ((IEnumerable<byte[]>)value).SelectMany(b => b).ToArray()
                : Encoding.UTF8.GetBytes(result.Text);
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                var text = Encoding.UTF8.GetBytes(result.Text);
                writer.Write(1);
                writer.Write(text.Length);
                writer.Write(text);
                writer.Write(segments.Length);
                writer.Write(segments);
            }
            var bytes = stream.ToArray();
            if (bytes.Length > output.Length)
                return 0;
            Array.Copy(bytes, output, bytes.Length);
            return bytes.Length;
        }
    }

    public static class BarcodeHelper
    {
        public static void initDecoder()
        {
            Scanner.Init();
        }
    }

    public class MWResult
    {
        public string text;
        public byte[] bytes;
        public int bytesLength;
    }

    public class MWResults
    {
        private readonly List<MWResult> _results = new List<MWResult>();

        public int count;

        public MWResults(byte[] buffer)
        {
            using (var reader = new BinaryReader(new MemoryStream(buffer)))
            {
                count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var text = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    var bytes = reader.ReadBytes(reader.ReadInt32());
                    _results.Add(new MWResult { text = text, bytes = bytes, bytesLength = bytes.Length });
                }
            }
        }

        public MWResult getResult(int index)
        {
            return _results[index];
        }
    }
}
