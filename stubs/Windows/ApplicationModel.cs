// Stand-in for the WinRT Windows.ApplicationModel (Package identity, .Resources ResourceLoader,
// .Contacts, .Chat, .DataTransfer, .Activation); hands on to the app assembly (version, embedded
// .resw string resources) and to the local data folder (contacts.json as the address book).
// The contact picker lists the address book for the host to choose from; the SMS screen and the
// share UI send nothing and hand what they would show to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        internal PackageId(Assembly app)
        {
            var name = app.GetName();
            var version = name.Version ?? new Version(1, 0, 0, 0);
            Name = name.Name;
            Version = new PackageVersion
            {
                Major = (ushort)Math.Max(0, version.Major),
                Minor = (ushort)Math.Max(0, version.Minor),
                Build = (ushort)Math.Max(0, version.Build),
                Revision = (ushort)Math.Max(0, version.Revision)
            };
            Publisher = app.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? string.Empty;
            FullName = $"{Name}_{version}_neutral";
            FamilyName = Name;
        }

        public string Name { get; }
        public PackageVersion Version { get; }
        public string Publisher { get; }
        public string FullName { get; }
        public string FamilyName { get; }
    }

    /// <summary>
    /// The app's package: its identity is the app assembly's name and version, its installed
    /// location the folder the program runs from.
    /// </summary>
    public sealed class Package
    {
        private static Package _current;

        private Package(Assembly app)
        {
            Id = new PackageId(app);
        }

        public static Package Current => _current ?? (_current = new Package(AppAssembly.Get()));

        public PackageId Id { get; }

        public StorageFolder InstalledLocation => StorageFolder.GetFolderFromPathAsync(AppContext.BaseDirectory).GetResults();
    }

    /// <summary>
    /// Finds the app's own assembly: the one named Jaltario when loaded, else the entry assembly.
    /// </summary>
    internal static class AppAssembly
    {
        public static Assembly Get()
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Jaltario");
            if (loaded != null)
                return loaded;
            try
            {
                return Assembly.Load("Jaltario");
            }
            catch (Exception)
            {
                return Assembly.GetEntryAssembly() ?? typeof(AppAssembly).Assembly;
            }
        }

        public static IEnumerable<Assembly> Candidates()
        {
            var list = new List<Assembly> { Get() };
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
                list.Add(entry);
            list.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            return list.Distinct();
        }
    }
}

namespace Windows.ApplicationModel
{
    /// <summary>
    /// The app is being suspended (the host raises it; nothing is deferred here: the host does not wait for a
    /// deferral handed out to be completed).
    /// </summary>
    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }

    public sealed class SuspendingOperation
    {
        public SuspendingDeferral GetDeferral()
        {
            return new SuspendingDeferral();
        }
    }

    public sealed class SuspendingDeferral
    {
        public void Complete()
        {
        }
    }
}

namespace Windows.ApplicationModel.Resources
{
    /// <summary>
    /// Reads the app's string resources from a .resw (or .resx) file: an embedded resource of the
    /// app assembly named "&lt;map&gt;.resw" (slashes in the map name may also be written as dots),
    /// or a file with that name next to the program. A missing key gives an empty string.
    /// </summary>
    public sealed class ResourceLoader
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Maps = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> _strings;

        public ResourceLoader() : this("Resources")
        {
        }

        public ResourceLoader(string name)
        {
            _strings = Load(name);
        }

        public static ResourceLoader GetForCurrentView()
        {
            return new ResourceLoader();
        }

        public static ResourceLoader GetForCurrentView(string name)
        {
            return new ResourceLoader(name);
        }

        public static ResourceLoader GetForViewIndependentUse()
        {
            return new ResourceLoader();
        }

        public static ResourceLoader GetForViewIndependentUse(string name)
        {
            return new ResourceLoader(name);
        }

        public string GetString(string resource)
        {
            if (resource == null)
                throw new ArgumentNullException(nameof(resource));
            string value;
            if (_strings.TryGetValue(resource, out value))
                return value;
            if (_strings.TryGetValue(resource.Replace('/', '.'), out value))
                return value;
            return string.Empty;
        }

