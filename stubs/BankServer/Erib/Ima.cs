// Stands in for the node's metal accounts: the metals an account can be opened in (the data
// file's "imaProducts", at the bank's rates), the bank's offices ("offices"), the opening claim
// (IMAOpeningClaim: confirmed, it opens a metal account with the metal bought from the chosen
// source) and buying or selling metal between an account or card and a metal account
// (IMAPayment), at the server's rates: the bank sells metal at its sell rate and buys at its buy rate.
using System.Globalization;
using Jaltario.Common.Models;
using Jaltario.Ima;
using Jaltario.Payments;
using AppDocument = Jaltario.Payments.Document;

namespace BankServer.Erib
{
    /// <summary>A metal of the data file's "imaProducts".</summary>
    public sealed class ImaOffer
    {
        public string Id;
        public string Name;
        public string Currency;
    }

    /// <summary>An office of the data file's "offices".</summary>
    public sealed class OfficeSeed
    {
        public string Name;
        public string City;
        public string Street;
        public string House;
        public string Tb;
        public string Osb;
        public string Vsp;
        public bool IsIma;
    }

    /// <summary>A purchase or sale being filled in: the products, the metal and the money.</summary>
    internal sealed class MetalDeal
    {
        public ImaOffer Offer;
        public Office Office;
        public Product From;
        public Product To;
        /// <summary>What leaves From, in its currency, and what reaches To, in its own.</summary>
        public decimal Sell;
        public decimal Buy;
        /// <summary>Repeats an executed deal: it keeps that deal's mass of metal.</summary>
        public bool Repeat;
    }

    public static class Ima
    {
        private const string OpenForm = "IMAOpeningClaim";
        private const string PaymentForm = "IMAPayment";

        /// <summary>The data file's "offices" (also the map's), as the claims name them: by their codes (tb, osb, vsp).</summary>
        public static List<Office> Offices(Bank bank)
        {
            return (bank.Section<List<OfficeSeed>>("offices") ?? new List<OfficeSeed>()).Select(o => new Office
            {
                Code = $"{o.Osb}/{o.Vsp}",
                Name = o.Name,
                Address = $"г. {o.City}, {o.Street}, д. {o.House}",
                Tb = o.Tb,
                Osb = o.Osb,
                Vsp = o.Vsp,
                IsIma = o.IsIma,
                ParentSynchKey = o.Tb,
            }).ToList();
        }

        private static List<ImaOffer> Offers(Bank bank) => bank.Section<List<ImaOffer>>("imaProducts") ?? new List<ImaOffer>();

        private static string Number(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>Roubles per gram the bank takes when it sells metal.</summary>
        private static decimal Course(Bank bank, string metal) => bank.Rate(metal).Sell;

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/ima/products/list.do", call => new ImaProductListResponse
            {
                ImaProductList = Offers(bank).Select(o => new ImaProduct
                {
                    Id = o.Id,
                    Name = o.Name,
                    Currency = new Currency { Code = o.Currency },
                    Rate = Number(Course(bank, o.Currency)),
                    NationalCurrency = new Currency { Code = "RUB" },
                }).ToArray(),
            });

            Erib.Map(app, bank, "/private/ima/office/list.do", call => new ImaOfficeListResponse
            {
                OfficeList = Offices(bank)
                    .Where(o => o.IsIma && (string.IsNullOrEmpty(call["parentSynchKey"]) || o.ParentSynchKey == call["parentSynchKey"]))
                    .Where(o => string.IsNullOrEmpty(call["name"]) || o.Name.Contains(call["name"], StringComparison.OrdinalIgnoreCase)
                                || o.Address.Contains(call["name"], StringComparison.OrdinalIgnoreCase))
                    .ToArray(),
            });

            Payments.OnStep(bank, OpenForm, "init", call =>
            {
                var offer = Offers(bank).FirstOrDefault(o => o.Id == call["depositId"]);
                if (offer == null)
                {
                    return Erib.Failed<PaymentResponse>("Металл не найден.");
                }
                var document = Payments.Create(bank, OpenForm);
                document.Tag = new MetalDeal { Offer = offer };
                return Claims.Init(document, OpeningFields(bank, document, offer));
            });

