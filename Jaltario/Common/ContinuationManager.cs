using Caliburn.Micro;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Common
{
    /// <summary>
    /// Продолжение работы после системного выбора файла (AndContinue): результат передаётся тому, кто его ждёт.
    /// </summary>
    internal class ContinuationManager
    {
        /// <summary>
        /// The page, its view model, or else the app's file picker service receives a picked file.
        /// </summary>
        internal void Continue(IContinuationActivatedEventArgs args, Frame rootFrame)
        {
            if (args.Kind != ActivationKind.PickFileContinuation)
            {
                return;
            }

            var page = rootFrame?.Content as FrameworkElement;
            var continuable = page as IFileOpenPickerContinuable
                              ?? page?.DataContext as IFileOpenPickerContinuable
                              ?? IoC.Get<IExtendedFilePickerService>() as IFileOpenPickerContinuable;
            continuable?.ContinueFileOpenPicker((FileOpenPickerContinuationEventArgs)args);
        }
    }
}
