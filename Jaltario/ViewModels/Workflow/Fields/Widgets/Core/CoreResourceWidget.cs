/*
 * Widget that lets the user pick a resource such as a card or an account. It wraps a
 * ResourceSelectField, feeds it the first Select-typed field of the widget, and forwards reference
 * data to it so that its items can be built.
 */
using System.Collections.Generic;
using Jaltario.Workflow;
using System.Linq;
using Jaltario.Core.Validation.Manager;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
    public class CoreResourceWidget : WidgetBase, IFieldReferences
    {
        #region Properties
        public override string DataTemplateKey
        {
            get
            {
                return "CoreResourceWidgetTemplate";
            }
        }
        public ResourceSelectField ResourceField
        {
            get;
        }
        #endregion
        #region Constructor
        public CoreResourceWidget(ResourceSelectField field)
        {
            ResourceField = field;
        }
        #endregion
        #region Methods
        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            // A missing Select field gives null, which TrySetField rejects, so the widget reports
            // failure.
            var field = widget.Fields?.FirstOrDefault(s => s.Type == Jaltario.Workflow.FieldType.Select);

            return ResourceField.TrySetField(field);
        }

        public void SetReferences(Dictionary<string, Jaltario.Workflow.Reference> references)
        {
            ResourceField.SetReferences(references);
        }
        #endregion
    }
}
