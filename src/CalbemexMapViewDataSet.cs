/*
 * A typed data set with twelve tables, each given its columns and a primary key, linked by eleven
 * relations that join columns of the same name without constraints. The table adapters read these
 * tables from and write them to a SQL Server Compact database with SQL built from each DataTable's
 * name, column names and primary key, so those names must match the database. A Fill method passes
 * FillTable a WHERE filter whose @p0, @p1 placeholders take its arguments in order. Update turns
 * each changed row into an INSERT, UPDATE or DELETE and then accepts its changes. An adapter opens
 * the connection only when it is closed and closes only what it opened.
 */
namespace TalvoLor {
    using System;
    using System.Data;
    
    
    /// <summary>
    ///The typed part of the data set: its tables, rows and relations, kept to what its methods use.
    ///</summary>
    public partial class CalbemexMapViewDataSet {
        
        /// <summary>
        /// All tables are created and added before any relation, because Relations.Add needs both
        /// the parent and the child table to be in this data set already; the AddRange order also
        /// fixes each table's index in Tables.
        /// </summary>
        public CalbemexMapViewDataSet() {
            this.DataSetName = "CalbemexMapViewDataSet";
            this.Namespace = "http://tempuri.org/CalbemexMapViewDataSet.xsd";
            this.tableMarker_Type = new Marker_TypeDataTable();
            this.tableDrawing_Type = new Drawing_TypeDataTable();
            this.tableSite = new SiteDataTable();
            this.tableDrawing = new DrawingDataTable();
            this.tableDrawing_Point = new Drawing_PointDataTable();
            this.tableKeyword = new KeywordDataTable();
            this.tableKeyword_Possible_Value = new Keyword_Possible_ValueDataTable();
            this.tableLocation = new LocationDataTable();
            this.tableUser_Pref = new User_PrefDataTable();
            this.tableImage_Keyword = new Image_KeywordDataTable();
            this.tableImage_Keyword_Chosen_Value = new Image_Keyword_Chosen_ValueDataTable();
            this.tableImage = new ImageDataTable();
            this.Tables.AddRange(new DataTable[] { this.tableMarker_Type, this.tableDrawing_Type, this.tableSite,
                this.tableDrawing, this.tableDrawing_Point, this.tableKeyword, this.tableKeyword_Possible_Value,
                this.tableLocation, this.tableUser_Pref, this.tableImage_Keyword,
                this.tableImage_Keyword_Chosen_Value, this.tableImage });
            // Each relation joins the parent's and the child's column of the same name; for
            // example Image_Location_FK links Location.location_id to Image.location_id.
            this.relationFK_drawing_type_id = this.AddRelation("FK_drawing_type_id", this.tableDrawing_Type, this.tableDrawing, "drawing_type_id");
            this.relationDrawing_Site_FK = this.AddRelation("Drawing_Site_FK", this.tableSite, this.tableDrawing, "site_id");
            this.relationKeywordPossibleValue_Keyword_FK = this.AddRelation("KeywordPossibleValue_Keyword_FK", this.tableKeyword, this.tableKeyword_Possible_Value, "keyword_id");
            this.relationFK_drawing_id = this.AddRelation("FK_drawing_id", this.tableDrawing, this.tableDrawing_Point, "drawing_id");
            this.relationLocation_Marker_Type_FK = this.AddRelation("Location_Marker_Type_FK", this.tableMarker_Type, this.tableLocation, "marker_type_id");
            this.relationLocation_Site_FK = this.AddRelation("Location_Site_FK", this.tableSite, this.tableLocation, "site_id");
            this.relationImageKeyword_Keyword_FK = this.AddRelation("ImageKeyword_Keyword_FK", this.tableKeyword, this.tableImage_Keyword, "keyword_id");
            this.relationImageKeywordChosenValue_ImageKeyword_FK = this.AddRelation("ImageKeywordChosenValue_ImageKeyword_FK", this.tableImage_Keyword, this.tableImage_Keyword_Chosen_Value, "image_keyword_id");
            this.relationImageKeywordChosenValue_KeywordPossibleValue_FK = this.AddRelation("ImageKeywordChosenValue_KeywordPossibleValue_FK", this.tableKeyword_Possible_Value, this.tableImage_Keyword_Chosen_Value, "keyword_possible_value_id");
            this.relationImageKeyword_Image_FK = this.AddRelation("ImageKeyword_Image_FK", this.tableImage, this.tableImage_Keyword, "image_id");
            this.relationImage_Location_FK = this.AddRelation("Image_Location_FK", this.tableLocation, this.tableImage, "location_id");
        }
        
