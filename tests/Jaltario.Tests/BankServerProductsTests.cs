using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.ViewModels.Payments.DepositOpening;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Deposits, goals, mail and personal finance against the replacement bank server, started in
    /// this process, through the app's own managers and screens.
    /// </summary>
    [Collection("IoC")]
    public class BankServerProductsTests
    {
        private static async Task<SimpleContainer> SignedIn(BankServerHost server)
        {
            var container = server.CreateApp();
            var auth = container.GetInstance<IAuthService>();
            await auth.RegistrationLogin(server.Bank.Customer.Login);
            await auth.RegistrationSmsConfirm(server.Bank.State<CsaState>().Registrations.Values.Last().SmsCode);
            Assert.Equal(AuthState.RegistrationComplete, await auth.CreatePin("24680"));
            return container;
        }

        [Fact]
        public async Task Deposit_OpenedFromACard_IsANewAccountWithItsAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await SignedIn(server);
            var screen = container.GetInstance<DepositOpeningViewModel>();
            await screen.Load();
            screen.SelectedItem = screen.DepositList.Single(d => d.Deposit.Title == "Сохраняй");
            screen.StartSum = 20000;

            // As the deposit screen's Next starts it, then the payment screen's next and confirm.
            var parameters = new PayParameters { PaymentType = PaymentFormType.DepositOpening, Header = "ОТКРЫТИЕ ВКЛАДА" };
            parameters.AddCustomParameter(new AccountOpeningParams { Deposit = screen.SelectedItem.Deposit, DepositProperties = screen.SelectedItem, Rate = screen.SelectedItem.Rate });
            var pay = container.GetInstance<IPayService>();
            var step = await pay.Confirm(await pay.Next(await pay.Start(parameters)));
            Assert.True(step.IsSuccess);

            var products = await container.GetInstance<IProductsManager>().GetProductsAsync(true);
            var deposit = products.OfType<Account>().Single(a => a.Name == "Сохраняй" && a.Id != "4");
            Assert.Equal(20000.00, deposit.Balance.Amount);
            Assert.Equal(28750.35, products.OfType<Card>().Single(c => c.Id == "1").Balance.Amount);
        }

        [Fact]
        public async Task PromoCode_AWrongOneIsRefused_AValidOneRaisesTheRate()
        {
            await using var server = await BankServerHost.Start();
            var promoCodes = (await SignedIn(server)).GetInstance<IPromoCodeManager>();

            var refused = await promoCodes.ActivatePromoCode("ZIMA2000");
            Assert.Null(refused);

            var promo = await promoCodes.ActivatePromoCode("VESNA2027");
            Assert.Equal(2, promo.Segment);
        }
    }
}
