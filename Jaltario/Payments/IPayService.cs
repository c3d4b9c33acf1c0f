using Jaltario.Payments.Steps;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.Payments
{
	/// <summary>
	/// Представляет методы для выполнения платежа по шагам (этапам).
	/// </summary>
	/// <remarks>
	/// Каждый шаг - это отдельный класс, в приветствии и завершении - это <see cref="ConfirmPayParameters"/>, для списка настраиваемых полей - <see cref="Jaltario.Payments.Steps.MandatoryParametersStep"/>,
	/// а также результат выполнения запроса - успешный или с ошибкой.
	/// Начало, получает экземпляр параметраметров со всеми нужными полями - <see cref="PayParameters"/>.
	/// В результате в зависимости от поля <see cref="PayParameters.WithConfirmation"/> - у нас будет либо <see cref="ConfirmPayParameters"/> с сообщением приветствием <see cref="ConfirmPayParameters.Message"/> и кнопкой перехода на страницу редактирования,
	/// если <see cref="PayParameters.WithConfirmation"/>=<see langword="true"/>, то без кнопки линк <see cref="ConfirmPayParameters.NextStepLink"/>,
	/// если <see cref="PayParameters.WithConfirmation"/>=<see langword="false"/>, либо сразу <see cref="Jaltario.Payments.Steps.MandatoryParametersStep"/>, но не с пустыми полями <see cref="Parameters"/>,
	/// как при <see cref="PayParameters.WithConfirmation"/>=<see langword="true"/>.
	/// </remarks>
	public interface IPayService
	{
		/// <summary>
		/// Выполняет начало всего платежа.
		/// </summary>
		/// <param name="param">Объект, содержащий обязательные параметры для начала платежа.</param>
		/// <param name="token">Объект для передачи задаче отмены операций.</param>
		Task<PayStep> Start(PayParameters param, CancellationToken token = default(CancellationToken));

		/// <summary>
		/// Переход на следующий этап всего платежа.
		/// </summary>
		/// <param name="step">Объект, содержащий информацию о последнем выполненном этапе.</param>
		/// <param name="token">Объект для передачи задаче отмены операций.</param>
		Task<PayStep> Next(PayStep step, CancellationToken token = default(CancellationToken));

		/// <summary>
		/// Возврат к редактированию ранее введённых данных.
		/// </summary>
		/// <param name="step">Объект, содержащий информацию о последнем выполненном этапе.</param>
		/// <param name="token">Объект для передачи задаче отмены операций.</param>
		Task<PayStep> Edit(PayStep step, CancellationToken token = default(CancellationToken));

		/// <summary>
		/// Выполняет подтверждение платежа и его штатное заверешние (подтверждение) в банке.
		/// </summary>
		/// <param name="step">Объект, содержащий информацию о последнем выполненном этапе.</param>
		/// <param name="token">Объект для передачи задаче отмены операций.</param>
		Task<PayStep> Confirm(PayStep step, CancellationToken token = default(CancellationToken));

		/// <summary>
		/// Получает последний успешный шаг.
		/// </summary>
		/// <returns>Значение успешного шага.</returns>
		PayStep GetLastStep();

	}
}
