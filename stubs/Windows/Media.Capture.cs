// Plain stand-in for the rest of the WinRT camera API the payment code reader calls (Windows.Media.Capture,
// Windows.Media.Devices, Windows.Media.MediaProperties) and for its preview element (CaptureElement). There is
// no camera here: MediaCapture never initializes (see Devices.cs), so the device controls report nothing
// supported, list no stream properties, and preview and effects do nothing.
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Media.Devices;
using Windows.Media.MediaProperties;

namespace Windows.Media.Capture
{
    public enum MediaStreamType
    {
        VideoPreview = 0,
        VideoRecord = 1,
        Audio = 2,
        Photo = 3
    }

    public enum VideoRotation
    {
        None = 0,
        Clockwise90Degrees = 1,
        Clockwise180Degrees = 2,
        Clockwise270Degrees = 3
    }

    public sealed partial class MediaCapture
    {
        public VideoDeviceController VideoDeviceController { get; } = new VideoDeviceController();

        public IAsyncAction StartPreviewAsync()
        {
            return AsyncOps.Done();
        }

        public IAsyncAction StopPreviewAsync()
        {
            return AsyncOps.Done();
        }

        public IAsyncAction ClearEffectsAsync(MediaStreamType mediaStreamType)
        {
            return AsyncOps.Done();
        }

        public IAsyncAction AddEffectAsync(MediaStreamType mediaStreamType, string effectActivationID, IPropertySet effectSettings)
        {
            return AsyncOps.Done();
        }

        public void SetPreviewRotation(VideoRotation value)
        {
        }
    }
}

namespace Windows.Media.MediaProperties
{
    public interface IMediaEncodingProperties
    {
    }

    public sealed class VideoEncodingProperties : IMediaEncodingProperties
    {
        public uint Width { get; set; }
        public uint Height { get; set; }
    }
}

namespace Windows.Media.Devices
{
    using global::Windows.Media.Capture;

    public enum CaptureUse
    {
        None = 0,
        Photo = 1,
        Video = 2
    }

    public enum FocusMode
    {
        Auto = 0,
        Single = 1,
        Continuous = 2,
        Manual = 3
    }

    public enum AutoFocusRange
    {
        FullRange = 0,
        Macro = 1,
        Normal = 2
    }

    public enum CaptureSceneMode
    {
        Auto = 0,
        Manual = 1,
        Macro = 2
    }

    public sealed class FocusSettings
    {
        public FocusMode Mode { get; set; }
        public AutoFocusRange? AutoFocusRange { get; set; }
    }

    public sealed class TorchControl
    {
        public bool Supported => false;
        public bool Enabled { get; set; }
        public float PowerPercent { get; set; }
    }

    public sealed class FocusControl
    {
        public bool Supported => false;
        public IReadOnlyList<FocusMode> SupportedFocusModes { get; } = new List<FocusMode>();
        public IReadOnlyList<AutoFocusRange> SupportedFocusRanges { get; } = new List<AutoFocusRange>();

        public void Configure(FocusSettings settings)
        {
        }

        public IAsyncAction FocusAsync()
        {
            return AsyncOps.Done();
        }
    }

    public sealed class SceneModeControl
    {
        public IReadOnlyList<CaptureSceneMode> SupportedModes { get; } = new List<CaptureSceneMode>();

        public IAsyncAction SetValueAsync(CaptureSceneMode sceneMode)
        {
            return AsyncOps.Done();
        }
    }

    public sealed class VideoDeviceController
    {
        public TorchControl TorchControl { get; } = new TorchControl();
        public FocusControl FocusControl { get; } = new FocusControl();
        public SceneModeControl SceneModeControl { get; } = new SceneModeControl();
        public CaptureUse PrimaryUse { get; set; }

        /// <summary>
        /// An empty list comes back for every stream type, so a caller choosing a resolution from
        /// it finds none. WinRT lists the formats the device offers.
        /// </summary>
        public IReadOnlyList<IMediaEncodingProperties> GetAvailableMediaStreamProperties(MediaStreamType mediaStreamType)
        {
            return new List<IMediaEncodingProperties>();
        }

        public IAsyncAction SetMediaStreamPropertiesAsync(MediaStreamType mediaStreamType, IMediaEncodingProperties mediaEncodingProperties)
        {
            return AsyncOps.Done();
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    /// <summary>
    /// Shows a camera preview: it keeps its source; nothing is drawn.
    /// </summary>
    public sealed class CaptureElement : FrameworkElement
    {
        public global::Windows.Media.Capture.MediaCapture Source { get; set; }
    }
}
