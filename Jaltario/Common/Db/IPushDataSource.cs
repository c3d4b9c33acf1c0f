/*
 * Declares three things: the store contract for saved push messages held as DbPush records, the
 * minimal IDbPush shape of a message id and a send time, and the MfmNotificationType enum of
 * notification kinds.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Jaltario.Common.Db
{
    /// <summary>
    /// Repository pattern класс для запросов к БД по пушам
    /// </summary>
    public interface IPushDataSource
    {
        Task<List<DbPush>> GetAllPushes();
        Task<List<DbPush>> GetUnreadPushes();
        Task<DbPush> GetPushById(string id);
        Task<int> GetPushesCount();
        Task InsertItemsAsync(IEnumerable<DbPush> pushes);
        Task UpdateItemsAsync(IEnumerable<DbPush> pushes);
        Task RemoveItemsAsync(IEnumerable<DbPush> pushes);
        Task MarkAllRead();
        void Reset();
    }

    public interface IDbPush
    {
        string MessageId { get; set; }
        DateTime SentAt { get; set; }
    }

    /// <summary>
    /// Values are numbered from zero in declaration order, so OtherNotify is 0 and EntranceNotify
    /// is 1. The aliases below reuse existing numbers, and ToString on an aliased number may yield
    /// either name. Inserting a member shifts every later number.
    /// </summary>
    public enum MfmNotificationType
    {
        OtherNotify,
        EntranceNotify,
        SupportNotify,
        OperationAdmitionNotify,
        PasswordEntranceNotify,
        PasswordOperationNotify,
        CrowdgiftingNotify,
        CashNotify,
        TransactionNotify,
        NewAccountNotify,
        NewCardOfferNotify,

        // Names the push handlers use for the same values.
        OpenEntrance = EntranceNotify,
        CrowdgiftingRequestNotification = CrowdgiftingNotify,
        OpenDeposits = NewAccountNotify,
    }
}
