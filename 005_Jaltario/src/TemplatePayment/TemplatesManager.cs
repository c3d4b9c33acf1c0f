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

        public TemplatesManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService, ITemplateUsageCounterDataSource usageCounterSource)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _usageCounterSource = usageCounterSource;
        }

        /// <summary>
        /// Always returns an empty list: the source list is never filled and reload is not read, so
        /// the result never depends on it.
        /// </summary>
        public async Task<List<SmsTemplateViewModel>> GetSmsTemplatesAsync(bool reload)
        {
            var smsTemplatesList = new List<SmsTemplate>();

            var smsTemplateViewModels = new List<SmsTemplateViewModel>();

            await Task.Run(() =>
            {
                smsTemplateViewModels = smsTemplatesList.Select(x => new SmsTemplateViewModel(x)).ToList();
            });

            return smsTemplateViewModels;

        }

        public async Task<List<EribTemplateViewModel>> GetEribTemplatesAsync(bool reload)
        {
            var eribTemplates = new EribTemplate[] { };

            // The cache serves repeat calls; reload forces a server round trip even when a cached
            // list exists.
            if ((_eribTemplatesCashedList != null) && !reload)
            {
                eribTemplates = _eribTemplatesCashedList.ToArray();
            }
            else
            {
                try
                {
                    var eribTemplatesResponse =
                        await _eribRequestManager.GetTemplatesList(ErmbRequestBaseType.Ermb).ConfigureAwait(false);
                    // A null response leaves the array empty, and the sort below then caches an
                    // empty list.
                    if (eribTemplatesResponse != null)
                        eribTemplates = eribTemplatesResponse.TemplateInfos.ToArray();
                    _statusMessageService.SetMicroblockStatusString(LocalizeStrings.Get("Список шаблонов успешно получен"));
                }
                catch (Exception ex)
                {
                    _statusMessageService.SetMicroblockStatusString(ex.Message);
                    return new List<EribTemplateViewModel>();
                }
            }

            // The method returns the cache, not the local array, so the result exists only once
            // the sort has written the cache.
            await SortEribTemplates(eribTemplates);

            return _eribTemplatesCashedList?.Select(z => new EribTemplateViewModel(z)).ToList() ?? new List<EribTemplateViewModel>();
        }

        /// <summary>
        /// Keeps only available templates that are not saved-only, draft or multipay, ordered by
        /// ascending usage count, then by name descending. If this throws, the cache keeps its
        /// previous contents.
        /// </summary>
        private async Task SortEribTemplates(EribTemplate[] templates)
        {
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    var templatesWithNone = templates
                                          .Where(
                                              x =>
                                              x.Available &&
                                              x.Status.Value != PaymentState.SAVED_TEMPLATE
                                              && x.Status.Value != PaymentState.DRAFTTEMPLATE
                                              && x.TemplateType.Value != EribTemplateType.multipay)
                                          .OrderBy(x => x.UsageCounter) //  сначала новые шаблоны
                                          .ThenByDescending(x => x.TemplateName)
                                          .ToArray();
                    UpdateNewTemplates(templatesWithNone);

                    // A fresh list replaces the cache, so callers holding the old one see no
                    // change.
                    _eribTemplatesCashedList = templatesWithNone.ToList();
                }
                catch
                {
                    _statusMessageService.SetMicroblockStatusString(LocalizeStrings.Get("Ошибка в получения списка шаблонов"));
                }
            });
        }

        /// <summary>
        /// The counter is kept by the data source, not on the template objects.
        /// </summary>
        public Task IncrementUsageCounter(string templateId)
        {
            return _usageCounterSource.Increment(templateId);
        }

        public async Task<bool> RemoveTemplate(string id)
        {
            var removed = false;

            // The template list is reloaded only after the server confirms the removal.
            var response = await _eribRequestManager.RemoveTemplate(id).ConfigureAwait(false);

            if (response != null)
            {
                // The server's success marker is matched exactly as this literal; any other value
                // counts as failure.
                if (response.Error == "SUCCES")
                {
                    // The reload refreshes the cache; removing the item from the returned copy
                    // does not touch the cache.
                    var eribTemplateViewModels = await GetEribTemplatesAsync(true);
                    var removedItem = eribTemplateViewModels.FirstOrDefault(x => x.Id == id);
                    eribTemplateViewModels.Remove(removedItem);
                    removed = true;
                    _statusMessageService.SetMicroblockStatusString(LocalizeStrings.Get("Шаблон удалён"));
                }
                else
                    _statusMessageService.SetMicroblockStatusString(LocalizeStrings.Get("Ошибка удаления шаблона"));
            }
            else
                _statusMessageService.SetMicroblockStatusString(LocalizeStrings.Get("Ошибка удаления шаблона"));

            return removed;
        }

        /// <summary>
        /// Clears both caches whatever the state, so the next template request always goes to the
        /// server.
        /// </summary>
        public void Clean(CleaningState state)
        {
            _smsTemplatesCashedList?.Clear();
            _eribTemplatesCashedList?.Clear();

            _smsTemplatesCashedList = null;
            _eribTemplatesCashedList = null;
        }
    }
}
