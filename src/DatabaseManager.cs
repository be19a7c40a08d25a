/*
 * Checks a SQL Server Compact database file named by a connection string against an expected
 * schema version, and creates, rebuilds or upgrades it to match. VerifyDatabase stores the
 * connection string in a field that the private helpers and GetDatabaseVersion read, so it has to
 * run before those are used on the instance. Creation and upgrade scripts are looked up by version
 * in an XML dataset, their text is taken from a resource manager, and they are run through
 * SQLCEProxy. CleanupDatabase stands apart and uses the connection string from application
 * settings instead.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlServerCe;
using TalvoLor.Scripts;

namespace TalvoLor
{
    public class DatabaseManager
    {
        #region VerificationResult
        /// <summary>
        /// DatabaseNotFound is returned only when the file was missing and creating it then failed.
        /// Failed covers an existing file that could not be rebuilt or an upgrade whose version
        /// check did not match.
        /// </summary>
        public enum VerificationResult
        {
            Failed,
            DatabaseNotFound,
            EqualVersion,
            NewerVersion,
            OlderVersionUpgraded,
            DatabaseCreated
        }
        #endregion VerificationResult

        #region DatabaseProperties
        /// <summary>
        /// Names stored in the Property column of the DatabaseInfo table.
        /// </summary>
        public static class DatabaseProperties
        {
            public const string Version = "Version";
        }
        #endregion DatabaseProperties

        #region Public Access
        /// <summary>
        /// The constructor is private, so this field holds the only instance.
        /// </summary>
        public static readonly DatabaseManager Instance = new DatabaseManager();

        private DatabaseManager()
        { }
        #endregion Public Access

        #region Member Variables
        /// <summary>
        /// Set by each VerifyDatabase call and read by the helpers that open the database; the
        /// connection-string parsers and CleanupDatabase do not use it.
        /// </summary>
        private string m_sConnectionString = null;
        #endregion Member Variables

        #region Public Functions
        /// <summary>
        /// The version comparison uses exact float equality. For example, with a current version of
        /// 1.3, a stored 1.3 gives EqualVersion, a stored 1.4 gives NewerVersion and leaves the
        /// file untouched, and a stored 1.2 runs the upgrade scripts.
        /// </summary>
        public VerificationResult VerifyDatabase(string sConnectionString, float fCurrentVersion)
        {
            VerificationResult _retVal = VerificationResult.Failed;
            m_sConnectionString = sConnectionString;
            if (!VerifyDatabaseExists())
            {
                _retVal = VerificationResult.DatabaseNotFound;
                if (CreateDatabase(fCurrentVersion))
                    _retVal = VerificationResult.DatabaseCreated;
            }
            else
            {
                // The file is opened once before validation to detect an older engine format.
                // SqlCeInvalidDatabaseFormatException triggers an in-place format upgrade. Other
                // SqlCeExceptions are ignored here because ValidateDatabase opens the file again
                // and decides the outcome.
                using (SqlCeConnection _sqlConnection = new SqlCeConnection(
                    this.m_sConnectionString))
                {
                    try
                    {
                        _sqlConnection.Open();
                    }
                    catch(System.Data.SqlServerCe.SqlCeInvalidDatabaseFormatException)
                    {
                       upgradeCeDatabaseVersion(this.m_sConnectionString);
                    }
                    catch(System.Data.SqlServerCe.SqlCeException)
                    {
                    }
                }
                // The file is treated as invalid when it cannot be opened, when drawing_type is
                // missing, or when that table has no rows. It is then renamed to a backup and
                // created again. If the backup or creation fails, the result stays Failed.
                if (!ValidateDatabase())
                {
                    if (deleteDatabase(this.m_sConnectionString) && CreateDatabase(fCurrentVersion))
                        _retVal = VerificationResult.DatabaseCreated;
                }
                else
                {
                    // GetDatabaseVersion returns 0 on any read or parse failure. A valid file
                    // without a readable version row is therefore compared as version 0 and
                    // upgraded from there when the current version is positive.
                    float _fDatabaseVersion = GetDatabaseVersion();
                    if (_fDatabaseVersion == fCurrentVersion)
                        _retVal = VerificationResult.EqualVersion;
                    else if (_fDatabaseVersion > fCurrentVersion)
                        _retVal = VerificationResult.NewerVersion;
                    else
                    {
                        // Success is judged by UpgradeDatabase reading the version back after the
                        // scripts run, not by the scripts' own results.
                        if (UpgradeDatabase(_fDatabaseVersion, fCurrentVersion)) _retVal = VerificationResult.OlderVersionUpgraded;
                    }
                }
            }

            return _retVal;
        }

        #region File Maintenance
        /// <summary>
        /// Shrink reclaims empty pages, then Compact(null) rebuilds the file named in the settings
        /// connection string. Any exception, including a missing setting, yields false.
        /// </summary>
        public bool CleanupDatabase()
        {
            try
            {
                using (SqlCeEngine _sqlEngine = new SqlCeEngine(Properties.Settings.Default["DatabaseConnectionString"].ToString()))
                {
                    _sqlEngine.Shrink();
                    _sqlEngine.Compact(null);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion File Maintenance
        #endregion Public Functions
        /// <summary>
        /// The same connection string is passed as both source and destination. Errors are
        /// swallowed, so VerifyDatabase relies on ValidateDatabase to notice a file that still
        /// cannot be opened.
        /// </summary>
        private void upgradeCeDatabaseVersion(string connectionString)
        {
            try
            {
                using (SqlCeEngine _sqlCeEngine = new SqlCeEngine(connectionString))
                {
                    _sqlCeEngine.Upgrade(connectionString);
                }
            }
            catch (Exception)
            {
            }
        }
        #region Private Functions (Utility)

        #region Database Creation
        /// <summary>
        /// Only checks that the Data Source file exists on disk. The connection object is used just
        /// to read its ConnectionString back for parsing and is never opened.
        /// </summary>
        private bool VerifyDatabaseExists()
        {
            bool _retVal = false;
            try
            {
                using (SqlCeConnection _sqlConnection = new SqlCeConnection(
                    this.m_sConnectionString))
                {
                    string _sFileName = this.GetFileFromConnectionString(_sqlConnection.ConnectionString);
                    if (File.Exists(_sFileName))
                        _retVal = true;
                }

                return _retVal;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Renames the file with ".backup." and a timestamp in yyyy_MM_dd_HH_mm_ss form appended.
        /// It returns true when no file exists, and false on any exception.
        /// </summary>
        private bool deleteDatabase(string connectionString)
        {
            bool _retVal = true;
            try
            {
                using (SqlCeConnection _sqlConnection = new SqlCeConnection(
                    connectionString))
                {
                    string _sFileName = this.GetFileFromConnectionString(_sqlConnection.ConnectionString);
                    if (File.Exists(_sFileName))
                    {
                        File.Move(_sFileName, _sFileName + ".backup." + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
                        File.Delete(_sFileName);
                    }
                }
            }
            catch (Exception )
            {
                _retVal = false;
            }

            return _retVal;
        }

        /// <summary>
        /// A failing query is caught inside the using block, which still disposes the connection. A
        /// failure to open falls to the outer catch. The count is converted with the invariant
        /// culture and must be above zero.
        /// </summary>
        private bool ValidateDatabase()
        {
            bool _retVal = false;
            try
            {
                using (SqlCeConnection _sqlConnection = new SqlCeConnection(
                    this.m_sConnectionString))
                {
                    _sqlConnection.Open();
                    SqlCeCommand _sqlCmd = new SqlCeCommand(
                        "SELECT count(*) FROM drawing_type", _sqlConnection);
                    try
                    {
                        object _objResult = _sqlCmd.ExecuteScalar();
                        if (_objResult != null &&
                            Convert.ToInt32(_objResult, System.Globalization.CultureInfo.InvariantCulture) > 0)
                            _retVal = true;
                    }
                    catch (System.Data.SqlServerCe.SqlCeException)
                    { }
                }
            }
            catch (Exception)
            {
                _retVal = false;
            }

            return _retVal;
        }

        /// <summary>
        /// Creates the folder and an empty file when absent, then runs the CreateScript resource
        /// named for the current version with the continue-on-error flag set. It still returns true
        /// when no script row exists for that version.
        /// </summary>
        private bool CreateDatabase(float fCurrentVersion)
        {
            bool _retVal = false;
            try
            {
                using (SqlCeConnection _sqlConnection = new SqlCeConnection(
                    this.m_sConnectionString))
                {
                    string _sPath = GetPathFromConnectionString(_sqlConnection.ConnectionString);
                    if (!Directory.Exists(_sPath))
                        Directory.CreateDirectory(_sPath);
                    if (!File.Exists(GetFileFromConnectionString(_sqlConnection.ConnectionString)))
                    {
                        using (SqlCeEngine _sqlEngine = new SqlCeEngine(
                            this.m_sConnectionString))
                        {
                            _sqlEngine.CreateDatabase();
                        }
                    }
                }
                DBVersionScripts_DS.DBVersionScriptsRow _rowScript = GetScriptData().DBVersionScripts.GetScriptsForVersion(fCurrentVersion);
                if (_rowScript != null &&
                    !_rowScript.IsCreateScriptNull())
                {
                    using (SQLCEProxy _sqlProxy = new SQLCEProxy(m_sConnectionString))
                        _sqlProxy.RunScript(DBVersionScripts_RES.
                            ResourceManager.GetString(_rowScript.CreateScript), true);
                }
                _retVal = true;
            }
            catch (Exception )
            {
                _retVal = false;
            }
            return _retVal;
        }

        /// <summary>
        /// Returns the Data Source of the string after it has passed through
        /// GetFullConnectionString.
        /// </summary>
        public string GetFileFromConnectionString(string connectionString)
        {
            SqlCeConnectionStringBuilder _connectionBuilder = new SqlCeConnectionStringBuilder(this.GetFullConnectionString(connectionString));
            return _connectionBuilder.DataSource;
        }
        public string GetPathFromConnectionString(string connectionString)
        {
            SqlCeConnectionStringBuilder _connectionBuilder = new SqlCeConnectionStringBuilder(this.GetFullConnectionString(connectionString));
            return Path.GetDirectoryName(_connectionBuilder.DataSource);
        }
        /// <summary>
        /// Assigns the string to a SqlCeReplication object's SubscriberConnectionString and returns
        /// what that property then reports. The file and path helpers parse that form rather than
        /// the raw input.
        /// </summary>
        public string GetFullConnectionString(string connectionString)
        {
            string _sRetVal;
            using (SqlCeReplication _cerep = new SqlCeReplication())
            {
                _cerep.SubscriberConnectionString = connectionString;
                _sRetVal = _cerep.SubscriberConnectionString;
            }
            return _sRetVal;
        }
        #endregion Database Creation

        #region Database Upgrading
        public float GetDatabaseVersion()
        {
            float _fRetVal = 0;
            try
            {
                using (SqlCeConnection _sqlConnection = new SqlCeConnection(
                    this.m_sConnectionString))
                {
                    SqlCeCommand _sqlCommand = _sqlConnection.CreateCommand();

                    // Selects the Version value with the latest CreateDate. If several rows share
                    // that date, ExecuteScalar returns the first one.
                    _sqlCommand.CommandText = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
                        SELECT
                            Value
                        FROM
                            DatabaseInfo
                        WHERE
                            Property = '{0}'
                            AND
                            CreateDate IN (
                                SELECT
                                    MAX(CreateDate)
                                FROM
                                    DatabaseInfo
                                WHERE
                                    Property = '{0}')",
                        DatabaseProperties.Version);
                    _sqlConnection.Open();
                    // A non-string or missing value becomes null through "as", so TryParse fails
                    // and 0 is returned. NumberStyles.Any allows thousands separators, so "1.5"
                    // parses as 1.5 but "1,5" parses as 15.
                    if (!float.TryParse(_sqlCommand.ExecuteScalar() as string,
                        System.Globalization.NumberStyles.Any,
                        System.Globalization.NumberFormatInfo.InvariantInfo,
                        out _fRetVal))
                        _fRetVal = 0;
                }
            }
            catch (Exception)
            {
                _fRetVal = 0;
            }
            return _fRetVal;
        }
        /// <summary>
        /// Runs each row's UpgradeToNextVersion resource in the order GetScriptsBetweenVersions
        /// returns them. Rows whose name is null or empty are skipped, and each script gets its own
        /// proxy.
        /// </summary>
        private bool UpgradeDatabase(float fDatabaseVersion, float fCurrentVersion)
        {
            bool _retVal = false;
            DBVersionScripts_DS.DBVersionScriptsRow[] _rowScripts = GetScriptData().DBVersionScripts.GetScriptsBetweenVersions(fDatabaseVersion, fCurrentVersion);
            foreach (DBVersionScripts_DS.DBVersionScriptsRow _rowScript in _rowScripts)
            {
                if (!_rowScript.IsUpgradeToNextVersionNull() &&
                    _rowScript.UpgradeToNextVersion.Length > 0)
                {
                    using (SQLCEProxy _sqlProxy = new SQLCEProxy(m_sConnectionString))
                    {
                        bool continueOnError = true;
                        // Only the script with this exact name runs with continueOnError set to
                        // false; every other upgrade script runs with it set to true.
                        if (_rowScript.UpgradeToNextVersion.Equals("Update_0_016_to_0_017"))
                        {
                            continueOnError = false;
                        }

                        _sqlProxy.RunScript(DBVersionScripts_RES.
                            ResourceManager.GetString(_rowScript.UpgradeToNextVersion), continueOnError);
                    }
                }
            }
            // Exact float equality again: if the last script leaves a version string that parses
            // to a different float, the method returns false even though the scripts ran.
            if (GetDatabaseVersion() == fCurrentVersion)
                _retVal = true;

            return _retVal;
        }

        /// <summary>
        /// Reads the dataset from an XML string resource. If reading fails, the dataset is cleared,
        /// so the lookups in CreateDatabase and UpgradeDatabase see no rows.
        /// </summary>
        private DBVersionScripts_DS GetScriptData()
        {
            DBVersionScripts_DS _retVal = new DBVersionScripts_DS();
            try
            {
                using (StringReader _strReader = new StringReader(
                    DBVersionScripts_RES.DBVersionScripts_DATA))
                {
                    _retVal.ReadXml(_strReader);
                }
            }
            catch (Exception )
            {
                _retVal.Clear();
            }
            return _retVal;
        }
        #endregion Database Upgrading
        #endregion Private Functions (Utility)
    }
}
