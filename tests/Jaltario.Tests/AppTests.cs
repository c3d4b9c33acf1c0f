using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Map;
using Jaltario.Pages;
using Jaltario.Pages.Auth;
using Jaltario.Pages.Map;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Auth;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Menu;
using Jaltario.ViewModels.Products;
using Jaltario.ViewModels.Profile;
using Windows.ApplicationModel.Activation;
using Windows.Phone.UI.Input;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The app's own start (App over Caliburn's bootstrapper) and its navigation (CachingFrameAdapterExtention), run
    /// as the phone runs them: one UI thread, App made and launched on it, exceptions of the UI thread handed to App.
    /// </summary>
    [Collection("IoC")]
    public class AppTests
    {
        /// <summary>
        /// The phone's UI thread with the app started on it. Work posted to it runs in order; an exception that
        /// escapes it goes to the app's UnhandledException, and is kept when the app leaves it unhandled.
        /// </summary>
        private sealed class Phone : SynchronizationContext
        {
            // Caliburn's special values as a process starts, before App's Configure adds its own.
            private static readonly Dictionary<string, Func<ActionExecutionContext, object>> SpecialValues =
                new Dictionary<string, Func<ActionExecutionContext, object>>(MessageBinder.SpecialValues);

            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

            public App App { get; private set; }

            public Frame RootFrame { get; private set; }

            public Exception Unhandled { get; private set; }

            public List<string> Messages { get; } = new List<string>();

            private Phone()
            {
                var thread = new Thread(() =>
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
                            if (!ApplicationHost.HandleException(App, e))
                            {
                                Unhandled = Unhandled ?? e;
                            }
                        }
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _queue.Add(() => d(state));
            }

            /// <summary>
            /// A cold start from the tile, or from a toast with its launch argument, until the first screen shows.
            /// </summary>
            public static Phone Start(string launchArgument = null)
            {
                // The phone starts the app's process with an empty window and nobody listening to the Back button.
                MessageBinder.SpecialValues.Clear();
                foreach (var pair in SpecialValues)
                {
                    MessageBinder.SpecialValues.Add(pair.Key, pair.Value);
                }

                typeof(HardwareButtons).GetField("BackPressed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                Window.Current.Content = null;

                var phone = new Phone();
                MessageDialog.Shown += (dialog, command) => phone.Messages.Add(dialog.Content);
                phone.Run(() =>
                {
                    phone.App = new App();
                    ApplicationHost.Launch(phone.App, new LaunchActivatedEventArgs(launchArgument, ApplicationExecutionState.NotRunning));
                });
                phone.Until(() => Window.Current.Content is Frame frame && frame.Content != null);
                phone.RootFrame = (Frame)Window.Current.Content;
                return phone;
            }

            /// <summary>
            /// The view model of the page the root frame shows (read on the UI thread).
            /// </summary>
            public object Screen => Get(() => Shown);

            private object Shown => (RootFrame?.Content as FrameworkElement)?.DataContext;

            public T Get<T>(Func<T> read)
            {
                var result = default(T);
                Run(() => result = read());
                return result;
            }

            public void Run(Action action)
            {
                var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _queue.Add(() =>
                {
                    try
                    {
                        action();
                        done.SetResult(true);
                    }
                    catch (Exception e)
                    {
                        done.SetException(e);
                    }
                });
                Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "the UI thread did not finish");
            }

            public void Until(Func<bool> condition)
            {
                for (var waited = 0; !Get(condition); waited += 50)
                {
                    Assert.Null(Unhandled);
                    Assert.True(waited < 30000, "the app did not get there");
                    Thread.Sleep(50);
                }
            }

            public T Show<T>()
            {
                Until(() => Shown is T);
                return (T)Screen;
            }

            public IAdvancedNavigationService Navigation => Get(() => IoC.Get<IAdvancedNavigationService>());

            /// <summary>
            /// The demo client signed in by the main screen's Demo button and the demo description's Continue; the menu
            /// shows the client's products.
            /// </summary>
            public MenuViewModel StartDemo()
            {
                Run(() => ((MainViewModel)Shown).DemoClick());
                Until(() => ((WindowManager)IoC.Get<IWindowManager>()).Dialogs.LastOrDefault() is DemoViewModel);
                Run(() => ((DemoViewModel)((WindowManager)IoC.Get<IWindowManager>()).Dialogs.Last()).ContinueOnClick());
                var menu = Show<MenuViewModel>();
                Until(() => menu.GeneralViewModel?.Items?.Any(i => i.Content is Card) == true);
                return menu;
            }

            public CardDetailsViewModel OpenFirstCard(MenuViewModel menu)
            {
                Run(() => menu.GeneralViewModel.SelectItem(menu.GeneralViewModel.Items.First(i => i.Content is Card)));
                return Show<CardDetailsViewModel>();
            }
        }

        private static IEnumerable<KeyValuePair<Type, string>> Registrations(SimpleContainer container)
        {
            var entries = (IEnumerable)typeof(SimpleContainer)
                .GetField("_entries", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(container);

            foreach (var entry in entries)
            {
                var type = entry.GetType();
                yield return new KeyValuePair<Type, string>(
                    (Type)type.GetField("Service").GetValue(entry),
                    (string)type.GetField("Key").GetValue(entry));
            }
        }

        [Fact]
        public void EveryServiceAndScreenAppConfiguresResolvesWithAllItsDependencies()
        {
            var phone = Phone.Start();
            Assert.IsType<MainViewModel>(phone.Screen);
            var container = (SimpleContainer)typeof(App).GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(phone.App);
            var failures = new List<string>();

            foreach (var registration in Registrations(container).ToList())
            {
                object instance;
                try
                {
                    instance = phone.Get(() => container.GetInstance(registration.Key, registration.Value));
                }
                catch (Exception ex)
                {
                    failures.Add($"{registration.Key.Name} [{registration.Value}]: {ex.GetType().Name} {ex.Message}");
                    continue;
                }

                if (instance == null)
                {
                    failures.Add($"{registration.Key.Name} [{registration.Value}]: not resolved");
                    continue;
                }

                // The container passes null for a constructor parameter it cannot resolve, so every
                // service (interface) the constructor it takes asks for must have a registration.
                var constructor = instance.GetType().GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault();
                foreach (var parameter in constructor?.GetParameters() ?? new ParameterInfo[0])
                {
                    if (parameter.ParameterType.IsInterface && !container.HasHandler(parameter.ParameterType))
                    {
                        failures.Add($"{instance.GetType().Name}: no registration for {parameter.ParameterType.Name}");
                    }
                }
            }

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        [Fact]
        public void ToastTappedWhileTheAppRunsOpensThePushList()
        {
            var phone = Phone.Start();
            phone.StartDemo();

            // A toast's launch argument is the LocalPush it was built from, in JSON.
            var toast = Newtonsoft.Json.JsonConvert.SerializeObject(new Jaltario.Common.LocalPush(Jaltario.Common.LocalPushType.MfmPush));
            phone.Run(() => ApplicationHost.Launch(phone.App, new LaunchActivatedEventArgs(toast, ApplicationExecutionState.Running)));

            phone.Show<PushListViewModel>();
        }

        [Fact]
        public void ExceptionAppHandlesShowsItsMessageAndTheAppGoesOn()
        {
            var phone = Phone.Start();
            var card = phone.OpenFirstCard(phone.StartDemo());

            // Renaming is closed to the demo: the button's handler throws, and App tells the user to sign in.
            phone.Run(() => card.AppBarButtonEditClick());

            phone.Until(() => phone.Messages.Contains(LocalizeStrings.Get("Для осуществления операции Вам необходимо войти в систему")));
            Assert.Null(phone.Unhandled);
            Assert.Same(card, phone.Screen);
        }

        [Fact]
        public void BackButtonReturnsToThePreviousScreen()
        {
            var phone = Phone.Start();
            var menu = phone.StartDemo();
            var card = phone.OpenFirstCard(menu);

            Assert.True(phone.Get(() => ApplicationHost.PressBack()));

            Assert.Same(menu, phone.Show<MenuViewModel>());
            Assert.True(((IActivate)menu).IsActive);
            Assert.False(((IActivate)card).IsActive);
        }

        [Fact]
        public void ScreenNeedingLoginWaitsBehindRegistrationUntilAuthComplete()
        {
            var phone = Phone.Start();
            var navigation = phone.Navigation;

            phone.Run(() => navigation.NavigateToViewModel<AboutViewModel>());
            phone.Run(() => navigation.NavigateToViewModel<LoginedSettingsViewModel>());
            phone.Show<RegistrationViewModel>();

            // Login resumes the deferred screen and drops the login pages from history.
            Assert.True(phone.Get(() => navigation.AuthComplete()));
            phone.Show<LoginedSettingsViewModel>();
            Assert.False(navigation.CanGoBack);
        }

        [Fact]
        public void ScreenOpensOnItsPageAsTheFrameAdapterShowsIt()
        {
            var phone = Phone.Start();
            var navigation = phone.Navigation;
            // With no object type chosen the map loads its (empty) pins without asking a server.
            phone.Run(() => IoC.Get<IAppSettings>().MapTypeFilter = ObjType.none);

            // The map adds its pins to the map control of its page on first activation.
            Assert.True(phone.Get(() => navigation.NavigateToViewModel<MapViewModel>()));

            var map = phone.Show<MapViewModel>();
            Assert.IsType<MapPage>(map.GetView());
            Assert.NotNull(map.Pushpins);
        }

        [Fact]
        public void MapReturnedToFromTheCityListShowsItsPinsOnTheSamePage()
        {
            var phone = Phone.Start();
            var navigation = phone.Navigation;
            phone.Run(() => IoC.Get<IAppSettings>().MapTypeFilter = ObjType.none);
            phone.Run(() => navigation.NavigateToViewModel<MapViewModel>());
            var map = phone.Show<MapViewModel>();

            // A city picked in the list goes back to the map, whose page the frame kept with the pins' map control.
            phone.Run(() => navigation.NavigateToViewModel<RegionsViewModel>());
            phone.Show<RegionsViewModel>();
            phone.Run(() => navigation.GoBack());

            Assert.Same(map, phone.Show<MapViewModel>());
            Assert.NotEmpty(((MapPage)map.GetView()).GetMapControl().Children);
        }

        [Fact]
        public void MenuOrMainFollowsLoginState()
        {
            var phone = Phone.Start();
            var navigation = phone.Navigation;

            phone.Run(() => navigation.NavigateToViewModel<AboutViewModel>());
            phone.Run(() => navigation.NavigateToMenuOrMain());

            Assert.Equal(typeof(MainPage), navigation.CurrentSourcePageType);
            Assert.False(navigation.CanGoBack);
        }
    }

    /// <summary>
    /// Every test run keeps the app's data (settings, database) in a folder of its own, so no
    /// test reads what an earlier run or the app itself left in the user's data folder.
    /// </summary>
    internal static class TestAppData
    {
        [ModuleInitializer]
        internal static void UseAFreshDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "jaltario-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("JALTARIO_DATA", folder);
            AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            };
        }
    }

    internal static class TestApp
    {
        /// <summary>
        /// The app's container, configured as App.Configure configures it, with the root frame in the window;
        /// <paramref name="replace"/> swaps a registered service before anything resolves it.
        /// </summary>
        public static SimpleContainer Create(Action<SimpleContainer> replace = null)
        {
            var container = ContainerHelper.Create();
            container.ConfigureSingletons();
            container.ConfigurePages();
            replace?.Invoke(container);
            PlatformDispatcher.Configure(new XamlDispatcher());
            var rootFrame = new Frame();
            Window.Current.Content = rootFrame;
            ContainerHelper.RegistrateNavigationService(container, rootFrame);
            container.ConfigureGeneralGroups();

            IoC.GetInstance = container.GetInstance;
            IoC.GetAllInstances = service => container.GetAllInstances(service);
            IoC.BuildUp = container.BuildUp;
            return container;
        }
    }

    internal static class NavigationTestExtensions
    {
        public static object CurrentViewModel(this IAdvancedNavigationService navigation)
        {
            // The page the root frame shows is bound to its view model.
            return ((Window.Current.Content as Frame)?.Content as FrameworkElement)?.DataContext;
        }
    }
}
