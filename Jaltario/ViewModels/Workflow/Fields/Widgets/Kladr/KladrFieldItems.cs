/*
 * Selectable list items for Kladr inputs that carry extra codes beside the displayed key: either a
 * plain code, or the KladrId, Okato and PostalCode copied from a suggestion.
 */
using Jaltario.Suggestions;
using Jaltario.Workflow;
using Jaltario.ViewModels.Workflow.Fields.Primitives;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    public class SelectCodeFieldItem : SelectPrimitiveItem
    {
        public string Code { get; set; }

        /// <summary>
        /// The key is passed for both base arguments; the ReferenceItem constructor below leaves
        /// Code null.
        /// </summary>
        public SelectCodeFieldItem(string key, string code)
            : base(key, key)
        {
            Code = code;
        }

        public SelectCodeFieldItem(ReferenceItem referenceItem)
            : base(referenceItem)
        {
        }
    }

    public class SelectKladrFieldItem
        : SelectPrimitiveItem
    {
        public string KladrId { get; set; }

        public string Okato { get; set; }

        public string PostalCode { get; set; }

        /// <summary>
        /// Reads the suggestion's properties directly, so a null suggestion throws.
        /// </summary>
        public SelectKladrFieldItem(string key, Suggestion suggestion)
            : base(key, key)
        {
            KladrId = suggestion.KladrId;
            Okato = suggestion.Okato;
            PostalCode = suggestion.PostalCode;
        }

        public SelectKladrFieldItem(ReferenceItem referenceItem)
            : base(referenceItem)
        {
        }
    }
}
