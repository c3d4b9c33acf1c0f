/*
 * Runs deposits, goals, loans, cards, mail and personal finance against an in-process bank server,
 * using the app's own container, managers, payment service and screens. Each test starts its own
 * server with `await using`, so the bank's state is fresh for that test and is disposed when the
 * test ends. Most claims go Start, then Next, then Confirm through `IPayService`, the way the
 * form, its Next and its Подтвердить buttons drive them. Results are read back either through the
 * app's managers or directly from `server.Bank`, which tests also change to set up cases. The
 * xUnit collection "IoC" keeps these tests from running in parallel with the other tests in that
 * collection.
 */
using BankServer.Csa;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Alf;
using Jaltario.Common;
using Jaltario.Api.Common.Managers;
using Jaltario.Common.Services;
using Jaltario.Mail;
using Jaltario.RequestManagers.Erib;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.ViewModels.Other;
using Jaltario.ViewModels.Products;
using Jaltario.ViewModels.Payments.Targets;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Deposits, goals, mail and personal finance against the replacement bank server, started in
    /// this process, through the app's own managers and screens.
    /// </summary>
    [Collection("IoC")]
    public class BankServerProductsTests
    {
        /// <summary>The deposits screen, loaded on the UI thread as the phone runs it (the deposits' details load at once and share one cache), with a deposit chosen.</summary>
        private static DepositOpeningViewModel DepositChosen(SimpleContainer container, string title)
        {
            // The deposits screen comes from the signed-in container, so it uses that session's
            // managers.
            var screen = container.GetInstance<DepositOpeningViewModel>();
            // `Load` runs through the UI-thread helper because the screen is built to load there.
            ViewModelTests.OnUiThread(() => screen.Load());
            // `Single` throws if no deposit or more than one deposit has this title, so a missing
            // offer fails here and not later.
            screen.SelectedItem = screen.DepositList.Single(d => d.Deposit.Title == title);
            return screen;
        }

        /// <summary>The opening of the deposit chosen, as the deposit screen's Next starts it.</summary>
        private static PayParameters Opening(DepositOpeningViewModel screen)
        {
            // The payment type picks the deposit-opening form, and the header is the title that
            // form shows.
            var parameters = new PayParameters { PaymentType = PaymentFormType.DepositOpening, Header = "ОТКРЫТИЕ ВКЛАДА" };
            // Every value is read from `SelectedItem`, so a deposit must already be chosen (as
            // `DepositChosen` does). The amount is not passed here, so tests set `StartSum` on the
            // screen before calling this.
            parameters.AddCustomParameter(new AccountOpeningParams { Deposit = screen.SelectedItem.Deposit, DepositProperties = screen.SelectedItem, Rate = screen.SelectedItem.Rate });
            return parameters;
        }

        [Fact]
        public async Task Deposit_OpenedFromACard_IsANewAccountWithItsAmount()
        {
            // Each test owns its server; `await using` disposes it when the test ends.
            await using var server = await BankServerHost.Start();
            // `SignedIn` gives the container of a session signed in to this server.
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Сохраняй");
            screen.StartSum = 20000;

            // As the deposit screen's Next starts it, then the payment screen's next and confirm.
            var parameters = Opening(screen);
            var pay = container.GetInstance<IPayService>();
            // Each call takes the step returned by the one before it. `IsSuccess` is checked only
            // on the last step, the confirmation.
            var step = await pay.Confirm(await pay.Next(await pay.Start(parameters)));
            Assert.True(step.IsSuccess);

            var products = await container.GetInstance<IProductsManager>().GetProductsAsync(true);
            // Account "4" also carries this name, so it is excluded; `Single` then fails if the
            // opening made no new account or made more than one.
            var deposit = products.OfType<Account>().Single(a => a.Name == "Сохраняй" && a.Id != "4");
            // The new deposit holds exactly the 20 000 set as `StartSum`.
            Assert.Equal(20000.00, deposit.Balance.Amount);
            // Card 1 starts at 48 750.35 (the figure the euro test's comment gives), so 48 750.35
            // − 20 000 = 28 750.35 shows the amount was taken from that card.
            Assert.Equal(28750.35, products.OfType<Card>().Single(c => c.Id == "1").Balance.Amount);
        }

        [Fact]
        public async Task Deposit_BelowItsMinimum_IsRefusedWithTheMinimumOnItsAmount()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Сохраняй");
            // 500 is below the minimum of 1 000.00 RUB that the message asserted below quotes.
            screen.StartSum = 500;

            // The form's Next stays on the form and shows the save's refusal.
            var pay = container.GetInstance<IPayService>();
            var form = await pay.Start(Opening(screen));
            // On a refusal, Next hands back the very same form object and does not move to a
            // confirmation step.
            Assert.Same(form, await pay.Next(form));
            // The cast to the concrete window manager exposes the dialogs it has shown.
            var dialogs = ((WindowManager)container.GetInstance<IWindowManager>()).Dialogs;
            // The refusal dialog appears asynchronously, so the test polls until it is there.
            await ViewModelTests.Until(() => dialogs.OfType<StatusMessageViewModel>().Any());
            Assert.Equal("Минимальная сумма вклада — 1000.00 RUB.", dialogs.OfType<StatusMessageViewModel>().Single().StatusMessages.Single().Text);
        }

        [Fact]
        public async Task Deposit_OpenedAfterAnotherIsClosed_HasANumberOfItsOwn()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Сохраняй");
            var pay = container.GetInstance<IPayService>();
            // Each call builds a new `PayParameters` from the same screen and runs the whole
            // claim, asserting that it succeeded.
            async Task Open()
            {
                Assert.True((await pay.Confirm(await pay.Next(await pay.Start(Opening(screen))))).IsSuccess);
            }

            // A deposit opened, the dollar deposit closed (its closing takes its account away), another opened.
            await Open();
            // Removing product "5" from the server's list stands in for closing the dollar
            // deposit, which takes its account away.
            server.Bank.Products.Remove(server.Bank.Product("5"));
            await Open();

            var accounts = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Account>().ToList();
            // If the distinct count equals the account count, no two accounts share a
            // `NumberNative`, including the deposit opened after the removal.
            Assert.Equal(accounts.Count, accounts.Select(a => a.NumberNative).Distinct().Count());
        }

        /// <summary>The opening step, showing a claim document as it shows the bank's reply to the form's Next.</summary>
        private sealed class OpeningShown : AccountOpeningStep
        {
            /// <summary>
            /// Lets the test call the step's protected initialisation and document conversion on a
            /// document it has changed.
            /// </summary>
            public List<FieldViewModel> Show(PayParameters parameters, Document document)
            {
                // Gives the step the payment parameters first, as it has them when it shows the
                // bank's reply.
                OnInitialize(parameters);
                return DocumentToList(document);
            }
        }

        [Fact]
        public async Task DepositClaim_SavedBeforeTheBankGivesItsOpenDate_ShowsNoClosingDate()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var parameters = Opening(DepositChosen(container, "Сохраняй"));
            var pay = container.GetInstance<IPayService>();

            // The saved claim as the bank sends it before it has given the deposit its open date.
            var document = (await pay.Next(await pay.Start(parameters))).ResultResponse.Document;
            // Clearing the open date's value reproduces a claim the bank has not yet dated.
            document.AccountOpeningClaimDocument.OpenDate.SingleTypeValue.Value = null;
            // Without an open date, the `closingDate` field is hidden; `Single` also fails if the
            // field is missing.
            Assert.False(new OpeningShown().Show(parameters, document).Single(f => f.Name == "closingDate").Visible);
        }

        [Fact]
        public async Task DepositConditions_AskedWhileItsInfoPageLoadsIt_BothCome()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var deposits = container.GetInstance<IDepositOpeningManager>();
            var deposit = (await deposits.GetDepositsList()).Single(d => d.Title == "Пополняй");

            // As the deposits screen loads a deposit's conditions while its info page is opened.
            var conditions = deposits.GetConditionsList(deposit);
            var info = deposits.GetDepositInfoFull(deposit);
            Assert.NotEmpty(await conditions);
            Assert.NotNull(await info);
        }

        [Fact]
        public async Task Deposit_ThatAllowsWithdrawals_IsListedWithThemAllowed()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var deposits = (await container.GetInstance<IDepositOpeningManager>().GetDepositsList()).ToList();
            // Compares titles and withdrawal flags in list order; only "Управляй" allows
            // withdrawals.
            Assert.Equal(new[] { ("Сохраняй", false), ("Пополняй", false), ("Управляй", true) }, deposits.Select(d => (d.Title, d.OutEnabled)));
        }

        [Fact]
        public async Task Deposit_OfferedFromThisAppVersion_IsListed()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // Sets the first listed deposit's `enabledSince` to the app's own version. The
            // boundary case is a deposit offered from exactly this version on.
            server.Bank.Data["deposits"][0]["enabledSince"] = container.GetInstance<Jaltario.Core.IAppInfo>().AppVersion.ToString();
            var deposits = await container.GetInstance<IDepositOpeningManager>().GetDepositsList();
            Assert.Contains("Сохраняй", deposits.Select(d => d.Title));
        }

        [Fact]
        public async Task Loan_Renamed_KeepsItsKindInItsDetails()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            // Renames loan "7" through the request manager directly.
            await erib.EditProductName(ProductType.loans, "7", "Ремонт");
            // The details description is still the loan's kind, not the new name.
            Assert.Equal("Потребительский кредит", (await erib.DetailInfoLoan("7")).Detail.Description);
        }

        [Fact]
        public async Task Card_Renamed_KeepsItsKindAsItsDescription()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // The rename goes through the details manager, as the card's page does it.
            await container.GetInstance<IProductDetailsManager>().EditProductName(ProductType.cards, "1", "Зарплатная");
            var card = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Card>().Single(c => c.Id == "1");
            // The new name goes to `Name`, while `Description` keeps the card's kind.
            Assert.Equal(("Зарплатная", "Visa Classic"), (card.Name, card.Description));
        }

        [Fact]
        public async Task Loan_Details_ShowTheLoansAccountNumber()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // `Single` fails unless the customer has exactly one loan.
            var loan = (await container.GetInstance<IProductsManager>().GetLoansAsync(true)).Single();
            var details = await container.GetInstance<IProductDetailsManager>().GetDetails(loan, true);
            // The details are a list of lines, and one of them must equal this text exactly,
            // spacing included.
            Assert.Contains("Номер счета: 455 07 810 4 3800 0095412", details);
        }

        [Fact]
        public async Task CreditCardOffer_Details_ShowItsAdditionalTerms()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var option = (await container.GetInstance<Jaltario.LoanOffers.ILoanCardOfferManager>().GetOptionsAsync(true)).Single();
            // One detail row must both start with the label text and carry the grace-period
            // wording as its description.
            Assert.Contains(option.ListDetails, d => d.Text.StartsWith("Дополнительные условия:") && d.Description == "Льготный период до 50 дней на покупки");
        }

        [Fact]
        public async Task Deposit_OpenedInEurosFromARoubleCard_IsAEuroAccountHoldingTheAmountChosen()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Пополняй");
            // Picks EUR from the currencies the deposit offers; `Single` fails if EUR is missing
            // or listed twice.
            screen.SelectedItem.SelectedCurrency = screen.SelectedItem.AvailableCurrencies.Single(c => c.Code == "EUR");
            screen.StartSum = 200;
            var parameters = Opening(screen);
            var pay = container.GetInstance<IPayService>();
            Assert.True((await pay.Confirm(await pay.Next(await pay.Start(parameters)))).IsSuccess);

            // 200 € bought at the bank's 103.20: 20 640 ₽ from the main card's 48 750.35.
            var deposit = server.Bank.OfKind(BankServer.ProductKinds.Accounts).Single(a => a.Name == "Пополняй");
            // The expected amounts are decimal literals to match the server's balances, and all
            // three values are compared as one tuple.
            Assert.Equal(("EUR", 200m, 28110.35m), (deposit.Currency, deposit.Balance, server.Bank.Product("1").Balance));
        }

        [Fact]
        public async Task Deposit_WithTwoRatesInRoubles_OffersRoublesOnce()
        {
            await using var server = await BankServerHost.Start();
            ((Newtonsoft.Json.Linq.JArray)server.Bank.Data["deposits"][0]["conditions"]).Add(Newtonsoft.Json.Linq.JObject.Parse("{\"currency\": \"RUB\", \"amount\": 100000, \"from\": \"0-1-0\", \"to\": \"3-0-1\", \"rate\": 8.0}"));
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Сохраняй");
            // RUB appears once despite its two conditions, ahead of USD, in this order.
            Assert.Equal(new[] { "RUB", "USD" }, screen.SelectedItem.AvailableCurrencies.Select(c => c.Code));
        }

        [Fact]
        public async Task Deposits_LoadedAgain_KeepNoChoiceFromTheOldList()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Сохраняй");
            // `Load(true)` loads the list again, and no selection from the old list may remain.
            ViewModelTests.OnUiThread(() => screen.Load(true));
            Assert.Null(screen.SelectedItem);
        }

        [Fact]
        public async Task DepositClaim_OffersNoBlockedCardToPayWith()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            // Blocks card "2" in the server's state before the form is started.
            server.Bank.Product("2").State = "blocked";
            var form = await container.GetInstance<IPayService>().Start(Opening(DepositChosen(container, "Сохраняй")));
            // Resource values take the form "card:<id>", so the blocked card must not be among the
            // payment sources.
            Assert.DoesNotContain(form.ResultFields.OfType<FieldResource>().Single(f => f.Name == "fromResource").AvailableValues, v => v.Value == "card:2");
        }

        [Fact]
        public async Task DepositClaim_OffersNoBlockedCardForItsInterest()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            server.Bank.Product("2").State = "blocked";
            var form = await container.GetInstance<IPayService>().Start(Opening(DepositChosen(container, "Сохраняй")));
            // The interest-transfer field must leave out the blocked card as well.
            Assert.DoesNotContain(form.ResultFields.OfType<FieldAccountPercentTransfer>().Single().AvailableValues, v => v.Value == "card:2");
        }

        [Fact]
        public async Task Deposit_OpenedWithItsInterestSentToACard_ShowsThatCardOnItsPage()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var pay = container.GetInstance<IPayService>();
            var form = await pay.Start(Opening(DepositChosen(container, "Сохраняй")));
            // Sends the interest to card "1" before the claim is saved and confirmed.
            form.ResultFields.OfType<FieldAccountPercentTransfer>().Single().Value = "card:1";
            Assert.True((await pay.Confirm(await pay.Next(form))).IsSuccess);

            // Account "4" shares the name, so it is excluded to find the new deposit.
            var deposit = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Account>().Single(a => a.Name == "Сохраняй" && a.Id != "4");
            // One details line must carry the masked number the bank gives card "1".
            Assert.Contains(await container.GetInstance<IProductDetailsManager>().GetDetails(deposit, true), d => d.Contains("**** 1234"));
        }

        [Fact]
        public async Task Deposit_OpenedWithABalanceItKeeps_ShowsThatBalanceOnItsPage()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Управляй");
            // 40 000 is the opening amount of "Управляй", which keeps it as a balance that does
            // not go down.
            screen.StartSum = 40000;
            var pay = container.GetInstance<IPayService>();
            Assert.True((await pay.Confirm(await pay.Next(await pay.Start(Opening(screen))))).IsSuccess);

            // Its claim kept 40 000 as the balance that does not go down: none of it is to withdraw.
            var deposit = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Account>().Single(a => a.Name == "Управляй");
            var details = await container.GetInstance<IProductDetailsManager>().GetDetails(deposit, true);
            // Each line's non-breaking spaces become plain spaces, and only the text up to its
            // first comma is kept. For example, "Неснижаемый остаток: 40 000,00 …" becomes
            // "Неснижаемый остаток: 40 000,", which makes the check independent of the fraction
            // digits and the currency.
            Assert.Equal(new[] { "Доступно для снятия: 0,", "Неснижаемый остаток: 40 000," },
                details.Where(d => d.StartsWith("Доступно") || d.StartsWith("Неснижаемый")).Select(d => d.Replace('\u00a0', ' ').Split(',')[0] + ","));
        }

        [Fact]
        public async Task DepositClaim_EditedBeforeConfirm_OpensNothingUntilConfirmed()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var screen = DepositChosen(container, "Пополняй");
            screen.StartSum = 20000;
            var parameters = Opening(screen);
            var pay = container.GetInstance<IPayService>();
            // Counting the server's products before the claim lets the test detect exactly one new
            // product.
            var count = server.Bank.Products.Count;

            // The document waiting for Подтвердить, edited: its form again, and no deposit yet.
            var edited = await pay.Edit(await pay.Next(await pay.Start(parameters)));
            // Initial data in the response means the step is the form again.
            Assert.NotNull(edited.ResultResponse.InitialData);
            // Saving and editing the claim alone has added no product at the bank.
            Assert.Equal(count, server.Bank.Products.Count);
            Assert.True((await pay.Confirm(await pay.Next(edited))).IsSuccess);
            // Confirming the edited claim adds exactly one product.
            Assert.Equal(count + 1, server.Bank.Products.Count);
        }

        [Fact]
        public async Task DepositInfo_ListsHowOftenTheDepositCanBeToppedUp()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var deposit = DepositChosen(container, "Сохраняй").SelectedItem.Deposit;
            ViewModelTests.OnUiThread(async () =>
            {
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // Opens the deposit's info page with the chosen deposit as its parameter.
                navigation.NavigateToViewModel<DepositInfoViewModel>(deposit);
                // The page becomes current only once `AuthComplete` has run and returned true.
                Assert.True(navigation.AuthComplete());
                var screen = Assert.IsType<DepositInfoViewModel>(navigation.CurrentViewModel());
                // The info rows load asynchronously, so the test polls until there is at least
                // one.
                await ViewModelTests.Until(() => screen.InfoList.Count > 0);

                // The label is compared through `ViewModelTests.Text`, the same way the other
                // screen texts in these tests are.
                Assert.Contains(screen.InfoList, row => row.Val2 == ViewModelTests.Text("Периодичность внесения дополнительных взносов"));
            });
        }

        [Fact]
        public async Task PromoCode_AWrongOneIsRefused_AValidOneRaisesTheRate()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();
            var promoCodes = container.GetInstance<IPromoCodeManager>();

            // An unknown code gives null and not an error.
            Assert.Null(await promoCodes.ActivatePromoCode("ZIMA2000"));
            // A valid code returns its segment, here 2.
            Assert.Equal(2, (await promoCodes.ActivatePromoCode("VESNA2027")).Segment);

            // The menu has loaded the configuration (which allows promo deposits); the deposits
            // screen opened next offers the promo rate: 7.5% plus the code's 1%.
            await BankServerHost.Configured(container, c => c.PromoDepositOpening);
            var screen = DepositChosen(container, "Сохраняй");
            Assert.True(screen.SelectedItem.Deposit.UsePromoRate);
            // 7.5% plus the code's 1% gives 8.5. Formatting with "0.##" under the current culture
            // yields "8.5" or "8,5", to match the text of the screen's `Rate`.
            Assert.Equal(8.5.ToString("0.##"), screen.SelectedItem.Rate);
        }
    
        [Fact]
        public async Task Goal_CreatedWithItsPictureAndConfirmed_IsListedWithItsAccount()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedIn();
                // The amount is passed as text with a space as thousands separator and a comma for
                // decimals, the way the form's field gives it. The three bytes are the goal's
                // picture.
                var goal = await container.GetInstance<ITargetsManager>().TargetCreateAsync(TargetType.OTHER, "Машина", "Новая", DateTimeOffset.Now.AddYears(2), "900 000,00", false, "", new byte[] { 1, 2, 3 });
                var products = container.GetInstance<IProductsManager>();
                // Loads the goals the menu lists before the goal is confirmed.
                await products.LoadTargets();

                // The terms screen (opened once the sign-in completes, as the app resumes it) confirms the
                // goal on Accept; the goals the menu lists are reloaded by then.
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The terms screen gets the new goal through its parameter.
                navigation.NavigateToViewModel<AccountTermsViewModel>(new AccountTermsViewModelParameter { Target = goal });
                Assert.True(navigation.AuthComplete());
                var terms = Assert.IsType<AccountTermsViewModel>(navigation.CurrentViewModel());
                // The terms load asynchronously, and Accept is pressed only once they are there.
                await ViewModelTests.Until(() => terms.Terms != null);
                terms.AcceptClick();
                // The goal shows up in `GetTargets` only after Accept; the test polls for the
                // goal's id.
                await ViewModelTests.Until(() => products.GetTargets().Any(t => t.Id == goal.Id));

                var listed = products.GetTargets().Single(t => t.Id == goal.Id);
                Assert.Equal("Машина", listed.Name);
                Assert.Equal(900000.00, listed.Amount.Amount);
                // After confirmation the goal's status is `accountEnabled`, meaning its account
                // exists.
                Assert.Equal(TargetStatus.accountEnabled, listed.Status.Value);
                // A goal of a listed type is made without a name, as its screen sends it.
                Assert.Equal("Автомобиль", (await container.GetInstance<ITargetsManager>().TargetCreateAsync(TargetType.AUTO, null, null, DateTimeOffset.Now.AddYears(1), "500 000,00", false, "", null)).Name);
            });
        }

        [Fact]
        public async Task CreditCard_ClaimedFromItsOffer_IsInDelivery_AndItsPageShowsTheDeliveryStatus()
        {
            await using var server = await BankServerHost.Start();
            ViewModelTests.OnUiThread(async () =>
            {
                var container = await server.SignedInFromTheStartScreen();
                // As the offer's StartPayment, the office picked on the map and «Заказать карту» run it.
                var erib = container.GetInstance<IEribRequestManager>();
                // Takes the second office in the list, index 1, and later checks that its address
                // reaches the delivery details.
                var office = (await erib.LoanCardOfferOffice(null)).OfficeList[1];
                var parameters = new PayParameters { PaymentType = PaymentFormType.LoanCardOffer, Header = "ОФОРМЛЕНИЕ КРЕДИТНОЙ КАРТЫ" };
                // The offer's options come from the one stage the init request returns; `Single`
                // fails if there are more.
                parameters.AddCustomParameter(new LoanCardOfferParams { CardOfferOptions = (await erib.LoanCardOfferInit()).LoanCardOfferStage.Single(), ServerOffice = office });
                var pay = container.GetInstance<IPayService>();
                Assert.True((await pay.Confirm(await pay.Next(await pay.Start(parameters)))).IsSuccess);

                // The menu's configuration turns the card delivery on.
                await ViewModelTests.Until(() => container.GetInstance<IAppConfigurations>().CardDelivery);
                // The card claimed from the offer is found by its name.
                var card = (await container.GetInstance<IProductsManager>().GetProductsAsync(true)).OfType<Card>().Single(c => c.Name == "Visa Gold");
                Assert.True(card.IsDelivery);
                // As the menu opens a card.
                var navigation = container.GetInstance<IAdvancedNavigationService>();
                // The product type's name is passed with the card, and a card opens
                // `CardDetailsViewModel`.
                navigation.NavigateToViewModel<ProductDetailsViewModel>(card, card.ProductType.ToString());
                var page = Assert.IsType<CardDetailsViewModel>(navigation.CurrentViewModel());
                // `HeaderItems` stays empty until the pivot data loads, which is why the wait
                // below uses `?.`.
                page.LoadPivotItemData();
                await ViewModelTests.Until(() => page.HeaderItems?.OfType<DeliveryData>().Any() == true);
                var delivery = page.HeaderItems.OfType<DeliveryData>().Single().DeliveryDetails;
                Assert.Equal(DeliveryStatusCode.Manufactured, delivery.CardStatus.Code.Value);
                // Only the dates are compared: the card is ready 7 days from today, whatever the
                // time of day.
                Assert.Equal(DateTime.Today.AddDays(7), delivery.CardReadyDate.Value.Date);
                // The delivery address must contain the address of the office picked above.
                Assert.Contains(office.Address, delivery.OfficeAddress);
            });
        }

        [Fact]
        public async Task Card_InDeliveryAtTheDataFilesStage_AsksForACallToTheBank()
        {
            await using var server = await BankServerHost.Start();
            // Card "9" is a card in delivery in the server's data.
            var details = await (await server.SignedIn()).GetInstance<IProductDetailsManager>().GetDeliveryCardDetails("9");
            Assert.Equal(DeliveryStatusCode.ContactWithBank, details.CardStatus.Code.Value);
        }

        [Fact]
        public async Task Letter_SentWithAnAttachment_IsListedInSent()
        {
            await using var server = await BankServerHost.Start();
            var mail = (await server.SignedIn()).GetInstance<IMailManager>();

            // The fields the new letter screen posts.
            var sent = await mail.SendOrSaveAsync(new Dictionary<string, string>
            {
                { "operation", "send" }, { "type", "CLAIM" }, { "themeId", "2" }, { "body", "Не пришли деньги" },
                { "subject", "Перевод" }, { "responseMethod", "IN_WRITING" }, { "eMail", "ivanov75@mail.example" }, { "fileName", "check.jpg" },
            }, new byte[] { 7, 7 });
            // `SendOrSaveAsync` returns true when the letter was sent.
            Assert.True(sent);

            // The test takes the first letter listed in Sent to be the one just sent.
            var letter = (await mail.GetSentAsync()).First();
            Assert.Equal("Перевод", letter.Subject);
            Assert.Equal(RecipientMailState.NEW, letter.RecipientState.Value);
            // The attachment comes back as Base64 text: the bytes {7, 7} give "Bwc=".
            Assert.Equal(Convert.ToBase64String(new byte[] { 7, 7 }), await mail.GetAttachAsync(letter.Id));
            // A letter of the bank's not read yet is new in the inbox.
            Assert.Equal(ViewModelTests.Text("новое"), (await mail.GetInboxAsync()).Single(m => m.Subject == "Новые условия по вкладам").StateText);
        }

        [Fact]
        public async Task AlfOperation_MovedToAnotherCategory_IsCountedThere()
        {
            await using var server = await BankServerHost.Start();
            var erib = (await server.SignedIn()).GetInstance<IEribRequestManager>();
            // The window is the last 30 days up to today, and every query below uses the same
            // bounds.
            var from = DateTime.Today.AddDays(-30);

            // As the operations screen lists spending and moves the purchase at the cinema.
            var spending = await erib.AlfFinancesOperationsList(new AlfFinancesOperationsListRequest { from = from, to = DateTime.Today });
            var cinema = spending.Operations.Single(o => o.Comment == "Кинотеатр Октябрь");
            var health = cinema.AvailableCategories.Single(c => c.Name == "Здоровье");
            // Status code 0 means the move was accepted.
            Assert.Equal(0, (await erib.AlfFinancesOperationsEdit(cinema.Id, cinema.Comment, health.Id)).Status.Code);

            var categories = (await erib.AlfFinancesOperationCategories(from, DateTime.Today, true, true)).Categories;
            // The whole 3 299.00 of the cinema purchase now counts under Здоровье.
            Assert.Equal(3299.00, categories.Single(c => c.Name == "Здоровье").NationalSum.Amount);
            // Nothing is left under Развлечения, so the purchase was moved, not copied.
            Assert.Equal(0, categories.Single(c => c.Name == "Развлечения").NationalSum.Amount);
            // With `income` set, the list holds only incoming operations.
            var income = await erib.AlfFinancesOperationsList(new AlfFinancesOperationsListRequest { from = from, to = DateTime.Today, income = true });
            // `Assert.Single` also fails if any other income operation is listed.
            Assert.Equal("Зарплата", Assert.Single(income.Operations).CategoryName);
        }

        [Fact]
        public async Task CardBlocking_OpensWithNoReasonChosen()
        {
            await using var server = await BankServerHost.Start();
            var container = await server.SignedIn();

            // As the card's «заблокировать» opens the claim: the reason is the customer's to pick.
            var parameters = new PayParameters { PaymentType = PaymentFormType.BlockPlasticCard };
            // Preselects card "2", as the card's own page does when it opens the claim.
            parameters.FieldPrepareParameters.PreSelectedFromResource = "card:2";
            var form = await container.GetInstance<IPayService>().Start(parameters);
            // Passes if no reason is selected or the selected item has no value.
            Assert.Null(form.ResultFields.OfType<FieldList>().Single().SelectedItem?.Value);
        }
    }
}
