// Stands in for the ERIB node's product pages: the products list, goals, My Finances, each
// product's details, statement (abstract.do), bank details and renaming, the bank's rates and
// the payments history, all built from the bank's state at the time of the request.
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using AppOperation = Jaltario.Common.Models.Operation;
using AppRate = Jaltario.Common.Models.Rate;

namespace BankServer.Erib
{
    public static class Products
    {
        private static readonly CultureInfo Ru = new CultureInfo("ru-RU");

        /// <summary>What the bank says of each delivery stage of a card.</summary>
        private static readonly Dictionary<DeliveryStatusCode, string> DeliveryStages = new Dictionary<DeliveryStatusCode, string>
        {
            [DeliveryStatusCode.ERIB_IR_INPRODUCTION] = "Карта изготавливается",
            [DeliveryStatusCode.ERIB_IR_DELIVERING] = "Карта доставляется в отделение",
            [DeliveryStatusCode.ERIB_IR_CONTACTBANK] = "Обратитесь в банк",
            [DeliveryStatusCode.ERIB_IR_READY] = "Карта выдана",
        };

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/products/list.do", call =>
            {
                var kinds = (call["showProductType"] ?? "cards,accounts,imaccounts").Split(',');
                return new ProductsListResponse
                {
                    Cards = kinds.Contains("cards") ? bank.OfKind(ProductKinds.Cards).Select(Card).ToArray() : null,
                    Accounts = kinds.Contains("accounts") ? bank.OfKind(ProductKinds.Accounts).Select(Account).ToArray() : null,
                    ImAccounts = kinds.Contains("imaccounts") ? bank.OfKind(ProductKinds.Imas).Select(Ima).ToArray() : null,
                    Loans = kinds.Contains("loans") ? bank.OfKind(ProductKinds.Loans).Select(Loan).ToArray() : null,
                };
            });

            Erib.Map(app, bank, "/private/finances/targets/list.do", call =>
                new TargetsListResponse { Targets = bank.OfKind(ProductKinds.Targets).Select(goal => Targets.Reply(bank, goal)).ToArray() });

            // My Finances adds the balances up as roubles, so each is given at the bank's buying rate
            // (value keeps the product's own currency); a goal's account is one of the accounts.
            Erib.Map(app, bank, "/private/graphics/finance.do", call => new MiniProductListResponse
            {
                Cards = bank.OfKind(ProductKinds.Cards).Select(p => Mini(p, bank)).ToArray(),
                Accounts = bank.OfKind(ProductKinds.Accounts).Concat(bank.OfKind(ProductKinds.Targets)).Select(p => Mini(p, bank)).ToArray(),
                ImAccounts = bank.OfKind(ProductKinds.Imas).Select(p => Mini(p, bank)).ToArray(),
            });

            Erib.Map(app, bank, "/private/cards/info.do", call => Find(call, ProductKinds.Cards, card => new DetailInfoResponse<CardDetail>
            {
                Detail = new CardDetail
                {
                    HolderName = $"{Latin(bank.Customer.FirstName)} {Latin(bank.Customer.SurName)}".ToUpperInvariant(),
                    AvailableCashLimit = Erib.Money(card.Balance, card.Currency),
                    PurchaseLimit = Erib.Money(card.Balance, card.Currency),
                    OfficeName = bank.Section<BankDetails>("bankDetails")?.OfficeName,
                    AccountNumber = card.CardAccount,
                    ExpireDate = card.ExpireDate,
                    CreditType = card.Type == "credit" ? Credit(bank, card) : null,
                },
            }));

            Func<Call, object> accountInfo = call => Find(call, null, account => new DetailInfoResponse<AccountDetail>
            {
                Detail = new AccountDetail
                {
                    // A deposit's kind (the app finds its terms by it) is the name it was opened under, kept when renamed.
                    Description = account.Kind == ProductKinds.Accounts ? account.Type ?? account.Name : account.Name,
                    Open = Date(account.OpenDate),
                    Close = Date(account.CloseDate),
                    PeriodOrigin = account.OpenDate != null && account.CloseDate != null
                        ? new Period(account.OpenDate.Value, account.CloseDate.Value).ToString()
                        : null,
                    InterestRate = account.Rate?.ToString("0.00", CultureInfo.InvariantCulture),
                    // A deposit opened with a balance it keeps gives only what is above it.
                    MaxSumWrite = Erib.Money(Math.Max(0, account.Balance - Kept(account)), account.Currency),
                    IrreducibleAmt = Erib.Money(Kept(account), account.Currency),
                    Prolongation = account.CloseDate != null,
                    CanChangePercentDestination = account.Kind == ProductKinds.Accounts,
                    // The card the interest goes to, once a change of destination executed.
                    PercentCard = bank.State<DepositsState>().InterestDestinations.TryGetValue(account.Id, out var destination) && destination.Source == "card"
                        ? bank.Product(destination.CardId)?.Number : null,
                },
            });
            Erib.Map(app, bank, "/private/accounts/info.do", accountInfo);
            Erib.Map(app, bank, "/private/ima/info.do", accountInfo);

