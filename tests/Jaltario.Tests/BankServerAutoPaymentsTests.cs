/*
 * Drives autopayments and autotransfers against an in-process bank server, through the app's
 * screens, its pay steps and direct IEribRequestManager calls. Fields turns flat name-value pairs
 * into the dictionaries the request manager sends. AutoTransferSaved,
 * AutoTransferToAClientConfirmed and PhoneAutoPaymentConfirmed build that data directly on the
 * server. Started and Changed then run the page's forms through IPayService as the app would.
 * Listed is the shared check: it loads the configuration, waits until autotransfers are enabled,
 * and returns the Автоплатежи list. Most tests rely on Single, so a test fails if more than the
 * one autopayment it created is listed.
 */
using Caliburn.Micro;
using Jaltario.AutoPayments;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Components.Controls;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.RequestManagers.Erib;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Autopayments and autotransfers of the app against the replacement bank server (stubs/BankServer),
    /// started in this process, through the app's own screens and steps.
    /// </summary>
    [Collection("IoC")]
    public class BankServerAutoPaymentsTests
    {
        /// <summary>The Автоплатежи list, which shows autotransfers once the configuration enables them.</summary>
        private static async Task<IEnumerable<RegularPayment>> Listed(SimpleContainer container)
        {
            // The configuration is loaded here on purpose: until P2PAutoTransfer turns true,
            // autotransfers would be missing from the list, so Until waits for that flag before
            // listing.
            var configurations = container.GetInstance<IAppConfigurations>();
            configurations.LoadConfiguration();
            await ViewModelTests.Until(() => configurations.P2PAutoTransfer);
            return await container.GetInstance<IAutoPaymentManager>().GetAutoPaymentListAsync(true);
        }

        [Fact]
        public async Task AutoTransfer_ToAClientsCard_FromTheAutoPaymentsPage_IsCreatedByCard()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The screen opens in autotransfer mode for the bank's own clients. Type Auto lets
                // the test switch the search to a card number on the next line.
                navigation.NavigateToViewModel<P2PTransferFirstStepViewModel>(new P2PTransferParameters { IsOurTransfer = true, IsAutoTransfer = true, Type = TextBoxValidationType.Auto });
                Assert.True(navigation.AuthComplete());
                var screen = (P2PTransferFirstStepViewModel)navigation.CurrentViewModel();
                screen.PaymentType = TextBoxValidationType.CardNumber;
                screen.SearchText = "4276380044445555";
                screen.AppBarButtonNextClick();

                // Looks at whatever view model is current, so it returns null both before the
                // payment screen replaces the first step and before its buttons load.
                FieldButton Button(FieldButtonType type) => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields?.OfType<FieldButton>().SingleOrDefault(b => b.Type == type);
                await ViewModelTests.Until(() => Button(FieldButtonType.InitialData) != null);
                var payment = (PaymentViewModel)navigation.CurrentViewModel();
                payment.Fields.OfType<FieldMoney>().Single().Value = "450";
                var from = payment.Fields.OfType<FieldResource>().Single();
                // Any source works here, so the first one offered is taken.
                from.SelectedItem = from.AvailableValues.First();
                payment.ButtonClick(Button(FieldButtonType.InitialData));
                await ViewModelTests.Until(() => Button(FieldButtonType.NextStepPayment) != null);
                // Checks that the card number searched on the first screen reached the payment's
                // externalCardNumber field.
                Assert.Equal("4276380044445555", payment.Fields.Single(f => f.Name == "externalCardNumber").Value);
                payment.ButtonClick(Button(FieldButtonType.NextStepPayment));
                await ViewModelTests.Until(() => Button(FieldButtonType.Confirm) != null);
                // The click is not awaited. Listed below only waits for the configuration, then
                // reads the list.
                payment.ButtonClick(Button(FieldButtonType.Confirm));

                // The 450 typed into the money field is the amount the listed autotransfer must
                // carry.
                Assert.Contains(await Listed(container), a => a.Amount.Amount == 450 && a.Type.Value == AutoPaymentType.autoTransfer);
            });
        }

        [Fact]
        public async Task AutoTransfer_BetweenOwnCards_FromTheAutoPaymentsList_IsCreated()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var list = new PaymentsListControl { IsAutoPayment = true, ShowAutoTransfer = true };
            PayParameters parameters = null;
            // The list reports its choice through ItemSelected. If the event never fires,
            // parameters stays null and Start below receives null.
            list.ItemSelected += (sender, e) => parameters = (PayParameters)e.Parameter;
            // RaiseLoaded makes the control fill its ListView, which is then read from Content.
            list.RaiseLoaded();
            var view = (ListView)list.Content;
            // Single throws unless exactly one item has this name, so the test also checks that
            // own-account transfers are offered in autotransfer mode.
            view.ClickItem(view.ShownItems.OfType<PaymentItem>().Single(i => i.Name == "Между своими счетами"));

            var pay = container.GetInstance<IPayService>();
            var form = await pay.Start(parameters);
            Assert.True(form.IsSuccess);
            var document = await pay.Next(form);
            // The amount is typed on the document step, the one after the opening form.
            document.ResultFields.Single(f => f.Name == "sellAmount").Value = "1200";
            Assert.True((await pay.Confirm(await pay.Next(document))).IsSuccess);

            Assert.Contains(await Listed(container), a => a.Amount.Amount == 1200 && a.Type.Value == AutoPaymentType.autoTransfer);
        }

        /// <summary>
        /// Pairs are read two at a time as key then value. An odd count throws at pairs[i + 1]. A
        /// repeated key keeps its last value, so Fields("a", "1", "a", "2") gives a = 2.
        /// </summary>
        private static Dictionary<string, string> Fields(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (var i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>An autotransfer from card:1 to the receiver given, its draft saved with the first date tomorrow and the values given.</summary>
        private static async Task<(PaymentResponse Draft, PaymentResponse Saved)> AutoTransferSaved(IEribRequestManager erib, string[] receiver, params string[] values)
        {
            // The draft is made first because its TransactionToken is the one the save must carry.
            var draft = await erib.PaymentMakeLongOffer(Fields(receiver.Concat(new[] { "fromResource", "card:1" }).ToArray()));
            // The caller's values are concatenated last, so through Fields they override any fixed
            // pair with the same name. The start date is tomorrow in dd.MM.yyyy, and AddDays rolls
            // over month and year ends.
            var saved = await erib.PaymentSave(Fields(new[] { "transactionToken", draft.TransactionToken, "fromResource", "card:1",
                "longOfferStartDate", DateTime.Today.AddDays(1).ToString("dd.MM.yyyy") }.Concat(values).ToArray()), PaymentFormType.CreateP2PAutoTransferClaim);
            return (draft, saved);
        }

        /// <summary>An autotransfer of 350 to a client's phone («Анне»), confirmed: its id in the Автоплатежи list.</summary>
        private static async Task<string> AutoTransferToAClientConfirmed(SimpleContainer container)
        {
            var erib = container.GetInstance<IEribRequestManager>();
            var (_, saved) = await AutoTransferSaved(erib, new[] { "receiverType", "ph", "receiverSubType", "ourPhone", "externalPhoneNumber", "9031112233" },
                "sellAmount", "350", "autoSubName", "Анне");
            // The saved document's id together with its token confirms it; until then the
            // autotransfer is only a draft.
            await erib.PaymentConfirm(saved.Document.Id, saved.TransactionToken);
            // Single assumes this autotransfer is the only entry listed.
            return (await Listed(container)).Single().Id;
        }

        /// <summary>An autopayment «Мой телефон» topping up 9161234567 from card 1, with the amount and schedule given, confirmed.</summary>
        private static async Task PhoneAutoPaymentConfirmed(SimpleContainer container, params string[] schedule)
        {
            var erib = container.GetInstance<IEribRequestManager>();
            // The schedule pairs are appended after the fixed receiver, card and name, and decide
            // the kind of autopayment saved.
            var saved = await erib.PaymentSave(Fields(new[] { "receiverINN", "7740000076", "fromResource", "card:1", "field(RecIdentifier)", "9161234567",
                "autoPaymentName", "Мой телефон" }.Concat(schedule).ToArray()), PaymentFormType.CreateAutoPaymentPayment);
            await erib.PaymentConfirm(saved.Document.Id, saved.TransactionToken);
        }

        /// <summary>The amount a form's first step carries (sellAmount).</summary>
        private static decimal SellAmount(PayStep form)
        {
            // Parsing with the invariant culture reads a dot as the decimal point whatever the
            // machine's culture. It throws on an empty or comma-formatted value.
            return decimal.Parse(form.ResultFields.Single(f => f.Name == "sellAmount").Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The first step of a form the app starts for an autopayment (its page's forms) or for a document (the autotransfer made of it).</summary>
        private static Task<PayStep> Started(SimpleContainer container, PaymentFormType type, string id)
        {
            var parameters = new PayParameters { PaymentType = type };
            // The same parameter carries either an autopayment's id or a finished document's id;
            // the form type decides which one the server reads.
            parameters.AddCustomParameter(new AutoPaymentParams { Id = id });
            return container.GetInstance<IPayService>().Start(parameters);
        }

        /// <summary>Runs a form of an autopayment's page (edit with the values given, or pause, resume, delete) through the app's step and confirms it.</summary>
        private static async Task Changed(SimpleContainer container, PaymentFormType type, string id, params string[] values)
        {
            var pay = container.GetInstance<IPayService>();
            var form = await Started(container, type, id);
            // The values are read as name-value pairs like Fields. For pause, resume and delete
            // none are given, and the form is confirmed as the server fills it.
            for (var i = 0; i < values.Length; i += 2) form.ResultFields.Single(f => f.Name == values[i]).Value = values[i + 1];
            // Both Next and Confirm must succeed, so a rejected edit fails the test inside Changed
            // itself.
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);
        }

        [Fact]
        public async Task ServiceAutoPayment_IsEditedAndDeleted_FromItsPage()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // A monthly schedule starting on day 5, for 300.
            await PhoneAutoPaymentConfirmed(container, "sellAmount", "300", "autoPaymentType", "ONCE_IN_MONTH", "autoPaymentStartDate", "5");
            var id = (await Listed(container)).Single().Id;

            // Editing keeps the same id, so the single listed entry must now show 450.
            await Changed(container, PaymentFormType.AutoPaymentPhoneEdit, id, "sellAmount", "450");
            Assert.Equal(450, (await Listed(container)).Single().Amount.Amount);
            await Changed(container, PaymentFormType.AutoPaymentPhoneRemoval, id);
            Assert.Empty(await Listed(container));
        }

        [Fact]
        public async Task ServiceAutoPayment_OnALowBalance_IsSavedAndListed()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // A low-balance trigger needs its floor limit, here 50; the listed entry must carry
            // that event type.
            await PhoneAutoPaymentConfirmed(container, "sellAmount", "200", "autoPaymentType", "REDUSE_OF_BALANCE", "floorLimit", "50");
            Assert.Equal(ExecutionEventType.REDUSE_OF_BALANCE, (await Listed(container)).Single().ExecutionEventType.Value);
        }

        [Fact]
        public async Task AutoTransfer_ToAClient_IsEditedPausedResumedAndDeleted_FromItsPage()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var id = await AutoTransferToAClientConfirmed(container);

            // The order matters: resuming expects a paused autotransfer, and removal comes last
            // because the list is then empty.
            await Changed(container, PaymentFormType.AutoPaymentTransferEdit, id, "sellAmount", "500");
            Assert.Equal(500, (await Listed(container)).Single().Amount.Amount);
            await Changed(container, PaymentFormType.AutoPaymentTransferAdjournment, id);
            Assert.Equal(AutoPaymentStatus.Paused, (await Listed(container)).Single().Status.Value);
            await Changed(container, PaymentFormType.AutoPaymentTransferRecovery, id);
            Assert.Equal(AutoPaymentStatus.ACTIVE, (await Listed(container)).Single().Status.Value);
            await Changed(container, PaymentFormType.AutoPaymentTransferRemoval, id);
            Assert.Empty(await Listed(container));
        }

        [Fact]
        public async Task AutoTransfer_ToAnOwnCard_ShowsItsCardAndItsRunsOnItsPage()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // The toResource is passed in both pair lists; the later one wins in Fields, and both
            // are card:2.
            var (_, saved) = await AutoTransferSaved(erib, new[] { "receiverType", "several", "receiverSubType", "severalCard", "toResource", "card:2" },
                "toResource", "card:2", "sellAmount", "900", "autoSubName", "Копилка");
            await erib.PaymentConfirm(saved.Document.Id, saved.TransactionToken);
            // A separate card:1 to card:2 transfer of the same 900, executed here, is expected to
            // appear as this autotransfer's run.
            var run = await erib.PaymentSave(Fields("fromResource", "card:1", "toResource", "card:2", "sellAmount", "900"), PaymentFormType.InternalPayment);
            await erib.PaymentConfirm(run.Document.Id, run.TransactionToken);

            var manager = container.GetInstance<IAutoPaymentManager>();
            var autoTransfer = (await Listed(container)).Single();
            var page = await manager.GetDetailsAsync(autoTransfer);
            // The page header's second product is the destination card.
            Assert.Equal("card:2", page.Header.Product2.ProductId);
            Assert.Contains(page.Details, d => d.Contains("900"));
            // Exactly one run must be listed, with the status text Исполнен.
            Assert.Equal("Исполнен", (await manager.GetOperationsAsync(autoTransfer, 0)).Single().StatusText);
        }

        [Fact]
        public async Task AutoTransfer_ToAnotherBanksAccount_IsMadeOfTheTransfer_AndEditedAndPausedOnItsPage()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // An executed transfer to another bank's account is the source the autotransfer is
            // made of.
            var transfer = await erib.PaymentSave(Fields("fromResource", "card:1", "receiverSubType", "externalAccount", "receiverAccountExternal", "40817810500001234567",
                "receiverSurname", "Петров", "receiverFirstName", "Иван", "receiverBIC", "044525974", "ground", "Аренда", "sellAmount", "5000"), PaymentFormType.RurPayment);
            await erib.PaymentConfirm(transfer.Document.Id, transfer.TransactionToken);

            // «создать автоперевод» on the finished transfer.
            var pay = container.GetInstance<IPayService>();
            // The finished transfer's document id starts the «создать автоперевод» form.
            var form = await Started(container, PaymentFormType.Autopayment, transfer.Document.Id);
            Assert.True(form.IsSuccess);
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);
            var made = (await Listed(container)).Single();
            // An autotransfer made of a transfer to another bank is listed as autoSubscription,
            // not autoTransfer.
            Assert.Equal(AutoPaymentType.autoSubscription, made.Type.Value);

            await Changed(container, PaymentFormType.AutoPaymentTransferExternBankEdit, made.Id, "sellAmount", "6000");
            await Changed(container, PaymentFormType.AutoPaymentTransferToOtherBankAdjournment, made.Id);
            var listed = (await Listed(container)).Single();
            // Amount and status are compared as one tuple, so a failure shows both values.
            // Amount.Amount is a double, hence 6000.0.
            Assert.Equal((6000.0, AutoPaymentStatus.Paused), (listed.Amount.Amount, listed.Status.Value));
        }

        [Fact]
        public async Task AutoTransfer_Weekly_IsSavedAsItsDraftsDocument_WhichShowsThePeriodChosen()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            var (draft, saved) = await AutoTransferSaved(erib, new[] { "receiverType", "ph", "receiverSubType", "ourCard", "externalCardNumber", "4276380044445555" },
                "sellAmount", "500", "longOfferEventType", "ONCE_IN_WEEK", "autoSubName", "Анне");

            // The period the save recorded is read from the saved document's claim details.
            var period = saved.Document.CreateP2PAutoTransferClaim.AutoSubDetails.Always.LongOfferEventType;
            // Of all the periods offered, exactly one must be selected, and it must be the weekly
            // one sent.
            Assert.Equal("ONCE_IN_WEEK", period.MultiTypeValue.AvailableValues.Single(v => v.Selected).Value);
            // The saved document's id equals the draft's transaction token.
            Assert.Equal(draft.TransactionToken, saved.Document.Id);
        }

        [Fact]
        public async Task AutoTransfer_EditedPeriod_IsShownOnTheDocumentBeforeConfirm()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();

            var form = await Started(container, PaymentFormType.AutoPaymentTransferEdit, await AutoTransferToAClientConfirmed(container));
            // The period is changed on the edit form and must appear on the next step, before
            // anything is confirmed.
            form.ResultFields.Single(f => f.Name == "longOfferEventType").Value = "ONCE_IN_WEEK";
            var document = await container.GetInstance<IPayService>().Next(form);
            Assert.Equal("ONCE_IN_WEEK", document.ResultFields.Single(f => f.Name == "longOfferEventType").Value);
        }

        [Fact]
        public async Task AutoTransfer_MadeOfATransferByItsCreditedAmount_CarriesTheAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // Here the transfer fixes the credited amount: exactAmount names the destination field
            // and buyAmount is 2000, with no sellAmount sent.
            var transfer = await erib.PaymentSave(Fields("fromResource", "card:1", "receiverSubType", "externalAccount", "receiverAccountExternal", "40817810500001234567",
                "receiverSurname", "Петров", "receiverFirstName", "Иван", "receiverBIC", "044525974", "ground", "Аренда", "exactAmount", "DestinationFieldExact", "buyAmount", "2000"),
                PaymentFormType.RurPayment);
            await erib.PaymentConfirm(transfer.Document.Id, transfer.TransactionToken);

            var form = await Started(container, PaymentFormType.Autopayment, transfer.Document.Id);
            // The autotransfer made of it carries that credited 2000 as its sellAmount.
            Assert.Equal(2000m, SellAmount(form));
        }

        [Fact]
        public async Task AutoTransfer_MadeOfATransferToAClientOfTheHistory_IsToThatClientsPhone()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // First takes the earliest matching operation of the server's seeded history; the test
            // makes no transfer of its own.
            var operation = server.Bank.Operations.First(o => o.Form == "RurPayment" && o.Counterpart == "Анна Сергеевна К.");

            var form = await Started(container, PaymentFormType.Autopayment, operation.Id);
            Assert.True(form.IsSuccess);
            // The receiver comes out as that client's phone number in +7 form.
            Assert.Equal("+79031112233", form.ResultFields.Single(f => f.Name == "externalPhoneNumber").Value);
        }

        [Fact]
        public async Task AutoPayment_MadeOfAServicePayment_CarriesTheAmountPaid()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // A service payment of 450 from card:2, confirmed below so that it becomes a finished
            // document.
            var payment = await erib.ServicesPaymentsNext("21", "39547", "39547", Fields("fromResource", "card:2", "field(RecIdentifier)", "9161234567", "amount", "450"));
            await erib.PaymentConfirm(payment.Document.Id, payment.TransactionToken);

            var form = await Started(container, PaymentFormType.Autopayment, payment.Document.Id);
            // The amount paid, 450, becomes the autopayment form's sellAmount.
            Assert.Equal(450m, SellAmount(form));
        }

        [Fact]
        public async Task AutoPayment_MadeOfAServicePaymentOfTheHistory_IsTheProvidersWithItsAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var operation = server.Bank.Operations.First(o => o.Form == "RurPayJurSB" && o.Counterpart == "Мобильная связь");

            var form = await Started(container, PaymentFormType.Autopayment, operation.Id);
            Assert.True(form.IsSuccess);
            // The amount is compared with the history operation's own Amount, so it holds whatever
            // value the server seeded.
            Assert.Equal(operation.Amount, SellAmount(form));
        }
    }
}
