// Stands in for the node's payment documents: the forms a customer fills on payment.do (transfers
// between own products, to another client by phone or card, by requisites, loan payments, card
// blocking), their execution on confirm.do, and check.do, view.do, terms.do answered from the document.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using AppBank = Jaltario.Payments.Bank;
using PaymentDocument = Jaltario.Payments.Document;

namespace BankServer.Erib
{
    /// <summary>A field the customer filled wrongly: the text the app shows and the field's name.</summary>
    public sealed class Refusal : Exception
    {
        public Refusal(string text, string field = null) : base(text)
        {
            Field = field;
        }

        public string Field { get; }
    }

    /// <summary>What a saved document does when confirmed, and how it is shown (Document.Tag).</summary>
    public sealed class Transfer
    {
        public Product From;
        public Product To;
        /// <summary>In the source's currency (or the receiver's when there is no source).</summary>
        public decimal Amount;
        /// <summary>What the receiver gets when the customer fixed it (else the amount at the bank's rates).</summary>
        public decimal? ToAmount;
        public string Counterpart;
        public string Description;
        public string Category;
        /// <summary>Fills the app's document with the form's own part.</summary>
        public Action<PaymentDocument> View;
        /// <summary>Work other than moving money (a card blocked, an autopayment kept...).</summary>
        public Action Execute;
        public Operation Operation;
        /// <summary>Whether an autopayment may be made of it once executed (a provider may take none).</summary>
        public bool Autopayable = true;
    }

    public static class PaymentForms
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static void Map(WebApplication app, Bank bank)
        {
            Form(bank, "InternalPayment", InternalInit, InternalSave);
            Form(bank, "RurPayment", RurInit, RurSave);
            Form(bank, "LoanPayment", LoanInit, LoanSave);
            Form(bank, "BlockingCardClaim", BlockingInit, BlockingSave);
            Form(bank, "JurPayment", JurInit, JurSave);
            // The requisites of a provider the bank knows lead to its service payment instead.
            Payments.OnStep(bank, "JurPayment", "save", call => call["buyAmount"] != null ? Save(call, "JurPayment", JurSave) : JurRequisites(call));

            // Copying a document of the history: the form of the operation's document.
            Payments.ResolveForm(bank, call => call["copying"] == "true" ? OperationOf(call)?.Form : null);

            Erib.Map(app, bank, "/private/payments/check.do", call =>
            {
                var document = Viewed(call);
                return document == null ? Erib.Failed<PaymentCheckResponse>("Документ не найден.") : new PaymentCheckResponse { Check = Check(call.Bank, document) };
            });
            Erib.Map(app, bank, "/private/payments/view.do", call =>
            {
                var document = Viewed(call);
                return document == null ? Erib.Failed<PaymentResponse>("Документ не найден.") : Ima.View(call.Bank, document) ?? Reply(document);
            });
            // The terms the document's form is made under (a deposit's, a metal account's...), named by termType.
            Erib.Map(app, bank, "/private/payments/terms.do", call =>
            {
                var document = Payments.DocumentOf(call);
                var title = call["termType"] switch
                {
                    "tariff" => "Тарифы банка",
                    "deposit" => "Условия размещения вклада",
                    "percentChange" => "Порядок изменения процентной ставки",
                    "imaLicense" => "Условия обслуживания обезличенного металлического счета",
                    "itunes" => $"Условия оплаты кодов пополнения {Providers.All(call.Bank).FirstOrDefault(p => p.Name.Contains("iTunes"))?.Name ?? "магазина приложений"}",
                    _ => "Условия операции",
                };
                if (call["id"] != null && document == null)
                {
                    return Erib.Failed<TermsResponse>("Документ не найден.");
                }
                return new TermsResponse
                {
                    Text = $"{title}{(document == null ? "" : $" (документ № {document.Id} от {document.Date:dd.MM.yyyy})")}. "
                           + $"Клиент: {Products.FullName(call.Bank)}. Операции проводятся по тарифам банка; комиссия за операции в приложении не взимается.",
                };
            });
        }

        /// <summary>
        /// Registers a form: init answers its fields (prefilled when copying or paying by a
        /// template), save and next check what was filled and keep the document, confirm.do
        /// executes it (op=edit answers the fields again).
        /// </summary>
        public static void Form(Bank bank, string form, Func<Call, InitialData> init, Func<Call, Transfer> save)
        {
            Payments.OnStep(bank, form, "init", call => Init(call, form, init));
            Func<Call, object> step = call => Save(call, form, save);
            Payments.OnStep(bank, form, "save", step);
            Payments.OnStep(bank, form, "next", step);
            // Editing a saved document answers its form again, filled as it was.
            Payments.OnConfirm(bank, form, (call, document) => call.Operation == "edit"
                ? Init(call, form, init, document.State == "saved" ? document.Fields : null)
                : Execute(call.Bank, document));
        }

        private static object Init(Call call, string form, Func<Call, InitialData> init, Dictionary<string, string> edited = null)
        {
            try
            {
                var data = init(call);
                data.Form = new PaymentFormHolder(Enum.Parse<PaymentFormType>(form));
                var values = edited ?? Templates.Find(call.Bank, call["template"])?.Fields ?? (call["copying"] == "true" ? CopiedFields(call) : null);
                // An edit's token names the document edited, whose provider the next step of its form reads.
                return new PaymentResponse { InitialData = values == null ? data : Prefill(data, values), TransactionToken = edited != null ? call["id"] : call.Bank.NextId() };
            }
            catch (Refusal refusal)
            {
                return Erib.Failed<PaymentResponse>(refusal.Message, 1, refusal.Field);
            }
        }

