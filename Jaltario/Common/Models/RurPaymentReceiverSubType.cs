using System;
using System.Xml.Serialization;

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
        externalAccount = 128,
        /// <summary>
        /// Receivers the bank list and the card header tell apart; they are not server subtypes.
        /// </summary>
        JaltarioOfRussia = 256,
        IntraBank = 512,
        PhoneFullId = 1024,
        Sbp = 2048,
        /// <summary>
        /// Other names the callers use. A step's SubType is the set of subtypes it serves
        /// (SubType.HasFlag), so the card, external-card and account steps name unions. A bank
        /// client's card (Card) is ourCard, routed to the card step as P2PCard; OurCard, which the
        /// card step tells apart from it, is sent as ourCard too.
        /// </summary>
        None = none,
        Unknown = none,
        [XmlEnum("ourCard")]
        OurCard = ourCard | crowdgifting,
        P2PCard = ourCard,
        CardNumber = ourCard,
        Phone = ourPhone,
        ByPhone = ourPhone,
        PhoneBan = ourPhone,
        Contact = ourPhone,
        Crowdgifting = crowdgifting,
        Card = ourCard,
        CardByLinkedData = ourCard | ourPhone,
        MasterCardExternalCard = masterCardExternalCard,
        Common = masterCardExternalCard,
        ForeignCardClient = masterCardExternalCard,
        VisaCardExternalCard = visaExternalCard,
        Abroad = visaExternalCard,
        ForeignCardJuridical = visaExternalCard,
        ExternalCard = masterCardExternalCard | visaExternalCard,
        Account = ourAccount,
        AliPay = ourAccount,
        ClientLoan = externalAccount,
        Stored = externalAccount,
        ByAccount = ourAccount | externalAccount
    }
}
