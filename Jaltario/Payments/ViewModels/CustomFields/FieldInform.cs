/*
 * Text field type with no behavior beyond FieldText.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
	public class FieldInform : FieldText
	{
	}
}
