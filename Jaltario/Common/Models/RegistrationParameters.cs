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
        /// The shortest PIN the reply allows; 0 when the reply does not give one.
        /// </summary>
        [XmlElement("minimumPINLength")]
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
