// Stands in for the node's autopayments: created on payment.do (CreateAutoPaymentPayment, or
// makeLongOffer from a document or from the filled fields) and confirmed on confirm.do; listed
// (regularpayments/list.do) with their details and payment graph (autopayments/ and
// autosubscriptions/ info.do, abstract.do).
using System.Globalization;
using Jaltario.AutoPayments;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;
using static BankServer.Erib.PaymentForms;
using PayBankDetails = Jaltario.Payments.BankDetails;
using AppBank = Jaltario.Payments.Bank;
using PaymentDocument = Jaltario.Payments.Document;
using AppAutoPaymentParameters = Jaltario.AutoPayments.AutoPaymentParameters;
using FormAutoPaymentParameters = Jaltario.Payments.AutoPaymentParameters;

namespace BankServer.Erib
{
    /// <summary>A regular payment the customer set up.</summary>
    public sealed class AutoPayment
    {
        public string Id;
        public string Name;
        /// <summary>autoPayment (to a provider) or autoTransfer (to a person or own product).</summary>
        public string Type;
        public string EventType;
        public int Day;
        public decimal Amount;
        public decimal? FloorLimit;
        public Product From;
        public string Receiver;
        public string Requisite;
        public string Status = "ACTIVE";
        public DateTime Created = DateTime.Now;
        /// <summary>An autotransfer's fields as saved (its receiver, first date, period, message).</summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
    }

    public sealed class AutoPaymentsState
    {
        public readonly List<AutoPayment> AutoPayments = new List<AutoPayment>();
    }

    public static class AutoPayments
    {
        private const string Form = "CreateAutoPaymentPayment";
        private const string TransferForm = "CreateP2PAutoTransferClaim";
        private const string SubscriptionForm = "CreateAutoSubscriptionPayment";

