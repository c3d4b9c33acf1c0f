using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Card product names; Other covers any card not listed, none means not set.
    /// </summary>
    public enum CardName
    {
        /// <summary>
        /// Не определена
        /// </summary>
        none = 0,

        /// <summary>
        /// "Visa Classic"
        /// </summary>
        VisaClassic = 1,

        /// <summary>
        /// "Visa Virtual"
        /// </summary>
        VisaVirtual = 2,

        /// <summary>
        /// "MasterCard Mass"
        /// </summary>
        MasterCardMass = 3,

        /// <summary>
        /// "MasterCard Virtual"
        /// </summary>
        MasterCardVirtual = 4,

        /// <summary>
        /// "Моментум"
        /// </summary>
        Momentum = 5,
        
        Other = 6
    }
}
