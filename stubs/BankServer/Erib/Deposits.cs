// Stands in for the node's deposit services: the deposits the bank offers (the data file's
// "deposits"), their conditions and rates, promo codes ("promoCodes": a code raises the rates of
// the deposits it is for), the deposit opening claim (AccountOpeningClaim: confirmed, it opens a
// new account with the money moved from the chosen source) and the change of where a deposit's
// interest goes (AccountChangeInterestDestinationClaim).
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.Payments.Models;
using AppDocument = Jaltario.Payments.Document;

namespace BankServer.Erib
{
    /// <summary>A deposit of the data file's "deposits".</summary>
    public sealed class DepositOffer
    {
        public string Title;
        public int DepositId;
        public int DepositType;
        public int DepositGroup;
        public bool Incoming;
        public bool Debit;
        public bool MinimumBalance;
        public string EnabledSince = "1.0.0";
        public List<DepositCondition> Conditions = new List<DepositCondition>();
    }

    /// <summary>A rate of a deposit: from an amount, for a period from..to (years-months-days).</summary>
    public sealed class DepositCondition
    {
        public string Currency;
        public decimal Amount;
        public string From;
        public string To;
        public decimal Rate;
    }

    /// <summary>A promo code of the data file's "promoCodes": it adds Bonus percent to the rates while active.</summary>
    public sealed class PromoOffer
    {
        public string Code;
        public int Id;
        public int Segment;
        public string Name;
        public string Description;
        public decimal Bonus;
        public int Days;
    }

    /// <summary>What the deposit services keep: the promo codes activated, where each deposit's interest goes.</summary>
    public sealed class DepositsState
    {
        public readonly Dictionary<PromoOffer, DateTime> Promos = new Dictionary<PromoOffer, DateTime>();
        public readonly Dictionary<string, (string Source, string CardId)> InterestDestinations = new Dictionary<string, (string, string)>();
    }

    /// <summary>An opening claim being filled in: its deposit, currency, rate and term.</summary>
    internal sealed class DepositClaim
    {
        public DepositOffer Offer;
        public PromoOffer Promo;
        public string Currency;
        public decimal Amount;
        public decimal Rate;
        public Product Source;
        public DateTime? CloseDate;
        public Product Opened;
        /// <summary>Where its interest goes (account, or card and the card's id), as chosen on the form.</summary>
        public (string Source, string CardId) Interest = ("account", null);
    }

    public static class Deposits
    {
        private const string Form = "AccountOpeningClaim";
        private const string InterestForm = "AccountChangeInterestDestinationClaim";

        public static List<DepositOffer> Offers(Bank bank) => bank.Section<List<DepositOffer>>("deposits") ?? new List<DepositOffer>();

        /// <summary>The active promo code that is for this segment (0 is none), or null.</summary>
        private static PromoOffer Promo(Bank bank, string segment)
        {
            return bank.State<DepositsState>().Promos.Keys.FirstOrDefault(p => p.Segment.ToString() == segment && segment != "0");
        }

        private static DepositOffer Offer(Bank bank, string depositId)
        {
            return Offers(bank).FirstOrDefault(d => d.DepositId.ToString() == depositId);
        }

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/deposits/products/list.do", call =>
            {
                var promo = bank.State<DepositsState>().Promos.Keys.FirstOrDefault();
                return new DepositsProductsListResponse { DepositsList = Offers(bank).Select(d => ListItem(d, promo)).ToArray() };
            });

