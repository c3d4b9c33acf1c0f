/*
 * Decides whether a history operation can be opened in the payment view, then either builds the
 * view parameter or shows a refusal message. When the ShowUfsHistoryOperations setting is on, Ufs
 * operations are kept off this path; WorkflowNavigator takes exactly those.
 */
using System;
using Jaltario.Payments;
using Jaltario.Utils;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.ViewModels.Payments;

namespace Jaltario.Components.Navigators
{
	public class PaymentNavigator : OperationHistoryNavigator
	{
		protected readonly IAppConfigurations _appConfigurations;

		/// <summary>
		/// True only when the setting has a value, that value is true, and the operation type is
		/// Ufs; an unset setting counts as false.
		/// </summary>
		protected bool IsShowUfsOperation =>
			_appConfigurations.ShowUfsHistoryOperations.HasValue && _appConfigurations.ShowUfsHistoryOperations.Value &&
			Operation.Type.Value == RepeatPaymentType.Ufs;

		public override bool CanNavigate
		{
			get
			{
				return !IsShowUfsOperation && Operation.Form.Value.CanViewHistoryOperation();
			}
		}

		public override Type NavigationType { get; } = typeof(PaymentViewModel);

		public PaymentNavigator(IAdvancedNavigationService navigationService, IStatusMessageService statusMessageServise, IAppConfigurations appConfigurations)
			: base(navigationService, statusMessageServise)
		{
			_appConfigurations = appConfigurations;
		}

		public override object NavigationParameter
		{
			// Builds a new PayParameters on every read.
			get { return CreatePayParameter(Operation); }
		}

		public override void CanNotNavigateAction()
		{
			// Ufs operations get the configured alert; others get a localized note to use the web
			// version.
			string message = IsShowUfsOperation
				? _appConfigurations.UfsOperationDetailHistoryAlert
				: LocalizeStrings.Get("Вы не можете просмотреть данную операцию через мобильное приложение. Для просмотра воспользуйтесь Web версией Примербанк.");

			_statusMessageService.SetDataToShow(message);
		}

		protected PayParameters CreatePayParameter(HistoryOperation operation)
		{
			var payParameter = new PayParameters
			{
				PaymentType = PaymentFormType.HistoryOperation,
				StartPaymentType = PaymentFormType.HistoryOperation,
				Header = LocalizeStrings.Get("ПРОСМОТР ОПЕРАЦИИ")
			};
			// The repeat step opens an operation for viewing with the view call (its P2P branch),
			// then takes the operation's own type.
			payParameter.AddCustomParameter(new RepeatPaymentParams {Operation = operation, Type = RepeatPaymentType.P2P});

			return payParameter;
		}
	}
}
