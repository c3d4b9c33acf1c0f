/*
 * Opens the image file picker and returns the chosen file as an awaitable task even though the
 * picker hands its result back through a separate continuation call. OpenImage creates a
 * TaskCompletionSource and launches the picker; the app later calls ContinueFileOpenPicker, which
 * completes that source with the file or null. OpenImageAndCrop then shows a crop dialog for the
 * picked file and returns its bytes. ContinueFileOpenPicker expects OpenImage to have created the
 * source first.
 */
#region

using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Pickers;
using Caliburn.Micro;
using Jaltario.ViewModels;

#endregion

namespace Jaltario.Common
{
    /// <summary>
    /// Класс для обработки событий при открытии ФайлПикер, связанных с жизненным циклом приложения
    /// </summary>
    public class ExtendedFilePickerService : IExtendedFilePickerService, IFileOpenPickerContinuable
    {
        private readonly IWindowManager _windowManager;
        private TaskCompletionSource<StorageFile> _taskCompletion;

        public ExtendedFilePickerService(IWindowManager windowManager)
        {
            _windowManager = windowManager;
        }

        public async Task<StorageFile> OpenImage()
        {
            // Each call replaces the shared source, so only the most recent request receives the
            // continuation's result.
            _taskCompletion = new TaskCompletionSource<StorageFile>();
            OpenFilePicker();
            return await _taskCompletion.Task;
        }

        public async Task<byte[]> OpenImageAndCrop(Size maxSize)
        {
            var pickedImage = await OpenImage();
            // A cancelled pick yields null, and the cropper is skipped.
            return pickedImage != null ? await OpenImageCropper(pickedImage, maxSize) : null;
        }

        private async Task<byte[]> OpenImageCropper(StorageFile pickedImage, Size maxSize)
        {
            var cropper = new CropViewModel(pickedImage, maxSize);
            await _windowManager.ShowViewModelAsync(cropper);
            // Read after the dialog task completes, so it holds whatever the crop view model set
            // before closing.
            return cropper.ResultOfCropping;
        }

        private void OpenFilePicker()
        {
            var openPicker = new FileOpenPicker
            {
                SuggestedStartLocation = PickerLocationId.PicturesLibrary
            };

            openPicker.FileTypeFilter.Add(".png");
            openPicker.FileTypeFilter.Add(".jpg");
            openPicker.FileTypeFilter.Add(".jpeg");
            openPicker.FileTypeFilter.Add(".bmp");
            // Returns without a result; the picked file arrives later through
            // ContinueFileOpenPicker.
            openPicker.PickSingleFileAndContinue();
        }

        public void ContinueFileOpenPicker(FileOpenPickerContinuationEventArgs args)
        {
            var file = args.Files.FirstOrDefault();
            // An empty file list means nothing was picked and completes the task with null.
            if (file == null)
            {
                _taskCompletion.TrySetResult(null);
                return;
            }
            _taskCompletion.TrySetResult(file);
        }
    }
}
