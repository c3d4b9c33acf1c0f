/*
 * Maps bank spending categories to colours, icon paths and numeric ids, turns month names into the
 * genitive, and gives localized labels for several status and sum-type enums. It also checks and
 * normalizes user text. Category lookups by id and by localized name use the same id set, so
 * AlfCategoryGetInnerId followed by AlfCategoryIcons(int) or AlfCategoryColors gives the same
 * result as looking up by name. Every localized comparison and label goes through
 * LocalizeStrings.Get, so the keys passed to it must stay exactly as written here.
 */
using System;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;

namespace Jaltario.Common.Utils
{
    public static class Helpers
    {
        /// <summary>
        /// Returns a hex colour for a category id. The twenty known ids get a fixed colour, and any
        /// other id, including the generated ids from AlfCategoryGetInnerId, gets one of nine
        /// fallback colours.
        /// </summary>
        public static string AlfCategoryColors(int id)
        {
            switch (id)
            {
                case 201: //Автомобиль
                    return "#7790d5";
                case 205: // Здоровье и красота
                    return "#d08ddc";
                case 208: // Отдых и развлечения
                    return "#6acda6";
                case 211: // Транспорт
                    return "#adaded";
                case 219: // Путешествия
                    return "#f3abb5";
                case 204: // Комунальные платежи, связь, интернет
                    return "#ee9437";
                case 209: // Супермаркеты
                    return "#e7b93b";
               
                case 203: // Выдача и снятие наличных
                    return "#8bc85e";
                case 221: // Ресторны и кафе
                    return "#e46153";
                case 220: // Все для дом
                    return "#70b7da";
                case 206: // Одежда и аксессуары
                    return "#576572";
                case 207: // Образование
                    return "#57a34a";
                case 210: // Прочие расходы
                    return "#b6bcbf";
                case 222: // Искусство
                    return "#ae8d46";
                case 212: // Комиссии
                    return "#9fb8a3";
                case 8128: // p2p
                    return "#2F9779";
                case 1475: // Перевод между своими картами
                    return "#55C1DA";
                case 228: // Перевод на вклад
                    return "#6AA3A8";
                case 202: // Перевод с карты
                    return "#4CBD8E";
                case 213: // Оплата кредита
                    return "#519095";
                default:
                    // The fallback picks by remainder. For example, id 500 gives 500 % 9 = 5,
                    // which returns "#8D84F1". Because C# remainders keep the sign, a negative id
                    // gives a negative remainder, so none of the cases 0–8 match.
                    switch (id % 9)
                    {
                        case 0:
                            return "#DDE000";
                        case 1:
                            return "#8BD600";
                        case 2:
                            return "#14DBC1";
                        case 3:
                            return "#11A1BB";
                        case 4:
                            return "#53679D";
                        case 5:
                            return "#8D84F1";
                        case 6:
                            return "#CF81A8";
                        case 7:
                            return "#A48276";
                        case 8:
                            return "#8C8C8C";
                        default:
                            // This is reached only when the id is negative and is not a multiple
                            // of 9.
                            throw new ArgumentOutOfRangeException();
                    }
            }
        }

