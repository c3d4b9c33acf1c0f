using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Contacts
{
    /// <summary>
    /// Ответ на запрос 1.11.6. Включение/выключение инкогнито
    /// </summary>
    [XmlRoot("response")]
    public class IncognitoResponse : EmptyResponse
    {
        /// <summary>
        /// <incognito> 0 1 </incognito>
        /// </summary>
        [XmlElement("incognito")]
        public string Incognito;
    }
}
