// Stand-in for the OLE DB provider, which Mono does not implement: the members TAccess calls,
// handing the SQL to SQLite through Mono.Data.Sqlite. The connection string's Data Source names
// the database file; Provider is read past. Compiled into DBUtility only where the real provider
// is missing.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbException : DbException
    {
        public OleDbException(string message, Exception inner) : base(message, inner) { }
    }

    public class OleDbConnection : IDisposable
    {
        internal SqliteConnection Inner;
        public string ConnectionString { get; set; }

        public void Open()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            // Only Data Source is read from the connection string. The real OleDbConnection hands
            // the whole string, Provider included, to the named OLE DB provider.
            Inner = new SqliteConnection("Data Source=" + builder["Data Source"]);
            Inner.Open();
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction { Inner = Inner.BeginTransaction() };
        }

        public void Close()
        {
            if (Inner != null) Inner.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class OleDbTransaction
    {
        internal SqliteTransaction Inner;
        public void Commit() { Inner.Commit(); }
        public void Rollback() { Inner.Rollback(); }
    }

    /// <summary>Values in the order they are added: OLE DB binds by position, not by name.</summary>
    public class OleDbParameterCollection : List<object>
    {
        /// <summary>
        /// The name is ignored and nothing is returned, unlike System.Data.OleDb, whose
        /// AddWithValue returns the OleDbParameter it adds.
        /// </summary>
        public void AddWithValue(string name, object value)
        {
            Add(value);
        }
    }

    public class OleDbCommand : IDisposable
    {
        public OleDbCommand() { }
        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = ToSqlite())
            {
                return Run(() => cmd.ExecuteNonQuery());
            }
        }

        /// <summary>The n-th value goes to the n-th distinct @name of the statement.</summary>
        internal SqliteCommand ToSqlite()
        {
            SqliteCommand cmd = new SqliteCommand(CommandText, Connection.Inner);
            if (Transaction != null) cmd.Transaction = Transaction.Inner;
            List<string> names = new List<string>();
            foreach (Match m in Regex.Matches(CommandText, @"@\w+"))
            {
                if (names.Contains(m.Value)) continue;
                if (names.Count == Parameters.Count)
                    throw new OleDbException("No value given for one or more required parameters.", null);
                cmd.Parameters.AddWithValue(m.Value, Parameters[names.Count] ?? DBNull.Value);
                names.Add(m.Value);
            }
            return cmd;
        }

        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        /// <summary>
        /// This Dispose does nothing. The SqliteCommand that ExecuteNonQuery and Fill build is
        /// disposed there instead.
        /// </summary>
        public void Dispose() { }
    }

    public class OleDbDataAdapter : IDisposable
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(SelectCommand.ToSqlite()))
            {
                return OleDbCommand.Run(() => adapter.Fill(dataSet));
            }
        }

        public void Dispose() { }
    }
}