        public static object Save(Call call, string form, Func<Call, Transfer> save)
        {
            try
            {
                var transfer = save(call);
                // A save naming a draft the server gave (the organisation transfer's requisites step) fills that document.
                var document = Payments.Saved(call.Bank, call["documentNumber"] is string number ? call.Bank.Documents.GetValueOrDefault(number) : null, form);
                foreach (var field in call.Fields.Where(f => f.Key != "operation" && f.Key != "form" && f.Key != "transactionToken"))
                {
                    document.Fields[field.Key] = field.Value;
                }
                document.Tag = transfer;
                document.State = "saved";
                return Reply(document);
            }
            catch (Refusal refusal)
            {
                return Erib.Failed<PaymentResponse>(refusal.Message, 1, refusal.Field);
            }
        }

        /// <summary>Executes a saved document: the money leaves the source and reaches the receiver.</summary>
        public static PaymentResponse Execute(Bank bank, Document document)
        {
            var transfer = (Transfer)document.Tag;
            if (document.State == "saved")
            {
                if (transfer.From != null || transfer.To != null)
                {
                    var operation = bank.Move(transfer.From, transfer.To, transfer.Amount, transfer.Description, document.Form,
                        transfer.Counterpart, transfer.Category, transfer.ToAmount);
                    if (operation == null)
                    {
                        return Erib.Failed<PaymentResponse>("Недостаточно средств на счете списания.", 1, "fromResource");
                    }
                    operation.Document = document;
                    transfer.Operation = operation;
                }
                transfer.Execute?.Invoke();
                document.State = "executed";
                Console.WriteLine($"document {document.Id} ({document.Form}) executed: {transfer.Description}");
            }
            return Reply(document);
        }

        /// <summary>The document as the app reads it, with the confirm stage while it waits for confirm.do.</summary>
        public static PaymentResponse Reply(Document document)
        {
            var form = Enum.Parse<PaymentFormType>(document.Form);
            var state = document.State == "executed" ? PaymentState.EXECUTED : document.State == "saved" ? PaymentState.SAVED : PaymentState.DRAFT;
            var reply = new PaymentDocument
            {
                Form = new PaymentFormHolder(form),
                Status = new EnumHolder<PaymentState>(state),
                Id = document.Id,
                CheckAvailable = document.State == "executed" && Receipted.Contains(form),
            };
            (document.Tag as Transfer)?.View?.Invoke(reply);
            return new PaymentResponse
            {
                Document = reply,
                TransactionToken = document.Id,
                Autopayable = document.State == "executed" && (document.Tag as Transfer)?.Autopayable != false && (form == PaymentFormType.RurPayJurSB || form == PaymentFormType.RurPayment || form == PaymentFormType.InternalPayment),
                ConfirmStage = document.State == "saved"
                    ? new ConfirmStage { ConfirmType = new[] { new Strategy { Type = new EnumHolder<ConfType>(ConfType.none), Order = "1" } } }
                    : null,
            };
        }

        // ---- Own products ----

        private static InitialData InternalInit(Call call)
        {
            var bank = call.Bank;
            return new InitialData
            {
                InternalPayment = new InternalPaymentInitialData
                {
                    FromResource = Resource("fromResource", "Списать с", Sources(bank).Concat(bank.OfKind(ProductKinds.Targets))),
                    ToResource = Resource("toResource", "Зачислить на", Sources(bank).Concat(bank.OfKind(ProductKinds.Targets))),
                    BuyAmount = MoneyField("buyAmount", "Сумма зачисления", null, "RUB", false),
                    SellAmount = MoneyField("sellAmount", "Сумма списания", null, "RUB", true),
                    ExactAmount = Text("exactAmount", "Точная сумма", "ChargeOffFieldExact", false, false, false),
                },
            };
        }

        private static Transfer InternalSave(Call call)
        {
            var bank = call.Bank;
            var from = Source(call, "fromResource");
            var to = Source(call, "toResource", "Выберите карту или счет зачисления.");
            if (from == to)
            {
                throw new Refusal("Карта или счет списания и зачисления должны различаться.", "toResource");
            }
            // The amount is given on the side the customer fixed (exactAmount).
            var byBuy = call["exactAmount"] == "DestinationFieldExact" || (call["sellAmount"] == null && call["buyAmount"] != null);
            // Bought at the bank's selling rate: the source pays what the amount fixed on the target costs.
            decimal? credited = byBuy ? Amount(call, "buyAmount") : null;
            var amount = byBuy ? bank.Cost(credited.Value, to.Currency, from.Currency) : Amount(call, "sellAmount");
            CheckBalance(from, amount);
            return new Transfer
            {
                From = from,
                To = to,
                Amount = amount,
                ToAmount = credited,
                Description = from.Currency == to.Currency ? "Перевод между своими счетами" : from.Currency == "RUB" ? "Покупка валюты" : "Продажа валюты",
                View = d => d.InternalPaymentDocument = InternalView(bank, from, to, amount, credited),
            };
        }

        // ---- Another client: by phone, by card, by requisites ----

