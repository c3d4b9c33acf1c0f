/*
 * Describes one banner read from XML: text and colour strings, an action kind, and optional
 * dialog, service-payment and link payloads. IsValid decides whether the loaded values are enough
 * to use the banner. It requires text, both holder elements, and the payload that matches the
 * dialog flag and the action kind.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Common.Configuration.AppConfigSetting
{
    public class Banner
    {
        [XmlElement("actionType")]
        public EnumHolder<BannerActionType> ActionType { get; set; }

        [XmlElement("text")]
        public String Text { get; set; }

        [XmlElement("motivatingButton")]
        public String MotivatingButton { get; set; }

        [XmlElement("background")]
        public String Background { get; set; }

        [XmlElement("foreground")]
        public String Foreground { get; set; }

        [XmlElement("hasDialog")]
        public BoolHolder HasDialog { get; set; }

        [XmlElement("dialogData")]
        public DialogBannerData DialogData { get; set; }

        [XmlElement("servicePaymentData")]
        public ServicePaymentBannerData ServicePaymentData { get; set; }

        [XmlElement("link")]
        public string Link { get; set; }

        /// <summary>
        /// Checks run in order and return at the first failure, so the holders are known to be
        /// non-null before their Value is read below.
        /// </summary>
        public bool IsValid()
        {
            if (String.IsNullOrEmpty(Text))
            {
                return false;
            }

            // A banner missing the HasDialog or ActionType element is invalid.
            if (HasDialog == null || ActionType == null)
            {
                return false;
            }

            // Example: hasDialog true with no dialogData element returns false even when text is
            // present.
            if (HasDialog.Value && DialogData == null)
            {
                return false;
            }

            // Only Link and ServicePayment need a payload here; any other action kind passes with
            // neither.
            if (ActionType.Value == BannerActionType.Link && String.IsNullOrEmpty(Link))
            {
                return false;
            }

            if (ActionType.Value == BannerActionType.ServicePayment && ServicePaymentData == null)
            {
                return false;
            }

            return true;
        }
    }
}
