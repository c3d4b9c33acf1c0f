// PhoneHost: the host's part of the app's start. On the phone, Windows Phone and Caliburn.Micro's WinRT bootstrapper
// start App (008_Jaltario/src/App.xaml.cs), which stays out of the build with the visual layer; this program does what
// they and App do on a cold start (App(), OnLaunched, Configure, PrepareViewFirst, DisplayRootView<MainPage>), through
// the app's own classes and in the same order, then shows the screens as text and taps their buttons for the user.
//
// Start:  dotnet run --project examples/PhoneHost
// Settings (environment variables, read where the app reads its settings):
//   JALTARIO_DATA        the app's local data folder (settings, databases, files; Windows.Storage stand-in),
//                        default ~/.jaltario.
//   JALTARIO_STAND_HOST  address of a real stand's server (e.g. http://127.0.0.1:8080): every request of the bank's
//                        stands goes there (004 Stands/StandHost.cs). The demo stand needs none: the Demo button
//                        (DemoClick) starts the demo mode, which answers from the samples inside the assembly.
// Acting: one line names a public method of the shown screen (a button; a unique start of the name will do) with its
//   arguments after it, e.g. `DemoClick`, `Demo`, `ContinueOnClick`, `GeneralViewModel.SelectItem 3`. An argument that
//   is no plain value is the number of an item listed on the screen ([3]). `SelectedIndex=1` sets a bound property
//   (a pivot swipe). An open dialog is the shown screen: `close` closes it as its close button does; message boxes
//   get their first button. `quit` (or the end of the input) ends it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Components.Navigators;
using Jaltario.Core;
using Jaltario.Core.Crypto;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Pages;
using Jaltario.Strings;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

internal static class Program
{
    private static readonly List<object> Items = new List<object>();
    private static readonly HashSet<object> Loaded = new HashSet<object>();
    private static object _screen;
    private static WindowManager _windowManager;

    private static async Task Main()
    {
        Console.OutputEncoding = Encoding.UTF8;

        // App(): InitializeComponent loads App.xaml, whose merged dictionaries hold the colours and brushes the app reads.
        var colours = new Dictionary<string, uint>
        {
            ["Green"] = 0xFF21A038, ["Or"] = 0xFFF5A623, ["Red"] = 0xFFE53935, ["Gray0"] = 0xFFF2F2F2,
            ["Gray2"] = 0xFF9E9E9E, ["Black3"] = 0xFF333333, ["Failed"] = 0xFFD0021B, ["New"] = 0xFF1E88E5
        };
        foreach (var pair in colours)
        {
            var colour = Color.FromArgb((byte)(pair.Value >> 24), (byte)(pair.Value >> 16), (byte)(pair.Value >> 8), (byte)pair.Value);
            Application.Current.Resources["sbColor" + pair.Key] = colour;
            Application.Current.Resources["sbBrush" + pair.Key] = new SolidColorBrush(colour);
        }

        // The phone's message boxes: shown here, answered with the button the stand-in chooses (the first).
        MessageDialog.Shown += (dialog, command) =>
            Console.WriteLine($"[message] {dialog.Title}: {dialog.Content} [{string.Join(" | ", dialog.Commands.Select(c => c.Label))}] -> {command.Label}");

        // OnLaunched, cold start (PreviousExecutionState NotRunning): the free space check, then Initialize.
        await DiskSpaceHelper.CheckFreeSpace();

        // Initialize -> Configure.
        Log.Configure(new LoggerService());
        LocalizeStrings.Configure(new WindowsPhoneResourceManager());
        PlatformDispatcher.Configure(new XamlDispatcher());
        MD5Helper.Configure(new WP81MD5Helper());

        var configuration = new TypeMappingConfiguration
        {
            DefaultSubNamespaceForViewModels = "ViewModels",
            DefaultSubNamespaceForViews = "Pages",
            ViewModelSuffix = "ViewModel",
            ViewSuffixList = { "View", "Page" },
            IncludeViewSuffixInViewModelNames = false
        };
        ViewLocator.ConfigureTypeMappings(configuration);
        ViewModelLocator.ConfigureTypeMappings(configuration);

        var container = ContainerHelper.Create();
        ContainerHelper.ConfigureSingletons(container);
        ContainerHelper.ConfigurePages(container);

        // PrepareViewFirst: the root frame (CreateApplicationFrame; its template is visual) and the navigation service.
        var rootFrame = new Frame();
        var navigationService = (AdvancedNavigationService)ContainerHelper.RegistrateNavigationService(container, rootFrame);
        ContainerHelper.RegistrateBlockKeyboardTransformService(container, rootFrame);

        ContainerHelper.ConfigureTutorials(container);
        ContainerHelper.ConfigureGeneralGroups(container);
        OperationHistoryNavigator.Init(container.CreateChildContainer());
        _ = container.GetInstance<IStorageFilesService>()?.DeleteDirectoryAsync("Temp");

        // After Configure the bootstrapper points IoC at App's GetInstance/GetAllInstances/BuildUp.
        IoC.GetInstance = (service, key) => container.GetInstance(service, key) ?? throw new Exception("Could not locate any instances.");
        IoC.GetAllInstances = service => container.GetAllInstances(service);
        IoC.BuildUp = container.BuildUp;

        // Back in OnLaunched: capabilities, then DisplayRootView<MainPage> (the frame adapter activates its view model).
        await container.GetInstance<ICapabilitiesService>().SetupSystemCapabilities();
        navigationService.Navigate(typeof(MainPage));
        Window.Current.Content = rootFrame;
        Window.Current.Activate();

        _windowManager = (WindowManager)container.GetInstance<IWindowManager>();
        while (true)
        {
            Console.WriteLine(await Settle(() => _windowManager.Dialogs.LastOrDefault() ?? navigationService.CurrentViewModel));
            Console.Write("> ");
            var line = Console.ReadLine()?.Trim();
            if (line == null || line == "quit")
            {
                return;
            }

            if (Console.IsInputRedirected)
            {
                Console.WriteLine(line);
            }

            if (line == "close")
            {
                // A dialog's close button (in its XAML view) closes it through the window manager.
                _windowManager.Close(_screen);
            }
            else if (line.Length > 0)
            {
                Tap(line);
            }
        }
    }