        /// <summary>
        ///A relation without constraints, so a child table loads without its parent.
        ///</summary>
        private DataRelation AddRelation(string name, DataTable parent, DataTable child, string column) {
            // Passing false means no unique or foreign key constraint is made, so deleting or
            // changing a parent row does not cascade to its children; reusing a relation name
            // makes Relations.Add throw.
            DataRelation relation = new DataRelation(name, parent.Columns[column], child.Columns[column], false);
            this.Relations.Add(relation);
            return relation;
        }
        
        /// <summary>
        /// Builds a complex type whose only particle is an xs:any in this data set's namespace, and
        /// adds the data set's full schema to xs only when no schema with that target namespace is
        /// there yet, so calling it twice on one set adds it once. A fresh data set is built just
        /// to read its namespace and schema.
        /// </summary>
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            CalbemexMapViewDataSet ds = new CalbemexMapViewDataSet();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (!xs.Contains(dsSchema.TargetNamespace)) {
                xs.Add(dsSchema);
            }
            return type;
        }
        
        /// <summary>
        ///Adds the columns, given as name and type pairs, and makes the named ones the primary key.
        ///</summary>
        private static void DefineColumns(DataTable table, string[] keys, params object[] columns) {
            // Reads the arguments two at a time as name and type; for Marker_Type the pairs
            // ("marker_type_id", int) and ("name", string) give two columns. An odd count throws
            // on the missing type.
            for (int i = 0; i < columns.Length; i += 2) {
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }
            // Every key name must be one of the columns just added. Setting PrimaryKey makes the
            // key unique, so a second row with the same key throws ConstraintException, and it is
            // what Rows.Find and LoadDataRow look rows up by.
            table.PrimaryKey = Array.ConvertAll(keys, key => table.Columns[key]);
        }
        
        public class Marker_TypeDataTable : DataTable {
            public Marker_TypeDataTable() : base("Marker_Type") {
                DefineColumns(this, new string[] { "marker_type_id" }, "marker_type_id", typeof(int), "name", typeof(string));
            }
        }
        
        public class Drawing_TypeDataTable : DataTable {
            public Drawing_TypeDataTable() : base("Drawing_Type") {
                DefineColumns(this, new string[] { "drawing_type_id" }, "drawing_type_id", typeof(int), "name", typeof(string));
            }
        }
        
        public class SiteDataTable : DataTable {
            public SiteDataTable() : base("Site") {
                DefineColumns(this, new string[] { "site_id" }, "site_id", typeof(string), "site_name", typeof(string),
                    "site_path", typeof(string), "online_last_pos_latitude", typeof(double), "online_last_pos_longitude", typeof(double),
                    "online_zoom_level", typeof(int), "online_maptype", typeof(string));
            }
            
            /// <summary>
            /// Returns null when no row has this site_id; the cast holds because this table builds
            /// SiteRow objects.
            /// </summary>
            public SiteRow FindBysite_id(string site_id) {
                return ((SiteRow)(this.Rows.Find(site_id)));
            }
            
