/*
 * Holds what the transfer calls share: the two services given to the constructor and a bank
 * directory that stays in place until Clean sets it back to null.
 */
using System.Collections.Generic;
using System.Threading;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.P2PTransfer
{
    /// <summary>
    /// The state the transfer requests share: the bank directory is loaded once and kept until a
    /// cleaning.
    /// </summary>
    public partial class P2PTransferManager
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly SemaphoreSlim _getBanksDictionarySyncLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Null until loaded, and null again after Clean.
        /// </summary>
        private List<BankDict> _banksDictionary;

        public P2PTransferManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
        }

        /// <summary>
        /// A loaded but empty list also counts as empty, so a caller can't tell it apart from one
        /// that was never loaded.
        /// </summary>
        public bool BanksDictionaryIsEmpty => _banksDictionary == null || _banksDictionary.Count == 0;

        public void Clean(CleaningState state)
        {
            _banksDictionary = null;
        }
    }
}
