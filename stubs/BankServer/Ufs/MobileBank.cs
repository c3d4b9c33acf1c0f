// Stands in for the UFS mobile bank service (/mbperson/ufsapi/mobile/v1/card/phone/...: the
// phones joined to the customer's cards and their package, changed by update), the telecom
// operator's balance service (/v2/GetClientBalance, for the phones of the data file's
// "telecomPhones", named as the ERIB telecom list names them, topped up by payments to the telecom provider) and
// the bonus programme's balance (/sbrf-mobile/api/participant/info, the one the node's thanks pages show).
using System.Text.RegularExpressions;
using Jaltario.MobileBank;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Telecom;
using Jaltario.Thanks;
using Newtonsoft.Json.Linq;

namespace BankServer.Ufs
{
    /// <summary>A phone joined to a card: "F" is the full package, "S" the economy one.</summary>
    public sealed class CardPhone
    {
        public string CardId;
        public string Phone;
        public string Tarif;
    }

    public sealed class MobileBankState
    {
        public List<CardPhone> Phones;
        public List<TelecomPhoneData> TelecomPhones;
    }

    /// <summary>A line of "telecomPhones": the phone, its money and the operator's packages left and in all.</summary>
    public sealed class TelecomPhoneData
    {
        public string Phone;
        public decimal Balance;
        public List<TelecomPackage> Packages = new List<TelecomPackage>();
    }

    public sealed class TelecomPackage
    {
        public string Title;
        public string Unit;
        public decimal Left;
        public decimal Total;
    }

    public static class MobileBankArea
    {
        public const string Path = "/mbperson/ufsapi/mobile/v1/card/phone";

        public static void Map(WebApplication app, Bank bank)
        {
            UfsSessions.MapAuth(app, bank, Path + "/list", (c, session) =>
            {
                var cost = bank.Data["mobileBank"]?["cost"]?.ToString();
                var cards = Phones(bank).GroupBy(p => p.CardId).Select(g => new PaymentCardInfo
                {
                    PaymentCardId = g.Key,
                    Cost = cost,
                    Phones = g.Select(p => new PhoneInfo { PhoneNumber = p.Phone, Tarif = p.Tarif == "F" ? Tarif.Full : Tarif.Simple }).ToList(),
                });
                return new UfsContainer<ListResponse>
                {
                    Success = true,
                    Body = new ListResponse { PaymentCards = new PaymentCards { PaymentCardInfo = cards.ToList() } },
                };
            });

            UfsSessions.MapAuth(app, bank, Path + "/update", (c, session) =>
            {
                var cardId = c.Body["cardId"]?.ToString();
                var phone = Digits(c.Body["phoneNumber"]?.ToString());
                var tarif = c.Body["tarif"]?.ToString();
                if (bank.Product(ProductKinds.Cards, cardId) == null || phone.Length < 10 || (tarif != "F" && tarif != "S"))
                {
                    return new UfsContainer<UpdateResponse>
                    {
                        Success = true,
                        Body = new UpdateResponse { Status = new MobileBankStatus { Code = 1 } },
                        Error = new UfsError { Code = "MB_VALIDATION_ERROR", Text = "Неверные данные для подключения мобильного банка." },
                    };
                }
                // The app may send the number as it shows it (+7 (916) ...): the last ten digits name it.
                var known = Phones(bank).FirstOrDefault(p => p.CardId == cardId && Digits(p.Phone).EndsWith(phone.Substring(phone.Length - 10)));
                if (known == null)
                {
                    Phones(bank).Add(known = new CardPhone { CardId = cardId, Phone = "7" + phone.Substring(phone.Length - 10) });
                }
                known.Tarif = tarif;
                return new UfsContainer<UpdateResponse> { Success = true, Body = new UpdateResponse { Status = new MobileBankStatus { Code = 0 } } };
            });

            Ufs.Map(app, bank, "/v2/GetClientBalance", c =>
            {
                // The phones come as the ERIB telecom list hands them out: the number in base64.
                var phones = TelecomPhones(bank);
                var balances = new List<TelecomBalance>();
                foreach (var asked in (c.Body["phones"] as JArray)?.Select(p => p.ToString()) ?? Enumerable.Empty<string>())
                {
                    var phone = phones.FirstOrDefault(p => p.Phone == Decoded(asked));
                    if (phone == null)
                    {
                        continue;
                    }
                    balances.Add(new TelecomBalance
                    {
                        Phone = asked,
                        Money = new TelecomMoney { Currency = "RUB", Value = Text(phone.Balance), Credittype = "advance", Title = "Баланс" },
                        Balances = phone.Packages.Select(k => new Balance
                        {
                            Title = k.Title,
                            Types = new List<UnitType> { new UnitType { Type = "left" }, new UnitType { Type = k.Unit } },
                            Values = new List<Jaltario.Telecom.ValueType> { new Jaltario.Telecom.ValueType { Value = Text(k.Left) }, new Jaltario.Telecom.ValueType { Value = Text(k.Total) } },
                            Percentage = (k.Total == 0 ? 0 : (int)(k.Left * 100 / k.Total)).ToString(),
                            // The packages renew on the first of next month.
                            ExpirationDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).ToString("yyyy-MM-dd"),
                        }).ToList(),
                    });
                }
                return new TelecomClientBalanceResponse { Status = 0, Balance = balances };
            });

            // The balance the node's thanks pages show, in hundredths of a bonus, as the programme writes it.
            Ufs.Map(app, bank, "/sbrf-mobile/api/participant/info", c => new ThanksBalanceResponse { Balance = (Erib.Alf.Points(bank) * 100L).ToString() });
        }

        private static List<CardPhone> Phones(Bank bank)
        {
            var state = bank.State<MobileBankState>();
            return state.Phones ??= bank.Data["mobileBank"]?["phones"]?.ToObject<List<CardPhone>>() ?? new List<CardPhone>();
        }

        /// <summary>The phones of "telecomPhones", whose balance a service payment to the telecom provider tops up.</summary>
        public static List<TelecomPhoneData> TelecomPhones(Bank bank)
        {
            var state = bank.State<MobileBankState>();
            return state.TelecomPhones ??= bank.Section<List<TelecomPhoneData>>("telecomPhones") ?? new List<TelecomPhoneData>();
        }

        private static string Decoded(string encrypted)
        {
            try
            {
                return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(encrypted));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string Text(decimal value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        private static string Digits(string text) => Regex.Replace(text ?? string.Empty, "[^0-9]", string.Empty);
    }
}
