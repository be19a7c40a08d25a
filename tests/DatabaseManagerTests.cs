/*
 * Tests the shared DatabaseManager instance and SQLCEProxy against TestDatabase files. The cases
 * cover creating every table at a version, comparing versions, upgrading through update scripts,
 * backing up and recreating a damaged file, cleanup, running scripts split by GO lines, and
 * choosing update scripts by version range. GetDatabaseVersion takes no connection string, yet the
 * tests expect it to report the TestDatabase's version.
 */
using System;
using System.IO;
using TalvoLor.Scripts;
using Xunit;
using Result = TalvoLor.DatabaseManager.VerificationResult;

namespace TalvoLor.Tests
{
    public class DatabaseManagerTests
    {
        /// <summary>
        /// One static instance serves every test in the class.
        /// </summary>
        private static readonly DatabaseManager Manager = DatabaseManager.Instance;

        [Fact]
        public void VerifyDatabase_MissingFileAndFolder_CreatesEveryTableAtTheVersionAsked()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                // A new TestDatabase is expected to be at 0.019, the same float literal as here,
                // so exact equality holds.
                Assert.Equal(0.019f, Manager.GetDatabaseVersion());
                foreach (string _sTable in new[] { "marker_type", "site", "location", "image", "keyword",
                    "keyword_possible_value", "image_keyword", "image_keyword_chosen_value", "drawing", "drawing_point", "user_pref" })
                    Assert.Equal(0, _db.Count(_sTable));
                Assert.Equal("Polygon", _db.Scalar("SELECT name FROM drawing_type WHERE drawing_type_id = 2"));
                // drawing_type is the one table created with rows: two of them, id 2 being
                // "Polygon".
                Assert.Equal(2, _db.Count("drawing_type"));
            }
        }

        [Fact]
        public void VerifyDatabase_SameVersionIsEqual_StoredNewerIsLeftAlone()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                Assert.Equal(Result.EqualVersion, Manager.VerifyDatabase(_db.ConnectionString, 0.019f));
                // The stored 0.019 is newer than the 0.018 asked for. This gives NewerVersion, and
                // the next line shows the version is not lowered.
                Assert.Equal(Result.NewerVersion, Manager.VerifyDatabase(_db.ConnectionString, 0.018f));
                Assert.Equal(0.019f, Manager.GetDatabaseVersion());
            }
        }

        [Theory]
        [InlineData(0.016f)]
        [InlineData(0.004f)]
        public void VerifyDatabase_OlderVersion_RunsTheUpdateScripts(float fOldVersion)
        {
            // The first verify creates the file at the old version, and the second upgrades it to
            // 0.019. A version close to 0.019 and one far from it both get there.
            using (TestDatabase _db = new TestDatabase(false))
            {
                Assert.Equal(Result.DatabaseCreated, Manager.VerifyDatabase(_db.ConnectionString, fOldVersion));
                Assert.Equal(fOldVersion, Manager.GetDatabaseVersion());

                Assert.Equal(Result.OlderVersionUpgraded, Manager.VerifyDatabase(_db.ConnectionString, 0.019f));
                Assert.Equal(0.019f, Manager.GetDatabaseVersion());
            }
        }

        [Theory]
        [InlineData("not a database")]
        [InlineData("DELETE FROM drawing_type")]
        public void VerifyDatabase_InvalidFile_IsBackedUpAndCreatedAgain(string sDamage)
        {
            using (TestDatabase _db = new TestDatabase())
            {
                if (sDamage.StartsWith("DELETE"))
                    _db.Scalar(sDamage);
                else
                    File.WriteAllText(_db.FilePath, new string('x', 4096));

                Assert.Equal(Result.DatabaseCreated, Manager.VerifyDatabase(_db.ConnectionString, 0.019f));
                Assert.Equal(2, _db.Count("drawing_type"));
                string _sBackup = Assert.Single(Directory.GetFiles(_db.Folder, "CalbemexMapView.sdf.backup.*"));
                // The backup keeps the file name and adds ".backup." with a time stamp of six
                // underscore-separated numeric fields.
                Assert.Matches(@"\.backup\.\d{4}_\d{2}_\d{2}_\d{2}_\d{2}_\d{2}$", _sBackup);
            }
        }

        [Fact]
        public void CleanupDatabase_TrueOnTheSettingsDatabase_FalseWithoutFile()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                Assert.True(Manager.CleanupDatabase());
                Assert.Equal(2, _db.Count("drawing_type"));
                File.Delete(_db.FilePath);
                // With the file gone, cleanup returns false and does not create the file again.
                Assert.False(Manager.CleanupDatabase());
                Assert.False(File.Exists(_db.FilePath));
            }
        }

        [Fact]
        public void RunScript_StopsAndRollsBack_OrGoesOnWhenAsked()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                // Three statements split by GO lines, and the second fails. The last separator is
                // a lowercase go, so separators match regardless of case. If it did not, the third
                // statement would fail too, and the continue case below would count 1, not 2.
                string _sScript = "INSERT INTO marker_type (marker_type_id, name) VALUES (1, 'a')\nGO\n"
                    + "INSERT INTO no_such_table VALUES (1)\nGO\n"
                    + "INSERT INTO marker_type (marker_type_id, name) VALUES (2, 'b')\ngo\n";
                using (SQLCEProxy _proxy = new SQLCEProxy(_db.ConnectionString))
                {
                    // Stopping at the failure also rolls back the first insert, which leaves 0
                    // rows. Going on keeps the first and third inserts, 2 rows, but still returns
                    // false.
                    Assert.False(_proxy.RunScript(_sScript, false));
                    Assert.Equal(0, _db.Count("marker_type"));

                    Assert.False(_proxy.RunScript(_sScript, true));
                    Assert.Equal(2, _db.Count("marker_type"));
                }
            }
        }

        [Fact]
        public void GetScriptsBetweenVersions_FromIncluded_ToExcluded_LowestFirst()
        {
            DBVersionScripts_DS _scripts = new DBVersionScripts_DS();
            // Versions are added out of order, each row holding version, null and a script name.
            foreach (float _fVersion in new[] { 0.004f, 0.001f, 0.003f, 0.002f })
                _scripts.DBVersionScripts.Rows.Add(_fVersion, null, "Update_" + _fVersion);

            DBVersionScripts_DS.DBVersionScriptsRow[] _rows = _scripts.DBVersionScripts.GetScriptsBetweenVersions(0.002f, 0.004f);

            // From 0.002 to 0.004 gives 0.002 and 0.003 in ascending order. The lower bound is
            // included and the upper one is not.
            Assert.Equal(new[] { 0.002f, 0.003f }, Array.ConvertAll(_rows, r => r.Version));
            // A version with no row gives null rather than an exception.
            Assert.Null(_scripts.DBVersionScripts.GetScriptsForVersion(0.005f));
        }
    }
}
