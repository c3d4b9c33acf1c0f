/*
 * Detail-view widget that builds its field view models through the workflow converter. It turns
 * the source Select field into a full resource widget instead of a plain field.
 */
using System.Collections.Generic;
using Jaltario.Workflow;
using System;
using System.Linq;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class GovRequestDetailViewWidget : MoreInfoWidget
    {
        public GovRequestDetailViewWidget(IWorkflowConverter workflowConverter) : base(workflowConverter)
        {
        }

        /// <summary>
        /// Lazy iterator: conversion happens only as the result is enumerated, and fields the
        /// converter returns null for are left out.
        /// </summary>
        protected override IEnumerable<IFieldViewModel> CreateFieldsList(IEnumerable<Field> fields)
        {
            foreach (Field field in fields)
            {
                // A Select field whose Id ends with "govRequestDetailView:source" is treated as
                // the resource picker; every other field is converted on its own.
                if (field.Id.EndsWith("govRequestDetailView:source") && field.Type == FieldType.Select)
                {
                    foreach (IFieldViewModel viewModel in CreateResource(field, WorkflowConverter))
                        yield return viewModel;
                }
                else
                {
                    IFieldViewModel viewModel = WorkflowConverter.ConvertFieldToFieldViewModel(field);
                    if (viewModel != null)
                        yield return viewModel;
                }
            }
        }

        IEnumerable<IFieldViewModel> CreateResource(Field field, IWorkflowConverter converter)
        {
            // Wraps the single field in a Resource-type widget so the converter builds it the way
            // it builds a resource widget. A null or empty result yields nothing.
            var widget = new Widget
            {
                Type = WidgetType.Resource,
                Fields = new List<Field>
                {
                    field
                }
            };
            var convertedFields = converter.ConvertWidgetToFieldViewModels(widget);
            if (convertedFields == null || convertedFields.Count <= 0)
                yield break;

            foreach (var item in convertedFields)
            {
                yield return item;
            }
        }
    }
}
