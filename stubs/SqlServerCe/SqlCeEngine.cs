// Stand-in for Microsoft SQL Server Compact's engine object: creates, shrinks, compacts and checks
// database files, over SQLite (Mono.Data.Sqlite).
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine : IDisposable
    {
        private string m_sConnectionString;

        public SqlCeEngine(string sConnectionString)
        {
            m_sConnectionString = sConnectionString;
        }

        /// <summary>
        /// Creates the empty database file; it must not exist yet.
        /// </summary>
        public void CreateDatabase()
        {
            string _sFile = new SqlCeConnectionStringBuilder(m_sConnectionString).FilePath;
            if (File.Exists(_sFile))
                throw new SqlCeException("The database file already exists: " + _sFile);
            SqliteConnectionStringBuilder _sqliteBuilder = new SqliteConnectionStringBuilder();
            _sqliteBuilder.DataSource = _sFile;
            SqlCeException.Run(() =>
            {
                using (SqliteConnection _sqliteConnection = new SqliteConnection(_sqliteBuilder.ConnectionString))
                    _sqliteConnection.Open();
                return 0;
            });
        }

        public void Shrink()
        {
            Vacuum();
        }

        /// <summary>
        /// Only compaction in place (a null destination) is done here.
        /// </summary>
        public void Compact(string sDestinationConnectionString)
        {
            if (sDestinationConnectionString != null)
                throw new NotSupportedException("Only compaction in place is supported.");
            Vacuum();
        }

        /// <summary>
        /// A database of this engine needs no upgrade; any other file fails to open.
        /// </summary>
        public void Upgrade(string sDestinationConnectionString)
        {
            using (SqlCeConnection _sqlConnection = new SqlCeConnection(m_sConnectionString))
                _sqlConnection.Open();
        }

        public void Dispose()
        { }

        private void Vacuum()
        {
            using (SqlCeConnection _sqlConnection = new SqlCeConnection(m_sConnectionString))
            {
                _sqlConnection.Open();
                new SqlCeCommand("VACUUM", _sqlConnection).ExecuteNonQuery();
            }
        }
    }
}
