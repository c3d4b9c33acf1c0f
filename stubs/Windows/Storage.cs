// Stand-in for the WinRT Windows.Storage (application data settings and folders, files, FileIO,
// KnownFolders) and Windows.Storage.Pickers; hands on to System.IO under the local data folder named by
// the JALTARIO_DATA environment variable (default ~/.jaltario), settings kept as JSON files there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Foundation;
using UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding;
using Windows.Foundation.Collections;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;

namespace Windows.Foundation.Collections
{
    public interface IPropertySet : IDictionary<string, object>
    {
    }
}

namespace Windows.Storage
{
    public enum ApplicationDataCreateDisposition
    {
        Always = 0,
        Existing = 1
    }

    public enum ApplicationDataLocality
    {
        Local = 0,
        Roaming = 1,
        Temporary = 2
    }

    public enum CreationCollisionOption
    {
        GenerateUniqueName = 0,
        ReplaceExisting = 1,
        FailIfExists = 2,
        OpenIfExists = 3
    }

    public enum NameCollisionOption
    {
        GenerateUniqueName = 0,
        ReplaceExisting = 1,
        FailIfExists = 2
    }

    public enum StorageDeleteOption
    {
        Default = 0,
        PermanentDelete = 1
    }

    public enum FileAccessMode
    {
        Read = 0,
        ReadWrite = 1
    }

    /// <summary>
    /// The app's data: settings containers and folders under the local data folder.
    /// </summary>
    public sealed class ApplicationData
    {
        private static readonly object CurrentLock = new object();
        private static ApplicationData _current;

        private readonly string _root;
        private ApplicationDataContainer _localSettings;
        private ApplicationDataContainer _roamingSettings;

        private ApplicationData(string root)
        {
            _root = root;
        }

        /// <summary>
        /// The folder every piece of app data lives under: $JALTARIO_DATA, else ~/.jaltario.
        /// </summary>
        internal static string DataRoot
        {
            get
            {
                var configured = Environment.GetEnvironmentVariable("JALTARIO_DATA");
                if (!string.IsNullOrEmpty(configured))
                    return Path.GetFullPath(configured);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jaltario");
            }
        }

        public static ApplicationData Current
        {
            get
            {
                lock (CurrentLock)
                {
                    return _current ?? (_current = new ApplicationData(DataRoot));
                }
            }
        }

        public ApplicationDataContainer LocalSettings
        {
            get
            {
                lock (CurrentLock)
                {
                    return _localSettings ?? (_localSettings = SettingsStore.Open(Path.Combine(_root, "Settings", "local.json"), ApplicationDataLocality.Local));
                }
            }
        }

        public ApplicationDataContainer RoamingSettings
        {
            get
            {
                lock (CurrentLock)
                {
                    // Roaming settings here are only a second local JSON file under the data
                    // folder; unlike Windows, nothing is ever synchronised to other devices and no
                    // roaming quota applies.
                    return _roamingSettings ?? (_roamingSettings = SettingsStore.Open(Path.Combine(_root, "Settings", "roaming.json"), ApplicationDataLocality.Roaming));
                }
            }
        }

        public StorageFolder LocalFolder => StorageFolder.Ensure(Path.Combine(_root, "LocalState"));

        public StorageFolder RoamingFolder => StorageFolder.Ensure(Path.Combine(_root, "RoamingState"));

        /// <summary>
        /// This is a plain folder that this stub never empties, whereas Windows may clear an app's
        /// temporary folder on its own at any time.
        /// </summary>
        public StorageFolder TemporaryFolder => StorageFolder.Ensure(Path.Combine(_root, "TempState"));
    }

    /// <summary>
    /// A named settings container; its values and sub-containers are written to the store's file
    /// on every change.
    /// </summary>
    public sealed class ApplicationDataContainer : IDisposable
    {
        private readonly SettingsStore _store;
        private readonly Dictionary<string, ApplicationDataContainer> _containers = new Dictionary<string, ApplicationDataContainer>();

        internal ApplicationDataContainer(SettingsStore store, string name, ApplicationDataLocality locality)
        {
            _store = store;
            Name = name;
            Locality = locality;
            Values = new ApplicationDataContainerSettings(store);
        }

