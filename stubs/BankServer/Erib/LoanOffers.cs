// Stands in for the node's credit offers: the loan and credit card offers the bank has for the
// customer (the data file's "loanOffers" and "loanCardOffers"), the card offer's options, the
// offices to collect the card at ("offices") and the card claim (LoanCardOffer): confirmed, the
// new credit card is issued in the chosen office with the limit chosen; edited before, its form again.
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.LoanOffers;
using Jaltario.Payments;
using AppDocument = Jaltario.Payments.Document;

namespace BankServer.Erib
{
    /// <summary>A credit card offer of the data file's "loanCardOffers".</summary>
    public sealed class CardOffer
    {
        public string LoanId;
        public string OfferId;
        public string Name;
        public string CardType;
        public decimal Limit;
        public decimal Rate;
        public int Grace;
        public decimal GraceRate;
        public decimal FirstYear;
        public decimal NextYear;
        public string Terms;
    }

    /// <summary>A loan offer of the data file's "loanOffers".</summary>
    public sealed class CashLoanOffer
    {
        public string Name;
        public decimal Rate;
        public int MaxDuration;
        public decimal MaxLimit;
    }

    /// <summary>A card claim being filled in.</summary>
    internal sealed class CardClaim
    {
        public CardOffer Offer;
        public decimal Amount;
        public string Place;
        public Product Card;
    }

    public static class LoanOffers
    {
        private const string Form = "LoanCardOffer";

        private static List<CardOffer> CardOffers(Bank bank) => bank.Section<List<CardOffer>>("loanCardOffers") ?? new List<CardOffer>();