        public static InitialData RurInit(Call call)
        {
            var bank = call.Bank;
            var from = Resource("fromResource", "Списать с", Sources(bank));
            var account = Text("receiverAccountExternal", "Счет получателя", null, true);
            account.Type = new FieldTypeHolder(FieldType.integer);
            var subType = List("receiverSubType", "Получатель", ("ourCard", "Клиенту банка по номеру карты"), ("ourPhone", "Клиенту банка по номеру телефона"),
                ("ourAccount", "Клиенту банка по номеру счета"), ("externalAccount", "В другой банк по реквизитам"));
            // The step the customer chose presets the receiver's kind, which fills only an empty choice: none is selected.
            Array.ForEach(subType.MultiTypeValue.AvailableValues, v => v.Selected = false);
            return new InitialData
            {
                RurPaymentChoiceType = RurPaymentChoiceType.RurPayment,
                RurPayment = new RurPaymentInitialData
                {
                    DocumentNumber = Text("documentNumber", "Номер документа", bank.NextId(), true, false, false),
                    DocumentDate = Text("documentDate", "Дата документа", DateTime.Today.ToString("dd.MM.yyyy"), true, false, false),
                    ReceiverSubType = subType,
                    CardFields = new CardFields
                    {
                        FromResource = from,
                        OurCard = new OurCard { ExternalCardNumber = Text("externalCardNumber", "Номер карты", null, true), MessageToReceiver = Text("messageToReceiver", "Сообщение получателю", null) },
                        OurPhone = new OurPhone { ExternalPhoneNumber = Text("externalPhoneNumber", "Номер телефона", null, true), MessageToReceiver = Text("messageToReceiver", "Сообщение получателю", null) },
                        MasterCardExternalCard = new OurCard { ExternalCardNumber = Text("externalCardNumber", "Номер карты", null, true), MessageToReceiver = Text("messageToReceiver", "Сообщение получателю", null) },
                        VisaCardExternalCard = new OurCard { ExternalCardNumber = Text("externalCardNumber", "Номер карты", null, true), MessageToReceiver = Text("messageToReceiver", "Сообщение получателю", null) },
                    },
                    AccountFields = new AccountFields
                    {
                        FromResource = from,
                        AccountChoiceType = AccountChoiceType.externalAccount,
                        Receiver = new ReceiverAccountType
                        {
                            ReceiverAccountChoiceType = ReceiverAccountChoiceType.receiverAccountExternal,
                            ReceiverAccount = account,
                            ReceiverSurname = Text("receiverSurname", "Фамилия", null, true),
                            ReceiverFirstName = Text("receiverFirstName", "Имя", null, true),
                            ReceiverPatrName = Text("receiverPatrName", "Отчество", null),
                            BankInfo = new BankInfo { Bank = Text("bank", "Банк получателя", null, false), ReceiverBic = Text("receiverBIC", "БИК банка получателя", null, true),
                                ReceiverCorAccount = Text("receiverCorAccount", "Корр. счет", null, false) },
                        },
                        ReceiverInn = Text("receiverINN", "ИНН получателя", null),
                        ReceiverAddress = Text("receiverAddress", "Адрес получателя", null),
                        Ground = Text("ground", "Назначение платежа", null, true),
                    },
                    SellAmount = MoneyField("sellAmount", "Сумма", null, "RUB", true),
                    BuyAmount = MoneyField("buyAmount", "Сумма зачисления", null, "RUB", false),
                    ExactAmount = Text("exactAmount", "Точная сумма", "ChargeOffFieldExact", false, false, false),
                    IsCardTransfer = Text("isCardTransfer", null, "true", false, false, false),
                    IsErrorCurrency = Text("isErrorCurrency", null, "false", false, false, false),
                    BuyAmountCurrency = Text("buyAmountCurrency", null, "RUB", false, false, false),
                    OperationCode = Text("operationCode", null, null, false, false, false),
                },
            };
        }

        private static Transfer RurSave(Call call)
        {
            var bank = call.Bank;
            // A repeat names the document it repeats: what its view shows masked (a card) is read from that document.
            if (bank.Documents.GetValueOrDefault(call["documentNumber"] ?? "") is { State: "executed" } repeated)
            {
                foreach (var field in repeated.Fields) call.Fields.TryAdd(field.Key, field.Value);
            }
            var from = Source(call, "fromResource");
            // A repeat sends the receiver's phone as the document's view shows it.
            var phone = string.IsNullOrWhiteSpace(call["externalPhoneNumber"]) ? call["receiverPhone"] : call["externalPhoneNumber"];
            var card = call["externalCardNumber"];
            var account = call["receiverAccountExternal"] ?? call["receiverAccountInternal"];
            Client client;
            string receiverName, counterpart, description;
            Field number;
            if (!string.IsNullOrWhiteSpace(phone))
            {
                client = Clients.ByPhone(bank, phone) ?? throw new Refusal("Получатель с таким номером телефона не найден среди клиентов банка.", "externalPhoneNumber");
                (receiverName, description) = (client.Name, "Перевод клиенту банка по номеру телефона");
                number = Text("receiverPhone", "Телефон получателя", client.Phone, false, false);
            }
            else if (!string.IsNullOrWhiteSpace(card))
            {
                var digits = new string(card.Where(char.IsDigit).ToArray());
                // Only the count of digits is tested here. Payment card numbers end in a Luhn
                // check digit (ISO/IEC 7812), which this stub never verifies, so any 16 or more
                // digits pass. A real card network declines a number whose check digit fails.
                if (digits.Length < 16)
                {
                    throw new Refusal("Номер карты указан неверно.", "externalCardNumber");
                }
                client = Clients.ByCard(bank, digits);
                (receiverName, description) = client != null
                    ? (client.Name, "Перевод клиенту банка по номеру карты")
                    : ($"Держатель карты {Issuer(digits)}", "Перевод на карту другого банка");
                number = Text("receiverAccount", "Карта получателя", "•• " + digits.Substring(digits.Length - 4), false, false);
            }
            else if (!string.IsNullOrWhiteSpace(account))
            {
                if (account.Count(char.IsDigit) != 20)
                {
                    throw new Refusal("Номер счета получателя должен состоять из 20 цифр.", "receiverAccountExternal");
                }
                var surname = Required(call, "receiverSurname", "Укажите фамилию получателя.");
                var first = Required(call, "receiverFirstName", "Укажите имя получателя.");
                Required(call, "ground", "Укажите назначение платежа.");
                client = null;
                // The document keeps the receiver's kind its account names, which its template and repeat open the form of.
                call.Fields["receiverSubType"] = "externalAccount";
                (receiverName, description) = ($"{surname} {first} {call["receiverPatrName"]}".Trim(), "Перевод частному лицу по реквизитам");
                number = Text("receiverAccount", "Счет получателя", account, false, false);
            }
            else
            {
                throw new Refusal("Укажите номер телефона, карты или счета получателя.", "externalPhoneNumber");
            }
            // The amount is given on the side the customer fixed (exactAmount); both sides are roubles.
            var amount = Amount(call, call["exactAmount"] == "DestinationFieldExact" ? "buyAmount" : "sellAmount");
            CheckBalance(from, amount);
            counterpart = receiverName;
            var message = call["messageToReceiver"] ?? call["ground"];
            return new Transfer
            {
                From = from,
                Amount = amount,
                Counterpart = counterpart,
                Description = description,
                Category = "Переводы",
                Execute = () =>
                {
                    if (client != null) client.Balance += amount;
                    Crowdgifting.Satisfied(bank, call["fundResponseId"], call["transactionToken"]);
                },
                View = d =>
                {
                    d.RurPaymentDocumentChoiceType = RurPaymentDocumentChoiceType.RurPaymentDocument;
                    d.RurPaymentDocument = new RurPaymentDocument
                    {
                        DocumentNumber = Text("documentNumber", "Номер документа", d.Id, true, false),
                        DocumentDate = Text("documentDate", "Дата документа", DateTime.Today.ToString("dd.MM.yyyy"), true, false),
                        ReceiverName = Text("receiverName", "Получатель", receiverName, false, false),
                        ReceiverPhone = number.Name == "receiverPhone" ? number : null,
                        ReceiverAccount = number.Name == "receiverAccount" ? number : null,
                        FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                        SellAmount = MoneyField("sellAmount", "Сумма", amount, from.Currency, true, false),
                        BuyAmount = MoneyField("buyAmount", "Сумма зачисления", amount, from.Currency, false, false),
                        Commission = Erib.Money(0, from.Currency),
                        MessageChoiceType = MessageChoiceType.messageToReceiver,
                        Message = string.IsNullOrEmpty(message) ? null : Text("messageToReceiver", "Сообщение получателю", message, false, false),
                    };
                },
            };
        }

