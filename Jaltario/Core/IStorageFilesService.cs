using System.Threading.Tasks;
using Windows.Storage;

namespace Jaltario.Core
{
    /// <summary>
    /// Работа с файлами локального хранилища устройства.
    /// </summary>
    public interface IStorageFilesService
    {
        Task<StorageFile> SaveFileAsync(byte[] bytes, string path);

        Task DeleteDirectoryAsync(string directory);
    }
}
