using SQLite;

namespace Jaltario.Crowdgifting
{
    /// <summary>
    /// A crowdgifting request the user moved to the archive; only its id is kept.
    /// </summary>
    public class DbCrowdfinding
    {
        [PrimaryKey]
        public string CrowdgiftingId { get; set; }
    }
}
