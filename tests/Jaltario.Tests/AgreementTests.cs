/*
 * Drives the bank's offer and receipt flows against an in-process bank server, which each test
 * starts and disposes itself, so no state leaks between tests. The first test works through
 * PaymentViewModel inside ViewModelTests.OnUiThread. Because button clicks are not awaited there,
 * it polls with ViewModelTests.Until until the expected field, dialog or server document appears.
 * The other two tests call IPayService directly in the order Start, Next, Confirm, passing each
 * step the previous step's result. Every test ends by reading server.Bank or the step's result
 * rather than the screen.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Utils;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.Targets;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Claims confirmed with the bank's terms (the offer, its accept box) and the organisation
    /// transfer's receipt, through the app's payment screen and steps against the in-process server.
    /// </summary>
    [Collection("IoC")]
    public class AgreementTests
    {
        [Fact]
        public async Task InterestDestinationChange_GoesOnToTheOffer_AndIsConfirmedWithItsAcceptBox()
        {
            // The `await using` disposes this server when the test ends, so each test starts from
            // the server's seeded products and documents.
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                // Single throws unless exactly one account has id 4, so the claim is built for
                // that one deposit.
                var account = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Account>().Single(a => a.Id == "4");
                var parameters = new PayParameters { PaymentType = PaymentFormType.AccountChangeInterestDestination };
                parameters.AddCustomParameter(new AccountChangeInterestDestinationClaimParams { Account = account });
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                navigation.NavigateToViewModel<PaymentViewModel>(parameters);
                // The test fails here if navigation has not reached the payment screen, before the
                // current view model is read.
                Assert.True(navigation.AuthComplete());
                var payment = Assert.IsType<PaymentViewModel>(navigation.CurrentViewModel());
                // Returns null while the fields are still loading or no button of that type
                // exists, which lets Until poll on it. It throws if two buttons share a type.
                FieldButton Button(FieldButtonType type) => payment.Fields?.OfType<FieldButton>().SingleOrDefault(b => b.Type == type);
                // The offer button's appearance shows the form has loaded, so the destination
                // field below exists.
                await ViewModelTests.Until(() => Button(FieldButtonType.AgreementButton) != null);
                var destination = payment.Fields.OfType<FieldAccountPercentTransfer>().Single();
                // Single throws if card:1 is not among the destinations offered, so the test also
                // checks that the card is offered.
                destination.SelectedItem = destination.AvailableValues.Single(v => v.Value == "card:1");

                // «Перейти к оферте»: the claim is saved and its terms are shown; accepted, the box and «Подтвердить» execute it.
                payment.ButtonClick(Button(FieldButtonType.AgreementButton));
                // The cast holds only because the container hands out the concrete WindowManager,
                // whose Dialogs list the test inspects.
                IList<object> Dialogs() => ((WindowManager)container.GetInstance<IWindowManager>()).Dialogs;
                await ViewModelTests.Until(() => Dialogs().OfType<TermsViewModel>().Any());
                // The terms are accepted in the dialog first, and only then is the box on the form
                // checked; the Confirm button is pressed last.
                Dialogs().OfType<TermsViewModel>().Single().AppBarButtonOkClick();
                payment.Fields.OfType<FieldAcceptAggreement>().Single().IsChecked = true;
                payment.ButtonClick(Button(FieldButtonType.Confirm));
                // The Confirm click is not awaited, so the test waits for the server to hold an
                // executed document of this form.
                await ViewModelTests.Until(() => server.Bank.Documents.Values.Any(d => d.Form == "AccountChangeInterestDestinationClaim" && d.State == "executed"));
            });
        }

        [Fact]
        public async Task MetalAccountClaim_AwaitingConfirmation_ShowsItsAcceptBox_AndOpensTheAccount()
        {
            await using var server = await BankServerHost.Start();
            var pay = (await server.SignedIn()).GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.IMAPaymentOpenForm };
            parameters.AddCustomParameter(new ImaOpeningParams { Metall = Metall.argentum, ImaOpenId = "2" });
            // Start returns the opening form; its mass field takes the amount typed, here 10.
            var form = await pay.Start(parameters);
            form.ResultFields.OfType<FieldImaMass>().Single().Nominal = "10";

            // Next saves the claim and returns the step that carries the accept box.
            var claim = await pay.Next(form);
            var accept = claim.ResultFields.OfType<FieldAcceptAggreement>().Single();
            Assert.True(accept.Visible);
            accept.IsChecked = true;
            Assert.True((await pay.Confirm(claim)).IsSuccess);
            // The 10 typed as the mass becomes the new metal account's balance, in the ARG
            // currency.
            Assert.Contains(server.Bank.OfKind(BankServer.ProductKinds.Imas), p => p.Currency == "ARG" && p.Balance == 10);
        }

        [Fact]
        public async Task OrganisationTransfer_Executed_HasItsReceipt()
        {
            await using var server = await BankServerHost.Start();
            var pay = (await server.SignedIn()).GetInstance<IPayService>();
            var form = await pay.Start(new PayParameters { PaymentType = PaymentFormType.JurPayment });
            // Types a value into the step's field of that name. Single throws if the name is
            // missing, so each call also checks that the field exists.
            void Type(PayStep step, string name, string value) => step.ResultFields.Single(f => f.Name == name).Value = value;
            Type(form, "fromResource", "card:1");
            Type(form, "receiverAccount", "40702810900000012345");
            Type(form, "receiverINN", "7701234567");
            Type(form, "receiverBIC", "044525225");
            Type(form, "receiverName", "ООО Ромашка");
            // The receiver typed on the first step is submitted here; the amount and ground are
            // typed on the step this returns.
            var document = await pay.Next(form);
            Type(document, "buyAmount", "1500");
            Type(document, "ground", "Оплата по счету 17");
            // The second Next produces the document that Confirm executes.
            var done = await pay.Confirm(await pay.Next(document));
            Assert.True(done.IsSuccess);

            // Only FieldBill values are compared, so each assertion below checks that a value
            // typed on the first step reached the receipt.
            var receipt = (await done.GetBillAsync()).OfType<FieldBill>().Select(f => f.Value).ToList();
            Assert.Contains("ООО Ромашка", receipt);
            Assert.Contains("7701234567", receipt);
            Assert.Contains("40702810900000012345", receipt);
        }
    }
}