            /// <summary>
            /// Together with NewRowFromBuilder this makes every row of the table a SiteRow,
            /// including rows made by Rows.Add(values) and by LoadDataRow.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(SiteRow);
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new SiteRow(builder);
            }
        }
        
        public class DrawingDataTable : DataTable {
            public DrawingDataTable() : base("Drawing") {
                DefineColumns(this, new string[] { "drawing_id" }, "drawing_id", typeof(string), "site_id", typeof(string),
                    "drawing_type_id", typeof(int), "line_color", typeof(string), "fill_color", typeof(string), "visible", typeof(bool));
            }
            
            public DrawingRow FindBydrawing_id(string drawing_id) {
                return ((DrawingRow)(this.Rows.Find(drawing_id)));
            }
            
            public DrawingRow NewDrawingRow() {
                return ((DrawingRow)(this.NewRow()));
            }
            
            public void AddDrawingRow(DrawingRow row) {
                this.Rows.Add(row);
            }
            
            protected override Type GetRowType() {
                return typeof(DrawingRow);
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new DrawingRow(builder);
            }
        }
        
        public class Drawing_PointDataTable : DataTable {
            public Drawing_PointDataTable() : base("Drawing_Point") {
                // A composite key: each point is unique by drawing and position, so more than one
                // drawing can each have a point 0, but one drawing cannot have two.
                DefineColumns(this, new string[] { "drawing_id", "point_order" }, "drawing_id", typeof(string), "point_order", typeof(int),
                    "latitude", typeof(double), "longitude", typeof(double));
            }
            
            protected override Type GetRowType() {
                return typeof(Drawing_PointRow);
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new Drawing_PointRow(builder);
            }
        }
        
        /// <summary>
        /// This table does not override the row type, so its rows are plain DataRow objects and are
        /// read through the column indexer.
        /// </summary>
        public class KeywordDataTable : DataTable {
            public KeywordDataTable() : base("Keyword") {
                DefineColumns(this, new string[] { "keyword_id" }, "keyword_id", typeof(string), "name", typeof(string),
                    "keyword_type", typeof(string), "hidden", typeof(bool));
            }
        }
        
        public class Keyword_Possible_ValueDataTable : DataTable {
            public Keyword_Possible_ValueDataTable() : base("Keyword_Possible_Value") {
                DefineColumns(this, new string[] { "keyword_possible_value_id" }, "keyword_possible_value_id", typeof(string),
                    "keyword_id", typeof(string), "possible_value", typeof(string));
            }
        }
        
        public class LocationDataTable : DataTable {
            public LocationDataTable() : base("Location") {
                DefineColumns(this, new string[] { "location_id" }, "location_id", typeof(string), "site_id", typeof(string),
                    "location_name", typeof(string), "latitude", typeof(double), "longitude", typeof(double), "marker_type_id", typeof(int));
            }
            
            public LocationRow FindBylocation_id(string location_id) {
                return ((LocationRow)(this.Rows.Find(location_id)));
            }
            
            protected override Type GetRowType() {
                return typeof(LocationRow);
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new LocationRow(builder);
            }
        }
        
        public class User_PrefDataTable : DataTable {
            public User_PrefDataTable() : base("User_Pref") {
                DefineColumns(this, new string[] { "user_id", "pref_name" }, "user_id", typeof(string), "pref_name", typeof(string),
                    "pref_value", typeof(string));
            }
        }
        
        public class Image_KeywordDataTable : DataTable {
            public Image_KeywordDataTable() : base("Image_Keyword") {
                DefineColumns(this, new string[] { "image_keyword_id" }, "image_keyword_id", typeof(string), "image_id", typeof(string),
                    "keyword_id", typeof(string));
            }
        }
        
        public class Image_Keyword_Chosen_ValueDataTable : DataTable {
            public Image_Keyword_Chosen_ValueDataTable() : base("Image_Keyword_Chosen_Value") {
                DefineColumns(this, new string[] { "image_keyword_id", "keyword_possible_value_id" }, "image_keyword_id", typeof(string),
                    "keyword_possible_value_id", typeof(string), "numeric_value", typeof(int));
            }
        }
        
        public class ImageDataTable : DataTable {
            public ImageDataTable() : base("Image") {
                DefineColumns(this, new string[] { "image_id" }, "image_id", typeof(string), "location_id", typeof(string),
                    "image_file_name", typeof(string), "image_create_date", typeof(DateTime), "last_updated", typeof(DateTime));
            }
        }
        
        /// <summary>
        /// The getters cast the stored value directly, so reading a column that holds DBNull throws
        /// InvalidCastException; a site added with only id, name and path has DBNull in all four of
        /// these.
        /// </summary>
        public class SiteRow : DataRow {
            internal SiteRow(DataRowBuilder rb) : base(rb) {
            }
            
            public double online_last_pos_latitude {
                get { return ((double)(this["online_last_pos_latitude"])); }
                set { this["online_last_pos_latitude"] = value; }
            }
            
            public double online_last_pos_longitude {
                get { return ((double)(this["online_last_pos_longitude"])); }
                set { this["online_last_pos_longitude"] = value; }
            }
            
            public int online_zoom_level {
                get { return ((int)(this["online_zoom_level"])); }
                set { this["online_zoom_level"] = value; }
            }
            
            public string online_maptype {
                get { return ((string)(this["online_maptype"])); }
                set { this["online_maptype"] = value; }
            }
        }
        
        /// <summary>
        /// Accessors for every Drawing column, each reading or writing the column of the same name;
        /// the same DBNull rule as SiteRow applies.
        /// </summary>
        public class DrawingRow : DataRow {
            internal DrawingRow(DataRowBuilder rb) : base(rb) {
            }
            
            public string drawing_id {
                get { return ((string)(this["drawing_id"])); }
                set { this["drawing_id"] = value; }
            }
            
            public string site_id {
                get { return ((string)(this["site_id"])); }
                set { this["site_id"] = value; }
            }
            
            public int drawing_type_id {
                get { return ((int)(this["drawing_type_id"])); }
                set { this["drawing_type_id"] = value; }
            }
            
            public string line_color {
                get { return ((string)(this["line_color"])); }
                set { this["line_color"] = value; }
            }
            
            public string fill_color {
                get { return ((string)(this["fill_color"])); }
                set { this["fill_color"] = value; }
            }
            
            public bool visible {
                get { return ((bool)(this["visible"])); }
                set { this["visible"] = value; }
            }
        }
        
        /// <summary>
        /// Only location_name has an accessor; the other Location columns are read through the
        /// indexer.
        /// </summary>
        public class LocationRow : DataRow {
            internal LocationRow(DataRowBuilder rb) : base(rb) {
            }
            
            public string location_name {
                get { return ((string)(this["location_name"])); }
                set { this["location_name"] = value; }
            }
        }
        
        public class Drawing_PointRow : DataRow {
            internal Drawing_PointRow(DataRowBuilder rb) : base(rb) {
            }
        }
    }
}

