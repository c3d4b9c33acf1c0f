/*
 * Declares the Alf manager contract and the constructor and cleanup part of the partial AlfManager
 * class. The constructor stores six injected services and creates a semaphore with a single slot.
 * Cached month expenses, the thanks value and the mini-products list sit in fields that Clean,
 * from ICleanable, resets together with IsChanged and AlfAmountValue. Only the connection-check
 * flag depends on the cleaning level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;
using Jaltario.Thanks;

namespace Jaltario.Alf
{
    public interface IAlfManager
    {
        bool IsCheckConnect { get; set; }
        bool IsChanged { get; set; }
        string AlfAmountValue { get; set; }
        Task<string> ThanksAmount();
        Task<Money> LoadExpensesForCurrentMonth(bool isMustUpdate = false);
        Task<List<ProductMini>> GetMiniProducts(bool isMustUpdate = false);
    }

    public partial class AlfManager : IAlfManager, ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IProductsManager _productsManager;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IThanksRequestManager _thanksRequestManager;
        private Money _expensesForCurrentMonth;
        private string _thanksValue;
        private List<ProductMini> _miniProducts;
        /// <summary>
        /// Initial and maximum count of one makes this a binary lock that admits one holder at a
        /// time and, unlike lock, can be held across awaits.
        /// </summary>
        private readonly SemaphoreSlim _getMiniProductsSyncLock;

        public bool IsCheckConnect { get; set; }
        public bool IsChanged { get; set; }

        public string AlfAmountValue { get; set; }

        public AlfManager(IEribRequestManager eribRequestManager, 
            IStatusMessageService statusMessageService, 
            IProductsManager productsManager,
            IAppConfigurations appConfigurations,
            IUserConfigurations userConfigurations,
            IThanksRequestManager thanksRequestManager)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _productsManager = productsManager;
            _appConfigurations = appConfigurations;
            _userConfigurations = userConfigurations;
            _thanksRequestManager = thanksRequestManager;

            _getMiniProductsSyncLock = new SemaphoreSlim(1, 1);
        }

        public void Clean(CleaningState state)
        {
            IsChanged = false;
            // Clears the list before dropping the reference, so any other holder of the same list
            // instance also sees it emptied.
            _miniProducts?.Clear();
            _miniProducts = null;
            _expensesForCurrentMonth = null;
            _thanksValue = null;
            AlfAmountValue = null;
            // CleaningState is compared by its numeric value: Second and every higher level also
            // reset IsCheckConnect, while lower levels keep it.
            if (state >= CleaningState.Second)
                IsCheckConnect = false;
        }
    }
}
