/*
 * Builds an address-entry widget from a workflow definition, with chained City, Street, House and
 * Flat inputs whose suggestions come from an address service at the widget's URL.
 * TrySetWidgetInternal wires the inputs and three hidden id/okato/postal-code fields. Each select
 * box's search handler scopes its query by the identifier of the nearest filled, unchecked field
 * above it. Each selection writes the derived values back into FieldValues. InputKladrId holds the
 * identifier that arrived with the form, and is used as a fallback when no selected suggestion
 * carries one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Jaltario.Common.Utils;
using Jaltario.Core.Validation.ValidateAttributes;
using Jaltario.Pages.Workflow.Fields.Widgets.Kladr;
using Jaltario.Suggestions;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    public class KladrWidget : KladrWidgetBase
    {
        /// <summary>
        /// Base address for suggestion requests, taken from the widget's "URL" property; until that
        /// succeeds the widget is not set up.
        /// </summary>
        protected string KladrUrl;

        /// <summary>
        /// Parsed form of the incoming kladrId value, or whatever TryCreate leaves on failure; its
        /// level is moved by selection handlers and read as a fallback.
        /// </summary>
        protected KladrIdBuilder InputKladrId;

        /// <summary>
        /// Suggestion items currently chosen in filled select-box fields, in Fields order, so
        /// LastOrDefault in the setters picks the last filled field that has a non-empty value.
        /// </summary>
        protected IEnumerable<SelectKladrFieldItem> SelectItems
        {
            get
            {
                return this
                    .Fields
                    .Where(s => s.IsFull)
                    .OfType<KladrField<KladrSelectBoxField>>()
                    .Select(s => s.Field.SelectedItem)
                    .OfType<SelectKladrFieldItem>();
            }
        }

        public KladrWidget(IWorkflowConverter workflowConverter, FieldValueContainer fieldValueContainer)
            : base(workflowConverter, fieldValueContainer)
        {
        }

        /// <summary>
        /// Returns false when properties or fields are missing, the URL is absent, or none of the
        /// four address inputs could be added; otherwise activates the first pending field and
        /// returns true.
        /// </summary>
        protected override bool TrySetWidgetInternal(Widget widget)
        {
            if (widget.Properties == null || widget.Fields == null)
            {
                return false;
            }

            string kladrUrl;
            if (!widget.Properties.TryGetString("URL", out kladrUrl))
            {
                return false;
            }

            KladrUrl = kladrUrl;


            // Hidden fields are matched by id suffix ignoring case, so "addr:OKATO" also matches;
            // only the first match of each is used.
            var okatoField = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(":okato", StringComparison.OrdinalIgnoreCase));
            if (okatoField != null)
            {
                FieldValues.Registration(okatoField);
            }

            var kladrIdField = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(":kladrId", StringComparison.OrdinalIgnoreCase));
            if (kladrIdField != null)
            {
                FieldValues.Registration(kladrIdField);
                // The result of TryCreate is ignored, so a malformed incoming id leaves
                // InputKladrId as the out value and later fallbacks read from that.
                KladrIdBuilder.TryCreate(kladrIdField.Value, out InputKladrId);
            }

            var postalCodeField = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(":postalCode", StringComparison.OrdinalIgnoreCase));
            if (postalCodeField != null)
            {
                FieldValues.Registration(postalCodeField);
            }

            var city = AddKladrField<KladrSelectBoxField>(widget, ":city", "", null);
            if (city != null)
            {
                city.AddValidationRule(new StringNotNullValidateAttribute { MessageError = LocalizeStrings.Get("Поле «Город» должно быть заполнено\u200B") });
                // On selection the level of the input id is reset, then the id, okato and postal
                // code are recomputed from all current selections; for City the level goes to
                // None.
                city.SelectedValue += (e, a) => OnSelectedValue(e, a,
                    () => UpdateInputKladrIdLevel(KladrIdLevel.None),
                    () => SetKladrId(kladrIdField, f => f.KladrId),
                    () => SetPropertyById(okatoField, f => f.Okato),
                    () => SetPropertyById(postalCodeField, f => f.PostalCode));

                // Index orders the chain and is compared in GetKladrId, where it is also cast to
                // KladrIdLevel, so these numbers must stay 1 to 4 in address order.
                city.Index = 1;
                city.Field.MinFindCharCount = 3;
                // City must come from the suggestion list, while Street and House below accept
                // free text.
                city.Field.IsOnlyFromList = true;
                city.Field.FindNewItemsAction = OnFindNewCity;
            }

            // The second suffix names the "no street" checkbox; when it is checked GetKladrId
            // skips this field and scopes the house search by the city.
            var street = AddKladrField<KladrSelectBoxField>(widget, ":street", ":noStreet", () => LocalizeStrings.Get("Нет улицы"));
            if (street != null)
            {
                street.AddValidationRule(new StringNotNullValidateAttribute { MessageError = LocalizeStrings.Get("Поле «Улица» должно быть заполнено\u200B") });
                street.SelectedValue += (e, a) => OnSelectedValue(e, a,
                    () => UpdateInputKladrIdLevel(KladrIdLevel.City),
                    () => SetKladrId(kladrIdField, f => f.KladrId),
                    () => SetPropertyById(okatoField, f => f.Okato),
                    () => SetPropertyById(postalCodeField, f => f.PostalCode));
                street.Index = 2;
                street.Field.MinFindCharCount = 3;
                street.Field.IsOnlyFromList = false;
                street.Field.FindNewItemsAction = (q, m) => OnFindNewStreet(q, m, street);
            }

            var house = AddKladrField<KladrSelectBoxField>(widget, ":house", ":noHouse", () => LocalizeStrings.Get("Нет дома"));
            if (house != null)
            {
                house.AddValidationRule(new StringNotNullValidateAttribute { MessageError = LocalizeStrings.Get("Поле «Дом» должно быть заполнено\u200B") });
                house.SelectedValue += (e, a) => OnSelectedValue(e, a,
                    () => UpdateInputKladrIdLevel(KladrIdLevel.Street),
                    () => SetKladrId(kladrIdField, f => f.KladrId),
                    () => SetPropertyById(okatoField, f => f.Okato),
                    () => SetPropertyById(postalCodeField, f => f.PostalCode));
                house.Index = 3;
                // Houses are searched from one typed character, unlike city and street which need
                // three.
                house.Field.MinFindCharCount = 1;
                house.Field.IsOnlyFromList = false;
                house.Field.FindNewItemsAction = (q, m) => OnFindNewHouse(q, m, house);

            }

            // Flat is a plain text box, so it has no search handler and adds nothing to
            // SelectItems.
            var flat = AddKladrField<KladrTextBoxField>(widget, ":flat", ":noFlat", () => LocalizeStrings.Get("Нет квартиры"));
            if (flat != null)
            {
                flat.AddValidationRule(new StringNotNullValidateAttribute { MessageError = LocalizeStrings.Get("Поле «Квартира» должно быть заполнено\u200B") });
                flat.Index = 4;
            }

            if (Fields.Count <= 0)
                return false;

            UpdateActiveField();
            return true;
        }

        /// <summary>
        /// Does nothing when no incoming id was parsed.
        /// </summary>
        protected void UpdateInputKladrIdLevel(KladrIdLevel kladrIdLevel)
        {
            var input = InputKladrId;
            if (input == null)
            {
                return;
            }

            input.KladrIdLevel = kladrIdLevel;
        }

        /// <summary>
        /// Writes the last non-empty value that the selector yields across selected items, or an
        /// empty string when none has one; a missing field is skipped.
        /// </summary>
        protected void SetPropertyById(Field field, Func<SelectKladrFieldItem, string> selector)
        {
            if (field == null)
            {
                return;
            }

            var value = SelectItems
                .Select(selector)
                .LastOrDefault(s => !string.IsNullOrEmpty(s)) ?? string.Empty;

            FieldValues[field.Id] = value;
        }

        protected void SetKladrId(Field field, Func<SelectKladrFieldItem, string> selector)
        {
            if (field == null)
            {
                return;
            }

            var value = SelectItems
                .Select(selector)
                .LastOrDefault(s => !string.IsNullOrEmpty(s)) ?? string.Empty;

            // A selected id wins; only when no selection carries one and an input id exists is it
            // rebuilt from InputKladrId at its current level.
            if (!string.IsNullOrEmpty(value) || InputKladrId == null)
            {
                FieldValues[field.Id] = value;
            }
            else
            {
                FieldValues[field.Id] = InputKladrId.GetKladrId();
            }

        }

        /// <summary>
        /// Finds the last select box ranked before the given field whose "no" checkbox is absent or
        /// unchecked, and returns its selected id, else the input id cut to that field's level,
        /// else empty or null. Example: for House with Street checked as "no street", City is used.
        /// </summary>
        protected string GetKladrId(KladrFieldBase field)
        {
            var lastFieldItem = Fields
                .Where(f => f.Index < field.Index)
                .OfType<KladrField<KladrSelectBoxField>>()
                .Where(s => s.CheckboxField.IsEmpty || !s.CheckboxField.IsChecked)
                .LastOrDefault();

            if (lastFieldItem == null)
            {
                return string.Empty;
            }

            var kladrId = (lastFieldItem.Field.SelectedItem as SelectKladrFieldItem)?.KladrId;
            if (!string.IsNullOrEmpty(kladrId))
            {
                return kladrId;
            }

            return InputKladrId?.GetKladrId((KladrIdLevel)lastFieldItem.Index);
        }

        protected void OnFindNewHouse(string query, KladrSelectBoxField model, KladrFieldBase field)
        {
            // Queries shorter than the field's minimum, or empty, start no request.
            if (string.IsNullOrEmpty(query) || query.Length < model.MinFindCharCount)
            {
                return;
            }

            var kladrId = GetKladrId(field);
            // Without a parent identifier there is no scope, so no request is made.
            if (string.IsNullOrEmpty(kladrId))
            {
                return;
            }

            var prefix = string.Empty;
            Func<Task<List<Suggestion>>> func = () => SuggestionsRequestManager.KladrFindHouseAsync(KladrUrl + prefix, query, kladrId, 20);
            // Joins the six house parts with spaces and trims only the ends; with HouseType "д",
            // House "5" and the rest empty the text is "д 5".
            Func<Suggestion, SelectKladrFieldItem> selector = item => new SelectKladrFieldItem(string.Format("{0} {1} {2} {3} {4} {5}", item.HouseType, item.House, item.HousingType, item.Housing, item.BuildingType, item.Building).Trim(), item);
            OnFindNewItemsAsync(func, query, model, selector);
        }

        protected void OnFindNewStreet(string query, KladrSelectBoxField model, KladrFieldBase field)
        {
            if (string.IsNullOrEmpty(query) || query.Length < model.MinFindCharCount)
            {
                return;
            }

            var kladrId = GetKladrId(field);
            if (string.IsNullOrEmpty(kladrId))
            {
                return;
            }

            var prefix = string.Empty;
            Func<Task<List<Suggestion>>> func = () => SuggestionsRequestManager.KladrFindStreetAsync(KladrUrl + prefix, query, kladrId, 20);
            Func<Suggestion, SelectKladrFieldItem> selector = item =>
            {
                if (string.IsNullOrEmpty(item.Street))
                {
                    // Suggestions without a street name become null items.
                    return null;
                }

                string street;
                var c = item.Street;
                // Since a name matching none of the endings still passes via the digit test, only
                // an all-digit name takes the else branch: "Ленина" with type "ул" gives "Ленина
                // ул", while "8" gives "ул 8".
                if (c.EndsWith("ая") || c.EndsWith("яя") || c.EndsWith("ий") || c.EndsWith("ый") || c.EndsWith("ой")
                    || c.EndsWith("ое") || c.EndsWith("ее") || c.Contains("-я") || c.Contains("-й") || c.Contains("-е")
                    || !Regex.IsMatch(c, "^\\d+$"))
                {
                    street = $"{item.Street} {item.StreetType}";
                }
                else
                {
                    street = $"{item.StreetType} {item.Street}";
                }

                return new SelectKladrFieldItem(street, item);
            };
            OnFindNewItemsAsync(func, query, model, selector);
        }

        /// <summary>
        /// City search needs no parent identifier, so it is scoped only by the query.
        /// </summary>
        protected void OnFindNewCity(string query, KladrSelectBoxField model)
        {
            if (string.IsNullOrEmpty(query) || query.Length < model.MinFindCharCount)
            {
                return;
            }

            var prefix = string.Empty;
            Func<Task<List<Suggestion>>> func = () => SuggestionsRequestManager.KladrFindCityAsync(KladrUrl + prefix, query, 20);
            Func<Suggestion, SelectKladrFieldItem> selector = item =>
            {
                string region;
                // && binds tighter than ||, so the type leads when it contains "город", or
                // contains "республика" and the region does not end in "ая"; otherwise the region
                // leads.
                if (item.RegionTypeFull.ToLower().Contains("республика") && !item.Region.EndsWith("ая") || item.RegionTypeFull.ToLower().Contains("город"))
                {
                    region = $"{item.RegionTypeFull} {item.Region}";
                }
                else
                {
                    region = $"{item.Region} {item.RegionTypeFull}";
                }

                // When both parts are empty these strings are a single space, which the whitespace
                // checks below drop.
                var area = $"{item.AreaType} {item.Area}";
                var city = $"{item.CityType} {item.City}";
                var settlement = $"{item.SettlementType} {item.Settlement}";

                var descr = new List<string>();
                // Marker "1" keeps only the region, "2" and "3" keep neither region nor area, and
                // "0" or any other value keeps both; city and settlement are added in every case.
                switch (item.CapitalMarker)
                {
                    case "1":
                    {
                        if (!string.IsNullOrWhiteSpace(region))
                        {
                            descr.Add(region);
                        }
                    }

                        break;
                    case "2":
                    case "3":
                        break;
                    case "0":
                    default:
                    {
                        if (!string.IsNullOrWhiteSpace(region))
                        {
                            descr.Add(region);
                        }

                        if (!string.IsNullOrWhiteSpace(area))
                        {
                            descr.Add(area);
                        }
                    }
                        break;
                }

                if (!string.IsNullOrWhiteSpace(city))
                {
                    descr.Add(city);
                }

                if (!string.IsNullOrWhiteSpace(settlement))
                {
                    descr.Add(settlement);
                }

                // Example: region "Московская область", area "р-н Одинцовский", city empty,
                // settlement "д Лапино" with marker "0" gives the three parts joined by ", ".
                var text = string.Join(", ", descr);

                return new SelectKladrFieldItem(text, item);
            };
            OnFindNewItemsAsync(func, query, model, selector);
        }
    }
}