            Payments.OnStep(bank, OpenForm, "save", call =>
            {
                var document = Pending(call);
                if (!(document?.Tag is MetalDeal deal))
                {
                    return Erib.Failed<PaymentResponse>("Заявка не найдена. Начните открытие счета заново.");
                }
                deal.From = Claims.Chosen(bank, call["fromResource"]);
                deal.Office = Offices(bank).FirstOrDefault(o => o.Vsp == call["vsp"] && o.Osb == call["osb"]) ?? Offices(bank).FirstOrDefault(o => o.IsIma);
                var refusal = Price(bank, call, deal, deal.Offer.Currency);
                if (refusal != null)
                {
                    return refusal;
                }
                document.Fields = new Dictionary<string, string>(call.Fields);
                document.State = "saved";
                return Claims.Reply(document, new AppDocument { IMAOpeningClaimDocument = OpeningDocument(bank, document, deal) });
            });

            Payments.OnConfirm(bank, OpenForm, (call, document) =>
            {
                var deal = (MetalDeal)document.Tag;
                if (call.Operation == "edit")
                {
                    return Claims.Edit(document, OpeningFields(bank, document, deal.Offer));
                }
                if (document.State == "saved")
                {
                    deal.To = new Product
                    {
                        Kind = ProductKinds.Imas,
                        Id = bank.NextId(),
                        Name = deal.Offer.Name,
                        Currency = deal.Offer.Currency,
                        OpenDate = DateTime.Today,
                    };
                    deal.To.Number = $"20309A98438{deal.To.Id.PadLeft(9, '0')}";
                    if (!Execute(bank, document, deal, $"Открытие счета {deal.Offer.Name}"))
                    {
                        return Erib.Failed<PaymentResponse>("Недостаточно средств на счете списания.");
                    }
                    bank.Products.Add(deal.To);
                }
                return Claims.Reply(document, new AppDocument { IMAOpeningClaimDocument = OpeningDocument(bank, document, deal) });
            });

            Payments.OnStep(bank, PaymentForm, "init", call =>
            {
                var document = Payments.Create(bank, PaymentForm);
                document.Tag = new MetalDeal();
                return Claims.Init(document, PaymentFields(bank, document));
            });

            Payments.OnStep(bank, PaymentForm, "save", call =>
            {
                var document = Pending(call) ?? Repeat(bank, call);
                if (!(document?.Tag is MetalDeal deal))
                {
                    return Erib.Failed<PaymentResponse>("Документ не найден. Начните операцию заново.");
                }
                deal.From = Claims.Chosen(bank, call["fromResource"]);
                deal.To = Claims.Chosen(bank, call["toResource"]);
                if (deal.From == null || deal.To == null || (deal.From.Kind == ProductKinds.Imas) == (deal.To.Kind == ProductKinds.Imas))
                {
                    return Erib.Failed<PaymentResponse>("Выберите металлический счет и счет или карту в рублях.", elementId: "toResource");
                }
                var refusal = Price(bank, call, deal, (deal.From.Kind == ProductKinds.Imas ? deal.From : deal.To).Currency);
                if (refusal != null)
                {
                    return refusal;
                }
                document.Fields = new Dictionary<string, string>(call.Fields);
                document.State = "saved";
                return Claims.Reply(document, new AppDocument { IMAPaymentDocument = PaymentDocument(bank, document, deal) });
            });

            Payments.OnConfirm(bank, PaymentForm, (call, document) =>
            {
                var deal = (MetalDeal)document.Tag;
                if (call.Operation == "edit")
                {
                    return Claims.Edit(document, PaymentFields(bank, document));
                }
                var buying = deal.To.Kind == ProductKinds.Imas;
                if (document.State == "saved" && !Execute(bank, document, deal, buying ? "Покупка металла" : "Продажа металла"))
                {
                    return Erib.Failed<PaymentResponse>("Недостаточно средств на счете списания.");
                }
                return Claims.Reply(document, new AppDocument { IMAPaymentDocument = PaymentDocument(bank, document, deal) });
            });
        }

