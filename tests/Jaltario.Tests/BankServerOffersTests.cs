/*
 * Drives a range of offer and service flows against an in-process bank server that each test
 * starts and disposes. These cover closing deposits, changing where interest goes, recommended
 * operations, banners, and providers whose forms the app builds itself. Most tests fill
 * PayParameters the way the originating page would, then run IPayService's Start, Next and Confirm
 * in order. They check the outcome through server.Bank's balances and products, or through
 * IEribRequestManager. The banner tests run PaymentViewModel and dialogs on the UI thread and poll
 * with Until, because button clicks there are not awaited. Some tests change server.Bank before
 * starting a form, and the form must reflect the change.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Core;
using Jaltario.GeneralGroups;
using Jaltario.Pages.Menu;
using Jaltario.Pages.Menu.Controls;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.RequestManagers.Erib;
using Jaltario.ServicePayment;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments;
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
            // The card's balance is taken before closing, so the check below compares by
            // difference, not against a seeded value.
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

            // The card must grow by exactly the deposit's balance. If it held X, it now holds X +
            // 150000.
            Assert.Equal(card + 150000, server.Bank.Product("1").Balance);
            // A null product means the server removed the closed deposit.
            Assert.Null(server.Bank.Product("4"));
            var check = await container.GetInstance<IEribRequestManager>().PaymentCheck(done.ResultResponse.Document.Id);
            // GetStep picks the step class from the check's form. BillToList must report that it
            // could build the receipt from the check.
            Assert.True(PayStep.GetStep(check.Check.Form, parameters).BillToList(check.Check, new List<FieldViewModel>()));
        }

        [Fact]
        public async Task Closing_NeitherOffersNorCreditsADepositThatTakesNoTopUps()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var parameters = new PayParameters { PaymentType = PaymentFormType.AccountClosing };
            (parameters.FieldPrepareParameters.PreSelectedFromResource, parameters.FieldPrepareParameters.PrepareAmountDouble) = ("account:5", 2500);
            var form = await container.GetInstance<IPayService>().Start(parameters);
            // account:4 must not be offered as a destination when closing account:5.
            Assert.DoesNotContain(form.ResultFields.OfType<FieldResource>().Single(f => f.Name == "toResource").AvailableValues, v => v.Value == "account:4");
            // A save sent directly, bypassing the form's choices, tries the destination the form
            // withheld.
            var saved = await container.GetInstance<IEribRequestManager>().PaymentSave(new Dictionary<string, string> { ["fromResource"] = "account:5", ["toResource"] = "account:4" }, PaymentFormType.AccountClosingPayment);
            // A nonzero status code means the server refused the save.
            Assert.NotEqual(0, saved.Status.Code);
        }

        [Fact]
        public async Task ClosingADollarDepositIntoEuros_ShowsTheDollarsAEuroCosts()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // The euro account is added after sign-in, so the form must read the server's current
            // products.
            server.Bank.Products.Add(new BankServer.Product { Kind = BankServer.ProductKinds.Accounts, Id = "90", Name = "Пополняй", Number = "42305978438000099999", Currency = "EUR" });
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.AccountClosing };
            (parameters.FieldPrepareParameters.PreSelectedFromResource, parameters.FieldPrepareParameters.PrepareAmountDouble) = ("account:5", 2500);
            var form = await pay.Start(parameters);
            var to = form.ResultFields.OfType<FieldResource>().Single(f => f.Name == "toResource");
            to.SelectedItem = to.AvailableValues.Single(v => v.Value == "account:90");

            // A euro (103.20 ₽) paid with dollars the bank buys at 92.40 ₽ costs 1.12 $.
            var course = (await pay.Next(form)).ResultFields.OfType<FieldCourse>().Single();
            // 103.20 / 92.40 is about 1.1169, shown rounded to two places as 1.12, with the
            // postfix naming dollars per euro.
            Assert.Equal(("1.12", "$/€"), (course.Value, course.CurrencyPostfix));
        }

        [Fact]
        public async Task InterestSentToACard_IsShownOnTheDepositsPage_AndABlockedCardIsNotOffered()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // Blocking card 2 before the form starts means the destination list is built without
            // it.
            server.Bank.Product("2").State = "blocked";
            var account = (await container.GetInstance<IEribRequestManager>().ProductsList()).Accounts.Single(a => a.Id == "4");

            // The deposit page's «interest» button: the destination chosen among the cards, then confirmed.
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.AccountChangeInterestDestination };
            parameters.AddCustomParameter(new AccountChangeInterestDestinationClaimParams { Account = account });
            var form = await pay.Start(parameters);
            var destination = form.ResultFields.OfType<FieldAccountPercentTransfer>().Single();
            Assert.DoesNotContain(destination.AvailableValues, v => v.Value == "card:2");
            // The destination is set through Value, not SelectedItem.
            destination.Value = "card:1";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);

            var details = await container.GetInstance<IProductDetailsManager>().GetDetails(account, true);
            // The deposit's details must show the chosen card by its masked number.
            Assert.Contains(details, d => d.Contains("**** 1234"));
        }

        [Fact]
        public async Task RecommendedOperations_ListTheCustomersOwnPayments_AndOneIsRepeatedWithItsPhone_ToItsExecutedDocument()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // Configured waits until the configuration reports the flag chosen, then returns it.
            var configurations = await BankServerHost.Configured(container, c => c.NextBestAction);
            Assert.True(configurations.NextBestAction);

            // The group's list: the customer's payment to a provider, repeated as the group's tap repeats it.
            var operation = (await container.GetInstance<INextBestActionManager>().GetPrefferedOperationsAsync(true)).First();
            Assert.Equal("Мобильная связь", operation.To);
            var parameters = new PayParameters { PaymentType = PaymentFormType.Transfer, StartPaymentType = PaymentFormType.Transfer };
            // The operation taken from the list is passed as the one to repeat, marked as coming
            // from recommended operations.
            parameters.AddCustomParameter(new RepeatPaymentParams { Operation = operation, Type = operation.Type.Value, IsFromNextBestAction = true });
            var pay = container.GetInstance<IPayService>();
            var form = await pay.Start(parameters);
            // The phone comes prefilled from the operation; only the amount is typed.
            Assert.Equal("9161234567", form.ResultFields.Single(f => f.Name == "field(RecIdentifier)").Value);
            form.ResultFields.Single(f => f.Name == "amount").Value = "300";
            // Card 2 is read because the repeated payment's source comes from the operation, and
            // nothing in the test selects it.
            var card = server.Bank.Product("2").Balance;
            Assert.Equal(PaymentState.Executed, (await pay.Confirm(await pay.Next(form))).ResultResponse.Document.Status.Value);
            // The balance must drop by exactly the 300 typed.
            Assert.Equal(card - 300, server.Bank.Product("2").Balance);
        }

        [Fact]
        public async Task Banners_OfTheConfiguration_OpenTheirLink_AndTheProvidersPaymentPaidToItsEnd()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var configurations = container.GetInstance<IAppConfigurations>();
                configurations.LoadConfiguration();
                await ViewModelTests.Until(() => configurations.BannersGroupEnabled);
                var group = container.GetInstance<IGeneralGroupsManager>().GetEnabledGroups().OfType<BannersGroup>().Single();
                var banners = group.Items.Where(i => i.Content is BannerViewModel).ToList();
                // The configuration must yield exactly two banners.
                Assert.Equal(2, banners.Count);

                // The service banner's tap opens the provider's payment, which is paid to its end.
                group.SelectItem(banners[1]);
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                Assert.True(navigation.AuthComplete());
                await ViewModelTests.Until(() => (navigation.CurrentViewModel() as PaymentViewModel)?.Step != null);
                var payment = (PaymentViewModel)navigation.CurrentViewModel();
                var from = payment.Fields.OfType<FieldResource>().Single();
                from.SelectedItem = from.AvailableValues.Single(v => v.Value == "card:1");
                payment.Fields.Single(f => f.Name == "field(contract)").Value = "1234567";
                payment.Fields.Single(f => f.Name == "amount").Value = "700";
                // Before confirming, the form has exactly one button, so Single picks it.
                payment.ButtonClick(payment.Fields.OfType<FieldButton>().Single());
                await ViewModelTests.Until(() => payment.Fields.OfType<FieldButton>().Any(b => b.Type == FieldButtonType.Confirm));
                payment.ButtonClick(payment.Fields.OfType<FieldButton>().Single(b => b.Type == FieldButtonType.Confirm));
                // Polls until the bank's first operation has the provider as its counterpart.
                await ViewModelTests.Until(() => server.Bank.Operations[0].Counterpart == "Домашний интернет Сеть");
            });
        }

        [Fact]
        public async Task Banner_WithADialog_ShowsIt_AndItsContinueOpensTheBannersLink()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                Uri opened = null;
                // The handler is unregistered first so the fake replaces the real manager rather
                // than sitting beside it.
                container.UnregisterHandler<ISystemComponentsManager>();
                container.RegisterInstance(typeof(ISystemComponentsManager), null,
                    ManagersTests.Fake.Of<ISystemComponentsManager>(("BrowserStartAsync", a => Task.FromResult((opened = (Uri)a[0]) != null))));
                var configurations = container.GetInstance<IAppConfigurations>();
                configurations.LoadConfiguration();
                await ViewModelTests.Until(() => configurations.BannersGroupEnabled);
                var group = container.GetInstance<IGeneralGroupsManager>().GetEnabledGroups().OfType<BannersGroup>().Single();

                // Exactly one banner must carry a dialog.
                group.SelectItem(group.Items.Single(i => (i.Content as BannerViewModel)?.HasDialog == true));
                IList<object> Dialogs() => ((WindowManager)container.GetInstance<IWindowManager>()).Dialogs;
                await ViewModelTests.Until(() => Dialogs().OfType<BannerInfoViewModel>().Any());
                var dialog = Dialogs().OfType<BannerInfoViewModel>().Single();
                Assert.Equal("Продолжить", dialog.DialogData.ButtonText);
                dialog.ContinueButtonClick();
                // The Continue button must open the banner's own link through the faked manager.
                Assert.Equal("https://www.bank.example/promo/cashback", opened?.OriginalString);
                // Continuing must also remove the dialog from the window manager's list.
                Assert.DoesNotContain(dialog, Dialogs());
            });
        }

        [Fact]
        public async Task ProvidersOfTheAppsOwnForms_OpenTheirSteps_AndArePaidToTheirExecutedDocuments()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            var pay = container.GetInstance<IPayService>();
            // The license text the server returns must name the provider.
            Assert.Contains("iTunes", (await erib.iTunesGetLicense()).Text);

            // Each provider found by search opens the step its name picks, and is paid as the user fills it.
            foreach (var (search, step, identifier, amount) in new[]
            {
                ("iTunes", typeof(RurPayJurItunesStep), "9161234567", typeof(FieldItunesNominal)),
                ("Яндекс", typeof(RurPayJurYandexStep), "41001234567890", typeof(FieldMoney)),
                ("Билайн", typeof(RurPayJurBeelineStep), "9035556677", typeof(FieldMoney)),
            })
            {
                var parameters = new PayParameters { PaymentType = PaymentFormType.RurPayJurSB, StartPaymentType = PaymentFormType.RurPayJurSB };
                parameters.FieldPrepareParameters.PreSelectedFromResource = "card:1";
                // The search must return exactly one payment, which is wrapped the way the
                // provider list wraps it.
                parameters.AddCustomParameter(new RurPayJurParams { ServicePayment = new ServicePaymentElementViewModel((await erib.ProviderServicesSearch(search, null, false, false)).Payments.Single()) });
                var form = await pay.Start(parameters);
                // The step class is chosen from the provider found, not from the form type, which
                // is the same for all three.
                Assert.IsType(step, form);
                form.ResultFields.Single(f => f.Name == "field(RecIdentifier)").Value = identifier;
                var sum = form.ResultFields.Single(f => f.Name == "amount");
                // One provider's amount is a nominal field rather than free money, and it still
                // accepts the value 700.
                Assert.IsType(amount, sum);
                sum.Value = "700";
                // The balance is read inside the loop, so each provider's payment is checked by
                // its own 700 debit.
                var card = server.Bank.Product("1").Balance;
                Assert.Equal(PaymentState.Executed, (await pay.Confirm(await pay.Next(form))).ResultResponse.Document.Status.Value);
                Assert.Equal(card - 700, server.Bank.Product("1").Balance);
            }
        }
    }
}
