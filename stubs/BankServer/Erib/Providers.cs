// Stands in for the node's dictionaries and service providers: national banks, the card issuer and
// card currency, the providers of the data file (list and search in the region chosen, services) with
// their payment form (RurPayJurSB), and the search of the payments history.
using System.Text.RegularExpressions;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;
using static BankServer.Erib.PaymentForms;
using PayBankDetails = Jaltario.Payments.BankDetails;

namespace BankServer.Erib
{
    /// <summary>A provider of the data file's "providers": who is paid, and for what.</summary>
    public sealed class ServiceProvider
    {
        public string Id;
        public string Name;
        public string CategoryId;
        public string Inn;
        public string Account;
        public string Bic;
        public string BankName;
        public string Billing;
        public bool AutoPayment;
        /// <summary>The regions it serves (none: every region).</summary>
        public List<string> Regions;
        public List<ProviderService> Services = new List<ProviderService>();
    }

    public sealed class ProviderService
    {
        public string Id;
        public string Name;
        /// <summary>The title of the amount field, when the service names it its own way (a gift card's nominal).</summary>
        public string AmountTitle;
        public List<ProviderField> Fields = new List<ProviderField>();
    }

    /// <summary>A requisite the customer fills: its name, title and the pattern it must match.</summary>
    public sealed class ProviderField
    {
        public string Name;
        public string Title;
        public string Mask;
        /// <summary>Filled with the customer's phone (the app reads it from the iTunes payment's phone field).</summary>
        public bool CustomerPhone;
    }

    public sealed class ProviderCategory
    {
        public string Id;
        public string Title;
        /// <summary>The budget's category its payments are counted in.</summary>
        public string AlfCategory;
    }

    /// <summary>A bank of the data file's "nationalBanks".</summary>
    public sealed class NationalBank
    {
        public string Bic;
        public string Name;
        public string Account;
    }

    public static class Providers
    {
        /// <summary>The receiver part of a provider's payment form: the provider, its service and its bank details.</summary>
        internal static Receiver ReceiverOf(ServiceProvider provider, ProviderService service)
        {
            return new Receiver
            {
                Name = Text("receiverName", "Получатель", provider.Name, false, false),
                ServiceName = Text("serviceName", "Услуга", service.Name, false, false),
                BankDetails = new PayBankDetails
                {
                    ChoiseType = InnChoise.INN,
                    Inn = Text("receiverINN", "ИНН", provider.Inn, false, false),
                    Account = Text("receiverAccount", "Счет", provider.Account, false, false),
                    Bank = new Jaltario.Payments.Bank
                    {
                        ChoiseType = BicChoise.BIC,
                        Name = Text("receiverBankName", "Банк", provider.BankName, false, false),
                        Bic = Text("receiverBIC", "БИК", provider.Bic, false, false),
                    },
                },
            };
        }

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/dictionary/banks/national.do", call => new BanksDictionaryResponse
            {
                BanksList = call.Bank.Section<List<NationalBank>>("nationalBanks").Select(b => new BankDict { Bic = b.Bic, Name = b.Name, Account = b.Account }).ToArray(),
            });
            Erib.Map(app, bank, "/private/dictionary/banks/issuer.do", call => new BankIssuerResponse
            {
                ZentaniaIsIssuer = new BoolHolder(IsOurs(call.Bank, call["cardNumber"])),
            });
            Erib.Map(app, bank, "/private/cards/currency.do", call =>
            {
                var number = call["cardNumber"];
                if (!string.IsNullOrEmpty(call["phoneNumber"]))
                {
                    number = Clients.ByPhone(call.Bank, call["phoneNumber"])?.Card;
                    if (number == null)
                    {
                        return Erib.Failed<CardsCurrencyResponse>("Получатель с таким номером телефона не найден среди клиентов банка.", 1, "phoneNumber");
                    }
                }
                var digits = new string((number ?? "").Where(char.IsDigit).ToArray());
                var own = call.Bank.OfKind(ProductKinds.Cards).FirstOrDefault(c => c.Number == digits);
                return new CardsCurrencyResponse { CardNumber = digits, Currency = new Currency { Code = own?.Currency ?? "RUB" } };
            });
            Erib.Map(app, bank, "/private/provider/list.do", call =>
            {
                var categories = call.Bank.Section<List<ProviderCategory>>("providerCategories");
                var providers = All(call.Bank).Where(p => call["autoPayment"] != "true" || p.AutoPayment).Where(p => Serves(p, call.Bank.Customer.RegionId));
                var elements = string.IsNullOrEmpty(call["categoryId"])
                    ? categories.Where(c => providers.Any(p => p.CategoryId == c.Id)).Select(c => new ServicesPaymentElement { Id = c.Id, Type = ServicesPaymentType.category, Title = c.Title })
                    : providers.Where(p => p.CategoryId == call["categoryId"]).Select(p => new ServicesPaymentElement
                    {
                        Id = p.Id, Type = ServicesPaymentType.provider, Title = p.Name, Description = $"ИНН {p.Inn}",
                    });
                var offset = int.TryParse(call["paginationOffset"], out var o) ? o : 0;
                var size = int.TryParse(call["paginationSize"], out var s) && s > 0 ? s : int.MaxValue;
                return new ServicesPaymentsResponse { Elements = elements.Skip(offset).Take(size).ToArray() };
            });
            Erib.Map(app, bank, "/private/provider/services.do", call =>
            {
                var provider = All(call.Bank).FirstOrDefault(p => p.Id == call["id"]);
                return provider == null ? Erib.Failed<ProviderServicesResponse>("Поставщик не найден.")
                    : new ProviderServicesResponse { Payments = ServicePayments(call.Bank, provider).ToArray() };
            });
            Erib.Map(app, bank, "/private/provider/search.do", call =>
            {
                var text = (call["search"] ?? "").Trim();
                var found = All(call.Bank).Where(p => call["autoPayment"] != "true" || p.AutoPayment)
                    .Where(p => Serves(p, call["regionId"]))
                    .Where(p => text.Length > 0 && (Contains(p.Name, text) || p.Inn == text || p.Services.Any(s => Contains(s.Name, text))));
                return new ProviderAndOperationsSearchResponse
                {
                    Payments = found.SelectMany(p => ServicePayments(call.Bank, p)).ToArray(),
                    Operations = new HistoryOperation[0],
                };
            });
            Erib.Map(app, bank, "/private/payments/search.do", call =>
            {
                var text = (call["search"] ?? "").Trim();
                return new ProviderAndOperationsSearchResponse
                {
                    Payments = new Payment[0],
                    Operations = call.Bank.Operations.Where(o => text.Length > 0 && (Contains(o.Counterpart, text) || Contains(o.Description, text)))
                        .Select(Products.History).ToArray(),
                };
            });