            Erib.Map(app, bank, "/private/deposits/products/info.do", call =>
            {
                var offer = Offer(bank, call["depositId"]);
                if (offer == null)
                {
                    return Erib.Failed<DepositsProductsInfoResponse>("Вклад не найден.");
                }
                var bonus = call["usePromoRate"] == "true" ? Promo(bank, call["segment"])?.Bonus ?? 0 : 0;
                return new DepositsProductsInfoResponse
                {
                    ConditionsList = offer.Conditions.Select(c => new ConditionItem
                    {
                        Currency = new Currency { Code = c.Currency },
                        AmountOf = Number(c.Amount),
                        Period = new ConditionPeriod { From = c.From, To = c.To },
                        InterestRate = Number(c.Rate + bonus),
                    }).ToArray(),
                    IncomingTransactions = offer.Incoming ? "1" : "0",
                    DebitTransactions = offer.Debit ? "1" : "0",
                    MinAditionalFee = offer.Conditions.GroupBy(c => c.Currency).Select(g => new CurrencyListItem
                    {
                        Currency = new Currency { Code = g.Key },
                        Amount = Number(g.Min(c => c.Amount)),
                    }).ToArray(),
                    FrequencyAdd = offer.Incoming ? "не ограничено" : "не предусмотрено",
                    FrequencyPercent = "ежемесячно",
                    PercentOrder = "капитализация",
                    IncomeOrder = "на счет вклада",
                    Renewals = "автоматически",
                };
            });

            Erib.Map(app, bank, "/private/deposits/products/typeInfo.do", call =>
            {
                var offer = Offer(bank, call["depositId"]);
                var promo = call["usePromoRate"] == "true" ? Promo(bank, call["segment"]) : null;
                var condition = offer == null ? null : Condition(offer, call["toResourceCurrency"], Claims.Amount(call["amount"]), call["period"]);
                if (offer == null)
                {
                    return Erib.Failed<DepositsProductsTypeInfoResponse>("Вклад не найден.");
                }
                // An amount or term no condition takes gets no rate of its own: the save refuses it with its message.
                return new DepositsProductsTypeInfoResponse
                {
                    InterestRate = condition == null ? null : Number(condition.Rate + (promo?.Bonus ?? 0)),
                    DepositSubType = offer.DepositGroup.ToString(),
                    MinAdditionalFee = condition == null ? null : Number(condition.Amount),
                    MinDepositBalance = offer.MinimumBalance && condition != null ? Number(condition.Amount) : null,
                };
            });

            Erib.Map(app, bank, "/private/deposits/promocode.do", call =>
            {
                var state = bank.State<DepositsState>();
                if (call.Operation == "save")
                {
                    var code = (call["promoCode"] ?? string.Empty).Trim();
                    var promo = (bank.Section<List<PromoOffer>>("promoCodes") ?? new List<PromoOffer>())
                        .FirstOrDefault(p => string.Equals(p.Code, code, StringComparison.OrdinalIgnoreCase));
                    if (promo == null)
                    {
                        return Erib.Failed<PromoCodeSaveResponse>("Промо-код не найден. Проверьте, правильно ли он введен.", elementId: "promoCode");
                    }
                    var known = state.Promos.Keys.FirstOrDefault(p => p.Code == promo.Code);
                    if (known == null)
                    {
                        state.Promos[known = promo] = DateTime.Today;
                    }
                    return new PromoCodeSaveResponse { PromoCode = PromoCode(known, state.Promos[known]) };
                }
                return new PromocodesListResponse
                {
                    ActivePromoCode = state.Promos.Select(p => new ActivePromoCode
                    {
                        Id = p.Key.Id,
                        Name = p.Key.Name,
                        InputDate = new DateTimeHolder(p.Value),
                        EndDate = new DateTimeHolder(p.Value.AddDays(p.Key.Days)),
                    }).ToArray(),
                    ArchivePromoCode = new ActivePromoCode[0],
                };
            });

            Payments.OnStep(bank, Form, "init", call =>
            {
                var offer = Offer(bank, call["depositId"]);
                if (offer == null)
                {
                    return Erib.Failed<PaymentResponse>("Вклад не найден.");
                }
                var document = Payments.Create(bank, Form);
                var claim = new DepositClaim
                {
                    Offer = offer,
                    Promo = call["usePromoRate"] == "true" ? Promo(bank, call["segment"]) : null,
                    Currency = offer.Conditions.First().Currency,
                };
                document.Tag = claim;
                return Claims.Init(document, new InitialData { AccountOpeningClaim = InitialData(bank, document, claim, call["segment"], call["usePromoRate"]) });
            });

