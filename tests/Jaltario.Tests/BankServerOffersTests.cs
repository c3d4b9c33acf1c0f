using Caliburn.Micro;
using Jaltario.Common.Services;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.RequestManagers.Erib;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Closing a deposit or goal, the interest destination, recommended operations, banners and the
    /// providers of the app's own forms, against the replacement bank server (stubs/BankServer).
    /// </summary>
    [Collection("IoC")]
    public class BankServerOffersTests
    {
        [Fact]
        public async Task ClosingADeposit_MovesItsBalanceToTheCardChosen_RemovesIt_AndGivesItsReceipt()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var card = server.Bank.Product("1").Balance;

            // The closing form as the deposit's page opens it: the deposit and its balance prepared.
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.AccountClosing };
            (parameters.FieldPrepareParameters.PreSelectedFromResource, parameters.FieldPrepareParameters.PrepareAmountDouble) = ("account:4", 150000);
            var form = await pay.Start(parameters);
            var to = form.ResultFields.OfType<FieldResource>().Single(f => f.Name == "toResource");
            to.SelectedItem = to.AvailableValues.Single(v => v.Value == "card:1");
            var done = await pay.Confirm(await pay.Next(form));
            Assert.True(done.IsSuccess);

            Assert.Equal(card + 150000, server.Bank.Product("1").Balance);
            Assert.Null(server.Bank.Product("4"));
            var check = await container.GetInstance<IEribRequestManager>().PaymentCheck(done.ResultResponse.Document.Id);
            Assert.True(PayStep.GetStep(check.Check.Form, parameters).BillToList(check.Check, new List<FieldViewModel>()));
        }
    }
}
