// Stands in for the node's payment templates: a template made from a document (template.do), its
// view, name and removal, the template lists (favourite/list/templates.do, payments.do) and paying
// by a template (payment.do with "template", answered by the template's form).
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.TemplatePayment;
using Jaltario.Payments;
using PaymentDocument = Jaltario.Payments.Document;

namespace BankServer.Erib
{
    /// <summary>A template: the form and the fields of the document it was made from.</summary>
    public sealed class Template
    {
        public string Id;
        public string Name;
        public string Form;
        public Dictionary<string, string> Fields;
        public decimal Amount;
        public string Currency;
        public int Used;
    }

    public sealed class TemplatesState
    {
        public readonly List<Template> Templates = new List<Template>();
    }

    public static class Templates
    {
        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/payments/template.do", call =>
            {
                var state = call.Bank.State<TemplatesState>();
                var template = Find(call.Bank, call["id"]);
                switch (call.Operation)
                {
                    case "getName":
                    case "create":
                        var document = PaymentForms.Viewed(call);
                        if (!(document?.Tag is Transfer transfer) || document.State != "executed" || transfer.From == null)
                        {
                            return Erib.Failed<EribTemplateGetNameResponse>("Шаблон по этому документу создать нельзя.");
                        }
                        var name = transfer.Counterpart ?? (transfer.To == null ? transfer.Description : Products.Title(transfer.To));
                        if (call.Operation == "getName")
                        {
                            return new EribTemplateGetNameResponse { TemplateName = name };
                        }
                        var templateName = string.IsNullOrWhiteSpace(call["templateName"]) ? name : call["templateName"].Trim();
                        if (state.Templates.Any(t => t.Name == templateName))
                        {
                            return Erib.Failed<EmptyResponse>("Шаблон с таким названием уже есть.", 1, "templateName");
                        }
                        state.Templates.Add(new Template
                        {
                            Id = call.Bank.NextId(),
                            Name = templateName,
                            Form = document.Form,
                            Fields = new Dictionary<string, string>(document.Fields),
                            Amount = transfer.Amount,
                            Currency = transfer.From.Currency,
                        });
                        return Erib.Ok();
                    case "remove":
                        return template != null && state.Templates.Remove(template) ? Erib.Ok() : Erib.Failed<EmptyResponse>("Шаблон не найден.");
                    case "view":
                    case "smsInit":
                        return template == null ? Erib.Failed<PaymentResponse>("Шаблон не найден.") : new PaymentResponse
                        {
                            Document = new PaymentDocument
                            {
                                Form = new PaymentFormHolder(Enum.Parse<PaymentFormType>(template.Form)),
                                Status = new EnumHolder<PaymentState>(PaymentState.TEMPLATE),
                                Id = template.Id,
                            },
                        };
                    default:
                        return Erib.Failed<PaymentResponse>("Операция недоступна.");
                }
            });
            Erib.Map(app, bank, "/private/favourite/list/templates.do", call => new EribTemplateListResponse
            {
                Templates = call.Bank.State<TemplatesState>().Templates.Select(t => new EribTemplate
                {
                    TemplateId = t.Id,
                    TemplateName = t.Name,
                    Available = true,
                    Status = new EnumHolder<PaymentState>(PaymentState.TEMPLATE),
                    Amount = Erib.Money(t.Amount, t.Currency),
                    TemplateType = new EnumHolder<EribTemplateType>(Type(t.Form)),
                    Form = t.Form,
                }).ToArray(),
            });
            // SMS templates are kept per card.
            Erib.Map(app, bank, "/private/payments/payments.do", call => new TemplateListResponse
            {
                Cards = call.Bank.OfKind(ProductKinds.Cards).Where(c => c.State != "blocked").Select(Products.Card).ToArray(),
            });
        }

        public static EribTemplateType Type(string form)
        {
            return form == "RurPayJurSB" ? EribTemplateType.servicesPayments : form == "JurPayment" ? EribTemplateType.jurPayment : EribTemplateType.payment;
        }

        /// <summary>The template with this id, or null.</summary>
        public static Template Find(Bank bank, string id)
        {
            return id == null ? null : bank.State<TemplatesState>().Templates.FirstOrDefault(t => t.Id == id);
        }
    }
}
