using System;
using System.Data.SqlServerCe;
using System.Text.RegularExpressions;

namespace TalvoLor
{
    /// <summary>
    /// Runs the versioned database scripts on one connection.
    /// </summary>
    public class SQLCEProxy : IDisposable
    {
        private SqlCeConnection m_sqlConnection;

        public SQLCEProxy(string sConnectionString)
        {
            m_sqlConnection = new SqlCeConnection(sConnectionString);
        }

        /// <summary>
        /// Runs the script's statements, separated by lines that hold only GO, in one transaction.
        /// A failing statement is passed over when continueOnError; otherwise the script stops there
        /// and nothing of it stays. Returns whether every statement ran.
        /// </summary>
        public bool RunScript(string sScript, bool continueOnError)
        {
            bool _retVal = true;
            m_sqlConnection.Open();
            SqlCeTransaction _sqlTransaction = m_sqlConnection.BeginTransaction();
            foreach (string _sStatement in Regex.Split(sScript, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (_sStatement.Trim().Length == 0)
                    continue;
                try
                {
                    SqlCeCommand _sqlCommand = new SqlCeCommand(_sStatement, m_sqlConnection);
                    _sqlCommand.Transaction = _sqlTransaction;
                    _sqlCommand.ExecuteNonQuery();
                }
                catch (SqlCeException)
                {
                    _retVal = false;
                    if (!continueOnError)
                    {
                        _sqlTransaction.Rollback();
                        m_sqlConnection.Close();
                        return _retVal;
                    }
                }
            }
            _sqlTransaction.Commit();
            m_sqlConnection.Close();
            return _retVal;
        }

        public void Dispose()
        {
            m_sqlConnection.Dispose();
        }
    }
}
