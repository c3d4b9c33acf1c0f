/*
 * Defines bank details for XML, where the INN and BIC elements are each accepted in upper or lower
 * case, with an ignored enum field recording which spelling was used.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class BankDetails
    {
        [XmlElement("name")]
        public Field Name;
        [XmlElement("service")]
        public Field Service;
        [XmlElement("account")]
        public Field Account;
        [XmlElement("accountCurrency")]
        public Field AccountCurrency;
        /// <summary>
        /// Either INN or inn fills Inn; ChoiseType records which name was read and decides which is
        /// written, so XmlSerializer needs its enum to name both.
        /// </summary>
        [XmlElement("INN"), XmlElement("inn")]
        [XmlChoiceIdentifierAttribute("ChoiseType")]
        public Field Inn;
        /// <summary>
        /// Only uppercase KPP is mapped, unlike INN.
        /// </summary>
        [XmlElement("KPP")]
        public Field Kpp;
        [XmlElement("bank")]
        public Bank Bank;
        /// <summary>
        /// XmlIgnore keeps this out of the XML; it only steers the Inn element name.
        /// </summary>
        [XmlIgnore]
        public InnChoise ChoiseType;
    }
    public class Bank
    {
        [XmlElement("name")]
        public Field Name;
        /// <summary>
        /// Same two-spelling choice as Inn, steered by this class's own ChoiseType.
        /// </summary>
        [XmlElement("BIC"), XmlElement("bic")]
        [XmlChoiceIdentifier("ChoiseType")]
        public Field Bic;
        [XmlElement("corAccount")]
        public Field CorAccount;
        [XmlIgnore]
        public BicChoise ChoiseType;
    }
}
