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
        /// Lets a caller replace the status after deserialization.
        /// </summary>
        public void SetStatus(Status status)
        {
            Status = status;
        }
    }
}
