/*
 * Writes DataRows by generating INSERT and UPDATE statements from the row's columns, binding each
 * value as a parameter named p plus the column ordinal. Callers get a blank row from
 * CreateDataRow, fill it, then call Save or Update. The overloads without a transaction open and
 * close their own connection, while the others use the connection of a transaction from
 * CreateTransaction. That transaction must be committed or rolled back to close its connection. A
 * write reports true only when exactly one row was affected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace CeaseFireLibrary
{
    /// <summary>
    /// Creates, saves and updates table rows, alone or inside one transaction.
    /// </summary>
    public static class TransactionManager
    {
        /// <summary>
        /// A new row holding the table's columns, as the database describes them.
        /// </summary>
        public static DataRow CreateDataRow(string tableName)
        {
            // WHERE false returns no rows, but filling the DataSet still builds the table's
            // columns, so the new row carries them all.
            DataSet ds = DataAccess.GetDataSet("SELECT * FROM \"" + tableName + "\" WHERE false");
            return ds.Tables[0].NewRow();
        }

        public static DbTransaction CreateTransaction()
        {
            // The connection is opened here and stays open until Commit or Rollback.
            return new OwnedTransaction(DataAccess.OpenConnection());
        }

        public static bool Save(DataRow row, string tableName)
        {
            using (NpgsqlConnection connection = DataAccess.OpenConnection())
            {
                return Save(row, tableName, connection, null);
            }
        }

        public static bool Save(DataRow row, string tableName, DbTransaction transaction)
        {
            // The cast needs a transaction made by CreateTransaction; any other DbTransaction
            // throws InvalidCastException.
            OwnedTransaction owned = (OwnedTransaction)transaction;
            return Save(row, tableName, owned.NpgsqlConnection, owned.Inner);
        }

        public static bool Update(DataRow row, string tableName)
        {
            using (NpgsqlConnection connection = DataAccess.OpenConnection())
            {
                return Update(row, tableName, connection, null);
            }
        }

        public static bool Update(DataRow row, string tableName, DbTransaction transaction)
        {
            OwnedTransaction owned = (OwnedTransaction)transaction;
            return Update(row, tableName, owned.NpgsqlConnection, owned.Inner);
        }

        /// <summary>
        /// Inserts the row's set columns; the columns left empty take the table's defaults.
        /// </summary>
        private static bool Save(DataRow row, string tableName, NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            // Columns still DBNull are left out, so the table's defaults apply to them. For
            // example, with columns ID at 0, Name at 1 and Note at 2 and only Name set, the SQL is
            // INSERT INTO "T" ("Name") VALUES (@p1).
            List<DataColumn> columns = row.Table.Columns.Cast<DataColumn>().Where(c => row[c] != DBNull.Value).ToList();
            string sql = "INSERT INTO \"" + tableName + "\" (" + string.Join(", ", columns.Select(c => "\"" + c.ColumnName + "\""))
                + ") VALUES (" + string.Join(", ", columns.Select(c => "@p" + c.Ordinal)) + ")";
            return Execute(row, columns, sql, connection, transaction);
        }

        /// <summary>
        /// Writes every column of the row back to the record with the same primary key.
        /// </summary>
        private static bool Update(DataRow row, string tableName, NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            // This reads the primary key column's name from the PostgreSQL catalogs; the quoted
            // table name cast to regclass identifies the table. ExecuteScalar takes the first name
            // returned, so the WHERE uses a single key column.
            NpgsqlCommand keyCommand = DataAccess.CreateCommand(connection, "SELECT a.attname FROM pg_index i JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY(i.indkey) WHERE i.indrelid = @table::regclass AND i.indisprimary", new object[] { "table", "\"" + tableName + "\"" });
            keyCommand.Transaction = transaction;
            DataColumn key = row.Table.Columns[keyCommand.ExecuteScalar().ToString()];
            // Every column other than the key is written. DBNull values are bound as DBNull, so
            // those fields are set to null.
            List<DataColumn> columns = row.Table.Columns.Cast<DataColumn>().Where(c => c != key).ToList();
            string sql = "UPDATE \"" + tableName + "\" SET " + string.Join(", ", columns.Select(c => "\"" + c.ColumnName + "\" = @p" + c.Ordinal))
                + " WHERE \"" + key.ColumnName + "\" = @p" + key.Ordinal;
            // The key is added after the SQL is built, so it is bound as a parameter without
            // appearing in the SET list.
            columns.Add(key);
            return Execute(row, columns, sql, connection, transaction);
        }

        private static bool Execute(DataRow row, List<DataColumn> columns, string sql, NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            NpgsqlCommand command = DataAccess.CreateCommand(connection, sql, columns.SelectMany(c => new object[] { "p" + c.Ordinal, row[c] }).ToArray());
            command.Transaction = transaction;
            // ExecuteNonQuery returns the number of affected rows. An INSERT that fails or an
            // UPDATE that finds no record with the key gives a result other than 1, so the method
            // returns false.
            return command.ExecuteNonQuery() == 1;
        }

        /// <summary>
        /// A transaction on a connection of its own, which it closes once it is committed or
        /// rolled back; from then on Connection is null.
        /// </summary>
        private class OwnedTransaction : DbTransaction
        {
            /// <summary>
            /// The connection is kept separately because Inner.Connection is null after commit or
            /// rollback, and Close still needs it.
            /// </summary>
            internal readonly NpgsqlConnection NpgsqlConnection;
            internal readonly NpgsqlTransaction Inner;

            internal OwnedTransaction(NpgsqlConnection connection)
            {
                NpgsqlConnection = connection;
                Inner = connection.BeginTransaction();
            }

            protected override DbConnection DbConnection
            {
                get { return Inner.Connection; }
            }

            public override IsolationLevel IsolationLevel
            {
                get { return Inner.IsolationLevel; }
            }

            public override void Commit()
            {
                // The finally block closes the connection even when Commit throws.
                try { Inner.Commit(); }
                finally { NpgsqlConnection.Close(); }
            }

            public override void Rollback()
            {
                try { Inner.Rollback(); }
                finally { NpgsqlConnection.Close(); }
            }
        }
    }
}
