/*
 * Reads the free space of the app's local storage and sends an analytics event when it is below 50
 * MB. Below 1 MB it also shows a warning dialog, at most once per process.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;

namespace Jaltario.Utils
{
    public static class DiskSpaceHelper
    {
        static bool _warningIsShowed;

        /// <summary>
        ///     Проверяет свободное место на мобильном устройстве. Если свободного места меньше 1 МБ,
        ///     то пользователю выводится предупреждение.
        /// </summary>
        public static async Task CheckFreeSpace()
        {
            try
            {
                var properties = await Windows.Storage.ApplicationData.Current.LocalFolder.Properties.RetrievePropertiesAsync(new[] { "System.FreeSpace" });

                // метод возвращает количество свободной памяти в байтах
                var freeSpace = (ulong)properties["System.FreeSpace"];

                // Bytes become megabytes by dividing by 1024 twice. Example: 524288 bytes gives
                // 0.5 MB, which triggers both the warning and the event.
                var freeSpaceMegabytes = ((double)freeSpace * 1) / 1024 / 1024;

                // All three bands send the same event with the measured value; only the band below
                // 1 MB adds the dialog.
                if (freeSpaceMegabytes < 1d)
                {
                    ShowWarningMessage();
                    AnalyticsManager.SendFreeSpaceEvent(freeSpaceMegabytes);
                }
                else if (freeSpaceMegabytes < 10d)
                {
                    AnalyticsManager.SendFreeSpaceEvent(freeSpaceMegabytes);
                }
                else if (freeSpaceMegabytes < 50d)
                {
                    AnalyticsManager.SendFreeSpaceEvent(freeSpaceMegabytes);
                }
            }
            catch
            {
                //Специально ничего не делаем, для Emulator.
            }
        }

        public static void ShowWarningMessage()
        {
            // The static flag is set before the dialog is queued, so repeated calls never queue a
            // second dialog, even if showing the first one fails.
            if (_warningIsShowed)
            {
                return;
            }
            _warningIsShowed = true;
            // The dialog is shown on the UI thread, and any error while showing it is swallowed.
            Execute.OnUIThread(async () =>
            {
                try
                {
                    const string msg = "На вашем телефоне недостаточно свободного места. Приложение может работать некорректно.";
                    await new Windows.UI.Popups.MessageDialog(msg, "Внимание!").ShowAsync();
                }
                catch
                {
                    //Не хешируем поток из-за одного окна
                }
            });
        }
    }
}