        public string Name { get; }

        public ApplicationDataLocality Locality { get; }

        public IPropertySet Values { get; }

        public IReadOnlyDictionary<string, ApplicationDataContainer> Containers
        {
            get
            {
                lock (_store.Sync)
                {
                    return new Dictionary<string, ApplicationDataContainer>(_containers);
                }
            }
        }

        internal Dictionary<string, ApplicationDataContainer> ContainerMap => _containers;

        internal SettingsStore Store => _store;

        internal ApplicationDataContainerSettings Settings => (ApplicationDataContainerSettings)Values;

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("The container name is empty.", nameof(name));
            lock (_store.Sync)
            {
                ApplicationDataContainer container;
                if (_containers.TryGetValue(name, out container))
                    return container;
                if (disposition == ApplicationDataCreateDisposition.Existing)
                    throw new ArgumentException($"The container '{name}' does not exist.", nameof(name));
                container = new ApplicationDataContainer(_store, name, Locality);
                _containers.Add(name, container);
                _store.Save();
                return container;
            }
        }

        public void DeleteContainer(string name)
        {
            lock (_store.Sync)
            {
                if (_containers.Remove(name))
                    _store.Save();
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The values of a container. Only WinRT-storable values (numbers, bool, char, string, Guid,
    /// DateTimeOffset, TimeSpan, byte arrays and string arrays) are accepted.
    /// </summary>
    public sealed class ApplicationDataContainerSettings : IPropertySet
    {
        private readonly SettingsStore _store;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal ApplicationDataContainerSettings(SettingsStore store)
        {
            _store = store;
        }

        internal Dictionary<string, object> Map => _values;

        public object this[string key]
        {
            get
            {
                lock (_store.Sync)
                {
                    object value;
                    return _values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                lock (_store.Sync)
                {
                    if (value == null)
                    {
                        _values.Remove(key);
                    }
                    else
                    {
                        // Composite values and arrays other than byte and string arrays are
                        // refused here, although Windows application settings accept
                        // ApplicationDataCompositeValue and arrays of the storable value types;
                        // the Windows size limit per setting is also not checked.
                        SettingsStore.CheckStorable(value);
                        _values[key] = value;
                    }
                    _store.Save();
                }
            }
        }

        public ICollection<string> Keys
        {
            get { lock (_store.Sync) { return _values.Keys.ToList(); } }
        }

        public ICollection<object> Values
        {
            get { lock (_store.Sync) { return _values.Values.ToList(); } }
        }

        public int Count
        {
            get { lock (_store.Sync) { return _values.Count; } }
        }

        public bool IsReadOnly => false;

        public void Add(string key, object value)
        {
            lock (_store.Sync)
            {
                if (_values.ContainsKey(key))
                    throw new ArgumentException($"The key '{key}' already exists.", nameof(key));
                this[key] = value;
            }
        }

        public void Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        public bool ContainsKey(string key)
        {
            lock (_store.Sync)
            {
                return _values.ContainsKey(key);
            }
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            lock (_store.Sync)
            {
                object value;
                return _values.TryGetValue(item.Key, out value) && Equals(value, item.Value);
            }
        }

        public bool Remove(string key)
        {
            lock (_store.Sync)
            {
                var removed = _values.Remove(key);
                if (removed)
                    _store.Save();
                return removed;
            }
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            return Contains(item) && Remove(item.Key);
        }

        public bool TryGetValue(string key, out object value)
        {
            lock (_store.Sync)
            {
                return _values.TryGetValue(key, out value);
            }
        }

        public void Clear()
        {
            lock (_store.Sync)
            {
                _values.Clear();
                _store.Save();
            }
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            lock (_store.Sync)
            {
                ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, arrayIndex);
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            lock (_store.Sync)
            {
                return _values.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Keeps one settings tree (root container, values, sub-containers) in a JSON file; each value
    /// is stored with its type so it reads back as the same .NET type.
    /// </summary>
    internal sealed class SettingsStore
    {
        private readonly string _file;

        private SettingsStore(string file)
        {
            _file = file;
        }

        public object Sync { get; } = new object();

        public ApplicationDataContainer Root { get; private set; }

        public static ApplicationDataContainer Open(string file, ApplicationDataLocality locality)
        {
            var store = new SettingsStore(file);
            store.Root = new ApplicationDataContainer(store, string.Empty, locality);
            if (File.Exists(file))
            {
                using (var document = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    Load(document.RootElement, store.Root);
                }
            }
            return store.Root;
        }

        private static void Load(JsonElement element, ApplicationDataContainer container)
        {
            JsonElement values;
            if (element.TryGetProperty("values", out values))
            {
                foreach (var property in values.EnumerateObject())
                    container.Settings.Map[property.Name] = ReadValue(property.Value);
            }
            JsonElement containers;
            if (element.TryGetProperty("containers", out containers))
            {
                foreach (var property in containers.EnumerateObject())
                {
                    var child = new ApplicationDataContainer(container.Store, property.Name, container.Locality);
                    container.ContainerMap[property.Name] = child;
                    Load(property.Value, child);
                }
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            var temp = _file + ".tmp";
            using (var stream = File.Create(temp))
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                Write(writer, Root);
            }
            File.Move(temp, _file, true);
        }

        private static void Write(Utf8JsonWriter writer, ApplicationDataContainer container)
        {
            writer.WriteStartObject();
            writer.WriteStartObject("values");
            foreach (var pair in container.Settings.Map)
            {
                writer.WritePropertyName(pair.Key);
                WriteValue(writer, pair.Value);
            }
            writer.WriteEndObject();
            writer.WriteStartObject("containers");
            foreach (var pair in container.ContainerMap)
            {
                writer.WritePropertyName(pair.Key);
                Write(writer, pair.Value);
            }
            writer.WriteEndObject();
            writer.WriteEndObject();
        }

        private static readonly Type[] StorableTypes =
        {
            typeof(string), typeof(bool), typeof(char), typeof(byte), typeof(short), typeof(ushort), typeof(int),
            typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(Guid),
            typeof(DateTimeOffset), typeof(TimeSpan), typeof(byte[]), typeof(string[])
        };

        public static void CheckStorable(object value)
        {
            if (!StorableTypes.Contains(value.GetType()))
                throw new ArgumentException($"Data of type {value.GetType().FullName} is not supported in application settings.");
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            writer.WriteStartObject();
            writer.WriteString("type", value.GetType().Name);
            string text;
            if (value is byte[])
                text = Convert.ToBase64String((byte[])value);
            else if (value is string[])
                text = JsonSerializer.Serialize((string[])value);
            else if (value is DateTimeOffset)
                text = ((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture);
            else if (value is TimeSpan)
                text = ((TimeSpan)value).Ticks.ToString(CultureInfo.InvariantCulture);
            else if (value is double)
                text = ((double)value).ToString("R", CultureInfo.InvariantCulture);
            else if (value is float)
                text = ((float)value).ToString("R", CultureInfo.InvariantCulture);
            else
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            writer.WriteString("value", text);
            writer.WriteEndObject();
        }

        private static object ReadValue(JsonElement element)
        {
            var type = element.GetProperty("type").GetString();
            var text = element.GetProperty("value").GetString();
            var c = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "String": return text;
                case "Boolean": return bool.Parse(text);
                case "Char": return text[0];
                case "Byte": return byte.Parse(text, c);
                case "Int16": return short.Parse(text, c);
                case "UInt16": return ushort.Parse(text, c);
                case "Int32": return int.Parse(text, c);
                case "UInt32": return uint.Parse(text, c);
                case "Int64": return long.Parse(text, c);
                case "UInt64": return ulong.Parse(text, c);
                case "Single": return float.Parse(text, c);
                case "Double": return double.Parse(text, c);
                case "Guid": return Guid.Parse(text);
                case "DateTimeOffset": return DateTimeOffset.Parse(text, c, DateTimeStyles.RoundtripKind);
                case "TimeSpan": return TimeSpan.FromTicks(long.Parse(text, c));
                case "Byte[]": return Convert.FromBase64String(text);
                case "String[]": return JsonSerializer.Deserialize<string[]>(text);
                default: return text;
            }
        }
    }

    public interface IStorageItem
    {
        string Name { get; }
        string Path { get; }
        DateTimeOffset DateCreated { get; }
        IAsyncAction DeleteAsync();
        IAsyncAction DeleteAsync(StorageDeleteOption option);
    }

    public interface IStorageFile : IStorageItem, IRandomAccessStreamReference
    {
        string FileType { get; }
        string ContentType { get; }
    }

    public interface IStorageFolder : IStorageItem
    {
    }

    /// <summary>
    /// Maps the Windows-style paths the app builds ("C:\x" style separators) to this machine.
    /// </summary>
    internal static class LocalPath
    {
        public static string Normalize(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (global::System.IO.Path.DirectorySeparatorChar == '/')
                path = path.Replace('\\', '/');
            return global::System.IO.Path.GetFullPath(path);
        }

        public static string Child(string folder, string name)
        {
            if (global::System.IO.Path.DirectorySeparatorChar == '/')
                name = name.Replace('\\', '/');
            return global::System.IO.Path.GetFullPath(global::System.IO.Path.Combine(folder, name));
        }

        public static string UniqueName(string folder, string name)
        {
            var stem = global::System.IO.Path.GetFileNameWithoutExtension(name);
            var extension = global::System.IO.Path.GetExtension(name);
            for (var i = 2; ; i++)
            {
                var candidate = $"{stem} ({i}){extension}";
                var full = global::System.IO.Path.Combine(folder, candidate);
                if (!File.Exists(full) && !Directory.Exists(full))
                    return candidate;
            }
        }
    }

    public sealed class StorageFolder : IStorageFolder
    {
        private StorageFolder(string path)
        {
            Path = path;
        }

        internal static StorageFolder Ensure(string path)
        {
            Directory.CreateDirectory(path);
            return new StorageFolder(global::System.IO.Path.GetFullPath(path));
        }

        public string Path { get; }

        public string Name => global::System.IO.Path.GetFileName(Path.TrimEnd(global::System.IO.Path.DirectorySeparatorChar));

        public string DisplayName => Name;

        public DateTimeOffset DateCreated => new DateTimeOffset(Directory.GetCreationTime(Path));

        public StorageItemContentProperties Properties => new StorageItemContentProperties(Path);

        public static IAsyncOperation<StorageFolder> GetFolderFromPathAsync(string path)
        {
            return AsyncOps.Run(() =>
            {
                var full = LocalPath.Normalize(path);
                if (!Directory.Exists(full))
                    throw new FileNotFoundException("The system cannot find the file specified.", full);
                return new StorageFolder(full);
            });
        }

        public IAsyncOperation<StorageFolder> CreateFolderAsync(string desiredName)
        {
            return CreateFolderAsync(desiredName, CreationCollisionOption.FailIfExists);
        }

        public IAsyncOperation<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            return AsyncOps.Run(() =>
            {
                var full = LocalPath.Child(Path, desiredName);
                if (Directory.Exists(full))
                {
                    switch (options)
                    {
                        case CreationCollisionOption.FailIfExists:
                            throw new IOException($"Cannot create a folder when that folder already exists: {full}");
                        case CreationCollisionOption.ReplaceExisting:
                            Directory.Delete(full, true);
                            break;
                        case CreationCollisionOption.GenerateUniqueName:
                            full = global::System.IO.Path.Combine(Path, LocalPath.UniqueName(Path, desiredName));
                            break;
                    }
                }
                Directory.CreateDirectory(full);
                return new StorageFolder(full);
            });
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName)
        {
            return CreateFileAsync(desiredName, CreationCollisionOption.FailIfExists);
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return AsyncOps.Run(() =>
            {
                var full = LocalPath.Child(Path, desiredName);
                if (File.Exists(full))
                {
                    switch (options)
                    {
                        case CreationCollisionOption.FailIfExists:
                            throw new IOException($"Cannot create a file when that file already exists: {full}");
                        case CreationCollisionOption.OpenIfExists:
                            return new StorageFile(full);
                        case CreationCollisionOption.GenerateUniqueName:
                            full = global::System.IO.Path.Combine(Path, LocalPath.UniqueName(Path, desiredName));
                            break;
                    }
                }
                Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(full));
                File.WriteAllBytes(full, new byte[0]);
                return new StorageFile(full);
            });
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            return AsyncOps.Run(() =>
            {
                var full = LocalPath.Child(Path, name);
                if (!File.Exists(full))
                    throw new FileNotFoundException("The system cannot find the file specified.", full);
                return new StorageFile(full);
            });
        }

        public IAsyncOperation<StorageFolder> GetFolderAsync(string name)
        {
            return AsyncOps.Run(() =>
            {
                var full = LocalPath.Child(Path, name);
                if (!Directory.Exists(full))
                    throw new FileNotFoundException("The system cannot find the file specified.", full);
                return new StorageFolder(full);
            });
        }

        public IAsyncOperation<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            return AsyncOps.Run<IReadOnlyList<StorageFile>>(() =>
                Directory.GetFiles(Path).OrderBy(f => f, StringComparer.Ordinal).Select(f => new StorageFile(f)).ToList());
        }

        public IAsyncOperation<IReadOnlyList<StorageFolder>> GetFoldersAsync()
        {
            return AsyncOps.Run<IReadOnlyList<StorageFolder>>(() =>
                Directory.GetDirectories(Path).OrderBy(f => f, StringComparer.Ordinal).Select(f => new StorageFolder(f)).ToList());
        }

        public IAsyncAction DeleteAsync()
        {
            return DeleteAsync(StorageDeleteOption.Default);
        }

        /// <summary>
        /// The option is ignored and the folder is always deleted permanently with everything
        /// inside it; on Windows, Default moves the item to the Recycle Bin and only
        /// PermanentDelete removes it outright.
        /// </summary>
        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            return AsyncOps.Action(() => Directory.Delete(Path, true));
        }
    }

    public sealed class StorageFile : IStorageFile, IRandomAccessStreamReference
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string Name => global::System.IO.Path.GetFileName(Path);

        public string DisplayName => global::System.IO.Path.GetFileNameWithoutExtension(Path);

        public string FileType => global::System.IO.Path.GetExtension(Path);

        public string ContentType => ContentTypes.For(FileType);

        public DateTimeOffset DateCreated => new DateTimeOffset(File.GetCreationTime(Path));

        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path)
        {
            return AsyncOps.Run(() =>
            {
                var full = LocalPath.Normalize(path);
                if (!File.Exists(full))
                    throw new FileNotFoundException("The system cannot find the file specified.", full);
                return new StorageFile(full);
            });
        }

        /// <summary>
        /// ms-appx:/// reads from the app's folder (next to the assembly), ms-appdata:///local/ etc.
        /// from the data folders.
        /// </summary>
        public static IAsyncOperation<StorageFile> GetFileFromApplicationUriAsync(Uri uri)
        {
            return AsyncOps.Run(() =>
            {
                string root;
                var relative = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
                if (uri.Scheme == "ms-appx")
                {
                    root = AppContext.BaseDirectory;
                }
                else if (uri.Scheme == "ms-appdata")
                {
                    var slash = relative.IndexOf('/');
                    var area = slash < 0 ? relative : relative.Substring(0, slash);
                    relative = slash < 0 ? string.Empty : relative.Substring(slash + 1);
                    switch (area)
                    {
                        case "local": root = ApplicationData.Current.LocalFolder.Path; break;
                        case "roaming": root = ApplicationData.Current.RoamingFolder.Path; break;
                        case "temp": root = ApplicationData.Current.TemporaryFolder.Path; break;
                        default: throw new ArgumentException("Value does not fall within the expected range.", nameof(uri));
                    }
                }
                else
                {
                    throw new ArgumentException("Value does not fall within the expected range.", nameof(uri));
                }
                var full = LocalPath.Child(root, relative);
                if (!File.Exists(full))
                    throw new FileNotFoundException("The system cannot find the file specified.", full);
                return new StorageFile(full);
            });
        }

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return AsyncOps.Run<IRandomAccessStream>(() => new FileRandomAccessStream(OpenStream(accessMode), ContentType));
        }

        public IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync()
        {
            return AsyncOps.Run<IRandomAccessStreamWithContentType>(() => new FileRandomAccessStream(OpenStream(FileAccessMode.Read), ContentType));
        }

        internal FileStream OpenStream(FileAccessMode accessMode)
        {
            return accessMode == FileAccessMode.Read
                ? new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)
                : new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }

