/*
 * Starts the app in demo mode through ViewModelTests.StartDemo, asks the container's real managers
 * for products, details, rates, finances and UFS data, and checks them against the values of the
 * embedded demo samples. Each test starts its own demo container and then resolves the manager it
 * probes, so no test passes anything to another. Being in the xUnit IoC collection, these tests
 * never run in parallel with the other tests of that collection, such as DemoValuesTests. The last
 * checks show that a request with no demo sample is refused with DemoAccessDeniedException instead
 * of being answered.
 */
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Core;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.MobileBank;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.Utils;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The demo mode as the app joins it: the composition root's managers, the demo sign-in of
    /// IDemoService, and the demo stands answering from the samples embedded in the assembly.
    /// </summary>
    [Collection("IoC")]
    public class DemoTests
    {
        [Fact]
        public async Task Demo_SignsInTheDemoClient_AndListsItsCardsAccountsAndLoans()
        {
            var container = await ViewModelTests.StartDemo();
            // Confirms the container is in demo mode before any manager is asked.
            Assert.True(container.GetInstance<IDemoService>().IsDemo);

            var productsManager = container.GetInstance<IProductsManager>();
            // The products list holds cards and accounts together, so each kind is picked out with
            // OfType.
            var products = await productsManager.GetProductsAsync(false);
            var cards = products.OfType<Card>().ToList();
            var accounts = products.OfType<Account>().ToList();

            // In the sample, card 1 has a rouble balance of 45230.50.
            var main = cards.Single(c => c.Id == "1");
            Assert.Equal(45230.50, main.Balance.Amount);
            Assert.Equal("RUB", main.Balance.Currency.Code);
            Assert.Equal(CardType.credit, cards.Single(c => c.Id == "4").Type.Value);
            // Accounts are compared after sorting their ids as strings, so the order the sample
            // lists them in does not matter.
            Assert.Equal(new[] { "5", "6", "8" }, accounts.Select(a => a.Id).OrderBy(id => id));
            Assert.Equal(2500.00, accounts.Single(a => a.Id == "6").Balance.Amount);
            Assert.Equal("USD", accounts.Single(a => a.Id == "6").Balance.Currency.Code);

            var loans = await productsManager.GetLoansAsync(false);
            // Loans are compared in the order returned: 9 first, then 10.
            Assert.Equal(new[] { "9", "10" }, loans.Select(l => l.Id));
            Assert.Equal(300000.00, loans[0].Amount.Amount);
            Assert.Equal(11250.00, loans[0].NextPayAmount.Amount);
            // Loan 9 carries its amount, next payment amount and next payment date from the
            // sample.
            Assert.Equal(new DateTime(2027, 1, 15), loans[0].NextPayDate.Value);
        }

        [Fact]
        public async Task Demo_CardDetailsAndOperations_AreThoseOfTheChosenCard()
        {
            var container = await ViewModelTests.StartDemo();
            var products = await container.GetInstance<IProductsManager>().GetProductsAsync(false);
            var card = products.OfType<Card>().Single(c => c.Id == "1");
            var detailsManager = container.GetInstance<IProductDetailsManager>();

            var details = await detailsManager.GetDetails(card);
            // The details are display lines, so the test only looks for a line that contains card
            // 1's account number.
            Assert.Contains(details, d => d.Contains("40817810038001234567"));

            // Card 1's statement is its own sample (cards.operations3), not card 2's.
            var operations = await detailsManager.GetOperations(card);
            // There are ten operations, and the first is an outgoing one: SumMinus is set and
            // SumPlus is empty.
            Assert.Equal(10, operations.Count);
            Assert.Equal("Перекресток", operations[0].Description);
            Assert.True(string.IsNullOrEmpty(operations[0].SumPlus));
            Assert.False(string.IsNullOrEmpty(operations[0].SumMinus));
        }

        [Fact]
        public async Task Demo_LoanDetails_ShowTheRate_AndTheBalanceAreaHasTheAmountAndNextPayment()
        {
            var container = await ViewModelTests.StartDemo();
            var loan = (await container.GetInstance<IProductsManager>().GetLoansAsync(false)).Single(l => l.Id == "9");
            var detailsManager = container.GetInstance<IProductDetailsManager>();

            var details = await detailsManager.GetDetails(loan);

            // Detail lines end with a colon, a space and the value; here one is the rate with two
            // decimals and a percent sign, and another is a number pair.
            Assert.Contains(details, d => d.EndsWith(": 14.90%"));
            Assert.Contains(details, d => d.EndsWith(": 95412-2025"));
            // The loan screen's balance area shows the raw detail, with the loan's amount written in.
            var detail = Assert.IsType<LoanDetail>(detailsManager.GetRawDetails(loan));
            Assert.Equal(300000.00, detail.Amount.Amount);
            Assert.Equal(184520.37, detail.BalanceAmount.Amount);
            Assert.Equal(11250.00, detail.NextPayAmount.Amount);
            Assert.Equal(new DateTime(2027, 1, 15), detail.NextPayDate.Value);
        }

        [Fact]
        public async Task Demo_Rates_KeepTheRemoteRates_AndGiveThePairRate()
        {
            var container = await ViewModelTests.StartDemo();
            var rateManager = container.GetInstance<IRateManager>();

            // GetRate below reads the rates this call has kept.
            var rates = await rateManager.GetRatesAsync(true);

            // The card rates of USD and EUR are dropped; USD, EUR and the four metals keep buy and sell.
            Assert.Equal(12, rates.Count);
            Assert.DoesNotContain(rates, r => r.CurrencyRateType.Value == CurrencyRateType.BUY_REMOTE_CARD);
            // Selling USD for roubles and buying USD with roubles give different numbers, 76.10
            // and 79.45, taken from the sample's two rates for the pair.
            Assert.Equal(76.10, rateManager.GetRate(CurrenciesDictionary.USD, CurrenciesDictionary.RUB, RateDirection.SellRate));
            Assert.Equal(79.45, rateManager.GetRate(CurrenciesDictionary.RUB, CurrenciesDictionary.USD, RateDirection.BuyRate));
        }

        [Fact]
        public async Task Demo_MyFinances_ReadTheBalancesOfTheMiniProducts()
        {
            var container = await ViewModelTests.StartDemo();

            // The total of the finances dashboard is the sum of these, read in the Russian format.
            var products = await container.GetInstance<Jaltario.Alf.IAlfManager>().GetMiniProducts();
            // BalanceInDouble is read from each mini product's balance; a product id joins a kind
            // and a number with a colon.
            Assert.Equal(45230.50, products.Single(p => p.ProductId == "card:1").BalanceInDouble);
            Assert.Equal(150000.00, products.Single(p => p.ProductId == "account:5").BalanceInDouble);
        }

        [Fact]
        public async Task Demo_RefusesWhatItHasNoSampleFor()
        {
            var container = await ViewModelTests.StartDemo();
            var eribRequestManager = container.GetInstance<IEribRequestManager>();

            // The demo has no answer for PaymentConfirm, so the request manager throws instead of
            // returning.
            await Assert.ThrowsAsync<DemoAccessDeniedException>(() => eribRequestManager.PaymentConfirm("1", "token"));
        }

        [Fact]
        public async Task Demo_UfsSession_AndMobileBankNumbers_ComeFromTheDemoUfsStand()
        {
            var container = await ViewModelTests.StartDemo();

            var session = await container.GetInstance<IUfsRequestManager>().GetUfsSession();
            // The UFS session id is the fixed value of the demo UFS stand.
            Assert.Equal("demo-ufs-session", session.Body.SessionId);

            var list = await container.GetInstance<IMobileBankRequestManager>().GetPhoneList();
            // The first phone of each payment card gives its tariff; the sample has two cards,
            // Full and then Simple.
            Assert.Equal(new[] { Tarif.Full, Tarif.Simple }, list.Body.PaymentCards.PaymentCardInfo.Select(c => c.Phones[0].Tarif));
        }
    }
}
