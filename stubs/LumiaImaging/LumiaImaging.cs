// Plain stand-in for the imaging SDK the payment code reader uses to receive camera frames (Lumia.Imaging: the frame
// bitmap and its colour modes; VideoEffects: the analyzer effect and its definition), which no registry serves. A
// frame holds its planes as buffers with their pitch; the analyzer effect hands each frame it is given to its
// callback. Without a camera no frame is given.
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage.Streams;
using Lumia.Imaging;

namespace Lumia.Imaging
{
    public enum ColorMode
    {
        Bgra8888 = 0,
        Yuv420P = 1,
        Yuv420Sp = 2,
        Gray8 = 3
    }

    public sealed class PlaneBuffer
    {
        public PlaneBuffer(IBuffer buffer, uint pitch)
        {
            Buffer = buffer;
            Pitch = pitch;
        }

        public IBuffer Buffer { get; }

        public uint Pitch { get; }
    }

    public sealed class Bitmap
    {
        public Bitmap(Size dimensions, ColorMode colorMode, IReadOnlyList<PlaneBuffer> buffers)
        {
            Dimensions = dimensions;
            ColorMode = colorMode;
            Buffers = buffers;
        }

        public Size Dimensions { get; }

        public ColorMode ColorMode { get; }

        public IReadOnlyList<PlaneBuffer> Buffers { get; }
    }
}

namespace VideoEffects
{
    public sealed class BitmapVideoAnalyzer
    {
        private readonly Action<Bitmap, TimeSpan> _analyze;

        public BitmapVideoAnalyzer(Action<Bitmap, TimeSpan> analyze)
        {
            _analyze = analyze;
        }

        /// <summary>
        /// A frame of the preview reaches the analyzer's callback.
        /// </summary>
        public void Analyze(Bitmap bitmap, TimeSpan time)
        {
            _analyze(bitmap, time);
        }
    }

    public sealed class LumiaAnalyzerDefinition
    {
        public LumiaAnalyzerDefinition(ColorMode colorMode, uint length, BitmapVideoAnalyzer analyzer)
        {
            ColorMode = colorMode;
            Length = length;
            Analyzer = analyzer;
            Properties = new EffectProperties { ["Analyzer"] = analyzer };
        }

        public ColorMode ColorMode { get; }

        public uint Length { get; }

        public BitmapVideoAnalyzer Analyzer { get; }

        public string ActivatableClassId => "VideoEffects.LumiaAnalyzerEffect";

        public IPropertySet Properties { get; }

        private sealed class EffectProperties : Dictionary<string, object>, IPropertySet
        {
        }
    }
}