        /// <summary>The payment system of a card number, by its first digit.</summary>
        public static string Issuer(string cardNumber)
        {
            return cardNumber.StartsWith("4") ? "Visa" : cardNumber.StartsWith("5") ? "MasterCard" : cardNumber.StartsWith("2") ? "Мир" : "Maestro";
        }

        private static InternalPaymentDocument InternalView(Bank bank, Product from, Product to, decimal amount, decimal? credited = null)
        {
            return new InternalPaymentDocument
            {
                FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                ToResource = Resource("toResource", "Зачислить на", new[] { to }, to),
                SellAmount = MoneyField("sellAmount", "Сумма списания", amount, from.Currency, true, false),
                BuyAmount = MoneyField("buyAmount", "Сумма зачисления", credited ?? bank.Convert(amount, from.Currency, to.Currency), to.Currency, false, false),
                Course = from.Currency == to.Currency ? null
                    : MoneyField("course", "Курс", bank.Course(from.Currency, to.Currency), "RUB", false, false),
                Commission = Erib.Money(0, from.Currency),
            };
        }

        private static LoanPaymentDocument LoanView(Product from, Product loan, decimal amount)
        {
            return new LoanPaymentDocument
            {
                FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                Loan = Resource("loan", "Кредит", new[] { loan }, loan),
                Amount = MoneyField("amount", "Сумма платежа", amount, "RUB", true, false),
            };
        }

