/*
 * Loads SMS templates and eRIB templates through the request manager and keeps the resulting view
 * model lists in two cache fields. The caches are reused until a call passes reload or
 * MakeSessionRelogined clears them. A failed request leaves the previous cache in place and
 * returns it. Removing an eRIB template also drops it from the cache, so no reload is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Payments;
using Jaltario.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Common.Models;
using Jaltario.Common.Controls.Base;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;

namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// Presenter для списка смс-шаблонов
    /// </summary>
    public partial class TemplatesManager : ITemplatesManager, ICleanable
    {
        #region ITemplatesManager

        /// <summary>
        /// Сетевой запрос на получение списка смс-шаблонов
        /// </summary>
        public async Task<List<SmsTemplateViewModel>> GetSmsTemplatesAsync(bool reload = false)
        {
            if (_smsTemplatesCashedList != null && !reload)
                return _smsTemplatesCashedList;

            var response = await _eribRequestManager.SmsTemplateList();
            // On failure the old cache, which may be null, is returned unchanged.
            if (response.Status.Code != 0)
            {
                return _smsTemplatesCashedList;
            }

            // Cards without templates are skipped, and the remaining templates are flattened into
            // one list with each template's Card set to its owning card. Only active templates are
            // kept, ordered by state and then by recipient. When Cards is null, the chain yields
            // null, so the next call requests again.
            _smsTemplatesCashedList =
                response.Cards?
                .Where(c => c.Templates != null)
                .Aggregate(
                    new List<SmsTemplate>(),
                    (list, card) =>
                    {
                        list.AddRange(card.Templates.Select(t =>
                            {
                                t.Card = card;
                                return t;
                            }));
                        return list;
                    })
                .Where(x => x.State.Value == SmsTempStatus.active)
                .OrderBy(x => x.State.Value)
                .ThenBy(y => y.Recipient)
                .Select(x => new SmsTemplateViewModel(x))
                .ToList();

            return _smsTemplatesCashedList;
        }

        /// <summary>
        /// Сетевой запрос на получение списка еРИБ-шаблонов
        /// </summary>
        public async Task<List<EribTemplateViewModel>> GetEribTemplatesAsync(bool reload = false)
        {
            if (_eribTemplatesCashedList != null && !reload)
                return _eribTemplatesCashedList;

            var response = await _eribRequestManager.EribTemplateList();
            // A failure or an empty template array keeps the previous cache.
            if (response.Status.Code != 0 || response.Templates.IsEmpty())
            {
                return _eribTemplatesCashedList;
            }
            // SortEribTemplates fills _eribTemplatesCashedList, which is then returned.
            await SortEribTemplates(response.Templates);
            return _eribTemplatesCashedList;
        }

        /// <summary>
        /// Сортировка еРИБ-шаблонов по счетчику использований
        /// </summary>
        async Task SortEribTemplates(EribTemplate[] templates)
        {
            foreach (var template in templates)
            {
                // Usage counters are fetched one template at a time, each awaited in turn.
                template.UsageCounter = await _usageCounterSource.CurrentValue(template.TemplateId);
            }
            // Unavailable templates, saved templates, draft templates and change-order templates
            // are dropped. The rest are ordered by highest usage first, with ties broken by name.
            // For example, (B,5), (A,2), (A,5) becomes (A,5), (B,5), (A,2).
            _eribTemplatesCashedList = templates
                .Where(x => x.Available
                        && x.Status.Value != PaymentState.SAVED_TEMPLATE
                        && x.Status.Value != PaymentState.DRAFTTEMPLATE
                        && x.TemplateType.Value != EribTemplateType.TEMPLATE_CHANGE_ORDER)
                .OrderByDescending(x=>x.UsageCounter)
                .ThenBy(y=>y.TemplateName)
                .Select(z=>new EribTemplateViewModel(z)).ToList();
        }
        #endregion

        #region ICleanable

        /// <summary>
        ///  Закрывает текущую сессию провайдера
        /// </summary>
        public void MakeSessionRelogined()
        {
            // Clearing both caches makes the next Get calls request again even without reload.
            _smsTemplatesCashedList = null;
            _eribTemplatesCashedList = null;
        }

        #endregion

        #region EribTemplates

        /// <summary>
        /// Удаление еРИБ-шаблона
        /// </summary>
        public async Task<bool> RemoveTemplate(string id)
        {
            var response = await _eribRequestManager.EribTemplateRemove(id);
            var success = response.Status.Code == 0;

            // Messages from the server are shown when present. Otherwise a local success or
            // failure message is shown.
            if (response.Status.AllMessages.Any())
                _statusMessageService.SetDataToShow(response.Status);
            else
                _statusMessageService.SetDataToShow(success
                    ? LocalizeStrings.Get(@"Шаблон успешно удалён.")
                    : LocalizeStrings.Get(@"Не удалось удалить шаблон."));

            if (success)
                _eribTemplatesCashedList?.RemoveAll(x => x.TemplateId == id);
            return success;
        }
        #endregion
    }

}
