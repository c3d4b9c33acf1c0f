using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    public enum RateDirection
    {
        BuyRate,
        SellRate,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Buy = BuyRate,
        Sale = SellRate
    }

    /// <summary>
    /// Exchange rate between two currencies, in the chosen buy or sell direction.
    /// </summary>
    public interface IRateManager
    {
        double GetRate(Currency from, Currency to, RateDirection type);

        /// <summary>
        /// Курсы из кэша (null, пока они не загружены).
        /// </summary>
        List<Rate> GetRates();

        /// <summary>
        /// Курсы из кэша или с сервера, если кэш пуст или isMustUpdate.
        /// </summary>
        Task<List<Rate>> GetRatesAsync(bool isMustUpdate = false);
    }
}
