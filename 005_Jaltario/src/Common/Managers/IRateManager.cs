using System.Linq;
using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    public enum RateDirection
    {
        BuyRate,
        SellRate
    }

    /// <summary>
    /// Exchange rate between two currencies, in the chosen buy or sell direction.
    /// </summary>
    public interface IRateManager
    {
        double GetRate(Currency from, Currency to, RateDirection type);
    }
}