        private static Dictionary<string, string> Load(string name)
        {
            lock (Maps)
            {
                Dictionary<string, string> map;
                if (!Maps.TryGetValue(name, out map))
                {
                    map = Read(name);
                    Maps[name] = map;
                }
                if (map == null)
                    throw new InvalidOperationException($"ResourceMap Not Found: {name}");
                return map;
            }
        }

        private static Dictionary<string, string> Read(string name)
        {
            using (var stream = Open(name))
            {
                if (stream == null)
                    return null;
                return XDocument.Load(stream).Root
                    .Elements("data")
                    .Where(e => e.Attribute("name") != null)
                    .GroupBy(e => (string)e.Attribute("name"))
                    .ToDictionary(g => g.Key, g => (string)g.Last().Element("value") ?? string.Empty);
            }
        }

        private static Stream Open(string name)
        {
            var dotted = name.Replace('/', '.').Replace('\\', '.');
            var wanted = new[] { name + ".resw", dotted + ".resw", name + ".resx", dotted + ".resx" };
            foreach (var assembly in ApplicationModel.AppAssembly.Candidates())
            {
                string[] resources;
                try
                {
                    resources = assembly.GetManifestResourceNames();
                }
                catch (Exception)
                {
                    continue;
                }
                var match = wanted.Select(w => resources.FirstOrDefault(r => r == w)).FirstOrDefault(r => r != null)
                    ?? wanted.Select(w => resources.FirstOrDefault(r => r.EndsWith("." + w, StringComparison.Ordinal))).FirstOrDefault(r => r != null);
                if (match != null)
                    return assembly.GetManifestResourceStream(match);
            }
            foreach (var file in wanted)
            {
                var path = Path.Combine(AppContext.BaseDirectory, file.Replace('/', Path.DirectorySeparatorChar));
                if (File.Exists(path))
                    return File.OpenRead(path);
            }
            return null;
        }
    }
}

namespace Windows.ApplicationModel.Contacts
{
    public enum ContactFieldType
    {
        Email = 0,
        PhoneNumber = 1,
        Location = 2,
        InstantMessage = 3,
        Custom = 4,
        ConnectedServiceAccount = 5,
        ImportantDate = 6,
        Address = 7,
        SignificantOther = 8,
        Notes = 9,
        Website = 10,
        JobInfo = 11
    }

    public enum ContactPhoneKind
    {
        Home = 0,
        Mobile = 1,
        Work = 2,
        Other = 3
    }

    public enum ContactStoreAccessType
    {
        AppContactsReadWrite = 0,
        AllContactsReadOnly = 1,
        AllContactsReadWrite = 2
    }

    public sealed class ContactPhone
    {
        public string Number { get; set; }
        public ContactPhoneKind Kind { get; set; }
        public string Description { get; set; }
    }

    public sealed class Contact
    {
        public string Id { get; set; }
        public string DisplayName => string.IsNullOrEmpty(Name) ? string.Join(" ", new[] { FirstName, MiddleName, LastName }.Where(n => !string.IsNullOrEmpty(n))) : Name;
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string HonorificNamePrefix { get; set; }
        public string HonorificNameSuffix { get; set; }
        public string YomiDisplayName { get; set; }
        public string YomiFamilyName { get; set; }
        public string YomiGivenName { get; set; }
        public IList<ContactPhone> Phones { get; } = new List<ContactPhone>();
        public global::Windows.Storage.Streams.IRandomAccessStreamReference Thumbnail { get; set; }
    }

    /// <summary>
    /// The phone's address book, read from contacts.json in the local data folder: an array of
    /// { "firstName", "lastName", "middleName", "name", "phones": ["+7..."], "thumbnail": "/path.png" }.
    /// No file, no contacts.
    /// </summary>
    public sealed class ContactStore
    {
        internal ContactStore()
        {
        }

        public IAsyncOperation<IReadOnlyList<Contact>> FindContactsAsync()
        {
            return AsyncOps.Run<IReadOnlyList<Contact>>(Read);
        }