            PaymentForms.Form(bank, "RurPayJurSB", ServiceInit, ServiceSave);
            // makeLongOffer: the filled payment becomes an autopayment to fill the schedule of.
            Payments.OnStep(bank, "RurPayJurSB", "next", call => call["makeLongOffer"] == "true" ? AutoPayments.FromService(call) : Save(call, "RurPayJurSB", ServiceSave));
            // Paying by a template of a service payment names no form.
            Payments.ResolveForm(bank, call => Templates.Find(call.Bank, call["template"])?.Form);
        }

        public static List<ServiceProvider> All(Bank bank)
        {
            return bank.Section<List<ServiceProvider>>("providers") ?? new List<ServiceProvider>();
        }

        /// <summary>Whether a provider is paid in a region: one of its own, or any when it names none or the region is "0" (all of them) or none.</summary>
        private static bool Serves(ServiceProvider provider, string region)
        {
            return provider.Regions == null || string.IsNullOrEmpty(region) || region == Profile.AllRegions.Id || provider.Regions.Contains(region);
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.Contains(part, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether a card number is one of this bank's: the customer's or another client's.</summary>
        private static bool IsOurs(Bank bank, string cardNumber)
        {
            var digits = new string((cardNumber ?? "").Where(char.IsDigit).ToArray());
            return digits.Length >= 6 && (bank.OfKind(ProductKinds.Cards).Any(c => c.Number.StartsWith(digits.Substring(0, 6)))
                                          || Clients.All(bank).Any(c => c.Card?.StartsWith(digits.Substring(0, 6)) == true));
        }

        public static IEnumerable<Payment> ServicePayments(Bank bank, ServiceProvider provider)
        {
            var category = bank.Section<List<ProviderCategory>>("providerCategories").FirstOrDefault(c => c.Id == provider.CategoryId);
            return provider.Services.Select(s => new Payment
            {
                Billing = provider.Billing,
                Service = new Provider { Id = s.Id, Name = s.Name },
                Provider = new Provider { Id = provider.Id, Name = provider.Name },
                Category = category == null ? null : new PaymentCategory { Id = category.Id, Title = category.Title },
                AutoPaymentSupported = provider.AutoPayment,
                Inn = provider.Inn,
                AccountNumber = provider.Account,
            });
        }

        /// <summary>
        /// The provider and service a payment names (recipient, service), or those of the template,
        /// the copied or edited document or the bar code it starts from, or (a document of the history
        /// repeated sends back what its view shows) the receiver's INN and account.
        /// </summary>
        public static (ServiceProvider, ProviderService) Find(Call call)
        {
            var values = Templates.Find(call.Bank, call["template"])?.Fields
                         ?? (call["copying"] == "true" ? CopiedFields(call) : null)
                         ?? (Payments.DocumentOf(call) ?? Payments.OfToken(call))?.Fields
                         ?? new Dictionary<string, string>();
            var recipient = call["recipient"] ?? values.GetValueOrDefault("recipient");
            var serviceId = call["service"] ?? values.GetValueOrDefault("service");
            var barCode = call["barCode"];
            var provider = All(call.Bank).FirstOrDefault(p => barCode != null ? barCode.Contains(p.Inn)
                               : recipient != null ? p.Id == recipient : p.Inn == call["receiverINN"] && p.Account == call["receiverAccount"])
                           ?? throw new Refusal(barCode != null ? "Не удалось найти получателя по штрихкоду." : "Поставщик услуг не найден.");
            var service = provider.Services.FirstOrDefault(s => s.Id == serviceId) ?? provider.Services.First();
            return (provider, service);
        }

        private static InitialData ServiceInit(Call call)
        {
            var (provider, service) = Find(call);
            var fields = service.Fields.Select(f => Text(FieldName(f), f.Title, f.CustomerPhone ? call.Bank.Customer.Phone : null, true)).ToList();
            var amount = MoneyField("amount", service.AmountTitle ?? "Сумма", null, "RUB", true);
            amount.IsSum = true;
            fields.Add(amount);
            return new InitialData
            {
                RurPayJurSB = new RurPayJurSbInitialData
                {
                    OperationUid = call.Bank.NextId(),
                    Fields = fields.ToArray(),
                    AvailableFromResources = Resource("fromResource", "Списать с", Sources(call.Bank).Where(p => p.Currency == "RUB")),
                    AutoPaymentSupported = provider.AutoPayment,
                },
            };
        }

        private static string FieldName(ProviderField field)
        {
            return $"field({field.Name})";
        }

        /// <summary>Checks the requisites and the amount of a service payment.</summary>
        public static Transfer ServiceSave(Call call)
        {
            var (provider, service) = Find(call);
            // The document saved keeps its provider and service (a repeat names them only by the operation it copies): its edit opens their form.
            (call.Fields["recipient"], call.Fields["service"]) = (provider.Id, service.Id);
            var from = Source(call, "fromResource");
            var filled = new List<(ProviderField Field, string Value)>();
            foreach (var field in service.Fields)
            {
                var value = Required(call, FieldName(field), $"Заполните поле «{field.Title}».").Trim();
                // A phone as the bank handed it out masked (the telecom list) stands for the phone.
                value = Ufs.MobileBankArea.TelecomPhones(call.Bank).FirstOrDefault(p => Profile.Masked(p.Phone) == value)?.Phone ?? value;
                if (field.Mask != null && !Regex.IsMatch(value, field.Mask))
                {
                    throw new Refusal($"Поле «{field.Title}» заполнено неверно.", FieldName(field));
                }
                filled.Add((field, value));
            }
            var amount = Amount(call, "amount");
            CheckBalance(from, amount);
            var requisites = string.Join(", ", filled.Select(f => f.Value));
            // A payment to the telecom provider tops up the balance of the phone it names (ten digits, with +7 or 8).
            var phone = provider.Id == call.Bank.Data["telecomProviderId"]?.ToString()
                ? Ufs.MobileBankArea.TelecomPhones(call.Bank).FirstOrDefault(p => filled.Any(f => Clients.Phone(f.Value) == Clients.Phone(p.Phone)))
                : null;
            return new Transfer
            {
                Execute = phone == null ? null : () => phone.Balance += amount,
                Autopayable = provider.AutoPayment,
                From = from,
                Amount = amount,
                Counterpart = provider.Name,
                Description = $"Оплата услуг: {requisites}",
                Category = call.Bank.Section<List<ProviderCategory>>("providerCategories").FirstOrDefault(c => c.Id == provider.CategoryId) is { } category ? category.AlfCategory ?? category.Title : null,
                View = d => d.RurPayJurSbDocument = new RurPayJurSbDocument
                {
                    FromResource = Resource("fromResource", "Списать с", new[] { from }, from),
                    Receiver = Providers.ReceiverOf(provider, service),
                    PaymentDetails = new PaymentDetails
                    {
                        ExternalFields = filled.Select(f => Text(FieldName(f.Field), f.Field.Title, f.Value, false, false))
                            .Append(MoneyField("amount", service.AmountTitle ?? "Сумма", amount, "RUB", true, false)).ToArray(),
                        Commission = Erib.Money(0, "RUB"),
                    },
                },
            };
        }
    }
}
