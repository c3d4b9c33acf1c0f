/*
 * Select field whose items are resource entries built from reference items according to their
 * "type" property.
 */
using System;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.Workflow;
namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
    public class ResourceSelectField : SelectPrimitiveFieldBase<SelectResourceFieldItemBase>
    {
        #region Constructor
        public ResourceSelectField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }
        #endregion
        #region PrimitiveFieldBase
        /// <summary>
        /// Returns null when the properties or the "type" key are missing, or when the parsed type
        /// is neither card nor account. Text that Enum.TryParse cannot match with its
        /// case-sensitive default, such as "Card", leaves fieldType at the enum's default value
        /// before the switch.
        /// </summary>
        protected override SelectResourceFieldItemBase CreateItem(ReferenceItem referenceItem)
        {
            if (referenceItem.Properties == null)
                return null;

            string type;
            if (!referenceItem.Properties.TryGetString("type", out type))
                return null;

            SelectResourceFieldItemType fieldType;
            Enum.TryParse(type, out fieldType);

            switch (fieldType)
            {
                case SelectResourceFieldItemType.card:
                    return new SelectResourceFieldItemCard(referenceItem);
                case SelectResourceFieldItemType.account:
                    return new SelectResourceFieldItemAccount(referenceItem);
            }
            return null;
        }
        #endregion
    }
}
