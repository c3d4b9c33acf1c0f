// PhoneHost: the host's part of the app's start, as Windows Phone does it. It runs one UI thread with its message loop
// (the window's dispatcher posts to it), sets the phone's ru-RU culture, creates the app's own App (Jaltario/App.xaml.cs)
// and raises its launch, then the back button, suspend and resume; an exception that reaches the UI
// thread goes to App's UnhandledException handler as the phone's runtime routes it, and ends the program only when App
// does not handle it. It shows the screens as text and taps their buttons for the user.
//
// Start:  dotnet run --project examples/PhoneHost [launch argument]
//   The launch argument is what a toast hands the app when tapped (a LocalPush in JSON); none is a start from the tile.
// Settings (environment variables, read where the app reads its settings):
//   JALTARIO_DATA        the app's local data folder (settings, databases, files; Windows.Storage stand-in),
//                        default ~/.jaltario.
//   JALTARIO_STAND_HOST  address of a real stand's server (e.g. http://127.0.0.1:8080): every request of the bank's
//                        stands goes there (004 Stands/StandHost.cs). The demo stand needs none: the Demo button
//                        (DemoClick) starts the demo mode, which answers from the samples inside the assembly.
// Acting: one line names a public method of the shown screen (a button; a unique start of the name will do) with its
//   arguments after it, e.g. `DemoClick`, `Demo`, `ContinueOnClick`, `GeneralViewModel.SelectItem 3` (a number in a
//   path is a place in a list: `Fields.2.TextField.Value=...`; an argument may be such a path). An argument that
//   is no plain value is the number of an item listed on the screen ([3]); a method that is not public is reached by
//   its exact name, as an action message finds it (`NextStep 4`). `SelectedIndex=1` sets a bound property
//   (a pivot swipe). An open dialog is the shown screen: `close` closes it as its close button does; message boxes
//   get their first button. `back` presses the phone's Back button, `suspend` and `resume` suspend and resume the app,
//   `pick <file>` answers the file picker the app opened (`pick` alone cancels it), `pick <n>` the contact picker with
//   its contact n. `quit` (or the end of the input) ends it. Under `shown:` the screen's page lists what its controls
//   show (list items, buttons and a chart's segments numbered [n], inputs by name): `tap <n>` taps one, `hold <n>`
//   holds a listed item (a contact's menu), `type <Name> <text>` types into an input. The SMS screen and the share
//   pane are printed as `[sms]` and `[share]`.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario;
using Jaltario.Common;
using Jaltario.ViewModels;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Chat;
using Windows.ApplicationModel.Contacts;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;

internal static class Program
{
    private static readonly List<object> Items = new List<object>();
    private static readonly Dictionary<object, ListViewBase> ShownIn = new Dictionary<object, ListViewBase>();
    private static readonly HashSet<object> Loaded = new HashSet<object>();
    private static readonly UiThread Ui = new UiThread();
    private static object _screen;
    private static WindowManager _windowManager;
    private static App _app;

    private static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;

