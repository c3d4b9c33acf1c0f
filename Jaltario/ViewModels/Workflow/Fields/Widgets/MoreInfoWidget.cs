/*
 * Collapsible widget that takes its heading from a linked-status field and turns the other
 * workflow fields into child field view models through the injected converter.
 * TrySetWidgetInternal fills Fields, and SetReferences and SetValidationException then forward to
 * those children.
 */
using System.Collections.Generic;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Workflow;
using System.Collections.ObjectModel;
using System.Linq;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    public class MoreInfoWidget : WidgetBase, IFieldReferences
    {
        protected readonly IWorkflowConverter WorkflowConverter;

        #region DataTemplateKey

        public override string DataTemplateKey
        {
            get { return "MoreInfoWidgetTemplate"; }
        }
        #endregion

        #region Fields

        public ObservableCollection<IFieldViewModel> Fields { get; }

        #endregion

        #region IsOpen

        private bool _isOpen;
        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                if (_isOpen == value)
                    return;

                _isOpen = value;
                NotifyOfPropertyChange(nameof(IsOpen));
            }
        }

        #endregion

        public MoreInfoWidget(IWorkflowConverter workflowConverter)
        {
            Fields = new ObservableCollection<IFieldViewModel>();
            WorkflowConverter = workflowConverter;
        }

        public void OnChangeOpen() => IsOpen = !IsOpen;

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            // At least two fields are required: one for the heading and at least one child. A
            // single field fails at once.
            if (widget.Fields is null || widget.Fields.Count <= 1)
                return false;

            var widgetFieldModel = widget.Fields.FirstOrDefault(s => s.Type == FieldType.LinkedStatus);
            if (widgetFieldModel is null)
                return false;

            // Every successful setup starts collapsed.
            IsOpen = false;
            Title = widgetFieldModel.Value;
            Description = widgetFieldModel.Description;

            // The children are every field after the first, in source order, whichever field was
            // used as the heading.
            foreach (var fieldViewModel in CreateFieldsList(widget.Fields.Skip(1)))
            {
                Fields.Add(fieldViewModel);
            }

            // Fails when the converter returned null for every remaining field.
            if (Fields.Count <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Converts each field, dropping those the converter returns null for. Subclasses can
        /// override this.
        /// </summary>
        protected virtual IEnumerable<IFieldViewModel> CreateFieldsList(IEnumerable<Field> fields)
        {
            return fields.Select(field => WorkflowConverter.ConvertFieldToFieldViewModel(field))
                         .Where(fieldVM => fieldVM != null);
        }

        public void SetReferences(Dictionary<string, Reference> references)
        {
            // Only children that implement IFieldReferences receive the dictionary; the rest are
            // skipped.
            foreach (var fieldVM in Fields.OfType<IFieldReferences>())
            {
                fieldVM.SetReferences(references);
            }
        }

        public override bool SetValidationException(UfsError error)
        {
            // Any stops at the first child that accepts the error, so later children are not
            // asked. The base class handles it only when no child does.
            if (Fields.Any(field => field.SetValidationException(error)))
                return true;

            return base.SetValidationException(error);
        }
    }
}
