namespace Jaltario.Payments.ViewModels.CustomFields
{
	public enum FieldButtonType
	{
		/// <summary>
		/// Первоначальная кнопка с размерами для заполнения и текущими суммами. 
		/// </summary>
		InitialData = 0,
		/// <summary>
		/// Values are set explicitly, so reordering the members keeps their numbers.
		/// </summary>
		NextStepPayment = 1,
		RepeatPayment = 2,
		AgreementButton = 3,
		/// <summary>
		/// Кнопка подтверждения перевода
		/// </summary>
		Confirm = 4
	}

}
