/*
 * A data set with a single table of database versions, each row carrying that version's create
 * script and its script to the next version. Callers find one version's row by exact match, or get
 * the rows of a version range in ascending order so the upgrade scripts can be run one after
 * another.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace TalvoLor.Scripts
{
    /// <summary>
    /// The list of database versions with the create script of each and the script that upgrades it
    /// to the next version, read from DBVersionScripts_RES.DBVersionScripts_DATA.
    /// </summary>
    public class DBVersionScripts_DS : DataSet
    {
        public DBVersionScripts_DS()
        {
            // The table is created and added here, so DBVersionScripts is never null after
            // construction.
            DataSetName = "DBVersionScripts_DS";
            DBVersionScripts = new DBVersionScriptsDataTable();
            Tables.Add(DBVersionScripts);
        }

        public DBVersionScriptsDataTable DBVersionScripts { get; private set; }

        public class DBVersionScriptsDataTable : DataTable
        {
            public DBVersionScriptsDataTable()
                : base("DBVersionScripts")
            {
                // Version is a float, so rows are matched and sorted by that float value.
                Columns.Add("Version", typeof(float));
                Columns.Add("CreateScript", typeof(string));
                Columns.Add("UpgradeToNextVersion", typeof(string));
            }

            /// <summary>
            /// The row of exactly this version, else null.
            /// </summary>
            public DBVersionScriptsRow GetScriptsForVersion(float fVersion)
            {
                // The comparison is exact float equality. If several rows share a version, the
                // last one in row order is returned.
                DBVersionScriptsRow _retVal = null;
                foreach (DBVersionScriptsRow _row in Rows)
                {
                    if (_row.Version == fVersion)
                        _retVal = _row;
                }
                return _retVal;
            }

            /// <summary>
            /// The rows with fFromVersion &lt;= Version &lt; fToVersion, lowest version first.
            /// </summary>
            public DBVersionScriptsRow[] GetScriptsBetweenVersions(float fFromVersion, float fToVersion)
            {
                List<DBVersionScriptsRow> _retVal = new List<DBVersionScriptsRow>();
                // An empty filter with sort "Version ASC" gives every row in ascending version.
                // The range includes the lower bound and excludes the upper: from 1.0 to 1.2 over
                // rows 1.0, 1.1 and 1.2 returns 1.0 then 1.1.
                foreach (DBVersionScriptsRow _row in Select(string.Empty, "Version ASC"))
                {
                    if (_row.Version >= fFromVersion && _row.Version < fToVersion)
                        _retVal.Add(_row);
                }
                return _retVal.ToArray();
            }

            protected override Type GetRowType()
            {
                return typeof(DBVersionScriptsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DBVersionScriptsRow(builder);
            }
        }

        public class DBVersionScriptsRow : DataRow
        {
            internal DBVersionScriptsRow(DataRowBuilder builder)
                : base(builder)
            { }

            /// <summary>
            /// The getters cast directly, so a DBNull script column throws InvalidCastException;
            /// callers check IsCreateScriptNull or IsUpgradeToNextVersionNull first.
            /// </summary>
            public float Version
            {
                get { return (float)this["Version"]; }
            }

            public string CreateScript
            {
                get { return (string)this["CreateScript"]; }
            }

            public string UpgradeToNextVersion
            {
                get { return (string)this["UpgradeToNextVersion"]; }
            }

            public bool IsCreateScriptNull()
            {
                return IsNull("CreateScript");
            }

            public bool IsUpgradeToNextVersionNull()
            {
                return IsNull("UpgradeToNextVersion");
            }
        }
    }
}
