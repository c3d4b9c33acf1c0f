namespace Jaltario.Common.Db
{
    using SQLite;

    using System;

    /// <summary>
    /// The db push.
    /// </summary>
    public class DbPush : IDbPush
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the full message.
        /// </summary>
        public string FullMessage { get; set; }

        /// <summary>
        /// Gets or sets the full message text.
        /// </summary>
        public string FullMessageText { get; set; }

        /// <inheritdoc />
        public bool IsRead { get; set; }

        /// <inheritdoc />
        [PrimaryKey]
        public string MessageId { get; set; }

        /// <inheritdoc />
        public MfmNotificationType NotificationType { get; set; }

        /// <summary>
        ///     Gets or sets the short message.
        /// </summary>
        public string ShortMessage { get; set; }

        /// <inheritdoc />
        public DateTime SentAt { get; set; }

        #endregion
    }
}
