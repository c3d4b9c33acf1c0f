/*
 * SQLite table row linking each unique image key to a local file path.
 */
using SQLite;

namespace Jaltario.Common.Image
{
    public class DbImage
    {
        [PrimaryKey]
        public string Key { get; set; }

        [NotNull]
        public string LocalPath { get; set; }
    }
}
