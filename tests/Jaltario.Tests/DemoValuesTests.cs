/*
 * Opens demo screens and reads the texts a user would see: the history list loaded page by page,
 * the metal rates, the finances dashboard totals and the products list. The work runs inside
 * OnUiThread; a screen is opened with Open, and Until waits for the fields the screen fills in
 * asynchronously. Expected sums are written through Roubles so that they follow the app's own
 * money format. The last test points the stand host at a local address with no server and checks
 * the message the user is shown.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Alf;
using Jaltario.ViewModels.Auth;
using Jaltario.ViewModels.Other;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;
using static Jaltario.Tests.ViewModelTests;

namespace Jaltario.Tests
{
    /// <summary>
    /// The values a user reads on the demo client's screens, and the message of a sign-in that
    /// reaches no server.
    /// </summary>
    [Collection("IoC")]
    public class DemoValuesTests
    {
        /// <summary>
        /// Formats an amount as a rouble Money does, so the expected texts never hard-code the
        /// currency sign or the digit grouping.
        /// </summary>
        private static string Roubles(double amount)
        {
            return new Money { Amount = amount, Currency = CurrenciesDictionary.RUB }.ToString();
        }

        [Fact]
        public void History_LoadingMore_AddsEachPageOnce_AndEndsAfterTheLast()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();
                var history = new HistoryIncrementalLoadingCollection(container.GetInstance<IHistoryManager>(), container.GetInstance<IAnalyticsManager>(), false);

                // As the list control does while the user scrolls down.
                var loads = 0;
                // The counter rises only while HasMoreItems is true, so 170 operations in pages of
                // 50 (50, 50, 50, 20) stop it at 4; the limit of 10 ends the loop if paging never
                // stops.
                while (history.HasMoreItems && loads++ < 10)
                {
                    await history.LoadMoreItemsAsync(50).AsTask();
                }

                var operations = history.OfType<HistoryOperation>().ToList();
                Assert.Equal(4, loads);
                Assert.Equal(170, operations.Count);
                // Distinct ids equal to the count show that no page was added twice.
                Assert.Equal(170, operations.Select(o => o.Id).Distinct().Count());
            });
        }

        [Fact]
        public void Rates_ShowTheCurrencyAndMetalRates()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<RatesViewModel>(container);
                // Waits until the first metal's Buy text is filled, not just until the lists
                // exist.
                await Until(() => screen.Currencies != null && screen.Metalls != null && !string.IsNullOrEmpty(screen.Metalls[0].Buy));

                Assert.NotEmpty(screen.Currencies);

                // Metal rates read in the Russian display form, with a comma as the decimal mark.
                Assert.Equal(new[] { "5380,00", "5460,00" }, new[] { screen.Metalls[0].Buy, screen.Metalls[0].Sell });
                Assert.Equal(new[] { "66,90", "70,10" }, new[] { screen.Metalls[1].Buy, screen.Metalls[1].Sell });
            });
        }

        [Fact]
        public void Alf_Dashboard_ShowsTheMonthsSpendingWithoutIncome_AndTheTotalInRoubles()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<DashboardViewModel>(container);
                await Until(() => screen.ExpensesForMonthSum != null && screen.AllFinancesSum != null);

                Assert.Equal(Roubles(32601.05), screen.ExpensesForMonthSum);
                // Cards 1 and 2 (the credit card hidden; the additional card 7 shares card 1's account),
                // the goal's account 7, and accounts 5, 6 and 8 with their dollars and euros in roubles.
                Assert.Equal(Roubles(589280.50), screen.AllFinancesSum);
            });
        }

        [Fact]
        public void MyFinances_ListEachProductOnce()
        {
            OnUiThread(async () =>
            {
                var container = await StartDemo();

                var screen = Open<MyFinancesViewModel>(container);
                await Until(() => screen.MiniProducts != null);

                // Each product appears once, in this order: cards first, then the goal's account
                // 7, then the other accounts.
                Assert.Equal(new[] { "card:1", "card:2", "card:4", "account:7", "account:5", "account:6", "account:8" },
                    screen.MiniProducts.Select(p => p.ProductId));
            });
        }

        [Fact]
        public void SignIn_WithNoServer_TellsTheUserTheServerDidNotAnswer()
        {
            OnUiThread(async () =>
            {
                // Points the stand host at a loopback address where no server listens, so the
                // sign-in request gets no answer.
                Environment.SetEnvironmentVariable("JALTARIO_STAND_HOST", "http://127.0.0.1:9");
                try
                {
                    // TestApp.Create gives the ordinary non-demo app, so sign-in goes to the stand
                    // host.
                    var container = TestApp.Create();

                    var screen = Open<RegistrationViewModel>(container);
                    screen.StartRegistration("client01");
                    // The concrete WindowManager is needed for its Dialogs list.
                    var windowManager = (WindowManager)container.GetInstance<IWindowManager>();
                    await Until(() => windowManager.Dialogs.OfType<StatusMessageViewModel>().Any());

                    var dialog = windowManager.Dialogs.OfType<StatusMessageViewModel>().Single();
                    // Exactly one status message dialog holding exactly one message is expected.
                    Assert.Equal(Text("Не удалось получить ответ от сервера."), dialog.StatusMessages.Single().Text);
                }
                finally
                {
                    // Clearing the variable in finally keeps the unreachable host out of other
                    // tests, even when an assertion fails.
                    Environment.SetEnvironmentVariable("JALTARIO_STAND_HOST", null);
                }
            });
        }
    }
}
