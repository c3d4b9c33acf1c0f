// Stands in for the node's money requests (crowdgifting, ~/fund/request/): requests the customer
// sends to other clients and what they give, and requests other clients sent the customer (the data
// file's "fundRequests"), read, rejected or accepted with a transfer (RurPayment).
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Crowdgifting;
using Jaltario.Payments;

namespace BankServer.Erib
{
    /// <summary>A money request: the customer's own (outgoing) or another client's (incoming).</summary>
    public sealed class FundRequest
    {
        public string Id;
        public string From;
        public List<string> Phones = new List<string>();
        public string Message;
        public decimal RequiredAmount;
        public decimal RecommendedAmount;
        public DateTime Created = DateTime.Now;
        public string CloseDate;
        /// <summary>Open or closed.</summary>
        public bool Closed;
        public string ClosedReason;
        /// <summary>Incoming: Не прочитан, Прочитан, Отклонен, Удовлетворен.</summary>
        public string State = "Не прочитан";
        public string Resource;
        /// <summary>Outgoing: what each phone gave (state, sum, message).</summary>
        public Dictionary<string, (string State, decimal Sum, string Message)> Answers = new Dictionary<string, (string, decimal, string)>();
        public int DaysAgo;
    }

    public sealed class CrowdgiftingState
    {
        public List<FundRequest> Incoming;
        public readonly List<FundRequest> Outgoing = new List<FundRequest>();
        /// <summary>The incoming request the customer opened last (read.do): the one a transfer of the form RurPaymentCrowdgifting answers.</summary>
        public FundRequest Opened;
        /// <summary>The request each such transfer answers, by the transaction token its form was given.</summary>
        public readonly Dictionary<string, string> Answering = new Dictionary<string, string>();
    }

