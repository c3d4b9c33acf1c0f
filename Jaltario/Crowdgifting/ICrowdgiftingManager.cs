using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Contacts;

namespace Jaltario.Crowdgifting
{
	/// <summary>
	/// Contract for group money collections. Outgoing collections are created and closed by the
	/// user; incoming ones are read or rejected.
	/// </summary>
	public interface ICrowdgiftingManager
	{
		/// <summary>
		/// Метод отправляет на сервер запрос о создании нового исходящего сбора
		/// </summary>
		/// <param name="contactsList">
		/// Список контактов, которым будет приходить запрос
		/// </param>
		/// <param name="requiredSum">Требуемая сумма</param>
		/// <param name="reccomendSum">Рекомендованная сумма</param>
		/// <returns>True, если запрос был обработан успешно. False в противном случае</returns>
        Task<bool> CreateOutgoingCroudgifting(string message, List<ContactItem> contactsList, string requiredSum, string reccomendSum);

		/// <summary>
		/// Метод предназначен для получения информации
		/// о входящем запросе по Id
		/// </summary>
		/// <param name="id">Id входящего сбора</param>
		Task<IncomingCrowdgiftingRequest> GetIncomingCrowdginfingItemById(string id);

		/// <summary>
		/// Метод предназначен для получения списка входящих сборов
		/// </summary>
		Task<List<IncomingCrowdgiftingRequest>> GetCrowdgiftingIncomingItemList(bool needUpdate = true, string fromDate = null, bool isActive = true);

		/// <summary>
		/// Метод заставляет API скачать с сервера список входящих поборов
		/// </summary>
		Task<List<IncomingCrowdgiftingRequest>> UpdateCrowdgiftingIncomingItemList();

		/// <summary>
		/// Метод предназначен для получения списка исходящих сборов
		/// </summary>
		Task<List<OutgoingCrowdgiftingRequest>> GetCrowdgiftingOutgoingItemList(string fromDate = null, bool isActive = true);
		/// <summary>
		/// Archive items come back as the base CrowdgiftingRequest type rather than the incoming or
		/// outgoing subtype, so callers must check the concrete type.
		/// </summary>
		Task<List<CrowdgiftingRequest>> GetCrowdgiftingArchiveItemList(string fromDate = null);
		Task<OutgoingCrowdgiftingRequest> GetCrowdgiftingOutgoingDetails(string id);

		/// <summary>
		/// Accepts any sequence of phone strings and returns the per-number Info entries of
		/// CrowdgiftingCheckPhonesResponse.
		/// </summary>
		Task<List<CrowdgiftingCheckPhonesResponse.Info>> CheckListOfPhones(IEnumerable<string> phones);

		Task<bool> ReadIncomingItem(string id);
		/// <summary>
		/// The rejection message is optional and defaults to null.
		/// </summary>
		Task<bool> RejectIncomingItem(string id, string message = null);

		/// <summary>
		/// The unread count is returned as a string, so parse it before any arithmetic.
		/// </summary>
		Task<string> CrowdgiftingIncomingUnreadCount();

        /// <summary>
        /// This settable state lives on the manager and is shared by everyone holding the same
        /// instance.
        /// </summary>
        string LastAcceptedIncomingRequestId { get; set; }

        bool WasNewOutgoingRequest { get; set; }

		/// <summary>
		/// Метод проверяет включен ли сбор для активных телефонных номеров
		/// </summary>
		Task<bool> CrowdgiftingCheckIsEnabled();

		/// <summary>
		/// Метод закрывает сбор
		/// </summary>
		/// <param name="id">Id сбора</param>
		/// <returns>True, если запрос был обработан успешно. False в противном случае</returns>
		Task<bool> CrowdgiftingOutgoingRequestClose(string id);
	}

}
