// Stand-in for Microsoft SQL Server Compact's connection, transaction, connection string builder and
// replication object, doing their work over SQLite (Mono.Data.Sqlite).
using System;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        private string m_sConnectionString;
        private SqliteConnection m_sqliteConnection = null;

        public SqlCeConnection(string sConnectionString)
        {
            m_sConnectionString = sConnectionString;
        }

        /// <summary>
        /// Here the connection string can only be read. SQL Server Compact's ConnectionString can
        /// also be set while the connection is closed.
        /// </summary>
        public string ConnectionString
        {
            get { return m_sConnectionString; }
        }

        public ConnectionState State
        {
            get { return m_sqliteConnection == null ? ConnectionState.Closed : m_sqliteConnection.State; }
        }

        internal SqliteConnection Inner
        {
            get { return m_sqliteConnection; }
        }

        /// <summary>
        /// Opens the file that Data Source names. Unlike SQLite, a missing file is an error, and a
        /// file that is not a database fails here rather than at its first command.
        /// </summary>
        public void Open()
        {
            string _sFile = new SqlCeConnectionStringBuilder(m_sConnectionString).FilePath;
            if (!File.Exists(_sFile))
                throw new SqlCeException("The database file cannot be found: " + _sFile);
            SqliteConnectionStringBuilder _sqliteBuilder = new SqliteConnectionStringBuilder();
            _sqliteBuilder.DataSource = _sFile;
            m_sqliteConnection = new SqliteConnection(_sqliteBuilder.ConnectionString);
            try
            {
                SqlCeException.Run(() =>
                {
                    m_sqliteConnection.Open();
                    using (SqliteCommand _sqlCommand = new SqliteCommand("SELECT count(*) FROM sqlite_master", m_sqliteConnection))
                        return _sqlCommand.ExecuteScalar();
                });
            }
            catch (SqlCeException)
            {
                Close();
                throw;
            }
        }

        public void Close()
        {
            if (m_sqliteConnection != null)
            {
                m_sqliteConnection.Dispose();
                m_sqliteConnection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(SqlCeException.Run(() => m_sqliteConnection.BeginTransaction()));
        }
    }

    public class SqlCeTransaction
    {
        internal SqliteTransaction Inner { get; private set; }

        internal SqlCeTransaction(SqliteTransaction sqliteTransaction)
        {
            Inner = sqliteTransaction;
        }

        public void Commit()
        {
            SqlCeException.Run(() => { Inner.Commit(); return 0; });
        }

        public void Rollback()
        {
            SqlCeException.Run(() => { Inner.Rollback(); return 0; });
        }
    }

    public class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        private const string DATA_SOURCE = "Data Source";
        private const string DATA_DIRECTORY = "|DataDirectory|";

        public SqlCeConnectionStringBuilder(string sConnectionString)
        {
            ConnectionString = sConnectionString;
        }

        public string DataSource
        {
            get { return ContainsKey(DATA_SOURCE) ? (string)this[DATA_SOURCE] : string.Empty; }
            set { this[DATA_SOURCE] = value; }
        }

        /// <summary>
        /// The file that DataSource names: |DataDirectory| stands for the application domain's
        /// DataDirectory (else its base folder), and a backslash is a folder separator.
        /// </summary>
        internal string FilePath
        {
            get
            {
                string _sRetVal = DataSource.Replace('\\', Path.DirectorySeparatorChar);
                if (_sRetVal.StartsWith(DATA_DIRECTORY, StringComparison.OrdinalIgnoreCase))
                {
                    string _sDataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                    if (string.IsNullOrEmpty(_sDataDirectory))
                        _sDataDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    _sRetVal = Path.Combine(_sDataDirectory,
                        _sRetVal.Substring(DATA_DIRECTORY.Length).TrimStart(Path.DirectorySeparatorChar));
                }
                return _sRetVal;
            }
        }
    }

    public class SqlCeReplication : IDisposable
    {
        private string m_sSubscriberConnectionString;

        /// <summary>
        /// Reads back with the file path expanded, as the engine reports it.
        /// </summary>
        public string SubscriberConnectionString
        {
            get
            {
                SqlCeConnectionStringBuilder _builder = new SqlCeConnectionStringBuilder(m_sSubscriberConnectionString);
                _builder.DataSource = _builder.FilePath;
                return _builder.ConnectionString;
            }
            set { m_sSubscriberConnectionString = value; }
        }

        public void Dispose()
        { }
    }
}
