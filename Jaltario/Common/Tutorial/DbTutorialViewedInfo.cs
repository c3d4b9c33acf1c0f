/*
 * Converts a tutorial-viewed record between the in-memory model and an SQLite table row keyed by
 * Id. The app version and status are stored as text, and GetDataModel parses them back.
 */
using Jaltario.Common.Db;
using SQLite;
using System;

namespace Jaltario.Common.Tutorial
{
    public class DbTutorialViewedInfo
    {
        /// <summary>
        /// SQLite-net needs a parameterless constructor to build rows it reads from the table.
        /// </summary>
        public DbTutorialViewedInfo() {}

        public DbTutorialViewedInfo(TutorialViewedInfo info) : this()
        {
            Id = info.Id;
            // Writes all four version parts. Version.ToString(4) throws if Build or Revision is
            // undefined, as in "1.2".
            AppVersion = info.AppVersion.ToString(4);
            Time = info.Time;
            Status = info.Status.ToString();
            IsPreLogin = info.IsPreLogin;
        }

        [PrimaryKey]
        public string Id { get; set; }
        [NotNull]
        public bool IsPreLogin { get; set; }
        [NotNull]
        public string AppVersion { get; set; }
        [NotNull]
        public DateTime Time { get; set; }
        [NotNull]
        public string Status { get; set; }
        public string OtherInfo { get; set; }

        public TutorialViewedInfo GetDataModel()
        {
            var version = new Version(AppVersion);
            var status = (TutorialViewedStatus) Enum.Parse(typeof(TutorialViewedStatus), Status);
            return new TutorialViewedInfo(Id, IsPreLogin, version, Time, status);
        }
    }
}
