/*
 * Base for the auto-payment steps. It starts a step by requesting auto-payment init data. It files
 * fields into named groups of a select field, so that only the group matching the chosen type is
 * shown. It also maps type codes to localized labels that subclasses use while turning server data
 * into field lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Windows.UI.Xaml;

namespace Jaltario.Payments.Steps {
    public abstract class BaseAutoPaymentStep : PayStep<AutoPaymentParams> {
        /// <summary>
        /// Passes Params.PaymentType and InnerParam.Id to the request manager and returns its task
        /// without awaiting it.
        /// </summary>
        protected override Task<PaymentResponse> InternalInit() {
            return EribRequestManager.AutoPaymentPaymentInit(Params.PaymentType, InnerParam.Id);
        }
        
        /// <summary>
        /// Only visible fields are grouped. A null selectField makes this a no-op, so fields keep
        /// their own visibility when the type is not a selectable list.
        /// </summary>
        protected void SetDataToSelectField(FieldAutoPaymentSelect selectField, FieldViewModel field, string groupName, string visibleGroup)
        {
            if (selectField != null && field.Visible)
            {
                // With groupName "ALWAYS", a visibleGroup of "ALWAYS" shows the field and
                // "INVOICE" collapses it. An empty visibleGroup shows it, since string.Contains of
                // an empty string is true.
                field.InternalVisibility = groupName.Contains(visibleGroup) ? Visibility.Visible : Visibility.Collapsed;
                // The first field of a group creates its list, and later fields with the same
                // group name are appended in call order.
                if (selectField.FieldsGroups.ContainsKey(groupName))
                {
                    selectField.FieldsGroups[groupName].Add(field);
                }
                else
                {
                    var list = new List<FieldViewModel> { field };
                    selectField.FieldsGroups.Add(groupName, list);
                }
            }
        }
        
        protected string ConvertExecutionEventType(string type) {
            if (type == null) {
                return "";
            }

            switch (type) {
                case "ONCE_IN_YEAR":
                    return LocalizeStrings.Get("Ежегодный платеж");
                case "ONCE_IN_QUARTER":
                    return LocalizeStrings.Get("Ежеквартальный платеж");
                case "ONCE_IN_MONTH":
                    return LocalizeStrings.Get("Ежемесячный платеж");
                case "REDUSE_OF_BALANCE":
                    return LocalizeStrings.Get("При снижении баланса");
                case "BY_INVOICE":
                    return LocalizeStrings.Get("При выставлении счета");
                default:
                    return type;
            }
        }

        /// <summary>
        /// Null maps to an empty string, and a code with no case is returned unchanged rather than
        /// failing.
        /// </summary>
        protected string ConvertAutoSubscriptionType(string type) {
            if (type == null) {
                return "";
            }

            switch (type) {
                case "ALWAYS":
                    return LocalizeStrings.Get("Регулярный на фиксированную сумму");
                case "INVOICE":
                    return LocalizeStrings.Get("По выставленому счету");
                default:
                    return type;
            }
        }
    }
}