        /// <summary>
        /// Uses the same id set as AlfCategoryColors. Any other id, including generated ids, gets
        /// the custom icon.
        /// </summary>
        public static string AlfCategoryIcons(int id)
        {
            switch (id)
            {
                case 201:
                    return "/Resources/Images/Alf/icn_category_auto.png";
                case 205:
                    return "/Resources/Images/Alf/icn_category_health.png";
                case 208:
                    return "/Resources/Images/Alf/icn_category_fun.png";
                case 211:
                    return "/Resources/Images/Alf/icn_category_transport.png";
                case 219:
                    return "/Resources/Images/Alf/icn_category_travel.png";
                case 204:
                    return "/Resources/Images/Alf/icn_category_payments.png";
                case 209:
                    return "/Resources/Images/Alf/icn_category_supermarkets.png";
                case 203:
                    return "/Resources/Images/Alf/icn_category_cash.png";
                case 221:
                    return "/Resources/Images/Alf/icn_category_cafe.png";
                case 220:
                    return "/Resources/Images/Alf/icn_category_household.png";
                case 206:
                    return "/Resources/Images/Alf/icn_category_cloth.png";
                case 207:
                    return "/Resources/Images/Alf/icn_category_education.png";
                case 210:
                    return "/Resources/Images/Alf/icn_category_other.png";
                case 222:
                    return "/Resources/Images/Alf/icn_category_art.png";
                case 212:
                    return "/Resources/Images/Alf/icn_category_comision.png";
                case 8128:
                    return "/Resources/Images/Alf/icn_category_p2p.png";
                case 1475:
                    return "/Resources/Images/Alf/icn_category_internal.png";
                case 228:
                    return "/Resources/Images/Alf/icn_category_account.png";
                case 202:
                    return "/Resources/Images/Alf/icn_category_card.png";
                case 213:
                    return "/Resources/Images/Alf/icn_category_transfer.png";
                default:
                    return "/Resources/Images/Alf/icn_category_custom.png";
            }
        }

        /// <summary>
        /// Compares the name in order against each localized category title with string.Equals,
        /// which is ordinal and case-sensitive, so the caller must pass the exact localized text. A
        /// null name throws before any comparison. An unmatched name gets the custom icon.
        /// </summary>
        public static string AlfCategoryIcons(string name)
        {
            if (name.Equals(LocalizeStrings.Get("Автомобиль")))
            {
                return "/Resources/Images/Alf/icn_category_auto.png";
            }
            if (name.Equals(LocalizeStrings.Get("Здоровье и красота")))
            {
                return "/Resources/Images/Alf/icn_category_health.png";
            }
            if (name.Equals(LocalizeStrings.Get("Отдых и развлечения")))
            {
                return "/Resources/Images/Alf/icn_category_fun.png";
            }
            if (name.Equals(LocalizeStrings.Get("Транспорт")))
            {
                return "/Resources/Images/Alf/icn_category_transport.png";
            }
            if (name.Equals(LocalizeStrings.Get("Путешествия")))
            {
                return "/Resources/Images/Alf/icn_category_travel.png";
            }
            if (name.Equals(LocalizeStrings.Get("Коммунальные платежи, связь, интернет")))
            {
                return "/Resources/Images/Alf/icn_category_payments.png";
            }
            if (name.Equals(LocalizeStrings.Get("Супермаркеты")))
            {
                return "/Resources/Images/Alf/icn_category_supermarkets.png";
            }
            // Two different titles share the cash category. AlfCategoryGetInnerId maps both to 203
            // as well.
            if (name.Equals(LocalizeStrings.Get("Выдача наличных")) ||
                name.Equals(LocalizeStrings.Get("Снято наличных")))
            {
                return "/Resources/Images/Alf/icn_category_cash.png";
            }
            if (name.Equals(LocalizeStrings.Get("Рестораны и кафе")))
            {
                return "/Resources/Images/Alf/icn_category_cafe.png";
            }
            if (name.Equals(LocalizeStrings.Get("Все для дома")))
            {
                return "/Resources/Images/Alf/icn_category_household.png";
            }
            if (name.Equals(LocalizeStrings.Get("Одежда и аксессуары")))
            {
                return "/Resources/Images/Alf/icn_category_cloth.png";
            }
            if (name.Equals(LocalizeStrings.Get("Образование")))
            {
                return "/Resources/Images/Alf/icn_category_education.png";
            }
            if (name.Equals(LocalizeStrings.Get("Прочие расходы")))
            {
                return "/Resources/Images/Alf/icn_category_other.png";
            }
            if (name.Equals(LocalizeStrings.Get("Искусство")))
            {
                return "/Resources/Images/Alf/icn_category_art.png";
            }
            if (name.Equals(LocalizeStrings.Get("Комиссия")))
            {
                return "/Resources/Images/Alf/icn_category_comision.png";
            }
            if (name.Equals(LocalizeStrings.Get("Перевод во вне")))
            {
                return "/Resources/Images/Alf/icn_category_p2p.png";
            }
            if (name.Equals(LocalizeStrings.Get("Перевод между своими картами")))
            {
                return "/Resources/Images/Alf/icn_category_internal.png";
            }
            if (name.Equals(LocalizeStrings.Get("Перевод на вклад")))
            {
                return "/Resources/Images/Alf/icn_category_account.png";
            }
            if (name.Equals(LocalizeStrings.Get("Перевод с карты")))
            {
                return "/Resources/Images/Alf/icn_category_card.png";
            }
            if (name.Equals(LocalizeStrings.Get("Погашение кредитов")))
            {
                return "/Resources/Images/Alf/icn_category_transfer.png";
            }

            return "/Resources/Images/Alf/icn_category_custom.png";
        }

