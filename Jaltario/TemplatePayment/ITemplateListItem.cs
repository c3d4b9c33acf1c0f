/*
 * Pairs a template list item's kind with the payment parameters it carries.
 */
using Jaltario.Payments;

namespace Jaltario.TemplatePayment
{
    public interface ITemplateListItem
    {
        TemplateListItemType TemplateListItemType { get; }
        PayParameters PaymentParameters { get; }
    }
}
