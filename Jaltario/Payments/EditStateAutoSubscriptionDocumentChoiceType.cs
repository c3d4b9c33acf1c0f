namespace Jaltario.Payments
{
	/// <summary>
	/// Действие пользователя при открытии окна редактирования автоподписки.
	/// </summary>
	public enum EditStateAutoSubscriptionDocumentChoiceType
	{
		/// <summary>
		/// Изменить дату.
		/// </summary>
		DelayAutoSubscriptionDocument,

		/// <summary>
		/// Запросить продолжение.
		/// </summary>
		RecoveryAutoSubscriptionDocument,

		/// <summary>
		/// Удалить автоподписку.
		/// </summary>
		CloseAutoSubscriptionDocument
	}
}
