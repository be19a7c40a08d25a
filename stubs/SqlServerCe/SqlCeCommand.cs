// Stand-in for Microsoft SQL Server Compact's command, parameters, data reader and result set, doing
// their work over SQLite (Mono.Data.Sqlite). Values always reach SQLite as parameters.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum ResultSetOptions
    {
        Scrollable
    }

    public class SqlCeParameter
    {
        public SqlCeParameter(string sParameterName, SqlDbType dbType)
        {
            // The dbType argument is ignored and the value goes to SQLite as given. SQL Server
            // Compact keeps the parameter's SqlDbType and converts the value to it.
            ParameterName = sParameterName;
        }

        public string ParameterName { get; private set; }
        public object Value { get; set; }
    }

    public class SqlCeParameterCollection
    {
        private List<SqlCeParameter> m_parameters = new List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter parameter)
        {
            m_parameters.Add(parameter);
            return parameter;
        }

        public SqlCeParameter this[string sParameterName]
        {
            get { return m_parameters.Find(p => p.ParameterName == sParameterName); }
        }

        internal IEnumerable<SqlCeParameter> Items
        {
            get { return m_parameters; }
        }
    }

    public class SqlCeCommand : IDisposable
    {
        public SqlCeCommand()
        {
            Parameters = new SqlCeParameterCollection();
        }

        public SqlCeCommand(string sCommandText, SqlCeConnection connection)
            : this()
        {
            CommandText = sCommandText;
            Connection = connection;
        }

        public SqlCeConnection Connection { get; set; }
        public SqlCeTransaction Transaction { get; set; }
        public string CommandText { get; set; }
        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return SqlCeException.Run(() => { using (SqliteCommand _cmd = CreateSqliteCommand()) return _cmd.ExecuteNonQuery(); });
        }

        public object ExecuteScalar()
        {
            return SqlCeException.Run(() => { using (SqliteCommand _cmd = CreateSqliteCommand()) return _cmd.ExecuteScalar(); });
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(SqlCeException.Run(() => CreateSqliteCommand().ExecuteReader(CommandBehavior.Default)));
        }

        /// <summary>
        /// The rows are read at once, so the result set can go back to its first row.
        /// </summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            // The options argument is ignored. In SQL Server Compact it chooses a live cursor's
            // scrolling and updating, whereas this stub always returns a copy that can only be
            // read.
            SqlCeResultSet _retVal = new SqlCeResultSet();
            SqlCeDataReader _reader = ExecuteReader();
            while (_reader.Read())
            {
                object[] _values = new object[_reader.FieldCount];
                for (int i = 0; i < _values.Length; i++)
                    _values[i] = _reader[i];
                _retVal.Rows.Add(_values);
            }
            _reader.Close();
            return _retVal;
        }

        public void Dispose()
        { }

        private SqliteCommand CreateSqliteCommand()
        {
            SqliteCommand _retVal = new SqliteCommand(CommandText, Connection.Inner);
            if (Transaction != null)
                _retVal.Transaction = Transaction.Inner;
            foreach (SqlCeParameter _parameter in Parameters.Items)
                _retVal.Parameters.Add(new SqliteParameter(_parameter.ParameterName, _parameter.Value ?? DBNull.Value));
            return _retVal;
        }
    }

    public class SqlCeDataReader
    {
        private SqliteDataReader m_reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            m_reader = reader;
        }

        public object this[int iOrdinal]
        {
            get { return SqlCeException.Run(() => m_reader.GetValue(iOrdinal)); }
        }

        public int FieldCount
        {
            get { return m_reader.FieldCount; }
        }

        public bool Read()
        {
            return SqlCeException.Run(() => m_reader.Read());
        }

        public void Close()
        {
            m_reader.Close();
        }
    }

    public class SqlCeResultSet
    {
        internal List<object[]> Rows = new List<object[]>();
        private int m_iPosition = -1;

        public bool ReadFirst()
        {
            m_iPosition = 0;
            return Rows.Count > 0;
        }

        public bool IsDBNull(int iOrdinal)
        {
            return Rows[m_iPosition][iOrdinal] is DBNull;
        }

        public double GetDouble(int iOrdinal)
        {
            return Convert.ToDouble(Rows[m_iPosition][iOrdinal]);
        }
    }
}
