/*
 * XML-bound holder for two lists of BankServiceType values, each read from a wrapper element whose
 * children are named bankService, plus a separate integer count element.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System.Xml.Serialization;

    using Jaltario.Common.Models;

    public class BankServicesInfo
    {
        [XmlArray("allBankServices")]
        [XmlArrayItem("bankService", typeof(BankServiceType))]
        public BankServiceType[] AllBankServices { get; set; }

        [XmlArray("generalBankServices")]
        [XmlArrayItem("bankService", typeof(BankServiceType))]
        public BankServiceType[] GeneralBankServices { get; set; }

        /// <summary>
        /// Read as its own element; nothing in this class ties it to the length of
        /// GeneralBankServices.
        /// </summary>
        [XmlElement("generalBankServicesCount")]
        public int GeneralBankServicesCount { get; set; }
    }
}
