// Stands in for the UFS mobile bank service (/mbperson/ufsapi/mobile/v1/card/phone/...: the
// phones joined to the customer's cards and their package, changed by update), the telecom
// operator's balance service (/v2/GetClientBalance, for the phones of the data file's
// "telecomPhones", which the ERIB telecom list names too) and the bonus programme's balance
// (/sbrf-mobile/api/participant/info).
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
    }

    /// <summary>A line of "telecomPhones": the operator's packages left and in all.</summary>
    public sealed class TelecomPhoneData
    {
        public string MaskPhoneNumber;
        public string EncryptPhoneNumber;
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
                var asked = (c.Body["phones"] as JArray)?.Select(p => p.ToString()).ToList() ?? new List<string>();
                var phones = bank.Section<List<TelecomPhoneData>>("telecomPhones") ?? new List<TelecomPhoneData>();
                return new TelecomClientBalanceResponse
                {
                    Status = 0,
                    Balance = phones.Where(p => asked.Contains(p.EncryptPhoneNumber)).Select(p => new TelecomBalance
                    {
                        Phone = p.EncryptPhoneNumber,
                        Money = new TelecomMoney { Currency = "RUB", Value = p.Balance.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), Credittype = "advance", Title = "Баланс" },
                        Balances = p.Packages.Select(k => new Balance
                        {
                            Title = k.Title,
                            Types = new List<UnitType> { new UnitType { Type = "left" }, new UnitType { Type = k.Unit } },
                            Values = new List<Jaltario.Telecom.ValueType> { new Jaltario.Telecom.ValueType { Value = k.Left.ToString(System.Globalization.CultureInfo.InvariantCulture) }, new Jaltario.Telecom.ValueType { Value = k.Total.ToString(System.Globalization.CultureInfo.InvariantCulture) } },
                            Percentage = (k.Total == 0 ? 0 : (int)(k.Left * 100 / k.Total)).ToString(),
                            ExpirationDate = DateTime.Today.AddDays(30 - DateTime.Today.Day % 30).ToString("yyyy-MM-dd"),
                        }).ToList(),
                    }).ToList(),
                };
            });

            // The balance in hundredths of a bonus, as the programme writes it.
            Ufs.Map(app, bank, "/sbrf-mobile/api/participant/info", c =>
                new ThanksBalanceResponse { Balance = ((long)((bank.Data["thanks"]?["balance"]?.ToObject<decimal>() ?? 0) * 100)).ToString() });
        }

        private static List<CardPhone> Phones(Bank bank)
        {
            var state = bank.State<MobileBankState>();
            return state.Phones ??= bank.Data["mobileBank"]?["phones"]?.ToObject<List<CardPhone>>() ?? new List<CardPhone>();
        }

        private static string Digits(string text) => Regex.Replace(text ?? string.Empty, "[^0-9]", string.Empty);
    }
}