        /// <summary>The metal account opening claim's form for a metal of the data file.</summary>
        private static InitialData OpeningFields(Bank bank, Document document, ImaOffer offer)
        {
            var office = Offices(bank).FirstOrDefault(o => o.IsIma) ?? new Office();
            return new InitialData
            {
                IMAOpeningClaim = new IMAOpeningClaimInitialData
                {
                    DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                    DocumentDate = Claims.Date("documentDate", "Дата документа", DateTime.Today),
                    IMAId = Claims.Text("imaId", "Металл", offer.Id, false),
                    IMAName = Claims.Text("imaName", "Металл", offer.Name),
                    IMAType = Claims.Text("imaType", "Тип", offer.Currency, false),
                    IMASubType = Claims.Text("imaSubType", "Подвид", "1", false),
                    OpeningDate = Claims.Date("openingDate", "Дата открытия", DateTime.Today),
                    BuyCurrency = Claims.Text("buyCurrency", "Металл", offer.Currency, false),
                    BuyAmount = Claims.Money("buyAmount", "Масса, г", null, offer.Currency, true),
                    Course = Claims.Number("course", "Курс покупки", Course(bank, offer.Currency)),
                    FromResource = Claims.Resource("fromResource", "Счет списания", Claims.Sources(bank, "RUB")),
                    // The office each source is held at (the customer's own), where the metal account opens.
                    Offices = Claims.Sources(bank, "RUB").Select(p => new Office
                    {
                        Code = Claims.ResourceId(p), Name = office.Name, Address = office.Address, Tb = office.Tb, Osb = office.Osb,
                        Vsp = office.Vsp, IsIma = office.IsIma, ParentSynchKey = office.ParentSynchKey,
                    }).ToArray(),
                    SellCurrency = Claims.Text("sellCurrency", "Валюта списания", "RUB", false),
                    SellAmount = Claims.Money("sellAmount", "Сумма списания", null, "RUB", true),
                    ExactAmount = Claims.Text("exactAmount", "Точная сумма", null, false),
                    OperationCode = Claims.Text("operationCode", "Код операции", "{VO60070}", false),
                    OfficeName = Claims.Text("officeName", "Отделение", office.Name),
                    OfficeAddress = Claims.Text("officeAddress", "Адрес отделения", office.Address),
                    Tb = Claims.Text("tb", "ТБ", office.Tb, false),
                    Osb = Claims.Text("osb", "ОСБ", office.Osb, false),
                    Vsp = Claims.Text("vsp", "ВСП", office.Vsp, false),
                },
            };
        }

        /// <summary>The form of a purchase or sale of metal between the customer's products.</summary>
        private static InitialData PaymentFields(Bank bank, Document document)
        {
            var products = Claims.Sources(bank).Concat(bank.OfKind(ProductKinds.Imas)).ToList();
            return new InitialData
            {
                IMAPayment = new IMAPaymentInitialData
                {
                    DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                    DocumentDate = Claims.Date("documentDate", "Дата документа", DateTime.Today),
                    // Selling, the app presets the metal account as the source, buying as the target (it
                    // fills only an empty choice): no product is selected.
                    FromResource = Claims.Resource("fromResource", "Счет списания", products, ""),
                    ToResource = Claims.Resource("toResource", "Счет зачисления", products, ""),
                    BuyAmount = Claims.Money("buyAmount", "Сумма зачисления", null, null, true),
                    SellAmount = Claims.Money("sellAmount", "Сумма списания", null, null, true),
                    ExactAmount = Claims.Text("exactAmount", "Точная сумма", null, false),
                    OperationCode = Claims.Text("operationCode", "Код операции", "{VO60070}", false),
                },
            };
        }

        /// <summary>The document of a save: named by id, else by the transaction token init gave.</summary>
        private static Document Pending(Call call)
        {
            var document = Payments.DocumentOf(call) ?? Payments.OfToken(call);
            return document?.State == "draft" ? document : null;
        }

        /// <summary>
        /// A new purchase or sale repeating the executed one whose view the save's token names
        /// (the history's «Повторить» sends the viewed page's fields); else null.
        /// </summary>
        private static Document Repeat(Bank bank, Call call)
        {
            // The token names the document viewed, or an operation of the data file (which has none).
            var form = Payments.OfToken(call) is { } viewed
                ? (viewed.State == "executed" ? viewed.Form : null)
                : bank.Operations.FirstOrDefault(o => o.Id == call["transactionToken"])?.Form;
            if (form != PaymentForm)
            {
                return null;
            }
            var document = Payments.Create(bank, PaymentForm);
            document.Tag = new MetalDeal { Repeat = true };
            return document;
        }

        /// <summary>
        /// Prices the deal from the amount the customer fixed (the metal's mass or the money), at
        /// the bank's rates; refuses an empty amount or one over the source's balance.
        /// </summary>
        private static PaymentResponse Price(Bank bank, Call call, MetalDeal deal, string metal)
        {
            var fromCurrency = deal.From?.Currency ?? "RUB";
            var toCurrency = deal.To?.Currency ?? metal;
            var buy = Claims.Amount(call["buyAmount"]);
            var sell = Claims.Amount(call["sellAmount"]);
            if (deal.From == null || !(buy > 0 || sell > 0))
            {
                return Erib.Failed<PaymentResponse>("Введите сумму операции.", elementId: "buyAmount");
            }
            // The amount fixed on the side the customer chose; the other follows at the rate.
            // A repeat keeps the metal's mass: a purchase fixes what reaches the metal account.
            var destinationExact = call["exactAmount"] == "DestinationFieldExact" || !(sell > 0) || (deal.Repeat && deal.To.Kind == ProductKinds.Imas);
            if (destinationExact)
            {
                deal.Buy = buy.Value;
                deal.Sell = bank.Cost(buy.Value, toCurrency, fromCurrency);
            }
            else
            {
                deal.Sell = sell.Value;
                deal.Buy = bank.Convert(sell.Value, fromCurrency, toCurrency);
            }
            return deal.From.Balance < deal.Sell ? Erib.Failed<PaymentResponse>("Недостаточно средств на счете списания.", elementId: "fromResource") : null;
        }