            Erib.Map(app, bank, "/private/loans/info.do", call => Find(call, ProductKinds.Loans, loan => new LoanDetailInfoResponse
            {
                Detail = new LoanDetail
                {
                    // The loan's kind, which a new name the customer gives it leaves as it was.
                    Description = loan.Type ?? loan.Name,
                    Rate = loan.Rate?.ToString("0.00", CultureInfo.InvariantCulture),
                    RepaymentMethod = loan.RepaymentMethod,
                    TermStart = Date(loan.OpenDate),
                    TermEnd = Date(loan.CloseDate),
                    TermDuration = loan.OpenDate != null && loan.CloseDate != null
                        ? $"{(loan.CloseDate.Value.Year - loan.OpenDate.Value.Year) * 12 + loan.CloseDate.Value.Month - loan.OpenDate.Value.Month} мес."
                        : null,
                    BorrowerFullName = FullName(bank),
                    AgreementNumber = loan.Number,
                    AccountNumber = loan.CardAccount,
                    PersonRole = "заемщик",
                    DoneAmount = Erib.Money((loan.Amount ?? 0) - loan.Balance, loan.Currency),
                    BalanceAmount = Erib.Money(loan.Balance, loan.Currency),
                    NextPayAmount = loan.NextPayAmount == null ? null : Erib.Money(loan.NextPayAmount.Value, loan.Currency),
                    NextPayDate = Date(loan.NextPayDate),
                },
            }));

            // A card being made is at the delivery stage the data file gives it, else in production, ready five
            // working days (a week) after its claim, in the office the claim chose.
            Erib.Map(app, bank, "/private/cards/deliveryCard.do", call => Find(call, ProductKinds.Cards, card =>
                new DetailInfoDeliveryCardResponse
                {
                    CardStatus = card.State == "delivery"
                        ? DeliveryStage(Enum.Parse<DeliveryStatusCode>(card.Delivery ?? nameof(DeliveryStatusCode.ERIB_IR_INPRODUCTION)))
                        : DeliveryStage(DeliveryStatusCode.ERIB_IR_READY),
                    CardReadyDate = card.State == "delivery" && card.Delivery == null ? Date(card.OpenDate?.AddDays(7)) : null,
                    OfficeAddress = bank.Documents.Values.Select(d => d.Tag).OfType<CardClaim>().FirstOrDefault(c => c.Card == card)?.Place
                        ?? bank.Section<BankDetails>("bankDetails")?.OfficeAddress,
                }));

            foreach (var kind in new[] { "cards", "accounts", "ima" })
            {
                Erib.Map(app, bank, $"/private/{kind}/abstract.do", call => Find(call, null, product => Statement(call, bank, product)));
            }

            foreach (var kind in new[] { "cards", "accounts", "ima", "loans" })
            {
                Erib.Map(app, bank, $"/private/{kind}/bankdetails.do", call => Find(call, null, product =>
                {
                    var details = bank.Section<BankDetails>("bankDetails") ?? new BankDetails();
                    return new BankDetailsResponce
                    {
                        Details = new ProductBankDetails
                        {
                            Owner = FullName(bank),
                            Account = product.CardAccount ?? product.Number,
                            BankName = details.BankName,
                            Bic = details.Bic,
                            CorrAccount = details.CorrAccount,
                            Inn = details.Inn,
                            Kpp = details.Kpp,
                            Okpo = details.Okpo,
                            Ogrn = details.Ogrn,
                            VspAddress = details.OfficeAddress,
                        },
                    };
                }));
                Erib.Map(app, bank, $"/private/{kind}/edit.do", call => Find(call, null, product =>
                {
                    if (string.IsNullOrWhiteSpace(call["name"]))
                    {
                        return Erib.Failed<EmptyResponse>("Введите название продукта.", elementId: "name");
                    }
                    if (product.Kind == ProductKinds.Accounts)
                    {
                        product.Type ??= product.Name;
                    }
                    if (product.Kind == ProductKinds.Cards)
                    {
                        product.Description ??= product.Name;
                    }
                    product.Name = call["name"].Trim();
                    return Erib.Ok();
                }));
            }