        /// <summary>
        /// The document shown for a history operation: its own, or (an operation of the data file
        /// has none) one made from the operation, executed, with the form's view of it.
        /// </summary>
        public static Document Viewed(Call call)
        {
            var document = DocumentOrOperation(call);
            var operation = OperationOf(call);
            if (document != null || operation?.From == null || !Enum.TryParse<PaymentFormType>(operation.Form, out _))
            {
                return document;
            }
            var (bank, from, to, amount) = (call.Bank, operation.From, operation.To, operation.Amount);
            var provider = Providers.All(bank).FirstOrDefault(p => p.Name == operation.Counterpart);
            Action<PaymentDocument> view = operation.Form switch
            {
                "InternalPayment" when to != null => d => d.InternalPaymentDocument = InternalView(bank, from, to, amount),
                "LoanPayment" when to != null => d => d.LoanPaymentDocument = LoanView(from, to, amount),
                "IMAPayment" when to != null => d => d.IMAPaymentDocument = Ima.PaymentView(bank, operation),
                "RurPayment" => d =>
                {
                    // The bank's client paid is shown by phone, as a transfer by phone shows it: a repeat sends it back.
                    var client = Clients.All(bank).FirstOrDefault(c => c.Name == operation.Counterpart);
                    d.RurPaymentDocumentChoiceType = RurPaymentDocumentChoiceType.RurPaymentDocument;
                    d.RurPaymentDocument = new RurPaymentDocument
                    {
                        DocumentNumber = Text("documentNumber", "Номер документа", d.Id, true, false),
                        DocumentDate = Text("documentDate", "Дата документа", operation.Date.ToString("dd.MM.yyyy"), true, false),
                        ReceiverName = Text("receiverName", "Получатель", operation.Counterpart, false, false),
                        ReceiverPhone = client == null ? null : Text("receiverPhone", "Телефон получателя", client.Phone, false, false),
                        FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                        SellAmount = MoneyField("sellAmount", "Сумма", amount, from.Currency, true, false),
                        BuyAmount = MoneyField("buyAmount", "Сумма зачисления", amount, from.Currency, false, false),
                        Commission = Erib.Money(0, from.Currency),
                    };
                },
                "RurPayJurSB" => d => d.RurPayJurSbDocument = new RurPayJurSbDocument
                {
                    FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                    // A provider's payment shows its requisites and what it paid, as its own document would: a repeat sends them back.
                    Receiver = provider != null ? Providers.ReceiverOf(provider, provider.Services.First()) : new Receiver
                    {
                        Name = Text("receiverName", "Получатель", operation.Counterpart, false, false),
                        ServiceName = Text("serviceName", "Услуга", operation.Category, false, false),
                    },
                    PaymentDetails = new PaymentDetails
                    {
                        ExternalFields = (operation.Paid ?? new Dictionary<string, string>())
                            .Select(p => Text($"field({p.Key})", provider?.Services.First().Fields.FirstOrDefault(f => f.Name == p.Key)?.Title ?? p.Key, p.Value, false, false))
                            .Append(Text("description", "Назначение", operation.Description, false, false))
                            .Append(MoneyField("amount", "Сумма", amount, from.Currency, true, false)).ToArray(),
                        Commission = Erib.Money(0, from.Currency),
                    },
                },
                // A card's purchase or cash taken at a terminal is shown from what the operation holds: its card, place, amount and date.
                "ExtCardPayment" => d =>
                {
                    d.ExternalPaymentsSubDocumentChoiceType = ExternalPaymentsSubDocumentChoiceType.ExtCardPaymentDocument;
                    d.ExternalSubDocument = new ExtCardPaymentDocument
                    {
                        FromResource = Resource("fromResource", "Карта", new[] { from }, from),
                        MerchantPoint = new Receiver
                        {
                            Description = Text("description", "Назначение", operation.Description, false, false),
                            Name = Text("merchantName", "Торговая точка", operation.Counterpart, false, false),
                            ServiceName = Text("serviceName", "Категория", operation.Category, false, false),
                        },
                        Amount = MoneyField("amount", "Сумма покупки", amount, operation.Currency, true, false),
                        OperationDate = Claims.Date("operationDate", "Дата операции", operation.Date),
                    };
                },
                "ExtCardCashOut" => d =>
                {
                    d.ExternalPaymentsSubDocumentChoiceType = ExternalPaymentsSubDocumentChoiceType.ExtCardCashOutDocument;
                    d.ExternalSubDocument = new ExtCardCashOutDocument
                    {
                        FromResource = Resource("fromResource", "Карта", new[] { from }, from),
                        Amount = MoneyField("amount", "Сумма выдачи", amount, operation.Currency, true, false),
                        Description = Text("description", "Назначение", operation.Description, false, false),
                        OperationDate = Claims.Date("operationDate", "Дата операции", operation.Date),
                        Location = new Location { Address = Text("address", "Место", operation.Counterpart, false, false) },
                    };
                },
                _ => null,
            };
            return new Document
            {
                Id = operation.Id,
                Form = operation.Form,
                Date = operation.Date,
                State = "executed",
                Fields = CopiedFields(call),
                Tag = new Transfer
                {
                    From = from, To = to, Amount = amount, Counterpart = operation.Counterpart, Description = operation.Description,
                    Category = operation.Category, Operation = operation, View = view,
                },
            };
        }

        // ---- An organisation by requisites ----

        private static InitialData JurInit(Call call)
        {
            return new InitialData
            {
                JurPayment = new JurPaymentInitialData
                {
                    OperationUID = call.Bank.NextId(),
                    AvailableFromResources = Resource("fromResource", "Списать с", Sources(call.Bank).Where(p => p.Currency == "RUB")),
                    ReceiverAccount = Text("receiverAccount", "Счет получателя", null, true),
                    ReceiverINN = Text("receiverINN", "ИНН получателя", null, true),
                    ReceiverBIC = Text("receiverBIC", "БИК банка получателя", null, true),
                    ExternalReceiver = Text("receiverName", "Наименование получателя", null, true),
                },
            };
        }

        /// <summary>The receiver's requisites, checked: account, INN, and a BIC of the national banks.</summary>
        private static (string Account, string Inn, NationalBank Bank, string Name) Requisites(Call call)
        {
            var account = Required(call, "receiverAccount", "Укажите счет получателя.");
            if (account.Length != 20 || !account.All(char.IsDigit))
            {
                throw new Refusal("Счет получателя должен состоять из 20 цифр.", "receiverAccount");
            }
            var inn = Required(call, "receiverINN", "Укажите ИНН получателя.");
            if ((inn.Length != 10 && inn.Length != 12) || !inn.All(char.IsDigit))
            {
                throw new Refusal("ИНН получателя должен состоять из 10 или 12 цифр.", "receiverINN");
            }
            var bic = Required(call, "receiverBIC", "Укажите БИК банка получателя.");
            var bank = call.Bank.Section<List<NationalBank>>("nationalBanks").FirstOrDefault(b => b.Bic == bic)
                       ?? throw new Refusal("Банк с таким БИК не найден.", "receiverBIC");
            return (account, inn, bank, call["receiverName"]);
        }

