/*
 * Base for address widgets made of an ordered chain of sub-fields, where each field is unlocked
 * once the fields before it are full. Subclasses add fields with AddKladrField, which numbers them
 * in order. OnSelectedValue resets activity after the chosen field and recomputes it through
 * UpdateActiveField. OnFindNewItemsAsync fetches suggestions with a debounce keyed on the last
 * query, which all fields of one widget share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Core.Extensions;
using Jaltario.Core.Validation.Manager;
using Jaltario.Suggestions;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr;
using Jaltario.Workflow;
using WinRTXamlToolkit.Tools;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    public abstract class KladrWidgetBase : WidgetBase, IDataValidation
    {
        /// <summary>
        /// Milliseconds to wait after a query arrives before fetching suggestions.
        /// </summary>
        protected const int InputDelay = 250;
        protected const int CountSuggestionItems = 20;
        protected readonly ISuggestionsRequestManager SuggestionsRequestManager;

        protected readonly IWorkflowConverter WorkflowConverter;
        protected readonly FieldValueContainer FieldValues;

        public override string DataTemplateKey => "KladrWidgetTemplate";

        public IInfoDataValidation InfoValidation { get; }

        public ObservableCollection<KladrFieldBase> Fields { get; } = new ObservableCollection<KladrFieldBase>();

        private int _index = 0;
        private string _oldQuery;

        protected KladrWidgetBase(IWorkflowConverter workflowConverter, FieldValueContainer fieldValues)
        {
            WorkflowConverter = workflowConverter;
            FieldValues = fieldValues;
            SuggestionsRequestManager = Caliburn.Micro.IoC.Get<ISuggestionsRequestManager>();

            InfoValidation = new AggregateInfoDataValidation<KladrFieldBase>(Fields);
        }

        /// <summary>
        /// Leading full fields stay active, the first non-full field is also activated, and every
        /// field after it is deactivated. For example, full, full, empty, full gives active,
        /// active, active, inactive.
        /// </summary>
        protected void UpdateActiveField()
        {
            var isActive = true;
            foreach (var fieldViewModel in Fields)
            {
                if (fieldViewModel.IsFull && isActive)
                {
                    fieldViewModel.SetActive(true);
                }
                else if (isActive)
                {
                    fieldViewModel.SetActive(true);
                    isActive = false;
                }
                else
                {
                    fieldViewModel.SetActive(false);
                }
            }
        }

        protected void OnSelectedValue(object sender, bool arg, params Action[] afterActions)
        {
            var field = sender as KladrFieldBase;
            if (field == null)
            {
                return;
            }

            // UpdateActiveField then re-derives the state from IsFull, so a later field becomes
            // active again only if it continues an unbroken run of full fields.
            Fields.Where(f => f.Index > field.Index).ForEach(f => f.SetActive(false));
            UpdateActiveField();

            if (afterActions != null)
            {
                foreach (var afterAction in afterActions)
                {
                    afterAction.Invoke();
                }
            }
        }

        protected KladrField<T> AddKladrField<T>(Widget widget, string nameField, string nameNoField = "", Func<string> getPlaceholderValue = null) where T : PrimitiveFieldBase, IKladrBoxField
        {
            // Fields are matched by Id suffix, ignoring case. The optional second suffix picks a
            // companion field that is passed to Init.
            var fieldShortName = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(nameField, StringComparison.OrdinalIgnoreCase));
            Field fieldWithoutShortName = null;
            if (!string.IsNullOrEmpty(nameNoField))
            {
                fieldWithoutShortName = widget.Fields.FirstOrDefault(s => s.Id.EndsWith(nameNoField, StringComparison.OrdinalIgnoreCase));
            }

            var model = WorkflowConverter.Create<T>();
            var notClarifiedfield = WorkflowConverter.Create<KladrCheckboxField>();
            var addressField = new KladrField<T>(model, notClarifiedfield) { GetPlaceholderValue = getPlaceholderValue };

            // Only fields that initialise get an index and join Fields, so the indices stay
            // contiguous and follow the order of calls.
            if (addressField.Init(fieldShortName, fieldWithoutShortName))
            {
                addressField.Index = _index++;
                Fields.Add(addressField);
                return addressField;
            }
            return null;
        }

        protected async void OnFindNewItemsAsync<T, TResult>(Func<Task<List<T>>> predicateItems, string query, KladrSelectBoxField model, Func<T, TResult> predicateValue) where T : class where TResult : SelectPrimitiveItem
        {
            // Empty queries, and repeats of the last accepted query, are ignored.
            if (string.IsNullOrEmpty(query) || query == _oldQuery)
            {
                return;
            }
            _oldQuery = query;

            model.Loading = true;

            await Task.Delay(InputDelay);

            // A newer query arrived during the delay. That call now owns the Loading flag, so this
            // one leaves it set and exits.
            if (query != _oldQuery)
            {
                return;
            }

            List<T> result;
            try
            {
                result = await predicateItems();
            }
            catch (Exception)
            {
                model.Loading = false;
                throw;
            }
            if (result != null && query == _oldQuery)
            {
                // Null source items and null projections are dropped. A suggestion is appended
                // only if no existing item is Equal to it, so earlier items stay in the list.
                var list = result.Where(item => item != null).Select(predicateValue).Where(value => value != null);

                foreach (var value in list)
                {
                    if (model.Items.All(s => !value.Equals(s)))
                    {
                        model.Items.Add(value);
                    }
                }
            }

            if (query == _oldQuery)
            {
                model.Loading = false;
            }
        }
    }
}
