/*
 * Registration-confirmation step of a reply: the mGUID and registrationId elements map to two
 * notifying string properties, so a bound view updates when either is replaced.
 */
using System;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class ConfirmRegistrationStage : ModelBase
    {
        private string _mGuid;
        private string _registrationId;

        [XmlElement("mGUID")]
        public string MGuid
        {
            get { return _mGuid; }
            set
            {
                // Ordinal equality means only a real change, including a change to or from null,
                // raises the MGuid notification.
                if (string.Equals(_mGuid, value, StringComparison.Ordinal)) return;
                _mGuid = value;
                NotifyOfPropertyChange("MGuid");
            }
        }

        [XmlElement("registrationId")]
        public string RegistrationId
        {
            get { return _registrationId; }
            set
            {
                if (string.Equals(_registrationId, value, StringComparison.Ordinal)) return;
                _registrationId = value;
                NotifyOfPropertyChange("RegistrationId");
            }
        }
    }
}
