/*
 * Counts uses of each payment template, with one SQLite row per template id. CurrentValue reads
 * the count, and Increment reads the row, creates it or adds one, then writes it back.
 */
using System.Threading.Tasks;
using System.Linq;
using Jaltario.Common.Db;
using SQLite;

namespace Jaltario.TemplatePayment
{
    public class TemplateUsageCounterDataSource : ITemplateUsageCounterDataSource
    {
        readonly IDatabaseManager _databaseManager;

        public TemplateUsageCounterDataSource(IDatabaseManager databaseManager)
        {
            _databaseManager = databaseManager;
        }

        public async Task<int> CurrentValue(string templateId)
        {
            var query = await _databaseManager.Table<DbUsageCounter>();
            var dbCounter = await query.Where(s => s.TemplateId == templateId).FirstOrDefaultAsync();
            // A template with no row yet reads as 0 instead of null.
            return dbCounter?.UsageCounter ?? 0;
        }

        public async Task Increment(string templateId)
        {
            var query = await _databaseManager.Table<DbUsageCounter>();
            var dbCounter = await query.Where(s => s.TemplateId == templateId).FirstOrDefaultAsync();

            // The first call for a template stores 1, and the next call finds that row and stores
            // 2.
            if (dbCounter == null)
                dbCounter = new DbUsageCounter
                {
                    TemplateId = templateId,
                    UsageCounter = 1
                };
            else
                dbCounter.UsageCounter = dbCounter.UsageCounter + 1;

            // Insert-or-replace covers both the new and the existing row, because TemplateId is
            // the primary key.
            await _databaseManager.InsertOrReplaceAsync(dbCounter);
        }
    }

    public class DbUsageCounter
    {
        [PrimaryKey]
        public string TemplateId { get; set; }

        public int UsageCounter { get; set; }
    }
}
