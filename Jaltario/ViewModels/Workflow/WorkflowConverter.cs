/*
 * Turns workflow screens, widgets and fields into view models by looking up each one's type in a
 * private SimpleContainer. The constructor fills that container, registering field and widget
 * types under their enum names as per-request PrimitiveFieldBase or WidgetBase services, and each
 * concrete type also unkeyed for Create<T>. Conversion walks from screens to widgets. A widget
 * whose view model accepts it becomes a single view model; otherwise each of its fields becomes a
 * primitive view model, and each screens conversion starts with a fresh FieldValueContainer.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Jaltario.ViewModels.Workflow.Fields;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Core;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr;
using Jaltario.ViewModels.Workflow.Screens;
using Jaltario.Workflow;
using Jaltario.ViewModels.Workflow.Fields.Widgets.Gov;
using Jaltario.ViewModels.Workflow.Fields.Widgets;
using Jaltario.Common;
using Jaltario.Common.Analytics;

namespace Jaltario.ViewModels.Workflow
{
	public class WorkflowConverter : IWorkflowConverter
	{
		private readonly SimpleContainer _container;
		private readonly IWorkflowScreenFactory _screenFactory;

		public WorkflowConverter(IWorkflowScreenFactory screenFactory)
		{
			_screenFactory = screenFactory;
			_container = new SimpleContainer();
			// Registered first, so container-built view models whose constructors ask for an
			// IWorkflowConverter receive this instance.
			_container.RegisterInstance(typeof(IWorkflowConverter), null, this);
			AddDefaultPrimitives();
			AddDefaultWidgets();
			AddDefaultViewModels();
		}

		private void AddDefaultPrimitives()
		{
			// None falls back to a checkbox, so fields without a type are shown as
			// checkboxes.
			TryAddPrimitive<CheckboxPrimitiveField>(FieldType.None);
			TryAddPrimitive<TextPrimitiveField>(FieldType.Text);
			TryAddPrimitive<SelectPrimitiveField>(FieldType.Select);
			TryAddPrimitive<DecimalPrimitiveField>(FieldType.Decimal);
			TryAddPrimitive<IntegerPrimitiveField>(FieldType.Integer);
			TryAddPrimitive<DatePrimitiveField>(FieldType.Date);
			TryAddPrimitive<YearPrimitiveField>(FieldType.Year);
			TryAddPrimitive<MonthPrimitiveField>(FieldType.Month);
			TryAddPrimitive<QuarterPrimitiveField>(FieldType.Quarter);
			TryAddPrimitive<TimePrimitiveField>(FieldType.Time);

			// Registered without a FieldType key, so these three are reachable only by type, e.g.
			// through Create<T>, and never through ConvertFieldToFieldViewModel.
			TryAddPrimitive<KladrSelectBoxField>(); // кладоровское списковое поле
			TryAddPrimitive<KladrTextBoxField>(); // кладоровское текстовое поле
			TryAddPrimitive<KladrCheckboxField>(); // кладоровский чекбокс

			TryAddPrimitive<ResourceSelectField>();
		}

		private void AddDefaultWidgets()
		{
			TryAddWidget<SnilsWidget>(WidgetType.Snils);
			TryAddWidget<UnitCodeWidget>(WidgetType.UnitCode);
			TryAddWidget<PopUpTextMessageWidget>(WidgetType.PopUpTextMessage);
			TryAddWidget<PopUpTextMessageCustomWidget>(WidgetType.PopUpTextMessageCustom);
			TryAddWidget<PopUpPicTextMessageWidget>(WidgetType.PopUpPicTextMessage);
			// KladrWidget serves two keys; the HouseAddress call still adds its key but returns
			// false, because the unkeyed KladrWidget registration already exists from the
			// FlatAddress call.
			TryAddWidget<KladrWidget>(WidgetType.FlatAddress);
			TryAddWidget<KladrWidget>(WidgetType.HouseAddress);
			TryAddWidget<MessageViewWidget>(WidgetType.MessageView);
			TryAddWidget<MoreInfoWidget>(WidgetType.MoreInfo);
			TryAddWidget<ResourceWidget>(WidgetType.Resource);
			TryAddWidget<SysNotificationWidget>(WidgetType.SysNotification);
			TryAddWidget<SysAlertWithLinkWidget>(WidgetType.SysAlertWithLink);
			TryAddWidget<StatusRoadWidget>(WidgetType.StatusRoad);
			TryAddWidget<CustomTextInfoWidget>(WidgetType.CustomTextInfo);
			TryAddWidget<RegionDistrictWidget>(WidgetType.RegionDistrict);
			TryAddWidget<CustomProgressbarWidget>(WidgetType.CustomGovProgressbar); 
			TryAddWidget<PfrBranchesWidget>(WidgetType.PfrBranches);

			TryAddWidget<GovRequestDetailViewWidget>(WidgetType.GovRequestDetailView);
			TryAddWidget<GosHyperlinkWidget>(WidgetType.GosHyperlink);
			TryAddWidget<GosRequestStatusWidget>(WidgetType.GosRequestStatus);
			TryAddWidget<GosDocumentActionCustomWidget>(WidgetType.GosDocumentActionCustom);

			TryAddWidget<CoreMoneyFixedCurrencyWidget>(WidgetType.CoreMoneyFixedCurrency);
			TryAddWidget<CoreResourceWidget>(WidgetType.CoreResource);
		}

		private void AddDefaultViewModels()
		{
			// Unkeyed per-request registrations, so each resolution by type builds a new instance.
			_container.PerRequest<PopUpTextMessageViewModel>();
			_container.PerRequest<PopUpPicTextMessageViewModel>();
            _container.PerRequest<PopUpEmailViewModel>();
		}

		/// <summary>
		/// Dropping the old handler before registering a new singleton makes the next GetInstance
		/// create a new FieldValueContainer; later resolutions share it until the next reset.
		/// </summary>
		private FieldValueContainer ResetFieldValueContainer()
		{
			_container.UnregisterHandler<FieldValueContainer>();
			_container.Singleton<FieldValueContainer>();
			return _container.GetInstance<FieldValueContainer>();
		}

		public virtual List<WorkflowScreenViewModel> ConvertScreensToViewModels(List<Jaltario.Workflow.Screen> screens, out FieldValueContainer fieldValueContainer)
		{
			// The reset runs before the null check, so even null screens return a fresh container
			// along with an empty list.
			fieldValueContainer = ResetFieldValueContainer();

			if (screens == null)
			{
				return new List<WorkflowScreenViewModel>();
			}

			var viewModels = new List<WorkflowScreenViewModel>(screens.Count);

			// Output keeps input order; each screen view model comes from the factory and then
			// receives its field view models through SetFields.
			foreach (var screen in screens)
			{
				var screenViewModel = _screenFactory.CreateScreen(screen);
				var fieldViewModels = ConvertScreenToFieldViewModels(screen);
				screenViewModel.SetFields(fieldViewModels);

				viewModels.Add(screenViewModel);
			}

			return viewModels;
		}

		public virtual List<IFieldViewModel> ConvertScreenToFieldViewModels(Jaltario.Workflow.Screen screen)
		{
			return ConvertWidgetsToFieldViewModels(screen.Widgets);
		}

		public virtual List<IFieldViewModel> ConvertWidgetsToFieldViewModels(List<Widget> widgets)
		{
			var viewModels = new List<IFieldViewModel>();

			if (widgets != null)
			{
				foreach (Widget widget in widgets)
				{
					viewModels.AddRange(ConvertWidgetToFieldViewModels(widget));
				}
			}

			return viewModels;
		}

		public virtual List<IFieldViewModel> ConvertWidgetToFieldViewModels(Widget widget)
		{
			var viewModels = new List<IFieldViewModel>();

			// Keyed by the enum name, e.g. WidgetType.Snils looks up "Snils" and gets a new
			// SnilsWidget. The widget view model is used alone, ignoring widget.Fields, only when
			// TrySetWidget accepts the widget.
			var widgetViewModel = _container.GetInstance<WidgetBase>(widget.Type.ToString());

			if (widgetViewModel != null && widgetViewModel.TrySetWidget(widget))
			{
				viewModels.Add(widgetViewModel);
				return viewModels;
			}

			// Fallback when no widget view model is found or it refuses the widget; fields that
			// yield no view model are dropped, so the result may be shorter than widget.Fields or
			// empty.
			if (widget.Fields != null)
			{
				foreach (Field field in widget.Fields)
				{
					IFieldViewModel viewModel = ConvertFieldToFieldViewModel(field);
					if (viewModel != null)
					{
						viewModels.Add(viewModel);

					}
				}
			}

			return viewModels;
		}

		public virtual IFieldViewModel ConvertFieldToFieldViewModel(Field field)
		{
			PrimitiveFieldBase fieldViewModel = _container.GetInstance<PrimitiveFieldBase>(field.Type.ToString());
            // Null comes back both when no primitive is registered for the field type and when
            // TrySetField returns false.
            return fieldViewModel?.TrySetField(field) == true ? fieldViewModel : null;
		}

		public virtual T Create<T>() where T : IFieldViewModel
		{
			return _container.GetInstance<T>();
		}

		/// <summary>
		/// The keyed registration goes under WidgetBase, then T is registered unkeyed; the returned
		/// bool reflects only that unkeyed step, or is false when T already has this key.
		/// </summary>
		public bool TryAddWidget<T>(WidgetType type) where T : WidgetBase
		{
			if (_container.HasHandler<T>(type.ToString()))
			{
				return false;
			}

			_container.PerRequest<WidgetBase, T>(type.ToString());

			return TryAddWidget<T>();
		}

		public bool TryAddPrimitive<T>(FieldType type) where T : PrimitiveFieldBase
		{
			if (_container.HasHandler<T>(type.ToString()))
			{
				return false;
			}

			_container.PerRequest<PrimitiveFieldBase, T>(type.ToString());

			return TryAddPrimitive<T>();
		}

		public bool TryAddWidget<T>() where T : WidgetBase
		{
			if (_container.HasHandler<T>())
			{
				return false;
			}

			_container.PerRequest<T>();
			return true;
		}

		public bool TryAddPrimitive<T>() where T : PrimitiveFieldBase
		{
			if (_container.HasHandler<T>())
			{
				return false;
			}

			_container.PerRequest<T>();

			return true;
		}
	}
}