        public static void Map(WebApplication app, Bank bank)
        {
            Payments.OnStep(bank, Form, "init", call => Wrap(() => Draft(call, Providers.Find(call), null)));
            Payments.OnStep(bank, Form, "save", call => Wrap(() => Save(call)));
            Payments.OnConfirm(bank, Form, (call, document) => call.Operation == "edit"
                ? Wrap(() => Draft(call, FindBy(call.Bank, document.Fields), document.Fields))
                : Execute(call.Bank, document));
            // makeLongOffer names no form: from a document (id), or the filled fields of an autopayment.
            Payments.ResolveForm(bank, call => call.Operation == "makeLongOffer" ? Form : null);
            Payments.OnStep(bank, TransferForm, "init", call => new PaymentResponse
            {
                InitialData = new InitialData { Form = new PaymentFormHolder(PaymentFormType.CreateP2PAutoTransferClaim), CreateP2PAutoTransferClaim = TransferFields(call.Bank) },
                TransactionToken = call.Bank.NextId(),
            });
            Payments.OnStep(bank, TransferForm, "save", call => Wrap(() => SaveTransfer(call)));
            Payments.OnConfirm(bank, TransferForm, (call, document) => call.Operation == "edit"
                ? Wrap(() => TransferDraft(call, document.Fields))
                : Execute(call.Bank, document));
            Func<Call, object> makeLongOffer = call => Wrap(() =>
            {
                var source = Viewed(call);
                if (call["id"] == null)
                {
                    return call["receiverType"] != null ? TransferDraft(call, call.Fields) : Save(call);
                }
                // A transfer to another bank's account makes an autotransfer of its own kind (autoSubscription).
                if (call["longOfferType"] == "p2p" && source?.Form == "RurPayment" && source.Fields.GetValueOrDefault("receiverAccountExternal") != null)
                {
                    return SubscriptionDraft(call, source.Fields);
                }
                if (call["longOfferType"] == "p2p" && (source?.Form == "InternalPayment" || source?.Form == "RurPayment"))
                {
                    var transfer = new Dictionary<string, string>(source.Fields)
                    {
                        ["receiverType"] = source.Form == "InternalPayment" ? "several" : "ph",
                    };
                    return TransferDraft(call, transfer);
                }
                if (source == null || source.Form != "RurPayJurSB")
                {
                    throw new Refusal("Автоплатеж по этому документу создать нельзя.");
                }
                var values = new Dictionary<string, string>(source.Fields) { ["copying"] = "true" };
                // The autopayment's amount is the one the document paid.
                values.TryAdd("sellAmount", values.GetValueOrDefault("amount"));
                return Draft(call, FindBy(call.Bank, values), values);
            });
            Payments.OnStep(bank, Form, "makeLongOffer", makeLongOffer);
            Payments.OnStep(bank, "RurPayJurSB", "makeLongOffer", makeLongOffer);
            Payments.OnStep(bank, "InternalPayment", "makeLongOffer", makeLongOffer);
            Payments.OnStep(bank, "RurPayment", "makeLongOffer", makeLongOffer);

            // An autopayment's page: edit and delete a service autopayment; edit, pause, resume and delete an autotransfer.
            Change(bank, "EditAutoPaymentPayment", (call, a) => new InitialData { EditAutoPaymentPayment = EditView<EditAutoPaymentPaymentInitialData>(call.Bank, a, null, true) },
                (call, a) => EditSave(call, a));
            Change(bank, "RefuseAutoPaymentPayment", (call, a) => new InitialData { RefuseAutoPaymentPayment = RefuseView<RefuseAutoPaymentPaymentInitialData>(a) },
                (call, a) => new Transfer
                {
                    Description = $"Отключение автоплатежа «{a.Name}»",
                    Execute = () => call.Bank.State<AutoPaymentsState>().AutoPayments.Remove(a),
                    View = d => d.RefuseAutoPaymentDocument = RefuseView<RefuseAutoPaymentDocument>(a),
                });
            foreach (var kind in new[] { P2PAutoTransferClaimType.EditP2PAutoTransferClaim, P2PAutoTransferClaimType.DelayP2PAutoTransferClaim,
                         P2PAutoTransferClaimType.RecoveryP2PAutoTransferClaim, P2PAutoTransferClaimType.CloseP2PAutoTransferClaim })
            {
                var edit = kind == P2PAutoTransferClaimType.EditP2PAutoTransferClaim;
                Change(bank, kind.ToString(), (call, a) => new InitialData
                {
                    EditP2PAutoTransferClaim = TransferChangeView(call, a, Format(a.Amount), a.Name, NextTransfer(a), a.EventType, edit),
                    P2PAutoTransferClaimType = kind,
                }, (call, a) => TransferChange(call, a, kind.ToString(), (d, amount, name, start, eventType) =>
                {
                    d.EditP2PAutoTransferClaim = TransferChangeView(call, a, amount, name, start, eventType, false);
                    d.P2PAutoTransferClaimType = Enum.Parse<P2PAutoTransferClaimDocumentType>(kind + "Document");
                }));
            }

            // An autotransfer to another bank's account: made of such a transfer's document, then edited, paused, resumed, deleted on its page.
            Payments.OnStep(bank, SubscriptionForm, "save", call => Wrap(() => SaveSubscription(call)));
            Payments.OnConfirm(bank, SubscriptionForm, (call, document) => Execute(call.Bank, document));
            Change(bank, "EditAutoSubscriptionPayment", (call, a) => new InitialData
            {
                EditAutoSubscriptionPayment = SubscriptionView<EditAutoSubscriptionPaymentInitialData>(call.Bank, a, a.Fields, Format(a.Amount), NextTransfer(a), a.Name, a.EventType, true),
            }, (call, a) => TransferChange(call, a, "Edit", (d, amount, name, start, eventType) =>
                d.EditAutoSubscriptionDocument = SubscriptionView<EditAutoSubscriptionDocument>(call.Bank, a, a.Fields, amount, start, name, eventType, false)));
            foreach (var state in new[] { EditStateAutoSubscriptionChoiceType.DelayAutoSubscriptionPayment, EditStateAutoSubscriptionChoiceType.RecoveryAutoSubscriptionPayment,
                         EditStateAutoSubscriptionChoiceType.CloseAutoSubscriptionPayment })
            {
                Change(bank, state.ToString(), (call, a) => new InitialData
                {
                    EditStateAutoSubscriptionPayment = SubscriptionView<CloseAutoSubscriptionPaymentInitialData>(call.Bank, a, a.Fields, Format(a.Amount), NextTransfer(a), a.Name, a.EventType, false),
                    EditStateAutoSubscriptionChoiceType = state,
                }, (call, a) => TransferChange(call, a, state.ToString(), (d, amount, name, start, eventType) =>
                {
                    d.EditStateAutoSubscriptionDocument = SubscriptionView<CloseAutoSubscriptionDocument>(call.Bank, a, a.Fields, amount, start, name, eventType, false);
                    d.EditStateAutoSubscriptionDocumentChoiceType = Enum.Parse<EditStateAutoSubscriptionDocumentChoiceType>(state.ToString().Replace("Payment", "Document"));
                }));
            }

            Erib.Map(app, bank, "/private/regularpayments/list.do", call => new AutoPaymentListResponse
            {
                RegularPayments = call.Bank.State<AutoPaymentsState>().AutoPayments.Select(a => new RegularPayment
                {
                    Id = a.Id,
                    Type = new EnumHolder<AutoPaymentType>(Enum.Parse<AutoPaymentType>(a.Type)),
                    Active = a.Status == "ACTIVE",
                    Name = a.Name,
                    ExecutionEventDescription = Describe(a),
                    ExecutionEventType = new EnumHolder<ExecutionEventType>(Enum.Parse<ExecutionEventType>(a.EventType)),
                    Amount = Erib.Money(a.Amount, "RUB"),
                    Status = new EnumHolder<AutoPaymentStatus>(Enum.Parse<AutoPaymentStatus>(a.Status)),
                }).ToArray(),
            });
            // A service autopayment's page; an autotransfer's (autoTransfer, autoSubscription) is answered below in its own shape.
            Erib.Map(app, bank, "/private/autopayments/info.do", call =>
            {
                var a = Find(call);
                return a == null ? Erib.Failed<AutoPaymentsAutopaymentDetailsResponse>("Автоплатеж не найден.") : new AutoPaymentsAutopaymentDetailsResponse
                {
                    ReceiverName = a.Receiver,
                    RequisiteName = "Реквизиты",
                    Requisite = a.Requisite,
                    Amount = Erib.Money(a.Amount, "RUB"),
                    PaymentResource = ResourceValue(a.From),
                    AutoPaymentParameters = new AppAutoPaymentParameters
                    {
                        Status = new EnumHolder<AutoPaymentStatus>(Enum.Parse<AutoPaymentStatus>(a.Status)),
                        ExecutionEventDescription = Describe(a),
                        ExecutionEventType = new EnumHolder<ExecutionEventType>(Enum.Parse<ExecutionEventType>(a.EventType)),
                        FloorLimit = a.FloorLimit == null ? null : Erib.Money(a.FloorLimit.Value, "RUB"),
                        StartDate = a.Day,
                        Name = a.Name,
                    },
                };
            });
            Erib.Map(app, bank, "/private/autopayments/abstract.do", call =>
            {
                var a = Find(call);
                if (a == null)
                {
                    return Erib.Failed<AutoPaymentsAutoPaymentsGraphResponse>("Автоплатеж не найден.");
                }
                return new AutoPaymentsAutoPaymentsGraphResponse
                {
                    Elements = Runs(call, a).Select(op => new AutoPaymentsGraphElement
                        {
                            Date = new DateTimeHolder(op.Date),
                            Amount = Erib.Money(op.Amount, op.Currency),
                            Status = new EnumHolder<GraphElementStatus>(GraphElementStatus.SUCCESS),
                        }).ToArray(),
                };
            });
            Erib.Map(app, bank, "/private/autosubscriptions/info.do", call =>
            {
                var a = Find(call);
                return a == null ? Erib.Failed<AutoSubscriptionAutoPaymentsDetailsResponse>("Автоплатеж не найден.") : new AutoSubscriptionAutoPaymentsDetailsResponse
                {
                    Reseiver = SubscriptionReceiver(call, a),
                    PaymentResource = ResourceValue(a.From),
                    AutoSubDetails = new AutoSubscriptionAutoSubDetails
                    {
                        Status = new EnumHolder<AutoPaymentStatus>(Enum.Parse<AutoPaymentStatus>(a.Status)),
                        StartDate = a.Created.ToString("dd.MM.yyyy"),
                        Name = a.Name,
                        ExecutionEventDescription = Describe(a),
                        ExecutionEventType = new EnumHolder<ExecutionEventType>(Enum.Parse<ExecutionEventType>(a.EventType)),
                        Always = new Always { NextPayDate = NextTransfer(a), Amount = Erib.Money(a.Amount, "RUB") },
                    },
                    PaymentDetails = new AutoSubscriptionPaymentDetails
                    {
                        Amount = Erib.Money(a.Amount, "RUB"),
                        Fields = a.Fields.GetValueOrDefault("receiverSubType") == "ourPhone" ? new[] { Text("externalPhoneNumber", "Номер телефона", a.Requisite, false, false) } : null,
                    },
                };
            });
            Erib.Map(app, bank, "/private/autosubscriptions/abstract.do", call =>
            {
                var a = Find(call);
                return a == null ? Erib.Failed<SubscriptionAutoPaymentsGraphResponse>("Автоплатеж не найден.") : new SubscriptionAutoPaymentsGraphResponse
                {
                    Elements = Runs(call, a).Select(op => new SubscriptionGraphElement
                    {
                        Id = op.Id,
                        Date = new DateTimeHolder(op.Date),
                        Amount = Erib.Money(op.Amount, op.Currency),
                        Status = new EnumHolder<SubscriptionGraphElementStatus>(SubscriptionGraphElementStatus.DONE),
                    }).ToArray(),
                };
            });
        }

