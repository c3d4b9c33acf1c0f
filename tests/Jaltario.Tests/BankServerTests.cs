using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.Common.Services;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The app against the replacement bank server (stubs/BankServer), started in this process:
    /// the jobs run through the app's own services as the app joins them.
    /// </summary>
    [Collection("IoC")]
    public class BankServerTests
    {
        private static string SmsCode(BankServerHost server)
        {
            return server.Bank.State<CsaState>().Registrations.Values.Last().SmsCode;
        }

        [Fact]
        public async Task SignIn_RegistersWithTheSmsCodeAndAPin_ThenLogsInWithThePin()
        {
            await using var server = await BankServerHost.Start();
            var auth = server.CreateApp().GetInstance<IAuthService>();

            await auth.RegistrationLogin("ivanov75");
            Assert.Equal(AuthState.PinSelectState, await auth.RegistrationSmsConfirm(SmsCode(server)));
            Assert.Equal(AuthState.RegistrationComplete, await auth.CreatePin("13579"));

            auth.Logout();
            Assert.Equal(AuthState.AuthComplete, await auth.StartAuth("13579"));
        }
    }
}
