/*
 * Store contract mapping string keys to DbImage records: look up by key, save a key with its local
 * path, delete, and list all.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Jaltario.Common.Image
{
    public interface IImagesDataSource
    {
        Task<DbImage> Get(string key);
        Task Set(string key, string localPath);
        Task Delete(DbImage dbImage);
        Task<List<DbImage>> GetAll();
    }
}