        /// <summary>
        /// The payments made so far, a page of them: the executed operations from the same product to the same receiver
        /// (or own card) since it was set up.
        /// </summary>
        private static IEnumerable<Operation> Runs(Call call, AutoPayment a)
        {
            var offset = int.TryParse(call["paginationOffset"], out var o) ? o : 0;
            var size = int.TryParse(call["paginationSize"], out var s) && s > 0 ? s : int.MaxValue;
            return call.Bank.Operations.Where(op => op.Date >= a.Created && op.From == a.From && (op.Counterpart == a.Receiver || op.To?.Number == a.Requisite))
                .Skip(offset).Take(size);
        }

        /// <summary>An autotransfer's receiver on its page: the own card it credits, or the client (by card or phone).</summary>
        private static AutoSubscriptionAutoPaymentReseiver SubscriptionReceiver(Call call, AutoPayment a)
        {
            if (a.Type == "autoSubscription")
            {
                return new AutoSubscriptionAutoPaymentReseiver
                {
                    Name = a.Receiver,
                    Account = a.Requisite,
                    Inn = a.Fields.GetValueOrDefault("receiverINN"),
                    Bank = new AutoSubscriptionReseiverBank
                    {
                        Name = a.Fields.GetValueOrDefault("bank"), Bic = a.Fields.GetValueOrDefault("receiverBIC"), Account = a.Fields.GetValueOrDefault("receiverCorAccount"),
                    },
                };
            }
            var (to, client) = TransferReceiver(call, a.Fields);
            return new AutoSubscriptionAutoPaymentReseiver
            {
                Name = a.Receiver,
                CardNumber = client != null && a.Fields.GetValueOrDefault("receiverSubType") == "ourCard" ? a.Requisite : null,
                PaymentProduct = to == null ? null : new AutoSubscriptionReseiverProductType { Cards = new[] { Products.Card(to) } },
            };
        }

        /// <summary>The autopayment draft of a service payment being filled (next with makeLongOffer).</summary>
        public static object FromService(Call call)
        {
            return Wrap(() =>
            {
                var values = new Dictionary<string, string>(call.Fields);
                if (call["amount"] != null) values["sellAmount"] = call["amount"];
                return Draft(call, Providers.Find(call), values);
            });
        }

        private static object Wrap(Func<object> step)
        {
            try
            {
                return step();
            }
            catch (Refusal refusal)
            {
                return Erib.Failed<PaymentResponse>(refusal.Message, 1, refusal.Field);
            }
        }

        private static AutoPayment Find(Call call)
        {
            return call.Bank.State<AutoPaymentsState>().AutoPayments.FirstOrDefault(a => a.Id == call["id"]);
        }

        private static string Describe(AutoPayment a)
        {
            return a.EventType == "REDUSE_OF_BALANCE" ? $"При снижении баланса ниже {Format(a.FloorLimit ?? 0)} руб."
                : a.EventType == "ONCE_IN_WEEK" ? "Еженедельно" : $"Ежемесячно, {a.Day} числа";
        }

        private static (ServiceProvider, ProviderService) FindBy(Bank bank, Dictionary<string, string> values)
        {
            var provider = Providers.All(bank).FirstOrDefault(p => p.Id == values.GetValueOrDefault("recipient") || p.Inn == values.GetValueOrDefault("receiverINN"))
                           ?? throw new Refusal("Поставщик услуг не найден.");
            return (provider, provider.Services.FirstOrDefault(s => s.Id == values.GetValueOrDefault("service")) ?? provider.Services.First());
        }

