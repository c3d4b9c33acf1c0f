/*
 * Keeps a record of which local file holds each image key, reading and writing rows through the
 * injected database manager, which supplies table queries and the insert, replace and delete
 * operations.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Jaltario.Common.Db;

namespace Jaltario.Common.Image
{
    public class ImagesDataSource : IImagesDataSource
    {
        private readonly IDatabaseManager _databaseManager;

        public ImagesDataSource(IDatabaseManager databaseManager)
        {
            _databaseManager = databaseManager;
        }

        public async Task<DbImage> Get(string key)
        {
            var query = await _databaseManager.Table<DbImage>();
            // Yields null when no row has the key; keys match only on exact string equality.
            return await query.Where(x => x.Key.Equals(key)).FirstOrDefaultAsync();
        }

        public async Task Set(string key, string localPath)
        {
            var image = new DbImage() {Key = key, LocalPath = localPath };
            // Insert-or-replace on the primary key, so reusing a key overwrites its path instead
            // of adding a duplicate.
            await _databaseManager.InsertOrReplaceAsync(image);
        }

        public async Task Delete(DbImage dbImage)
        {
            await _databaseManager.DeleteAsync(dbImage);
        }

        public async Task<List<DbImage>> GetAll()
        {
            var query = await _databaseManager.Table<DbImage>();
            return await query.ToListAsync();
        }
    }
}