        /// <summary>
        /// Returns the same ids used as keys in AlfCategoryColors and AlfCategoryIcons(int), tested
        /// in the same order and with the same ordinal, case-sensitive match as
        /// AlfCategoryIcons(string).
        /// </summary>
        public static int AlfCategoryGetInnerId(string name)
        {
            if (name.Equals(LocalizeStrings.Get("Автомобиль")))
            {
                return 201;
            }
            if (name.Equals(LocalizeStrings.Get("Здоровье и красота")))
            {
                return 205;
            }
            if (name.Equals(LocalizeStrings.Get("Отдых и развлечения")))
            {
                return 208;
            }
            if (name.Equals(LocalizeStrings.Get("Транспорт")))
            {
                return 211;
            }
            if (name.Equals(LocalizeStrings.Get("Путешествия")))
            {
                return 219;
            }
            if (name.Equals(LocalizeStrings.Get("Коммунальные платежи, связь, интернет")))
            {
                return 204;
            }
            if (name.Equals(LocalizeStrings.Get("Супермаркеты")))
            {
                return 209;
            }
            if (name.Equals(LocalizeStrings.Get("Выдача наличных")) ||
                name.Equals(LocalizeStrings.Get("Снято наличных")))
            {
                return 203;
            }
            if (name.Equals(LocalizeStrings.Get("Рестораны и кафе")))
            {
                return 221;
            }
            if (name.Equals(LocalizeStrings.Get("Все для дома")))
            {
                return 220;
            }
            if (name.Equals(LocalizeStrings.Get("Одежда и аксессуары")))
            {
                return 206;
            }
            if (name.Equals(LocalizeStrings.Get("Образование")))
            {
                return 207;
            }
            if (name.Equals(LocalizeStrings.Get("Прочие расходы")))
            {
                return 210;
            }
            if (name.Equals(LocalizeStrings.Get("Искусство")))
            {
                return 222;
            }
            if (name.Equals(LocalizeStrings.Get("Комиссия")))
            {
                return 212;
            }
            if (name.Equals(LocalizeStrings.Get("Перевод во вне")))
            {
                return 8128;
            }
            if (name.Equals(LocalizeStrings.Get("Перевод между своими картами")))
            {
                return 1475;
            }
            if (name.Equals(LocalizeStrings.Get("Перевод на вклад")))
            {
                return 228;
            }
            if (name.Equals(LocalizeStrings.Get("Перевод с карты")))
            {
                return 202;
            }
            if (name.Equals(LocalizeStrings.Get("Погашение кредитов")))
            {
                return 213;
            }

            // Unknown names get a derived id from 1000001 to 2000001, which is well above every
            // fixed id, so it never collides with them. For example, a hash of -2500003 gives Abs
            // 2500003, then % 1000001 = 500001, then + 1000001 = 1500002. Different names may
            // share an id.
            return 1000001 + Math.Abs(name.GetHashCode()) % 1000001;
        }