        /// <summary>The autopayment document to fill: the provider's requisites, the amount and the schedule.</summary>
        private static PaymentResponse Draft(Call call, (ServiceProvider, ProviderService) found, IDictionary<string, string> values)
        {
            var (provider, service) = found;
            if (!provider.AutoPayment)
            {
                throw new Refusal("Для этого поставщика автоплатеж недоступен.");
            }
            var document = Payments.Create(call.Bank, Form);
            document.Fields["recipient"] = provider.Id;
            document.Fields["service"] = service.Id;
            var reply = Reply(document);
            reply.Document.CreateAutoPaymentDocument = View(call.Bank, provider, service, null, null, true);
            reply.ConfirmStage = null;
            if (values != null)
            {
                Prefill(reply.Document, values);
            }
            return reply;
        }

        private static CreateAutoPaymentDocument View(Bank bank, ServiceProvider provider, ProviderService service, AutoPayment filled,
            Dictionary<string, string> requisites, bool editable)
        {
            var sellAmount = MoneyField("sellAmount", "Сумма", filled?.Amount, "RUB", true, editable);
            var type = List("autoPaymentType", "Тип автоплатежа", ("ONCE_IN_MONTH", "Ежемесячный платеж"), ("REDUSE_OF_BALANCE", "При снижении баланса"));
            if (filled != null)
            {
                type = List("autoPaymentType", "Тип автоплатежа", (filled.EventType, filled.EventType == "ONCE_IN_MONTH" ? "Ежемесячный платеж" : "При снижении баланса"));
            }
            return new CreateAutoPaymentDocument
            {
                Receiver = Providers.ReceiverOf(provider, service),
                FromResource = filled == null ? Resource("fromResource", "Списать с", Sources(bank).Where(p => p.Currency == "RUB"))
                    : Resource("fromResource", "Списать с", new[] { filled.From }, filled.From),
                PaymentDetails = new PaymentDetails
                {
                    ExternalFields = service.Fields.Select(f => Text($"field({f.Name})", f.Title, requisites?.GetValueOrDefault($"field({f.Name})"), true, editable))
                        .Append(sellAmount).ToArray(),
                },
                AutoPaymentParameters = new FormAutoPaymentParameters
                {
                    AutoPaymentType = type,
                    OnceInMonth = filled?.EventType == "REDUSE_OF_BALANCE" ? null : new AutoPaymentDetails
                    {
                        AutoPaymentStartDate = Text("autoPaymentStartDate", "Число месяца", (filled?.Day ?? Math.Min(DateTime.Today.Day, 28)).ToString(), true, editable),
                        FirstPaymentDate = Text("firstPaymentDate", "Дата первого платежа", NextDay(filled?.Day ?? Math.Min(DateTime.Today.Day, 28)).ToString("dd.MM.yyyy"), true, false),
                    },
                    ReduseOfBalance = new AutoPaymentDetails
                    {
                        FloorLimit = MoneyField("floorLimit", "Порог баланса", filled?.FloorLimit ?? 100, "RUB", true, editable),
                    },
                    AutoPaymentName = Text("autoPaymentName", "Название автоплатежа", filled?.Name ?? $"{provider.Name}", true, editable),
                },
            };
        }

        /// <summary>The draft a step answered, named by its transaction token (or by id).</summary>
        private static Document Draft(Call call)
        {
            return DocumentOrOperation(call) ?? Payments.OfToken(call);
        }

        // ---- Autotransfers to the customer's own card or to another client ----

        private static P2PAutoTransferClaimFields TransferFields(Bank bank)
        {
            var cards = bank.OfKind(ProductKinds.Cards).Where(c => c.State != "blocked" && c.State != "delivery" && c.Currency == "RUB").ToList();
            return new P2PAutoTransferClaimFields
            {
                FromResource = Resource("fromResource", "Списать с", cards),
                Receiver = new P2PAutoTransferClaiimReciver
                {
                    ReceiverType = Text("receiverType", null, null, true, false, false),
                    ReceiverSubType = Text("receiverSubType", null, null, true, false, false),
                    ToResource = Resource("toResource", "Зачислить на", cards),
                    ExternalCardNumber = Text("externalCardNumber", "Номер карты", null, true, false, false),
                    ExternalPhoneNumber = Text("externalPhoneNumber", "Номер телефона", null, true, false, false),
                },
            };
        }

        /// <summary>The receiver of an autotransfer: the customer's card (several) or another client (ph).</summary>
        private static (Product To, Client Client) TransferReceiver(Call call, Dictionary<string, string> values)
        {
            if (values.GetValueOrDefault("receiverType") == "several")
            {
                var from = call.Bank.Product(values.GetValueOrDefault("fromResource")?.Split(':').Last() ?? "");
                var to = call.Bank.Product(values.GetValueOrDefault("toResource")?.Split(':').Last() ?? "");
                if (to == null || to.Kind != ProductKinds.Cards || to == from)
                {
                    throw new Refusal("Выберите другую карту зачисления.", "toResource");
                }
                return (to, null);
            }
            var client = Clients.ByPhone(call.Bank, values.GetValueOrDefault("externalPhoneNumber"))
                         ?? Clients.ByCard(call.Bank, new string((values.GetValueOrDefault("externalCardNumber") ?? "").Where(char.IsDigit).ToArray()))
                         ?? throw new Refusal("Получатель не найден среди клиентов банка.", "externalPhoneNumber");
            return (null, client);
        }

        /// <summary>The autotransfer document to fill: the first date, the period, the amount and the name.</summary>
        private static PaymentResponse TransferDraft(Call call, Dictionary<string, string> values)
        {
            var (to, client) = TransferReceiver(call, values);
            var from = Product(call.Bank, values.GetValueOrDefault("fromResource"));
            var document = Payments.Create(call.Bank, TransferForm);
            foreach (var value in values.Where(v => v.Key != "operation" && v.Key != "id" && v.Key != "transactionToken")) document.Fields[value.Key] = value.Value;
            var reply = Reply(document);
            reply.ConfirmStage = null;
            reply.Document.CreateP2PAutoTransferClaim = TransferView(call.Bank, document.Id, from, to, client, values.GetValueOrDefault("sellAmount"),
                DateTime.Today.AddDays(1).ToString("dd.MM.yyyy"), client == null ? $"На карту {Products.Title(to)}" : $"Переводы {client.Name}", values.GetValueOrDefault("messageToReceiver"), true,
                values.GetValueOrDefault("receiverSubType"));
            return reply;
        }

