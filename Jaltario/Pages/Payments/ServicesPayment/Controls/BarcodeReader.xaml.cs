/*
 * Scans barcodes from the camera preview and raises BarcodeCaptured with the decoded text. Loading
 * the control or resuming the app opens the camera through Initialize, which attaches an analyzer
 * effect to the preview that hands frames to AnalyzeBitmap. Suspending releases the camera through
 * StopCapture. AnalyzeBitmap feeds the frame's first plane to the Scanner decoder, and ShowResult
 * decodes the first result with an encoding chosen by its text prefix, then raises the event on
 * the UI thread. Two flags shared with the frame callback drop frames, and a timer asks the camera
 * to refocus while capturing.
 */
using BarcodeLib;
using BarcodeScanner;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Core;
using Jaltario.Core.Encodings;
using Jaltario.Utils;
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VideoEffects;
using Windows.Media.Capture;
using Windows.Media.Devices;
using Windows.Media.MediaProperties;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Lumia.Imaging;
using Windows.System.Display;

namespace Jaltario.Pages.Payments.ServicesPayment.Controls
{
    public sealed partial class BarcodeReader
    {
        /// <summary>
        /// Bindable switch for the camera torch, false by default; each change is pushed to the
        /// device by OnAssistantLightEnabledChangedCallback.
        /// </summary>
        public static readonly DependencyProperty AssistantLightEnabledProperty =
            DependencyProperty.Register(
                "AssistantLightEnabled",
                typeof(bool),
                typeof(BarcodeReader),
                new PropertyMetadata(false, OnAssistantLightEnabledChangedCallback));

        public bool AssistantLightEnabled
        {
            get { return (bool)GetValue(AssistantLightEnabledProperty); }
            set { SetValue(AssistantLightEnabledProperty, value); }
        }

        /// <summary>
        /// Null whenever no camera session is open; StartCapture uses this to avoid opening a
        /// second session.
        /// </summary>
        private MediaCapture _mediaCapture;
        private Timer _focusTimer;
        /// <summary>
        /// Set while AnalyzeBitmap decodes a frame, so frames arriving meanwhile are skipped rather
        /// than queued.
        /// </summary>
        private bool _isProcessing;
        /// <summary>
        /// Set once a barcode has been reported, so later frames are ignored. It is cleared only
        /// when StartCapture opens a new session.
        /// </summary>
        private bool _resultDisplayed;

        public event EventHandler<BarcodeCapturedEventArgs> BarcodeCaptured;

        public BarcodeReader()
        {
            InitializeComponent();
            InitCamera();
            // The focus timer stays stopped until capture starts and gives it its period.
            _focusTimer = new Timer(UpdateFocus, null, Timeout.Infinite, Timeout.Infinite);
        }

        private static void OnAssistantLightEnabledChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            BarcodeReader barcodeReader = obj as BarcodeReader;
            if (barcodeReader == null)
                return;

            try
            {
                bool isEnabled = (bool) e.NewValue;
                // Before capture starts, _mediaCapture is null, so this throws and the catch below
                // drops the change. The torch is only updated if the property changes again after
                // the camera is open.
                TorchControl torchControl = barcodeReader._mediaCapture.VideoDeviceController.TorchControl;
                torchControl.Enabled = isEnabled;
                // Full power when on, zero when off.
                torchControl.PowerPercent = (isEnabled) ? 100 : 0;
            }
            catch
            {
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            StartCapture();

            // From now on, suspending the app releases the camera and resuming it opens the camera
            // again.
            Application.Current.Resuming += ApplicationOnResuming;
            Application.Current.Suspending += ApplicationOnSuspending;
        }

        private void ApplicationOnResuming(object sender, object o)
        {
            StartCapture();
        }

        private async void ApplicationOnSuspending(object sender, Windows.ApplicationModel.SuspendingEventArgs e)
        {
            // The deferral holds off suspension until StopCapture has finished releasing the
            // camera.
            var deferral = e.SuspendingOperation.GetDeferral();
            await StopCapture();
            deferral.Complete();
        }

        /// <summary>
        /// Only prepares the barcode decoder. The camera itself is opened later by StartCapture.
        /// </summary>
        private void InitCamera()
        {
            BarcodeHelper.initDecoder();
            Scanner.MWBgetLibVersion();            
        }