namespace TalvoLor.CalbemexMapViewDataSetTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlServerCe;
    
    
    /// <summary>
    ///What the table adapters share: the connection, reading a table and writing its changed rows.
    ///</summary>
    public abstract class TableAdapterBase {
        
        /// <summary>
        /// Stays null until Connection is first read.
        /// </summary>
        private SqlCeConnection _connection;
        
        /// <summary>
        /// When true, FillTable empties the table before it loads, so the table holds only the rows
        /// of the latest fill.
        /// </summary>
        private bool _clearBeforeFill = true;
        
        /// <summary>
        ///The settings' database, unless set.
        ///</summary>
        public SqlCeConnection Connection {
            // The first read builds a connection from the settings' connection string and keeps
            // it, so later reads share one object. Setting null makes the next read build a new
            // one.
            get {
                if ((this._connection == null)) {
                    this._connection = new SqlCeConnection(global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString);
                }
                return this._connection;
            }
            set {
                this._connection = value;
            }
        }
        
        /// <summary>
        /// Each command this adapter builds is put in this transaction; left null, the commands run
        /// without one.
        /// </summary>
        public SqlCeTransaction Transaction { get; set; }
        
        /// <summary>
        /// Set to false to add to the table across fills. Rows already present by primary key are
        /// then overwritten with the fresh values, not duplicated.
        /// </summary>
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        /// <summary>
        ///Loads the table's columns of the rows that the filter (null for all) selects; @p0, @p1 ...
        ///in the filter stand for the values. A row already there by primary key is refreshed.
        ///</summary>
        protected int FillTable(DataTable dataTable, string filter, params object[] values) {
            // The SELECT names the DataTable's own columns in table order, so reader column i
            // fills table column i; a column missing from the database table makes the query fail.
            List<string> columns = new List<string>();
            foreach (DataColumn column in dataTable.Columns) {
                columns.Add("[" + column.ColumnName + "]");
            }
            // For Marker_Type with filter "marker_type_id = @p0" this gives SELECT
            // [marker_type_id], [name] FROM [Marker_Type] WHERE marker_type_id = @p0.
            string sql = "SELECT " + string.Join(", ", columns) + " FROM [" + dataTable.TableName + "]";
            // The filter goes in verbatim after WHERE, so it may also end in ORDER BY, as the
            // Drawing_Point fill does.
            if ((filter != null)) {
                sql += " WHERE " + filter;
            }
            if (this.ClearBeforeFill) {
                dataTable.Clear();
            }
            int count = 0;
            // Records whether this call opened the connection, so the finally block closes it only
            // in that case.
            bool opened = this.OpenConnection();
            try {
                SqlCeDataReader reader = this.CreateCommand(sql, values).ExecuteReader();
                object[] rowValues = new object[columns.Count];
                while (reader.Read()) {
                    for (int i = 0; i < rowValues.Length; i++) {
                        rowValues[i] = reader[i];
                    }
                    // With true, LoadDataRow finds an existing row by primary key and overwrites
                    // it, or adds a new one; either way the row ends Unchanged, so a later Update
                    // does not write it back.
                    dataTable.LoadDataRow(rowValues, true);
                    // Counts rows read from the database, whether they were added or refreshed.
                    count++;
                }
                reader.Close();
            }
            finally {
                this.CloseConnection(opened);
            }
            return count;
        }
        
        public int Update(DataTable dataTable) {
            // Takes the added, modified and deleted rows in one array; unchanged rows are left
            // out, so saving a table writes only its changes.
            return this.Update(dataTable.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted));
        }
        
        /// <summary>
        ///Writes each added, changed or deleted row by its primary key and accepts its changes.
        ///</summary>
        public int Update(DataRow[] dataRows) {
            // One connection stays open for all rows. Without a Transaction each statement stands
            // alone, so if a row fails, the rows before it stay written and accepted.
            int count = 0;
            bool opened = this.OpenConnection();
            try {
                foreach (DataRow row in dataRows) {
                    List<object> values = new List<object>();
                    List<string> columns = new List<string>();
                    string table = "[" + row.Table.TableName + "]";
                    string sql;
                    // An added row inserts every column in table order from ItemArray; a Site
                    // row's seven columns give VALUES (@p0, @p1, ..., @p6).
                    if ((row.RowState == DataRowState.Added)) {
                        foreach (DataColumn column in row.Table.Columns) {
                            columns.Add("[" + column.ColumnName + "]");
                        }
                        sql = "INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES ("
                            + string.Join(", ", Array.ConvertAll(row.ItemArray, value => AddValue(values, value))) + ")";
                    }
                    else if ((row.RowState == DataRowState.Deleted)) {
                        // A deleted row's current values cannot be read, so only its key is used,
                        // taken from the original version by KeyFilter.
                        sql = "DELETE FROM " + table + KeyFilter(row, values);
                    }
                    else {
                        // Any row passed in that is neither added nor deleted is written as an
                        // UPDATE of every column. For a Location row, SET uses @p0 to @p5 and the
                        // key filter adds @p6, the original location_id, so a changed key still
                        // finds the old row.
                        foreach (DataColumn column in row.Table.Columns) {
                            columns.Add("[" + column.ColumnName + "] = " + AddValue(values, row[column]));
                        }
                        sql = "UPDATE " + table + " SET " + string.Join(", ", columns) + KeyFilter(row, values);
                    }
                    // Adds up the rows each statement affects; a statement that matches no row
                    // adds 0, and its row is still accepted below.
                    count += this.CreateCommand(sql, values.ToArray()).ExecuteNonQuery();
                    // Comes after the statement so a throwing command leaves the row's state as it
                    // was; an added or modified row becomes Unchanged, and a deleted row is
                    // removed from its table.
                    row.AcceptChanges();
                }
            }
            finally {
                this.CloseConnection(opened);
            }
            return count;
        }
        
        /// <summary>
        /// One equality per primary key column, joined by AND, so the composite keys of
        /// Drawing_Point and User_Pref give two clauses.
        /// </summary>
        private static string KeyFilter(DataRow row, List<object> values) {
            List<string> keys = new List<string>();
            foreach (DataColumn column in row.Table.PrimaryKey) {
                keys.Add("[" + column.ColumnName + "] = " + AddValue(values, row[column, DataRowVersion.Original]));
            }
            return " WHERE " + string.Join(" AND ", keys);
        }
        
        /// <summary>
        /// The placeholder number is the value's index in the list, so the order of AddValue calls
        /// is the order of the parameters.
        /// </summary>
        private static string AddValue(List<object> values, object value) {
            values.Add(value);
            return "@p" + (values.Count - 1);
        }
        
        private SqlCeCommand CreateCommand(string sql, object[] values) {
            SqlCeCommand command = new SqlCeCommand(sql, this.Connection);
            command.Transaction = this.Transaction;
            for (int i = 0; i < values.Length; i++) {
                command.Parameters.Add(new SqlCeParameter("@p" + i, SqlDbType.Variant)).Value = values[i];
            }
            return command;
        }
        
        /// <summary>
        /// Returns false when the connection is already open, so a caller that opened it, for
        /// example to share a transaction, still has it open after a fill or update.
        /// </summary>
        private bool OpenConnection() {
            if ((this.Connection.State == ConnectionState.Open)) {
                return false;
            }
            this.Connection.Open();
            return true;
        }
        
        private void CloseConnection(bool opened) {
            if (opened) {
                this.Connection.Close();
            }
        }
    }
    
    public class User_PrefTableAdapter : TableAdapterBase {
        public int Fill(CalbemexMapViewDataSet.User_PrefDataTable dataTable) {
            return this.FillTable(dataTable, null);
        }
        
        public int FillByUser(CalbemexMapViewDataSet.User_PrefDataTable dataTable, string user_id) {
            // Each fill's filter numbers its placeholders in the order of the method's extra
            // arguments.
            return this.FillTable(dataTable, "user_id = @p0", user_id);
        }
    }
    
    public class SiteTableAdapter : TableAdapterBase {
        public int Fill(CalbemexMapViewDataSet.SiteDataTable dataTable) {
            return this.FillTable(dataTable, null);
        }
        
        public int FillBySitePath(CalbemexMapViewDataSet.SiteDataTable dataTable, string site_path) {
            return this.FillTable(dataTable, "site_path = @p0", site_path);
        }
        
        public int FillBySiteName(CalbemexMapViewDataSet.SiteDataTable dataTable, string site_name, string site_path) {
            return this.FillTable(dataTable, "site_name = @p0 AND site_path = @p1", site_name, site_path);
        }
        
        public int FillBySiteId(CalbemexMapViewDataSet.SiteDataTable dataTable, string site_id) {
            return this.FillTable(dataTable, "site_id = @p0", site_id);
        }
    }
    
    public class DrawingTableAdapter : TableAdapterBase {
        public int FillBySiteId(CalbemexMapViewDataSet.DrawingDataTable dataTable, string site_id) {
            return this.FillTable(dataTable, "site_id = @p0", site_id);
        }
    }
    
    public class Drawing_PointTableAdapter : TableAdapterBase {
        public int FillByDrawingId(CalbemexMapViewDataSet.Drawing_PointDataTable dataTable, string drawing_id) {
            // The ORDER BY rides along after WHERE, so a drawing's points load in point_order.
            return this.FillTable(dataTable, "drawing_id = @p0 ORDER BY point_order", drawing_id);
        }
    }
    
    public class Marker_TypeTableAdapter : TableAdapterBase {
        public int FillByMarkerTypeId(CalbemexMapViewDataSet.Marker_TypeDataTable dataTable, int marker_type_id) {
            return this.FillTable(dataTable, "marker_type_id = @p0", marker_type_id);
        }
    }
    
    public class LocationTableAdapter : TableAdapterBase {
        public int Fill(CalbemexMapViewDataSet.LocationDataTable dataTable) {
            return this.FillTable(dataTable, null);
        }
        
        public int FillByLocationId(CalbemexMapViewDataSet.LocationDataTable dataTable, string location_id) {
            return this.FillTable(dataTable, "location_id = @p0", location_id);
        }
        
        public int FillBySiteId(CalbemexMapViewDataSet.LocationDataTable dataTable, string site_id) {
            return this.FillTable(dataTable, "site_id = @p0", site_id);
        }
    }
    
    public class ImageTableAdapter : TableAdapterBase {
        public int FillByLocationId(CalbemexMapViewDataSet.ImageDataTable dataTable, string location_id) {
            return this.FillTable(dataTable, "location_id = @p0", location_id);
        }
        
        public int FillByLocationAndImageName(CalbemexMapViewDataSet.ImageDataTable dataTable, string location_id, string image_file_name) {
            return this.FillTable(dataTable, "location_id = @p0 AND image_file_name = @p1", location_id, image_file_name);
        }
    }
    
    public class Image_KeywordTableAdapter : TableAdapterBase {
        public int FillByImageId(CalbemexMapViewDataSet.Image_KeywordDataTable dataTable, string image_id) {
            return this.FillTable(dataTable, "image_id = @p0", image_id);
        }
    }
    
    public class Image_Keyword_Chosen_ValueTableAdapter : TableAdapterBase {
        public int FillByImageId(CalbemexMapViewDataSet.Image_Keyword_Chosen_ValueDataTable dataTable, string image_id) {
            // Selects the chosen values of every keyword that is attached to the given image,
            // found through a subquery on image_keyword.
            return this.FillTable(dataTable, "image_keyword_id IN (SELECT image_keyword_id FROM image_keyword WHERE image_id = @p0)", image_id);
        }
    }
}