        private static Product Product(Bank bank, string resource)
        {
            return bank.Product(resource?.Split(':').Last() ?? "") ?? bank.OfKind(ProductKinds.Cards).First(c => c.State != "blocked");
        }

        private static P2PAutoTransferClaimFields TransferView(Bank bank, string id, Product from, Product to, Client client, string amount, string start,
            string name, string message, bool editable, string subType)
        {
            var fields = TransferFields(bank);
            fields.DocumentNumber = Text("documentNumber", "Номер документа", id, true, false, false);
            fields.DocumentDate = Text("documentDate", "Дата документа", DateTime.Today.ToString("dd.MM.yyyy"), true, false, false);
            fields.FromResource = Resource("fromResource", "Списать с", new[] { from }, from);
            fields.Receiver.ReceiverType.SingleTypeValue.Value = client == null ? "several" : "ph";
            // A client is named as the request named him: by card (ourCard) or by phone (ourPhone).
            var byCard = subType == "ourCard";
            fields.Receiver.ReceiverSubType.SingleTypeValue.Value = client == null ? "severalCard" : byCard ? "ourCard" : "ourPhone";
            fields.Receiver.ToResource = to == null ? null : Resource("toResource", "Зачислить на", new[] { to }, to);
            fields.Receiver.ExternalPhoneNumber.SingleTypeValue.Value = byCard ? null : client?.Phone;
            fields.Receiver.ExternalCardNumber.SingleTypeValue.Value = byCard ? client?.Card : null;
            fields.MessageToReceiver = client == null ? null : Text("messageToReceiver", "Сообщение получателю", message, false, editable);
            var period = List("longOfferEventType", "Периодичность", ("ONCE_IN_MONTH", "Ежемесячно"), ("ONCE_IN_WEEK", "Еженедельно"));
            period.Editable = editable;
            fields.AutoSubDetails = new P2PAutoTransferClaimAutoSubDetails
            {
                LongOfferStartDate = Text("longOfferStartDate", "Дата ближайшего перевода", start, true, editable),
                AutoSubName = Text("autoSubName", "Название", name, true, editable),
                AutoSubType = Text("autoSubType", null, "ALWAYS", true, false, false),
                Always = new P2PAutoTransferClaimAutoSubDetailsAlways
                {
                    LongOfferEventType = period,
                    SellAmount = MoneyField("sellAmount", "Сумма перевода", amount == null ? null : ParseAmount(amount), "RUB", true, editable),
                },
            };
            return fields;
        }

