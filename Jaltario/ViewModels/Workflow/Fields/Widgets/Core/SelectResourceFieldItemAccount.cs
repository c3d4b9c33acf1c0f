/*
 * Select item for an account resource. It adds the account number from the "number" property to
 * the common values read by SelectResourceFieldItemBase.
 */
using Jaltario.Workflow;
using System;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
    public class SelectResourceFieldItemAccount : SelectResourceFieldItemBase
    {
        #region Properties
        public override SelectResourceFieldItemType Type
        {
            get
            {
                return SelectResourceFieldItemType.account;
            }
        }
        #endregion
        #region Constructor
        public SelectResourceFieldItemAccount(ReferenceItem referenceItem) : base(referenceItem)
        {
            var properties = referenceItem.Properties;

            string number;
            // Number stays null when the property is missing.
            if (properties.TryGetString("number", out number))
                this.Number = number;
        }
        #endregion
    }
}
