// Stand-in for the WinRT Windows.System (VirtualKey, Launcher), Windows.System.Profile (hardware
// token) and Windows.System.Threading (ThreadPool); hands on to System.Diagnostics.Process (the
// launcher program named by JALTARIO_LAUNCHER), /etc/machine-id with SHA-256, and the .NET thread pool.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Windows.System
{
    public enum VirtualKey
    {
        None = 0,
        LeftButton = 1,
        RightButton = 2,
        Cancel = 3,
        Back = 8,
        Tab = 9,
        Enter = 13,
        Shift = 16,
        Control = 17,
        Menu = 18,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Delete = 46,
        Number0 = 48,
        Number1 = 49,
        Number2 = 50,
        Number3 = 51,
        Number4 = 52,
        Number5 = 53,
        Number6 = 54,
        Number7 = 55,
        Number8 = 56,
        Number9 = 57,
        A = 65,
        NumberPad0 = 96,
        NumberPad1 = 97,
        NumberPad2 = 98,
        NumberPad3 = 99,
        NumberPad4 = 100,
        NumberPad5 = 101,
        NumberPad6 = 102,
        NumberPad7 = 103,
        NumberPad8 = 104,
        NumberPad9 = 105,
        Decimal = 110
    }

    public sealed class LauncherOptions
    {
        public bool DisplayApplicationPicker { get; set; }
        public bool TreatAsUntrusted { get; set; }
        public string ContentType { get; set; }
    }

    /// <summary>
    /// Opens a URI or file with the program named by the JALTARIO_LAUNCHER environment variable
    /// (for example xdg-open); with none set there is no app to open it and the launch reports false.
    /// </summary>
    public static class Launcher
    {
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri)
        {
            return AsyncOps.Run(() => Launch(uri.AbsoluteUri));
        }

        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri, LauncherOptions options)
        {
            return LaunchUriAsync(uri);
        }

        public static IAsyncOperation<bool> LaunchFileAsync(IStorageFile file)
        {
            return AsyncOps.Run(() => Launch(file.Path));
        }

        public static IAsyncOperation<bool> LaunchFileAsync(IStorageFile file, LauncherOptions options)
        {
            return LaunchFileAsync(file);
        }

        private static bool Launch(string target)
        {
            var launcher = Environment.GetEnvironmentVariable("JALTARIO_LAUNCHER");
            if (string.IsNullOrEmpty(launcher))
                return false;
            var start = new ProcessStartInfo(launcher) { UseShellExecute = false };
            start.ArgumentList.Add(target);
            using (var process = Process.Start(start))
            {
                return process != null;
            }
        }
    }
}

namespace Windows.System.Profile
{
    public sealed class HardwareToken
    {
        internal HardwareToken(IBuffer id)
        {
            Id = id;
            Signature = new byte[0].AsBuffer();
            Certificate = new byte[0].AsBuffer();
        }

        public IBuffer Id { get; }
        public IBuffer Signature { get; }
        public IBuffer Certificate { get; }
    }

    /// <summary>
    /// A device id stable for this machine and app: SHA-256 of the machine id and the package name.
    /// </summary>
    public static class HardwareIdentification
    {
        public static HardwareToken GetPackageSpecificToken(IBuffer nonce)
        {
            string machine = null;
            foreach (var file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                if (File.Exists(file))
                {
                    machine = File.ReadAllText(file).Trim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(machine))
                machine = Environment.MachineName;
            var seed = machine + "|" + ApplicationModel.Package.Current.Id.Name;
            return new HardwareToken(SHA256.HashData(Encoding.UTF8.GetBytes(seed)).AsBuffer());
        }
    }
}

namespace Windows.System.Threading
{
    public delegate void WorkItemHandler(IAsyncAction operation);

    public enum WorkItemPriority
    {
        Low = -1,
        Normal = 0,
        High = 1
    }

    /// <summary>
    /// Runs work items on the .NET thread pool; the action ends when the handler returns.
    /// </summary>
    public static class ThreadPool
    {
        public static IAsyncAction RunAsync(WorkItemHandler handler)
        {
            return RunAsync(handler, WorkItemPriority.Normal);
        }

        public static IAsyncAction RunAsync(WorkItemHandler handler, WorkItemPriority priority)
        {
            var completion = new TaskCompletionSource<bool>();
            var action = completion.Task.AsAsyncAction();
            Task.Run(() =>
            {
                try
                {
                    handler(action);
                    completion.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    completion.TrySetException(ex);
                }
            });
            return action;
        }
    }
}
