using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Payments.ViewModels.CustomFields;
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

        [Fact]
        public async Task InterestSentToACard_IsShownOnTheDepositsPage_AndABlockedCardIsNotOffered()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            server.Bank.Product("2").State = "blocked";
            var account = (await container.GetInstance<IEribRequestManager>().ProductsList()).Accounts.Single(a => a.Id == "4");

            // The deposit page's «interest» button: the destination chosen among the cards, then confirmed.
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.AccountChangeInterestDestination };
            parameters.AddCustomParameter(new AccountChangeInterestDestinationClaimParams { Account = account });
            var form = await pay.Start(parameters);
            var destination = form.ResultFields.OfType<FieldAccountPercentTransfer>().Single();
            Assert.DoesNotContain(destination.AvailableValues, v => v.Value == "card:2");
            destination.Value = "card:1";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);

            var details = await container.GetInstance<IProductDetailsManager>().GetDetails(account, true);
            Assert.Contains(details, d => d.Contains("**** 1234"));
        }
    }
}
