/*
 * Takes an Erib request manager and a status-message service and keeps them in read-only fields
 * for the class's members; the constructor does nothing else.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Payments.Models;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Erib.Data.Requests;

namespace Jaltario.DepositOpening
{
    public partial class PromoCodeManager : IPromoCodeManager
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;

        public PromoCodeManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
        }

    }
}