        public IAsyncOperation<IReadOnlyList<Contact>> FindContactsAsync(string searchText)
        {
            return AsyncOps.Run<IReadOnlyList<Contact>>(() => Read()
                .Where(c => c.DisplayName.IndexOf(searchText ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0
                            || c.Phones.Any(p => p.Number.Contains(searchText ?? string.Empty)))
                .ToList());
        }

        internal static List<Contact> Read()
        {
            var path = Path.Combine(ApplicationData.DataRoot, "contacts.json");
            var result = new List<Contact>();
            if (!File.Exists(path))
                return result;
            using (var document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                var index = 0;
                foreach (var item in document.RootElement.EnumerateArray())
                {
                    var contact = new Contact
                    {
                        Id = (index++).ToString(),
                        Name = Text(item, "name"),
                        FirstName = Text(item, "firstName"),
                        MiddleName = Text(item, "middleName"),
                        LastName = Text(item, "lastName")
                    };
                    var thumbnail = Text(item, "thumbnail");
                    if (thumbnail.Length > 0 && File.Exists(thumbnail))
                        contact.Thumbnail = StorageFile.GetFileFromPathAsync(thumbnail).GetResults();
                    JsonElement phones;
                    if (item.TryGetProperty("phones", out phones))
                    {
                        foreach (var phone in phones.EnumerateArray())
                            contact.Phones.Add(new ContactPhone { Number = phone.GetString(), Kind = ContactPhoneKind.Mobile });
                    }
                    result.Add(contact);
                }
            }
            return result;
        }

        private static string Text(JsonElement item, string name)
        {
            JsonElement value;
            return item.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
        }
    }

    public static class ContactManager
    {
        public static IAsyncOperation<ContactStore> RequestStoreAsync()
        {
            return AsyncOps.Result(new ContactStore());
        }

        public static IAsyncOperation<ContactStore> RequestStoreAsync(ContactStoreAccessType accessType)
        {
            return AsyncOps.Result(new ContactStore());
        }
    }

    /// <summary>
    /// The contact picker UI: PickContactAsync opens it over the address book (Open lists its
    /// contacts, for the host to show) and completes with the contact the user chooses (Choose),
    /// or null when the user backs out.
    /// </summary>
    public sealed class ContactPicker
    {
        private static global::System.Threading.Tasks.TaskCompletionSource<Contact> _pick;

        public IList<ContactFieldType> DesiredFieldsWithContactFieldType { get; } = new List<ContactFieldType>();

        public string CommitButtonText { get; set; }

        /// <summary>The contacts the open picker lists; null when no picker is open.</summary>
        public static IReadOnlyList<Contact> Open { get; private set; }

        public IAsyncOperation<Contact> PickContactAsync()
        {
            Open = ContactStore.Read();
            _pick = new global::System.Threading.Tasks.TaskCompletionSource<Contact>();
            return AsyncOps.From(_pick.Task);
        }

        /// <summary>The user's choice in the open picker: one of its contacts, or null (backed out).</summary>
        public static void Choose(Contact contact)
        {
            var pick = _pick;
            Open = null;
            _pick = null;
            pick?.SetResult(contact);
        }
    }
}

namespace Windows.ApplicationModel.Chat
{
    public sealed class ChatMessage
    {
        public string Body { get; set; }

        public IList<string> Recipients { get; } = new List<string>();
    }

    /// <summary>
    /// Stand-in for the SMS compose screen: no messaging app here, so nothing is sent; the message
    /// it would show (recipients and body) goes to Shown, for the host to show.
    /// </summary>
    public static class ChatMessageManager
    {
        public static event Action<ChatMessage> Shown;

        public static IAsyncAction ShowComposeSmsMessageAsync(ChatMessage message)
        {
            Shown?.Invoke(message);
            return AsyncOps.Done();
        }
    }
}

namespace Windows.ApplicationModel.DataTransfer
{
    public sealed class DataPackagePropertySet
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public sealed class DataPackage
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public DataPackagePropertySet Properties { get; } = new DataPackagePropertySet();

        public void SetText(string value)
        {
            _data[StandardDataFormats.Text] = value;
        }