        private static decimal? ParseAmount(string text)
        {
            return decimal.TryParse(text?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : null;
        }

        /// <summary>An autotransfer's first date (dd.MM.yyyy), which must come after today.</summary>
        private static DateTime FirstTransferDate(string start)
        {
            return Products.ParseDate(start) is DateTime first && first > DateTime.Today
                ? first
                : throw new Refusal("Дата ближайшего перевода должна быть позже сегодняшней.", "longOfferStartDate");
        }

        private static PaymentResponse SaveTransfer(Call call)
        {
            var draft = Draft(call) ?? throw new Refusal("Документ не найден.");
            var values = new Dictionary<string, string>(draft.Fields);
            foreach (var field in call.Fields) values[field.Key] = field.Value;
            var (to, client) = TransferReceiver(call, values);
            var from = Source(call, "fromResource");
            var amount = Amount(call, "sellAmount");
            var start = Required(call, "longOfferStartDate", "Укажите дату ближайшего перевода.");
            var first = FirstTransferDate(start);
            var eventType = call["longOfferEventType"] ?? "ONCE_IN_MONTH";
            var autoPayment = new AutoPayment
            {
                Id = call.Bank.NextId(),
                Name = Required(call, "autoSubName", "Укажите название автоперевода."),
                Type = "autoTransfer",
                EventType = eventType == "ONCE_IN_WEEK" ? "ONCE_IN_WEEK" : "ONCE_IN_MONTH",
                Day = first.Day,
                Amount = amount,
                From = from,
                Receiver = client?.Name ?? Products.Title(to),
                Requisite = (values.GetValueOrDefault("receiverSubType") == "ourCard" ? client?.Card : client?.Phone) ?? to.Number,
                Fields = values,
            };
            var document = Payments.Saved(call.Bank, Draft(call), TransferForm);
            foreach (var value in values.Where(v => v.Key != "operation" && v.Key != "transactionToken")) document.Fields[value.Key] = value.Value;
            document.State = "saved";
            document.Tag = new Transfer
            {
                Description = $"Автоперевод «{autoPayment.Name}»",
                Execute = () => call.Bank.State<AutoPaymentsState>().AutoPayments.Add(autoPayment),
                View = d => d.CreateP2PAutoTransferClaim = Prefill(TransferView(call.Bank, d.Id, from, to, client, Format(amount), start, autoPayment.Name, call["messageToReceiver"], false,
                    values.GetValueOrDefault("receiverSubType")), new Dictionary<string, string> { ["longOfferEventType"] = autoPayment.EventType }),
            };
            return Reply(document);
        }

        // ---- Changing an autopayment: edit, pause, resume, delete ----

        /// <summary>
        /// A form that changes the autopayment named by id: init answers it as the form's step reads it (the draft keeps
        /// the id), save checks the change and keeps it for confirm.do, which applies it.
        /// </summary>
        private static void Change(Bank bank, string form, Func<Call, AutoPayment, InitialData> init, Func<Call, AutoPayment, Transfer> save)
        {
            Payments.OnStep(bank, form, "init", call => Wrap(() =>
            {
                var a = Find(call) ?? throw new Refusal("Автоплатеж не найден.");
                var draft = Payments.Create(call.Bank, form);
                draft.Fields["id"] = a.Id;
                var data = init(call, a);
                data.Form = new PaymentFormHolder(Enum.Parse<PaymentFormType>(form));
                return new PaymentResponse { InitialData = data, TransactionToken = draft.Id };
            }));
            Payments.OnStep(bank, form, "save", call => Wrap(() =>
            {
                var id = Draft(call)?.Fields.GetValueOrDefault("id") ?? call["linkId"];
                var a = call.Bank.State<AutoPaymentsState>().AutoPayments.FirstOrDefault(x => x.Id == id) ?? throw new Refusal("Автоплатеж не найден.");
                var transfer = save(call, a);
                var document = Payments.Saved(call.Bank, Draft(call), form);
                foreach (var field in call.Fields.Where(f => f.Key != "operation" && f.Key != "form" && f.Key != "transactionToken")) document.Fields[field.Key] = field.Value;
                document.State = "saved";
                document.Tag = transfer;
                return Reply(document);
            }));
            Payments.OnConfirm(bank, form, (call, document) => Execute(call.Bank, document));
        }

        /// <summary>A service autopayment's edit form (and its document): the amount, the day or threshold and the name.</summary>
        private static T EditView<T>(Bank bank, AutoPayment a, (decimal Amount, int Day, decimal? FloorLimit, string Name)? changed, bool editable) where T : new()
        {
            var (amount, day, floorLimit, name) = changed ?? (a.Amount, a.Day, a.FloorLimit, a.Name);
            var parameters = new EditAutoPaymentParameters
            {
                ExecutionEventType = Text("autoPaymentType", "Тип автоплатежа", a.EventType, true, false),
                Periodic = a.EventType == "REDUSE_OF_BALANCE" ? null : new EditAutoPaymentParametersPeriodic
                {
                    AutoPaymentStartDate = Text("autoPaymentStartDate", "Число месяца", day.ToString(), true, editable),
                    FirstPaymentDate = Text("firstPaymentDate", "Дата ближайшего платежа", NextDay(day).ToString("dd.MM.yyyy"), false, false),
                },
                ReduseOfBalance = a.EventType != "REDUSE_OF_BALANCE" ? null : new EditAutoPaymentParametersReduseOfBalance
                {
                    AutoPaymentFloorLimit = MoneyField("floorLimit", "Порог баланса", floorLimit, "RUB", true, editable),
                },
                AutoPaymentName = Text("autoPaymentName", "Название автоплатежа", name, true, editable),
            };
            var fields = new Dictionary<string, object>
            {
                ["Recipient"] = Text("recipient", null, a.Receiver, true, false, false),
                ["ReceiverName"] = Text("receiverName", "Получатель", a.Receiver, true, false),
                ["FromResource"] = Resource("fromResource", "Списать с", new[] { a.From }, a.From),
                ["RequisiteName"] = Text("requisiteName", null, "Реквизиты", true, false, false),
                ["Requisite"] = Text("requisite", "Реквизиты", a.Requisite, true, false),
                ["Amount"] = MoneyField("sellAmount", "Сумма", amount, "RUB", true, editable),
                ["AutoPaymentParameters"] = parameters,
            };
            return Fill<T>(fields);
        }

        /// <summary>A service autopayment's delete form (and its document): what is being switched off.</summary>
        private static T RefuseView<T>(AutoPayment a) where T : new()
        {
            return Fill<T>(new Dictionary<string, object>
            {
                ["CardId"] = Text("cardId", null, ResourceValue(a.From), true, false, false),
                ["Card"] = Resource("card", "Списать с", new[] { a.From }, a.From),
                ["ReceiverName"] = Text("receiverName", "Получатель", a.Receiver, true, false),
                ["Requisite"] = Text("requisite", "Реквизиты", a.Requisite, true, false),
                ["Amount"] = MoneyField("sellAmount", "Сумма", a.Amount, "RUB", true, false),
                ["ExecutionEventType"] = Text("autoPaymentType", "Тип автоплатежа", a.EventType, true, false),
                ["AutoPaymentFloorLimit"] = a.FloorLimit == null ? null : MoneyField("floorLimit", "Порог баланса", a.FloorLimit, "RUB", true, false),
                ["AutoPaymentStartDate"] = a.EventType == "REDUSE_OF_BALANCE" ? null : Text("autoPaymentStartDate", "Число месяца", a.Day.ToString(), false, false),
                ["AutoPaymentName"] = Text("autoPaymentName", "Название автоплатежа", a.Name, true, false),
            });
        }

        /// <summary>The app's form or document class, its public fields set by name (the form's and the document's classes share them).</summary>
        private static T Fill<T>(Dictionary<string, object> values) where T : new()
        {
            var data = new T();
            foreach (var member in typeof(T).GetFields()) if (values.TryGetValue(member.Name, out var value)) member.SetValue(data, value);
            foreach (var member in typeof(T).GetProperties()) if (values.TryGetValue(member.Name, out var value)) member.SetValue(data, value);
            return data;
        }

        private static Transfer EditSave(Call call, AutoPayment a)
        {
            var amount = Amount(call, "sellAmount");
            var name = Required(call, "autoPaymentName", "Укажите название автоплатежа.");
            var day = a.Day;
            if (a.EventType == "ONCE_IN_MONTH" && (!int.TryParse(call["autoPaymentStartDate"] ?? a.Day.ToString(), out day) || day < 1 || day > 28))
            {
                throw new Refusal("Укажите число месяца от 1 до 28.", "autoPaymentStartDate");
            }
            var floorLimit = a.EventType == "REDUSE_OF_BALANCE" ? Amount(call, "floorLimit") : a.FloorLimit;
            return new Transfer
            {
                Description = $"Изменение автоплатежа «{name}»",
                Execute = () => (a.Amount, a.Day, a.FloorLimit, a.Name) = (amount, day, floorLimit, name),
                View = d => d.EditAutoPaymentDocument = EditView<EditAutoPaymentDocument>(call.Bank, a, (amount, day, floorLimit, name), false),
            };
        }

        /// <summary>The next transfer's date: the first one, or the one the period reaches after today.</summary>
        private static string NextTransfer(AutoPayment a)
        {
            var date = Products.ParseDate(a.Fields.GetValueOrDefault("longOfferStartDate")) ?? DateTime.Today;
            while (date <= DateTime.Today) date = a.EventType == "ONCE_IN_WEEK" ? date.AddDays(7) : date.AddMonths(1);
            return date.ToString("dd.MM.yyyy");
        }

        /// <summary>An autotransfer as its edit, pause, resume or delete form shows it.</summary>
        private static P2PAutoTransferClaimFields TransferChangeView(Call call, AutoPayment a, string amount, string name, string start, string eventType, bool editable)
        {
            var (to, client) = TransferReceiver(call, a.Fields);
            var fields = TransferView(call.Bank, a.Id, a.From, to, client, amount, start, name, a.Fields.GetValueOrDefault("messageToReceiver"), editable,
                a.Fields.GetValueOrDefault("receiverSubType"));
            fields.Number = Text("number", "Номер", a.Id, true, false, false);
            fields.AutoSubDetails.Always.NextPayDate = Text("nextPayDate", "Дата ближайшего перевода", start, false, false);
            Prefill(fields.AutoSubDetails.Always, new Dictionary<string, string> { ["longOfferEventType"] = eventType });
            return fields;
        }

        /// <summary>
        /// Checks an autotransfer's change (the edit's amount, name and first date) and keeps it for confirm.do: kind is the
        /// form (Edit..., Delay..., Recovery..., Close...), view shows the change (amount, name, next date, period) in the document.
        /// </summary>
        private static Transfer TransferChange(Call call, AutoPayment a, string kind, Action<PaymentDocument, string, string, string, string> view)
        {
            var (amount, name, start, eventType, day) = (a.Amount, a.Name, NextTransfer(a), a.EventType, a.Day);
            if (kind.StartsWith("Edit"))
            {
                amount = Amount(call, "sellAmount");
                name = Required(call, "autoSubName", "Укажите название автоперевода.");
                start = call["longOfferStartDate"] ?? start;
                day = FirstTransferDate(start).Day;
                eventType = call["longOfferEventType"] == "ONCE_IN_WEEK" ? "ONCE_IN_WEEK" : call["longOfferEventType"] == null ? a.EventType : "ONCE_IN_MONTH";
            }
            var autoPayments = call.Bank.State<AutoPaymentsState>().AutoPayments;
            return new Transfer
            {
                Description = $"Автоперевод «{name}»: {kind}",
                Execute = kind.StartsWith("Delay") ? () => a.Status = "Paused"
                    : kind.StartsWith("Recovery") ? () => a.Status = "ACTIVE"
                    : kind.StartsWith("Close") ? () => autoPayments.Remove(a)
                    : () =>
                    {
                        (a.Amount, a.Name, a.EventType, a.Day) = (amount, name, eventType, day);
                        a.Fields["longOfferStartDate"] = start;
                    },
                View = d => view(d, Format(amount), name, start, eventType),
            };
        }

        // ---- Autotransfers to another bank's account (autoSubscription) ----

        /// <summary>The autotransfer's draft made of a transfer to another bank's account: its receiver's requisites, the amount, first date, period and name.</summary>
        private static PaymentResponse SubscriptionDraft(Call call, Dictionary<string, string> values)
        {
            var document = Payments.Create(call.Bank, SubscriptionForm);
            foreach (var value in values.Where(v => v.Key != "operation" && v.Key != "id" && v.Key != "transactionToken")) document.Fields[value.Key] = value.Value;
            var reply = Reply(document);
            reply.ConfirmStage = null;
            reply.Document.CreateAutoSubscriptionDocument = SubscriptionView<CreateAutoSubscriptionDocument>(call.Bank, null, values, values.GetValueOrDefault("sellAmount") ?? values.GetValueOrDefault("buyAmount"),
                DateTime.Today.AddDays(1).ToString("dd.MM.yyyy"), $"Переводы {SubscriptionName(values)}", "ONCE_IN_MONTH", true);
            return reply;
        }

        private static string SubscriptionName(Dictionary<string, string> values)
        {
            return $"{values.GetValueOrDefault("receiverSurname")} {values.GetValueOrDefault("receiverFirstName")} {values.GetValueOrDefault("receiverPatrName")}".Trim();
        }

        /// <summary>
        /// An autotransfer to another bank's account as its create, edit, pause, resume and delete forms (and documents) show it:
        /// the receiver's requisites, the source, the purpose, and its type (ALWAYS), period, next date, amount and name.
        /// </summary>
        private static T SubscriptionView<T>(Bank bank, AutoPayment a, Dictionary<string, string> values, string amount, string start, string name, string eventType, bool editable)
            where T : new()
        {
            var from = Product(bank, values.GetValueOrDefault("fromResource"));
            var receiver = new PayBankDetails
            {
                Name = Text("receiverName", "Получатель", SubscriptionName(values), true, false),
                Account = Text("receiverAccountExternal", "Счет получателя", values.GetValueOrDefault("receiverAccountExternal"), true, false),
                Inn = Text("receiverINN", "ИНН получателя", values.GetValueOrDefault("receiverINN"), false, false),
                ChoiseType = InnChoise.inn,
                Bank = new AppBank
                {
                    Name = Text("bank", "Банк получателя", values.GetValueOrDefault("bank"), false, false),
                    Bic = Text("receiverBIC", "БИК банка получателя", values.GetValueOrDefault("receiverBIC"), true, false),
                    CorAccount = Text("receiverCorAccount", "Корр. счет", values.GetValueOrDefault("receiverCorAccount"), false, false),
                    ChoiseType = BicChoise.bic,
                },
            };
            var period = List("longOfferEventType", "Периодичность", ("ONCE_IN_MONTH", "Ежемесячно"), ("ONCE_IN_WEEK", "Еженедельно"));
            period.Editable = editable;
            var parameters = new AutoSubParameters
            {
                StartDate = Text("startDate", "Дата регистрации", (a?.Created ?? DateTime.Today).ToString("dd.MM.yyyy"), true, false),
                Type = Text("autoSubType", "Тип", "ALWAYS", true, false),
                Always = new AutoSubDetails
                {
                    EventType = Prefill(period, new Dictionary<string, string> { ["longOfferEventType"] = eventType }),
                    NextPayDate = Text("longOfferStartDate", "Дата ближайшего перевода", start, true, editable),
                    Amount = MoneyField("sellAmount", "Сумма перевода", ParseAmount(amount), "RUB", true, editable),
                },
                Name = Text("autoSubName", "Название", name, true, editable),
            };
            return Fill<T>(new Dictionary<string, object>
            {
                ["Number"] = Text("number", "Номер", a?.Id, true, false, false),
                ["Receiver"] = typeof(T) == typeof(CreateAutoSubscriptionDocument) ? new Receiver { Name = receiver.Name, BankDetails = receiver } : receiver,
                ["FromResource"] = Resource("fromResource", "Списать с", new[] { from }, from),
                ["PaymentDetails"] = new PaymentDetails { ExternalFields = new[] { Text("ground", "Назначение платежа", values.GetValueOrDefault("ground"), true, false) } },
                ["AutoSubParameters"] = parameters,
                ["AutoSubDetails"] = parameters,
            });
        }

        /// <summary>Checks the filled autotransfer to another bank's account and keeps it as a document waiting for confirm.do.</summary>
        private static PaymentResponse SaveSubscription(Call call)
        {
            var values = new Dictionary<string, string>(Draft(call)?.Fields ?? throw new Refusal("Документ не найден."));
            foreach (var field in call.Fields.Where(f => f.Key != "operation" && f.Key != "form" && f.Key != "transactionToken")) values[field.Key] = field.Value;
            var amount = Amount(call, "sellAmount");
            var start = Required(call, "longOfferStartDate", "Укажите дату ближайшего перевода.");
            var first = FirstTransferDate(start);
            var autoPayment = new AutoPayment
            {
                Id = call.Bank.NextId(),
                Name = Required(call, "autoSubName", "Укажите название автоперевода."),
                Type = "autoSubscription",
                EventType = call["longOfferEventType"] == "ONCE_IN_WEEK" ? "ONCE_IN_WEEK" : "ONCE_IN_MONTH",
                Day = first.Day,
                Amount = amount,
                From = Source(call, "fromResource"),
                Receiver = SubscriptionName(values),
                Requisite = values.GetValueOrDefault("receiverAccountExternal"),
                Fields = values,
            };
            var document = Payments.Saved(call.Bank, Draft(call), SubscriptionForm);
            foreach (var value in values) document.Fields[value.Key] = value.Value;
            document.State = "saved";
            document.Tag = new Transfer
            {
                Description = $"Автоперевод «{autoPayment.Name}»",
                Execute = () => call.Bank.State<AutoPaymentsState>().AutoPayments.Add(autoPayment),
                View = d => d.CreateAutoSubscriptionDocument = SubscriptionView<CreateAutoSubscriptionDocument>(call.Bank, null, values, Format(amount), start,
                    autoPayment.Name, autoPayment.EventType, false),
            };
            return Reply(document);
        }

        /// <summary>The next date (after today) with this day of the month.</summary>
        private static DateTime NextDay(int day)
        {
            var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, day);
            return date > DateTime.Today ? date : date.AddMonths(1);
        }

