/*
 * Exposes a template's id, name and EribTemplateType, all read-only.
 */
using Jaltario.Common.Models;

namespace Jaltario.TemplatePayment
{
    public interface ITemplate
    {
        string Id { get; }
        string TemplateName { get; }
        EribTemplateType Type { get; }
    }
}
