/*
 * Maps a compact product list: the cards, accounts and imaccounts lists are all deserialized as
 * ProductMini items, each under its own wrapper element.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class MiniProductListResponse : EmptyResponse
    {
        [XmlArray("cards")]
        [XmlArrayItem("card", typeof(ProductMini))]
        public ProductMini[] Cards;

        [XmlArray("accounts")]
        [XmlArrayItem("account", typeof(ProductMini))]
        public ProductMini[] Accounts;

        [XmlArray("imaccounts")]
        [XmlArrayItem("imaccount", typeof(ProductMini))]
        public ProductMini[] ImAccounts;
    }
}