        private async void StartCapture()
        {
            // Resuming can call this while a session is still open; the guard keeps it to a single
            // session.
            if (_mediaCapture == null)
            {
                try
                {
                    _resultDisplayed = false;
                    _mediaCapture = await Initialize(new BitmapVideoAnalyzer(AnalyzeBitmap)); 
                    CaptureElement.Source = _mediaCapture;
                    await _mediaCapture.StartPreviewAsync();

                    // The first refocus comes one second after the preview starts, then one every
                    // two seconds.
                    _focusTimer.Change(TimeSpan.FromSeconds(1.0), TimeSpan.FromSeconds(2.0));
                }
                catch (Exception e)
                {
                    IoC.Get<IAnalyticsManager>().SendError("Failed start camera capture", e);
                }
            }
        }

        private async Task StopCapture()
        {
            // -1 is Timeout.Infinite, so the timer stops and cannot refocus a camera that is being
            // disposed.
            _focusTimer.Change(-1, -1);

            if (_mediaCapture != null)
            {
                // On WP10 the effect is not removed and the preview is not stopped before
                // disposal; instead, the element's source is disposed below.
                if (!Utils.PlatformHelper.IsWP10())
                {
                    await _mediaCapture.ClearEffectsAsync(MediaStreamType.VideoPreview);
                    await _mediaCapture.StopPreviewAsync();
                }

                _mediaCapture.Dispose();
                _mediaCapture = null;
            }

            if (Utils.PlatformHelper.IsWP10())
            {
                CaptureElement.Source?.Dispose();
            }

            // Clearing the source lets a later StartCapture attach a fresh session.
            CaptureElement.Source = null;            
        }
        
