using System.Linq;
using BankServer;
using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Manager;
using Jaltario.Common.Services;
using Jaltario.Stands;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Auth;
using Microsoft.AspNetCore.Builder;
using Windows.UI;
using Windows.UI.Xaml;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The replacement bank server (stubs/BankServer) started in this process on a free loopback
    /// port, with the app's stands pointed at it (JALTARIO_STAND_HOST), and the app's container
    /// joined as the app joins it.
    /// </summary>
    internal sealed class BankServerHost : IAsyncDisposable
    {
        /// <summary>The configuration, downloaded as the menu downloads it (the call does not wait), waited for until it tells it has come.</summary>
        public static async Task<IAppConfigurations> Configured(SimpleContainer container, Func<IAppConfigurations, bool> loaded)
        {
            var configurations = container.GetInstance<IAppConfigurations>();
            configurations.LoadConfiguration();
            for (var i = 0; i < 100 && !loaded(configurations); i++)
            {
                await Task.Delay(50);
            }
            return configurations;
        }

        private readonly WebApplication _app;

        private BankServerHost(WebApplication app, Bank bank)
        {
            _app = app;
            Bank = bank;
        }

        /// <summary>The server's state, seeded from its data file.</summary>
        public Bank Bank { get; }

        public string Url => _app.Urls.First();

        public static async Task<BankServerHost> Start()
        {
            var bank = Bank.Load();
            var app = BankHost.Create(Array.Empty<string>(), "http://127.0.0.1:0", bank);
            await app.StartAsync();
            var host = new BankServerHost(app, bank);
            Environment.SetEnvironmentVariable(StandHost.VariableName, host.Url);
            return host;
        }

        /// <summary>The app's container after the data file's customer registered this device with the SMS code and a PIN.</summary>
        public async Task<SimpleContainer> SignedIn()
        {
            var container = TestApp.Create();
            var auth = container.GetInstance<IAuthService>();
            await auth.RegistrationLogin(Bank.Customer.Login);
            await auth.RegistrationSmsConfirm(Bank.State<CsaState>().Registrations.Values.Last().SmsCode);
            Assert.Equal(AuthState.RegistrationComplete, await auth.CreatePin("24680"));
            return container;
        }

        /// <summary>
        /// The start screen's login, registration and PIN as the registration screen runs them
        /// (on the UI thread); the frame then shows the menu. <paramref name="registered"/>: a later
        /// start, whose PIN alone signs in and whose configuration (downloaded by the last start) is
        /// known as the menu opens.
        /// </summary>
        public async Task<SimpleContainer> SignedInFromTheStartScreen(bool registered = false)
        {
            // Pages find their view models by the names App.Configure maps.
            ViewModelLocator.ConfigureTypeMappings(new TypeMappingConfiguration
            {
                DefaultSubNamespaceForViewModels = "ViewModels",
                DefaultSubNamespaceForViews = "Pages",
                ViewModelSuffix = "ViewModel",
                ViewSuffixList = { "View", "Page" },
                IncludeViewSuffixInViewModelNames = false
            });
            var container = TestApp.Create();
            // The colours of App.xaml that the product pages read.
            Application.Current.Resources[AppResourceDictionary.sbColorBlack3Key] = Color.FromArgb(255, 51, 51, 51);
            Application.Current.Resources[AppResourceDictionary.SbColorGreenKey] = Color.FromArgb(255, 33, 160, 56);
            container.GetInstance<MainViewModel>().LoginClick();
            var registration = Assert.IsType<RegistrationViewModel>(container.GetInstance<IAdvancedNavigationService>().CurrentViewModel());
            var auth = container.GetInstance<IAuthService>();
            AuthState state;
            if (registered)
            {
                state = await auth.StartAuth("24680");
                await Configured(container, c => c.ExtendedPermissionEnabled);
            }
            else
            {
                await auth.RegistrationLogin(Bank.Customer.Login);
                await auth.RegistrationSmsConfirm(Bank.State<CsaState>().Registrations.Values.Last().SmsCode);
                state = await auth.CreatePin("24680");
            }
            // The registration screen takes the state its PIN keyboard gets from the service.
            registration.PageState = state;
            return container;
        }

        public async ValueTask DisposeAsync()
        {
            Environment.SetEnvironmentVariable(StandHost.VariableName, null);
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
