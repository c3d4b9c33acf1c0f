using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Jaltario.Common.Configuration;
using Jaltario.Common.DataAccess;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Localization;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Ima
{
  public partial class ImaManager : IImaManager, IDisposable, ICleanable
  {
    private readonly IEribRequestManager _eribRequestManager;
    private readonly IStatusMessageService _statusMessageService;

    /// <summary>
    /// A single-slot semaphore serializes loading of the product list so concurrent callers share
    /// one request.
    /// </summary>
    private readonly SemaphoreSlim _getImaTypesSyncLock;

    public ImaManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
    {
      _eribRequestManager = eribRequestManager;
      _statusMessageService = statusMessageService;

      _getImaTypesSyncLock = new SemaphoreSlim(1, 1);
    }

    #region IImaManager

    public async Task<List<ImaProduct>> GetImaOpeningTypesAsync()
    {
      await _getImaTypesSyncLock.WaitAsync();

      try
      {
        // A cached list is returned as is; only Clean resets it.
        if (_imaOpeningTypes != null) return _imaOpeningTypes;

        ImaProductListResponse items;

        items = await _eribRequestManager.GetIMATypes();

        // A failed or empty response is not cached, so the next call asks the server again.
        if (items?.ImaProductList == null)
          return null;

        _imaOpeningTypes = items.ImaProductList.ToList();
      }
      finally
      {
        // Released in finally so a throwing request cannot leave later callers waiting forever.
        _getImaTypesSyncLock.Release();
      }

      return _imaOpeningTypes;
    }

    public async Task<List<Office>> GetImaOpeningOfficeAsync(string parentSynchKey)
    {
      ImaOfficeListResponse resp;

      resp = await _eribRequestManager.SendRecord(string.Format(GetIMAOfficeUrlFormat, parentSynchKey),
                                                  new RequestParameters
                                                  {
                                                    { "parentSynchKey", parentSynchKey }
                                                  });

      var officies = resp?.OfficeList;
      if (officies == null)
        return null;

      var ret = officies.ToList();
      // Case-sensitive German-culture collation gives a fixed alphabetic order for office names
      // whatever the device culture is.
      var compare = StringComparer.Create(new CultureInfo("de-DE"), false);

      ret.Sort((i1, i2) => compare.Compare(i1.Name, i2.Name));

      return ret;
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
      _getImaTypesSyncLock.Dispose();
    }

    #endregion

    #region ICleanable
    public void Clean(CleaningState state)
    {
      // Only cleaning states at or above UserSign drop the cached product list.
      if (state < CleaningState.UserSign)
        return;

      _imaOpeningTypes = null;
    }

    #endregion
  }
}
