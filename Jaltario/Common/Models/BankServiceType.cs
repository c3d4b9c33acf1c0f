using Jaltario.Common.Managers;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Service kinds; the values are fixed and are looked up through IBankServicesManager.
    /// </summary>
    public enum BankServiceType
    {
        /// <summary>
        /// Не определено
        /// </summary>
        none = 0,

        /// <summary>
        /// Счёт вклада
        /// </summary>
        account = 1,

        /// <summary>
        /// Обезличенный металлический счёт
        /// </summary>
        ima = 2,

        /// <summary>
        /// Вклад
        /// </summary>
        target = 3,

        /// <summary>
        /// Страхование
        /// </summary>
        insurance = 4,

        /// <summary>
        /// Перевод пенсии
        /// </summary>
        pensionTransfer = 5,

        /// <summary>
        /// Запрос пенсионной справки
        /// </summary>
        pensionStatement = 6,

        /// <summary>
        /// Кредитка по открытию
        /// </summary>
        loanCardOffer = 7,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        Card,
        Loan,
        Благотворительность,
        СМС_сервис,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        None = none,
        Account = account,
        AccountOpening = account,
        Ima = ima,
        ImaOpening = ima,
        Target = target,
        CreateTarget = target,
        TargetMoney = target,
        TargetOpening = target,
        Insurance = insurance,
        PensionTransfer = pensionTransfer,
        PensionStatement = pensionStatement,
        OrderLoanCardOffer = loanCardOffer,
        КредитнаяКарта = loanCardOffer
    }
}