    /// <summary>
    /// The screen as text once it stops changing (loads and navigations done), or after 30 s.
    /// </summary>
    private static async Task<string> Settle(Func<object> shown)
    {
        string text = null;
        for (int still = 0, tries = 0; still < 5 && tries < 150; tries++)
        {
            await Task.Delay(200);
            string next;
            try
            {
                Items.Clear();
                _screen = shown();
                var loading = new List<bool>();
                next = Render(_screen, "", new HashSet<object>(), loading);
                still = next == text && !loading.Contains(true) ? still + 1 : 0;
            }
            catch (Exception e)
            {
                next = e.Message;
                still = 0;
            }

            text = next;
        }

        return text;
    }

    private static string Render(object screen, string indent, HashSet<object> seen, List<bool> loading)
    {
        seen.Add(screen);
        var text = new StringBuilder($"{indent}== {screen.GetType().Name}" + (_windowManager.HasShow(screen) ? " (dialog)" : "") + "\n");
        foreach (var property in Properties(screen.GetType()))
        {
            object value;
            try
            {
                value = property.GetValue(screen);
            }
            catch (Exception e)
            {
                text.Append($"{indent}  {property.Name}: [failed] {(e.InnerException ?? e).Message}\n");
                continue;
            }

            if (property.Name == "IsLoading")
            {
                loading.Add(Equals(value, true));
            }

            if (value is Screen child && property.Name == "SelectedItem" && !seen.Contains(child))
            {
                // The screen a pivot shows.
                text.Append($"{indent}  {property.Name}:\n").Append(Render(child, indent + "    ", seen, loading));
            }
            else if (value is Screen)
            {
                text.Append($"{indent}  {property.Name}: {value.GetType().Name}\n");
            }
            else if (value is IEnumerable list && !(value is string))
            {
                if (value is ISupportIncrementalLoading incremental && incremental.HasMoreItems && Loaded.Add(incremental))
                {
                    // A list view asks an incremental list for its first items when it is shown.
                    _ = incremental.LoadMoreItemsAsync(20);
                }

                var items = list.Cast<object>().ToList();
                text.Append($"{indent}  {property.Name}: {items.Count} items\n");
                foreach (var item in items.Take(40))
                {
                    Items.Add(item);
                    text.Append($"{indent}    [{Items.Count}] {Describe(item, 2)}\n");
                }
            }
            else if (value != null)
            {
                text.Append($"{indent}  {property.Name} = {Describe(value, 1)}\n");
            }
        }

        var actions = Actions(screen.GetType()).Select(m => m.Name + "(" + string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")");
        return text.Append($"{indent}  actions: {string.Join(", ", actions)}\n").ToString();
    }

