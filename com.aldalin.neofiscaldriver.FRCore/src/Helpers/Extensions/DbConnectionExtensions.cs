/*
 * Small helpers that run raw SQL text and schema queries on a DbConnection the caller has already
 * opened; none of them opens or closes it.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions
{
    public static class DbConnectionExtensions
    {
        public static bool IsColumnExists(this DbConnection source, string tableName, string columnName)
        {
            // The restriction array filters the Columns schema collection by its third and fourth
            // values, the table and column name, leaving the first two null so they match
            // anything. Any matching row means the column exists.
            return source.GetSchema("Columns", new[] { null, null, tableName, columnName }).Rows.Count > 0;
        }

        public static int ExecuteNonQuery(this DbConnection source, string sql)
        {
            using (DbCommand command = COMMAND(source, sql))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(this DbConnection source, string sql)
        {
            using (DbCommand command = COMMAND(source, sql))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Значения первого столбца всех строк результата
        /// </summary>
        public static IEnumerable<T> ExecuteDataRecords<T>(this DbConnection source, string sql)
        {
            // Rows are copied into a list while the reader is open, so the returned sequence stays
            // readable after the command and reader are disposed.
            var result = new List<T>();

            using (DbCommand command = COMMAND(source, sql))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(reader.GetFieldValue<T>(0));
                }
            }

            return result;
        }

        private static DbCommand COMMAND(DbConnection connection, string sql)
        {
            // The command gets no parameters or transaction, and disposing it is left to the
            // calling helper.
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }
    }
}
