namespace Jaltario.Core
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Геоинформационый сервис.
	/// </summary>
	public interface IGeoInfoService
	{
		/// <summary>
		/// Событие, сообщающее об изменении координат устройства.
		/// </summary>
		event EventHandler<PositionChangedEventArgs> PositionChanged;

		/// <summary>
		/// Событие, сообщающее об изменениии статуса сервиса.
		/// </summary>
		event EventHandler<StatusChangedEventArgs> StatusChanged;

		/// <summary>
		/// Старт сервиса.
		/// </summary>
		void Start();

		/// <summary>
		/// Остановка сервиса.
		/// </summary>
		void Stop();

		/// <summary>
		/// Метод проверки прав доступа пользователя к местоположению устройства.
		/// </summary>
		/// <returns>Доступ пользователя к местоположению устройства.</returns>
		bool CheckPermission();

		/// <summary>
		/// Получение текущих координат.
		/// </summary>
		/// <returns>Геоточка.</returns>
		Task<InnerGeopoint> GetPosition();

		/// <summary>
		/// Получение текущего статуса сервиса.
		/// </summary>
		/// <returns>Статус сервиса.</returns>
		PositionStatus GetStatus();

		/// <summary>
		/// Код страны.
		/// </summary>
		string CountryCode { get; }
	}


	/// <summary>
	/// Аргументы события <see cref="IGeoInfoService.PositionChanged"/>.
	/// </summary>
	public class PositionChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Position is set only here; the private setter keeps it fixed for every handler of the
		/// same event.
		/// </summary>
		public PositionChangedEventArgs(InnerGeopoint position)
		{
			Position = position;
		}

		/// <summary>
		/// Геоточка.
		/// </summary>
		public InnerGeopoint Position { get; private set; }
	}

	/// <summary>
	/// Аргументы события <see cref="IGeoInfoService.StatusChanged"/>.
	/// </summary>
	public class StatusChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Status is fixed at construction, so all subscribers see the same value.
		/// </summary>
		public StatusChangedEventArgs(PositionStatus status)
		{
			Status = status;
		}

		/// <summary>
		/// Статус сервиса.
		/// </summary>
		public PositionStatus Status { get; private set; }
	}
}
