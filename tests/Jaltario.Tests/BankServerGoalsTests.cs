using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Payments;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Goals, deposits and a credit card's pages against the replacement bank server, started in
    /// this process, through the app's own payment steps and screens.
    /// </summary>
    [Collection("IoC")]
    public class BankServerGoalsTests
    {
        [Fact]
        public async Task Goal_WithdrawnFromItsPage_IsTheSource_AndItsBalanceFalls()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var balance = server.Bank.Product("8").Balance;
            // The menu, where the goal's page is opened from, has loaded the products and goals.
            await container.GetInstance<IProductsManager>().GetProductsAsync(true);
            await container.GetInstance<IProductsManager>().LoadTargets();

            // As the goal page's «Вывести» opens the transfer between own accounts: the goal preselected as the source.
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.Internal };
            parameters.FieldPrepareParameters.PreSelectedFromResource = "account:8";
            var form = await pay.Start(parameters);
            Assert.Equal("account:8", form.ResultFields.OfType<FieldResource>().First(f => f.Name == "fromResource").SelectedItem?.Value);
            form.ResultFields.OfType<FieldInternalPayment>().Single().SumValue = "5000";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);

            Assert.Equal(balance - 5000, server.Bank.Product("8").Balance);
        }
    }
}
