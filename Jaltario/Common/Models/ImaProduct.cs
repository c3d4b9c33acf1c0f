namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;
    using Jaltario.Core;
    using Jaltario.Common.Utils;

    /// <summary>
    /// Продукт ИМА.
    /// </summary>
    public class ImaProduct
    {
        /// <summary>
        /// Gets or sets идентификатор.
        /// </summary>
        [XmlElement("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets название.
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets валюта ИМА счета.
        /// </summary>
        [XmlElement("currency")]
        public Currency Currency { get; set; }

        /// <summary>
        /// Gets or sets ставка.
        /// </summary>
        [XmlElement("rate")]
        public string Rate { get; set; }

        /// <summary>
        /// Gets or sets рублевая валюта(для конвертации в рубли) - заполняется, когда валюта ИМА счета = XAU.
        /// </summary>
        [XmlElement("nationalCurrency")]
        public Currency NationalCurrency { get; set; }

        /// <summary>
        /// Gets имя картинки банка.
        /// </summary>
        public string ImageUrl
        {
            // Reads Currency.Code with no null check, so an ImaProduct whose XML had no currency
            // element throws here.
            get
            {
                return ImageUrlHelper.ImageForIma(this.Currency.Code);
            }
        }

        /// <summary>
        /// Gets заголовок.
        /// </summary>
        public string Title
        {
            // Same value as Name, exposed under the name a shared list template binds to.
            get
            {
                return this.Name;
            }
        }
    }
}
