/*
 * Drives the app's payment flows end to end against a bank server started in this process. Every
 * test starts its own BankServerHost and signs in to get the app's container. It then works
 * through the app's IPayService steps (Start, Next, Edit, Confirm), through screens reached by the
 * navigation service, or straight through the ERIB request manager. Each test checks the result
 * against server.Bank's live products, documents, templates and operations. Fields builds the
 * field dictionaries the request manager sends, and Confirmed finishes a saved document.
 * HistoryNavigator reopens history operations the way a tap does, which lets several tests repeat
 * past payments.
 */
using BankServer;
using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.AutoPayments;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Components.Navigators;
using Jaltario.Crowdgifting;
using Jaltario.ServicePayment;
using Jaltario.Utils;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Payments;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.RequestManagers.Erib;
using Jaltario.TemplatePayment;
using Jaltario.Components.Controls;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.Crowdgifting;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Payments, templates and autopayments of the app against the replacement bank server
    /// (stubs/BankServer), started in this process, through the app's own request manager.
    /// </summary>
    [Collection("IoC")]
    public class BankServerPaymentsTests
    {
        /// <summary>
        /// Turns alternating name and value arguments into a field dictionary. For example,
        /// Fields("fromResource", "card:1", "sellAmount", "700") gives two entries. The count must
        /// be even, because the last name of an odd count reads past the array's end. A name given
        /// twice keeps its later value, because the indexer overwrites the earlier one.
        /// </summary>
        private static Dictionary<string, string> Fields(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (var i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>Confirms a saved document and checks that it was executed.</summary>
        private static async Task<PaymentResponse> Confirmed(IEribRequestManager erib, PaymentResponse saved)
        {
            // The save must have succeeded (code 0) and asked for a confirmation stage; otherwise
            // there is nothing to confirm and the helper fails before calling the server.
            Assert.Equal(0, saved.Status.Code);
            Assert.NotNull(saved.ConfirmStage);
            // The document id and the transaction token returned by the save are sent back
            // together, which ties this confirm to that save.
            var done = await erib.PaymentConfirm(saved.Document.Id, saved.TransactionToken);
            Assert.Equal(0, done.Status.Code);
            // Code 0 alone is not enough: the document's own state must read Executed. The confirm
            // response is returned so callers can read its document id, receipt or Autopayable
            // flag.
            Assert.Equal(PaymentState.Executed, done.Document.Status.Value);
            return done;
        }

        [Fact]
        public async Task OwnTransfer_FromTheProductsPaymentScreen_MovesMoneyBetweenTheProducts_AndShowsInTheHistory()
        {
            // await using disposes the host when the test method ends; the balances read below
            // come from this host's bank.
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // Product ids "1" and "4" are the same products the resources "card:1" and "account:4"
            // name below. Their balances are captured first so the asserts check only the change.
            var (card, account) = (server.Bank.Product("1").Balance, server.Bank.Product("4").Balance);

            // The payment screen as a product's "transfer from" opens it: the user types the amount and confirms.
            var pay = container.GetInstance<IPayService>();
            // Resources are written as "kind:id"; preselecting both sides reproduces opening the
            // screen from a product's page.
            var parameters = new PayParameters { PaymentType = PaymentFormType.InternalPayment };
            (parameters.FieldPrepareParameters.PreSelectedFromResource, parameters.FieldPrepareParameters.PreSelectedToResource) = ("card:1", "account:4");
            var form = await pay.Start(parameters);
            // The amount is typed as text, as the user types it, with a dot as the decimal
            // separator.
            form.ResultFields.OfType<FieldInternalPayment>().Single().SumValue = "1000.50";
            var document = await pay.Next(form);
            // Next saves the document on the server; a confirm stage on its response shows the
            // server wants the confirm step before money moves.
            Assert.NotNull(document.ResultResponse.ConfirmStage);
            Assert.True((await pay.Confirm(document)).IsSuccess);

            // Worked example: a card holding 5000.00 ends at 3999.50, and the account rises by the
            // same 1000.50.
            Assert.Equal(card - 1000.50m, server.Bank.Product("1").Balance);
            Assert.Equal(account + 1000.50m, server.Bank.Product("4").Balance);
            // PaymentsList takes its dates as dd.MM.yyyy text; giving today as both ends limits
            // the history to today's operations.
            var today = DateTime.Today.ToString("dd.MM.yyyy");
            var history = await container.GetInstance<IEribRequestManager>().PaymentsList(today, today, 10, 0, null, false);
            // OperationAmount.Amount is compared as a double; 1000.5 is exactly representable in
            // binary, so the exact equality holds.
            Assert.Contains(history.Operations, o => o.Form.Value == PaymentFormType.InternalPayment && o.OperationAmount.Amount == 1000.50);
        }

        [Fact]
        public async Task OwnTransfer_WithTheCreditedAmountFixed_CreditsExactlyThatAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var card = server.Bank.Product("2").Balance;

            // From the dollar account to a rouble card, the user fixes the roubles credited (the switch on the target).
            var pay = container.GetInstance<IPayService>();
            var parameters = new PayParameters { PaymentType = PaymentFormType.InternalPayment };
            (parameters.FieldPrepareParameters.PreSelectedFromResource, parameters.FieldPrepareParameters.PreSelectedToResource) = ("account:5", "card:2");
            var form = await pay.Start(parameters);
            var sum = form.ResultFields.OfType<FieldInternalPayment>().Single();
            // The switch is pressed before the amount is typed, so the amount typed is the one the
            // switch has put on the crediting side.
            sum.ToCurrencyClick();
            sum.SumValue = "1000";
            var document = await pay.Next(form);
            // The saved document's buyAmount holds the credited amount. It is parsed with the
            // invariant culture so its dot reads as the decimal separator on any machine.
            Assert.Equal(1000m, decimal.Parse(document.ResultFields.Single(f => f.Name == "buyAmount").Value, System.Globalization.CultureInfo.InvariantCulture));
            Assert.True((await pay.Confirm(document)).IsSuccess);
            // Only the rouble side is checked: the card gains exactly 1000, whatever the dollar
            // account is charged.
            Assert.Equal(card + 1000, server.Bank.Product("2").Balance);
        }

        [Fact]
        public async Task TransferByPhone_ReachesAnotherClient_AndCurrencyAndMetalAreSoldAtTheBanksRate()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            var pay = container.GetInstance<IPayService>();
            var card = server.Bank.Product("1").Balance;

            // The transfer by phone as the app's own step fills it: the document (and a template made of it) is one by phone.
            var parameters = new PayParameters { PaymentType = PaymentFormType.Rurpayment };
            parameters.FieldPrepareParameters.PreSelectedFromResource = "card:1";
            // The custom parameter makes the rouble transfer one by phone number, as the app's
            // phone step fills it.
            parameters.AddCustomParameter(new RurPaymentParams { Type = RurPaymentReceiverSubType.Phone, Number = "9031112233" });
            var form = await pay.Start(parameters);
            // sellAmount is the amount charged to the source card, as the balance check further
            // down shows.
            form.ResultFields.Single(f => f.Name == "sellAmount").Value = "500";
            var document = await pay.Next(form);
            // The server's own stored document is looked up by the id the save returned. Its
            // receiverSubType shows which kind of transfer the app actually sent.
            Assert.Equal("ourPhone", server.Bank.Documents[document.ResultResponse.Document.Id].Fields["receiverSubType"]);
            var done = (await pay.Confirm(document)).ResultResponse;
            // The receiver's name comes back on the confirmed document, filled in by the server
            // for the client the phone belongs to.
            Assert.Equal("Анна Сергеевна К.", done.Document.RurPaymentDocument.ReceiverName.SingleTypeValue.Value);
            Assert.Equal(card - 500, server.Bank.Product("1").Balance);

            // 100 dollars from the dollar account reach the card at the bank's buying rate.
            var rubles = server.Bank.Product("2").Balance;
            // Saved straight through the request manager, without a form: 100 is charged to the
            // dollar account and credited to a rouble card.
            await Confirmed(erib, await erib.PaymentSave(Fields("fromResource", "account:5", "toResource", "card:2", "sellAmount", "100"), PaymentFormType.InternalPayment));
            // The credit is 100 times the bank's USD buying rate. At a buying rate of 92.40, for
            // example, the card gains 9240.00.
            Assert.Equal(rubles + 100 * server.Bank.Rate("USD").Buy, server.Bank.Product("2").Balance);

            // Selling from the metal account's page: it is the source, a rouble card gets 2 g at the bank's buying rate.
            var sale = new PayParameters { PaymentType = PaymentFormType.ImaSellOrBuy };
            sale.FieldPrepareParameters.PreSelectedFromResource = "im-account:6";
            // ChargeOffFieldExact fixes the mass charged off the metal account rather than the
            // amount credited.
            sale.AddCustomParameter(new ImaPaymentParams { AmountType = ExactAmountType.ChargeOffFieldExact, Metall = Metall.aurum });
            form = await pay.Start(sale);
            // The preselected metal account must still be the source once the form is built.
            Assert.Equal("im-account:6", form.ResultFields.Single(f => f.Name == "fromResource").Value);
            // The destination the screen shows (its first rouble product).
            var to = server.Bank.Product(form.ResultFields.OfType<FieldResource>().Single(f => f.Name == "toResource").SelectedItem.Value.Split(':')[1]);
            // Balances are captured only now, since the destination is known only once the form is
            // open.
            var (metal, money) = (server.Bank.Product("6").Balance, to.Balance);
            // Nominal is the mass in grams.
            form.ResultFields.OfType<FieldImaMass>().Single().Nominal = "2";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);
            Assert.Equal(metal - 2, server.Bank.Product("6").Balance);
            // to is the bank's product object itself, so reading its Balance again sees the
            // credit. Worked example: 2 g at a buying rate of 6000.00 credits 12000.00.
            Assert.Equal(money + 2 * server.Bank.Rate("AUR").Buy, to.Balance);
        }

        [Fact]
        public async Task ServicePayment_FoundBySearch_PaysTheProvider_AndGivesAReceipt()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            var card = server.Bank.Product("2").Balance;

            // Single requires the search to return exactly one payment; its billing, service and
            // provider ids drive the next two calls.
            var found = (await erib.ProviderServicesSearch("Мосэнерго", null, false, false)).Payments.Single();
            var init = await erib.ServicesPaymentsInit(found.Billing, found.Service.Id, found.Provider.Id);
            // The provider's form lists field(account) as required, which is why the save below
            // fills it.
            Assert.Contains(init.InitialData.RurPayJurSB.Fields, f => f.Name == "field(account)" && f.Required);
            // ServicesPaymentsNext sends the filled form and returns the saved document that
            // Confirmed finishes.
            var saved = await erib.ServicesPaymentsNext(found.Billing, found.Service.Id, found.Provider.Id,
                Fields("fromResource", "card:2", "field(account)", "1234567890", "amount", "150"));
            var done = await Confirmed(erib, saved);

            Assert.Equal(card - 150, server.Bank.Product("2").Balance);
            // The receipt is fetched by the executed document's id; its one key field must carry
            // the account number typed on the form.
            var check = await erib.PaymentCheck(done.Document.Id);
            Assert.Equal("1234567890", check.Check.RurPayJurSbCheck.KeyFields.Single().SingleTypeValue.Value);
        }

        [Fact]
        public async Task ProviderSearch_FindsThoseOfTheRegionSent_AndThoseOfEveryRegion()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            // Returns only the provider names, so the asserts compare whole result lists, order
            // included.
            async Task<string[]> Found(string search, string region) =>
                (await erib.ProviderServicesSearch(search, region, false, false)).Payments.Select(p => p.Provider.Name).ToArray();

            // The same search text gives different providers for region codes 77 and 78, so the
            // region sent filters the results.
            Assert.Equal(new[] { "Домашний интернет Сеть" }, await Found("Интернет", "77"));
            Assert.Equal(new[] { "Интернет Нева" }, await Found("Интернет", "78"));
            // A provider listed for every region is found with region 78 too.
            Assert.Equal(new[] { "iTunes Store" }, await Found("iTunes", "78"));
        }

        [Fact]
        public async Task AllRegions_Chosen_TheCategoryListsTheProvidersOfEveryRegion()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var profile = container.GetInstance<IProfileManager>();
            // Lists the category's elements by title, fetched again on each call so each assert
            // sees the region selected at that moment.
            async Task<string[]> Listed() =>
                (await container.GetInstance<IEribRequestManager>().ServicesPayments("282", false, 20, 0)).Elements.Select(e => e.Title).ToArray();

            // Before the change, the category lacks the provider that the search test finds only
            // under region 78.
            Assert.DoesNotContain("Интернет Нева", await Listed());
            // As the region list's «Все регионы» does: it has no regions under it, and is chosen.
            var all = (await profile.GetRegions())[0];
            Assert.Empty(await profile.GetSubRegions(all.Id));
            // SetSelectedRegion reports success. Afterwards the category lists the providers of
            // every region, including the one missing before.
            Assert.True(await profile.SetSelectedRegion(all));
            Assert.Contains("Интернет Нева", await Listed());
        }

        [Fact]
        public async Task ServiceFoundBySearch_OrProviderChosen_OpensThePaymentOfItsService()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            // The search result is wrapped in the element view model that the list shows for it.
            var found = new ServicePaymentElementViewModel((await erib.ProviderServicesSearch("Мосэнерго", null, false, false)).Payments.Single());

            // ServicePaymentNavigator opens the payment form for a single payment, the list otherwise.
            Assert.Same(found, (await found.Execute(new ServicesPaymentParameters())).Payments.Single());
            // A provider element is built from the found payment's provider id. Executing it must
            // resolve to that provider's single service, opened as a service payment.
            var provider = new ProviderPaymentElementViewModel(new ServicesPaymentElement { Id = found.GetPaymentData().ProviderId, Type = ServicesPaymentType.provider });
            Assert.IsType<ServicePaymentElementViewModel>((await provider.Execute(new ServicesPaymentParameters())).Payments.Single());
        }

        /// <summary>A screen opened once signed in by the services: the frame shows it when sign-in completes.</summary>
        private static T Opened<T>(IAdvancedNavigationService navigation, object parameter)
        {
            // The navigation request is made first and AuthComplete then shows it. Assert.IsType
            // both checks the current screen and casts it, so callers get the typed view model.
            navigation.NavigateToViewModel<T>(parameter);
            Assert.True(navigation.AuthComplete());
            return Assert.IsType<T>(navigation.CurrentViewModel());
        }

        [Fact]
        public async Task MoneyRequest_OfASenderInTheAddressBook_IsAnsweredWithTheRecommendedAmount()
        {
            // The address book is written before the server starts and sign-in happens, so the
            // request's sender is found in it.
            PickersTests.WriteAddressBook();
            await using var server = await BankServerHost.Start();
            // Screens here are view models that must run on the UI thread and load asynchronously,
            // hence OnUiThread and the polling with Until.
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var requests = container.GetInstance<ICrowdgiftingManager>();
                var card = server.Bank.Product("1").Balance;

                // A sender in the address book is a known one, whose request the app pays.
                var request = (await requests.GetCrowdgiftingIncomingItemList()).Single(r => r.Message.StartsWith("Верни"));
                Assert.False(request.IsUnknown);
                // Its screen, a card chosen on it and SendMoney: the payment page opens on the confirm step the screen reached.
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                var screen = Opened<IncomingDetailsCrowdgiftingViewModel>(navigation, new CrowdgiftingParameter { CrowdgiftingItem = request });
                // The screen's source field is filled only after the screen loads, so the test
                // waits for it before choosing a card.
                await ViewModelTests.Until(() => screen.Field != null);
                // card:1 is chosen from the field's own offered values, as a tap on the list would
                // choose it.
                screen.Field.SelectedItem = screen.Field.AvailableValues.Single(v => v.Value == "card:1");
                screen.SendMoney();
                // The as cast yields null while another screen is current, and ?. keeps the
                // condition false instead of throwing until the payment page has its step.
                await ViewModelTests.Until(() => (navigation.CurrentViewModel() as PaymentViewModel)?.Step != null);
                var payment = (PaymentViewModel)navigation.CurrentViewModel();
                Assert.Equal("card:1", payment.Fields.Single(f => f.Name == "fromResource").Value);
                // Pressing the page's Confirm button starts the payment in the background, so the
                // balance is polled below rather than read at once.
                payment.ButtonClick(payment.Fields.OfType<FieldButton>().Single(b => b.Type == FieldButtonType.Confirm));
                // The card drops by 800, the amount the request recommended.
                await ViewModelTests.Until(() => server.Bank.Product("1").Balance == card - 800);

                // Once answered, the request is gone from the incoming list, compared by id.
                Assert.DoesNotContain(await requests.GetCrowdgiftingIncomingItemList(), r => r.Id == request.Id);
            });
        }

        [Fact]
        public async Task MoneyRequest_MadeYesterday_IsListedOnItsDay()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var request = (await container.GetInstance<ICrowdgiftingManager>().GetCrowdgiftingIncomingItemList()).Single(r => r.Message.StartsWith("Собираем"));
            // Only the date part is compared, so the request's time of day does not matter.
            Assert.Equal(DateTime.Today.AddDays(-1), request.DateForSort.Date);
        }

        [Fact]
        public async Task OrganisationTransfer_SavedFromItsDraft_IsTheDraftsDocument()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            // The organisation's details without any amount or purpose, as the first step of the
            // form sends them.
            var fields = Fields("fromResource", "card:1", "receiverAccount", "40702810900000001234", "receiverINN", "7701234567", "receiverBIC", "044525225", "receiverName", "ООО Вектор");
            // The first save creates a draft and returns its document id.
            var draft = (await erib.JurPaymentFirstSave(fields)).Document.Id;
            (fields["documentNumber"], fields["buyAmount"], fields["ground"]) = (draft, "1000", "Оплата по счету 12");
            // Saving with documentNumber set must return the draft's id, so the draft is completed
            // rather than a second document being created.
            Assert.Equal(draft, (await erib.JurPaymentFirstSave(fields)).Document.Id);
        }

        [Fact]
        public async Task OrganisationTransfer_PaidByItsTemplate_KeepsTheTemplatesAmountAndPurpose()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            var fields = Fields("fromResource", "card:1", "receiverAccount", "40702810900000001234", "receiverINN", "7701234567", "receiverBIC", "044525225", "receiverName", "ООО Вектор");
            // A copy is made so that fields keeps only the first-step values for the template call
            // further down. The copy gets the draft's id, the amount and the purpose.
            var paid = new Dictionary<string, string>(fields) { ["documentNumber"] = (await erib.JurPaymentFirstSave(fields)).Document.Id, ["buyAmount"] = "1000", ["ground"] = "Оплата по счету 12" };
            var done = await Confirmed(erib, await erib.JurPaymentFirstSave(paid));
            // A template can be made once the document is executed; code 0 shows the server
            // accepted it.
            Assert.Equal(0, (await erib.EribTemplateCreate(done.Document.Id, "Вектор")).Status.Code);

            // The template id is read from the server's template state, where Single requires
            // exactly one template. The organisation form is then opened from it with only the
            // first-step fields.
            var details = (await erib.JurPaymentTemplate(fields, server.Bank.State<BankServer.Erib.TemplatesState>().Templates.Single().Id)).Document.JurPaymentDocument.PaymentDetails;
            // The amount and purpose must come from the template, since the fields sent carry
            // neither; BuyAmmount is the model's own spelling.
            Assert.Equal("1000", details.BuyAmmount.SingleTypeValue.Value);
            Assert.Equal("Оплата по счету 12", details.Ground.SingleTypeValue.Value);
        }

        [Fact]
        public async Task TransferByCardNumber_OfABankClient_OpensTheCardFormAndIsPaid_AndRepeated()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var card = server.Bank.Product("1").Balance;
                // The other client is found by the card number typed below, and their balance is
                // captured to measure both credits.
                var client = BankServer.Erib.Clients.ByCard(server.Bank, "4276380044445555");
                var balance = client.Balance;
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The transfer's first step opens as a transfer to a client of the bank, with the
                // source card preselected.
                var screen = Opened<P2PTransferFirstStepViewModel>(navigation, new P2PTransferParameters { IsOurTransfer = true, PreSelectedFromResource = "card:1" });
                screen.PaymentType = TextBoxValidationType.CardNumber;
                screen.SearchText = "4276380044445555";
                // Choosing the card-number input type and pressing Next leads to the card form.
                screen.AppBarButtonNextClick();

                // The card form: the source, the amount and the receiver's card, which confirms.
                FieldButton Button(FieldButtonType type) => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields?.OfType<FieldButton>().SingleOrDefault(b => b.Type == type);
                // The InitialData button appears only once the card form is shown, so it marks the
                // form as ready.
                await ViewModelTests.Until(() => Button(FieldButtonType.InitialData) != null);
                var payment = (PaymentViewModel)navigation.CurrentViewModel();
                Assert.Equal("4276380044445555", payment.Fields.Single(f => f.Name == "externalCardNumber").Value);
                payment.Fields.Single(f => f.Name == "sellAmount").Value = "700";
                // The first button sends the filled form; the Confirm button appears only on the
                // step that follows.
                payment.ButtonClick(Button(FieldButtonType.InitialData));
                await ViewModelTests.Until(() => Button(FieldButtonType.Confirm) != null);
                payment.ButtonClick(Button(FieldButtonType.Confirm));
                await ViewModelTests.Until(() => server.Bank.Product("1").Balance == card - 700);
                // The server stored a transfer to a card of the bank for the typed number, so the
                // app sent the card form, not another kind.
                Assert.Contains(server.Bank.Documents.Values, d => d.Fields.GetValueOrDefault("receiverSubType") == "ourCard" && d.Fields.GetValueOrDefault("externalCardNumber") == "4276380044445555");

                // Its repeat from the history, whose view shows the card masked, reaches the same card.
                var pay = container.GetInstance<IPayService>();
                // The first RurPayment operation of the history is reopened, saved again and
                // confirmed.
                Assert.True((await pay.Confirm(await pay.Next(await new HistoryNavigator(container).Opened(PaymentFormType.RurPayment)))).IsSuccess);
                // The client gained 700 twice, once from the first transfer and once from its
                // repeat: 2 × 700 = 1400.
                Assert.Equal(balance + 1400, client.Balance);
            });
        }

        /// <summary>
        /// Reuses the PaymentNavigator's CreatePayParameter to turn a history operation into the
        /// parameters a tap on it builds.
        /// </summary>
        private class HistoryNavigator : PaymentNavigator
        {
            /// <summary>
            /// The container is kept to resolve the request manager and the pay service when Opened
            /// runs.
            /// </summary>
            private readonly SimpleContainer _container;
            /// <summary>
            /// The base navigator gets the navigation, status message and configuration services
            /// from the same container the test signed in with.
            /// </summary>
            public HistoryNavigator(SimpleContainer c) : base(c.GetInstance<IAdvancedNavigationService>(), c.GetInstance<IStatusMessageService>(), c.GetInstance<IAppConfigurations>()) { _container = c; }

            /// <summary>The month's first history operation of a form, opened on the payment screen as its tap opens it.</summary>
            public async Task<Jaltario.Payments.Steps.PayStep> Opened(PaymentFormType form)
            {
                // History runs from 90 days ago through today, up to 50 operations. First takes
                // the earliest match in the server's order and fails if the form has none.
                var operation = (await _container.GetInstance<IEribRequestManager>().PaymentsList(DateTime.Today.AddDays(-90).ToString("dd.MM.yyyy"), DateTime.Today.ToString("dd.MM.yyyy"), 50, 0, null, false))
                    .Operations.First(o => o.Form.Value == form);
                // The pay service starts the screen from the parameters the operation produced,
                // returning the step the screen would show.
                return await _container.GetInstance<IPayService>().Start(CreatePayParameter(operation));
            }
        }

        [Fact]
        public async Task HistoryOperation_Tapped_OpensItsDocument()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();

            // An own transfer in the history opens as a successful step that shows its source
            // product.
            var step = await new HistoryNavigator(container).Opened(PaymentFormType.InternalPayment);
            Assert.True(step.IsSuccess);
            Assert.Contains(step.ResultFields, f => f.Name == "fromResource");
        }

        [Fact]
        public async Task CardPurchase_TappedInTheHistory_ShowsItsCardPlaceAmountAndDate_AndNoRepeat()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();

            var step = await new HistoryNavigator(container).Opened(PaymentFormType.ExtCardPayment);
            Assert.True(step.IsSuccess);
            // Only the first six field names are checked, in order; any fields after them are
            // allowed.
            Assert.Equal(new[] { "fromResource", "description", "merchantName", "serviceName", "amount", "operationDate" }, step.ResultFields.Select(f => f.Name).Take(6));
            Assert.Equal("Перекресток", step.ResultFields.Single(f => f.Name == "merchantName").Value);
            // No button on the step means the card purchase offers no repeat.
            Assert.Empty(step.ResultFields.OfType<FieldButton>());
        }

        [Fact]
        public async Task ServicePayment_RepeatedFromTheHistory_IsPaidToItsProvider()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            var view = await new HistoryNavigator(container).Opened(PaymentFormType.RurPayJurSB);

            // «Повторить» saves what the view shows, and the confirm pays the provider again.
            var card = server.Bank.Product("2").Balance;
            // Next saves exactly what the reopened view shows, and Confirm pays it.
            Assert.True((await pay.Confirm(await pay.Next(view))).IsSuccess);
            // The repeat charges 640, the amount of the history operation it repeats.
            Assert.Equal(card - 640, server.Bank.Product("2").Balance);
            // The first entry of the bank's operations list is taken as this payment's record, and
            // its counterpart must be the provider's name.
            Assert.Equal("Мобильная связь", server.Bank.Operations.First().Counterpart);
        }

        [Fact]
        public async Task MobilePayment_RepeatedFromTheHistory_IsCountedInTheBudgetsCommunications()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            Assert.True((await pay.Confirm(await pay.Next(await new HistoryNavigator(container).Opened(PaymentFormType.RurPayJurSB)))).IsSuccess);

            // The data file's own mobile payment is counted under «Связь»; the one just paid joins it.
            var week = await container.GetInstance<IEribRequestManager>().AlfFinancesOperationCategories(DateTime.Today.AddDays(-7), DateTime.Today, true, true);
            // 1280.00 is the history's mobile payment plus its repeat: 640 + 640.
            Assert.Equal(1280.00, week.Categories.Single(c => c.Name == "Связь").NationalSum.Amount);
        }

        [Fact]
        public async Task OwnTransfer_RepeatedFromTheHistory_AndEditedOnItsConfirm_IsPaidWithTheNewAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            var view = await new HistoryNavigator(container).Opened(PaymentFormType.InternalPayment);
            // Next saves the repeat, and Edit turns that saved document back into an editable
            // step.
            var edit = await pay.Edit(await pay.Next(view));

            var card = server.Bank.Product("1").Balance;
            // The amount is changed on the editable step, before saving it again.
            edit.ResultFields.OfType<FieldInternalPayment>().Single().SumValue = "2500";
            Assert.True((await pay.Confirm(await pay.Next(edit))).IsSuccess);
            // The charge is the edited 2500, not the amount of the repeated operation.
            Assert.Equal(card - 2500, server.Bank.Product("1").Balance);
        }

        [Fact]
        public async Task ServicePayment_Repeated_IsEditedOnItsConfirmStepToAnotherAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            var saved = await pay.Next(await new HistoryNavigator(container).Opened(PaymentFormType.RurPayJurSB));

            // Edit answers the provider's form with what was paid; the amount changed is paid.
            var edited = await pay.Edit(saved);
            // Edit builds a new step rather than handing back the saved one.
            Assert.NotSame(saved, edited);
            // The provider's form is answered with the phone identifier that was paid before.
            Assert.Equal("9161234567", edited.ResultFields.Single(f => f.Name == "field(RecIdentifier)").Value);
            edited.ResultFields.Single(f => f.Name == "amount").Value = "100";
            var card = server.Bank.Product("2").Balance;
            Assert.True((await pay.Confirm(await pay.Next(edited))).IsSuccess);
            // The charge is the edited 100; without the edit it would have been the original 640.
            Assert.Equal(card - 100, server.Bank.Product("2").Balance);
        }

        [Fact]
        public async Task TransferToAClient_RepeatedFromTheHistory_ReachesTheSameClient()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            var view = await new HistoryNavigator(container).Opened(PaymentFormType.RurPayment);

            // The receiving client is found by phone number, so the repeat can be traced to the
            // same person.
            var client = BankServer.Erib.Clients.ByPhone(server.Bank, "+79031112233");
            var balance = client.Balance;
            Assert.True((await pay.Confirm(await pay.Next(view))).IsSuccess);
            // The client gains 4300, the amount of the history transfer that was repeated.
            Assert.Equal(balance + 4300, client.Balance);
        }

        [Fact]
        public async Task MetalPurchase_RepeatedFromTheHistory_BuysItsMassAgain_AsDoesTheRepeatOfThatRepeat()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            // The product objects themselves are kept, so their balances are read again after both
            // purchases.
            var (card, gold) = (server.Bank.Product("1"), server.Bank.Product("6"));
            var (balance, mass) = (card.Balance, gold.Balance);

            // The data file's purchase of 2 g, then the one its repeat made, each repeated at the bank's rate.
            Assert.True((await pay.Confirm(await pay.Next(await new HistoryNavigator(container).Opened(PaymentFormType.IMAPayment)))).IsSuccess);
            Assert.True((await pay.Confirm(await pay.Next(await new HistoryNavigator(container).Opened(PaymentFormType.IMAPayment)))).IsSuccess);
            // Both purchases buy 2 g, so mass rises by 4 and the card falls by 4 × the AUR selling
            // rate. At a selling rate of 7000.00, for example, it falls by 28000.00.
            Assert.Equal((mass + 4, balance - 4 * server.Bank.Rate("AUR").Sell), (gold.Balance, card.Balance));
        }

        [Fact]
        public async Task MetalPurchase_FromTheDollarAccount_PaysTheGramsRoubleCostInDollars()
        {
            await using var server = await BankServerHost.Start();
            var pay = (await server.SignedIn()).GetInstance<IPayService>();
            var dollars = server.Bank.Product("5");
            var balance = dollars.Balance;

            // «Купить» on the gold account's page: the account is the destination and the mass is fixed.
            var purchase = new PayParameters { PaymentType = PaymentFormType.ImaSellOrBuy };
            // The gold account is the destination here, and DestinationFieldExact fixes the mass
            // credited.
            purchase.FieldPrepareParameters.PreSelectedToResource = "im-account:6";
            purchase.AddCustomParameter(new ImaPaymentParams { AmountType = ExactAmountType.DestinationFieldExact, Metall = Metall.aurum });
            var form = await pay.Start(purchase);
            var from = form.ResultFields.OfType<FieldResource>().Single(f => f.Name == "fromResource");
            // The source is switched to the dollar account from the offered values.
            from.SelectedItem = from.AvailableValues.Single(v => v.Value == "account:5");
            form.ResultFields.OfType<FieldImaMass>().Single().Nominal = "1";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);
            // The gram's rouble cost is the AUR selling rate, turned into dollars at the USD
            // buying rate and rounded to cents. Example: 7000.00 / 92.40 = 75.7575…, so the debit
            // is 75.76.
            Assert.Equal(balance - Math.Round(server.Bank.Rate("AUR").Sell / server.Bank.Rate("USD").Buy, 2), dollars.Balance);
        }

        [Fact]
        public async Task CurrencyExchange_DollarsForEuros_ShowsTheDollarsAEuroCosts()
        {
            await using var server = await BankServerHost.Start();
            var pay = (await server.SignedIn()).GetInstance<IPayService>();
            // The euro account is added to the bank's product list before the form starts, so the
            // form offers it as a destination.
            server.Bank.Products.Add(new BankServer.Product { Kind = BankServer.ProductKinds.Accounts, Id = "90", Name = "Евро", Number = "42305978438000099999", Currency = "EUR" });
            // The form opens with no preselected resources, so both sides are set below.
            var form = await pay.Start(new PayParameters { PaymentType = PaymentFormType.InternalPayment });
            foreach (var (name, value) in new[] { ("fromResource", "account:5"), ("toResource", "account:90") })
            {
                var field = form.ResultFields.OfType<FieldResource>().Single(f => f.Name == name);
                field.SelectedItem = field.AvailableValues.Single(v => v.Value == value);
            }
            form.ResultFields.Single(f => f.Name == "sellAmount").Value = "100";

            // 100 $ buy 89.53 €: a euro (103.20 ₽) paid with dollars the bank buys at 92.40 ₽ costs 1.12 $.
            var course = (await pay.Next(form)).ResultFields.OfType<FieldCourse>().Single();
            // 103.20 / 92.40 = 1.1169…, which rounds to the "1.12" shown. "$/€" states the rate in
            // dollars per euro.
            Assert.Equal(("1.12", "$/€"), (course.Value, course.CurrencyPostfix));
        }

        [Fact]
        public async Task MetalAccountOpening_TappedInTheHistory_ShowsItsClaim()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            var opening = new PayParameters { PaymentType = PaymentFormType.IMAPaymentOpenForm };
            // The custom parameters pick silver and the opening form's id for this claim.
            opening.AddCustomParameter(new ImaOpeningParams { Metall = Metall.argentum, ImaOpenId = "2" });
            var form = await pay.Start(opening);
            // 10 g of silver is the amount to open the account with.
            form.ResultFields.OfType<FieldImaMass>().Single().Nominal = "10";
            var claim = await pay.Next(form);
            // The agreement box must be ticked before the confirm is accepted.
            claim.ResultFields.OfType<FieldAcceptAggreement>().Single().IsChecked = true;
            Assert.True((await pay.Confirm(claim)).IsSuccess);

            // 10 g of silver at the bank's 96.40, as the claim's own page showed it.
            var step = await new HistoryNavigator(container).Opened(PaymentFormType.IMAOpeningClaim);
            Assert.True(step.IsSuccess);
            // The claim's charge is 10 g × 96.40 = 964, shown with no decimals.
            Assert.Equal("964", step.ResultFields.Single(f => f.Name == "sellAmount").Value);
        }

        [Fact]
        public async Task PhoneRefill_TypedOnTheProvidersFormInTenDigits_TopsUpThatPhone()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            // The phone is looked up by its full international number, while the form below gets
            // the same number as ten digits without the country code.
            var phone = BankServer.Ufs.MobileBankArea.TelecomPhones(server.Bank).Single(p => p.Phone == "+79161234567");
            var balance = phone.Balance;

            // The provider's form is filled with the ten-digit number and 300, then saved and
            // confirmed.
            await Confirmed(erib, await erib.ServicesPaymentsNext("21", "39547", "39547", Fields("fromResource", "card:2", "field(RecIdentifier)", "9161234567", "amount", "300")));
            // The phone's balance rises by exactly the 300 paid.
            Assert.Equal(balance + 300, phone.Balance);
        }

        [Fact]
        public async Task Payment_WithAnEmptyRequiredFieldOverTheBalanceOrFromACardInDelivery_IsRefusedAndMovesNothing()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            var card = server.Bank.Product("2").Balance;

            // The provider's required field(account) is left out.
            var empty = await erib.ServicesPaymentsNext("21", "2102", "2101", Fields("fromResource", "card:2", "amount", "150"));
            // The refusal is code 1, with one error naming the missing field.
            Assert.Equal(1, empty.Status.Code);
            Assert.Equal("field(account)", empty.Status.Errors.Single().ElementId);

            // The amount is one more than the card holds.
            var over = await erib.PaymentSave(Fields("fromResource", "card:2", "toResource", "account:4", "sellAmount", (card + 1).ToString()), PaymentFormType.InternalPayment);
            // The error is pinned on the source field, and the balance is unchanged.
            Assert.Equal("fromResource", over.Status.Errors.Single().ElementId);
            Assert.Equal(card, server.Bank.Product("2").Balance);

            // A card not issued yet is offered as no source, and pays nothing.
            server.Bank.Product("2").State = "delivery";
            var init = await erib.PaymentInit(PaymentFormType.InternalPayment);
            // The init no longer offers the card among the source's values.
            Assert.DoesNotContain(init.InitialData.InternalPayment.FromResource.MultiTypeValue.AvailableValues, v => v.Value == "card:2");
            // A save that names the card anyway is refused on the source field, and nothing moves.
            var undelivered = await erib.PaymentSave(Fields("fromResource", "card:2", "toResource", "account:4", "sellAmount", "100"), PaymentFormType.InternalPayment);
            Assert.Equal("fromResource", undelivered.Status.Errors.Single().ElementId);
            Assert.Equal(card, server.Bank.Product("2").Balance);
        }

        [Fact]
        public async Task ServicePayment_ToAProviderTakingNoAutopayments_OffersNone()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();

            // The payment to this provider is confirmed like any other.
            var paid = await Confirmed(erib, await erib.ServicesPaymentsNext("21", "2502", "2501", Fields("fromResource", "card:1", "field(RecIdentifier)", "41001234567890", "amount", "100")));
            // The executed document is not offered for an autopayment.
            Assert.False(paid.Autopayable);
        }

        [Fact]
        public async Task Template_MadeFromADocument_IsListedAndPaid()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // An own transfer of 700 is executed first, as the template's source document.
            var done = await Confirmed(erib, await erib.PaymentSave(Fields("fromResource", "card:1", "toResource", "account:4", "sellAmount", "700"), PaymentFormType.InternalPayment));
            Assert.Equal(0, (await erib.EribTemplateCreate(done.Document.Id, "Копилка")).Status.Code);

            // The template list is fetched through the app's templates manager, and the new
            // template is found by its name.
            var template = (await container.GetInstance<ITemplatesManager>().GetEribTemplatesAsync(true)).Single(t => t.TemplateName == "Копилка");
            var init = await erib.EribPaymentInit(template.TemplateId);
            // The template's init preselects the same destination account the document paid into.
            Assert.True(init.InitialData.InternalPayment.ToResource.MultiTypeValue.AvailableValues.Single(v => v.Selected).Value == "account:4");
            var account = server.Bank.Product("4").Balance;
            // Paying through the template id moves the 700 again into the account.
            await Confirmed(erib, await erib.EribPaymentSave(Fields("fromResource", "card:1", "toResource", "account:4", "sellAmount", "700"), template.TemplateId));
            Assert.Equal(account + 700, server.Bank.Product("4").Balance);
        }

        [Fact]
        public async Task TransferByAccount_ItsTemplate_ReadsActiveAndOpensTheAccountForm()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // A rouble transfer by account number and bank code, executed to make a template from.
            var done = await Confirmed(erib, await erib.PaymentSave(Fields("fromResource", "card:1", "receiverSubType", "ourCard", "receiverAccountExternal", "40817810500001234567",
                "receiverSurname", "Петров", "receiverFirstName", "Иван", "receiverBIC", "044525974", "ground", "Аренда", "sellAmount", "2000"), PaymentFormType.RurPayment));
            Assert.Equal(0, (await erib.EribTemplateCreate(done.Document.Id, "Аренда")).Status.Code);

            // A fresh server holds only this template, which Single requires.
            var template = (await container.GetInstance<ITemplatesManager>().GetEribTemplatesAsync(true)).Single();
            Assert.Equal("Активный", template.StatusString);
            // The template's own PaymentParameters open the form, which must show the saved
            // account number.
            var form = await container.GetInstance<IPayService>().Start(template.PaymentParameters);
            Assert.Equal("40817810500001234567", form.ResultFields.Single(f => f.Name == "receiverAccountExternal").Value);
        }

        [Fact]
        public async Task AutoPayment_CreatedForAProvider_IsListed()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();

            var draft = await erib.AutoPaymentServicesPaymentsInit("21", "39547", "39547");
            // The draft comes with a monthly schedule already set in its parameters.
            Assert.NotNull(draft.Document.CreateAutoPaymentDocument.AutoPaymentParameters.OnceInMonth);
            // The autopayment is saved as a monthly one with a start day, a name and an amount of
            // 300.
            var saved = await erib.PaymentSave(Fields("receiverINN", "7740000076", "fromResource", "card:1", "field(RecIdentifier)", "9161234567",
                "sellAmount", "300", "autoPaymentType", "ONCE_IN_MONTH", "autoPaymentStartDate", "5", "autoPaymentName", "Мой телефон"), PaymentFormType.CreateAutoPaymentPayment);
            await Confirmed(erib, saved);

            var list = await container.GetInstance<IAutoPaymentManager>().GetAutoPaymentListAsync(true);
            // The app's autopayment list shows the new one by its name and amount.
            Assert.Contains(list, a => a.Name == "Мой телефон" && a.Amount.Amount == 300);
        }
    }
}
