namespace Jaltario.Payments.Models
{
	public enum PaymentHeaderState
	{
		/// <summary>
		/// Стандартный статус header'а окна (со списком выбора валют).
		/// </summary>
		Normal = 0,

		/// <summary>
		/// Рекомендованный header окна (со списком выбора валют).
		/// В отличие от стандартного header'а - сообщение "Рекомендуем выбрать валюту" и полоска снизу жёлтая.
		/// </summary>
		NormalRecommended,

		/// <summary>
		/// Members from here on are numbered implicitly, starting at 2. Inserting a member shifts
		/// the numbers of all later ones.
		/// </summary>
		StartConfirm,

		Processing,

		WaitConfirm,
		Confirmed,
		Failed
	}
}
