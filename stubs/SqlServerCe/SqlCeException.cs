// Stand-in for Microsoft SQL Server Compact's exceptions: every SQLite error comes out as one of these.
using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        public SqlCeException(string sMessage, Exception innerException = null)
            : base(sMessage, innerException)
        { }

        /// <summary>
        /// Runs a SQLite call and turns its errors into the engine's own exceptions.
        /// </summary>
        internal static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (SqliteException ex)
            {
                if (ex.ErrorCode == SQLiteErrorCode.NotADatabase)
                    throw new SqlCeInvalidDatabaseFormatException(ex.Message, ex);
                throw new SqlCeException(ex.Message, ex);
            }
        }
    }

    public class SqlCeInvalidDatabaseFormatException : SqlCeException
    {
        public SqlCeInvalidDatabaseFormatException(string sMessage, Exception innerException)
            : base(sMessage, innerException)
        { }
    }
}