            Erib.Map(app, bank, "/private/rates/list.do", call => new RatesListResponse
            {
                Rates = bank.Rates.SelectMany(rate => new[]
                {
                    new AppRate
                    {
                        From = new RateItem { Scale = "1", Amount = Amount(rate.Buy), Code = "RUB" },
                        To = new RateItem { Scale = "1", Amount = "1", Code = rate.Currency },
                        CurrencyRateType = new EnumHolder<CurrencyRateType>(CurrencyRateType.BUY_REMOTE),
                    },
                    new AppRate
                    {
                        From = new RateItem { Scale = "1", Amount = "1", Code = rate.Currency },
                        To = new RateItem { Scale = "1", Amount = Amount(rate.Sell), Code = "RUB" },
                        CurrencyRateType = new EnumHolder<CurrencyRateType>(CurrencyRateType.SALE_REMOTE),
                    },
                }).ToArray(),
            });

            Erib.Map(app, bank, "/private/payments/list.do", call =>
            {
                var from = ParseDate(call["from"]) ?? DateTime.MinValue;
                var to = ParseDate(call["to"])?.AddDays(1) ?? DateTime.MaxValue;
                int.TryParse(call["paginationOffset"], out var offset);
                var size = int.TryParse(call["paginationSize"], out var value) ? value : int.MaxValue;
                return new PaymentsListResponse
                {
                    // The history is the customer's own payments: money that came in from outside is only in the statements.
                    Operations = bank.Operations.Where(o => o.From != null && o.Date >= from && o.Date < to)
                        // Recommended operations are picked among those the customer can repeat: a card purchase, cash or a payment to no provider is none.
                        .Where(o => call["isNextBestAction"] != "true" || (History(o).Copyable.Value && (o.Form != "RurPayJurSB" || Providers.All(bank).Any(p => p.Name == o.Counterpart))))
                        .Skip(offset).Take(size).Select(o => History(o)).ToArray(),
                };
            });
        }

        /// <summary>
        /// Answers with the product the field "id" names (of the kind, or of any kind when kind is
        /// null), or refuses when there is none.
        /// </summary>
        public static object Find(Call call, string kind, Func<Product, object> reply)
        {
            var product = kind == null ? call.Bank.Product(call["id"]) : call.Bank.Product(kind, call["id"]);
            return product == null ? Erib.Failed<EmptyResponse>("Продукт не найден.") : reply(product);
        }

        /// <summary>The operations of one product between from and to (dd.MM.yyyy), at most count of them.</summary>
        private static CardsAccsAbstractResponse Statement(Call call, Bank bank, Product product)
        {
            var from = ParseDate(call["from"]) ?? DateTime.MinValue;
            var to = ParseDate(call["to"])?.AddDays(1) ?? DateTime.MaxValue;
            var count = int.TryParse(call["count"], out var value) ? value : int.MaxValue;
            var operations = bank.OperationsOf(product).Where(o => o.Date >= from && o.Date < to).Take(count).ToList();
            // The balance at the end is today's less what came after the period.
            var closing = product.Balance - bank.OperationsOf(product).Where(o => o.Date >= to).Sum(o => o.AmountFor(product));
            return new CardsAccsAbstractResponse
            {
                Operations = operations.Select(o => new AppOperation
                {
                    Date = new DateTimeHolder(o.Date),
                    Sum = Erib.Money(o.AmountFor(product), product.Currency),
                    Description = o.Counterpart ?? o.Description,
                }).ToArray(),
                Balances = new Balances
                {
                    OpeningBalance = Erib.Money(closing - operations.Sum(o => o.AmountFor(product)), product.Currency),
                    ClosingBalance = Erib.Money(closing, product.Currency),
                },
            };
        }

        /// <summary>An operation of the ledger as a line of the payments history.</summary>
        public static HistoryOperation History(Operation operation)
        {
            Enum.TryParse<PaymentFormType>(operation.Form, out var form);
            Enum.TryParse<PaymentState>(operation.State, out var state);
            return new HistoryOperation
            {
                Id = operation.Id,
                State = new EnumHolder<PaymentState>(state),
                Form = new PaymentFormHolder(form),
                Date = new DateTimeHolder(operation.Date),
                From = operation.From == null ? operation.Counterpart : Title(operation.From),
                To = operation.To == null ? operation.Counterpart : Title(operation.To),
                Description = operation.Description,
                OperationAmount = Erib.Money(operation.Amount, operation.Currency),
                IsMobilePayment = operation.Document != null,
                // Only a payment to a receiver is made again: not a card's purchase or cash taken at a terminal.
                Copyable = new BoolHolder(operation.From != null && form.CanRepeatHistoryOperation()),
                Templatable = operation.From != null,
                Type = new EnumHolder<RepeatPaymentType>(form == PaymentFormType.RurPayJurSB ? RepeatPaymentType.servicePayment
                    : form == PaymentFormType.JurPayment ? RepeatPaymentType.jurPayment : RepeatPaymentType.payment),
            };
        }

        /// <summary>How the history names a product: its name and the last four digits.</summary>
        public static string Title(Product product)
        {
            return $"{product.Name} {product.Number?.Substring(Math.Max(0, product.Number.Length - 4))}";
        }

        /// <summary>The balance a deposit keeps (its Amount, when opened with one that does not go down); none for another product.</summary>
        private static decimal Kept(Product account)
        {
            return account.Kind == ProductKinds.Accounts ? account.Amount ?? 0 : 0;
        }

        private static DeliveryCardStatus DeliveryStage(DeliveryStatusCode code)
        {
            return new DeliveryCardStatus { Code = new EnumHolder<DeliveryStatusCode>(code), StatusDescription = DeliveryStages.GetValueOrDefault(code) };
        }

        public static Card Card(Product card)
        {
            return new Card
            {
                Id = card.Id,
                Name = card.Name,
                SmsName = card.Number.Substring(card.Number.Length - 4),
                Description = card.Description ?? card.Name,
                NumberNative = $"{card.Number.Substring(0, 4)} **** **** {card.Number.Substring(card.Number.Length - 4)}",
                IsMain = card.IsMain,
                Type = new EnumHolder<CardType>(State(card.Type, CardType.debit)),
                Balance = Erib.Money(card.Balance, card.Currency),
                State = new EnumHolder<CardState>(State(card.State, CardState.active)),
                // The processing centre's status of a card being made starts with "H", which the app shows as in delivery.
                StatusWay4 = card.State == "delivery" ? "H" : null,
                CardAccount = card.CardAccount,
                AdditionalCardType = new EnumHolder<AdditionalCardType>(AdditionalCardType.none),
            };
        }

        public static Account Account(Product account)
        {
            return new Account
            {
                Id = account.Id,
                Name = account.Name,
                Rate = account.Rate?.ToString("0.00", CultureInfo.InvariantCulture),
                CloseDate = account.CloseDate?.ToString(DateTimeHolder.ServerFormat),
                SmsName = account.Number.Substring(account.Number.Length - 4),
                NumberNative = account.Number,
                Balance = Erib.Money(account.Balance, account.Currency),
                State = new EnumHolder<AccountState>(State(account.State, AccountState.OPENED)),
                AvailCash = Erib.Money(account.Balance, account.Currency),
            };
        }

        public static ImAccount Ima(Product ima)
        {
            return new ImAccount
            {
                Id = ima.Id,
                Name = ima.Name,
                SmsName = ima.Number.Substring(ima.Number.Length - 4),
                Number = ima.Number,
                OpenDate = Date(ima.OpenDate),
                CloseDate = Date(ima.CloseDate),
                Balance = Erib.Money(ima.Balance, ima.Currency),
                Currency = ima.Currency,
                AgreementNumber = ima.Number,
                State = new EnumHolder<IMAState>(State(ima.State, IMAState.opened)),
                AvailCash = Erib.Money(ima.Balance, ima.Currency),
            };
        }

        public static Loan Loan(Product loan)
        {
            return new Loan
            {
                Id = loan.Id,
                Name = loan.Name,
                SmsName = loan.Number.Substring(loan.Number.Length - 4),
                Amount = Erib.Money(loan.Amount ?? loan.Balance, loan.Currency),
                Rate = loan.Rate?.ToString("0.00", CultureInfo.InvariantCulture),
                NextPayAmount = loan.NextPayAmount == null ? null : Erib.Money(loan.NextPayAmount.Value, loan.Currency),
                NextPayDate = Date(loan.NextPayDate),
                State = new EnumHolder<LoanState>(State(loan.State, LoanState.open)),
            };
        }

        /// <summary>
        /// A credit card's debt: its limit (Amount, or the balance it was issued with) less its balance. The bank
        /// reports it monthly on the day the card was opened; the minimum payment, 5% of the report's debt, is due
        /// 20 days after the report.
        /// </summary>
        private static CreditType Credit(Bank bank, Product card)
        {
            var limit = card.Amount ?? card.Balance;
            var open = card.OpenDate ?? DateTime.Today;
            var months = 0;
            while (open.AddMonths(months + 1) <= DateTime.Today)
            {
                months++;
            }
            var report = open.AddMonths(months);
            var onReport = Math.Max(0, limit - card.Balance + bank.OperationsOf(card).Where(o => o.Date >= report).Sum(o => o.AmountFor(card)));
            var minimum = Math.Round(onReport * 0.05m, 2);
            return new CreditType
            {
                Limit = Erib.Money(limit, card.Currency),
                OwnSum = Erib.Money(Math.Max(0, card.Balance - limit), card.Currency),
                MinPayment = Erib.Money(minimum, card.Currency),
                MinPaymentDate = Date(report.AddDays(20)),
                DebtInfoResult = new CreditCardDebtInfoBase
                {
                    DebtInfo = new CreditCardDebtInfo
                    {
                        OpenDate = Date(card.OpenDate),
                        LastBillingDate = Date(report),
                        TotalOnReport = Erib.Money(onReport, card.Currency),
                        MandPaymOnReport = Erib.Money(minimum, card.Currency),
                        DebtOnToday = Erib.Money(Math.Max(0, limit - card.Balance), card.Currency),
                    },
                },
            };
        }

        public static Target Target(Product target)
        {
            return new Target
            {
                Type = new EnumHolder<TargetType>(State(target.Type, TargetType.OTHER)),
                Id = target.Id,
                CategoryName = target.Name,
                Comment = target.Comment,
                Date = Date(target.CloseDate),
                Amount = Erib.Money(target.Amount ?? 0, target.Currency),
                Status = new EnumHolder<TargetStatus>(State(target.State, TargetStatus.accountEnabled)),
                Account = Mini(target),
                Image = new TargetImage { StaticUrl = $"{Images.BaseUrl}targets/{target.Type ?? "OTHER"}.png" },
            };
        }

        public static ProductMini Mini(Product product)
        {
            return new ProductMini { Id = product.Id, Balance = product.Balance.ToString("0.00", Ru), Value = Erib.Money(product.Balance, product.Currency) };
        }

        /// <summary>The product's summary with its balance in roubles.</summary>
        public static ProductMini Mini(Product product, Bank bank)
        {
            var mini = Mini(product);
            mini.Balance = bank.Convert(product.Balance, product.Currency, "RUB").ToString("0.00", Ru);
            return mini;
        }

        /// <summary>The product's state from the data file, or the kind's usual one.</summary>
        private static T State<T>(string value, T usual) where T : struct
        {
            return value != null && Enum.TryParse<T>(value, out var state) ? state : usual;
        }

        public static DateTimeHolder Date(DateTime? date)
        {
            return date == null ? null : new DateTimeHolder(date.Value);
        }

        /// <summary>A date field of the app's forms (dd.MM.yyyy), or null.</summary>
        public static DateTime? ParseDate(string text)
        {
            return DateTime.TryParseExact(text, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;
        }

        private static string Amount(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string FullName(Bank bank)
        {
            return $"{bank.Customer.SurName} {bank.Customer.FirstName} {bank.Customer.PatrName}";
        }

        /// <summary>The name as it is embossed on a card.</summary>
        private static string Latin(string name)
        {
            const string cyrillic = "абвгдеёжзийклмнопрстуфхцчшщъыьэюя";
            string[] latin = { "a", "b", "v", "g", "d", "e", "e", "zh", "z", "i", "y", "k", "l", "m", "n", "o", "p", "r", "s", "t", "u", "f", "kh", "ts", "ch", "sh", "shch", "", "y", "", "e", "yu", "ya" };
            return string.Concat((name ?? string.Empty).ToLowerInvariant().Select(c => cyrillic.IndexOf(c) is var i && i >= 0 ? latin[i] : c.ToString()));
        }
    }

    /// <summary>The data file's "bankDetails": the bank's requisites and the customer's office.</summary>
    public sealed class BankDetails
    {
        public string BankName;
        public string Bic;
        public string CorrAccount;
        public string Inn;
        public string Kpp;
        public string Okpo;
        public string Ogrn;
        public string OfficeName;
        public string OfficeAddress;
    }
}
