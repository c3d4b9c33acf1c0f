namespace Jaltario.Payments
{
	/// <summary>
	/// Действие пользователя при открытии окна редактирования автоподписки в статусе "Ошибка".
	/// </summary>
	public enum EditStateAutoSubscriptionChoiceType
	{
		/// <summary>
		/// Запросить продолжение.
		/// </summary>
		RecoveryAutoSubscriptionPayment,

		/// <summary>
		/// Изменить дату.
		/// </summary>
		DelayAutoSubscriptionPayment,

		/// <summary>
		/// Удалить автоподписку.
		/// </summary>
		CloseAutoSubscriptionPayment
	}
}
