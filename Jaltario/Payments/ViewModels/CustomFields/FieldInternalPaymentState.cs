/*
 * Tells a one-currency internal payment field apart from a multi-currency one.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
	public enum FieldInternalPaymentState
	{
		OneCurrency,
		MultiCurrency
	}

}
