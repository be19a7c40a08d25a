using System;
using System.Data.SqlServerCe;
using System.IO;
using Xunit;

// The tests share the process-wide DataDirectory and DatabaseManager.Instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalvoLor.Tests
{
    /// <summary>
    /// Points DataDirectory at a fresh temporary folder and, when asked, lets DatabaseManager create
    /// the settings' database there.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "TalvoLorTests", Guid.NewGuid().ToString("N"));
        public readonly string ConnectionString = TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

        public TestDatabase(bool bCreate = true)
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            if (bCreate)
                Assert.Equal(DatabaseManager.VerificationResult.DatabaseCreated,
                    DatabaseManager.Instance.VerifyDatabase(ConnectionString, 0.019f));
        }

        public string FilePath
        {
            get { return Path.Combine(Folder, "CalbemexMapView.sdf"); }
        }

        /// <summary>
        /// Runs SQL with its values as @p0, @p1 ... and gives the first column of the first row.
        /// </summary>
        public object Scalar(string sSql, params object[] values)
        {
            using (SqlCeConnection _sqlConnection = new SqlCeConnection(ConnectionString))
            {
                _sqlConnection.Open();
                SqlCeCommand _sqlCommand = new SqlCeCommand(sSql, _sqlConnection);
                for (int i = 0; i < values.Length; i++)
                    _sqlCommand.Parameters.Add(new SqlCeParameter("@p" + i, System.Data.SqlDbType.Variant)).Value = values[i];
                return _sqlCommand.ExecuteScalar();
            }
        }

        public int Count(string sTable)
        {
            return Convert.ToInt32(Scalar("SELECT count(*) FROM " + sTable));
        }

        public void Dispose()
        {
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }
}
