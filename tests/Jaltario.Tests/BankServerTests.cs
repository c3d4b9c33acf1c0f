/*
 * Runs sign-in, self-registration, products, configuration links and the operation history against
 * an in-process bank server. Each test starts a fresh server, then calls the app's services from
 * `TestApp.Create()` containers, reading codes and captchas from the server's own state objects
 * instead of a phone. Registration is stored outside any single container: a new container can
 * sign in with the PIN alone. History and configuration tests depend on the configuration
 * download, which `BankServerHost.Configured` waits for. Balances, counts and texts checked here
 * come from the server's seeded data.
 */
using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Components.Navigators;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Payments;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The app against the replacement bank server (stubs/BankServer), started in this process:
    /// the jobs run through the app's own services as the app joins them.
    /// </summary>
    [Collection("IoC")]
    public class BankServerTests
    {
        /// <summary>
        /// Reads the SMS code from the newest registration the server holds, the one the last
        /// `RegistrationLogin` created.
        /// </summary>
        private static string SmsCode(BankServerHost server)
        {
            return server.Bank.State<CsaState>().Registrations.Values.Last().SmsCode;
        }

        /// <summary>The configuration, downloaded as the menu downloads it, once it names the push servers.</summary>
        private static Task<IAppConfigurations> Configuration(SimpleContainer container)
        {
            // A non-empty set of push platforms is the sign used here that the download has
            // finished.
            return BankServerHost.Configured(container, c => c.GetPushPlatforms().Count > 0);
        }

        [Fact]
        public async Task SignIn_RegistersWithTheSmsCodeAndAPin_ThenLogsInWithThePin()
        {
            await using var server = await BankServerHost.Start();
            var auth = TestApp.Create().GetInstance<IAuthService>();

            await auth.RegistrationLogin("ivanov75");
            // A correct code moves the flow to choosing a PIN, and creating the PIN completes
            // registration.
            Assert.Equal(AuthState.PinSelectState, await auth.RegistrationSmsConfirm(SmsCode(server)));
            Assert.Equal(AuthState.RegistrationComplete, await auth.CreatePin("13579"));

            // The app's next start signs in with the PIN alone.
            var nextStart = TestApp.Create().GetInstance<IAuthService>();
            // A new container accepts the PIN set above, so the registration outlives the
            // container that made it.
            Assert.Equal(AuthState.AuthComplete, await nextStart.StartAuth("13579"));
        }
    

        [Fact]
        public async Task SignIn_FromTheStartScreensLogin_EndsOnTheMenu()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedInFromTheStartScreen();
                Assert.IsType<MenuViewModel>(container.GetInstance<IAdvancedNavigationService>().CurrentViewModel());
            });
        }

        [Fact]
        public async Task SignIn_AWrongSmsCodeOrPin_IsRefused()
        {
            await using var server = await BankServerHost.Start();
            var auth = TestApp.Create().GetInstance<IAuthService>();

            await auth.RegistrationLogin("ivanov75");
            // Picks a code guaranteed to differ from the real one: "22222" if the real code is
            // "11111", otherwise "11111".
            var wrong = SmsCode(server) == "11111" ? "22222" : "11111";
            Assert.Equal(AuthState.SmsConfirmState, await auth.RegistrationSmsConfirm(wrong));
            // One wrong code leaves two attempts, and the state stays at SMS confirmation.
            Assert.Equal(2, auth.ConfirmInfo.Smsp.AttemptsRemain);
            // The correct code is still accepted after a wrong one.
            Assert.Equal(AuthState.PinSelectState, await auth.RegistrationSmsConfirm(SmsCode(server)));
            Assert.Equal(AuthState.RegistrationComplete, await auth.CreatePin("13579"));

            var nextStart = TestApp.Create().GetInstance<IAuthService>();
            // A PIN other than the one created does not complete sign-in.
            Assert.NotEqual(AuthState.AuthComplete, await nextStart.StartAuth("97531"));
        }

        [Fact]
        public async Task SelfRegistration_ByACardOfTheDataFile_GivesALoginThatRegistersTheApp()
        {
            await using var server = await BankServerHost.Start();
            var container = TestApp.Create();
            var requests = container.GetInstance<IEribRequestManager>();
            var state = server.Bank.State<SelfRegistrationState>();
            // The first card of the seeded data is the one the self-registration starts with.
            var card = server.Bank.OfKind(BankServer.ProductKinds.Cards).First().Number;

            // The captcha's picture, a new one on refresh and on a wrong answer, then the SMS step.
            Assert.NotNull((await requests.SelfRegistrationStart(card)).CaptchaRegistrationStage.Captcha);
            Assert.NotNull((await requests.SelfRegistrationRefreshCaptcha()).CaptchaRegistrationStage);
            Assert.NotNull((await requests.SelfRegistrationCheckCaptcha(card, "0")).CaptchaRegistrationStage);
            // The correct captcha is read from the server's current state. Answering it moves to
            // the SMS stage, which carries the registration id.
            var id = (await requests.SelfRegistrationCheckCaptcha(card, state.Current.Captcha)).ConfirmRegistrationStage.RegistrationId;
            // The SMS code is looked up per registration id in the server's attempts. Confirming
            // echoes the same id back.
            Assert.Equal(id, (await requests.SelfRegistrationConfirm(id, state.Attempts[id].SmsCode)).RegistrationId);
            Assert.Equal(0, (await requests.SelfRegistrationFinish(id, "Secret2026x", "petrov2026")).Status.Code);
            // Once finished, the same card cannot start a self-registration again.
            Assert.NotEqual(0, (await requests.SelfRegistrationStart(card)).Status.Code);

            var auth = container.GetInstance<IAuthService>();
            await auth.RegistrationLogin("petrov2026");
            // The login chosen in self-registration can register the app like a seeded login.
            Assert.Equal(AuthState.PinSelectState, await auth.RegistrationSmsConfirm(SmsCode(server)));
        }

        [Fact]
        public async Task SelfRegistration_ALoginTaken_IsRefused_AndAnotherLoginFinishesIt()
        {
            await using var server = await BankServerHost.Start();
            var requests = TestApp.Create().GetInstance<IEribRequestManager>();
            var state = server.Bank.State<SelfRegistrationState>();
            var card = server.Bank.OfKind(BankServer.ProductKinds.Cards).First().Number;

            await requests.SelfRegistrationStart(card);
            var id = (await requests.SelfRegistrationCheckCaptcha(card, state.Current.Captcha)).ConfirmRegistrationStage.RegistrationId;
            await requests.SelfRegistrationConfirm(id, state.Attempts[id].SmsCode);

            // The page sends the id of the refusal again with the login typed next.
            var taken = await requests.SelfRegistrationFinish(id, "Secret2026x", "ivanov75");
            Assert.NotEqual(0, taken.Status.Code);
            // That id, sent again with a free login, finishes the registration.
            Assert.Equal(0, (await requests.SelfRegistrationFinish(taken.RegistrationId, "Secret2026x", "petrov2026")).Status.Code);
        }

        [Fact]
        public async Task SignIn_PassesTheContactsMessage_ThenTheChosenRegionCompletesIt()
        {
            await using var server = await BankServerHost.Start();
            // Setting a contacts message makes sign-in pass through it. Clearing the customer's
            // region makes the PIN step ask for a region.
            server.Bank.Data["contactsMessage"] = "Проверьте номер телефона для SMS.";
            server.Bank.Customer.RegionId = null;
            var auth = TestApp.Create().GetInstance<IAuthService>();

            await auth.RegistrationLogin("ivanov75");
            await auth.RegistrationSmsConfirm(SmsCode(server));
            Assert.Equal(AuthState.RegionState, await auth.CreatePin("13579"));
            // Choosing region "78" completes registration and stores the matching region name on
            // the server's customer.
            Assert.Equal(AuthState.RegistrationComplete, await auth.ChooseRegion("78"));
            Assert.Equal("Санкт-Петербург", server.Bank.Customer.RegionName);
        }

        [Fact]
        public async Task Products_AreTheDataFilesWithTheirBalances_AndARenamedCardIsListedUnderItsNewName()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var productsManager = container.GetInstance<IProductsManager>();

            var products = await productsManager.GetProductsAsync(true);
            var cards = products.OfType<Card>().ToList();
            // The cards are listed in id order, and the card with id 1 comes first with its
            // balance and masked number.
            Assert.Equal(new[] { "1", "2", "3", "9" }, cards.Select(c => c.Id));
            Assert.Equal(48750.35, cards[0].Balance.Amount);
            Assert.Equal("4276 **** **** 1234", cards[0].NumberNative);
            Assert.Equal(2500.00, products.OfType<Account>().Single(a => a.Id == "5").Balance.Amount);
            // My Finances adds the balances up as roubles: the dollars and the gold count at the bank's buying rate.
            var finances = await container.GetInstance<Jaltario.Alf.IAlfManager>().GetMiniProducts();
            // The `is ... or ...` pattern selects the two products by id. Their balances come back
            // converted to roubles, in list order.
            Assert.Equal(new[] { 231000.00, 91875.00 }, finances.Where(p => p.ProductId is "account:5" or "im-account:6").Select(p => p.BalanceInDouble));
            Assert.Equal(300000.00, (await productsManager.GetLoansAsync(true)).Single().Amount.Amount);

            // The rename is then checked by fetching the products again with a forced refresh, so
            // the new name comes from the server.
            Assert.True(await container.GetInstance<IProductDetailsManager>().EditProductName(ProductType.cards, "2", "Для покупок"));
            products = await productsManager.GetProductsAsync(true);
            Assert.Equal("Для покупок", products.OfType<Card>().Single(c => c.Id == "2").Name);
        }

        [Fact]
        public async Task CardDetailsAndStatement_AreThoseOfTheCard_NewestFirst()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var card = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Card>().Single(c => c.Id == "1");
            var detailsManager = container.GetInstance<IProductDetailsManager>();

            // The card's details include its account number.
            Assert.Contains(await detailsManager.GetDetails(card), d => d.Contains("40817810438001234567"));
            // The card's last ten operations: a purchase, then its transfer to the deposit, then the salary.
            var operations = await detailsManager.GetOperations(card);
            // The statement holds ten operations, newest first. Index 1 is a debit and index 2 a
            // credit.
            Assert.Equal(10, operations.Count);
            Assert.Equal("Перекресток", operations[0].Description);
            Assert.False(string.IsNullOrEmpty(operations[1].SumMinus));
            Assert.False(string.IsNullOrEmpty(operations[2].SumPlus));
        }

        [Fact]
        public async Task Configuration_NamesThisServerAsTheUfsHostAndThePushServer()
        {
            await using var server = await BankServerHost.Start();
            var configurations = await Configuration(await server.SignedIn());

            // `Authority` is the host and port of the server's URL, which the configuration names
            // as the UFS host.
            Assert.Equal(new Uri(server.Url).Authority, configurations.UFSHost);
            // Push platform "1" points at this server's `/push` path.
            Assert.Equal(server.Url + "/push", configurations.GetPushPlatforms()["1"]);
        }

        [Fact]
        public async Task Configuration_LinksTheLicenceAgreementToThisServer_WhichAnswersIt()
        {
            await using var server = await BankServerHost.Start();
            var configurations = await Configuration(await server.SignedIn());

            Assert.True(configurations.LicenseAgreement);
            Assert.StartsWith(server.Url + "/", configurations.LicenseAgreementLink);
            // The link is fetched over HTTP, and the page must contain the agreement's title.
            using var http = new HttpClient();
            Assert.Contains("Лицензионное соглашение", await http.GetStringAsync(configurations.LicenseAgreementLink));
        }

        [Fact]
        public async Task Configuration_LinksTheManualAndTheAnalyticsAgreementToThisServer_WhichAnswersThem()
        {
            await using var server = await BankServerHost.Start();
            var configurations = await Configuration(await server.SignedIn());

            Assert.True(configurations.AnalyticsAgreement);
            using var http = new HttpClient();
            Assert.Contains("Руководство пользователя", await http.GetStringAsync(configurations.UserManualLink));
            Assert.Contains("обезличенных данных", await http.GetStringAsync(configurations.AnalyticsAgreementLink));
        }

        [Fact]
        public async Task History_AnOperationMadeInTheApp_OpensOnThePaymentScreenWithItsDetails()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedInFromTheStartScreen();
                // The history navigator is initialised with a child container before it is used.
                OperationHistoryNavigator.Init(container.CreateChildContainer());
                var erib = container.GetInstance<IEribRequestManager>();
                // The transfer of 100 from card 1 to account 4 is saved, then confirmed with the
                // saved document's id and transaction token.
                var saved = await erib.PaymentSave(new Dictionary<string, string> { ["fromResource"] = "card:1", ["toResource"] = "account:4", ["sellAmount"] = "100" }, PaymentFormType.InternalPayment);
                await erib.PaymentConfirm(saved.Document.Id, saved.TransactionToken);
                // The newest history entry is the transfer just confirmed.
                var operation = (await container.GetInstance<IHistoryManager>().GetHistoryAsync(true, false)).First();

                OperationHistoryNavigator.NavigateTo(operation);
                var screen = Assert.IsType<PaymentViewModel>(container.GetInstance<IAdvancedNavigationService>().CurrentViewModel());
                // The payment screen loads its step asynchronously after navigation, so it is
                // polled before `IsSuccess` is read.
                await ViewModelTests.Until(() => screen.Step != null);
                Assert.True(screen.Step.IsSuccess);
            });
        }

        [Fact]
        public async Task History_AMetalPurchase_OpensWithItsAccountsAndAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var erib = container.GetInstance<IEribRequestManager>();
            // Metal purchases start with an init step, whose transaction token is passed into the
            // save.
            var init = await erib.PaymentInit(PaymentFormType.IMAPayment);
            var saved = await erib.PaymentSave(new Dictionary<string, string> { ["transactionToken"] = init.TransactionToken, ["fromResource"] = "card:1", ["toResource"] = "im-account:6", ["sellAmount"] = "500" }, PaymentFormType.IMAPayment);
            await erib.PaymentConfirm(saved.Document.Id, saved.TransactionToken);
            var history = await container.GetInstance<IHistoryManager>().GetHistoryAsync(true, false);
            // The one made in the app and the data file's.
            var amounts = history.Where(o => o.Description == "Покупка металла")
                .Select(o => erib.PaymentRepeatView(o.Id).Result.Document.IMAPaymentDocument.SellAmount.SingleTypeValue.Value);
            // The purchase made here comes first, then the seeded one.
            Assert.Equal(new[] { "500.00", "15780.00" }, amounts);
        }

        [Fact]
        public async Task History_TheCashFilter_ListsTheCashWithdrawalUnderItsDay_AlsoAfterARefresh_AndDoesNotRepeatIt()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                // The configuration is downloaded before the history screen is built, since the
                // filter depends on it.
                await Configuration(container);
                var screen = container.GetInstance<HistoryViewModel>();
                var list = screen.HistoryOperations;

                // The filter loads its page itself; the refresh button clears the list, which loads it again.
                list.ClickFilter(FilterType.Cash);
                // The cash filter's page holds three items.
                await ViewModelTests.Until(() => list.Count == 3);
                screen.AppBarButtonRefreshClick();
                // The refresh clears the list and loads it again, so the check waits for more than
                // one item and for loading to end.
                await ViewModelTests.Until(() => list.Count > 1 && !list.IsLoading);

                // In the reloaded list, item 1 is a day separator and item 2 is the cash
                // withdrawal under it. The withdrawal is marked as not copyable.
                Assert.IsType<HistoryOperationSeparator>(list[1]);
                var cash = Assert.IsType<HistoryOperation>(list[2]);
                Assert.Equal("Выдача наличных", cash.Description);
                Assert.False(cash.Copyable.Value);
            });
        }

        [Fact]
        public async Task History_OnALaterStart_TheCashFilterStillListsTheCashWithdrawal()
        {
            await using var server = await BankServerHost.Start();
            await server.SignedIn();
            // A later start reads the extended permissions, as its menu loads them.
            var container = TestApp.Create();
            // The new container signs in with the PIN that `SignedIn` registered.
            Assert.Equal(AuthState.AuthComplete, await container.GetInstance<IAuthService>().StartAuth("24680"));
            // Extended permissions must be on in the downloaded configuration, and then loaded,
            // before the cash filter lists the withdrawal.
            await BankServerHost.Configured(container, c => c.ExtendedPermissionEnabled);
            await container.GetInstance<IUserConfigurations>().LoadPermissions();
            var cash = Assert.Single(await container.GetInstance<IHistoryManager>().GetHistoryAsync(true, false, FilterType.Cash));
            Assert.Equal("Выдача наличных", cash.Description);
        }

        [Fact]
        public async Task History_ListsTheSeededOperationsPageByPage_ThenEnds()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // The configured page size of 10 sets how many operations each history request
            // returns.
            Assert.Equal(10, (await Configuration(container)).HistoryPaginationSize);
            var history = container.GetInstance<IHistoryManager>();

            // A full page, then the rest, after which the list ends.
            var operations = await history.GetHistoryAsync(true, false);
            var pages = new List<int> { operations.Count };
            // Further pages are requested until the manager reports nothing more to load.
            while (history.CanLoadMore())
            {
                var page = await history.GetMoreHistoryAsync();
                pages.Add(page.Count);
                operations.AddRange(page);
            }

            // The 17 listed operations come as a full page of 10 and then the remaining 7.
            Assert.Equal(new[] { 10, 7 }, pages);
            // Only the server's operations that have a source are listed in the history.
            Assert.Equal(server.Bank.Operations.Count(o => o.From != null), operations.Count);
            // The first operation is the newest: a purchase of 1520.50 from the Visa Classic card.
            Assert.Equal("Оплата покупки", operations[0].Description);
            Assert.Equal("Visa Classic 1234", operations[0].From);
            Assert.Equal(1520.50, operations[0].OperationAmount.Amount);
        }
    }
}
