using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// PIN rules sent with the sign-up reply.
    /// </summary>
    public class RegistrationParameters : ModelBase
    {
        private int _minimumPinLength;

        /// <summary>
        /// The element name includes a trailing space, exactly as written; an element without that
        /// space does not bind here and the length stays 0.
        /// </summary>
        [XmlElement("minimumPINLength ")]
        public int MinimumPinLength
        {
            get { return _minimumPinLength; }
            set
            {
                if (_minimumPinLength == value) return;
                _minimumPinLength = value;
                NotifyOfPropertyChange("MinimumPinLength");
            }
        }
    }
}