        /// <summary>
        /// Runs on a timer thread. FocusAsync is started without being awaited, and any exception
        /// from the focus control is swallowed.
        /// </summary>
        private void UpdateFocus(object state)
        {
            if (_mediaCapture == null)
            {
                return;
            }

            try
            {
                if (_mediaCapture.VideoDeviceController.FocusControl.Supported)
                {
                    _mediaCapture.VideoDeviceController.FocusControl.FocusAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        private void AnalyzeBitmap(Bitmap bitmap, TimeSpan time)
        {
            if (_isProcessing || _resultDisplayed)
                return;

            _isProcessing = true;            

            // A 10 KB buffer that receives the decoder's raw output.
            byte[] output = new byte[10 * 1024];

            // Scans the first plane of the frame as a grayscale image, passing its pitch as the
            // width. A positive return means something was decoded, but the output is only parsed
            // when the result type is MW.
            if (Scanner.MWBscanGrayscaleImage(
                bitmap.Buffers[0].Buffer.ToArray(),
                (int) bitmap.Buffers[0].Pitch,
                (int) bitmap.Dimensions.Height,
                output) > 0 && Scanner.MWBgetResultType() == Scanner.MWB_RESULT_TYPE_MW)
            {
                MWResults results = new MWResults(output);

                if (results.count > 0)
                {
                    // Only the first result is used, even when the frame holds several barcodes.
                    ShowResult(results.getResult(0));
                }
            }

            _isProcessing = false;
        }

        private static async Task<MediaCapture> Initialize(BitmapVideoAnalyzer analyzer)
        {
            // The camera to open comes from the app's IAppInfo service.
            string videoDevice = await IoC.Get<IAppInfo>().GetCameraId();

            MediaCapture mediaCapture = new MediaCapture();

            await mediaCapture.InitializeAsync(new MediaCaptureInitializationSettings
            {
                StreamingCaptureMode = StreamingCaptureMode.Video,
                PhotoCaptureSource = PhotoCaptureSource.VideoPreview,
                VideoDeviceId = videoDevice
            });

            mediaCapture.VideoDeviceController.PrimaryUse = CaptureUse.Video;

            // Turns the preview a quarter turn clockwise.
            mediaCapture.SetPreviewRotation(VideoRotation.Clockwise90Degrees);

            // Chooses the preview format with the most pixels. For example, 1280×720 (921,600)
            // wins over 640×480 (307,200).
            VideoEncodingProperties m = mediaCapture.VideoDeviceController.GetAvailableMediaStreamProperties(MediaStreamType.VideoPreview).Select(x => x as VideoEncodingProperties).OrderByDescending(x => x.Height * x.Width).FirstOrDefault();
            await mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.VideoPreview, m);

            // A failure while setting up focus is reported but does not stop the camera from
            // starting.
            try
            {
                // Focus config
                if (mediaCapture.VideoDeviceController.SceneModeControl.SupportedModes.Contains(CaptureSceneMode.Macro))
                {
                    await mediaCapture.VideoDeviceController.SceneModeControl.SetValueAsync(CaptureSceneMode.Macro);
                }

                if (mediaCapture.VideoDeviceController.FocusControl.SupportedFocusModes.Contains(FocusMode.Auto))
                {
                    // Uses autofocus with the macro range when the device offers it, and plain
                    // autofocus otherwise.
                    mediaCapture.VideoDeviceController.FocusControl.Configure(
                        mediaCapture.VideoDeviceController.FocusControl.SupportedFocusRanges.Contains(
                            AutoFocusRange.Macro)
                            ? new FocusSettings
                            {
                                Mode = FocusMode.Auto,
                                AutoFocusRange = AutoFocusRange.Macro
                            }
                            : new FocusSettings
                            {
                                Mode = FocusMode.Auto
                            });
                }                
            }
            catch (Exception e)
            {
                IoC.Get<IAnalyticsManager>().SendError("Failed configure camera focus", e);
            }

            // The analyzer receives frames in the YUV 4:2:0 semi-planar layout; AnalyzeBitmap
            // reads the first buffer of each frame as grayscale.
            var aLumiaAnalyzerDefinition = new LumiaAnalyzerDefinition(ColorMode.Yuv420Sp, 1280, analyzer);
            await mediaCapture.AddEffectAsync(MediaStreamType.VideoPreview,
                aLumiaAnalyzerDefinition.ActivatableClassId, aLumiaAnalyzerDefinition.Properties);

            return mediaCapture;
        }
        
        private void ShowResult(MWResult result)
        {
            if (result == null)
                return;

            string resultString = null;

            // The text prefix selects how the raw bytes are decoded: ST00011 with CP1251Encoding,
            // ST00013 with CP20866Encoding and ST00012 with UTF-8. Any other text is used as it
            // is.
            if (result.text.StartsWith("ST00011"))
            {
                Encoding encoding = new CP1251Encoding();  
                
                // The array is sized to the byte count. UTF-8 can yield fewer characters than
                // bytes: for example, 10 bytes containing two 2-byte characters give 8 characters
                // and 2 trailing '\0', which TrimEnd removes before the event is raised.
                char[] characters = new char[result.bytesLength];

                encoding.GetChars(result.bytes, 0, result.bytesLength, characters, 0);

                // Joins the characters into a single string.
                resultString = characters.Aggregate("", (current, item) => current + item);
            }
            else if (result.text.StartsWith("ST00013"))
            {
                Encoding encoding = new CP20866Encoding();

                char[] characters = new char[result.bytesLength];

                encoding.GetChars(result.bytes, 0, result.bytesLength, characters, 0);

                resultString = characters.Aggregate("", (current, item) => current + item);
            }
            else if (result.text.StartsWith("ST00012"))
            {
                Encoding encoding = Encoding.UTF8;

                char[] characters = new char[result.bytesLength];

                encoding.GetChars(result.bytes, 0, result.bytesLength, characters, 0);

                resultString = characters.Aggregate("", (current, item) => current + item);
            }
            else
            {
                resultString = result.text;
            }

            if (resultString != null)
            {
                if (resultString.StartsWith("ST000"))
                {
                    // Replaces the first seven characters with "ST00012". For example, "ST00011|…"
                    // becomes "ST00012|…", so every decoded payload carries the same prefix.
                    resultString = resultString.Remove(0, 7);
                    resultString = "ST00012" + resultString;
                }

                // Set before raising the event, so frames still in flight cannot report a second
                // barcode.
                _resultDisplayed = true;
                // ShowResult runs inside the frame callback, so the event is moved onto the UI
                // thread for its handlers.
                Execute.OnUIThread(() =>
                {
                    BarcodeCaptured.SafeRaise(this, new BarcodeCapturedEventArgs(resultString.TrimEnd('\0')));
                });
            }
        }
    }
}
