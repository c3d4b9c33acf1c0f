/*
 * Keeps cached SMS and ERIB template view-model lists and passes usage counting on to the usage
 * counter data source. Clean empties and drops both caches for every cleaning state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Db;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.TemplatePayment
{

    public partial class TemplatesManager : ITemplatesManager, ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly ITemplateUsageCounterDataSource _usageCounterSource;
        private List<SmsTemplateViewModel> _smsTemplatesCashedList;
        private List<EribTemplateViewModel> _eribTemplatesCashedList;

        public TemplatesManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService, ITemplateUsageCounterDataSource usageCounterSource)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _usageCounterSource = usageCounterSource;
        }

        public Task IncrementUsageCounter(string templateId)
        {
            // Returns the data source's task directly, so callers awaiting it see its completion
            // and its failures.
            return _usageCounterSource.Increment(templateId);
        }

        public void Clean(CleaningState state)
        {
            // Clear runs before nulling, so any list instance still referenced elsewhere is
            // emptied too. The null checks let Clean run before the caches were filled, or twice
            // in a row.
            _smsTemplatesCashedList?.Clear();
            _eribTemplatesCashedList?.Clear();

            _smsTemplatesCashedList = null;
            _eribTemplatesCashedList = null;
        }
    }
}
