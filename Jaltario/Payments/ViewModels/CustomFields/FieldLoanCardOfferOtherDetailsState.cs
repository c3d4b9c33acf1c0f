/*
 * Collapsed or expanded state of the loan card offer's other-details field.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
	public enum FieldLoanCardOfferOtherDetailsState
	{
		Collapsed,
		Expanded
	}

}
