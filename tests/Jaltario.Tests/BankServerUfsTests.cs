/*
 * Drives the app's UFS jobs (the pension transfer and pension statement workflows, the mobile bank
 * and the telecom menu group) and both chats end to end against a BankServerHost started in this
 * process. Every test gets its own server and a signed-in container from it. It resolves the app's
 * managers from that container, steps them as the screens would, then checks the app's answers and
 * the server's state through server.Bank. The IoC collection runs these tests one at a time with
 * the other container tests, and view-model work runs inside ViewModelTests.OnUiThread, polled
 * with ViewModelTests.Until.
 */
using System.Reflection;
using System.Text;
using BankServer.Csa;
using BankServer.Ufs;
using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.Api.MessengerNew;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Core.Interfaces;
using Jaltario.GeneralGroups;
using Jaltario.Gosuslugi;
using Jaltario.Messenger;
using Jaltario.MessengerNew;
using Jaltario.MobileBank;
using Jaltario.Pages.Menu;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Suggestions;
using Jaltario.Telecom;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Products;
using Jaltario.ViewModels.Telecom;
using Jaltario.Workflow;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The app's UFS jobs (government services, mobile bank) and both chats against the
    /// replacement bank server in this process, through the app's own services.
    /// </summary>
    [Collection("IoC")]
    public class BankServerUfsTests
    {
        /// <summary>The body the workflow screen sends: its fields' ids and values, in pairs.</summary>
        private static object Fields(params string[] idsAndValues) =>
            new { fields = Enumerable.Range(0, idsAndValues.Length / 2).ToDictionary(i => idsAndValues[2 * i], i => idsAndValues[2 * i + 1]) };

        /// <summary>
        /// Waits at most ten seconds for a result that an event handler sets; if the delay wins, it
        /// returns default (null for the message types used here), so a missing event fails the
        /// next assertion instead of hanging the test.
        /// </summary>
        private static async Task<T> Within<T>(TaskCompletionSource<T> answer) =>
            await Task.WhenAny(answer.Task, Task.Delay(10000)) == answer.Task ? answer.Task.Result : default;

        [Fact]
        public async Task PensionTransfer_WalkedThroughItsScreens_IsSentWithItsDocumentAndListed()
        {
            // await using disposes the server when the test ends, after everything below has run,
            // so each test starts from a fresh bank.
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var workflow = container.GetInstance<IWorkflowService>();
            var suggestions = container.GetInstance<ISuggestionsRequestManager>();

            var step = await workflow.StartAsync(FlowType.PensionTransfer, null);
            // The first screen's address widget carries the kladr lookup URL in its URL property;
            // city, street and house are then searched at that URL, each narrowed by the previous
            // result's KladrId, and each search must find exactly one match.
            var kladr = step.WorkflowStep.Screens[0].Widgets.Single(w => w.Type == WidgetType.FlatAddress);
            kladr.Properties.TryGetString("URL", out var kladrUrl);
            var city = (await suggestions.KladrFindCityAsync(kladrUrl, "моск", 20)).Single();
            var street = (await suggestions.KladrFindStreetAsync(kladrUrl, "Твер", city.KladrId, 20)).Single();
            var house = (await suggestions.KladrFindHouseAsync(kladrUrl, "12", street.KladrId, 20)).Single();
            // Field ids carry their section as a prefix; the house's KladrId and PostalCode go
            // with it, and later the confirm screen joins the address as postal code, city,
            // street, house.
            step = await workflow.SendEventAsync("next", Fields("personal:snils", "112-233-445 95", "address:city", city.City,
                "address:street", street.Street, "address:house", house.House, "address:kladrId", house.KladrId, "address:postalCode", house.PostalCode));
            Assert.Equal("Куда перевести пенсию", step.WorkflowStep.Screens[0].Title);

            // Regions and districts are searched under the Gosuslugi suggestions base with
            // /regions and /districts added; First takes any region matching the text, and the
            // district search is narrowed by that region's Code.
            var region = (await suggestions.SearchRegionsAsync(BankServer.Ufs.Gosuslugi.Suggestions + "/regions", "Моск")).First();
            var district = (await suggestions.SearchDistrictsAsync(BankServer.Ufs.Gosuslugi.Suggestions + "/districts", "Центр", region.Code)).Single();
            step = await workflow.SendEventAsync("next", Fields("fund:payer", "sfr", "fund:card", "1", "fund:regionCode", region.Code,
                "fund:districtCode", district.Code, "fund:region", region.Name, "fund:district", district.Name));
            // The screen after the fund choice is the confirm screen, and one of its widgets
            // repeats the first screen's address in the postal code, city, street, house order.
            Assert.Contains(step.WorkflowStep.Screens[0].Widgets, w => w.Fields[0].Value == "125009, Москва, Тверская, 12");
            step = await workflow.SendEventAsync("next", Fields("confirm:agree", "true"));

            // The sent application's document, downloaded as the document widget does.
            var action = step.WorkflowStep.Screens[0].Widgets.Single(w => w.Type == WidgetType.GosDocumentActionCustom);
            // The widget's documentUrl is downloaded through the common Gosuslugi manager;
            // Body.Document is Base64 text whose UTF-8 content must contain the SNILS sent on the
            // first screen.
            action.Properties.TryGetString("documentUrl", out var documentUrl);
            var document = await container.GetInstance<ICommonGosuslugiRequestManager>().DownloadDocumentAsync(documentUrl);
            Assert.Contains("СНИЛС: 112-233-445 95", Encoding.UTF8.GetString(Convert.FromBase64String(document.Body.Document)));
            // One more next with no fields leaves the document screen and ends the process.
            Assert.Equal(WorkflowResponseType.EndProcess, (await workflow.SendEventAsync("next", Fields())).ResponseType);

            // The per-flow Gosuslugi manager is resolved with the flow's name as its key; its
            // single listed application must already be DispatchedEpgu.
            var list = await container.GetInstance<IGosuslugiRequestManager>(FlowType.PensionTransfer.ToString()).ListAsync();
            Assert.Equal(DocumentStatusType.DispatchedEpgu, list.Body.Documents.Single().Status);
        }

        [Fact]
        public async Task PensionTransfer_TheCardsToCreditOffered_LeaveOutACardStillInDelivery()
        {
            await using var server = await BankServerHost.Start();
            var workflow = (await server.SignedIn()).GetInstance<IWorkflowService>();
            await workflow.StartAsync(FlowType.PensionTransfer, null);
            // Only part of the first screen is filled, enough to reach the next screen, whose
            // "cards" reference lists the offered cards by their product ids.
            var step = await workflow.SendEventAsync("next", Fields("personal:snils", "112-233-445 95", "address:city", "Москва", "address:house", "12"));

            var cards = step.WorkflowStep.References["cards"].Items.Select(i => i.Value).ToList();
            Assert.Contains("1", cards);
            // The server's bank holds exactly one card in the "delivery" state, and its id must be
            // missing from the offered values even though card "1" is offered.
            Assert.DoesNotContain(server.Bank.OfKind(BankServer.ProductKinds.Cards).Single(c => c.State == "delivery").Id, cards);
        }

        [Fact]
        public async Task PensionStatement_AnEmptyRequiredField_IsRefusedWithTheWorkflowsError_EvenAfterTheUfsSessionEnded()
        {
            await using var server = await BankServerHost.Start();
            var workflow = (await server.SignedIn()).GetInstance<IWorkflowService>();
            await workflow.StartAsync(FlowType.PensionStatement, null);

            // The session the app holds is no longer known: the app's retry makes a new one.
            server.Bank.State<UfsState>().Sessions.Clear();
            // A single space counts as empty. The reply to the retry must be the workflow's own
            // ValidationError, not a session failure.
            var refused = await workflow.SendEventAsync("next", Fields("personal:snils", " "));

            Assert.Equal(WorkflowResponseType.ValidationError, refused.ResponseType);
            Assert.Equal("Необходимо ввести СНИЛС", refused.UfsError.Text);
            // Exactly one session afterwards shows the retry opened a single new session and no
            // more.
            Assert.Single(server.Bank.State<UfsState>().Sessions);
        }

        [Fact]
        public async Task MobileBank_TheCardsPhonesAreListed_AndTheChangedPackageIsListedNext()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var mobileBank = container.GetInstance<IMobileBankManager>();

            // LoadCardInfoAsync fills the per-card phone lists that GetNumbers reads; card "2" has
            // one phone, not linked at first.
            await mobileBank.LoadCardInfoAsync();
            var phone = mobileBank.GetNumbers("2").Single();
            Assert.False(phone.IsLinked);
            // The screen passes the number as the server wrote it.
            Assert.True(await mobileBank.ChangeTarif("2", phone.OriginalPhoneNumber, Tarif.Full));
            // The same phone object is checked after the call: a successful change leaves its
            // State as Dispatched without a reload.
            Assert.Equal(PhoneNumberState.Dispatched, phone.State);

            // The reload with true must pick up the server's change, and the phone is now linked.
            await mobileBank.LoadCardInfoAsync(true);
            Assert.True(mobileBank.GetNumbers("2").Single().IsLinked);
        }

        [Fact]
        public async Task MobileBank_OfferedOnTheCardsPage_OpensWithTheCardsPhoneAndPackage()
        {
            await using var server = await BankServerHost.Start();
            await server.SignedIn();
            ViewModelTests.OnUiThread(async () =>
            {
                // The next start's menu reads the extended permissions, which register the mobile bank through UFS.
                var container = await server.SignedInFromTheStartScreen(registered: true);
                // Waits until the permissions loaded by that start set MobileBankRegistration to
                // Ufs, the route the card page below is checked against.
                await ViewModelTests.Until(() => container.GetInstance<IUserConfigurations>().MobileBankRegistration == PermissionValue.Ufs);
                var card = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Card>().Single(c => c.Id == "1");
                // As the menu opens a card.
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The card and its product type name are passed to the product details view model,
                // and the page that opens is the card-specific CardDetailsViewModel.
                navigation.NavigateToViewModel<ProductDetailsViewModel>(card, card.ProductType.ToString());
                var page = Assert.IsType<CardDetailsViewModel>(navigation.CurrentViewModel());
                // FooterItems fill asynchronously after LoadPivotItemData, so the test waits for
                // at least one before picking the SMS notifications item by its localized text,
                // which holds a line break.
                page.LoadPivotItemData();
                await ViewModelTests.Until(() => page.FooterItems?.Count > 0);
                page.FooterItems.Single(f => f.Text == ViewModelTests.Text("СМС-\nуведомления")).Click();

                // The footer click navigates to the mobile bank screen, whose Items also load
                // asynchronously; its single phone must belong to card "1" and already be linked.
                var mobileBank = Assert.IsType<MobileBankViewModel>(navigation.CurrentViewModel());
                await ViewModelTests.Until(() => mobileBank.Items != null);
                var phone = mobileBank.Items.OfType<PhoneNumberItem>().Single();
                Assert.Equal("1", phone.CardId);
                Assert.Equal("79161234567", phone.OriginalPhoneNumber);
                Assert.True(phone.IsLinked);
            });
        }

        [Fact]
        public async Task Telecom_TheMenusPhoneShowsItsBalanceAndOpensItsRefill_AndThanksCountTheCardSpending()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                // As the menu loads them; the menu's groups are built from them (on a later start, from their cache).
                var configurations = container.GetInstance<IAppConfigurations>();
                configurations.LoadConfiguration();
                // The wait ends once DaldaRex reads true; after that the permissions are loaded
                // and the enabled groups must include exactly one TelecomGroup.
                await ViewModelTests.Until(() => configurations.DaldaRex);
                await container.GetInstance<IUserConfigurations>().LoadPermissions();
                var group = container.GetInstance<IGeneralGroupsManager>().GetEnabledGroups().OfType<TelecomGroup>().Single();
                await group.Load();
                // The group's items fill after Load returns, so the test polls for a
                // MultiGroupItem holding a TelecomPhoneProduct, whose balance is compared as the
                // string the server sent.
                await ViewModelTests.Until(() => group.Items.OfType<MultiGroupItem>().Any(i => i.Content is TelecomPhoneProduct));
                var item = group.Items.OfType<MultiGroupItem>().Single(i => i.Content is TelecomPhoneProduct);
                Assert.Equal("254.3", ((TelecomPhoneProduct)item.Content).TelecomBalance.Money.Value);

                // The phone tapped opens its refill: the telecom provider's payment for this phone. Signed in by the
                // services rather than the registration page, the frame holds the screen back until sign-in completes.
                group.SelectItem(item);
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // AuthComplete must report true and release the held screen; only then is the
                // refill screen the current view model.
                Assert.True(navigation.AuthComplete());
                var screen = Assert.IsType<TelecomInfoClientViewModel>(navigation.CurrentViewModel());
                await ViewModelTests.Until(() => screen.ListFields != null);
                Assert.Contains(screen.ListFields, f => f is FieldPhone);

                // A card and the amount chosen, its Продолжить (found by name, as the action message finds it) and the
                // payment's confirm: the masked number the bank handed out pays the phone, whose balance grows by the amount.
                var source = screen.ListFields.OfType<FieldResource>().Single();
                // The first available card becomes the payment source and 640 the amount. NextStep
                // is non-public, so reflection invokes it with its one argument set to null.
                source.SelectedItem = source.AvailableValues.First();
                screen.ListFields.OfType<FieldMoney>().Single().Value = "640";
                screen.GetType().GetMethod("NextStep", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, new object[] { null });
                // Button returns the button of the given type on whatever payment screen is
                // current, or null while there is none, so it serves both as the wait's condition
                // and to fetch the confirm button.
                FieldButton Button(FieldButtonType type) => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields?.OfType<FieldButton>().SingleOrDefault(b => b.Type == type);
                await ViewModelTests.Until(() => Button(FieldButtonType.Confirm) != null);
                ((PaymentViewModel)navigation.CurrentViewModel()).ButtonClick(Button(FieldButtonType.Confirm));
                // The payment counts as done once the server records an operation whose
                // description starts with "Оплата услуг"; the group is then reloaded with true and
                // polled until the balance reads 894.3, that is 254.3 plus the 640 paid.
                await ViewModelTests.Until(() => server.Bank.Operations.Any(o => o.Description?.StartsWith("Оплата услуг") == true));
                await group.Load(true);
                await ViewModelTests.Until(() => group.Items.OfType<MultiGroupItem>().Any(i => (i.Content as TelecomPhoneProduct)?.TelecomBalance.Money.Value == "894.3"));

                // The thanks amount shown must equal the server's points for this bank followed by
                // " Б", which includes the card spending just made.
                Assert.Equal(BankServer.Erib.Alf.Points(server.Bank) + " Б", await container.GetInstance<IAlfManager>().ThanksAmount());

                // A sign-out keeps the menu's groups, and with them the phones: their refill still names its provider.
                var telecom = container.GetInstance<ITelecomManager>();
                ((ICleanable)telecom).Clean(CleaningState.Auth);
                // After Clean with CleaningState.Auth, the provider id must still equal the one
                // stored in the server's data.
                Assert.Equal(server.Bank.Data["telecomProviderId"].ToString(), telecom.GetProviderId());
            });
        }

        [Fact]
        public async Task OldChat_AMessageSent_IsKeptInTheSessionsHistory_AndReadBack()
        {
            await using var server = await BankServerHost.Start();
            var messenger = (await server.SignedIn()).GetInstance<IMessengerManager>();
            try
            {
                // A send reports its outcome through Error rather than by throwing, so Success
                // must be checked explicitly.
                var sent = await messenger.SendMessage("Не приходит SMS с кодом");
                Assert.Equal(ChatErrorType.Success, sent.Error);

                // The app's read loop gets the message back from the chat session and marks it read.
                for (var i = 0; i < 100 && !(await messenger.GetMessages()).Any(m => m.Message == "Не приходит SMS с кодом" && m.ClientState == MessageState.Read); i++)
                {
                    // The loop above polls up to 100 times, 50 ms apart (about five seconds), for
                    // the message to come back marked Read; the assertion after it fails if that
                    // never happens.
                    await Task.Delay(50);
                }
                Assert.Contains(await messenger.GetMessages(), m => m.Message == "Не приходит SMS с кодом" && m.ClientState == MessageState.Read);
            }
            finally
            {
                // ReadStop runs in finally, so the app's read loop stops even when an assertion
                // fails, and before the server is disposed.
                await messenger.ReadStop();
            }
        }

        [Fact]
        public async Task NewChat_ATextSentOverTheWebSocket_IsAcknowledged_AndInTheConversationsHistory()
        {
            await using var server = await BankServerHost.Start();
            var messenger = (await server.SignedIn()).GetInstance<IMessengerManagerNew>();
            // The >= check relies on the MessengerAuthState order: any state from Authorized
            // upward is accepted.
            Assert.True(await messenger.InitChat() >= MessengerAuthState.Authorized);

            // The chat shows the text as it goes out, then the server's answer gives it its id.
            var shown = new TaskCompletionSource<ClientMessage<string>>();
            // Handlers are attached before sending so neither event can be missed, and
            // TrySetResult ignores later events once the first has set the result.
            messenger.ClientMessageSended += (sender, message) => shown.TrySetResult(message);
            var acknowledged = new TaskCompletionSource<CreateMessage>();
            messenger.LocalUserMessageCreated += (sender, created) => acknowledged.TrySetResult(created);
            messenger.SendMessageToDialog("Добрый день");
            Assert.Equal("Добрый день", (await Within(shown)).Message);
            // The acknowledgement's message must belong to the conversation that InitChat opened.
            Assert.Equal(messenger.CurrentConversationId, (await Within(acknowledged)).Message.ConversationId);

            // The next history of the conversation lists it.
            var history = new TaskCompletionSource<HistoryMessage>();
            messenger.HistoryMessagesReceived += (sender, messages) => history.TrySetResult(messages);
            // Calling InitChat again brings the conversation's history through
            // HistoryMessagesReceived, and that batch must hold only the text just sent.
            await messenger.InitChat();
            var listed = (await Within(history)).Messages.Single();
            Assert.Equal("Добрый день", listed.ChatMessage.Params.Text);
            // The time is in seconds, as the chat screen shows it.
            Assert.InRange(DateTimeOffset.FromUnixTimeSeconds(listed.CreatedAt), DateTimeOffset.Now.AddMinutes(-1), DateTimeOffset.Now.AddMinutes(1));
        }
    }
}
