/*
 * List field whose selected value shows or hides groups of other fields; each key in FieldsGroups
 * names the values that reveal its fields.
 */
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldAutoPaymentSelect : FieldList
    {
        public Dictionary<string, List<FieldViewModel>> FieldsGroups;

        public FieldAutoPaymentSelect()
        {
            FieldsGroups = new Dictionary<string, List<FieldViewModel>>();
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            foreach (var key in FieldsGroups.Keys)
            {
                // Matching is a substring test, so key "a,b" shows its fields for value "b", and
                // an empty value matches every key.
                var visibility = key.Contains(value) ? Visibility.Visible : Visibility.Collapsed;

                foreach (var field in FieldsGroups[key])
                {
                    field.InternalVisibility = visibility;
                }
            }
        }
    }
}