        public IAsyncOperation<StorageFile> CopyAsync(IStorageFolder destinationFolder, string desiredNewName, NameCollisionOption option)
        {
            return AsyncOps.Run(() =>
            {
                var target = LocalPath.Child(destinationFolder.Path, desiredNewName);
                if (File.Exists(target) && option == NameCollisionOption.GenerateUniqueName)
                    target = global::System.IO.Path.Combine(destinationFolder.Path, LocalPath.UniqueName(destinationFolder.Path, desiredNewName));
                File.Copy(Path, target, option == NameCollisionOption.ReplaceExisting);
                return new StorageFile(target);
            });
        }

        public IAsyncOperation<BasicProperties> GetBasicPropertiesAsync()
        {
            return AsyncOps.Run(() => new BasicProperties(new FileInfo(Path)));
        }

        public IAsyncAction DeleteAsync()
        {
            return DeleteAsync(StorageDeleteOption.Default);
        }

        /// <summary>
        /// The option is ignored and the file is always deleted permanently, whereas on Windows
        /// Default sends it to the Recycle Bin.
        /// </summary>
        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            return AsyncOps.Action(() =>
            {
                if (!File.Exists(Path))
                    throw new FileNotFoundException("The system cannot find the file specified.", Path);
                File.Delete(Path);
            });
        }
    }

    internal static class ContentTypes
    {
        /// <summary>
        /// Only these few extensions map to a MIME type and all others give
        /// application/octet-stream, whereas Windows looks the content type up from the system's
        /// registered file types.
        /// </summary>
        public static string For(string extension)
        {
            switch ((extension ?? string.Empty).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".bmp": return "image/bmp";
                case ".gif": return "image/gif";
                case ".txt": return "text/plain";
                case ".xml": return "text/xml";
                case ".json": return "application/json";
                case ".pdf": return "application/pdf";
                default: return "application/octet-stream";
            }
        }
    }

    /// <summary>
    /// Reads and writes whole files as text, bytes or buffers.
    /// </summary>
    public static class FileIO
    {
        public static IAsyncOperation<string> ReadTextAsync(IStorageFile file)
        {
            return AsyncOps.From(File.ReadAllTextAsync(file.Path, Encoding.UTF8));
        }

        public static IAsyncOperation<string> ReadTextAsync(IStorageFile file, UnicodeEncoding encoding)
        {
            return AsyncOps.From(File.ReadAllTextAsync(file.Path, StreamOps.GetEncoding(encoding)));
        }

        public static IAsyncOperation<IList<string>> ReadLinesAsync(IStorageFile file)
        {
            return AsyncOps.From(ReadLines(file.Path));
        }

        private static async Task<IList<string>> ReadLines(string path)
        {
            return (await File.ReadAllLinesAsync(path, Encoding.UTF8).ConfigureAwait(false)).ToList();
        }

        public static IAsyncAction WriteTextAsync(IStorageFile file, string contents)
        {
            return AsyncOps.Action(File.WriteAllTextAsync(file.Path, contents, new UTF8Encoding(false)));
        }

        public static IAsyncAction WriteTextAsync(IStorageFile file, string contents, UnicodeEncoding encoding)
        {
            return AsyncOps.Action(File.WriteAllTextAsync(file.Path, contents, StreamOps.GetEncoding(encoding)));
        }

        public static IAsyncAction AppendTextAsync(IStorageFile file, string contents)
        {
            return AsyncOps.Action(File.AppendAllTextAsync(file.Path, contents, new UTF8Encoding(false)));
        }

        public static IAsyncAction WriteBytesAsync(IStorageFile file, byte[] buffer)
        {
            return AsyncOps.Action(File.WriteAllBytesAsync(file.Path, buffer));
        }

        public static IAsyncOperation<IBuffer> ReadBufferAsync(IStorageFile file)
        {
            return AsyncOps.From(ReadBuffer(file.Path));
        }

        private static async Task<IBuffer> ReadBuffer(string path)
        {
            return Streams.Buffer.Of(await File.ReadAllBytesAsync(path).ConfigureAwait(false));
        }

        public static IAsyncAction WriteBufferAsync(IStorageFile file, IBuffer buffer)
        {
            return AsyncOps.Action(File.WriteAllBytesAsync(file.Path, Streams.Buffer.From(buffer).ToArray()));
        }
    }

    /// <summary>
    /// The user's libraries, kept as folders under the local data folder.
    /// </summary>
    public static class KnownFolders
    {
        /// <summary>
        /// These are ordinary folders created under the app's data folder, not the user's real
        /// libraries, and no library capability is needed to reach them as it is on Windows.
        /// </summary>
        public static StorageFolder PicturesLibrary => StorageFolder.Ensure(Path.Combine(ApplicationData.DataRoot, "Pictures"));

        public static StorageFolder SavedPictures => StorageFolder.Ensure(Path.Combine(ApplicationData.DataRoot, "Pictures", "Saved Pictures"));

        public static StorageFolder CameraRoll => StorageFolder.Ensure(Path.Combine(ApplicationData.DataRoot, "Pictures", "Camera Roll"));

        public static StorageFolder DocumentsLibrary => StorageFolder.Ensure(Path.Combine(ApplicationData.DataRoot, "Documents"));
    }
}

