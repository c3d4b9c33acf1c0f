/*
 * Field made visible on creation, with no data or behavior of its own.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
	public class FieldQrButton : FieldViewModel
	{
		public FieldQrButton()
		{
			Visible = true;
		}
	}
}
