/*
 * Async contract over SQLite storage, using sqlite-net types such as AsyncTableQuery, for generic
 * table work: delete, drop, find, get, insert, replace and update. Most operations report a bool
 * result; InsertAllAsync returns an int instead, and Table hands back a query builder for further
 * filtering.
 */
using SQLite;
using System;
using System.Linq.Expressions;
using System.Collections;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Jaltario.Common.Db
{
    public interface IDatabaseManager
    {
        Task<bool> DeleteAllAsync<T>();
        Task<bool> DeleteAsync<T>(Expression<Func<T, bool>> predExpr) where T : new();
        Task<bool> DeleteAsync(object item);
        Task<bool> DeleteAllAsync<T>(IEnumerable<T> objects);
        Task<bool> DropTableAsync<T>() where T : new();
        Task<T> FindAsync<T>(object pk) where T : new();
        Task<T> FindAsync<T>(Expression<Func<T, bool>> predicate) where T : new();
        Task<T> GetAsync<T>(object pk) where T : new();
        Task<T> GetAsync<T>(Expression<Func<T, bool>> predicate) where T : new();
        Task<int> InsertAllAsync(IEnumerable items);
        Task<bool> InsertAsync(object item);
        Task<bool> InsertOrReplaceAsync(object item);
        Task<AsyncTableQuery<T>> Table<T>() where T : new();
        Task<bool> UpdateAllAsync(IEnumerable items);
        Task<bool> UpdateAsync(object item);
    }
}
