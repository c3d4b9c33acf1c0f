/*
 * Reads, writes and deletes files under the app's local storage folder, accepting paths that are
 * either relative to it or already start with its full path. All public operations except
 * GetFileFromLocalAsync run under one semaphore of count 1, so saves, deletes and reads are
 * serialized. Inside the lock, GetFileFromLocalAsync resolves existing files, and CreateFileAsync
 * builds any missing folders before writing. Save methods turn every failure into null, and the
 * IFilesService versions return only the resulting path.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Windows.Storage;

namespace Jaltario.Core
{
    /// <summary>
    /// Работа с локальным хранилищем устройств
    /// </summary>
    public class StorageFilesService : IStorageFilesService, IFilesService
    {
        /// <summary>
        /// Получить директорию для временных файлов
        /// </summary>
        public const string TempDirectoryName = "Temp";
        
        /// <summary>
        /// Хранилище файлов на устройстве
        /// </summary>
        private readonly StorageFolder _localFolder = ApplicationData.Current.LocalFolder;

        /// <summary>
        /// Семафор на сохранение файлов
        /// </summary>
        private readonly SemaphoreSlim _asyncLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Returns the full path that relative paths in the other methods are resolved against.
        /// </summary>
        public string GetLocalFolderPath()
        {
            return _localFolder.Path;
        }

        /// <summary>
        /// Получить файл по относительному пути
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public async Task<StorageFile> GetFileFromLocalAsync(string path)
        {
            try
            {
                // A relative path gets the local folder prefixed, so "Temp/a.txt" becomes
                // "<local>\Temp\a.txt"; a path already starting with the folder path is left as
                // is.
                if (!path.StartsWith(_localFolder.Path))
                    path = string.Format("{0}\\{1}", _localFolder.Path, path);

                // Forward slashes are turned into backslashes only after prefixing, so mixed
                // separators in the input end up uniform.
                path = path.Replace("/", "\\");

                var file = await StorageFile.GetFileFromPathAsync(path);
                return file;
            }
            catch (FileNotFoundException)
            {
                // A missing file yields null rather than an exception, which the delete and read
                // methods rely on. Other exceptions still propagate.
                return null;
            }
        }

        /// <summary>
        /// Same result as the public overload, reduced to the saved file's full path, or null when
        /// nothing was saved.
        /// </summary>
        async Task<string> IFilesService.SaveFileAsync(byte[] bytes, string path)
        {
            var file = await SaveFileAsync(bytes, path);

            return file == null ? null : file.Path;
        }

        async Task<string> IFilesService.SaveFileAsync(string text, string path)
        {
            var file = await SaveFileAsync(text, path);

            return file == null ? null : file.Path;
        }

        public async Task<StorageFile> SaveFileAsync(byte[] bytes, string path)
        {
            try
            {
                // This method does not take the lock itself, which lets the locked methods call it
                // without waiting on the non-reentrant semaphore.
                await _asyncLock.WaitAsync();

                // A null or empty path, or null bytes, returns null without touching storage,
                // though the lock is still released in finally.
                if (string.IsNullOrEmpty(path) || bytes == null)
                {
                    return null;
                }

                var file = await CreateFileAsync(_localFolder, path);

                await FileIO.WriteBytesAsync(file, bytes);

                return file;
            }
            catch
            {
                return null;
            }
            finally
            {
                _asyncLock.Release();
            }
        }

        public async Task<StorageFile> SaveFileAsync(string text, string path)
        {
            try
            {
                await _asyncLock.WaitAsync();

                // Unlike the byte version, empty text is rejected too, so an empty text file
                // cannot be written through this method.
                if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(text))
                {
                    return null;
                }

                var file = await CreateFileAsync(_localFolder, path);

                await FileIO.WriteTextAsync(file, text);

                return file;
            }
            catch
            {
                return null;
            }
            finally
            {
                _asyncLock.Release();
            }
        }

        /// <summary>
        /// Удалить файл
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public async Task DeleteFileAsync(string path)
        {
            try
            {
                await _asyncLock.WaitAsync();

                // A missing file is silently ignored, but errors from the delete itself are not
                // caught and reach the caller.
                var file = await GetFileFromLocalAsync(path);
                if (file != null)
                    await file.DeleteAsync(StorageDeleteOption.PermanentDelete);
            }
            finally
            {
                _asyncLock.Release();
            }
        }

        /// <summary>
        /// Очистить директорию
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public async Task DeleteDirectoryAsync(string directory)
        {
            try
            {
                await _asyncLock.WaitAsync();

                try
                {
                    // The directory name is always prefixed with the local folder path, unlike
                    // file paths, which may already be absolute. The folder itself is removed with
                    // its contents, and a missing folder is ignored.
                    var directoryItem = await StorageFolder.GetFolderFromPathAsync(string.Format("{0}\\{1}", _localFolder.Path, directory));
                    if (directoryItem != null)
                        await directoryItem.DeleteAsync(StorageDeleteOption.PermanentDelete);
                }
                catch (FileNotFoundException)
                {

                }
            }
            finally
            {
                _asyncLock.Release();
            }
        }

        /// <summary>
        /// Метод для чтения из текстового файла.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public async Task<string> ReadTextFileAsync(string path)
        {
            try
            {
                await _asyncLock.WaitAsync();

                var storageFile = await GetFileFromLocalAsync(path);
                // A missing file reads as an empty string, so callers cannot tell it apart from an
                // empty file.
                if (storageFile == null) return string.Empty;

                return await FileIO.ReadTextAsync(storageFile);
            }
            finally
            {
                _asyncLock.Release();
            }
        }

        private static async Task<StorageFile> CreateFileAsync(StorageFolder folder, string path)
        {
            if (folder == null)
                return null;

            // After an absolute path is stripped, a leading separator remains, which the split
            // below discards as an empty entry.
            if (path.StartsWith(folder.Path))
                path = path.Substring(folder.Path.Length);

            // For "Temp/img/a.png" this gives ["Temp", "img", "a.png"]. Every item but the last
            // becomes a nested folder.
            var pathItems = path.Split(new [] { "/", "\\" }, StringSplitOptions.RemoveEmptyEntries);

            // OpenIfExists reuses existing folders, so saving into an existing tree only descends
            // into it.
            foreach (var item in pathItems.Take(pathItems.Length - 1))
            {
                folder = await folder.CreateFolderAsync(item, CreationCollisionOption.OpenIfExists);
            }

            var fileName = pathItems.LastOrDefault();
            // ReplaceExisting overwrites any file already at that name, so each save replaces the
            // previous content.
            return await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
        }
    }
}
