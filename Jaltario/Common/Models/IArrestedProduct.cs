using Jaltario.Core;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Implemented by products that can be under arrest. Money and BoolHolder come from
    /// Jaltario.Core.
    /// </summary>
    public interface IArrestedProduct
    {
        Money Balance { get; set; }
        /// <summary>
        /// Arrested is read through a holder type rather than a plain bool.
        /// </summary>
        BoolHolder Arrested { get; set; }
        Money AvailCash { get; set; }
    }
}
