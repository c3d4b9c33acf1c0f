namespace Jaltario.Messenger
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Core;
    using Fraud;
    using RequestManagers.Ufs;
    using Stands.Ufs;

    #endregion

    /// <summary>
	/// Менеджер для работы с сервисом мессенджера
	/// </summary>
	public partial class MessengerRequestManager : UfsRequestManagerBase, IMessengerRequestManager
	{
		/// <summary>
		/// Имя канала для запросов к API мессенжера
		/// </summary>
		private const string CnannelName = "MOBILE_APP";

		/// <summary>
		/// Тип устройства для запросов к API мессенжера
		/// </summary>
		private const string DeviceType = "MOBILE";

		/// <summary>
		/// Тип клиента для запросов к API мессенжера
		/// </summary>
		private const string ClientType = "RETAIL";

		/// <summary>
		/// Хост для запросов к API мессенжера
		/// </summary>
		private string Host => this.CurrentStand.MessagerUrl;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="ufsStandsFactory">Фабрика стендов Ufs</param>
		/// <param name="ufsAuthService">Сервис аутентификации Ufs</param>
		/// <param name="fraudManager">Фрод-сервис</param>
		/// <param name="appInfo">Информация о приложении</param>
		public MessengerRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo)
			: base(ufsStandsFactory, ufsAuthService, fraudManager, appInfo)
		{
		}

		/// <summary>
		/// Информация, необходимая для аутентификации мессенжера
		/// </summary>
		/// <param name="sesId">Сессия Ufs</param>
		public Task<AuthResponse> AuthAsync(string sesId) =>
			this.Post<AuthResponse>($"{Host}/auth", new { sessionId = sesId });

		/// <summary>
		/// Выгрузка стандартных и приветственных сообщений цифрового помощника
		/// </summary>
		/// <param name="langCode">Код языка</param>
		public Task<StandartMessagesDictionaryResponse> StandartMessagesDictionaryAsync(string langCode) =>
			this.Post<StandartMessagesDictionaryResponse>($"{Host}/dictionary", new { langCode });

		/// <summary>
		/// Выгрузка полей анкеты
		/// </summary>
		/// <param name="ufsSession">Идентификатор сессии</param>
		public Task<InitializeFieldsResponse> InitializeFieldsAsync(string ufsSession = "") => this.Post<InitializeFieldsResponse>($"{Host}/fields",
			new { channelName = CnannelName, deviceType = DeviceType, clientType = ClientType, ufsSession });

		/// <summary>
		/// Выгрузка каптчи
		/// </summary>
		/// <param name="captchaId">Идентификатор каптчи</param>
		public Task<byte[]> GetCaptchaAsync(string captchaId) => this.Get<byte[]>($"{Host}/captcha/{captchaId}");

		/// <summary>
		/// Выгрузка фотографии оператора для сессии
		/// </summary>
		/// <param name="operatorId">Идентификатор оператора</param>
		public Task<byte[]> GetOperatorPhoto(string operatorId)
		{
			// This shares the path with GetAvatarUrl, so the downloaded photo and any URL handed
			// out point to the same resource.
			var url = GetAvatarUrl(operatorId);
			return this.Get<byte[]>(url);
		}

	    /// <summary>
		/// Регистрация в системе идентификации
		/// </summary>
		/// <param name="captchId">Идентификатор каптчи</param>
		/// <param name="time">Время заполнения формы</param>
		/// <param name="fs">Заполненные поля</param>
		/// <param name="ufsSession">Идентификатор сессии</param>
		public Task<RegisterResponse> RegisterAsync(string captchId, DateTimeOffset time, IEnumerable<MessengerFieldBase> fs, string ufsSession)
		{
			// The "zz" specifier gives only the sign and two-digit hours of the offset. An offset
			// of +03:00 becomes "+03", and +05:30 becomes "+05", losing the half hour. HH is
			// 24-hour.
			var timeString = time.ToString("yyyy-MM-ddTHH:mm:sszz", CultureInfo.InvariantCulture);
			// ToList enumerates the fields once here, so the serializer gets a concrete list. A
			// null fs throws before any request is sent.
			return this.Post<RegisterResponse>($"{Host}/register", new { captchaId = captchId, channelName = CnannelName, deviceType = DeviceType, clientType = ClientType, fields = fs.ToList(), ufsSession, formTime = timeString });
		}

		/// <summary>
		/// Отправка сообщения
		/// </summary>
		/// <param name="session">Идентификатор сессии</param>
		/// <param name="message">Текст сообщения</param>
		public Task<MessengerEmptyResponse> SendAsync(string session, string message) =>
			this.Post<MessengerEmptyResponse>($"{Host}/sessions/{session}/send", new { messageId = Guid.NewGuid(), content = message });

		/// <summary>
		/// Получение истории сообщений
		/// </summary>
		/// <param name="sessionId">Идентификатор сессии</param>
		public Task<MessengerEmptyResponse> GetHistoryAsync(string sessionId) =>
			this.Post<MessengerEmptyResponse>($"{Host}/customer/personHistory", new { messageId = Guid.NewGuid(), requestCnt = 1, ufsSessionId = sessionId });
			

		/// <summary>
		/// Подписка
		/// </summary>
		/// <param name="sessionId">Идентификатор сессии</param>
		public Task<MessengerEmptyResponse> Subscribe(string sessionId) =>
			this.Post<MessengerEmptyResponse>($"{Host}/sessions/{sessionId}/subscribe");

		/// <summary>
		/// Отметить сообщения прочитанными
		/// </summary>
		/// <param name="session">Идентификатор сессии</param>
		public Task<ReadResponse> ReadAsync(string session) =>
			this.Post<ReadResponse>($"{Host}/sessions/{session}/read", new { messageId = Guid.NewGuid() });

		/// <summary>
		/// Получение списка предлагаемых оценок
		/// </summary>
		public Task<MessengerRatingResponse> GetRatingAsync() =>
			this.Get<MessengerRatingResponse>($"{Host}/rating");

		/// <summary>
		/// Получение изображение для оценки
		/// </summary>
		/// <param name="imageId">Идентификатор изображения</param>
		public Task<byte[]> GetRatingImageAsync(string imageId) =>
			this.Get<byte[]>($"{Host}/rating/{imageId}");

		/// <summary>
		/// Оценивание диалога
		/// </summary>
		/// <param name="sessId">Идентификатор сессии</param>
		/// <param name="refus">Отказ от оценки</param>
		/// <param name="pnt">Оценка</param>
		public Task<MessengerEmptyResponse> SetRatingAsync(string sessId, bool refus, MessengerRatingPoint pnt) =>
			this.Post<MessengerEmptyResponse>($"{Host}/rating", new { sessionId = sessId, rejected = refus, rating = pnt });

	    /// <summary>
		/// Сформировать ссылку для получения аватара оператора
		/// </summary>
		/// <param name="operatorId">Идентифкатор оператора</param>
		/// <returns>Ссылка</returns>
		public string GetAvatarUrl(string operatorId)
		{
			// Host is read from CurrentStand on every call, so the URL follows whichever stand is
			// current. operatorId goes into the path as is, without escaping.
			return $"{Host}/operator-fotos/{operatorId}";
		}
	}
}
