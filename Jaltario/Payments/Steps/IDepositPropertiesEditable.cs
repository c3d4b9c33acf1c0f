using Jaltario.Common.Models;
using Jaltario.DepositOpening;

namespace Jaltario.Payments.Steps
{
	/// <summary>
	/// Представляет свойства, используемые при открытии вклада.
	/// </summary>
	public interface IDepositPropertiesEditable
	{
		/// <summary>
		/// Начальная сумма вклада.
		/// </summary>
		long StartSum { get; set; }

		/// <summary>
		/// Выбранный срок вклада.
		/// </summary>
		Period SelectedPeriod { get; set; }

		/// <summary>
		/// Выбранная валюта вклада.
		/// </summary>
		Currency SelectedCurrency { get; set; }
	}
}
