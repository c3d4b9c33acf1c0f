using System;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// This is a bit-flag set. Values can be combined, for example ourCard | ourPhone is 6.
    /// </summary>
    [Flags]
    public enum RurPaymentReceiverSubType
    {
        /// <summary>
        /// none is 0, the empty set. Bit value 1 is not assigned to any member.
        /// </summary>
        none,
        /// <summary>
        /// Своя карта.
        /// </summary>
        ourCard = 2,
        /// <summary>
        /// Свой телефон.
        /// </summary>
        ourPhone = 4,
        /// <summary>
        /// Перевод.
        /// </summary>
        crowdgifting = 8,
        /// <summary>
        /// На карту MasterCard другого банка.
        /// </summary>
        masterCardExternalCard = 16,
        /// <summary>
        /// На карту Visa другого банка.
        /// </summary>
        visaExternalCard = 32,
        /// <summary>
        /// На свой счет.
        /// </summary>
        ourAccount = 64,
        /// <summary>
        /// На счет другого банка.
        /// </summary>
        externalAccount = 128
    }
}
