/*
 * Bindable model for the Alf service status element: status and lastModified strings that raise a
 * property-change notification through ModelBase only when the incoming value differs from the
 * stored one.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    public class AlfServiceStatus : ModelBase
    {
        private string _status;

        [XmlElement("status")]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // The check uses the raw value but Status stores it trimmed, so setting " ok "
                // while "ok" is stored passes the check, stores "ok" again and raises a change.
                if (string.Equals(_status, value))
                    return;
                _status = value.Trim();
                NotifyOfPropertyChange("Status");
            }
        }

        private string _lastModified;

        [XmlElement("lastModified")]
        public string LastModified
        {
            get
            {
                return _lastModified;
            }
            set
            {
                if (string.Equals(_lastModified, value))
                    return;
                _lastModified = value;
                NotifyOfPropertyChange("LastModified");
            }
        }
    }
}
