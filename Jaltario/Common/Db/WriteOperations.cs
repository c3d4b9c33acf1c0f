namespace Jaltario.Common.Db
{
    using SQLite;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Threading.Tasks;

    using Jaltario.Core.Extensions;

    /// <summary>
    ///     The write operations.
    /// </summary>
    public static class WriteOperations
    {
        #region Methods

        /// <summary>
        /// The is public instance.
        /// </summary>
        /// <param name="propertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool IsPublicInstance(this PropertyInfo propertyInfo)
        {
            // Both accessors must be public and non-static, so get-only or private-setter keys are
            // ignored.
            var getMethodExists = (propertyInfo?.GetMethod != null) && !propertyInfo.GetMethod.IsStatic
                                  && propertyInfo.GetMethod.IsPublic;
            var setMethodExists = (propertyInfo?.SetMethod != null) && !propertyInfo.SetMethod.IsStatic
                                  && propertyInfo.SetMethod.IsPublic;
            return getMethodExists && setMethodExists;
        }

        /// <summary>
        /// The get primary key info.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// The <see cref="PropertyInfo"/>.
        /// </returns>
        public static PropertyInfo GetPrimaryKey(this Type type)
        {
            // Only public instance properties with both getter and setter count; the first marked
            // PrimaryKey wins, or null when none is found.
            return
                type.GetRuntimeProperties()
                    .Where(property => property.IsPublicInstance() && (property.GetAttribute<PrimaryKeyAttribute>() != null))
                    .FirstOrDefault();
        }

        /// <summary>
        /// The delete all async.
        /// </summary>
        /// <param name="conn">
        /// The conn.
        /// </param>
        /// <typeparam name="T">
        /// The entity type.
        /// </typeparam>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public static Task<int> DeleteAllAsync<T>(this SQLiteAsyncConnection conn)
        {
            return
                Task.Factory.StartNew(
                    () =>
                        {
                            // The delete runs on a worker thread through the underlying
                            // synchronous connection, and the task yields the number of rows
                            // removed.
                            var connection = conn.GetConnection();
                            // The synchronous connection is locked for the whole delete so it does
                            // not interleave with other work on the same connection.
                            using (var lockObject = connection.Lock())
                            {
                                return connection.DeleteAll<T>();
                            }
                        });
        }

        /// <summary>
        /// The delete async.
        /// </summary>
        /// <param name="conn">
        /// The conn.
        /// </param>
        /// <param name="predExpr">
        /// The predicate expression.
        /// </param>
        /// <typeparam name="T">
        /// The entity type.
        /// </typeparam>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public static Task<int> DeleteAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> predExpr)
            where T : new()
        {
            return
                Task.Factory.StartNew(
                    () =>
                        {
                            var connection = conn.GetConnection();
                            using (var lockObject = connection.Lock())
                            {
                                // The predicate is translated to a SQL where clause, so it may
                                // only use members and operations SQLite-net can translate.
                                return connection.Table<T>().Delete(predExpr);
                            }
                        });
        }

        /// <summary>
        /// The delete async.
        /// </summary>
        /// <param name="conn">
        /// The conn.
        /// </param>
        /// <param name="objects">
        /// The entity objects.
        /// </param>
        /// <typeparam name="T">
        /// The entity type.
        /// </typeparam>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public static async Task<int> DeleteAllAsync<T>(this SQLiteAsyncConnection conn, IEnumerable<T> objects)
        {
            // A null collection deletes nothing and reports 0 rows.
            if (objects != null)
            {
                var type = typeof(T);
                var primaryKeyProperty = type.GetPrimaryKey();

                // Each key is read by reflection; if T has no public read-write property marked
                // PrimaryKey, primaryKeyProperty is null and this throws once enumerated.
                var primaryKeyValues = objects.Select(element => primaryKeyProperty.GetValue(element)).ToArray();
                return await conn.DeleteAllIdsAsync(primaryKeyValues, type.Name, primaryKeyProperty.Name);
            }

            return 0;
        }

        /// <summary>
        /// The delete all ids async.
        /// </summary>
        /// <param name="conn">
        /// The conn.
        /// </param>
        /// <param name="primaryKeyValues">
        /// The primary key values.
        /// </param>
        /// <typeparam name="T">
        /// The entity type.
        /// </typeparam>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public static async Task<int> DeleteAllIdsAsync<T>(this SQLiteAsyncConnection conn, IEnumerable<object> primaryKeyValues)
        {
            var type = typeof(T);
            var primaryKeyProperty = type.GetPrimaryKey();

            // The key sequence is copied to an array because the statement needs its count for the
            // placeholders and the values for binding.
            return await conn.DeleteAllIdsAsync(primaryKeyValues.ToArray(), type.Name, primaryKeyProperty.Name);
        }

        /// <summary>
        /// The delete all ids async.
        /// </summary>
        /// <param name="conn">
        /// The conn.
        /// </param>
        /// <param name="primaryKeyValues">
        /// The primary key values.
        /// </param>
        /// <param name="entityName">
        /// The entity name.
        /// </param>
        /// <param name="primaryKeyName">
        /// The primary key name.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        private static async Task<int> DeleteAllIdsAsync(
            this SQLiteAsyncConnection conn,
            object[] primaryKeyValues,
            string entityName,
            string primaryKeyName)
        {
            // An empty or null key list returns 0 without running SQL, since "in ()" with no
            // values is not a valid statement.
            if ((primaryKeyValues != null) && (primaryKeyValues.Length > 0))
            {
                // One "?" per key, so three keys give "?,?,?"; values are bound as parameters,
                // only the table and column names are spliced into the text.
                var placeholderParameters = string.Join(",", Enumerable.Repeat("?", primaryKeyValues.Length));
                // Table and key column names come from the type and property names, so this
                // matches tables SQLite-net created under default naming.
                var statement = $"delete from {entityName} where {primaryKeyName} in ({placeholderParameters})";
                return await conn.ExecuteAsync(statement, primaryKeyValues);
            }

            return 0;
        }

        #endregion
    }
}
