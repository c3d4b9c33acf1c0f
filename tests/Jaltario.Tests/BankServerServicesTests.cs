/*
 * Runs the bank's letters, personal finance, the pension statement workflow and the marketplace
 * against an in-process bank server, through the app's managers and screens. Each test starts its
 * own server, signs in and either calls a manager or moves through screens with the navigation
 * service. Screen tests run inside the UI-thread helper and poll with `Until`, since screens load
 * data asynchronously. Some results are read back from `server.Bank` to check what the bank itself
 * recorded.
 */
using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Gosuslugi;
using Jaltario.Mail;
using Jaltario.Messenger;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.RequestManagers.Erib;
using Jaltario.Telecom;
using Jaltario.Utils;
using Jaltario.ViewModels.Mail;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.ServicesPaymentRecommended;
using Jaltario.ViewModels.Workflow;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Gov;
using Jaltario.Workflow;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The bank's letters, personal finance, the pension statement and the marketplace against the
    /// replacement bank server, started in this process, through the app's own screens.
    /// </summary>
    [Collection("IoC")]
    public class BankServerServicesTests
    {
        /// <summary>
        /// Navigates to a `T` screen with the given parameter and completes the pending sign-in
        /// step, after which the screen becomes current. It then returns that screen, failing the
        /// test if `AuthComplete` returns false or the current screen is not a `T`.
        /// </summary>
        private static T Opened<T>(IAdvancedNavigationService navigation, object parameter)
        {
            navigation.NavigateToViewModel<T>(parameter);
            Assert.True(navigation.AuthComplete());
            return Assert.IsType<T>(navigation.CurrentViewModel());
        }

        [Fact]
        public async Task BanksLetter_Answered_IsListedUnderSent()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var mail = container.GetInstance<IMailManager>();
                var letter = (await mail.GetInboxAsync()).Single(m => m.Subject == "Новые условия по вкладам");
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The letter opens from the inbox folder, which the view uses to decide what it
                // offers.
                var view = Opened<ViewMailViewModel>(navigation, new MailParametrs { MailListItem = letter, MailListFolder = MailListFolder.inbox });
                // The letter's content loads asynchronously.
                await ViewModelTests.Until(() => view.Mail != null);

                // The answer's form takes the way of answering the letter carries.
                view.ClickRespondButton();
                var answer = Assert.IsType<NewMailViewModel>(navigation.CurrentViewModel());
                // The form is sent only after its e-mail address has been filled from the letter.
                await ViewModelTests.Until(() => answer.EmailAddress != null);
                answer.SendMailClick();
                // After the send, navigation returns to the letter's view.
                await ViewModelTests.Until(() => navigation.CurrentViewModel() == view);
                // The answer's subject is the original one with "RE: " in front.
                Assert.Equal("RE: Новые условия по вкладам", (await mail.GetSentAsync()).First().Subject);
            });
        }

        [Fact]
        public async Task ArchivedLetter_AnsweredThenBack_IsRestored()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var mail = container.GetInstance<IMailManager>();
                // Removing a letter from the inbox puts it in the archive, where it must be the
                // only letter.
                Assert.True(await mail.RemoveAsync((await mail.GetInboxAsync()).Single(m => m.Subject == "Новые условия по вкладам").Id));
                var letter = (await mail.GetArchiveAsync()).Single();
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                var view = Opened<ViewMailViewModel>(navigation, new MailParametrs { MailListItem = letter, MailListFolder = MailListFolder.archive });
                await ViewModelTests.Until(() => view.Mail != null);

                // The answer's form is left unsent; the letter is still the archive's.
                view.ClickRespondButton();
                var answer = Assert.IsType<NewMailViewModel>(navigation.CurrentViewModel());
                await ViewModelTests.Until(() => answer.EmailAddress != null);
                // Going back leaves the answer unsent, and the letter's view must be current
                // again.
                navigation.GoBack();
                Assert.Same(view, navigation.CurrentViewModel());
                view.ClickRestoreButton();
                // Checks the server's mailbox itself: once restored, no letter there is archived.
                await ViewModelTests.Until(() => server.Bank.State<BankServer.Erib.MailBox>().Letters.All(l => !l.Archived));
            });
        }

        [Fact]
        public async Task Draft_OpenedFromTheSentLetters_KeepsItsText()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var mail = container.GetInstance<IMailManager>();
                // The "save" operation stores a draft instead of sending it.
                Assert.True(await mail.SendOrSaveAsync(new Dictionary<string, string>
                {
                    { "operation", "save" }, { "type", "CONSULTATION" }, { "themeId", "1" }, { "subject", "Черновик" },
                    { "body", "Текст черновика" }, { "responseMethod", "eMail" }, { "eMail", "ivanov75@mail.example" },
                }));
                // Drafts are listed among the sent letters.
                var draft = (await mail.GetSentAsync()).Single(m => m.Subject == "Черновик");
                // A draft opened from the send folder opens in the new-letter form, not the view.
                var form = Opened<NewMailViewModel>(container.GetInstance<IAdvancedNavigationService>(), new MailParametrs { MailListItem = draft, MailListFolder = MailListFolder.send });
                // The draft's way of answering is the last it fills; then the form's loading ends.
                await ViewModelTests.Until(() => form.IsAnswerByEmail);
                // A fixed pause lets the form's loading finish before the body is checked.
                await Task.Delay(200);
                Assert.Equal("Текст черновика", form.Body);
            });
        }

        [Fact]
        public async Task Telecom_ACustomerWithoutTelecomPhones_GetsNoPhones()
        {
            await using var server = await BankServerHost.Start();
            // Empties the customer's telecom phones in the server's data before sign-in.
            server.Bank.Data["telecomPhones"] = new Newtonsoft.Json.Linq.JArray();
            Assert.Empty(await (await server.SignedIn()).GetInstance<ITelecomManager>().GetPhoneList());
        }

        [Fact]
        public async Task CustomersPhone_IsTheOneTheITunesPaymentsFirstStepCarries()
        {
            await using var server = await BankServerHost.Start();
            // The number is compared as the bare string the profile manager returns.
            Assert.Equal("9161234567", await (await server.SignedIn()).GetInstance<IProfileManager>().GetPhoneNumber());
        }

        [Fact]
        public async Task OldChatsRating_HasAPointForEachOfTheFiveStars()
        {
            await using var server = await BankServerHost.Start();
            var rating = await (await server.SignedIn()).GetInstance<IMessengerManager>().GetRatingAsync();
            // The points must be numbered 1 to 5, in this order.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, rating.Points.Select(p => p.No));
        }

        [Fact]
        public async Task AlfOperation_Split_ShowsItsPartInTheOtherCategory_AndKeepsTheRest_AndThePartMoves()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            var from = DateTime.Today.AddDays(-30);
            var cinema = (await erib.AlfFinancesOperationsList(new AlfFinancesOperationsListRequest { from = from, to = DateTime.Today })).Operations.Single(o => o.Comment == "Кинотеатр Октябрь");
            var health = cinema.AvailableCategories.Single(c => c.Name == "Здоровье");

            // As the split's confirm sends it: the part split off, with a negative sum.
            var part = new AlfSimpleOperation { CategoryId = health.Id, Sum = -1000, Title = cinema.Comment };
            // The operation keeps its own category and comment; the parts list carries the split.
            Assert.Equal(0, (await erib.AlfFinancesOperationsEdit(cinema.Id, cinema.Comment, cinema.CategoryId, new List<AlfSimpleOperation> { part })).Status.Code);

            var categories = (await erib.AlfFinancesOperationCategories(from, DateTime.Today, true, true)).Categories;
            // The 1 000.00 part counts under Здоровье.
            Assert.Equal(1000.00, categories.Single(c => c.Name == "Здоровье").NationalSum.Amount);
            // The rest stays under Развлечения: 3 299.00 − 1 000.00 = 2 299.00.
            Assert.Equal(2299.00, categories.Single(c => c.Name == "Развлечения").NationalSum.Amount);
            // Listing by the Здоровье category must show only the part.
            var listed = Assert.Single((await erib.AlfFinancesOperationsList(new AlfFinancesOperationsListRequest { from = from, to = DateTime.Today, categoryId = health.Id })).Operations);
            Assert.Equal(-1000.00, listed.NationalAmount.Amount);

            // The part, moved as the operations page moves it.
            var technics = listed.AvailableCategories.Single(c => c.Name == "Техника");
            // Moves the part alone, the same way a whole operation is moved.
            Assert.Equal(0, (await erib.AlfFinancesOperationsEdit(listed.Id, listed.Comment, technics.Id)).Status.Code);
            categories = (await erib.AlfFinancesOperationCategories(from, DateTime.Today, true, true)).Categories;
            // All 1 000.00 of the part moves to Техника, and Здоровье drops to 0.
            Assert.Equal((1000.00, 0.00), (categories.Single(c => c.Name == "Техника").NationalSum.Amount, categories.Single(c => c.Name == "Здоровье").NationalSum.Amount));
        }

        [Fact]
        public async Task Budget_CountsTheCashWithdrawnInItsOwnCategory()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();

            // The category whose name the budget's cash switch shows and hides.
            var categories = (await erib.AlfFinancesOperationCategories(DateTime.Today.AddDays(-30), DateTime.Today, true, true)).Categories;
            // The name is lowercased before comparing, so any capitalisation of the category's
            // name matches.
            Assert.Equal(5000.00, categories.Single(c => c.Name.ToLower() == "выдача наличных").NationalSum.Amount);
        }

        [Fact]
        public async Task PensionStatement_OfferedByItsPromo_IsSentToTheEmailTyped_AndAnEmptyOneIsRefused()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // The request manager is resolved under the flow type's name as its key.
            var list = await container.GetInstance<IGosuslugiRequestManager>(FlowType.PensionStatement.ToString()).ListAsync();
            Assert.Equal("Заказать выписку", list.Body.Promo.Button.Title);

            // Builds the event payload: an object whose `fields` map one field id to its value.
            object Fields(string id, string value) => new { fields = new Dictionary<string, string> { { id, value } } };
            var workflow = container.GetInstance<IWorkflowService>();
            // Each `SendEventAsync` moves the running workflow on from the screen it reached last.
            await workflow.StartAsync(FlowType.PensionStatement, null);
            await workflow.SendEventAsync("next", Fields("personal:snils", "112-233-445 95"));
            // The e-mail screen is skipped with an empty address.
            await workflow.SendEventAsync("skip", Fields("email:address", ""));
            var step = await workflow.SendEventAsync("next", Fields("confirm:agree", "true"));

            // The finished statement's document widget, as the workflow screen builds it, offers the e-mail.
            var screen = container.GetInstance<IWorkflowConverter>().ConvertScreensToViewModels(step.WorkflowStep.Screens, out _).Single();
            // References are set before the widget's fields are read.
            screen.SetReferences(step.WorkflowStep.References);
            Assert.Contains(screen.Fields.OfType<GosDocumentActionCustomWidget>().Single().Items, a => a.ActionType == "sendEmail");
            // An address of only whitespace is refused as a validation error.
            Assert.Equal(WorkflowResponseType.ValidationError, (await workflow.SendEventAsync("sendEmail", Fields("sent:inputEmail", " "))).ResponseType);
            step = await workflow.SendEventAsync("sendEmail", Fields("sent:inputEmail", "petr@post.example"));
            // The first field of one of the widgets must carry the address sent to.
            Assert.Contains(step.WorkflowStep.Screens[0].Widgets, w => w.Fields[0].Value == "petr@post.example");
        }

        [Fact]
        public async Task PensionStatement_IsSentToTheEmailTypedOnItsScreen_UnlessThatScreenIsSkippedOnReturn()
        {
            await using var server = await BankServerHost.Start();
            var workflow = (await server.SignedIn()).GetInstance<IWorkflowService>();
            object Fields(string id, string value) => new { fields = new Dictionary<string, string> { { id, value } } };
            // The e-mail typed, then (the first time) the screen gone back to and skipped.
            async Task<WorkflowResult> Finished(bool skipped)
            {
                // Each call starts the flow anew, so the two runs below do not share a step.
                await workflow.StartAsync(FlowType.PensionStatement, null);
                await workflow.SendEventAsync("next", Fields("personal:snils", "112-233-445 95"));
                await workflow.SendEventAsync("next", Fields("email:address", "petr@post.example"));
                if (skipped)
                {
                    // Rolling back returns to the e-mail screen already filled in, and skipping it
                    // drops the typed address.
                    await workflow.RollbackAsync();
                    await workflow.SkipAsync();
                }
                return await workflow.SendEventAsync("next", Fields("confirm:agree", "true"));
            }

            // The skipped run must show the address in no field of any widget.
            Assert.DoesNotContain((await Finished(true)).WorkflowStep.Screens[0].Widgets, w => w.Fields.Any(f => f.Value == "petr@post.example"));
            // The run that was not skipped must show a widget whose first field is titled
            // "Отправлено на e-mail" and holds the address.
            Assert.Contains((await Finished(false)).WorkflowStep.Screens[0].Widgets, w => w.Fields[0].Title == "Отправлено на e-mail" && w.Fields[0].Value == "petr@post.example");
        }

        [Fact]
        public async Task Marketplace_IsOn_AndAProviderPickedThereIsPaid()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var configurations = container.GetInstance<IAppConfigurations>();
                // The marketplace is on only once the configuration has loaded, so the test loads
                // it and polls.
                configurations.LoadConfiguration();
                await ViewModelTests.Until(() => configurations.MarketplaceIsEnabled);
                // Card "3"'s balance before the payment, kept to check what the payment took.
                var card = server.Bank.Product("3").Balance;

                // Рекомендуем, a category, its provider: the provider's payment form, filled and confirmed.
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The categories screen opens with no parameter.
                var categories = Opened<RecommendedCategoriesViewModel>(navigation, null);
                await ViewModelTests.Until(() => categories.CategoriesList != null);
                categories.SelectCategory(categories.CategoriesList.Single(c => c.Title == "ЖКХ и домашний телефон"));
                var providers = Assert.IsType<RecommendedProvidersViewModel>(navigation.CurrentViewModel());
                await ViewModelTests.Until(() => providers.ProvidersList != null);
                providers.SelectProvider(providers.ProvidersList.Single());
                // Finds a button of the given type on the current payment screen, or null while
                // that screen or its fields have not loaded; `SingleOrDefault` fails if the type
                // appears twice.
                FieldButton Button(FieldButtonType type) => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields?.OfType<FieldButton>().SingleOrDefault(b => b.Type == type);
                // The initial-data button shows only when the provider's form has loaded.
                await ViewModelTests.Until(() => Button(FieldButtonType.InitialData) != null);
                var payment = (PaymentViewModel)navigation.CurrentViewModel();
                var source = payment.Fields.OfType<FieldResource>().Single();
                // Selects card "3" as the payment source.
                source.SelectedItem = source.AvailableValues.Single(v => v.Value == "card:3");
                payment.Fields.Single(f => f.Name == "field(account)").Value = "1234567890";
                payment.Fields.Single(f => f.Name == "amount").Value = "850";
                // The initial-data button submits the filled form; a Confirm button appears after
                // it.
                payment.ButtonClick(Button(FieldButtonType.InitialData));
                await ViewModelTests.Until(() => Button(FieldButtonType.Confirm) != null);
                payment.ButtonClick(Button(FieldButtonType.Confirm));
                // The payment is done when card "3"'s balance at the server has fallen by exactly
                // 850.
                await ViewModelTests.Until(() => server.Bank.Product("3").Balance == card - 850);
            });
        }

        [Fact]
        public async Task BuyInsurance_AmongTheBankServices_OpensTheInsurersWhosePaymentFormOpens()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                var configurations = container.GetInstance<IAppConfigurations>();
                configurations.LoadConfiguration();
                await ViewModelTests.Until(() => configurations.MarketplaceIsEnabled);
                // Insurance must be among the bank services the configuration lists.
                Assert.Contains(BankServiceType.Insurance, configurations.GeneralBankServices);

                // The service for insurance is an action, and invoking it starts the navigation.
                container.GetInstance<IBankServicesManager>().GetServiceByType(BankServiceType.Insurance).Invoke();
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The insurers' screen becomes current only after `AuthComplete` returns true.
                Assert.True(navigation.AuthComplete());
                var providers = Assert.IsType<RecommendedProvidersViewModel>(navigation.CurrentViewModel());
                await ViewModelTests.Until(() => providers.ProvidersList != null);
                providers.SelectProvider(providers.ProvidersList.Single(p => p.Title == "СК Путешественник"));
                // The insurer's payment form has opened once its fields include `field(passport)`.
                await ViewModelTests.Until(() => (navigation.CurrentViewModel() as PaymentViewModel)?.Fields?.Any(f => f.Name == "field(passport)") == true);
            });
        }
    }
}
