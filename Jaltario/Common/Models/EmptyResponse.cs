using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Base for every reply; carries only the server status.
    /// </summary>
    [XmlRoot("response")]
    public class EmptyResponse
    {
        [XmlElement("status")]
        public Status Status;

        /// <summary>
        /// True when the server answered with a non-zero status code; a reply without a status
        /// has no errors.
        /// </summary>
        [XmlIgnore]
        public bool HasErrors => Status != null && Status.Code != 0;

        /// <summary>
        /// Lets a caller replace the status after deserialization.
        /// </summary>
        public void SetStatus(Status status)
        {
            Status = status;
        }
    }
}