        /// <summary>
        /// Turns a month name in the nominative into the genitive, as needed for day-month dates.
        /// </summary>
        public static string MonthToGenetiveMonth(string month)
        {
            // ToLower uses the current culture, and only this lowered copy is compared with the
            // localized nominative names.
            var name = month.ToLower();
            if (name.Equals(LocalizeStrings.Get("январь")))
            {
                return LocalizeStrings.Get("января");
            }
            if (name.Equals(LocalizeStrings.Get("февраль")))
            {
                return LocalizeStrings.Get("февраля");
            }
            if (name.Equals(LocalizeStrings.Get("март")))
            {
                return LocalizeStrings.Get("марта");
            }
            if (name.Equals(LocalizeStrings.Get("апрель")))
            {
                return LocalizeStrings.Get("апреля");
            }
            if (name.Equals(LocalizeStrings.Get("май")))
            {
                return LocalizeStrings.Get("мая");
            }
            if (name.Equals(LocalizeStrings.Get("июнь")))
            {
                return LocalizeStrings.Get("июня");
            }
            if (name.Equals(LocalizeStrings.Get("июль")))
            {
                return LocalizeStrings.Get("июля");
            }
            if (name.Equals(LocalizeStrings.Get("август")))
            {
                return LocalizeStrings.Get("августа");
            }
            if (name.Equals(LocalizeStrings.Get("сентябрь")))
            {
                return LocalizeStrings.Get("сентября");
            }
            if (name.Equals(LocalizeStrings.Get("октябрь")))
            {
                return LocalizeStrings.Get("октября");
            }
            if (name.Equals(LocalizeStrings.Get("ноябрь")))
            {
                return LocalizeStrings.Get("ноября");
            }
            if (name.Equals(LocalizeStrings.Get("декабрь")))
            {
                return LocalizeStrings.Get("декабря");
            }
            // No match returns the argument as passed, with its original casing.
            return month;
        }