        /// <summary>The first step: a known provider's services, or the document to fill the amount in.</summary>
        private static object JurRequisites(Call call)
        {
            try
            {
                var (account, inn, bank, name) = Requisites(call);
                var provider = Providers.All(call.Bank).FirstOrDefault(p => p.Inn == inn && p.Account == account);
                if (provider != null)
                {
                    return new JurPaymentSaveResponse { Payments = Providers.ServicePayments(call.Bank, provider).ToArray() };
                }
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new Refusal("Укажите наименование получателя.", "receiverName");
                }
                var from = Source(call, "fromResource");
                var document = Payments.Create(call.Bank, "JurPayment");
                var reply = Reply(document);
                reply.Document.JurPaymentDocument = JurView(document.Id, from, account, inn, bank, name, null, null, true);
                // The document edited (its token), the template or the document repeated fills the amount and purpose it had.
                var filled = (Payments.OfToken(call) is { Form: "JurPayment", State: "saved" } edited ? edited.Fields : null)
                             ?? Templates.Find(call.Bank, call["template"])?.Fields ?? (call["copying"] == "true" ? CopiedFields(call) : null);
                if (filled != null) Prefill(reply.Document.JurPaymentDocument.PaymentDetails, filled);
                return new JurPaymentSaveResponse { Document = reply.Document, TransactionToken = reply.TransactionToken };
            }
            catch (Refusal refusal)
            {
                return Erib.Failed<JurPaymentSaveResponse>(refusal.Message, 1, refusal.Field);
            }
        }

        private static Transfer JurSave(Call call)
        {
            var (account, inn, bank, name) = Requisites(call);
            var from = Source(call, "fromResource");
            var amount = Amount(call, "buyAmount");
            var ground = Required(call, "ground", "Укажите назначение платежа.");
            CheckBalance(from, amount);
            return new Transfer
            {
                From = from,
                Amount = amount,
                Counterpart = name,
                Description = $"Оплата по реквизитам: {ground}",
                View = d => d.JurPaymentDocument = JurView(d.Id, from, account, inn, bank, name, amount, ground, false),
            };
        }

        private static JurPaymentDocument JurView(string id, Product from, string account, string inn, NationalBank bank, string name,
            decimal? amount, string ground, bool editable)
        {
            return new JurPaymentDocument
            {
                DocumentNumber = Text("documentNumber", "Номер документа", id, true, false, false),
                DocumentDate = Text("documentDate", "Дата документа", DateTime.Today.ToString("dd.MM.yyyy"), true, false, false),
                FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                Receiver = new Receiver
                {
                    ReceiverName = Text("receiverName", "Получатель", name, true, false),
                    BankDetails = new Jaltario.Payments.BankDetails
                    {
                        ChoiseType = InnChoise.INN,
                        Account = Text("receiverAccount", "Счет получателя", account, true, false),
                        AccountCurrency = Text("accountCurrency", "Валюта счета", "RUB", true, false, false),
                        Inn = Text("receiverINN", "ИНН", inn, true, false),
                        Kpp = Text("receiverKPP", "КПП", null, false, editable),
                        Bank = new AppBank
                        {
                            ChoiseType = BicChoise.BIC,
                            Name = Text("receiverBankName", "Банк получателя", bank.Name, true, false),
                            Bic = Text("receiverBIC", "БИК", bank.Bic, true, false),
                            CorAccount = Text("receiverCorAccount", "Корр. счет", bank.Account, true, false),
                        },
                    },
                },
                PaymentDetails = new PaymentDetails
                {
                    BuyAmmount = MoneyField("buyAmount", "Сумма", amount, "RUB", true, editable),
                    Ground = Text("ground", "Назначение платежа", ground, true, editable),
                    TaxPayment = Text("taxPayment", "Налоговый платеж", "false", true, false, false),
                    Commission = Erib.Money(0, "RUB"),
                },
            };
        }

        // ---- Loans ----

        private static InitialData LoanInit(Call call)
        {
            var bank = call.Bank;
            return new InitialData
            {
                LoanPayment = new LoanPaymentInitialData
                {
                    AvailableFromResources = Resource("fromResource", "Списать с", Sources(bank).Where(p => p.Currency == "RUB")),
                    AvailableLoanResources = Resource("loan", "Кредит", bank.OfKind(ProductKinds.Loans)),
                    Amount = MoneyField("amount", "Сумма платежа", bank.OfKind(ProductKinds.Loans).FirstOrDefault()?.NextPayAmount, "RUB", true),
                },
            };
        }

        private static Transfer LoanSave(Call call)
        {
            var from = Source(call, "fromResource");
            var loan = Product(call, "loan", "Выберите кредит.");
            if (loan.Kind != ProductKinds.Loans)
            {
                throw new Refusal("Выберите кредит.", "loan");
            }
            var amount = Amount(call, "amount");
            if (amount > loan.Balance)
            {
                throw new Refusal($"Сумма платежа больше остатка долга ({loan.Balance:0.00} руб.).", "amount");
            }
            CheckBalance(from, amount);
            return new Transfer
            {
                From = from,
                To = loan,
                Amount = amount,
                Description = "Погашение кредита",
                View = d => d.LoanPaymentDocument = LoanView(from, loan, amount),
            };
        }

        // ---- Card blocking ----

        private static InitialData BlockingInit(Call call)
        {
            var bank = call.Bank;
            return new InitialData
            {
                BlockingCardClaim = new BlockingCardClaimInitialData
                {
                    Card = Resource("card", "Карта", bank.OfKind(ProductKinds.Cards).Where(c => c.State != "blocked")),
                    Reason = Claims.List("reason", "Причина блокировки", new[] { ("lost", "Утеряна"), ("stolen", "Украдена"), ("blocking", "Иная причина") }, null),
                    FullName = Text("fullName", "ФИО", Products.FullName(bank), true, false, false),
                },
            };
        }

        private static Transfer BlockingSave(Call call)
        {
            var card = Product(call, "card", "Выберите карту.");
            var reason = Required(call, "reason", "Укажите причину блокировки.");
            var reasons = new Dictionary<string, string> { ["lost"] = "Утеряна", ["stolen"] = "Украдена", ["blocking"] = "Иная причина" };
            if (!reasons.ContainsKey(reason))
            {
                throw new Refusal("Укажите причину блокировки.", "reason");
            }
            return new Transfer
            {
                Description = "Блокировка карты",
                Execute = () => card.State = "blocked",
                View = d => d.BlockingCardClaimDocument = new BlockingCardClaimDocument
                {
                    Card = Resource("card", "Карта", new[] { card }, card),
                    Reason = List("reason", "Причина блокировки", (reason, reasons[reason])),
                    FullName = Text("fullName", "ФИО", Products.FullName(call.Bank), false, false, false),
                },
            };
        }

        // ---- Receipts ----

        /// <summary>The forms whose receipt Check() gives; only their executed documents offer one.</summary>
        private static readonly PaymentFormType[] Receipted =
        {
            PaymentFormType.InternalPayment, PaymentFormType.RurPayment, PaymentFormType.AccountClosingPayment,
            PaymentFormType.LoanPayment, PaymentFormType.RurPayJurSB, PaymentFormType.JurPayment,
        };

        private static DocumentCheck Check(Bank bank, Document document)
        {
            var transfer = document.Tag as Transfer;
            var date = transfer?.Operation?.Date ?? document.Date;
            var check = new DocumentCheck
            {
                Form = Enum.Parse<PaymentFormType>(document.Form),
                StatusEnum = document.State == "executed" ? PaymentState.EXECUTED : PaymentState.SAVED,
                Title = "Чек по операции",
                OperationDate = Text("operationDate", "Дата операции", date.ToString("dd.MM.yyyy"), false, false),
                OperationTime = Text("operationTime", "Время операции", date.ToString("HH:mm:ss"), false, false),
                DocumentNumber = Text("documentNumber", "Номер документа", document.Id, false, false),
            };
            var from = transfer?.From == null ? null : Text("fromResource", "Списано с", Products.Title(transfer.From), false, false);
            var amount = transfer == null ? null : Text("amount", "Сумма", $"{Format(transfer.Amount)} {transfer.From?.Currency ?? "RUB"}", false, false);
            var commission = Text("comission", "Комиссия", "0.00", false, false);
            // This authorization code is derived from the document number, whereas on a real card
            // network it comes from the authorization system. For document "3", 3 × 7919 = 23757
            // stays 23757 after % 900000, and adding 100000 gives 123757, so every code has six
            // digits.
            var authCode = Text("authCode", "Код авторизации", (100000 + int.Parse(document.Id) * 7919 % 900000).ToString(), false, false);
            var receiver = Text("receiver", "Получатель", transfer?.To != null ? Products.Title(transfer.To) : transfer?.Counterpart, false, false);
            switch (check.Form)
            {
                case PaymentFormType.InternalPayment:
                    check.InternalPaymentCheck = new InternalPaymentCheck { FromResource = from, Receiver = receiver, Amount = amount, Comission = commission, AuthCode = authCode };
                    break;
                case PaymentFormType.RurPayment:
                    check.RurPaymentCheck = new RurPaymentCheck { FromResource = from, Receiver = receiver, Amount = amount, Comission = commission, AuthCode = authCode };
                    break;
                case PaymentFormType.AccountClosingPayment:
                    check.AccountClosingPaymentCheck = new AccountClosingPaymentCheck { FromResource = from, Receiver = receiver, Amount = amount };
                    break;
                case PaymentFormType.LoanPayment:
                    check.LoanPaymentCheck = new LoanPaymentCheck { FromAccountSelect = from, AgreementNumber = Text("agreementNumber", "Договор", transfer.To.Number, false, false), Amount = amount };
                    break;
                case PaymentFormType.RurPayJurSB:
                    // The provider's fields are titled as the document shows them («Номер телефона»).
                    var shown = new PaymentDocument();
                    transfer?.View?.Invoke(shown);
                    check.RurPayJurSbCheck = new RurPayJurSbCheck
                    {
                        FromResource = from, Amount = amount, Comission = commission, AuthCode = authCode, ReceiverName = receiver,
                        KeyFields = document.Fields.Where(f => f.Key.StartsWith("field(")).Select(f => Text(f.Key,
                            shown.RurPayJurSbDocument?.PaymentDetails.ExternalFields.FirstOrDefault(e => e.Name == f.Key)?.Title ?? f.Key.Substring(6).TrimEnd(')'), f.Value, false, false)).ToArray(),
                    };
                    break;
                case PaymentFormType.JurPayment:
                    check.JurPaymentCheck = new JurPaymentCheck
                    {
                        FromResource = from, Amount = amount, Comission = commission, AuthCode = authCode, ReceiverName = receiver,
                        ReceiverInn = Text("receiverINN", "ИНН получателя", document.Fields["receiverINN"], false, false),
                        ReceiverAccount = Text("receiverAccount", "Счет получателя", document.Fields["receiverAccount"], false, false),
                        ReceiverBic = Text("receiverBIC", "БИК банка получателя", document.Fields["receiverBIC"], false, false),
                        Ground = Text("ground", "Назначение платежа", document.Fields["ground"], false, false),
                    };
                    break;
            }
            return check;
        }

        // ---- Reading the filled fields ----

        /// <summary>The document named by id, or the document of the history operation named by id.</summary>
        public static Document DocumentOrOperation(Call call)
        {
            return Payments.DocumentOf(call) ?? OperationOf(call)?.Document;
        }

        /// <summary>
        /// The fields of the document or history operation being repeated (an operation of the
        /// data file has no document: its products, amount, provider and what it paid stand for it).
        /// </summary>
        public static Dictionary<string, string> CopiedFields(Call call)
        {
            var document = DocumentOrOperation(call);
            if (document != null)
            {
                return document.Fields;
            }
            var operation = OperationOf(call);
            if (operation?.From == null)
            {
                return null;
            }
            var fields = new Dictionary<string, string>
            {
                ["fromResource"] = ResourceValue(operation.From),
                ["sellAmount"] = Format(operation.Amount),
                ["amount"] = Format(operation.Amount),
            };
            if (operation.To != null)
            {
                fields["toResource"] = fields["loan"] = ResourceValue(operation.To);
            }
            if (Clients.All(call.Bank).FirstOrDefault(c => c.Name == operation.Counterpart) is Client client) fields["externalPhoneNumber"] = client.Phone;
            var provider = Providers.All(call.Bank).FirstOrDefault(p => p.Name == operation.Counterpart);
            if (provider != null)
            {
                fields["recipient"] = provider.Id;
                foreach (var paid in operation.Paid ?? new Dictionary<string, string>())
                {
                    fields[$"field({paid.Key})"] = paid.Value;
                }
            }
            return fields;
        }

        private static Operation OperationOf(Call call)
        {
            return call.Bank.Operations.FirstOrDefault(o => o.Id == call["id"]);
        }

        /// <summary>The product a resource value names ("card:1", "account:4", "loan:7", "im-account:6").</summary>
        public static Product Product(Call call, string field, string error)
        {
            var value = call[field];
            var product = string.IsNullOrEmpty(value) ? null : call.Bank.Product(value.Substring(value.IndexOf(':') + 1));
            return product ?? throw new Refusal(error, field);
        }

        /// <summary>A product money can leave: an active card or an open account of the customer.</summary>
        public static Product Source(Call call, string field, string error = "Выберите карту или счет списания.")
        {
            var product = Product(call, field, error);
            if (product.State == "blocked")
            {
                throw new Refusal("Карта заблокирована, выберите другую.", field);
            }
            if (product.State == "delivery")
            {
                throw new Refusal("Карта еще не выдана, выберите другую.", field);
            }
            return product;
        }

        public static decimal Amount(Call call, string field)
        {
            var text = call[field]?.Replace(" ", "").Replace('\u00a0'.ToString(), "").Replace(',', '.');
            if (string.IsNullOrEmpty(text))
            {
                throw new Refusal("Укажите сумму.", field);
            }
            if (!decimal.TryParse(text, NumberStyles.Number, Invariant, out var amount) || amount <= 0)
            {
                throw new Refusal("Сумма указана неверно.", field);
            }
            return amount;
        }

        public static string Required(Call call, string field, string error)
        {
            var value = call[field];
            return string.IsNullOrWhiteSpace(value) ? throw new Refusal(error, field) : value;
        }

        public static void CheckBalance(Product from, decimal amount)
        {
            if (from.Balance < amount)
            {
                throw new Refusal($"Недостаточно средств: доступно {Format(from.Balance)} {from.Currency}.", "fromResource");
            }
        }

        // ---- The app's fields ----

        /// <summary>The cards and accounts money can leave, active ones only (a card in delivery is not issued yet).</summary>
        public static IEnumerable<Product> Sources(Bank bank)
        {
            return bank.Products.Where(p => (p.Kind == ProductKinds.Cards && p.State != "blocked" && p.State != "delivery") || p.Kind == ProductKinds.Accounts);
        }

        public static string ResourceValue(Product product)
        {
            var prefix = product.Kind switch
            {
                ProductKinds.Cards => "card",
                ProductKinds.Loans => "loan",
                ProductKinds.Imas => "im-account",
                _ => "account",
            };
            return $"{prefix}:{product.Id}";
        }

        public static string Format(decimal amount)
        {
            return amount.ToString("0.00", Invariant);
        }

        private static Field Base(string name, string title, FieldType type, bool required, bool editable, bool visible)
        {
            return new Field { Name = name, Title = title, Type = new FieldTypeHolder(type), Required = required, Editable = editable, Visible = visible };
        }

        public static Field Text(string name, string title, string value, bool required = false, bool editable = true, bool visible = true)
        {
            var field = Base(name, title, FieldType.text, required, editable, visible);
            field.SingleTypeValueKind = SingleFieldProperty.stringType;
            field.SingleTypeValue = new SingleType { Value = value };
            return field;
        }

        public static Field MoneyField(string name, string title, decimal? value, string currency, bool required, bool editable = true)
        {
            var field = Base(name, title, FieldType.money, required, editable, true);
            field.SingleTypeValueKind = SingleFieldProperty.moneyType;
            field.SingleTypeValue = new SingleType { Value = value == null ? null : Format(value.Value), Currency = new Currency { Code = currency } };
            return field;
        }

        public static Field List(string name, string title, params (string Value, string Text)[] items)
        {
            var field = Base(name, title, FieldType.list, true, items.Length > 1, true);
            field.MultiTypeValueKind = MultiFieldProperty.listType;
            field.MultiTypeValue = new MultiType
            {
                AvailableValues = items.Select((item, i) => new ValueItem { Value = item.Value, DisplayedValue = item.Text, Title = item.Text, Selected = i == 0 }).ToArray(),
            };
            return field;
        }

        /// <summary>A choice of products (the app preselects one), or the one given, fixed.</summary>
        public static Field Resource(string name, string title, IEnumerable<Product> products, Product selected = null)
        {
            var list = products.ToList();
            var field = Base(name, title, FieldType.resource, true, selected == null, true);
            field.MultiTypeValueKind = MultiFieldProperty.resourceType;
            field.MultiTypeValue = new MultiType
            {
                AvailableValues = list.Select((p, i) => new ValueItem
                {
                    Value = ResourceValue(p),
                    DisplayedValue = $"{Products.Title(p)} [{Format(p.Balance)} {p.Currency}]",
                    Selected = p == selected,
                    Currency = new Currency { Code = p.Currency },
                }).ToArray(),
            };
            return field;
        }

        /// <summary>
        /// Fills the fields of an answer with the values of an earlier document or a template: a
        /// field found by name takes the value, a choice selects the item with that value.
        /// </summary>
        public static T Prefill<T>(T data, IDictionary<string, string> values)
        {
            Walk(data, field =>
            {
                if (field.Name == null || !values.TryGetValue(field.Name, out var value))
                {
                    return;
                }
                if (field.SingleTypeValue != null)
                {
                    field.SingleTypeValue.Value = value;
                }
                foreach (var item in field.MultiTypeValue?.AvailableValues ?? new ValueItem[0])
                {
                    item.Selected = item.Value == value;
                }
            });
            return data;
        }

        private static void Walk(object node, Action<Field> visit)
        {
            switch (node)
            {
                case null:
                case string:
                    return;
                case Field field:
                    visit(field);
                    return;
                case IEnumerable items:
                    foreach (var item in items) Walk(item, visit);
                    return;
            }
            if (!node.GetType().Namespace?.StartsWith("Jaltario") ?? true)
            {
                return;
            }
            foreach (var member in node.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Walk(member.GetValue(node), visit);
            }
            foreach (var property in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                Walk(property.GetValue(node), visit);
            }
        }
    }
}