        /// <summary>Checks the filled autopayment and keeps it as a document waiting for confirm.do.</summary>
        private static PaymentResponse Save(Call call)
        {
            var values = Draft(call)?.Fields ?? new Dictionary<string, string>();
            var merged = new Dictionary<string, string>(values);
            foreach (var field in call.Fields) merged[field.Key] = field.Value;
            var (provider, service) = call["recipient"] != null ? Providers.Find(call) : FindBy(call.Bank, merged);
            var from = Source(call, "fromResource");
            var requisites = new Dictionary<string, string>();
            foreach (var field in service.Fields)
            {
                requisites[$"field({field.Name})"] = Required(call, $"field({field.Name})", $"Заполните поле «{field.Title}».");
            }
            var eventType = call["autoPaymentType"] ?? "ONCE_IN_MONTH";
            if (eventType != "ONCE_IN_MONTH" && eventType != "REDUSE_OF_BALANCE")
            {
                throw new Refusal("Выберите тип автоплатежа.", "autoPaymentType");
            }
            var day = 0;
            if (eventType == "ONCE_IN_MONTH" && (!int.TryParse(call["autoPaymentStartDate"], out day) || day < 1 || day > 28))
            {
                throw new Refusal("Укажите число месяца от 1 до 28.", "autoPaymentStartDate");
            }
            var autoPayment = new AutoPayment
            {
                Id = call.Bank.NextId(),
                Name = Required(call, "autoPaymentName", "Укажите название автоплатежа."),
                Type = "autoPayment",
                EventType = eventType,
                Day = day,
                Amount = Amount(call, "sellAmount"),
                FloorLimit = eventType == "REDUSE_OF_BALANCE" ? Amount(call, "floorLimit") : null,
                From = from,
                Receiver = provider.Name,
                Requisite = string.Join(", ", requisites.Values),
            };
            var document = Payments.Saved(call.Bank, Draft(call), Form);
            foreach (var field in merged.Where(f => f.Key != "operation" && f.Key != "transactionToken" && f.Key != "id")) document.Fields[field.Key] = field.Value;
            document.State = "saved";
            document.Tag = new Transfer
            {
                Description = $"Автоплатеж «{autoPayment.Name}»",
                Execute = () => call.Bank.State<AutoPaymentsState>().AutoPayments.Add(autoPayment),
                View = d => d.CreateAutoPaymentDocument = View(call.Bank, provider, service, autoPayment, requisites, false),
            };
            return Reply(document);
        }
    }
}
