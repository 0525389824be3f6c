using System;
using System.Collections.Generic;
using System.Data;
using MelraDex.Core.Configuration;
using Npgsql;

namespace MelraDex.Core.Data
{
    /// <summary>
    /// Runs parameterised SQL on the PostgreSQL database named by the "MelraDex" connection string.
    /// </summary>
    public static class Database
    {
        public static NpgsqlConnection OpenConnection()
        {
            var connection = new NpgsqlConnection(CoreSettings.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Maps each row of the query; parameters are given as name, value pairs ("@id", 1, ...).
        /// </summary>
        public static List<T> Query<T>(string sql, Func<IDataRecord, T> map, params object[] parameters)
        {
            var result = new List<T>();
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(map(reader));
                }
            }
            return result;
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row.
        /// </summary>
        public static object ExecuteScalar(string sql, params object[] parameters)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            {
                var value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// Runs the work on one connection inside a transaction, committed when the work returns
        /// and rolled back when it throws.
        /// </summary>
        public static void InTransaction(Action<NpgsqlConnection> work)
        {
            using (var connection = OpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                work(connection);
                transaction.Commit();
            }
        }

        public static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, params object[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            for (var i = 0; i + 1 < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            }
            return command;
        }
    }
}
