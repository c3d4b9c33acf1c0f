using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// Шаблоны платежей ЕРИБ и SMS-шаблоны.
    /// </summary>
    public interface ITemplatesManager
    {
        Task<List<EribTemplateViewModel>> GetEribTemplatesAsync(bool reload = false);

        Task<List<SmsTemplateViewModel>> GetSmsTemplatesAsync(bool reload = false);

        Task<bool> RemoveTemplate(string id);

        /// <summary>
        /// Counts one more use of the template (templates are ordered by use).
        /// </summary>
        Task IncrementUsageCounter(string templateId);
    }
}
