using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace CeaseFireLibrary
{
    /// <summary>
    /// Runs parameterised SQL against the PostgreSQL database named by the "ConnectionString"
    /// connection string in web.config. Parameters are given as name, value pairs.
    /// </summary>
    internal static class DataAccess
    {
        internal static NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            connection.Open();
            return connection;
        }

        internal static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, object[] parameters)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < parameters.Length; i += 2)
            {
                command.Parameters.AddWithValue(parameters[i].ToString(), parameters[i + 1] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// Fills one DataTable per statement of the SQL text, in order.
        /// </summary>
        internal static DataSet GetDataSet(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(CreateCommand(connection, sql, parameters)))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        internal static object GetScalar(string sql, params object[] parameters)
        {
            using (NpgsqlConnection connection = OpenConnection())
            {
                return CreateCommand(connection, sql, parameters).ExecuteScalar();
            }
        }

        /// <summary>
        /// The ID in the first column of the first row, or Guid.Empty when there is none.
        /// </summary>
        internal static Guid GetID(string sql, params object[] parameters)
        {
            return GenericConversion.ConvertToGUID(GenericConversion.ConvertToString(GetScalar(sql, parameters)));
        }
    }
}