        /// <summary>
        /// The enum has two naming families, upper-case and Pascal-case. Some statuses from each
        /// share a label: both NEW and New map to "Новый", and both ACTIVE and Active map to
        /// "Активный".
        /// </summary>
        public static string ToStringPresent(this AutoPaymentStatus status)
        {
            switch (status)
            {
                case AutoPaymentStatus.NEW:
                    return LocalizeStrings.Get("Новый");
                case AutoPaymentStatus.ACTIVE:
                    return LocalizeStrings.Get("Активный");
                case AutoPaymentStatus.UPDATING:
                    return LocalizeStrings.Get("Обновляется");
                case AutoPaymentStatus.BLOCKED:
                    return LocalizeStrings.Get("Заблокирован");
                case AutoPaymentStatus.DELETED:
                    return LocalizeStrings.Get("Удален");
                case AutoPaymentStatus.NO_CREATE:
                    return LocalizeStrings.Get("Не существует");
                case AutoPaymentStatus.New:
                    return LocalizeStrings.Get("Новый");
                case AutoPaymentStatus.OnRegistration:
                    return LocalizeStrings.Get("На регистрации");
                case AutoPaymentStatus.Confirmed:
                    return LocalizeStrings.Get("Прошел регистрацию");
                case AutoPaymentStatus.Active:
                    return LocalizeStrings.Get("Активный");
                case AutoPaymentStatus.WaitForAccept:
                    return LocalizeStrings.Get("Ожидает подтверждения клиента");
                case AutoPaymentStatus.ErrorRegistration:
                    return LocalizeStrings.Get("Не зарегестрирован");
                case AutoPaymentStatus.Paused:
                    return LocalizeStrings.Get("Приостановлен");
                case AutoPaymentStatus.Closed:
                    return LocalizeStrings.Get("Закрыт");
                // Any value not listed here, including an undefined number cast to the enum, gets
                // an empty label.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Only the two final outcomes have labels; every other value returns an empty string.
        /// </summary>
        public static string ToStringPresent(this GraphElementStatus status)
        {
            switch (status)
            {
                case GraphElementStatus.SUCCESS:
                    return LocalizeStrings.Get("Исполнен");
                case GraphElementStatus.FAIL:
                    return LocalizeStrings.Get("Отказан");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gives a localized description for each of the twelve sum types listed; any other value
        /// returns an empty string.
        /// </summary>
        public static string ToStringPresent(this SumType sumType)
        {
            switch (sumType)
            {
                case SumType.FIXED_SUMMA:
                    return LocalizeStrings.Get("Фиксированная сумма");
                case SumType.RENAID_OVER_SUMMA:
                    return LocalizeStrings.Get("Остаток вкалада сверх суммы");
                case SumType.PERCENT_OF_REMAIND:
                    return LocalizeStrings.Get("Процент от остатка вклада");
                case SumType.OVER_DRAFT:
                    return LocalizeStrings.Get("Сумма овердрафта");
                case SumType.FIXED_SUMMA_IN_RECIP_CURR:
                    return LocalizeStrings.Get("Сумма, указанная клиентом, в валюте счета зачисления");
                case SumType.REMAIND_IN_RECIP:
                    return LocalizeStrings.Get("Сумма остатка на счете получателя");
                case SumType.PERCENT_OF_CAPITAL:
                    return LocalizeStrings.Get("Сумма причисленных процентов");
                case SumType.SUMMA_OF_RECEIPT:
                    return LocalizeStrings.Get("Сумма зачислений");
                case SumType.CREDIT_MINIMUM:
                    return LocalizeStrings.Get("Сумма текущей задолженности по кредиту");
                case SumType.CREDIT_MANUAL:
                    return LocalizeStrings.Get("Фиксированная сумма основного долга и рассчитанная сумма неустойки");
                case SumType.BY_TARIF:
                    return LocalizeStrings.Get("Сумма по истории тарифов");
                case SumType.BY_BILLING:
                    return LocalizeStrings.Get("Сумма, выставленная биллинговым центром");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Labels the three listed statuses as in progress, not done and done; any other value
        /// returns an empty string.
        /// </summary>
        public static string ToStringPresent(this SubscriptionGraphElementStatus status)
        {
            switch (status)
            {
                case SubscriptionGraphElementStatus.NEW:
                    return LocalizeStrings.Get("На исполнении");
                case SubscriptionGraphElementStatus.CANCELED:
                    return LocalizeStrings.Get("Не исполнен");
                case SubscriptionGraphElementStatus.DONE:
                    return LocalizeStrings.Get("Исполнен");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Проверка строки на недопустимые символы
        /// </summary>
        /// <param name="input">Проверяемая строка</param>
        /// <param name="title">Наименование поля</param>
        public static string CheckUnavailableSymbols(ref string input, string title)
        {
            // A null return means the input passed the check. input is passed on by ref, so any
            // change the encoding check makes to it reaches the caller.
            string text = null;
            if (Core.Encodings.CP1251Encoding.CheckUnavailableSymbols(ref input))
            {
                text = title + " " + LocalizeStrings.Get("не может содержать недопустимые символы (некоторые символы валют, эмодзи и т.д.)");
            }
            return text;
        }

        /// <summary>
        /// Формат - Фамилия Имя Отчество (каждое слово начинается с заглавной, остальные буквы строчные)
        /// </summary>
        /// <param name="fio">Формат - Фамилия Имя Очество</param>
        public static string FioNormalize(string fio)
        {
            // Null, empty or whitespace-only input returns an empty string rather than null.
            if (string.IsNullOrWhiteSpace(fio))
            {
                return string.Empty;
            }
            // Splitting on a single space keeps empty parts. For example, "  aNNA  maria " trims
            // to "aNNA  maria" and splits into "aNNA", "", "maria". The empty part stays empty in
            // NameNormalize, so the double space survives the Join.
            var parts = fio.Trim().Split(' ');
            return string.Join(" ", System.Linq.Enumerable.Select<string, string>(parts, NameNormalize));
        }

        /// <summary>
        /// Получить имя (первая буква заглавная, остальные строчные)
        /// </summary>
        public static string NameNormalize(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }
            // The whole word is lowered with the invariant culture first, so only the first
            // character is left to ToUpperFirstChar. A whitespace-only part returns empty above,
            // so its spaces are dropped.
            return name.ToLowerInvariant().ToUpperFirstChar();
        }
    }
}
