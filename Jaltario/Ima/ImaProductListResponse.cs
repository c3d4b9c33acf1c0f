using Jaltario.Common.Models;
using System.Xml.Serialization;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;
using Jaltario.Common.Interfaces;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.DataAccess;
using Jaltario.Common.Localization;
using Jaltario.Common.Configuration;


namespace Jaltario.Ima
{
    /// <summary>
    /// Описание класса ответа IMA ProductListResponse
    /// </summary>
    [XmlRoot("response")]
    public class ImaProductListResponse : EmptyResponse
    {
        /// <summary>
        /// Список активов
        /// </summary>
        [XmlArray("imaProductList")]
        [XmlArrayItem(typeof(ImaProduct), ElementName = "imaProduct")]
        public ImaProduct[] ImaProductList { get; set; }
    }
}
