using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Storage;

namespace Jaltario.Common
{
    /// <summary>
    /// Выбор изображения пользователем.
    /// </summary>
    public interface IExtendedFilePickerService
    {
        /// <summary>
        /// The image the user picked, or null when the pick is cancelled.
        /// </summary>
        Task<StorageFile> OpenImage();

        /// <summary>
        /// The picked image cropped to at most maxSize, or null when the pick is cancelled.
        /// </summary>
        Task<byte[]> OpenImageAndCrop(Size maxSize);
    }

    /// <summary>
    /// Receives the result of a file open picker when the app is continued after it.
    /// </summary>
    public interface IFileOpenPickerContinuable
    {
        void ContinueFileOpenPicker(FileOpenPickerContinuationEventArgs args);
    }
}
