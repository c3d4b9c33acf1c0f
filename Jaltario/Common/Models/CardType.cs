using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// AlfManager marks credit cards with IsCredit.
    /// </summary>
    public enum CardType
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        none = 0,

        /// <summary>
        /// Дебетовая
        /// </summary>
        debit = 1,

        /// <summary>
        /// Кредитная
        /// </summary>
        credit = 2,

        /// <summary>
        /// Овердрафтная
        /// </summary>
        overdraft = 3,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Debit = debit,
        DepositCard = debit,
        Credit = credit,
        CrediCard = credit
    }
}
