// Stands in for the node's payment documents: /private/payments/payment.do and
// /private/payments/confirm.do are one route each, shared by every form (payments, transfers,
// deposit and metal account claims, loan card offers...). Each area registers its forms here.
using System.Runtime.CompilerServices;
using Jaltario.Common.Models;
using Jaltario.Payments;

namespace BankServer.Erib
{
    /// <summary>A payment document being filled in, saved or executed.</summary>
    public sealed class Document
    {
        public string Id;
        public string Form;
        public DateTime Date = DateTime.Now;
        /// <summary>draft (after init), saved (waiting for confirm.do), executed, refused.</summary>
        public string State = "draft";
        /// <summary>The fields filled in so far.</summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        /// <summary>The SMS code confirm.do expects, if the form asks for one.</summary>
        public string SmsCode;
        /// <summary>What the form's area keeps about the document.</summary>
        public object Tag;
    }

    public static class Payments
    {
        /// <summary>The handlers of one bank (tests start several servers in one process).</summary>
        private sealed class Table
        {
            public readonly Dictionary<(string Form, string Operation), Func<Call, object>> Steps =
                new Dictionary<(string, string), Func<Call, object>>();
            public readonly Dictionary<string, Func<Call, Document, object>> Confirms =
                new Dictionary<string, Func<Call, Document, object>>();
            public readonly List<Func<Call, string>> FormResolvers = new List<Func<Call, string>>();
        }

        private static readonly ConditionalWeakTable<Bank, Table> Tables = new ConditionalWeakTable<Bank, Table>();

        /// <summary>
        /// Handles payment.do for a form (the field "form"), for one operation (the field
        /// "operation": init, save, next, makeLongOffer...) or, with operation null, for any
        /// operation the form has no handler of its own for.
        /// </summary>
        public static void OnStep(Bank bank, string form, string operation, Func<Call, object> handler)
        {
            Tables.GetOrCreateValue(bank).Steps[(form, operation)] = handler;
        }

        /// <summary>Handles confirm.do (any operation: confirm, edit) for documents of a form.</summary>
        public static void OnConfirm(Bank bank, string form, Func<Call, Document, object> handler)
        {
            Tables.GetOrCreateValue(bank).Confirms[form] = handler;
        }

        /// <summary>
        /// Tells the form of a payment.do request that names none (copying a document, paying by
        /// a template): the first resolver giving a form wins. The document named by "id" is
        /// looked up first.
        /// </summary>
        public static void ResolveForm(Bank bank, Func<Call, string> resolver)
        {
            Tables.GetOrCreateValue(bank).FormResolvers.Add(resolver);
        }

        /// <summary>Creates a document of a form and keeps it in the bank.</summary>
        public static Document Create(Bank bank, string form)
        {
            var document = new Document { Id = bank.NextId(), Form = form };
            bank.Documents[document.Id] = document;
            return document;
        }

        /// <summary>The document a save fills: the draft the server gave for the form (which keeps its number), or else a new one.</summary>
        public static Document Saved(Bank bank, Document draft, string form)
        {
            return draft != null && draft.Form == form && draft.State == "draft" ? draft : Create(bank, form);
        }

        public static void Map(WebApplication app, Bank bank)
        {
            var table = Tables.GetOrCreateValue(bank);
            Erib.Map(app, bank, "/private/payments/payment.do", call =>
            {
                var form = call["form"] ?? DocumentOf(call)?.Form ?? table.FormResolvers.Select(r => r(call)).FirstOrDefault(f => f != null);
                if (form != null && (table.Steps.TryGetValue((form, call.Operation), out var step) || table.Steps.TryGetValue((form, null), out step)))
                {
                    return step(call);
                }
                return Erib.Failed<PaymentResponse>("Операция недоступна.");
            });
            Erib.Map(app, bank, "/private/payments/confirm.do", call =>
            {
                var document = DocumentOf(call);
                if (document != null && table.Confirms.TryGetValue(document.Form, out var confirm))
                {
                    return confirm(call, document);
                }
                return Erib.Failed<PaymentResponse>("Документ не найден.");
            });
        }

        /// <summary>The document named by the field "id", or null.</summary>
        public static Document DocumentOf(Call call)
        {
            var id = call["id"];
            return id != null && call.Bank.Documents.TryGetValue(id, out var document) ? document : null;
        }

        /// <summary>The document named by the field "transactionToken" (a step's draft, a document edited), or null.</summary>
        public static Document OfToken(Call call)
        {
            var token = call["transactionToken"];
            return token != null && call.Bank.Documents.TryGetValue(token, out var document) ? document : null;
        }
    }
}