        public void SetUri(Uri value)
        {
            _data[StandardDataFormats.Uri] = value;
        }

        public void SetData(string formatId, object value)
        {
            _data[formatId] = value;
        }

        internal IReadOnlyDictionary<string, object> Contents => _data;
    }

    public static class StandardDataFormats
    {
        public static string Text => "Text";
        public static string Uri => "UniformResourceLocator";
        public static string Bitmap => "Bitmap";
        public static string StorageItems => "Shell IDList Array";
    }

    public sealed class DataRequest
    {
        public DataRequest()
        {
            Data = new DataPackage();
        }

        public DataPackage Data { get; set; }

        public DateTimeOffset Deadline { get; } = DateTimeOffset.MaxValue;

        public void FailWithDisplayText(string value)
        {
            FailureText = value;
        }

        public string FailureText { get; private set; }
    }

    public sealed class DataRequestedEventArgs
    {
        public DataRequestedEventArgs(DataRequest request)
        {
            Request = request;
        }

        public DataRequest Request { get; }
    }

    /// <summary>
    /// Stand-in for the share charm: ShowShareUI asks the app for its data package, as the
    /// system does; there is no target app here to receive it, and what the share pane would show
    /// (the package's title and text, or the app's failure text) goes to Shown, for the host to show.
    /// </summary>
    public sealed class DataTransferManager
    {
        private static readonly DataTransferManager Instance = new DataTransferManager();

        public static DataTransferManager GetForCurrentView()
        {
            return Instance;
        }

        public event TypedEventHandler<DataTransferManager, DataRequestedEventArgs> DataRequested;

        public static event Action<string, string> Shown;

        public static void ShowShareUI()
        {
            var request = new DataRequest();
            Instance.DataRequested?.Invoke(Instance, new DataRequestedEventArgs(request));
            object text;
            request.Data.Contents.TryGetValue(StandardDataFormats.Text, out text);
            Shown?.Invoke(request.Data.Properties.Title, request.FailureText ?? text as string);
        }
    }

    public static class Clipboard
    {
        private static DataPackage _content;

        public static void SetContent(DataPackage content)
        {
            _content = content;
        }

        public static DataPackage GetContent()
        {
            return _content;
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    using global::Windows.Storage;

    public enum ActivationKind
    {
        Launch = 0,
        Search = 1,
        ShareTarget = 2,
        File = 3,
        Protocol = 4,
        PickFileContinuation = 1002,
        PickSaveFileContinuation = 1003,
        PickFolderContinuation = 1004
    }

    public enum ApplicationExecutionState
    {
        NotRunning = 0,
        Running = 1,
        Suspended = 2,
        Terminated = 3,
        ClosedByUser = 4
    }

    public interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
        ApplicationExecutionState PreviousExecutionState { get; }
    }

    public interface IContinuationActivatedEventArgs : IActivatedEventArgs
    {
        Windows.Foundation.Collections.IPropertySet ContinuationData { get; }
    }

    /// <summary>
    /// A launch of the app: from its tile (no arguments) or a toast (the toast's launch string).
    /// </summary>
    public sealed class LaunchActivatedEventArgs : IActivatedEventArgs
    {
        public LaunchActivatedEventArgs(string arguments, ApplicationExecutionState previousExecutionState)
        {
            Arguments = arguments ?? string.Empty;
            PreviousExecutionState = previousExecutionState;
        }

        public string Arguments { get; }

        public ActivationKind Kind => ActivationKind.Launch;

        public ApplicationExecutionState PreviousExecutionState { get; }
    }

    public sealed class FileOpenPickerContinuationEventArgs : IContinuationActivatedEventArgs
    {
        public FileOpenPickerContinuationEventArgs(IReadOnlyList<StorageFile> files)
        {
            Files = files ?? new List<StorageFile>();
        }

        public IReadOnlyList<StorageFile> Files { get; }

        public Windows.Foundation.Collections.IPropertySet ContinuationData { get; set; }

        public ActivationKind Kind => ActivationKind.PickFileContinuation;

        public ApplicationExecutionState PreviousExecutionState => ApplicationExecutionState.Running;
    }
}
