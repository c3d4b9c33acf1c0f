namespace Jaltario.Core
{
    using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Интерфейс, обеспечивающий доступ ко всем компонентам конкретной системы
	/// </summary>
	public interface ISystemComponentsManager
	{
		/// <summary>
		/// Метод устанавливает цвет строки состояния
		/// </summary>
		/// <param name="color">Цвет</param>
		void SetStatusBarBackgroundColor(string color);

		/// <summary>
		/// Метод устанавливает цвет строки состояния в полупрозрачный цвет
		/// </summary>
		void SetHalfStatusBarBackgroundColor();

		/// <summary>
		/// Метод устанавливает цвет строки состояния в полностью непрозрачный цвет
		/// </summary>
		void SetFullStatusBarBackgroundColor();

		/// <summary>
		/// Метод устанавливает цвет символов на строке состояния
		/// </summary>
		/// <param name="color">Цвет</param>
		void SetStatusBarForegroundColor(string color);

		/// <summary>
		/// Метод устанавливает уровень прозрачности строки состояния
		/// </summary>
		/// <param name="value">Значение</param>
		void SetStatusBarBackgroundOpacity(double value);

		/// <summary>
		/// Метод устанавливает текст строки состояния
		/// </summary>
		/// <param name="text">Текст</param>
		void SetStatusBarText(string text);

		/// <summary>
        /// Метод для отображения  индикатора выполнения в строке состояния
		/// </summary>
        Task SetStatusBarProgressIndicatorShowAsync();

		/// <summary>
		/// Метод для скрытия индикатора выполнения в строке состояния
		/// </summary>
        Task SetStatusBarProgressIndicatorHideAsync();

		/// <summary>
		/// Метод скрывает содержимое строки состояния
		/// </summary>
		void HideStatusBar();

		/// <summary>
		/// Метод отображает содержимое строки состояния
		/// </summary>
		void ShowStatusBar();

		/// <summary>
		/// Метод выставляет текущий прогресс для отображения в строке состояния
		/// </summary>
		/// <param name="progressValue">Значение прогресса</param>
		void SetProgressValueStatusBar(int progressValue);

        /// <summary>
        /// The tile gets one of the background kinds of TileBackgroundType; None clears it.
        /// </summary>
        void SetPrimaryTile(TileBackgroundType type);
		
		/// <summary>
		/// Запускает браузер.
		/// </summary>
		/// <returns>Returns true is successful.</returns>
		/// <param name="uri">Uri.</param>
		Task<bool> BrowserStartAsync(Uri uri);
				
		/// <summary>
		/// Открывает “магазин” с конкретными программами, установленными на конкретном телефоне
		/// </summary>
		/// <param name="appid">идентификатор программы.</param>
		Task OpenMarketplace(string appid = null);
		
		
		/// <summary>
		/// Открывает “магазин” с формой для написания отзывов
		/// </summary>
		/// <param name="appid">идентификатор программы.</param>
		Task ReviewAppInMarketplace(string appid = null);
		
		/// <summary>
		/// Метод отправляющий СМС
		/// </summary>
		void SendSms(string phoneNumber, string message);
		
		/// <summary>
		/// Метод открывающий файл 
		/// </summary>
		Task<bool> OpenFile(object storageFile);
		
		/// <summary>
		/// Метод открывающий файл.
		/// </summary>
		/// <param name="data">Данные файла.</param>
		/// <param name="fileName">Имя файла или полный путь.</param>
		Task<bool> OpenFile(byte[] data, string fileName);
	}
	
	/// <summary>
	/// Состояние определения местоположения устройства.
	/// </summary>
	public enum PositionStatus
	{
		/// <summary>
		/// Готов к получению координат.
		/// </summary>
		Ready,

		/// <summary>
		/// Инициализация, вызываемая программным обетчиком, требуемым для работы сервиса.
		/// </summary>
		Initializing,

		/// <summary>
		/// Действительные данные недоступны.
		/// </summary>
		NoData,

		/// <summary>
		/// Геолокация недоступна на устройстве.
		/// </summary>
		Disabled,

		/// <summary>
		/// Невозможно определить местоположение устройства для данного запроса. 
		/// </summary>
		NotInitialized,

		/// <summary>
		/// Отказано в определении местоположения устройства из-за отсутствия прав.
		/// </summary>
		NotAvailable
	}

    /// <summary>
    /// Background choices accepted by SetPrimaryTile.
    /// </summary>
    public enum TileBackgroundType
    {
        Transparent,
        White,
        None
    }

}