        // The phone's regional settings: its ru-RU gives numbers two fraction digits and short month names without the
        // dot that .NET's ICU data adds. Money formats with a ru-RU of its own, which on the phone is this same data.
        var culture = (CultureInfo)CultureInfo.GetCultureInfo("ru-RU").Clone();
        culture.NumberFormat.NumberDecimalDigits = 2;
        culture.DateTimeFormat.AbbreviatedMonthNames = culture.DateTimeFormat.AbbreviatedMonthNames.Select(m => m.TrimEnd('.')).ToArray();
        culture.DateTimeFormat.AbbreviatedMonthGenitiveNames = culture.DateTimeFormat.AbbreviatedMonthGenitiveNames.Select(m => m.TrimEnd('.')).ToArray();
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
        typeof(Jaltario.Common.Models.Money).GetField("_ruCultureInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, culture);

        // The phone's message boxes: shown here, answered with the button the stand-in chooses (the first).
        MessageDialog.Shown += (dialog, command) =>
            Console.WriteLine($"[message] {dialog.Title}: {dialog.Content} [{string.Join(" | ", dialog.Commands.Select(c => c.Label))}] -> {command.Label}");
        // The phone's SMS screen and share pane: what they show.
        ChatMessageManager.Shown += sms => Console.WriteLine($"[sms] to {string.Join(", ", sms.Recipients)}: {sms.Body}");
        DataTransferManager.Shown += (title, text) => Console.WriteLine($"[share] {title}: {text}");

        // Application.Start: the app is made on the UI thread and launched there (a toast's argument, if any).
        Ui.Invoke(() =>
        {
            _app = new App();
            ApplicationHost.Launch(_app, new LaunchActivatedEventArgs(args.FirstOrDefault(), ApplicationExecutionState.NotRunning));
            return true;
        });

        while (true)
        {
            Console.WriteLine(Settle(() => _windowManager?.Dialogs.LastOrDefault() ?? ((Window.Current.Content as Frame)?.Content as FrameworkElement)?.DataContext));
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

            switch (line)
            {
                case "close":
                    // A dialog's close button (in its XAML view) closes it through the window manager.
                    Ui.Post(() => _windowManager.Close(_screen));
                    break;
                case "back":
                    Ui.Post(() =>
                    {
                        if (Windows.UI.Xaml.Controls.Primitives.FlyoutBase.Open is { } open)
                        {
                            open.Hide();
                        }
                        else if (!ApplicationHost.PressBack())
                        {
                            _app.Exit();
                        }
                    });
                    break;
                case "suspend":
                    Ui.Post(() => ApplicationHost.Suspend(_app));
                    break;
                case "resume":
                    Ui.Post(() => ApplicationHost.Resume(_app));
                    break;
                default:
                    if ((line == "pick" || line.StartsWith("pick ", StringComparison.Ordinal)) && Ui.Invoke(() => ContactPicker.Open) is IReadOnlyList<Contact> contacts)
                    {
                        // The open contact picker hands back the contact chosen by its number (none: backed out).
                        var place = line.Substring(4).Trim();
                        Ui.Post(() => ContactPicker.Choose(place.Length == 0 ? null : contacts[int.Parse(place) - 1]));
                    }
                    else if (line == "pick" || line.StartsWith("pick ", StringComparison.Ordinal))
                    {
                        // The system file picker the app opened hands back the chosen file (none: cancelled) by
                        // activating the app with a continuation.
                        var path = line.Substring(4).Trim();
                        var files = path.Length == 0 ? new List<StorageFile>() : new List<StorageFile> { StorageFile.GetFileFromPathAsync(path).AsTask().GetAwaiter().GetResult() };
                        Ui.Post(() => ApplicationHost.Activate(_app, new FileOpenPickerContinuationEventArgs(files)));
                    }
                    else if (line.Length > 0)
                    {
                        Ui.Post(() =>
                        {
                            if (!Touch(line))
                            {
                                Tap(line);
                            }
                        });
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// The phone's UI thread: one thread that runs what is posted to it, in order. An exception that escapes posted
    /// work goes to the application's UnhandledException; when the app leaves it unhandled (or asks to exit), the
    /// program ends, as the phone ends the app.
    /// </summary>
    private sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        public UiThread()
        {
            var thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Add(() => d(state));
        }

        public void Post(Action action)
        {
            _queue.Add(action);
        }

        /// <summary>
        /// Runs the function on the UI thread and waits for its result (its exception is the caller's).
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            var done = new TaskCompletionSource<T>();
            _queue.Add(() =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    if (_app == null || !ApplicationHost.HandleException(_app, e))
                    {
                        Console.WriteLine($"[crash] {e.GetType().Name}: {e.Message}");
                        Environment.Exit(1);
                    }
                }

                if (_app != null && _app.IsExiting)
                {
                    Console.WriteLine("[exit]");
                    Environment.Exit(0);
                }
            }
        }
    }

    /// <summary>
    /// The screen as text once it stops changing (loads and navigations done), or after 30 s. It is read on the UI
    /// thread, between the app's own work.
    /// </summary>
    private static string Settle(Func<object> shown)
    {
        string text = null;
        for (int still = 0, tries = 0; still < 5 && tries < 150; tries++)
        {
            Thread.Sleep(200);
            var next = Ui.Invoke(() =>
            {
                try
                {
                    Items.Clear();
                    ShownIn.Clear();
                    _windowManager = _windowManager ?? IoC.Get<IWindowManager>() as WindowManager;
                    _screen = shown();
                    var loading = new List<bool>();
                    var screen = _screen == null ? "(no screen)\n" : Render(_screen, "", new HashSet<object>(), loading);
                    return (screen, loading.Contains(true));
                }
                catch (Exception e)
                {
                    return (e.Message, true);
                }
            });
            still = next.Item1 == text && !next.Item2 ? still + 1 : 0;
            text = next.Item1;
        }

        return text;
    }

    private static string Render(object screen, string indent, HashSet<object> seen, List<bool> loading)
    {
        seen.Add(screen);
        var text = new StringBuilder($"{indent}== {screen.GetType().Name}" + (_windowManager.HasShow(screen) ? " (dialog)" : "") + "\n");
        foreach (var property in Properties(screen.GetType()))
        {
            var value = Read(property, screen);
            if (value is Failed)
            {
                text.Append($"{indent}  {property.Name}: {value}\n");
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
            else if (value is Screen page && indent.Length == 0 && !seen.Contains(page) && screen.GetType().GetProperty("SelectedItem") == null)
            {
                // A pivot whose pages are the screen's own properties (a mail folder each): every page is listed.
                text.Append($"{indent}  {property.Name}:\n").Append(Render(page, indent + "    ", seen, loading));
            }
            else if (value is Screen)
            {
                text.Append($"{indent}  {property.Name}: {value.GetType().Name}\n");
            }
            else if (value is IEnumerable list && !(value is string))
            {
                if (value is ISupportIncrementalLoading incremental && incremental.HasMoreItems && Loaded.Add(incremental))
                {
                    // A list view asks an incremental list for its first items when it is shown, and again once the
                    // list is reset (a refresh).
                    ((INotifyCollectionChanged)incremental).CollectionChanged += Reset;
                    _ = incremental.LoadMoreItemsAsync(20);
                }

                var items = list.Cast<object>().ToList();
                text.Append($"{indent}  {property.Name}: {items.Count} items\n");
                foreach (var item in items.Take(40))
                {
                    Items.Add(item);
                    text.Append($"{indent}    [{Items.Count}] {Describe(item, 2)}\n");
                    if (item?.GetType().GetProperty("Content")?.GetValue(item) is Screen content && !seen.Contains(content))
                    {
                        // A group that shows a screen in the list, e.g. the menu's rates.
                        text.Append(Render(content, indent + "      ", seen, loading));
                    }
                }
            }
            else if (value != null)
            {
                text.Append($"{indent}  {property.Name} = {Describe(value, 1)}\n");
            }
        }

        var actions = Actions(screen.GetType()).Select(m => m.Name + "(" + string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")");
        text.Append($"{indent}  actions: {string.Join(", ", actions)}\n");
        if (indent.Length == 0 && (screen as FrameworkElement ?? (screen as IViewAware)?.GetView()) is FrameworkElement view)
        {
            // What the screen's page (or a dialog's view) shows of its controls: lists (by group), inputs and buttons.
            var shown = new StringBuilder();
            RenderView(view, "    ", shown);
            if (Windows.UI.Xaml.Controls.Primitives.FlyoutBase.Open is MenuFlyout menu)
            {
                // An open menu over the page, e.g. the bank's numbers to call.
                foreach (var item in menu.Items.OfType<MenuFlyoutItem>())
                {
                    Items.Add(item);
                    shown.Append($"    [{Items.Count}] menu {Describe(item.Text ?? item.DataContext, 1)}\n");
                }
            }

            if (shown.Length > 0)
            {
                text.Append("  shown:\n").Append(shown);
            }

            if (ContactPicker.Open != null)
            {
                // The contact picker over the app: the address book's contacts, chosen by number.
                text.Append("  contact picker:\n");
                for (var i = 0; i < ContactPicker.Open.Count; i++)
                {
                    text.Append($"    {i + 1}. {ContactPicker.Open[i].DisplayName} {string.Join(", ", ContactPicker.Open[i].Phones.Select(p => p.Number))}\n");
                }
            }
        }

        return text.ToString();
    }

    /// <summary>
    /// A list that is reset (a refresh) is asked for its first items again when it is next shown.
    /// </summary>
    private static void Reset(object list, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            ((INotifyCollectionChanged)list).CollectionChanged -= Reset;
            Loaded.Remove(list);
        }
    }

    /// <summary>
    /// The visible controls under an element: a list's items ([n], by group when grouped), text inputs (by name),
    /// buttons and a chart's segments ([n]) and texts.
    /// </summary>
    private static void RenderView(DependencyObject element, string indent, StringBuilder text)
    {
        if ((element as UIElement)?.Visibility == Visibility.Collapsed)
        {
            return;
        }

        switch (element)
        {
            case ContentDialog dialog when ContentDialog.Open != dialog:
                return;
            case ListViewBase list:
                var groups = (list.ItemsSource as ICollectionView)?.CollectionGroups;
                foreach (var group in groups ?? new List<object> { list })
                {
                    if (groups != null)
                    {
                        // The group's header shows its key, or the label of a group that has none (the payments').
                        var header = group.GetType().GetProperty("Key") ?? group.GetType().GetProperty("Label");
                        text.Append($"{indent}{Describe(header?.GetValue(group) ?? group, 1)}:\n");
                    }

                    foreach (var item in (group == list ? list.ShownItems : ((IEnumerable)group).Cast<object>()).Take(60))
                    {
                        Items.Add(item);
                        ShownIn[item] = list;
                        text.Append($"{indent}  [{Items.Count}] {Describe(item, 2)}\n");
                    }
                }

                return;
            case Button button:
                Items.Add(button);
                text.Append($"{indent}[{Items.Count}] button {Describe(button.Content, 1)}{(button.IsEnabled ? "" : " (disabled)")}\n");
                return;
            case Windows.UI.Xaml.Shapes.Path segment when segment.IsHitTestVisible:
                // A drawn figure a finger can tap: a chart's segment, listed before its label.
                Items.Add(segment);
                text.Append($"{indent}[{Items.Count}] segment\n");
                return;
            case Image pin when pin.Tag != null && pin.Opacity > 0:
                // A pin on the map: its image carries the point (or the merged points) it stands for.
                Items.Add(pin);
                text.Append($"{indent}[{Items.Count}] pin {Describe(pin.Tag, 1)}\n");
                return;
            case TextBox box:
                text.Append($"{indent}{box.Name ?? "text box"}: \"{box.Text}\"\n");
                return;
            case PasswordBox box:
                text.Append($"{indent}{box.Name ?? "password box"}: \"{new string('•', box.Password.Length)}\"\n");
                return;
            case TextBlock block when !string.IsNullOrEmpty(block.Text):
                text.Append($"{indent}{block.Text}\n");
                return;
            case ContentControl content when content.Content != null && !(content.Content is UIElement):
                text.Append($"{indent}{Describe(content.Content, 1)}\n");
                return;
        }

        for (var i = 0; i < Windows.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(element); i++)
        {
            RenderView(Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(element, i), indent, text);
        }
    }

    /// <summary>
    /// A finger on the shown page: `tap n` taps listed item or button n; `type Name text` types into the named input.
    /// </summary>
    private static bool Touch(string line)
    {
        var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "hold" && int.TryParse(words[1], out var held) && held >= 1 && held <= Items.Count
            && ShownIn.TryGetValue(Items[held - 1], out var holder))
        {
            // A finger held on a listed item (a contact opens its menu).
            holder.HoldItem(Items[held - 1]);
            return true;
        }

        if (words.Length == 2 && words[0] == "tap" && int.TryParse(words[1], out var number) && number >= 1 && number <= Items.Count)
        {
            var item = Items[number - 1];
            if (Windows.UI.Xaml.Controls.Primitives.FlyoutBase.Open is { } open && !(item is MenuFlyoutItem))
            {
                // A tap beside an open flyout only closes it, as the phone's light dismiss does.
                open.Hide();
            }
            else if (item is Button button)
            {
                new Windows.UI.Xaml.Automation.Peers.ButtonAutomationPeer(button).Invoke();
            }
            else if (item is MenuFlyoutItem menuItem)
            {
                menuItem.Tap();
            }
            else if (ShownIn.TryGetValue(item, out var list))
            {
                list.ClickItem(item);
            }
            else if (item is UIElement element)
            {
                element.RaiseTapped();
            }

            return true;
        }

        if (words.Length >= 2 && words[0] == "type")
        {
            var view = (_screen as IViewAware)?.GetView() as FrameworkElement;
            var input = Find(view, words[1]);
            // A tap on the input gives it the focus before the text is typed.
            (input as Control)?.Focus(FocusState.Pointer);
            if (input is TextBox box)
            {
                box.Text = words.Length > 2 ? words[2] : "";
            }
            else if (input is PasswordBox password)
            {
                password.Password = words.Length > 2 ? words[2] : "";
            }
            else
            {
                Console.WriteLine($"no input {words[1]} here");
            }

            return true;
        }

        return false;
    }