        private static string Number(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>The limits offered: the offer's limit and lower ones, by 10 000 down to a third of it.</summary>
        private static IEnumerable<decimal> Limits(CardOffer offer)
        {
            for (var limit = offer.Limit; limit >= offer.Limit / 3 && limit > 0; limit -= 10000)
            {
                yield return limit;
            }
        }

        public static void Map(WebApplication app, Bank bank)
        {
            // An offer taken up is offered no more.
            bool Open(CardOffer offer) => !bank.Documents.Values.Any(d => d.Form == Form && d.State == "executed" && ((CardClaim)d.Tag).Offer.OfferId == offer.OfferId);

            Erib.Map(app, bank, "/private/loan/loanOffer/show.do", call => new LoanOfferResponse
            {
                OfferInfoData = new OfferInfoData
                {
                    LoanOffers = (bank.Section<List<CashLoanOffer>>("loanOffers") ?? new List<CashLoanOffer>()).Select(o => new LoanOffer
                    {
                        Name = o.Name,
                        ProcentRate = Number(o.Rate),
                        MaxDuration = o.MaxDuration.ToString(),
                        MaxLimitAmount = o.MaxLimit.ToString("0", CultureInfo.InvariantCulture),
                        Currency = new Currency { Code = "RUB" },
                    }).ToArray(),
                    LoanCardOffers = CardOffers(bank).Where(Open).Select(o => new LoanCardOffer
                    {
                        Name = o.Name,
                        MaxLimitAmount = (double)o.Limit,
                        Currency = new Currency { Code = "RUB" },
                        OfferType = new EnumHolder<OfferType>(OfferType.newCard),
                        NewCardType = o.CardType,
                    }).ToArray(),
                },
            });

            Erib.Map(app, bank, "/private/payments/loan/cardOffer.do", call => new LoanCardOfferInitResponse
            {
                TransactionToken = bank.NextId(),
                LoanCardOfferStage = CardOffers(bank).Where(Open).Select(o => new LoanCardOfferStageTypeOption
                {
                    LoanId = o.LoanId,
                    OfferId = o.OfferId,
                    Name = o.Name,
                    GracePeriodDuration = o.Grace,
                    GracePeriodInterestRate = Number(o.GraceRate),
                    MaxLimit = Erib.Money(o.Limit, "RUB"),
                    OfferInterestRate = Number(o.Rate),
                    FirstYearPayment = Erib.Money(o.FirstYear, "RUB"),
                    NextYearPayment = Erib.Money(o.NextYear, "RUB"),
                    Terms = o.Terms,
                }).ToArray(),
            });

            Erib.Map(app, bank, "/private/creditcard/office/list.do", call => new LoanCardOfferOfficeResponse
            {
                OfficeList = Ima.Offices(bank)
                    .Where(o => string.IsNullOrWhiteSpace(call["officeNumber"]) || o.Name.Contains(call["officeNumber"].Trim()))
                    .Select(o => new LoanCardOfferOffice { Address = o.Address, Name = o.Name, Tb = o.Tb, Osb = o.Osb, Vsp = o.Vsp })
                    .ToArray(),
            });

            Payments.OnStep(bank, Form, "init", call =>
            {
                var offer = CardOffers(bank).FirstOrDefault(o => o.LoanId == call["loanId"] && o.OfferId == call["offerId"]);
                if (offer == null || !Open(offer))
                {
                    return Erib.Failed<PaymentResponse>("Предложение больше недействительно.");
                }
                var document = Payments.Create(bank, Form);
                document.Tag = new CardClaim { Offer = offer };
                return Claims.Init(document, OfferFields(bank, document, offer));
            });

            Payments.OnStep(bank, Form, "save", call =>
            {
                var document = Payments.DocumentOf(call) ?? Payments.OfToken(call);
                if (!(document?.Tag is CardClaim claim) || document.State != "draft")
                {
                    return Erib.Failed<PaymentResponse>("Заявка не найдена. Начните оформление заново.");
                }
                var amount = Claims.Amount(call["amount"]);
                if (amount == null || amount <= 0 || amount > claim.Offer.Limit)
                {
                    return Erib.Failed<PaymentResponse>("Выберите кредитный лимит.", elementId: "amount");
                }
                var office = Ima.Offices(bank).FirstOrDefault(o => o.Vsp == call["vsp"] && o.Osb == call["osb"]);
                if (office == null)
                {
                    return Erib.Failed<PaymentResponse>("Выберите отделение, где получите карту.", elementId: "place");
                }
                claim.Amount = amount.Value;
                claim.Place = $"{office.Name}, {office.Address}";
                document.Fields = new Dictionary<string, string>(call.Fields);
                document.State = "saved";
                return Claims.Reply(document, new AppDocument { LoanCardOfferDocument = ClaimDocument(bank, document, claim) });
            });

            Payments.OnConfirm(bank, Form, (call, document) =>
            {
                var claim = (CardClaim)document.Tag;
                if (call.Operation == "edit")
                {
                    return Claims.Edit(document, OfferFields(bank, document, claim.Offer));
                }
                if (document.State == "saved")
                {
                    var id = bank.NextId();
                    claim.Card = new Product
                    {
                        Kind = ProductKinds.Cards,
                        Id = id,
                        Name = claim.Offer.CardType ?? claim.Offer.Name,
                        Number = $"4276380{id.PadLeft(9, '0')}",
                        Type = "credit",
                        // Being made; the customer collects it in the office.
                        State = "delivery",
                        Balance = claim.Amount,
                        CardAccount = $"40817810438{id.PadLeft(9, '0')}",
                        ExpireDate = DateTime.Today.AddYears(3).ToString("MM/yyyy"),
                        OpenDate = DateTime.Today,
                        Rate = claim.Offer.Rate,
                    };
                    bank.Products.Add(claim.Card);
                    document.State = "executed";
                }
                return Claims.Reply(document, new AppDocument { LoanCardOfferDocument = ClaimDocument(bank, document, claim) });
            });
        }

        /// <summary>The claim's form for an offer, as init gives it and an edit gives it again.</summary>
        private static InitialData OfferFields(Bank bank, Document document, CardOffer offer)
        {
            var customer = bank.Customer;
            var office = Ima.Offices(bank).FirstOrDefault() ?? new Jaltario.Ima.Office();
            return new InitialData
            {
                LoanCardOffer = new LoanCardOfferInitialData
                {
                    PassportNumber = Claims.Text("passportNumber", "Паспорт", bank.Data["customerPassport"]?.ToString(), false),
                    Loan = Claims.Text("loan", "Предложение", offer.LoanId, false),
                    OfferId = Claims.Text("offerId", "Предложение", offer.OfferId, false),
                    IdWay = Claims.Text("idWay", "Способ получения", "office", false),
                    Tb = Claims.Text("tb", "ТБ", office.Tb, false),
                    Osb = Claims.Text("osb", "ОСБ", office.Osb, false),
                    Vsp = Claims.Text("vsp", "ВСП", office.Vsp, false),
                    Place = Claims.Text("place", "Отделение выдачи", office.Address, false),
                    OfferType = Claims.Text("offerType", "Тип предложения", nameof(OfferType.newCard), false),
                    DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id, false),
                    DocumentDate = Claims.Date("documentDate", "Дата документа", DateTime.Today, false),
                    CreditCard = Claims.Text("creditCard", "Кредитная карта", offer.Name, false),
                    InterestRate = Claims.Number("interestRate", "Процентная ставка", offer.Rate, false),
                    FirstYearPayment = Claims.Money("firstYearPayment", "Обслуживание в первый год", offer.FirstYear, "RUB"),
                    NextYearPayment = Claims.Money("nextYearPayment", "Обслуживание в следующие годы", offer.NextYear, "RUB"),
                    Amount = Claims.List("amount", "Кредитный лимит", Limits(offer).Select(l => (l.ToString("0"), l.ToString("N0", new CultureInfo("ru-RU")) + " руб.")), offer.Limit.ToString("0")),
                    Currency = Claims.Text("currency", "Валюта", "RUB", false),
                    SurName = Claims.Text("surName", "Фамилия", customer.SurName, false),
                    FirstName = Claims.Text("firstName", "Имя", customer.FirstName, false),
                    PatrName = Claims.Text("patrName", "Отчество", customer.PatrName, false),
                    Duration = Claims.Text("duration", "Срок изготовления", "5 рабочих дней", false),
                },
            };
        }

        private static LoanCardOfferDocument ClaimDocument(Bank bank, Document document, CardClaim claim)
        {
            var customer = bank.Customer;
            return new LoanCardOfferDocument
            {
                DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                DocumentDate = Claims.Date("documentDate", "Дата документа", document.Date),
                OfferType = Claims.Text("offerType", "Тип предложения", nameof(OfferType.newCard)),
                CreditCard = Claims.Text("creditCard", "Кредитная карта", claim.Offer.Name),
                InterestRate = Claims.Number("interestRate", "Процентная ставка", claim.Offer.Rate),
                FirstYearPayment = Claims.Money("firstYearPayment", "Обслуживание в первый год", claim.Offer.FirstYear, "RUB"),
                NextYearPayment = Claims.Money("nextYearPayment", "Обслуживание в следующие годы", claim.Offer.NextYear, "RUB"),
                Amount = Claims.Money("amount", "Кредитный лимит", claim.Amount, "RUB"),
                Currency = Claims.Text("currency", "Валюта", "RUB"),
                SurName = Claims.Text("surName", "Фамилия", customer.SurName),
                FirstName = Claims.Text("firstName", "Имя", customer.FirstName),
                PatrName = Claims.Text("patrName", "Отчество", customer.PatrName),
                Place = Claims.Text("place", "Отделение выдачи", claim.Place),
                Duration = Claims.Text("duration", "Срок изготовления", "5 рабочих дней"),
            };
        }
    }
}
