/*
 * SQLite row for one remembered field hint, holding the document it belongs to, a provider id, a
 * stored value and a timestamp that orders hints by recency.
 */
using SQLite;
using System;

namespace Jaltario.Payments
{
    public class DbHintedField
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        [NotNull]
        public string Document { get; set; }

        [NotNull]
        public string ProviderId { get; set; }

        [NotNull]
        public string Value { get; set; }

        [NotNull]
        public DateTime Time { get; set; }

        public DbHintedField()
        {}

        /// <summary>
        /// Stamps Time with local DateTime.Now; the empty constructor above lets SQLite build rows
        /// when reading.
        /// </summary>
        public DbHintedField(string document, string providerId, string value) : this()
        {
            Document = document;
            ProviderId = providerId;
            Value = value;
            Time = DateTime.Now;
        }
    }
}