    private static FrameworkElement Find(DependencyObject element, string name)
    {
        if (element == null)
        {
            return null;
        }

        if (element is FrameworkElement named && named.Name == name)
        {
            return named;
        }

        for (var i = 0; i < Windows.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(element); i++)
        {
            var found = Find(Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(element, i), name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    private static string Describe(object value, int depth, bool everyProperty = false)
    {
        if (value == null)
        {
            return "-";
        }

        if (value is IEnumerable items && !(value is string))
        {
            // The objects a list property holds, e.g. the offices at one map pin.
            return "[" + string.Join("; ", items.Cast<object>().Select(item => Describe(item, Math.Max(depth, 1)))) + "]";
        }

        if (value is string || value.GetType().IsPrimitive || value.GetType().IsEnum
            || value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) || depth == 0)
        {
            return value.ToString()?.Replace("\n", " ");
        }

        var properties = everyProperty ? value.GetType().GetProperties() : new[] { "Name", "Title", "Header", "Label", "Text", "Description", "Number", "Balance", "Amount", "Content",
                "ObjectsList", "PartnerName", "TypeString", "Address", "WorkingTime", "Phone",
                // A payment field as its input shows it: the typed value, the chosen item and the items to choose from.
                "Value", "DisplayedValue", "SumValue", "SelectedItem", "AvailableValues", "Buy", "Sell",
                "Message", "OwnerType", "ServerState", "Subject", "Body" }
            .Select(name => value.GetType().GetProperty(name));
        var parts = properties.Where(p => p != null && p.GetIndexParameters().Length == 0)
            .Select(p => (p.Name, Value: Read(p, value)))
            .Where(p => p.Value != null)
            .Select(p => p.Name + "=" + Describe(p.Value, depth - 1));
        return value.GetType().Name + " " + string.Join(", ", parts);
    }

    /// <summary>A property's value, or what its getter failed with.</summary>
    private static object Read(PropertyInfo property, object owner)
    {
        try
        {
            return property.GetValue(owner);
        }
        catch (Exception e)
        {
            return new Failed((e.InnerException ?? e).Message);
        }
    }

    private sealed record Failed(string Message)
    {
        public override string ToString() => "[failed] " + Message;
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
            .Where(m => !m.IsSpecialName && !m.IsGenericMethod && m.Name != "Handle" && m.Name != "Clean" && m.Name != "InitializeComponent")
            .GroupBy(m => m.Name + string.Join(",", m.GetParameters().Select(p => p.ParameterType))).Select(g => g.First());
    }

    /// <summary>
    /// Calls the named action as its button would (a unique start of its name is enough; a method that is not public
    /// by its exact name), on the shown screen or on a screen it shows ("Property.Action"); "Property=value" sets a
    /// bound property as its control would (a pivot's SelectedIndex).
    /// </summary>
    private static void Tap(string line)
    {
        var words = line.Split(new[] { ' ', '=' }, StringSplitOptions.RemoveEmptyEntries);
        var path = words[0].Split('.');
        var target = Reach(path.Take(path.Length - 1));

        var args = words.Skip(1).ToArray();
        MethodInfo method;
        object[] values;
        try
        {
            var property = line.Contains('=') ? target?.GetType().GetProperty(path.Last()) : null;
            if (property != null)
            {
                property.SetValue(target, Convert(line.Substring(line.IndexOf('=') + 1), property.PropertyType));
                return;
            }

            if (args.Length == 0 && (target is IList && int.TryParse(path.Last(), out _) || target?.GetType().GetProperty(path.Last()) != null))
            {
                // A property or listed item typed alone is looked at closer, with each of its properties: "BalanceInfo.Money".
                Console.WriteLine($"{words[0]} = {Describe(Reach(path), 2, everyProperty: true)}");
                return;
            }

            Func<MethodInfo, bool> fits = m => m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length;
            var methods = target == null ? new List<MethodInfo>() : Actions(target.GetType()).Where(fits).ToList();
            var named = methods.Where(m => m.Name.Equals(path.Last(), StringComparison.OrdinalIgnoreCase)).ToList();
            named = named.Count > 0 ? named : methods.Where(m => m.Name.StartsWith(path.Last(), StringComparison.OrdinalIgnoreCase)).ToList();
            // An action message finds its method by its exact name among all the view model's methods, public or not.
            named = named.Count > 0 || target == null ? named
                : target.GetType().GetRuntimeMethods().Where(m => !m.IsStatic && m.Name == path.Last() && fits(m)).ToList();
            if (named.Count != 1)
            {
                Console.WriteLine($"no single action {words[0]} with {args.Length} argument(s) here");
                return;
            }

            values = named[0].GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            method = named[0];
        }
        catch (Exception e)
        {
            Console.WriteLine("[failed] " + (e.InnerException ?? e).Message);
            return;
        }

        // What the action throws goes to the UI thread's loop, as a button's handler would; a task it returns
        // runs on as a Caliburn coroutine, whose failure is only logged.
        try
        {
            var task = method.Invoke(target, values) as Task;
            task?.ContinueWith(t => Console.WriteLine("[failed] " + t.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        catch (ArgumentException e)
        {
            // An argument of the wrong kind: the tap did not reach the action.
            Console.WriteLine("[failed] " + e.Message);
        }
    }

    /// <summary>
    /// What a path of properties leads to from the shown screen; a number is the place (from 1) in a list:
    /// "Fields.2.TextField" is the text field of the screen's second field.
    /// </summary>
    private static object Reach(IEnumerable<string> path)
    {
        var target = _screen;
        foreach (var name in path)
        {
            target = target is IList list && int.TryParse(name, out var place) ? list[place - 1] : target?.GetType().GetProperty(name)?.GetValue(target);
        }

        return target;
    }

    /// <summary>
    /// A value as its control produces it: a date picked (typed dd.MM.yyyy) is a DateTime or DateTimeOffset; an
    /// event's argument (a pin tapped on the map) is built from the listed item it carries.
    /// </summary>
    private static bool Typed(string text, Type type, out object value)
    {
        value = null;
        if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
        {
            var date = DateTime.ParseExact(text, "dd.MM.yyyy", CultureInfo.InvariantCulture);
            value = type == typeof(DateTime) ? date : (object)new DateTimeOffset(date);
        }
        else if (typeof(EventArgs).IsAssignableFrom(type) && type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1) is ConstructorInfo made)
        {
            value = made.Invoke(new[] { Convert(text, made.GetParameters()[0].ParameterType) });
        }

        return value != null;
    }

    private static object Convert(string text, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string))
        {
            return text;
        }

        if (type == typeof(KeyRoutedEventArgs))
        {
            // A key pressed in a text box, e.g. "OnSearchAddressKeyUp Enter".
            return new KeyRoutedEventArgs(Enum.Parse<VirtualKey>(text, true));
        }

        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }

        if (Typed(text, type, out var typed))
        {
            return typed;
        }

        if (type == typeof(FrameworkElement) && !(Items[int.Parse(text) - 1] is FrameworkElement))
        {
            // A button of an item's template: the element showing listed item n, whose DataContext it is.
            return new FrameworkElement { DataContext = Items[int.Parse(text) - 1] };
        }

        return typeof(IConvertible).IsAssignableFrom(type)
            ? System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture)
            : text.Contains('.') ? Reach(text.Split('.')) : Items[int.Parse(text) - 1];
    }
}
