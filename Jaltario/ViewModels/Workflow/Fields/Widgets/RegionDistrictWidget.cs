/*
 * Builds a linked region and district picker from a workflow widget. The widget must supply
 * "regionURL" and "districtURL" properties and code fields whose ids end in ":regionCode" and
 * ":districtCode". Two searchable select boxes are added. Each one queries its URL once enough
 * characters are typed, and on selection it writes the chosen item's code into its code field.
 * District searches read the stored region code at query time, so the region choice narrows
 * district results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    public class RegionDistrictWidget : KladrWidgetBase
    {
        public RegionDistrictWidget(IWorkflowConverter workflowConverter, FieldValueContainer fieldValues)
            : base(workflowConverter, fieldValues)
        {
        }

        /// <summary>
        /// Returns false at the first missing property, field or select box. Code fields registered
        /// before that point stay registered.
        /// </summary>
        protected override bool TrySetWidgetInternal(global::Jaltario.Workflow.Widget widget)
        {
            if (widget.Properties == null || widget.Fields == null)
            {
                return false;
            }

            string regionUrl;
            if (widget.Properties.TryGetString("regionURL", out regionUrl) == false)
            {
                return false;
            }

            string districtUrl;
            if (widget.Properties.TryGetString("districtURL", out districtUrl) == false)
            {
                return false;
            }

            var regionCodeField = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(":regionCode", StringComparison.OrdinalIgnoreCase));
            if (regionCodeField == null)
            {
                return false;
            }
            // The code field starts with a null value until a region is selected. The district
            // search later reads it from FieldValues by this id.
            FieldValues.Registration(regionCodeField, null);

            var districtCodeField = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(":districtCode", StringComparison.OrdinalIgnoreCase));
            if (districtCodeField == null)
            {
                return false;
            }
            FieldValues.Registration(districtCodeField, null);

            var region = AddKladrField<KladrSelectBoxField>(widget, ":region");
            if (region == null)
            {
                return false;
            }
            // Searching starts at three characters, and only items from the list can be chosen, so
            // the stored code always comes from a search result.
            region.Field.MinFindCharCount = 3;
            region.Field.IsOnlyFromList = true;
            region.Field.FindNewItemsAction = (query, model) => OnFindNewRegions(query, model, regionUrl);
            region.SelectedValue += (s, e) => OnSelectedValue(s, e, () => SetFieldValue(regionCodeField.Id, region.Field.SelectedItem));

            var district = AddKladrField<KladrSelectBoxField>(widget, ":district");
            if (district == null)
            {
                return false;
            }
            district.Field.MinFindCharCount = 3;
            district.Field.IsOnlyFromList = true;
            // The region code is read each time a search runs, not at setup. It is null if no
            // region has been picked yet.
            district.Field.FindNewItemsAction = (query, model) => OnFindNewDistricts(query, model, districtUrl, FieldValues[regionCodeField.Id]);
            district.SelectedValue += (s, e) => OnSelectedValue(s, e, () => SetFieldValue(districtCodeField.Id, district.Field.SelectedItem));

            // Fails if the base class ended up holding no fields.
            if (Fields.Count <= 0)
            {
                return false;
            }

            // Called only after both select boxes are wired.
            UpdateActiveField();
            return true;
        }

        /// <summary>
        /// Only SelectCodeFieldItem values carry a code. Null or any other item type leaves the
        /// stored value unchanged.
        /// </summary>
        protected void SetFieldValue(string id, SelectPrimitiveItem value)
        {
            SelectCodeFieldItem item = value as SelectCodeFieldItem;
            if (item == null)
            {
                return;
            }
            FieldValues[id] = item.Code;
        }

        protected void OnFindNewRegions(string query, KladrSelectBoxField model, string url)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }

            // With MinFindCharCount set to 3, "ab" returns here and "abc" sends a request.
            if (query.Length < model.MinFindCharCount)
            {
                return;
            }

            Func<System.Threading.Tasks.Task<List<Suggestions.TerritorialItem>>> getItemsAsync = () => SuggestionsRequestManager.SearchRegionsAsync(url, query);
            Func<Suggestions.TerritorialItem, SelectCodeFieldItem> createItem = (item) => new SelectCodeFieldItem(item.Name, item.Code);
            // Each result becomes a SelectCodeFieldItem holding its name and code, which
            // SetFieldValue unpacks on selection.
            OnFindNewItemsAsync(getItemsAsync, query, model, createItem);
        }

        protected void OnFindNewDistricts(string query, KladrSelectBoxField model, string url, string code)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }

            if (query.Length < model.MinFindCharCount)
            {
                return;
            }

            // Same flow as the region search, but the region code is also passed to filter
            // districts.
            Func<System.Threading.Tasks.Task<List<Suggestions.TerritorialItem>>> getItemsAsync = () => SuggestionsRequestManager.SearchDistrictsAsync(url, query, code);
            Func<Suggestions.TerritorialItem, SelectCodeFieldItem> createItem = (item) => new SelectCodeFieldItem(item.Name, item.Code);
            OnFindNewItemsAsync(getItemsAsync, query, model, createItem);
        }
    }
}
