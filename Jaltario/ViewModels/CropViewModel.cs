/*
 * Loads an image file into a dialog for preview and records the crop rectangle that a crop control
 * reports in the coordinates of the image as shown. On request, it decodes the file again, scales
 * that rectangle to real pixels, crops, resizes to MaxCropSize, stores the result as PNG bytes and
 * closes the dialog. OnResizedImage must run before CropImage, because the scaling divides by the
 * shown size it stores.
 */
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Components.Controls.Crop;

namespace Jaltario.ViewModels {
    public class CropViewModel : DialogViewModelBase {
        private byte[] resultOfCropping;
        public byte[] ResultOfCropping {
            get { return resultOfCropping; }
            set {
                if (Equals(resultOfCropping, value)) return;
                resultOfCropping = value;
                NotifyOfPropertyChange(() => ResultOfCropping);
            }
        }

        private ImageSource uncroppedImage;
        public ImageSource UncroppedImage {
            get { return uncroppedImage; }
            set {
                if (Equals(uncroppedImage, value)) return;
                uncroppedImage = value;
                NotifyOfPropertyChange(() => UncroppedImage);
            }
        }

        private ImageSource croppedImage;
        public ImageSource CroppedImage {
            get { return croppedImage; }
            set {
                if (Equals(croppedImage, value)) return;
                croppedImage = value;
                NotifyOfPropertyChange(() => CroppedImage);
            }
        }

        private Size maxCropSize;
        public Size MaxCropSize {
            get { return maxCropSize; }
            set {
                if (Equals(maxCropSize, value)) return;
                maxCropSize = value;
                NotifyOfPropertyChange(() => MaxCropSize);
            }
        }

        /// <summary>
        /// Both fields stay at their zero defaults until OnResizedImage sets them. With a zero
        /// shown size, the ratios in CropImage become infinity or NaN.
        /// </summary>
        private Size _originalImageSize;
        private readonly StorageFile _file;
        private Rect _currentRectangle;

        public CropViewModel(StorageFile file, Size maxSize) {
            _file = file;
            MaxCropSize = maxSize;
        }

        /// <summary>
        /// UncroppedImage stays null until the file has been decoded.
        /// </summary>
        protected override async void OnActivate() {
            UncroppedImage = await LoadImage(_file);
        }

        private async Task<BitmapImage> LoadImage(StorageFile file) {
            var image = new BitmapImage();
            var fileStream = (FileRandomAccessStream)await file.OpenAsync(FileAccessMode.Read);
            await image.SetSourceAsync(fileStream);
            return image;
        }

        /// <summary>
        /// The shown image size in these args is the divisor CropImage uses to turn the rectangle
        /// into pixel units.
        /// </summary>
        public void OnResizedImage(object sender, ImageResizedEventArgs args) {
            _originalImageSize = args.OriginalImageSize;
            _currentRectangle = new Rect(args.Rect.X, args.Rect.Y, args.Rect.Width, args.Rect.Height);
        }

        public async void CropImage() {
            var fileStream = await _file.OpenReadAsync();
            var wb = await BitmapFactory.FromStream(fileStream);

            // These are pixels per shown unit. A 4000-pixel-wide file shown 800 wide gives 5, so a
            // selection at X 100, width 200 becomes pixel X 500, width 1000. Flooring keeps
            // whole-pixel values.
            double pixWidth = (wb.PixelWidth)/_originalImageSize.Width;
            double pixHeight = (wb.PixelHeight)/_originalImageSize.Height;

            var x = Math.Floor(_currentRectangle.X*pixWidth);
            var y = Math.Floor(_currentRectangle.Y*pixHeight);
            var w = Math.Floor(_currentRectangle.Width*pixWidth);
            var h = Math.Floor(_currentRectangle.Height*pixHeight);

            var cropRect = new Rect(x, y, w, h);
            // If cropping or resizing runs out of memory, ResultOfCropping keeps its previous
            // value and the dialog still closes.
            try {
                ResultOfCropping =
                    await
                        WriteableBitmapToByteArray(wb.Crop(cropRect)
                            .Resize((int) MaxCropSize.Width, (int) MaxCropSize.Height,
                                WriteableBitmapExtensions.Interpolation.Bilinear));
            } catch (OutOfMemoryException) {
            }
            HideWindow();
        }

        /// <summary>
        /// Encodes the raw Bgra8 pixels as PNG at the display's logical DPI with alpha ignored,
        /// then reads the whole memory stream back from position 0 into a new array.
        /// </summary>
        private async Task<byte[]> WriteableBitmapToByteArray(WriteableBitmap wb) {
            byte[] ba = wb.ToByteArray();
            float dpi = DisplayInformation.GetForCurrentView().LogicalDpi;
            using (var stream = new InMemoryRandomAccessStream()) {
                var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, stream);
                encoder.SetPixelData(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Ignore,
                    (uint)wb.PixelWidth, (uint)wb.PixelHeight,
                    dpi, dpi, ba);
                await encoder.FlushAsync();
                var reader = new DataReader(stream.GetInputStreamAt(0));
                ba = new byte[stream.Size];
                await reader.LoadAsync((uint)stream.Size);
                reader.ReadBytes(ba);
            }
            return ba;
        }

        /// <summary>
        /// Closes this dialog through the window manager taken from the IoC container.
        /// </summary>
        private void HideWindow() {
            var winMan = IoC.Get<IWindowManager>();
            winMan.Close(this);
        }
    }
}
