/*
 * Holds the request and status-message services used by the partial ImaManager class, along with a
 * cached list of IMA opening types. The constructor creates a semaphore that admits one holder at
 * a time to guard that cache. Dispose releases the semaphore, and Clean drops the cached list once
 * the cleaning state reaches UserSign.
 */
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
    /// The initial and maximum counts are both 1, so at most one caller holds it at a time. It is
    /// disposed in Dispose and cannot be used after that.
    /// </summary>
    private readonly SemaphoreSlim _getImaTypesSyncLock;

    private List<Jaltario.Common.Models.ImaProduct> _imaOpeningTypes;

    public ImaManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
    {
      _eribRequestManager = eribRequestManager;
      _statusMessageService = statusMessageService;

      _getImaTypesSyncLock = new SemaphoreSlim(1, 1);
    }

    #region IImaManager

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
      // This relies on the numeric order of CleaningState. Any state ordered below UserSign keeps
      // the cache.
      if (state < CleaningState.UserSign)
        return;

      _imaOpeningTypes = null;
    }

    #endregion
  }
}
