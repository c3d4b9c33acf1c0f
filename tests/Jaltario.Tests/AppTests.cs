using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Core;
using Jaltario.Map;
using Jaltario.Pages;
using Jaltario.Pages.Auth;
using Jaltario.Pages.Map;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Profile;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The composition root and the navigation service, set up as the app's start does.
    /// </summary>
    [Collection("IoC")]
    public class AppTests
    {
        private static SimpleContainer CreateAppContainer()
        {
            // The session timer ticks in an endless async loop, as on the phone; without a context
            // the test does not wait for it to end.
            SynchronizationContext.SetSynchronizationContext(null);

            // As the app's start does; another test may have left its own dispatcher.
            PlatformDispatcher.Configure(new XamlDispatcher());
            var container = ContainerHelper.Create();
            container.ConfigureSingletons();
            container.ConfigurePages();
            ContainerHelper.RegistrateNavigationService(container, new Frame());

            IoC.GetInstance = container.GetInstance;
            IoC.GetAllInstances = service => container.GetAllInstances(service);
            IoC.BuildUp = container.BuildUp;
            return container;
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
        public void EveryRegisteredServiceAndScreenResolvesWithAllItsDependencies()
        {
            var container = CreateAppContainer();
            var failures = new List<string>();

            foreach (var registration in Registrations(container).ToList())
            {
                object instance;
                try
                {
                    instance = container.GetInstance(registration.Key, registration.Value);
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
        public void NavigationGoesForwardAndBackKeepingTheScreenLeft()
        {
            var container = CreateAppContainer();
            var navigation = container.GetInstance<IAdvancedNavigationService>();

            Assert.True(navigation.NavigateToViewModel<AboutViewModel>());
            var about = navigation.CurrentViewModel();
            Assert.IsType<AboutViewModel>(about);
            Assert.True(((IActivate)about).IsActive);

            // Before login the settings open in their pre-login form.
            navigation.NavigateToSettings();
            Assert.IsType<BeforLoginedSettingsViewModel>(navigation.CurrentViewModel());
            Assert.False(((IActivate)about).IsActive);
            Assert.True(navigation.CanGoBack);
            Assert.Single(navigation.BackStack);

            navigation.GoBack();

            Assert.Same(about, navigation.CurrentViewModel());
            Assert.True(((IActivate)about).IsActive);
            Assert.False(navigation.CanGoBack);
            Assert.True(navigation.CanGoForward);
        }

        [Fact]
        public void ScreenNeedingLoginWaitsBehindRegistrationUntilAuthComplete()
        {
            var container = CreateAppContainer();
            var navigation = container.GetInstance<IAdvancedNavigationService>();

            Assert.True(navigation.NavigateToViewModel<AboutViewModel>());
            navigation.NavigateToViewModel<LoginedSettingsViewModel>();

            Assert.Equal(typeof(RegistrationPage), navigation.CurrentSourcePageType);

            // Login resumes the deferred screen and drops the login pages from history.
            Assert.True(navigation.AuthComplete());
            Assert.IsType<LoginedSettingsViewModel>(navigation.CurrentViewModel());
            Assert.False(navigation.CanGoBack);
        }

        [Fact]
        public void ScreenOpensOnItsPageAsTheFrameAdapterShowsIt()
        {
            var container = CreateAppContainer();
            var navigation = container.GetInstance<IAdvancedNavigationService>();
            // With no object type chosen the map loads its (empty) pins without asking a server.
            container.GetInstance<IAppSettings>().MapTypeFilter = ObjType.none;

            // The map adds its pins to the map control of its page on first activation.
            Assert.True(navigation.NavigateToViewModel<MapViewModel>());

            var map = Assert.IsType<MapViewModel>(navigation.CurrentViewModel());
            Assert.IsType<MapPage>(map.GetView());
            Assert.NotNull(map.Pushpins);
        }

        [Fact]
        public void MenuOrMainFollowsLoginState()
        {
            var container = CreateAppContainer();
            var navigation = container.GetInstance<IAdvancedNavigationService>();

            navigation.NavigateToViewModel<AboutViewModel>();
            navigation.NavigateToMenuOrMain();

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

    internal static class NavigationTestExtensions
    {
        public static object CurrentViewModel(this IAdvancedNavigationService navigation)
        {
            return ((AdvancedNavigationService)navigation).CurrentViewModel;
        }
    }
}
