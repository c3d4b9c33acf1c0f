/*
 * Keeps the last loaded currency rates in memory and answers rate lookups from them, and a clean
 * at Full level drops them. GetRates returns the cached list itself, which is null before loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.RatesRequests;

namespace Jaltario.Common.Managers
{
  public partial class RatesManager : IRateManager, IDisposable, ICleanable
  {
    private readonly IEribRequestManager _eribRequestManager;

    /// <summary>
    /// Admits one holder at a time and is released by Dispose.
    /// </summary>
    private readonly SemaphoreSlim _getRatesSyncLock = new SemaphoreSlim(1, 1);

    private List<Rate> _rates;

    public RatesManager(IEribRequestManager eribRequestManager)
    {
      _eribRequestManager = eribRequestManager;
    }

    public List<Rate> GetRates()
    {
      return _rates;
    }

    public void Dispose()
    {
      _getRatesSyncLock.Dispose();
    }

    /// <summary>
    /// Looks up the rate stored in the reverse direction, whose From code equals the target
    /// currency and whose To code equals the source currency. It returns 0 when rates are not
    /// loaded, no such rate exists, or the direction is neither buy nor sell. BuyRate reads the
    /// rate's To amount and SellRate its From amount.
    /// </summary>
    public double GetRate(Currency from, Currency to, RateDirection type)
    {
      if (_rates == null)
      {
        return 0;
      }

      var rate = _rates.Where(x => x.From.Code == to.Code)?.FirstOrDefault(y => y.To != null && y.To.Code == from.Code);

      if (rate == null)
      {
        return 0;
      }

      double r = 0;

      if (type == RateDirection.BuyRate)
      {
        r = (rate.To?.Amount).ParseServer();
      }
      else if (type == RateDirection.SellRate)
      {
        r = (rate.From?.Amount).ParseServer();
      }

      return r;
    }

    public void Clean (CleaningState state) {
      // Lower cleaning states keep the cached rates; only Full or a higher state clears them.
      if (state >= CleaningState.Full) {
        _rates = null;
      }
    }
  }
}
