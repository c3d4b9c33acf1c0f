using System.Threading.Tasks;

namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// Counts how many times each template was used.
    /// </summary>
    public interface ITemplateUsageCounterDataSource
    {
        Task<int> CurrentValue(string templateId);
        Task Increment(string templateId);
    }
}
