/*
 * Confirmation step of a login reply: the confirmType wrapper element lists strategy children read
 * into a Strategy array, next to a single ConfirmInfo, both exposed as notifying properties.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class ConfirmStage : ModelBase
    {
        private Strategy[] _confirmType;
        private ConfirmInfo _confirmInfo;

        [XmlArray("confirmType")]
        [XmlArrayItem("strategy", typeof(Strategy))]
        public Strategy[] ConfirmType
        {
            get { return _confirmType; }
            set
            {
                // Arrays compare by reference, so assigning a new array holding the same
                // strategies still notifies.
                if (Equals(_confirmType, value)) return;
                _confirmType = value;
                NotifyOfPropertyChange("ConfirmType");
            }
        }

        [XmlElement("confirmInfo")]
        public ConfirmInfo ConfirmInfo
        {
            get { return _confirmInfo; }
            set
            {
                if (Equals(_confirmInfo, value)) return;
                _confirmInfo = value;
                NotifyOfPropertyChange("ConfirmInfo");
            }
        }
    }
}