namespace Windows.Storage.FileProperties
{
    public sealed class BasicProperties
    {
        internal BasicProperties(FileInfo info)
        {
            Size = (ulong)info.Length;
            DateModified = new DateTimeOffset(info.LastWriteTime);
            ItemDate = new DateTimeOffset(info.CreationTime);
        }

        public ulong Size { get; }
        public DateTimeOffset DateModified { get; }
        public DateTimeOffset ItemDate { get; }
    }

    /// <summary>
    /// Property lookups of a storage item; System.FreeSpace and System.Capacity come from the drive
    /// that holds it.
    /// </summary>
    public sealed class StorageItemContentProperties
    {
        private readonly string _path;

        internal StorageItemContentProperties(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Only System.FreeSpace and System.Capacity are answered, read from the drive holding the
        /// item; any other property name is quietly left out of the result, unlike Windows, which
        /// can fetch the many other system properties.
        /// </summary>
        public IAsyncOperation<IDictionary<string, object>> RetrievePropertiesAsync(IEnumerable<string> propertiesToRetrieve)
        {
            return AsyncOps.Run<IDictionary<string, object>>(() =>
            {
                var result = new Dictionary<string, object>();
                var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(_path)));
                foreach (var name in propertiesToRetrieve)
                {
                    switch (name)
                    {
                        case "System.FreeSpace":
                            result[name] = (ulong)drive.AvailableFreeSpace;
                            break;
                        case "System.Capacity":
                            result[name] = (ulong)drive.TotalSize;
                            break;
                    }
                }
                return result;
            });
        }
    }
}