            Payments.OnStep(bank, Form, "save", call =>
            {
                var document = Payments.DocumentOf(call) ?? Payments.OfToken(call);
                if (!(document?.Tag is DepositClaim claim) || document.State != "draft")
                {
                    return Erib.Failed<PaymentResponse>("Заявка не найдена. Начните открытие вклада заново.");
                }
                claim.Currency = call["toResourceCurrency"] ?? claim.Currency;
                claim.Amount = Claims.Amount(call["buyAmount"]) ?? 0;
                claim.Source = Claims.Chosen(bank, call["fromResource"]) ?? Claims.Sources(bank).First();
                var period = call["periodYears"] == null ? null
                    : $"{call["periodYears"]}-{call["periodMonths"] ?? "0"}-{call["periodDays"] ?? "0"}";
                var condition = Condition(claim.Offer, claim.Currency, claim.Amount, period);
                if (condition == null)
                {
                    return Erib.Failed<PaymentResponse>($"Минимальная сумма вклада — {Number(claim.Offer.Conditions.Where(c => c.Currency == claim.Currency).Select(c => c.Amount).DefaultIfEmpty().Min())} {claim.Currency}.", elementId: "buyAmount");
                }
                var sellAmount = Cost(bank, claim);
                if (claim.Source.Balance < sellAmount)
                {
                    return Erib.Failed<PaymentResponse>("Недостаточно средств на счете списания.", elementId: "fromResource");
                }
                claim.Rate = condition.Rate + (claim.Promo?.Bonus ?? 0);
                var card = Claims.Chosen(bank, call["percentTransferCardSource"]);
                claim.Interest = call["percentTransferSource"] == "card" && card != null ? ("card", card.Id) : ("account", null);
                claim.CloseDate = period == null ? null : AddPeriod(DateTime.Today, period);
                document.Fields = new Dictionary<string, string>(call.Fields);
                document.State = "saved";
                return Claims.Reply(document, new AppDocument { AccountOpeningClaimDocument = ClaimDocument(bank, document, claim) });
            });

            Payments.OnConfirm(bank, Form, (call, document) =>
            {
                var claim = (DepositClaim)document.Tag;
                if (call.Operation == "edit")
                {
                    return Claims.Edit(document, new InitialData { AccountOpeningClaim = InitialData(bank, document, claim, document.Fields.GetValueOrDefault("segment"), document.Fields.GetValueOrDefault("usePromoRate")) });
                }
                if (document.State == "saved")
                {
                    var id = bank.NextId();
                    var account = new Product
                    {
                        Kind = ProductKinds.Accounts,
                        Id = id,
                        Name = claim.Offer.Title,
                        Number = AccountNumber(id, claim.Currency),
                        Currency = claim.Currency,
                        Rate = claim.Rate,
                        Amount = claim.Offer.MinimumBalance ? claim.Amount : null,
                        OpenDate = DateTime.Today,
                        CloseDate = claim.CloseDate,
                    };
                    var operation = bank.Move(claim.Source, account, Cost(bank, claim),
                        $"Открытие вклада {claim.Offer.Title}", Form);
                    if (operation == null)
                    {
                        return Erib.Failed<PaymentResponse>("Недостаточно средств на счете списания.");
                    }
                    bank.Products.Add(account);
                    bank.State<DepositsState>().InterestDestinations[id] = claim.Interest;
                    operation.Document = document;
                    claim.Opened = account;
                    document.State = "executed";
                }
                return Claims.Reply(document, new AppDocument { AccountOpeningClaimDocument = ClaimDocument(bank, document, claim) });
            });

            Payments.OnStep(bank, InterestForm, "init", call =>
            {
                var account = Claims.Chosen(bank, call["accountId"]);
                if (account?.Kind != ProductKinds.Accounts)
                {
                    return Erib.Failed<PaymentResponse>("Вклад не найден.");
                }
                var document = Payments.Create(bank, InterestForm);
                document.Tag = account;
                return Claims.Init(document, InterestFields(bank, document, account));
            });

