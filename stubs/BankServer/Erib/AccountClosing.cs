// Stands in for the node's closing of a deposit or a savings goal (form AccountClosingPayment on
// payment.do): init offers the accounts and goals to close and the products their money may go to,
// save checks the choice and answers the closing document, confirm.do moves the whole balance to
// the product chosen and removes the account or goal; check.do gives its receipt.
using Jaltario.Payments;
using static BankServer.Erib.PaymentForms;

namespace BankServer.Erib
{
    public static class AccountClosing
    {
        private const string Form = "AccountClosingPayment";

        public static void Map(WebApplication app, Bank bank)
        {
            PaymentForms.Form(bank, Form, Init, Save);
        }

        /// <summary>The accounts and goals the customer can close.</summary>
        private static IEnumerable<Product> Closable(Bank bank)
        {
            return bank.Products.Where(p => p.Kind == ProductKinds.Accounts || p.Kind == ProductKinds.Targets);
        }

        /// <summary>
        /// The products the money may go to: cards and accounts, but no deposit that takes no
        /// top-ups (its kind, found by title among the data file's deposits, as the deposit's page decides).
        /// </summary>
        private static IEnumerable<Product> Receivers(Bank bank)
        {
            return Sources(bank).Where(p => p.Kind != ProductKinds.Accounts || Deposits.Offers(bank).FirstOrDefault(o => o.Title == (p.Type ?? p.Name))?.Incoming != false);
        }

        // The form names no account: the app selects the one being closed and fills in its balance.
        private static InitialData Init(Call call)
        {
            var bank = call.Bank;
            return new InitialData
            {
                AccountClosingPayment = new AccountClosingPaymentInitialData
                {
                    DocumentNumber = Text("documentNumber", "Номер документа", bank.NextId(), true, false, false),
                    DocumentDate = Text("documentDate", "Дата документа", DateTime.Today.ToString("dd.MM.yyyy"), true, false, false),
                    FromResource = Resource("fromResource", "Закрываемый вклад", Closable(bank)),
                    ToResource = Resource("toResource", "Остаток средств перевести на", Receivers(bank)),
                    ClosingDate = Text("closingDate", "Дата закрытия", DateTime.Today.ToString("dd.MM.yyyy"), true, false, false),
                    ChargeOffAmount = Text("chargeOffAmount", "Сумма при закрытии", null, true, false, false),
                    DestinationAmount = MoneyField("destinationAmount", "Сумма зачисления", null, "RUB", false, false),
                },
            };
        }

        private static Transfer Save(Call call)
        {
            var bank = call.Bank;
            var from = Product(call, "fromResource", "Выберите вклад или цель.");
            if (!Closable(bank).Contains(from))
            {
                throw new Refusal("Выберите вклад или цель.", "fromResource");
            }
            var goal = from.Kind == ProductKinds.Targets;
            // An empty account has nowhere to send its money: its destination is not asked for.
            var to = from.Balance < 0.01m ? null : Source(call, "toResource", "Выберите карту или счет зачисления.");
            if (to == from || (to != null && !Receivers(bank).Contains(to)))
            {
                throw new Refusal("Выберите карту или счет зачисления.", "toResource");
            }
            var amount = from.Balance;
            var toAmount = to == null ? 0 : bank.Convert(amount, from.Currency, to.Currency);
            return new Transfer
            {
                From = from,
                To = to,
                Amount = amount,
                Description = goal ? $"Закрытие цели {from.Name}" : $"Закрытие вклада {from.Name}",
                Execute = () => bank.Products.Remove(from),
                View = d => d.AccountClosingPaymentDocument = new AccountClosingPaymentDocument
                {
                    DocumentNumber = Text("documentNumber", "Номер документа", d.Id, true, false),
                    DocumentDate = Text("documentDate", "Дата документа", DateTime.Today.ToString("dd.MM.yyyy"), true, false),
                    FromResource = Resource("fromResource", goal ? "Закрываемая цель" : "Закрываемый вклад", new[] { from }, from),
                    ToResource = to == null ? null : Resource("toResource", "Остаток средств перевести на", new[] { to }, to),
                    ClosingDate = Text("closingDate", "Дата закрытия", DateTime.Today.ToString("dd.MM.yyyy"), true, false),
                    ChargeOffAmount = MoneyField("chargeOffAmount", "Сумма при закрытии", amount, from.Currency, true, false),
                    DestinationAmount = to == null ? null : MoneyField("destinationAmount", "Сумма зачисления", toAmount, to.Currency, true, false),
                    Course = to == null || to.Currency == from.Currency ? null
                        : MoneyField("course", "Курс", bank.Course(from.Currency, to.Currency), "RUB", false, false),
                },
            };
        }
    }
}
