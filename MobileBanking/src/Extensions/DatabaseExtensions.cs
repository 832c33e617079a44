/*
 * Reads every row of a sqlite-net mapped type's table, in sync and async forms.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileBanking.Extensions
{
    public static class DatabaseExtensions
    {
        public static List<T> GetAll<T>(this SQLiteConnection connection) where T : new()
        {
            // The table name comes from sqlite-net's mapping for T, so a [Table] attribute on T is
            // honoured; the table must already exist for the query to succeed.
            var mapping = connection.GetMapping<T>();

            return connection.Query<T>("SELECT * FROM " + mapping.TableName);
        }

        public static async Task<List<T>> GetAllAsync<T>(this SQLiteAsyncConnection connection) where T : new()
        {
            // Same as GetAll, with the mapping lookup and the query both awaited on the async
            // connection.
            var mapping = await connection.GetMappingAsync<T>();

            return await connection.QueryAsync<T>("SELECT * FROM " + mapping.TableName);
        }
    }
}
