/*
 * Contract for turning workflow screens, widgets and fields into view models. It also registers
 * which widget or primitive view model type handles a given widget or field type.
 */
using Jaltario.ViewModels.Workflow.Fields;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.ViewModels.Workflow.Fields.Widgets;
using Jaltario.ViewModels.Workflow.Screens;
using Jaltario.Workflow;
using System.Collections.Generic;

namespace Jaltario.ViewModels.Workflow
{
	public interface IWorkflowConverter
	{
		/// <summary>
		/// Besides the screen list, this returns a FieldValueContainer through the out parameter.
		/// </summary>
		List<WorkflowScreenViewModel> ConvertScreensToViewModels(
            List<Screen> screens,
            out FieldValueContainer fieldValueContainer);

		List<IFieldViewModel> ConvertScreenToFieldViewModels(Screen screen);
		List<IFieldViewModel> ConvertWidgetsToFieldViewModels(List<Widget> widgets);
		List<IFieldViewModel> ConvertWidgetToFieldViewModels(Widget widget);
		IFieldViewModel ConvertFieldToFieldViewModel(Field field);

		T Create<T>() where T : IFieldViewModel;

		bool TryAddWidget<T>(WidgetType type) where T : WidgetBase;
		bool TryAddPrimitive<T>(FieldType type) where T : PrimitiveFieldBase;

		/// <summary>
		/// These overloads take no WidgetType or FieldType, so the caller does not supply the
		/// mapping key.
		/// </summary>
		bool TryAddWidget<T>() where T : WidgetBase;
		bool TryAddPrimitive<T>() where T : PrimitiveFieldBase;
	}
}
