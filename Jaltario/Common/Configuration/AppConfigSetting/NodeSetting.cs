/*
 * Maps one node element, keyed by its id attribute, to a set of flags and one host string read
 * through XmlSerializer. Param exposes an array of these under its nodes element. Each bool is
 * false when its element is absent. ShowUfsHistoryOperations is nullable, so a missing element
 * stays null and can be told apart from an explicit false.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class NodeSetting
    {
        [XmlAttribute("id")]
        public String Id { get; set; }

        [XmlElement("thanks")]
        public bool Thanks { get; set; }

        [XmlElement("accountclosing")]
        public bool AccountClosing { get; set; }

        [XmlElement("targetclosing")]
        public bool TargetClosing { get; set; }

        [XmlElement("promoDepositOpening")]
        public bool PromoDepositOpening { get; set; }

        /// <summary>
        /// The XML element name starts with a capital letter, unlike most here, and XML names are
        /// case-sensitive, so daldaRex would not bind.
        /// </summary>
        [XmlElement("DaldaRex")]
        public bool DaldaRex { get; set; }

        [XmlElement("votch")]
        public bool Votch { get; set; }

        [XmlElement("messengerenable")]
        public bool MessengerEnable { get; set; }

        /// <summary>
        /// Read as a plain string and left null when the element is absent.
        /// </summary>
        [XmlElement("UFSHost")]
        public string UFSHost { get; set; }

        [XmlElement("creditCardDebtInfo")]
        public bool CreditCardDebtInfo { get; set; }

        [XmlElement("cardDelivery")]
        public bool CardDelivery { get; set; }

        [XmlElement("arrests")]
        public bool Arrests { get; set; }

        /// <summary>
        /// This element and the next two carry an _actual suffix that the property names drop;
        /// renaming a property leaves the XML it reads unchanged, but editing the attribute does
        /// not.
        /// </summary>
        [XmlElement("governmentServices_actual")]
        public bool GovernmentServices { get; set; }

        [XmlElement("pensionTransfer_actual")]
        public bool PensionTransfer { get; set; }

        [XmlElement("pensionCertificate_actual")]
        public bool PensionCertificate { get; set; }

        [XmlElement("showUfsHistoryOperations")]
        public bool? ShowUfsHistoryOperations { get; set; }

        /// <summary>
        /// Shares the hintedFields element name with Param.HintedFields, but here it is a single
        /// bool, not an array.
        /// </summary>
        [XmlElement("hintedFields")]
        public bool HintedFields { get; set; }

        [XmlElement("mobileBank")]
        public bool MobileBank { get; set; }

        [XmlElement("analyticsAgreement")]
        public bool AnalyticsAgreement { get; set; }

        [XmlElement("extendedPermissionEnabled")]
        public bool ExtendedPermissionEnabled { get; set; }

        [XmlElement("nextBestAction")]
        public bool NextBestAction { get; set; }

        [XmlElement("omniChannelHistory")]
        public bool OmniChannelHistory { get; set; }

        [XmlElement("mobileBankDisabling")]
        public bool MobileBankDisabling { get; set; }

        [XmlElement("bankServices")]
        public bool BankServices { get; set; }

        [XmlElement("personalization")]
        public bool Personalization { get; set; }
    }
}