    private static string Describe(object value, int depth)
    {
        if (value == null)
        {
            return "-";
        }

        if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum
            || value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) || depth == 0)
        {
            return value.ToString()?.Replace("\n", " ");
        }

        var parts = new[] { "Name", "Title", "Header", "Label", "Text", "Description", "Number", "Balance", "Amount", "Content" }
            .Select(name => value.GetType().GetProperty(name))
            .Where(p => p != null && p.GetIndexParameters().Length == 0 && p.GetValue(value) != null)
            .Select(p => p.Name + "=" + Describe(p.GetValue(value), depth - 1));
        return value.GetType().Name + " " + string.Join(", ", parts);
    }

    /// <summary>
    /// The view model's own classes (not the app's view model bases or Caliburn's), most derived first.
    /// </summary>
    private static IEnumerable<Type> OwnTypes(Type type)
    {
        for (var t = type; t != null && t.Assembly == typeof(ViewModelBase).Assembly
                           && t != typeof(ViewModelBase) && t != typeof(LoadingViewModelBase); t = t.BaseType)
        {
            yield return t;
        }
    }

    private static IEnumerable<PropertyInfo> Properties(Type type)
    {
        return OwnTypes(type).SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            .Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(Visibility))
            .GroupBy(p => p.Name).Select(g => g.First());
    }

    private static IEnumerable<MethodInfo> Actions(Type type)
    {
        return OwnTypes(type).SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            .Where(m => !m.IsSpecialName && !m.IsGenericMethod && m.Name != "Handle" && m.Name != "Clean")
            .GroupBy(m => m.Name + string.Join(",", m.GetParameters().Select(p => p.ParameterType))).Select(g => g.First());
    }

    /// <summary>
    /// Calls the named action as its button would (a unique start of its name is enough), on the shown screen or on a
    /// screen it shows ("Property.Action"); "Property=value" sets a bound property as its control would (a pivot's
    /// SelectedIndex).
    /// </summary>
    private static void Tap(string line)
    {
        var words = line.Split(new[] { ' ', '=' }, StringSplitOptions.RemoveEmptyEntries);
        var path = words[0].Split('.');
        var target = _screen;
        foreach (var name in path.Take(path.Length - 1))
        {
            target = target?.GetType().GetProperty(name)?.GetValue(target);
        }

        var args = words.Skip(1).ToArray();
        try
        {
            var property = line.Contains('=') ? target?.GetType().GetProperty(path.Last()) : null;
            if (property != null)
            {
                property.SetValue(target, Convert(args.FirstOrDefault(), property.PropertyType));
                return;
            }

            var methods = target == null ? new List<MethodInfo>() : Actions(target.GetType()).Where(m =>
                m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length).ToList();
            var named = methods.Where(m => m.Name.Equals(path.Last(), StringComparison.OrdinalIgnoreCase)).ToList();
            named = named.Count > 0 ? named : methods.Where(m => m.Name.StartsWith(path.Last(), StringComparison.OrdinalIgnoreCase)).ToList();
            if (named.Count != 1)
            {
                Console.WriteLine($"no single action {words[0]} with {args.Length} argument(s) here");
                return;
            }

            var values = named[0].GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            var task = named[0].Invoke(target, values) as Task;
            task?.ContinueWith(t => Console.WriteLine("[failed] " + t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
        }
        catch (Exception e)
        {
            Console.WriteLine("[failed] " + (e.InnerException ?? e).Message);
        }
    }

    private static object Convert(string text, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string))
        {
            return text;
        }

        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }

        return typeof(IConvertible).IsAssignableFrom(type)
            ? System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture)
            : Items[int.Parse(text) - 1];
    }
}