        /// <summary>Moves the deal's money and metal and marks the document executed.</summary>
        private static bool Execute(Bank bank, Document document, MetalDeal deal, string description)
        {
            if (deal.From.Balance < deal.Sell)
            {
                return false;
            }
            var operation = bank.Move(deal.From, null, deal.Sell, description, document.Form);
            // The metal (or the money for it) reaches the target at the price fixed when saved.
            deal.To.Balance += deal.Buy;
            operation.To = deal.To;
            operation.ToAmount = deal.Buy;
            operation.Document = document;
            document.State = "executed";
            return true;
        }

        private static IMAOpeningClaimDocument OpeningDocument(Bank bank, Document document, MetalDeal deal)
        {
            return new IMAOpeningClaimDocument
            {
                DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                DocumentDate = Claims.Date("documentDate", "Дата документа", document.Date),
                ToAccount = deal.To == null ? null : Claims.Text("toAccount", "Металлический счет", deal.To.Number),
                OpeningDate = Claims.Date("openingDate", "Дата открытия", DateTime.Today),
                BuyCurrency = Claims.Text("buyCurrency", "Металл", deal.Offer.Currency, false),
                BuyAmount = Claims.Money("buyAmount", "Масса, г", deal.Buy, deal.Offer.Currency),
                Course = Claims.Number("course", "Курс покупки", Course(bank, deal.Offer.Currency)),
                FromResource = Claims.Resource("fromResource", "Счет списания", new[] { deal.From }, editable: false),
                SellAmount = Claims.Money("sellAmount", "Сумма списания", deal.Sell, deal.From.Currency),
                OfficeName = Claims.Text("officeName", "Отделение", deal.Office?.Name),
                OfficeAddress = Claims.Text("officeAddress", "Адрес отделения", deal.Office?.Address),
            };
        }

        /// <summary>A purchase or sale of metal, or a metal account's opening, made in the app, as the history opens it; null for another document.</summary>
        public static PaymentResponse View(Bank bank, Document document)
        {
            return !(document.Tag is MetalDeal deal) ? null : Claims.Reply(document, document.Form == OpenForm
                ? new AppDocument { IMAOpeningClaimDocument = OpeningDocument(bank, document, deal) }
                : new AppDocument { IMAPaymentDocument = PaymentDocument(bank, document, deal) });
        }

        /// <summary>A purchase or sale of metal of the history (the data file's has no document), from what the operation moved.</summary>
        public static IMAPaymentDocument PaymentView(Bank bank, Operation operation)
        {
            var deal = new MetalDeal { From = operation.From, To = operation.To, Sell = operation.Amount, Buy = operation.ToAmount };
            return PaymentDocument(bank, new Document { Id = operation.Id, Date = operation.Date }, deal);
        }

        private static IMAPaymentDocument PaymentDocument(Bank bank, Document document, MetalDeal deal)
        {
            var metal = deal.To.Kind == ProductKinds.Imas ? deal.To.Currency : deal.From.Currency;
            return new IMAPaymentDocument
            {
                DocumentNumber = Claims.Integer("documentNumber", "Номер документа", document.Id),
                DocumentDate = Claims.Date("documentDate", "Дата документа", document.Date),
                FromResource = Claims.Resource("fromResource", "Счет списания", new[] { deal.From }, editable: false),
                ToResource = Claims.Resource("toResource", "Счет зачисления", new[] { deal.To }, editable: false),
                BuyAmount = Claims.Money("buyAmount", "Сумма зачисления", deal.Buy, deal.To.Currency),
                SellAmount = Claims.Money("sellAmount", "Сумма списания", deal.Sell, deal.From.Currency),
                Course = Claims.Number("course", "Курс", deal.To.Kind == ProductKinds.Imas ? bank.Rate(metal).Sell : bank.Rate(metal).Buy),
                OperationCode = Claims.Text("operationCode", "Код операции", "{VO60070}", false),
            };
        }
    }
}