            Payments.OnStep(bank, InterestForm, "save", call =>
            {
                var document = Payments.DocumentOf(call) ?? Payments.OfToken(call);
                if (!(document?.Tag is Product account))
                {
                    return Erib.Failed<PaymentResponse>("Заявка не найдена.");
                }
                var card = Claims.Chosen(bank, call["percentTransferCardSource"]);
                var source = call["percentTransferSource"] == "card" && card != null ? "card" : "account";
                document.Fields = new Dictionary<string, string>(call.Fields) { ["source"] = source, ["card"] = card?.Id };
                document.State = "saved";
                return Claims.Reply(document, new AppDocument { AccountChangeInterestDestinationClaimDocument = InterestDocument(bank, document, source, card?.Id) });
            });

            Payments.OnConfirm(bank, InterestForm, (call, document) =>
            {
                var account = (Product)document.Tag;
                if (call.Operation == "edit")
                {
                    return Claims.Edit(document, InterestFields(bank, document, account));
                }
                if (document.State == "saved")
                {
                    bank.State<DepositsState>().InterestDestinations[account.Id] = (document.Fields["source"], document.Fields["card"]);
                    document.State = "executed";
                }
                return Claims.Reply(document, new AppDocument
                {
                    AccountChangeInterestDestinationClaimDocument = InterestDocument(bank, document, document.Fields["source"], document.Fields["card"]),
                });
            });
        }

        private static Deposit ListItem(DepositOffer offer, PromoOffer promo)
        {
            return new Deposit
            {
                Title = offer.Title,
                DepositId = offer.DepositId,
                DepositType = offer.DepositType,
                DepositGroup = offer.DepositGroup,
                UsePromoRate = promo != null,
                PromoCode = promo == null ? null : PromoCode(promo, DateTime.Today),
                ConditionsList = offer.Conditions.Select(c => new Condition
                {
                    MinimumBalance = Number(c.Amount),
                    Currency = new Currency { Code = c.Currency },
                    Period = new ConditionPeriod { From = c.From, To = c.To },
                    InterestRate = new ConditionInterestRate { From = Number(c.Rate), To = Number(c.Rate + (promo?.Bonus ?? 0)) },
                }).ToArray(),
            };
        }

        private static PromoCode PromoCode(PromoOffer promo, DateTime activated)
        {
            return new PromoCode
            {
                Id = promo.Id,
                Segment = promo.Segment,
                ShortName = promo.Name,
                FullName = promo.Name,
                Description = promo.Description,
                DateBegin = new DateTimeHolder(activated),
                DateEnd = new DateTimeHolder(activated.AddDays(promo.Days)),
            };
        }

        /// <summary>
        /// The deposit's condition for a currency, an amount and a term (years-months-days), or
        /// null when the deposit has none; a null amount or term is not checked.
        /// </summary>
        private static DepositCondition Condition(DepositOffer offer, string currency, decimal? amount, string period)
        {
            var today = DateTime.Today;
            var end = string.IsNullOrEmpty(period) ? (DateTime?)null : AddPeriod(today, period);
            return offer.Conditions
                .Where(c => c.Currency == currency && (amount == null || amount >= c.Amount))
                .Where(c => end == null || c.From == null || (end >= AddPeriod(today, c.From) && end <= AddPeriod(today, c.To)))
                .OrderByDescending(c => c.Amount)
                .FirstOrDefault();
        }

        private static DateTime AddPeriod(DateTime date, string period)
        {
            var parts = period.Split('-').Select(int.Parse).ToArray();
            return date.AddYears(parts[0]).AddMonths(parts[1]).AddDays(parts[2]);
        }

        private static string Number(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>What the deposit's amount costs in the source's currency: bought at the bank's selling rate, paid for at its buying rate.</summary>
        private static decimal Cost(Bank bank, DepositClaim claim)
        {
            return claim.Currency == claim.Source.Currency ? claim.Amount : bank.Cost(claim.Amount, claim.Currency, claim.Source.Currency);
        }

        /// <summary>A new account number: the deposit account prefix, the currency's code, then the account's own digits.</summary>
        private static string AccountNumber(string id, string currency)
        {
            var code = currency == "USD" ? "840" : currency == "EUR" ? "978" : "810";
            return $"42305{code}438{id.PadLeft(9, '0')}";
        }

        private static AccountOpeningClaimInitialData InitialData(Bank bank, Document document, DepositClaim claim, string segment, string usePromoRate)
        {
            var offer = claim.Offer;
            var first = offer.Conditions.First();
            var termed = offer.Conditions.Any(c => c.From != null);
            return new AccountOpeningClaimInitialData
            {
                DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                DocumentDate = Claims.Date("documentDate", "Дата документа", DateTime.Today),
                DepositName = Claims.Text("depositName", "Вклад", offer.Title),
                OpenDate = Claims.Date("openDate", "Дата открытия", DateTime.Today),
                // The currencies the deposit is opened in, the one chosen on the deposit screen among them.
                ToResourceCurrency = Claims.List("toResourceCurrency", "Валюта", offer.Conditions.Select(c => (c.Currency, c.Currency)).Distinct(), first.Currency, false),
                NeedInitialFee = Claims.Text("needInitialFee", "Первоначальный взнос", "true", false),
                WithMinimumBalance = Claims.Text("withMinimumBalance", "Неснижаемый остаток", offer.MinimumBalance ? "true" : "false", false),
                IsPension = Claims.Text("isPension", "Пенсионный", "false", false),
                // Left empty: the app fills in the amount chosen on the deposit screen.
                BuyAmount = Claims.Money("buyAmount", "Сумма вклада", null, first.Currency, true),
                ExactAmount = Claims.Text("exactAmount", "Точная сумма", "destination-field-exact", false),
                MinDepositBalance = Claims.Money("minDepositBalance", "Неснижаемый остаток", null, first.Currency),
                FromResource = Claims.Resource("fromResource", "Счет списания", Claims.Sources(bank)),
                Course = termed ? Claims.Number("course", "Курс", 1, false) : null,
                SellAmount = termed ? Claims.Money("sellAmount", "Сумма списания", null, first.Currency) : null,
                OperationCode = termed ? Claims.Text("operationCode", "Код операции", "{VO61150}", false) : null,
                Period = termed
                    ? new PeriodFilds
                    {
                        TermType = Claims.Text("termType", "Срок", "period", false),
                        PeriodDays = Claims.Integer("periodDays", "Дней", 0, false),
                        PeriodMonths = Claims.Integer("periodMonths", "Месяцев", 0, false),
                        PeriodYears = Claims.Integer("periodYears", "Лет", 0, false),
                    }
                    : null,
                ClosingDate = Claims.Date("closingDate", "Дата закрытия", null, false),
                InterestRate = termed ? Claims.Number("interestRate", "Процентная ставка", first.Rate + (claim.Promo?.Bonus ?? 0), false) : null,
                DepositId = Claims.Integer("depositId", "Вклад", offer.DepositId, false),
                DepositGroup = Claims.Integer("depositGroup", "Группа вклада", offer.DepositGroup, false),
                DepositType = Claims.Integer("depositType", "Тип вклада", offer.DepositType, false),
                DepositSubType = Claims.Integer("depositSubType", "Подвид вклада", offer.DepositGroup, false),
                MinAdditionalFee = Claims.Money("minAdditionalFee", "Минимальный взнос", first.Amount, first.Currency),
                PercentTransferSource = InterestSource("account"),
                PercentTransferCardSource = InterestCards(bank),
                Segment = Claims.Integer("segment", "Сегмент", segment ?? "0", false),
                UsePromoRate = Claims.Text("usePromoRate", "Промо-ставка", usePromoRate ?? "false", false),
            };
        }

        /// <summary>The interest destination claim's form: where the deposit's interest goes now.</summary>
        private static InitialData InterestFields(Bank bank, Document document, Product account)
        {
            var (source, card) = Destination(bank, account);
            return new InitialData
            {
                AccountChangeInterestDestinationClaim = new AccountChangeInterestDestinationClaim
                {
                    DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                    DocumentDate = Claims.Date("documentDate", "Дата документа", DateTime.Today),
                    AccountId = Claims.Text("accountId", "Вклад", Claims.ResourceId(account), false),
                    PercentTransferSource = InterestSource(source),
                    PercentTransferCardSource = InterestCards(bank, card),
                },
            };
        }

        private static AccountOpeningClaimDocument ClaimDocument(Bank bank, Document document, DepositClaim claim)
        {
            return new AccountOpeningClaimDocument
            {
                DepositSubType = Claims.Integer("depositSubType", "Подвид вклада", claim.Offer.DepositGroup, false),
                DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                DocumentDate = Claims.Date("documentDate", "Дата документа", document.Date),
                DepositName = Claims.Text("depositName", "Вклад", claim.Offer.Title),
                OpenDate = Claims.Date("openDate", "Дата открытия", DateTime.Today),
                ClosingDate = Claims.Date("closingDate", "Дата закрытия", claim.CloseDate),
                ToResourceCurrency = Claims.Text("toResourceCurrency", "Валюта", claim.Currency),
                NeedInitialFee = Claims.Text("needInitialFee", "Первоначальный взнос", "true", false),
                WithMinimumBalance = Claims.Text("withMinimumBalance", "Неснижаемый остаток", claim.Offer.MinimumBalance ? "true" : "false", false),
                MinDepositBalance = claim.Offer.MinimumBalance ? Claims.Money("minDepositBalance", "Неснижаемый остаток", claim.Amount, claim.Currency) : null,
                FromResource = Claims.Resource("fromResource", "Счет списания", new[] { claim.Source }, editable: false),
                BuyAmount = Claims.Money("buyAmount", "Сумма зачисления", claim.Amount, claim.Currency),
                SellAmount = claim.Source.Currency == claim.Currency ? null
                    : Claims.Money("sellAmount", "Сумма списания", Cost(bank, claim), claim.Source.Currency),
                InterestRate = Claims.Number("interestRate", "Процентная ставка", claim.Rate),
                PercentTransferSource = InterestSource(claim.Interest.Source),
                PercentTransferCardSource = InterestCards(bank, claim.Interest.CardId, false),
            };
        }

        /// <summary>Where a deposit's interest goes: the deposit itself (account) or a card, and which card.</summary>
        private static (string Source, string CardId) Destination(Bank bank, Product account)
        {
            return bank.State<DepositsState>().InterestDestinations.TryGetValue(account.Id, out var destination) ? destination : ("account", null);
        }

        /// <summary>The cards a deposit's interest may go to (a blocked card takes none), the one chosen selected.</summary>
        private static Field InterestCards(Bank bank, string cardId = null, bool editable = true)
        {
            return Claims.Resource("percentTransferCardSource", "Карта", bank.OfKind(ProductKinds.Cards).Where(c => c.State != "blocked"), cardId, editable);
        }

        private static Field InterestSource(string selected)
        {
            return Claims.List("percentTransferSource", "Перечисление процентов", new[] { ("account", "На счет вклада"), ("card", "На карту") }, selected);
        }

        private static AccountChangeInterestDestinationClaimDocument InterestDocument(Bank bank, Document document, string source, string cardId)
        {
            return new AccountChangeInterestDestinationClaimDocument
            {
                DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                DocumentDate = Claims.Date("documentDate", "Дата документа", document.Date),
                PercentTransferSource = InterestSource(source),
                PercentTransferCardSource = InterestCards(bank, cardId, false),
            };
        }
    }
}