    public static class Crowdgifting
    {
        private const string Path = "/private/fund/request/";

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, Path + "checkPhones.do", call => new CrowdgiftingCheckPhonesResponse
            {
                PhonesInfo = (call["phones"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => new CrowdgiftingCheckPhonesResponse.Info { Phone = p, ContainsPro = Clients.ByPhone(call.Bank, p) != null }).ToArray(),
            });
            Erib.Map(app, bank, Path + "create.do", call =>
            {
                var phones = (call["phones"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                if (phones.Count == 0)
                {
                    return Erib.Failed<CreateCrowdgiftingResponse>("Выберите получателей запроса.", 1, "phones");
                }
                var stranger = phones.FirstOrDefault(p => Clients.ByPhone(call.Bank, p) == null);
                if (stranger != null)
                {
                    return Erib.Failed<CreateCrowdgiftingResponse>($"Номер {stranger} не принадлежит клиенту банка.", 1, "phones");
                }
                var resource = call.Bank.Product(call["resource"]?.Split(':').Last() ?? "");
                if (resource == null || resource.Kind != ProductKinds.Cards)
                {
                    return Erib.Failed<CreateCrowdgiftingResponse>("Выберите карту зачисления.", 1, "resource");
                }
                if (!TryAmount(call["requiredAmount"], out var required))
                {
                    return Erib.Failed<CreateCrowdgiftingResponse>("Укажите необходимую сумму.", 1, "requiredAmount");
                }
                TryAmount(call["recommendedAmount"], out var recommended);
                State(call.Bank).Outgoing.Add(new FundRequest
                {
                    Id = call.Bank.NextId(),
                    Phones = phones,
                    Message = call["message"],
                    RequiredAmount = required,
                    RecommendedAmount = recommended > 0 ? recommended : Math.Round(required / phones.Count, 2),
                    CloseDate = call["closeDate"],
                    Resource = resource.Id,
                    State = "Открыт",
                });
                return new CreateCrowdgiftingResponse();
            });
            Erib.Map(app, bank, Path + "count.do", call => new CrowdgiftingRequestCountResponse
            {
                Count = State(call.Bank).Incoming.Count(r => r.State == "Не прочитан" && !r.Closed).ToString(),
            });
            Erib.Map(app, bank, Path + "incoming/list.do", call => new CrowdgiftingIncomingListResponse
            {
                IncomingRequests = State(call.Bank).Incoming.Where(r => r.Created >= (Products.ParseDate(call["fromDate"]) ?? DateTime.MinValue))
                    .Select(r => Incoming(call.Bank, r)).ToArray(),
            });
            Erib.Map(app, bank, Path + "incoming/read.do", call => Incoming(call, r =>
            {
                if (r.State == "Не прочитан") r.State = "Прочитан";
                State(call.Bank).Opened = r;
                return Erib.Ok();
            }));
            Erib.Map(app, bank, Path + "incoming/reject.do", call => Incoming(call, r =>
            {
                r.State = "Отклонен";
                return Erib.Ok();
            }));
            // Accepting answers the transfer to the requester, prefilled: it is saved and confirmed as a RurPayment.
            Erib.Map(app, bank, Path + "incoming/accept.do", call => Incoming(call, r =>
            {
                if (r.State == "Отклонен" || r.State == "Удовлетворен")
                {
                    return Erib.Failed<CrowdgiftinPaymentResponse>("Запрос уже обработан.");
                }
                return new CrowdgiftinPaymentResponse
                {
                    InitialData = Answer(call, r, call["amount"] ?? PaymentForms.Format(r.RequiredAmount)),
                    RequestIsClosed = r.Closed && call["confirmed"] != "true",
                    TransactionToken = call.Bank.NextId(),
                };
            }));
            // The app answers the request it shows (sending the recommended amount) as a transfer by phone under
            // a form of its own, naming no request: the one the customer opened is answered.
            Payments.OnStep(bank, "RurPaymentCrowdgifting", "init", call =>
            {
                var state = State(call.Bank);
                if (state.Opened == null)
                {
                    return Erib.Failed<PaymentResponse>("Запрос не найден.");
                }
                var token = call.Bank.NextId();
                state.Answering[token] = state.Opened.Id;
                return new PaymentResponse { InitialData = Answer(call, state.Opened, PaymentForms.Format(state.Opened.RecommendedAmount)), TransactionToken = token };
            });
            Erib.Map(app, bank, Path + "outgoing/list.do", call => new CrowdgiftingOutgoingListResponse
            {
                OugoingRequests = State(call.Bank).Outgoing.Select(r => Outgoing(call.Bank, r)).ToArray(),
            });
            Erib.Map(app, bank, Path + "outgoing/info.do", call =>
            {
                var request = State(call.Bank).Outgoing.FirstOrDefault(r => r.Id == call["id"]);
                return request == null ? Erib.Failed<CrowdgiftingOutgoingDetailsResponse>("Запрос не найден.")
                    : new CrowdgiftingOutgoingDetailsResponse { OutgoingRequest = Outgoing(call.Bank, request) };
            });
            Erib.Map(app, bank, Path + "outgoing/close.do", call =>
            {
                var request = State(call.Bank).Outgoing.FirstOrDefault(r => r.Id == call["id"]);
                if (request == null)
                {
                    return Erib.Failed<EmptyResponse>("Запрос не найден.");
                }
                (request.Closed, request.State, request.ClosedReason) = (true, "Закрыт", "Закрыт отправителем");
                return Erib.Ok();
            });
        }

        private static CrowdgiftingState State(Bank bank)
        {
            var state = bank.State<CrowdgiftingState>();
            if (state.Incoming == null)
            {
                state.Incoming = bank.Section<List<FundRequest>>("fundRequests") ?? new List<FundRequest>();
                foreach (var request in state.Incoming)
                {
                    // Requests read from the data file get fresh ids from the bank's counter and a
                    // creation date counted back from today the first time they are used. For
                    // example, DaysAgo 3 gives three days before today at 10:00. In the real
                    // service, each request keeps its own id and the time it was sent.
                    request.Id = bank.NextId();
                    request.Created = DateTime.Today.AddDays(-request.DaysAgo).AddHours(10);
                }
            }
            return state;
        }

        /// <summary>The transfer by phone to a request's sender, prefilled with the amount (RurPayment).</summary>
        private static InitialData Answer(Call call, FundRequest r, string amount)
        {
            var data = PaymentForms.RurInit(call);
            data.Form = new PaymentFormHolder(PaymentFormType.RurPayment);
            data.RurPayment.CardFields.IsFundPayment = PaymentForms.Text("isFundPayment", null, "true", false, false, false);
            data.RurPayment.CardFields.FundResponseId = PaymentForms.Text("fundResponseId", null, r.Id, false, false, false);
            var values = new Dictionary<string, string>
            {
                ["receiverSubType"] = "ourPhone",
                ["externalPhoneNumber"] = Clients.ByPhone(call.Bank, r.From).Phone,
                ["sellAmount"] = amount,
                ["messageToReceiver"] = call["message"],
            };
            if (call["resource"] != null)
            {
                values["fromResource"] = call["resource"].Contains(':') ? call["resource"] : "card:" + call["resource"];
            }
            return PaymentForms.Prefill(data, values);
        }

        private static object Incoming(Call call, Func<FundRequest, object> reply)
        {
            var request = State(call.Bank).Incoming.FirstOrDefault(r => r.Id == call["id"]);
            return request == null ? Erib.Failed<EmptyResponse>("Запрос не найден.") : reply(request);
        }

        private static bool TryAmount(string text, out decimal amount)
        {
            return decimal.TryParse((text ?? "").Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) && amount > 0;
        }

        /// <summary>
        /// The customer's transfer by an incoming request was executed: the request (named, or answered by the
        /// form given this transaction token) is satisfied.
        /// </summary>
        public static void Satisfied(Bank bank, string requestId, string token)
        {
            var state = State(bank);
            requestId ??= token == null ? null : state.Answering.GetValueOrDefault(token);
            var request = state.Incoming.FirstOrDefault(r => r.Id == requestId);
            if (request != null)
            {
                request.State = "Удовлетворен";
            }
        }

        private static IncomingCrowdgiftingRequest Incoming(Bank bank, FundRequest r)
        {
            return new IncomingCrowdgiftingRequest
            {
                Id = r.Id,
                State = r.State,
                RequiredSum = (double)r.RequiredAmount,
                RecommendedSum = (double)r.RecommendedAmount,
                // The day alone: the app takes the creation date for a bare date and shows the end of that day.
                CreateDate = new DateTimeHolder(r.Created.Date),
                CloseDate = r.CloseDate,
                Message = r.Message,
                Fio = Clients.ByPhone(bank, r.From)?.Name,
                // In the form the app's address book holds its numbers: 7 and ten digits.
                Phones = new[] { "7" + Clients.Phone(r.From) },
                RequestState = r.Closed ? "Закрыт" : "Открыт",
            };
        }

        /// <summary>
        /// An outgoing request as the app shows it. The clients asked answer it the first time the
        /// customer looks: each one who is not incognito gives the recommended amount to the card.
        /// </summary>
        private static OutgoingCrowdgiftingRequest Outgoing(Bank bank, FundRequest r)
        {
            var card = bank.Product(r.Resource);
            foreach (var phone in r.Phones.Where(p => !r.Closed && !r.Answers.ContainsKey(p)))
            {
                var client = Clients.ByPhone(bank, phone);
                if (client.Incognito)
                {
                    r.Answers[phone] = ("Не прочитан", 0, null);
                    continue;
                }
                // The move names no source product and leaves the giver's Balance unchanged, so
                // the recommended amount simply appears on the card. In the real service, each
                // giver pays from a product of their own.
                bank.Move(null, card, r.RecommendedAmount, "Перевод по запросу денег", "RurPayment", client.Name, "Переводы");
                r.Answers[phone] = ("Удовлетворен", r.RecommendedAmount, "Держи!");
            }
            var accumulated = r.Answers.Values.Sum(a => a.Sum);
            return new OutgoingCrowdgiftingRequest
            {
                Id = r.Id,
                State = r.Closed ? "Закрыт" : "Открыт",
                RequiredSum = (double)r.RequiredAmount,
                RecommendedSum = (double)r.RecommendedAmount,
                CreateDate = new DateTimeHolder(r.Created.Date),
                CloseDate = r.CloseDate,
                Message = r.Message,
                AccumulatedSum = (double)accumulated,
                ExpectedCloseDate = r.CloseDate,
                Resource = PaymentForms.ResourceValue(card),
                ClosedReason = r.ClosedReason,
                Requests = r.Answers.Select(a => new CrowdgiftingSender
                {
                    Phone = a.Key,
                    Fio = Clients.ByPhone(bank, a.Key)?.Name,
                    State = a.Value.State,
                    Sum = PaymentForms.Format(a.Value.Sum),
                    Message = a.Value.Message,
                }).ToArray(),
            };
        }
    }
}
