/*
 * Widget with a selection list and a description text. The first Select field feeds the wrapped
 * SelectPrimitiveField, reference data is forwarded to it, and the first Text field's value
 * becomes the widget description.
 */
using System.Collections.Generic;
using System.Linq;
using Jaltario.Core.Validation.Manager;
using Jaltario.ViewModels.Workflow.Fields.Primitives;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class PfrBranchesWidget : WidgetBase, IFieldReferences
    {
        #region Properties
        public override string DataTemplateKey
        {
            get
            {
                return "PfrBranchesWidgetTemplate";
            }
        }
        public SelectPrimitiveField SelectField
        {
            get;
        }
        #endregion
        #region Constructor
        public PfrBranchesWidget(SelectPrimitiveField field)
        {
            SelectField = field;
        }
        #endregion
        #region Methods
        public void SetReferences(Dictionary<string, Jaltario.Workflow.Reference> references)
        {
            SelectField.SetReferences(references);
        }

        /// <summary>
        /// Both fields are required. The select field is filled before the Text field is checked,
        /// so a missing Text field returns false with the select field already set.
        /// </summary>
        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            var selectfield = widget.Fields.FirstOrDefault(s => s.Type == Jaltario.Workflow.FieldType.Select);
            if (!SelectField.TrySetField(selectfield))
                return false;

            var descriptionField = widget.Fields.FirstOrDefault(s => s.Type == Jaltario.Workflow.FieldType.Text);
            if (descriptionField == null)
                return false;
            Description = descriptionField.Value;
            return true;
        }
        #endregion
    }
}
