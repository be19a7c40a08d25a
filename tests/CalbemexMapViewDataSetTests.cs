/*
 * Tests the data set's loads, saves, lookups and exports against a TestDatabase opened in a using
 * block, and checks the results both through the data set and through raw SQL with the Count and
 * Scalar helpers of _db. The helpers seed data in two ways. A site, location and image are saved
 * through the data set's own Save methods, while the census keyword goes in by plain SQL inserts.
 * Most tests then read back into a new CalbemexMapViewDataSet, so each assertion sees what reached
 * the database rather than rows still held in memory. Static lookups such as GetSiteIdForSiteName
 * take no data set, yet the tests expect them to see rows that instances saved.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using Xunit;

namespace TalvoLor.Tests
{
    public class CalbemexMapViewDataSetTests
    {
        /// <summary>
        /// The trailing backslash matters: some lookups below pass the same path without it and are
        /// still expected to find the site.
        /// </summary>
        private const string SITE_PATH = @"C:\Camera\North\";

        /// <summary>
        /// Saves a site with a location and an image of 1 May 2026, 22:10, through the data set.
        /// </summary>
        private static CalbemexMapViewDataSet SaveSiteLocationImage(string sSiteId, string sLocationId, string sImageId)
        {
            // Rows are added by position, so each argument list must follow its table's column
            // order. That order is site id, name, path; then location id, site id, name, latitude,
            // longitude and a trailing 3; then image id, location id, file name, create date and
            // last update date.
            CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
            _dataSet.Site.Rows.Add(sSiteId, "North", SITE_PATH);
            _dataSet.Location.Rows.Add(sLocationId, sSiteId, "Gate", 32.5, -116.25, 3);
            _dataSet.Image.Rows.Add(sImageId, sLocationId, "IMG_1.JPG", new DateTime(2026, 5, 1, 22, 10, 0), new DateTime(2026, 6, 2, 8, 0, 0));
            _dataSet.SaveSite();
            _dataSet.SaveLocation();
            _dataSet.SaveImage();
            return _dataSet;
        }

        /// <summary>
        /// Assert.Single fails unless the table holds exactly one row, so callers check the count
        /// and get the row in one step.
        /// </summary>
        private static DataRow Single(DataTable table)
        {
            return (DataRow)Assert.Single(table.Rows);
        }

        [Fact]
        public void Sites_SaveLoadFindAndMapSettings()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                // The returned data set is dropped and a new one is used, so its tables start
                // empty.
                SaveSiteLocationImage("s1", "l1", "i1");
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                _dataSet.Site.Rows.Add("s2", "Other", @"C:\Camera\Other\");
                _dataSet.SaveSite();

                // The path has no trailing backslash although the site was saved with one, and the
                // test still expects s1.
                Assert.Equal("s1", CalbemexMapViewDataSet.GetSiteIdForSiteName("North", @"C:\Camera\North"));
                _dataSet.GetAllSitesInPath(SITE_PATH);
                // s2 was added to this same Site table above, so getting only s1 here shows
                // GetAllSitesInPath empties the table before it fills it.
                Assert.Equal("s1", Single(_dataSet.Site)["site_id"]);
                _dataSet.LoadSiteBySiteName("Other", @"C:\Camera\Other\");
                Assert.Equal("s2", Single(_dataSet.Site)["site_id"]);
                _dataSet.GetAllSites();
                Assert.Equal(2, _dataSet.Site.Rows.Count);

                _dataSet.LoadSiteBySiteId("s1");
                _dataSet.UpdateMapSettings("s1", 32.75, -116.5, 12, "Satellite");
                // A new instance reloads the row, so the values checked below come from the
                // database.
                CalbemexMapViewDataSet _reloaded = new CalbemexMapViewDataSet();
                _reloaded.LoadSiteBySiteId("s1");
                // The four values given to UpdateMapSettings follow the first three columns in the
                // order they were passed.
                Assert.Equal(new object[] { "s1", "North", SITE_PATH, 32.75, -116.5, 12, "Satellite" }, _reloaded.Site.Rows[0].ItemArray);
            }
        }

        [Fact]
        public void CleanupExtraFavoritesSites_KeepsTheFirstFavoriteOfThePath()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                // The ids are added out of order, f3, f1 then f2. The kept row is f1, so the
                // survivor is chosen by id and not by insertion order.
                foreach (string _sId in new[] { "f3", "f1", "f2" })
                    _dataSet.Site.Rows.Add(_sId, "My Favorite CALBEMEX Images", SITE_PATH);
                // Same name but another path, so cleanup of SITE_PATH must leave f0 alone. The
                // expected count of 2 is f0 plus f1.
                _dataSet.Site.Rows.Add("f0", "My Favorite CALBEMEX Images", @"C:\Elsewhere\");
                _dataSet.SaveSite();

                _dataSet.CleanupExtraFavoritesSites(SITE_PATH);

                Assert.Equal(2, _db.Count("site"));
                Assert.Equal("f1", _db.Scalar("SELECT site_id FROM site WHERE site_path = @p0", SITE_PATH));
            }
        }

        [Fact]
        public void Locations_LoadFindRenameAndMarkerType()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                SaveSiteLocationImage("s1", "l1", "i1");
                // The marker type goes in by direct SQL with id 3, which
                // LoadMarkerTypeByMarkerTypeId reads back below.
                _db.Scalar("INSERT INTO marker_type (marker_type_id, name) VALUES (@p0, @p1)", 3, "Camera");
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();

                Assert.Equal("l1", CalbemexMapViewDataSet.GetLocationIdForSiteNameAndLocationName("North", @"C:\Camera\North", "Gate"));
                string _sLatitude, _sLongitude;
                CalbemexMapViewDataSet.GetLatLongForLocationId("l1", out _sLatitude, out _sLongitude);
                // Expected strings are built with double.ToString in the current culture. The out
                // values must be formatted the same way, for example 32.5 may read "32,5" under
                // another culture.
                Assert.Equal(new[] { 32.5.ToString(), (-116.25).ToString() }, new[] { _sLatitude, _sLongitude });

                _dataSet.LoadAllSitesAndLocations();
                // One call fills both tables, giving one site and one location from the seed.
                Assert.Equal(new[] { 1, 1 }, new[] { _dataSet.Site.Rows.Count, _dataSet.Location.Rows.Count });
                // An unknown site id leaves Location empty rather than keeping the rows loaded
                // before.
                _dataSet.LoadLocationBySiteId("none");
                Assert.Empty(_dataSet.Location.Rows);
                _dataSet.LoadLocationByLocationId("l1");
                _dataSet.RenameLocation("l1", "Gate East");
                // The rename is checked after a fresh load by site id, so it must have been
                // written to the database and not only to the loaded row.
                _dataSet.LoadLocationBySiteId("s1");
                Assert.Equal("Gate East", _dataSet.Location.FindBylocation_id("l1").location_name);

                _dataSet.LoadMarkerTypeByMarkerTypeId(3);
                Assert.Equal("Camera", Single(_dataSet.Marker_Type)["name"]);
            }
        }

        [Fact]
        public void RenameLocation_CutsTheNameAtFiftyCharacters()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                CalbemexMapViewDataSet _dataSet = SaveSiteLocationImage("s1", "l1", "i1");
                // 50 characters plus "cut" makes 53. The stored name is the first 50, so a longer
                // name is cut rather than rejected.
                _dataSet.RenameLocation("l1", new string('n', 50) + "cut");
                Assert.Equal(new string('n', 50), _db.Scalar("SELECT location_name FROM location WHERE location_id = @p0", "l1"));
            }
        }

        [Fact]
        public void Images_LoadCountAndLastUpdate()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                SaveSiteLocationImage("s1", "l1", "i1");
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                _dataSet.LoadImagesByLocationId("l1");
                // The second image gets only id, location and file name, with no dates.
                _dataSet.Image.Rows.Add("i2", "l1", "IMG_2.JPG");
                _dataSet.SaveImage();

                Assert.Equal(2, _dataSet.GetImageCount("l1"));
                // The name-based overload takes the site name, path and location name, and must
                // count the same two images as the id overload.
                Assert.Equal(2, _dataSet.GetImageCount("North", SITE_PATH, "Gate"));

                _dataSet.LoadImagesByLocationId("none");
                _dataSet.LoadImagesByLocationIdAndFileName("l1", "IMG_1.JPG");
                _dataSet.LoadImagesByLocationIdAndFileName("l1", "IMG_2.JPG");
                Assert.Equal(2, _dataSet.Image.Rows.Count);
                // Rows[0] holds the create date, the first date given when seeding.
                Assert.Equal(new DateTime(2026, 5, 1, 22, 10, 0), _dataSet.Image.Rows[0]["image_create_date"]);

                DateTime _dtLastUpdate;
                // The out value is the last update date, the second date seeded, not the create
                // date.
                Assert.True(CalbemexMapViewDataSet.GetImageLastUpdateDateTime("l1", "IMG_1.JPG", out _dtLastUpdate));
                Assert.Equal(new DateTime(2026, 6, 2, 8, 0, 0), _dtLastUpdate);
                Assert.True(CalbemexMapViewDataSet.GetImageLastUpdateDateTimeNew("l1", "IMG_1.JPG", null, out _dtLastUpdate));
                Assert.Equal(new DateTime(2026, 6, 2, 8, 0, 0), _dtLastUpdate);
                // A connection made from the same connection string is passed in. An unknown file
                // name gives false and leaves the out value at DateTime.MinValue.
                using (System.Data.SqlServerCe.SqlCeConnection _connection = new System.Data.SqlServerCe.SqlCeConnection(_db.ConnectionString))
                    Assert.False(CalbemexMapViewDataSet.GetImageLastUpdateDateTime("l1", "none.JPG", _connection, out _dtLastUpdate));
                Assert.Equal(DateTime.MinValue, _dtLastUpdate);
            }
        }

        /// <summary>
        /// Puts in a census keyword "Species" with the values "Deer" and "Fox" (kv1, kv2).
        /// </summary>
        private static void AddCensusKeyword(TestDatabase db)
        {
            // The keyword row's last value, hidden, is false. The export test adds a hidden
            // keyword to compare against this one.
            db.Scalar("INSERT INTO keyword (keyword_id, name, keyword_type, hidden) VALUES (@p0, @p1, @p2, @p3)", "k1", "Species", "Categorical Census", false);
            db.Scalar("INSERT INTO keyword_possible_value (keyword_possible_value_id, keyword_id, possible_value) VALUES (@p0, @p1, @p2)", "kv1", "k1", "Deer");
            db.Scalar("INSERT INTO keyword_possible_value (keyword_possible_value_id, keyword_id, possible_value) VALUES (@p0, @p1, @p2)", "kv2", "k1", "Fox");
        }

        private static CalbemexMapViewDataSet ApplyKeyword(string sImageKeywordId, string sImageId, string sValueId, int iCount)
        {
            CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
            // Loading the image's applied keywords first puts that image's rows into this data set
            // before the new ones are added.
            _dataSet.LoadAppliedKeywordsForImage(sImageId);
            _dataSet.Image_Keyword.Rows.Add(sImageKeywordId, sImageId, "k1");
            // The chosen value row shares sImageKeywordId with the image keyword row. iCount
            // becomes its numeric_value.
            _dataSet.Image_Keyword_Chosen_Value.Rows.Add(sImageKeywordId, sValueId, iCount);
            _dataSet.SaveAppliedKeywords();
            return _dataSet;
        }

        [Fact]
        public void Keywords_SaveLoadChangeAndDelete()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                SaveSiteLocationImage("s1", "l1", "i1");
                AddCensusKeyword(_db);
                // Looks up the id of the value "Fox" of keyword "Species" by their names, which
                // gives kv2.
                Assert.Equal("kv2", CalbemexMapViewDataSet.GetKeywordPossibleValueId("Species", "Fox"));

                ApplyKeyword("ik1", "i1", "kv2", 2);
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                _dataSet.LoadAppliedKeywordsForImage("i1");
                // The ItemArray holds the image keyword id, the chosen value id and the count.
                Assert.Equal(new object[] { "ik1", "kv2", 2 }, Single(_dataSet.Image_Keyword_Chosen_Value).ItemArray);

                _dataSet.Image_Keyword_Chosen_Value.Rows[0]["numeric_value"] = 5;
                _dataSet.SaveAppliedKeywords();
                // Unchanged after the save shows that a successful save accepts the changes, so
                // saving again sends nothing.
                Assert.Equal(DataRowState.Unchanged, _dataSet.Image_Keyword_Chosen_Value.Rows[0].RowState);
                // Convert.ToInt32 keeps the check the same whatever integer type Scalar gives
                // back.
                Assert.Equal(5, Convert.ToInt32(_db.Scalar("SELECT numeric_value FROM image_keyword_chosen_value")));

                _dataSet.Image_Keyword_Chosen_Value.Rows[0].Delete();
                // A deleted row is sent as a delete by the same save call that sends inserts and
                // updates.
                _dataSet.SaveAppliedKeywords();
                Assert.Equal(0, _db.Count("image_keyword_chosen_value"));

                _dataSet.DeleteImageKeywords("i1");
                Assert.Equal(0, _db.Count("image_keyword"));
            }
        }

        [Fact]
        public void SaveAppliedKeywords_FailedTransaction_ThrowsAndKeepsTheRowsChanges()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                AddCensusKeyword(_db);
                ApplyKeyword("ik1", "i1", "kv1", 1);

                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                // Reuses the id ik1 already stored by ApplyKeyword, which the test expects the
                // database to reject.
                _dataSet.Image_Keyword.Rows.Add("ik1", "i2", "k1");
                Assert.Throws<System.Data.SqlServerCe.SqlCeException>(() => _dataSet.SaveAppliedKeywords());

                // After the failure the row is still Added, so its changes were not accepted and
                // can be saved again.
                Assert.Equal(DataRowState.Added, _dataSet.Image_Keyword.Rows[0].RowState);
                // Only the first row, image i1, is in the table, so the failed save stored
                // nothing.
                Assert.Equal("i1", _db.Scalar("SELECT image_id FROM image_keyword"));
            }
        }

        [Fact]
        public void ExportCensusData_WritesColumnsRowsAndTotals()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                SaveSiteLocationImage("s1", "l1", "i1");
                AddCensusKeyword(_db);
                ApplyKeyword("ik1", "i1", "kv1", 2);
                ApplyKeyword("ik2", "i1", "kv2", 3);
                // A second keyword with hidden true and a value of 4 on the same image. The header
                // expected below has no column for it, so hidden keywords are left out of the
                // export.
                _db.Scalar("INSERT INTO keyword (keyword_id, name, keyword_type, hidden) VALUES (@p0, @p1, @p2, @p3)", "k2", "Sex", "Categorical Census", true);
                _db.Scalar("INSERT INTO keyword_possible_value (keyword_possible_value_id, keyword_id, possible_value) VALUES (@p0, @p1, @p2)", "kv3", "k2", "Male");
                _db.Scalar("INSERT INTO image_keyword (image_keyword_id, image_id, keyword_id) VALUES (@p0, @p1, @p2)", "ik3", "i1", "k2");
                _db.Scalar("INSERT INTO image_keyword_chosen_value (image_keyword_id, keyword_possible_value_id, numeric_value) VALUES (@p0, @p1, @p2)", "ik3", "kv3", 4);
                string _sFile = Path.Combine(_db.Folder, "census.csv");
                BackgroundWorker _worker = new BackgroundWorker();
                // BackgroundWorker.ReportProgress throws unless WorkerReportsProgress is true, so
                // it is set before the worker is handed to the export.
                _worker.WorkerReportsProgress = true;

                Assert.True(CalbemexMapViewDataSet.ExportCensusData(_sFile, _worker));

                string[] _lines = File.ReadAllLines(_sFile);
                // There is one column per keyword and value, named "keyword / value", and every
                // field, the last one too, is followed by a comma.
                Assert.Equal("Image Id,Image File Name,Image Date,Site,Location,Species / Deer,Species / Fox,", _lines[0]);
                Assert.StartsWith("i1,IMG_1.JPG,", _lines[1]);
                // Only the start and end of the data line are checked, so the format of the image
                // date in between does not matter.
                Assert.EndsWith(",North,Gate,2,3,", _lines[1]);
                // The totals line sums each value column over all images. With one image it
                // repeats 2 and 3.
                Assert.Equal("Totals,,,,,2,3,", _lines[3]);
            }
        }

        [Fact]
        public void Drawings_CreateLoadPointsAndDelete()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                // A null drawing id makes a new drawing, and its new id is returned.
                string _sDrawingId = _dataSet.UpdatePolygon("s1", null, "#FF0000", "#00FF00", true);
                // Points are added with point_order 2, 1 then 0.
                for (int i = 2; i >= 0; i--)
                    _dataSet.Drawing_Point.Rows.Add(_sDrawingId, i, 32.0 + i, -116.0);
                _dataSet.saveDrawingPoint();

                CalbemexMapViewDataSet _reloaded = new CalbemexMapViewDataSet();
                _reloaded.LoadDrawingBySiteId("s1");
                // The third value, 2, is the drawing type that the database tests show is named
                // "Polygon" in drawing_type.
                Assert.Equal(new object[] { _sDrawingId, "s1", 2, "#FF0000", "#00FF00", true }, Single(_reloaded.Drawing).ItemArray);
                _reloaded.LoadDrawingPointByDrawingId(_sDrawingId);
                // The test expects ascending point_order, 0, 1, 2, even though the points were
                // added in reverse.
                Assert.Equal(new object[] { 0, 1, 2 }, Array.ConvertAll(_reloaded.Drawing_Point.Select(), r => r["point_order"]));

                // This removes only the points. The drawing row stays and is updated next.
                _reloaded.DeletePolyVertices(_sDrawingId);
                Assert.Equal(0, _db.Count("drawing_point"));
                _reloaded.UpdatePolygon("s1", _sDrawingId, "#FF0000", "#00FF00", false);
                Assert.False(Convert.ToBoolean(_db.Scalar("SELECT visible FROM drawing")));
                _reloaded.DeletePoly(_sDrawingId);
                Assert.Equal(0, _db.Count("drawing"));
            }
        }

        [Fact]
        public void UpdatePolyline_AddsANewDrawing_AndUpdatesAnExistingOne()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                // "unknown" names no stored drawing, so a new drawing is added under a new id.
                string _sDrawingId = _dataSet.UpdatePolyline("s1", "unknown", "#FF0000", false);
                Assert.NotEqual("unknown", _sDrawingId);
                Assert.False(Convert.ToBoolean(_db.Scalar("SELECT visible FROM drawing")));

                // An existing id is updated in place and returned unchanged, so the drawing count
                // stays at 1.
                Assert.Equal(_sDrawingId, _dataSet.UpdatePolyline("s1", _sDrawingId, "#0000FF", true));

                Assert.Equal(1, _db.Count("drawing"));
                // drawing_type_id 1 is the polyline type. The row shows the color and visibility
                // from the second call.
                Assert.Equal("#0000FF", _db.Scalar("SELECT line_color FROM drawing WHERE drawing_type_id = 1 AND visible = 1"));
            }
        }

        [Fact]
        public void UserPrefs_SaveAndLoadAllOrByUser()
        {
            using (TestDatabase _db = new TestDatabase())
            {
                CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
                // Each row is user, key and value, and both users use the same key.
                _dataSet.User_Pref.Rows.Add("ann", "zoom", "12");
                _dataSet.User_Pref.Rows.Add("bob", "zoom", "8");
                _dataSet.SaveUserPrefs();

                CalbemexMapViewDataSet _reloaded = new CalbemexMapViewDataSet();
                _reloaded.LoadUserPrefs();
                Assert.Equal(2, _reloaded.User_Pref.Rows.Count);
                // Loading by user leaves only that user's row in User_Pref.
                _reloaded.LoadUserPrefsByUser("bob");
                Assert.Equal(new object[] { "bob", "zoom", "8" }, Single(_reloaded.User_Pref).ItemArray);
            }
        }
    }
}
