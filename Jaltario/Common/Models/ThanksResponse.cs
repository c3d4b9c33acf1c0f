/*
 * Maps a "response" XML root whose thanks element is read as a string.
 */
namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class ThanksResponse : EmptyResponse
    {
        [System.Xml.Serialization.XmlElement("thanks")]
        public string Thanks;
    }
}
