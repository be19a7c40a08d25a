namespace TalvoLor {
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("CalbemexMapViewDataSet")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class CalbemexMapViewDataSet : global::System.Data.DataSet {
        private Marker_TypeDataTable tableMarker_Type;
        
        private Drawing_TypeDataTable tableDrawing_Type;
        
        private SiteDataTable tableSite;
        
        private DrawingDataTable tableDrawing;
        
        private Drawing_PointDataTable tableDrawing_Point;
        
        private KeywordDataTable tableKeyword;
        
        private Keyword_Possible_ValueDataTable tableKeyword_Possible_Value;
        
        private LocationDataTable tableLocation;
        
        private User_PrefDataTable tableUser_Pref;
        
        private Image_KeywordDataTable tableImage_Keyword;
        
        private Image_Keyword_Chosen_ValueDataTable tableImage_Keyword_Chosen_Value;
        
        private ImageDataTable tableImage;
        
        private global::System.Data.DataRelation relationFK_drawing_type_id;
        
        private global::System.Data.DataRelation relationDrawing_Site_FK;
        
        private global::System.Data.DataRelation relationKeywordPossibleValue_Keyword_FK;
        
        private global::System.Data.DataRelation relationFK_drawing_id;
        
        private global::System.Data.DataRelation relationLocation_Marker_Type_FK;
        
        private global::System.Data.DataRelation relationLocation_Site_FK;
        
        private global::System.Data.DataRelation relationImageKeyword_Keyword_FK;
        
        private global::System.Data.DataRelation relationImageKeywordChosenValue_ImageKeyword_FK;
        
        private global::System.Data.DataRelation relationImageKeywordChosenValue_KeywordPossibleValue_FK;
        
        private global::System.Data.DataRelation relationImageKeyword_Image_FK;

        private global::System.Data.DataRelation relationImage_Location_FK;

        /// <summary>
        ///Gets the Marker_Type table.
        ///</summary>
        public Marker_TypeDataTable Marker_Type {
            get {
                return this.tableMarker_Type;
            }
        }
        
        /// <summary>
        ///Gets the Site table.
        ///</summary>
        public SiteDataTable Site {
            get {
                return this.tableSite;
            }
        }
        
        /// <summary>
        ///Gets the Drawing table.
        ///</summary>
        public DrawingDataTable Drawing {
            get {
                return this.tableDrawing;
            }
        }
        
        /// <summary>
        ///Gets the Drawing_Point table.
        ///</summary>
        public Drawing_PointDataTable Drawing_Point {
            get {
                return this.tableDrawing_Point;
            }
        }

        /// <summary>
        ///Gets the Location table.
        ///</summary>
        public LocationDataTable Location {
            get {
                return this.tableLocation;
            }
        }
        
        public User_PrefDataTable User_Pref {
            get {
                return this.tableUser_Pref;
            }
        }
        
        /// <summary>
        ///Gets the Image_Keyword table.
        ///</summary>
        public Image_KeywordDataTable Image_Keyword {
            get {
                return this.tableImage_Keyword;
            }
        }
        
        /// <summary>
        ///Gets the Image_Keyword_Chosen_Value table.
        ///</summary>
        public Image_Keyword_Chosen_ValueDataTable Image_Keyword_Chosen_Value {
            get {
                return this.tableImage_Keyword_Chosen_Value;
            }
        }
        
        /// <summary>
        ///Gets the Image table.
        ///</summary>
        public ImageDataTable Image {
            get {
                return this.tableImage;
            }
        }

        public void LoadUserPrefs() {
            TalvoLor.CalbemexMapViewDataSetTableAdapters.User_PrefTableAdapter user_PrefTableAdapter = new CalbemexMapViewDataSetTableAdapters.User_PrefTableAdapter();
            user_PrefTableAdapter.Fill(this.User_Pref);
        }

        public void LoadUserPrefsByUser(string userId) {
            TalvoLor.CalbemexMapViewDataSetTableAdapters.User_PrefTableAdapter user_PrefTableAdapter = new CalbemexMapViewDataSetTableAdapters.User_PrefTableAdapter();
            user_PrefTableAdapter.FillByUser(this.User_Pref, userId);
        }
        public void SaveUserPrefs() {
            TalvoLor.CalbemexMapViewDataSetTableAdapters.User_PrefTableAdapter user_PrefTableAdapter = new CalbemexMapViewDataSetTableAdapters.User_PrefTableAdapter();
            try {
                user_PrefTableAdapter.Update(this.User_Pref);
            }
            catch {
            }
        }

        /// <summary>
        /// load all the sites into the dataset
        /// </summary>
        public void GetAllSites()
        {
            //load all the sites into the dataset
            CalbemexMapViewDataSetTableAdapters.SiteTableAdapter siteTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.SiteTableAdapter();

            siteTableAdapter.Fill(this.Site);
        }

        public void GetAllSitesInPath(string sitePath)
        {
            //load all the sites in the path into the dataset
            CalbemexMapViewDataSetTableAdapters.SiteTableAdapter siteTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.SiteTableAdapter();

            siteTableAdapter.FillBySitePath(this.Site, sitePath);
        }

        /// <summary>
        /// load a site with a given name into the dataset.
        /// </summary>
        /// <param name="siteName">siteName</param>
        /// <param name="sitePath">sitePath</param>
        public void LoadSiteBySiteName(string siteName, string sitePath)
        {
            CalbemexMapViewDataSetTableAdapters.SiteTableAdapter siteTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.SiteTableAdapter();

            siteTableAdapter.FillBySiteName(this.Site, siteName, sitePath);
        }


        /// <summary>
        /// LoadDrawingBySiteId
        /// </summary>
        /// <param name="siteId">the site_id as a string</param>
        public void LoadDrawingBySiteId(string siteId)
        {
            CalbemexMapViewDataSetTableAdapters.DrawingTableAdapter drawingTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.DrawingTableAdapter();
            drawingTableAdapter.FillBySiteId(this.Drawing, siteId);
        }

        /// <summary>
        /// Load all the points for a given drawing.
        /// </summary>
        /// <param name="drawingId">id of the drawing to find points for</param>
        public void LoadDrawingPointByDrawingId(string drawingId)
        {
            CalbemexMapViewDataSetTableAdapters.Drawing_PointTableAdapter drawing_PointTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.Drawing_PointTableAdapter();
            drawing_PointTableAdapter.FillByDrawingId(this.Drawing_Point, drawingId);
        }

        public void LoadMarkerTypeByMarkerTypeId(int markerId) {
            CalbemexMapViewDataSetTableAdapters.Marker_TypeTableAdapter marker_TypeTableAdapter = new CalbemexMapViewDataSetTableAdapters.Marker_TypeTableAdapter();
            marker_TypeTableAdapter.FillByMarkerTypeId(this.Marker_Type,markerId);
        }

        public static string GetSiteIdForSiteName(string siteName, string sitePath) {
            string returnId = string.Empty;

            // make sure that the path ends with \
            if (!string.IsNullOrEmpty(sitePath)) {
                if (!sitePath.EndsWith("\\", StringComparison.InvariantCultureIgnoreCase)) {
                    sitePath += "\\";
                }
            } 

            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString))
            {
                conn.Open();

                System.Data.SqlServerCe.SqlCeCommand sqlCommand = new System.Data.SqlServerCe.SqlCeCommand();
                using (sqlCommand)
                {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText = "SELECT site_id FROM [Site] WHERE site_name = @siteName AND site_path = @sitePath";

                    System.Data.SqlServerCe.SqlCeParameter sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@siteName", System.Data.SqlDbType.NVarChar);
                    sqlCommand.Parameters.Add(sqlCeParameter);
                    sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@sitePath", System.Data.SqlDbType.NVarChar);
                    sqlCommand.Parameters.Add(sqlCeParameter);

                    sqlCommand.Parameters["@siteName"].Value = siteName;
                    sqlCommand.Parameters["@sitePath"].Value = sitePath;

                    object returnVal = sqlCommand.ExecuteScalar();

                    if (returnVal != null) {
                        returnId = returnVal.ToString();
                    }
                }
         }
            return returnId;
        }

        public static string GetLocationIdForSiteNameAndLocationName(string siteName, string sitePath, string locationName) {
            string returnId = string.Empty;

            // make sure that the path ends with \
            if (!string.IsNullOrEmpty(sitePath)) {
                if (!sitePath.EndsWith("\\", StringComparison.InvariantCultureIgnoreCase)) {
                    sitePath += "\\";
                }
            } else {
                sitePath = string.Empty;
            }

            try {
     
                String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

                using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString))
                {
                    try {
                        conn.Open();
                    }
                    catch (Exception ex) {
                        if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Error trying to open data file. Try again?" + Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + ex.ToString(), "GetLocationIdForSiteNameAndLocationName ConnectionOpen ", System.Windows.Forms.MessageBoxButtons.YesNo)) {
                            return GetLocationIdForSiteNameAndLocationName(siteName, sitePath, locationName);
                        } else {
                            System.Windows.Forms.Application.Exit();
                            return returnId;
                        }
                    }

                    System.Data.SqlServerCe.SqlCeCommand sqlCommand = new System.Data.SqlServerCe.SqlCeCommand();
                    using (sqlCommand) {
                        sqlCommand.Connection = conn;
                        sqlCommand.CommandText = "SELECT location_id FROM [Location] WHERE location_name = @locationName AND site_id IN (SELECT site_id FROM [Site] WHERE site_name = @siteName AND site_path = @sitePath)";

                        System.Data.SqlServerCe.SqlCeParameter sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@locationName", System.Data.SqlDbType.NVarChar);
                        sqlCommand.Parameters.Add(sqlCeParameter);
                        sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@siteName", System.Data.SqlDbType.NVarChar);
                        sqlCommand.Parameters.Add(sqlCeParameter);
                        sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@sitePath", System.Data.SqlDbType.NVarChar);
                        sqlCommand.Parameters.Add(sqlCeParameter);

                        sqlCommand.Parameters["@locationName"].Value = locationName;
                        sqlCommand.Parameters["@siteName"].Value = siteName;
                        sqlCommand.Parameters["@sitePath"].Value = sitePath;

                        object returnVal = sqlCommand.ExecuteScalar();

                        if (returnVal != null) {
                            returnId = returnVal.ToString();
                        }
                    }

                }
            } catch (Exception ex) {
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Error trying to open data file. Try again?" + Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + ex.ToString(), "GetLocationIdForSiteNameAndLocationName Create Connection", System.Windows.Forms.MessageBoxButtons.YesNo)) {
                    return GetLocationIdForSiteNameAndLocationName(siteName, sitePath, locationName);
                } else {
                    System.Windows.Forms.Application.Exit();
                }
            }
            return returnId;
        }

        public static void GetLatLongForLocationId(string locationId, out string latitude, out string longitude) {
            latitude = string.Empty;
            longitude = string.Empty;

            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                conn.Open();

                System.Data.SqlServerCe.SqlCeCommand sqlCommand = new System.Data.SqlServerCe.SqlCeCommand();
                using (sqlCommand) {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText = "SELECT latitude, longitude FROM [Location] WHERE location_id = @locationId";

                    System.Data.SqlServerCe.SqlCeParameter sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@locationId", System.Data.SqlDbType.NVarChar);
                    sqlCommand.Parameters.Add(sqlCeParameter);

                    sqlCommand.Parameters["@locationId"].Value = locationId;


                    System.Data.SqlServerCe.SqlCeResultSet resultReader = sqlCommand.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.Scrollable);

                    if (resultReader.ReadFirst()) {
                        if (!resultReader.IsDBNull(0)) {
                            latitude = resultReader.GetDouble(0).ToString();
                        }
                        if (!resultReader.IsDBNull(1)) {
                            longitude = resultReader.GetDouble(1).ToString();
                        }
                    }
                }
            }
        }


        public int GetImageCount(string siteName, string sitePath, string locationName) {
            string locationId = GetLocationIdForSiteNameAndLocationName(siteName, sitePath, locationName);
            return GetImageCount(locationId);
        }

        public int GetImageCount(string locationId) {
            int count = 0;

            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                conn.Open();

                System.Data.SqlServerCe.SqlCeCommand sqlCommand = new System.Data.SqlServerCe.SqlCeCommand();
                using (sqlCommand) {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText = "SELECT count(*) FROM [image] WHERE location_id = @locationId";

                    System.Data.SqlServerCe.SqlCeParameter sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@locationId", System.Data.SqlDbType.NVarChar);
                    sqlCommand.Parameters.Add(sqlCeParameter);

                    sqlCommand.Parameters["@locationId"].Value = locationId;

                    object returnVal = sqlCommand.ExecuteScalar();

                    if (returnVal != null) {
                        count = Convert.ToInt32(returnVal, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

            }
            return count;
        }

        /// <summary>
        /// load all the sites and locations into the dataset
        /// </summary>
        public void LoadAllSitesAndLocations()
        {
            //load all the sites into the dataset
            CalbemexMapViewDataSetTableAdapters.SiteTableAdapter siteTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.SiteTableAdapter();

            siteTableAdapter.Fill(this.Site);

            CalbemexMapViewDataSetTableAdapters.LocationTableAdapter locationTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.LocationTableAdapter();

            locationTableAdapter.Fill(this.Location);
        }
        
        /// <summary>
        /// load a location with a given id into the dataset.
        /// </summary>
        /// <param name="locationId">locationId</param>
        public void LoadLocationByLocationId(string locationId)
        {
            CalbemexMapViewDataSetTableAdapters.LocationTableAdapter locationTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.LocationTableAdapter();

            locationTableAdapter.FillByLocationId(this.Location, locationId);
        }

        public void RenameLocation(string locationId, string newName) {


            LocationRow updateRow = Location.FindBylocation_id(locationId);
            
            if (updateRow != null) {

                if (newName.Length > 50) {
                    updateRow.location_name = newName.Substring(0,50);
                } else {
                    updateRow.location_name = newName;
                }

            }

            SaveLocation();
        }

        /// <summary>
        /// load the locations of a given site into the dataset.
        /// </summary>
        /// <param name="siteId">siteId</param>
        public void LoadLocationBySiteId(string siteId)
        {
            //load all the locations of the site into the dataset
            CalbemexMapViewDataSetTableAdapters.LocationTableAdapter locationTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.LocationTableAdapter();

            locationTableAdapter.FillBySiteId(this.Location, siteId);
        }

        /// <summary>
        /// LoadSiteBySiteId
        /// </summary>
        /// <param name="siteID"></param>
        public void LoadSiteBySiteId(string siteID) {
            if (!string.IsNullOrEmpty(siteID)) {
                try {
                    CalbemexMapViewDataSetTableAdapters.SiteTableAdapter siteTableAdapter = new CalbemexMapViewDataSetTableAdapters.SiteTableAdapter();
                    siteTableAdapter.FillBySiteId(this.Site, siteID);
                } catch (Exception ex) {

                    if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Error trying to open data file. Try again?" + Environment.NewLine + Environment.NewLine + ex.Message + Environment.NewLine + Environment.NewLine + ex.ToString(), "LoadSiteBySiteId", System.Windows.Forms.MessageBoxButtons.YesNo)) {
                        LoadSiteBySiteId(siteID);
                    } else {
                        System.Windows.Forms.Application.Exit();
                    }
                }
            }
        }

        /// <summary>
        /// given a locationId load all the images that go with that location.
        /// </summary>
        /// <param name="locationId">locationId</param>
        public void LoadImagesByLocationId(string locationId)
        {
            //load all the images of the location into the dataset
            this.Image.Clear();
            CalbemexMapViewDataSetTableAdapters.ImageTableAdapter imageTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.ImageTableAdapter();

            imageTableAdapter.FillByLocationId(this.Image, locationId);
            this.Image.AcceptChanges();
        }

        public void LoadImagesByLocationIdAndFileName(string locationId, string imageFileName) {
            TalvoLor.CalbemexMapViewDataSetTableAdapters.ImageTableAdapter imageTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.ImageTableAdapter();
            imageTableAdapter.ClearBeforeFill = false;
            imageTableAdapter.FillByLocationAndImageName(this.Image, locationId , imageFileName);
        }

        public static string GetKeywordPossibleValueId(string keyword, string value) {
            string possibleValueId = string.Empty;

            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                conn.Open();

                System.Data.SqlServerCe.SqlCeCommand sqlCommand = new System.Data.SqlServerCe.SqlCeCommand();
                using (sqlCommand) {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText =
  "select" +
 "	kpv.keyword_possible_value_id" +
" from" +
 "	keyword k" +
" inner" +
 "	join keyword_possible_value kpv on kpv.keyword_id = k.keyword_id" +
" where" +
 "	k.name = @keywordName and" +
 "	kpv.possible_value = @keywordValue";

                    System.Data.SqlServerCe.SqlCeParameter sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@keywordName", System.Data.SqlDbType.NVarChar);
                    sqlCommand.Parameters.Add(sqlCeParameter);
                    sqlCeParameter = new System.Data.SqlServerCe.SqlCeParameter("@keywordValue", System.Data.SqlDbType.NVarChar);
                    sqlCommand.Parameters.Add(sqlCeParameter);

                    sqlCommand.Parameters["@keywordName"].Value = keyword;
                    sqlCommand.Parameters["@keywordValue"].Value = value;

                    object returnVal = sqlCommand.ExecuteScalar();

                    if (returnVal != null) {
                        possibleValueId = Convert.ToString(returnVal);
                    }
                }

            }
            return possibleValueId;
        }

        public static bool GetImageLastUpdateDateTime(string locationId, string imagePath, out DateTime lastUpdate) {
            return GetImageLastUpdateDateTime(locationId, imagePath, null, out lastUpdate);
        }

        public static bool ExportCensusData(string fileName, System.ComponentModel.BackgroundWorker worker ) {

            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {

               System.Data.DataTable resultTable = new System.Data.DataTable("Census Data");
               resultTable.Columns.Add("Image Id", typeof(string));
               resultTable.Columns.Add("Image File Name", typeof(string));
               resultTable.Columns.Add("Image Date", typeof(DateTime));
               resultTable.Columns.Add("Site", typeof(string));
               resultTable.Columns.Add("Location", typeof(string));

               conn.Open();


               using (System.Data.SqlServerCe.SqlCeCommand sqlCommand = new System.Data.SqlServerCe.SqlCeCommand()) {
                   worker.ReportProgress(1);
                   sqlCommand.Connection = conn;
                   sqlCommand.CommandText =
 "select" +
" 	k.name," +
" 	kpv.possible_value" +
" from" +
" 	keyword k" +
" inner" +
" 	join keyword_possible_value kpv on kpv.keyword_id = k.keyword_id" +
" where" +
" 	keyword_type = 'Categorical Census'" +
" 	and hidden != 1" +
" order" +
" 	by" +
" 		k.name," +
" 		kpv.possible_value";

                   System.Data.SqlServerCe.SqlCeDataReader sqlDataReader = sqlCommand.ExecuteReader();


                   while (sqlDataReader.Read()) {
                       resultTable.Columns.Add(sqlDataReader[0].ToString() + " / " + sqlDataReader[1].ToString(), typeof(System.Int32));
                   }

                   sqlDataReader.Close();

                   sqlCommand.CommandText =
" select" +
 "	i.image_id," +
 "	i.location_id," +
 "	i.image_file_name," +
 "	i.image_create_date," +
 "	l.location_name," +
 "	s.site_name," +
 "	k.name," +
 "	kpv.possible_value," +
 "	ikcv.numeric_value" +
" from" +
 "	keyword k" +
" inner" +
 "	join image_keyword ik on ik.keyword_id = k.keyword_id" +
" inner" +
 "	join image_keyword_chosen_value ikcv on ikcv.image_keyword_id = ik.image_keyword_id" +
" inner" +
 "	join keyword_possible_value kpv on kpv.keyword_possible_value_id = ikcv.keyword_possible_value_id" +
" inner" +
 "	join image i on i.image_id = ik.image_id" +
" inner" +
 "	join location l on l.location_id = i.location_id" +
" inner" +
 "	join site s on s.site_id = l.site_id" +
" where" +
 "	keyword_type = 'Categorical Census' and s.site_name != 'My Favorite CALBEMEX Images'" +
" order" +
 "	by" +
 "		s.site_name," +
 "		l.location_name," +
 "		i.image_file_name," +
 "		i.image_create_date";

                   sqlDataReader = sqlCommand.ExecuteReader();


                   System.Collections.Hashtable imagesAdded = new System.Collections.Hashtable();

                   // add the tags and counts

                   while (sqlDataReader.Read()) {
                       // values of keywords that have no column (hidden ones) are left out
                       if (!resultTable.Columns.Contains(sqlDataReader[6].ToString() + " / " + sqlDataReader[7].ToString())) continue;
                       string imageId = sqlDataReader[0].ToString();  // used for comparison only (getting heavy usage)
                       System.Data.DataRow currentRow = null;
                       
                       if (imagesAdded.ContainsKey(imageId)) {
                           if (resultTable.Select(string.Format("[Image Id] = '{0}'", imageId)).Length > 0) {
                               currentRow = resultTable.Select(string.Format("[Image Id] = '{0}'", imageId))[0];
                           }
                       } else {
                           imagesAdded.Add(imageId, null);
                       }


                       if (currentRow == null) {
                           worker.ReportProgress(2);
                           string imageIdValue = sqlDataReader[0].ToString();
                           currentRow = resultTable.NewRow();
                           currentRow["Image Id"] = imageIdValue;
                           currentRow["Image File Name"] = sqlDataReader[2];
                           currentRow["Image Date"] = sqlDataReader[3];
                           currentRow["Site"] = sqlDataReader[5];
                           currentRow["Location"] = sqlDataReader[4];
                           resultTable.Rows.Add(currentRow);
                       }
                       
                       currentRow[sqlDataReader[6].ToString() + " / " + sqlDataReader[7].ToString()] = sqlDataReader[8];
                   }


                   // export it to the CSV file.
                   try {
                       worker.ReportProgress(3);
                       using (System.IO.StreamWriter stream = new System.IO.StreamWriter(fileName)) {
                           foreach (System.Data.DataColumn c in resultTable.Columns) {
                               stream.Write(c.ColumnName + ",");
                           }
                           stream.Write(System.Environment.NewLine);

                           foreach (System.Data.DataRow row in resultTable.Rows) {
                               for (int i = 0; i < resultTable.Columns.Count; i++) {
                                   stream.Write(row[i].ToString().Replace(",", string.Empty) + ",");
                               }
                               stream.WriteLine();
                           }

                           stream.WriteLine();
                           stream.Write("Totals");

                           foreach (System.Data.DataColumn c in resultTable.Columns) {
                              if(typeof(Int32) == c.DataType) {
                                  stream.Write(resultTable.Compute("Sum([" + c.ColumnName + "])", string.Empty));
                              }   
                               stream.Write(",");
                           }
                           stream.WriteLine();

                           stream.Flush();
                           stream.Close();
                       }
                   } catch (Exception ex) {
                       System.Windows.Forms.MessageBox.Show(ex.Message, "Calbemex");
                       return false;
                   }

               }
            }
            return true;
        }

        public static bool GetImageLastUpdateDateTimeNew(string locationId, string imagePath, System.Data.SqlServerCe.SqlCeConnection conn2, out DateTime lastUpdate) {
            string sqlQuery = "SELECT last_updated FROM image where location_id = @locationId AND image_file_name = @imageFileName";
            bool found = false;
            lastUpdate = DateTime.MinValue;

            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                conn.Open();

                using (System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlQuery, conn)) {
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@locationId", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@imageFileName", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters["@locationId"].Value = locationId ?? string.Empty;
                    cmd.Parameters["@imageFileName"].Value = imagePath;

                    object returnVal = cmd.ExecuteScalar();
                    if (returnVal != null) {
                        found = true;
                        lastUpdate = Convert.ToDateTime(returnVal);
                    }
                }
            }
            return found;
        }


        public static bool GetImageLastUpdateDateTime(string locationId, string imagePath, System.Data.SqlServerCe.SqlCeConnection conn, out DateTime lastUpdate) {
            bool connCreatedLocally = false;

            if (conn == null) {
                connCreatedLocally = true;
                String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

                conn = new System.Data.SqlServerCe.SqlCeConnection(connString);
            }

            string sqlQuery = "SELECT last_updated FROM image where location_id = @locationId AND image_file_name = @imageFileName";
            bool found = false;
            lastUpdate = DateTime.MinValue;

            try {
                if (System.Data.ConnectionState.Open != conn.State) {
                    conn.Open();
                }
                using (System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlQuery, conn)) {
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@locationId", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@imageFileName", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters["@locationId"].Value = locationId ?? string.Empty;
                    cmd.Parameters["@imageFileName"].Value = imagePath;

                    object returnVal = cmd.ExecuteScalar();
                    if (returnVal != null) {
                        found = true;
                        lastUpdate = Convert.ToDateTime(returnVal);
                    }
                }
            } finally {
                if (connCreatedLocally) {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return found;
        }

        
        /// <summary>
        /// load all the keywords and chosen values applied to the given image.
        /// </summary>
        /// <param name="imageId">imageId</param>
        public void LoadAppliedKeywordsForImage(string imageId)
        {
            //load all the keywords into the dataset
            this.Image_Keyword_Chosen_Value.Clear();
            this.Image_Keyword.Clear();
            
            CalbemexMapViewDataSetTableAdapters.Image_KeywordTableAdapter image_KeywordTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.Image_KeywordTableAdapter();
            image_KeywordTableAdapter.FillByImageId(this.Image_Keyword, imageId);
            CalbemexMapViewDataSetTableAdapters.Image_Keyword_Chosen_ValueTableAdapter image_Keyword_Chosen_ValueTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.Image_Keyword_Chosen_ValueTableAdapter();
            image_Keyword_Chosen_ValueTableAdapter.FillByImageId(this.Image_Keyword_Chosen_Value, imageId);

            this.Image_Keyword.AcceptChanges();
            this.Image_Keyword_Chosen_Value.AcceptChanges();
        }

        /// <summary>
        /// save all the locations that need to be saved.
        /// </summary>
        public void SaveLocation()
        {

            CalbemexMapViewDataSetTableAdapters.LocationTableAdapter locationTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.LocationTableAdapter();
            locationTableAdapter.Update(this.Location);
            this.Location.AcceptChanges();

        }


        /// <summary>
        /// save all the changes to the sites.
        /// </summary>
        public void SaveSite()
        {
            CalbemexMapViewDataSetTableAdapters.SiteTableAdapter siteTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.SiteTableAdapter();
            siteTableAdapter.Update(this.Site);
            this.Site.AcceptChanges();
        }

        /// <summary>
        /// save all the drawings that need to be saved.
        /// </summary>
        public void saveDrawing()
        {
            CalbemexMapViewDataSetTableAdapters.DrawingTableAdapter drawingTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.DrawingTableAdapter();
            drawingTableAdapter.Update(this.Drawing);
            this.Drawing.AcceptChanges();
        }

        /// <summary>
        /// save all the drawingPoints that need to be saved.
        /// </summary>
        public void saveDrawingPoint()
        {
            CalbemexMapViewDataSetTableAdapters.Drawing_PointTableAdapter drawing_PointTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.Drawing_PointTableAdapter();
            drawing_PointTableAdapter.Update(this.Drawing_Point);
            this.Drawing_Point.AcceptChanges();
        }

        /// <summary>
        /// save all the images that need to be saved.
        /// </summary>
        public void SaveImage()
        {

            CalbemexMapViewDataSetTableAdapters.ImageTableAdapter imageTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.ImageTableAdapter();
            imageTableAdapter.Update(this.Image);
            this.Image.AcceptChanges();
        }

        /// <summary>
        /// delete all the keywords applied to an image.
        /// </summary>
        public void DeleteImageKeywords(string imageId) {
            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                conn.Open();

                System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand("delete from image_keyword where image_id = @imageId", conn);
                cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@imageId", System.Data.SqlDbType.NVarChar));
                cmd.Parameters["@imageId"].Value = imageId ?? string.Empty;
                cmd.ExecuteNonQuery();
            }
        }

        public void CleanupExtraFavoritesSites(string imagePath) {

            try {
                String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

                using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                    conn.Open();

                    System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(string.Empty, conn);
                    cmd.CommandText =
                    @" delete " +
                    @"   from site " +
                    @" where " +
                    @"    site_path = @imagePath and " +
                    @"    site_name = @siteName and " +
                    @"    site_id not in " +
                    @"        (select min(site_id) " +
                    @"        from   site " +
                    @"        where  site_path = @imagePath " +
                    @"        and    site_name = @siteName) ";

                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@imagePath", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@siteName", System.Data.SqlDbType.NVarChar));

                    cmd.Parameters["@imagePath"].Value = imagePath;
                    cmd.Parameters["@siteName"].Value = "My Favorite CALBEMEX Images";


                    cmd.ExecuteNonQuery();
                }
            } catch (Exception) {
                //just don't do the delete
            }
        }

        /// <summary>
        /// for the currently  loaded image save all the applied keywords into the database.
        /// </summary>
        public void SaveAppliedKeywords()
        {
            String connString = global::TalvoLor.Properties.Settings.Default.DatabaseConnectionString;

            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString)) {
                conn.Open();

                System.Data.SqlServerCe.SqlCeTransaction tran = conn.BeginTransaction();
                bool errorHappened = false;

                try {
                    TalvoLor.CalbemexMapViewDataSetTableAdapters.Image_KeywordTableAdapter image_KeywordTableAdapter = new CalbemexMapViewDataSetTableAdapters.Image_KeywordTableAdapter();
                    image_KeywordTableAdapter.Connection = conn;
                    image_KeywordTableAdapter.Transaction = tran;
                    TalvoLor.CalbemexMapViewDataSetTableAdapters.Image_Keyword_Chosen_ValueTableAdapter image_Keyword_Chosen_ValueTableAdapter = new CalbemexMapViewDataSetTableAdapters.Image_Keyword_Chosen_ValueTableAdapter();
                    image_Keyword_Chosen_ValueTableAdapter.Connection = conn;
                    image_Keyword_Chosen_ValueTableAdapter.Transaction = tran;

                    image_KeywordTableAdapter.Update(this.Image_Keyword.Select(string.Empty, string.Empty, System.Data.DataViewRowState.Added));
                    image_Keyword_Chosen_ValueTableAdapter.Update(this.Image_Keyword_Chosen_Value.Select(string.Empty, string.Empty, System.Data.DataViewRowState.Added));
                    image_KeywordTableAdapter.Update(this.Image_Keyword.Select(string.Empty, string.Empty, System.Data.DataViewRowState.ModifiedCurrent));
                    image_Keyword_Chosen_ValueTableAdapter.Update(this.Image_Keyword_Chosen_Value.Select(string.Empty, string.Empty, System.Data.DataViewRowState.ModifiedCurrent));
                    image_Keyword_Chosen_ValueTableAdapter.Update(this.Image_Keyword_Chosen_Value.Select(string.Empty, string.Empty, System.Data.DataViewRowState.Deleted));
                    image_KeywordTableAdapter.Update(this.Image_Keyword.Select(string.Empty, string.Empty, System.Data.DataViewRowState.Deleted));

                    tran.Commit();
                } catch (Exception) {
                    errorHappened = true;
                    try {
                        tran.Rollback();
                    }
                    catch (System.Data.SqlServerCe.SqlCeException) {
                    }
                    throw;
                } finally {
                    if (!errorHappened) {
                        this.Image_Keyword.AcceptChanges();
                        this.Image_Keyword_Chosen_Value.AcceptChanges();
                    }
                }
            }
        }	

        /// <summary>
        /// for the given siteId update latitude, longitude and zoom value.
        /// </summary>
        public void UpdateMapSettings(string siteID, double latitude, double longitude, int zoom, string mapType) {
            //save the view config to the currently loaded site

            SiteRow updateRow = this.Site.FindBysite_id(siteID);
            if (updateRow != null) {
                updateRow.online_last_pos_latitude = latitude;
                updateRow.online_last_pos_longitude = longitude;
                updateRow.online_zoom_level = zoom;
                updateRow.online_maptype = mapType;

                this.SaveSite();
            }
            
        }

        /// <summary>
        /// create or update the polyline drawing with the given id for the given site and save it.
        /// returns the id of the drawing.
        /// </summary>
        public string UpdatePolyline(string siteId, string drawingId, string lineColor, bool isVisible) {

            DrawingRow updateRow = this.Drawing.FindBydrawing_id(drawingId);
            if (updateRow != null) {
                updateRow.line_color = lineColor;
                updateRow.visible = isVisible;
                updateRow.drawing_type_id = 1;

            } else {
                updateRow = this.Drawing.NewDrawingRow();
                updateRow.drawing_id = System.Guid.NewGuid().ToString();
                updateRow.site_id = siteId;
                updateRow.line_color = lineColor;
                updateRow.visible = isVisible;
                updateRow.drawing_type_id = 1;
                this.Drawing.AddDrawingRow(updateRow);
            }
            this.saveDrawing();

            return updateRow.drawing_id;
        }

        /// <summary>
        /// create or update the polygon drawing with the given id for the given site and save it.
        /// returns the id of the drawing.
        /// </summary>
        public string UpdatePolygon(string siteId, string drawingId, string lineColor, string fillColor, bool isVisible) {

            DrawingRow updateRow = this.Drawing.FindBydrawing_id(drawingId);
            if (updateRow != null) {
                updateRow.line_color = lineColor;
                updateRow.fill_color = fillColor;
                updateRow.visible = isVisible;
                updateRow.drawing_type_id = 2;

            } else {
                updateRow = this.Drawing.NewDrawingRow();
                updateRow.drawing_id = System.Guid.NewGuid().ToString();
                updateRow.site_id = siteId;
                updateRow.line_color = lineColor;
                updateRow.fill_color = fillColor;
                updateRow.visible = isVisible;
                updateRow.drawing_type_id = 2;
                this.Drawing.AddDrawingRow(updateRow);
            }
            this.saveDrawing();

            return updateRow.drawing_id;
        }
        
        /// <summary>
        /// delete the drawing with the given id.
        /// </summary>
        /// <param name="drawingID"></param>
        public void DeletePoly(string drawingID) {
            DrawingRow deleteRow = this.Drawing.FindBydrawing_id(drawingID);

            if (deleteRow != null) {
                deleteRow.Delete();
            }

            this.saveDrawing();
        }

        public void DeletePolyVertices(string drawingID) {
            CalbemexMapViewDataSetTableAdapters.Drawing_PointTableAdapter drawingPointTableAdapter = new TalvoLor.CalbemexMapViewDataSetTableAdapters.Drawing_PointTableAdapter();
            
            drawingPointTableAdapter.FillByDrawingId(this.Drawing_Point, drawingID);

            foreach (Drawing_PointRow currentRow in this.Drawing_Point.Rows) {
                currentRow.Delete();
            }
            drawingPointTableAdapter.Update(this.Drawing_Point);

        }
    }
}
