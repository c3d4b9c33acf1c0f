using System.Linq;
using BankServer;
using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.Common.Services;
using Jaltario.Stands;
using Microsoft.AspNetCore.Builder;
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

        public async ValueTask DisposeAsync()
        {
            Environment.SetEnvironmentVariable(StandHost.VariableName, null);
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
