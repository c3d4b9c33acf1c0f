/*
 * Keeps a local cache of images. Get first looks up a stored local path under the key, or under
 * the URL when no key is given. On a miss it downloads the image over https, saves the bytes to a
 * new file and records the key with its path. At most three Get calls run their bodies at once.
 * LazyImage shows a default image until its background Get completes, then raises a change
 * notification for Url. Delete and Clean remove both the stored record and its file.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Core.Services;
using Jaltario.RequestManagers.Erib;
using ModelBase = Jaltario.Common.Models.ModelBase;

namespace Jaltario.Common.Image
{
    public class ImageManager : IImageManager, Core.Interfaces.ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IFilesService _fileService;
        private readonly IImagesDataSource _imagesDataSource;
        /// <summary>
        /// Starts with 3 free slots and a maximum of 3, so a fourth Get waits until one finishes.
        /// </summary>
        private readonly SemaphoreSlim _asyncLock = new SemaphoreSlim(3, 3);

        public ImageManager(IEribRequestManager eribRequestManager, IFilesService fileService,
            IImagesDataSource imagesDataSource)
        {
            _eribRequestManager = eribRequestManager;
            _fileService = fileService;
            _imagesDataSource = imagesDataSource;
        }

        public ILazyImage CreateLazyImage(string url, string defaultImage)
        {
            return new LazyImage(this, url, defaultImage);
        }

        /// <summary>
        /// The dynamic URL is tried only when the static one yields null. Both calls use the same
        /// key, so a given key maps to whichever image succeeded first.
        /// </summary>
        public async Task<string> Get(IImageUrlsProvider urlsProvider, string key = null)
        {
            if (urlsProvider == null)
            {
                return null;
            }

            var imagePath = await Get(urlsProvider.StaticImageUrl, key);
            return imagePath ?? await Get(urlsProvider.DynamicImageUrl, key);
        }

        public async Task<string> Get(string url, string key = null)
        {
            try
            {
                await _asyncLock.WaitAsync();

                var localImage = await _imagesDataSource.Get(key ?? url);
                if (localImage != null)
                {
                    Log.Debug($"Finded local path: {localImage.LocalPath}");
                    return localImage.LocalPath;
                }

                Uri uri;
                // Null, relative or non-https URLs skip the download, and the method returns null.
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Scheme == "https")
                {
                    var imageResult = await _eribRequestManager.ImageDownload(url);
                    // A download counts as successful only when the status code is 0 and content
                    // is present.
                    if (imageResult.Status.Code == 0 && imageResult.Content != null)
                    {
                        var localPath = await Set(key ?? url, imageResult.Content);
                        return localPath;
                    }
                }

                return null;
            }
            finally
            {
                // Runs on every exit, including the cache-hit return and exceptions, so the slot
                // is always handed back.
                _asyncLock.Release();
            }
        }

        /// <summary>
        /// Сохраняет фаил и записывает информацию в базу
        /// </summary>
        public async Task<string> Set(string key, byte[] imageData)
        {
            // A fresh GUID name means each save writes a new file, even when the key is already
            // cached.
            var resultImageFile = string.Format("CachedImages\\{0}", Guid.NewGuid());

            var localImagePath = await _fileService.SaveFileAsync(imageData, resultImageFile);

            // If the save returns no path, nothing is recorded and the caller gets null.
            if (localImagePath != null)
            {
                await _imagesDataSource.Set(key, localImagePath);
                Log.Debug($"Saved local path: {localImagePath}");
                return localImagePath;
            }

            return null;
        }

        public async Task Delete(string key)
        {
            var item = await _imagesDataSource.Get(key);
            if (item != null)
            {
                // The record is removed before the file, so a later Get no longer finds the path.
                await _imagesDataSource.Delete(item);
                await _fileService.DeleteFileAsync(item.LocalPath);
            }
        }

        public async void Clean(Core.Interfaces.CleaningState state)
        {
            // Any state at Light or above wipes every cached image; lower states leave the cache
            // alone.
            if (state >= Core.Interfaces.CleaningState.Light)
            {
                var items = await _imagesDataSource.GetAll();

                foreach (var item in items)
                {
                    await _imagesDataSource.Delete(item);
                    await _fileService.DeleteFileAsync(item.LocalPath);
                }
            }
        }

        private class LazyImage : ModelBase, ILazyImage
        {
            private readonly IImageManager _imageManager;
            private readonly string _serverImageUrl;
            private readonly string _defaultImage;
            private string _localUrl;
            /// <summary>
            /// Ensures at most one load per instance.
            /// </summary>
            private bool _loadIsStarted;

            public string Url
            {
                get
                {
                    // While _localUrl is null, readers get the default image.
                    if (_localUrl == null)
                    {
                        if (!_loadIsStarted)
                        {
                            Load();
                        }
                        return _defaultImage;
                    }
                    return _localUrl;
                }
            }

            protected internal LazyImage(IImageManager imageManager, string url, string defaultImage)
            {
                _imageManager = imageManager;
                _serverImageUrl = url;
                _defaultImage = defaultImage;
            }

            private async void Load()
            {
                // Set before the await, so reads of Url during a pending download don't start
                // another load.
                _loadIsStarted = true;
                var loadedUrl = await _imageManager.Get(_serverImageUrl);
                // Falling back to the default keeps Url from reverting to a download attempt. If
                // the default is itself null, the flag still prevents a retry.
                _localUrl = loadedUrl ?? _defaultImage;
                // Tells bindings to re-read Url, which now returns the cached path or the default.
                NotifyOfPropertyChange("Url");
            }
        }
    }
}
