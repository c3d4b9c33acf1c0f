using Caliburn.Micro;
using Jaltario.ServicePayment;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.ServicesPayment;
using Jaltario.Payments;

using Jaltario.Common.Utils;
using Jaltario.Utils;
using System.Linq;

namespace Jaltario.Components.Navigators
{
	public static class ServicePaymentNavigator
	{
		/// <summary>
		/// Anything other than exactly one payment, including none or a null list, opens the
		/// service list. A single payment goes straight to the payment form, as an autopayment or
		/// a service payment.
		/// </summary>
		public static void NavigateTo(ServicesPaymentParameters result)
		{
			var navigationService = IoC.Get<IAdvancedNavigationService>();
			// Count() enumerates the sequence, and First() below enumerates it again.
			if (result.Payments == null || result.Payments.Count() != 1)
			{
				navigationService.NavigateToViewModel<ServicesPaymentViewModel>(result);
				return;
			}

			var paymentType = result.IsAutoPayment
				? PaymentFormType.AutoPayment
				: PaymentFormType.RurPayJurSB;

			var payParameter = new PayParameters
			{
				Header = result.IsAutoPayment ? LocalizeStrings.Get("ПОДКЛЮЧИТЬ АВТОПЛАТЕЖ") : LocalizeStrings.Get("ПЛАТЕЖ"),
				PaymentType = paymentType,
				StartPaymentType = paymentType,
				FieldPrepareParameters = new FieldsPrepareParameters
				{
					PreSelectedFromResource = result.FromProductId
				}
			};

			payParameter.AddCustomParameter(new RurPayJurParams
			{
				ServicePayment = result.Payments.First()
			});

			navigationService.NavigateToViewModel<PaymentViewModel>(payParameter);
		}
	}
}