namespace Windows.Storage.Pickers
{
    public enum PickerLocationId
    {
        DocumentsLibrary = 0,
        ComputerFolder = 1,
        Desktop = 2,
        Downloads = 3,
        HomeGroup = 4,
        MusicLibrary = 5,
        PicturesLibrary = 6,
        VideosLibrary = 7,
        Objects3D = 8,
        Unspecified = 9
    }

    public enum PickerViewMode
    {
        List = 0,
        Thumbnail = 1
    }

    /// <summary>
    /// Plain stand-in for the system file picker: there is no user to pick here. A direct pick
    /// gives no file (as a cancelled pick); a pick-and-continue shows nothing, and the host hands
    /// the chosen files to the app's continuation itself.
    /// </summary>
    public sealed class FileOpenPicker
    {
        public IList<string> FileTypeFilter { get; } = new List<string>();

        public PickerLocationId SuggestedStartLocation { get; set; }

        public PickerViewMode ViewMode { get; set; }

        /// <summary>
        /// This always completes with null without showing anything, whereas the Windows picker
        /// shows a dialog and gives null only when the user cancels.
        /// </summary>
        public IAsyncOperation<StorageFile> PickSingleFileAsync()
        {
            return AsyncOps.Result<StorageFile>(null);
        }

        /// <summary>
        /// The body is empty, so no picker appears and the app is never suspended or reactivated
        /// with a result, unlike the Windows call.
        /// </summary>
        public void PickSingleFileAndContinue()
        {
        }
    }
}
