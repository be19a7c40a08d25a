/*
 * Sets the database folder, checks the database and prints its version, then builds a data set
 * with one site, one location and two images linked by new GUID ids and saves it. It then looks
 * the site and image count back up by name and path, turns each image row into a timeline entry,
 * and prints the timeline as XML lines.
 */
using System;
using System.Data;
using System.IO;
using TalvoLor;

namespace TalvoLor.Example
{
    /// <summary>
    /// Creates (or checks) the database in the folder named on the command line, saves a site, a
    /// location and two images, and prints what the library reads back.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Gives the app domain's DataDirectory the full path of the first argument, or of the
            // current folder when no argument is given; this is set before the connection string
            // is read and the database is touched.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetFullPath(args.Length > 0 ? args[0] : "."));
            string _sConnectionString = TalvoLor.Properties.Settings.Default.DatabaseConnectionString;
            Console.WriteLine("VerifyDatabase: " + DatabaseManager.Instance.VerifyDatabase(_sConnectionString, 0.019f));
            Console.WriteLine("Database version: " + DatabaseManager.Instance.GetDatabaseVersion());

            string _sSiteName = "Example Site";
            string _sSitePath = @"C:\Camera\Example\";
            string _sSiteId = Guid.NewGuid().ToString();
            string _sLocationId = Guid.NewGuid().ToString();
            CalbemexMapViewDataSet _dataSet = new CalbemexMapViewDataSet();
            // Rows.Add with fewer values than columns fills the columns in table order and leaves
            // the rest DBNull; here only site_id, site_name and site_path are set.
            _dataSet.Site.Rows.Add(_sSiteId, _sSiteName, _sSitePath);
            // The second value is the site's id, which ties this location to the site row above
            // through the shared site_id column; marker_type_id is left DBNull.
            _dataSet.Location.Rows.Add(_sLocationId, _sSiteId, "North Gate", 32.5, -116.9);
            _dataSet.Image.Rows.Add(Guid.NewGuid().ToString(), _sLocationId, "IMG_0001.JPG", new DateTime(2026, 5, 1, 22, 10, 0), DateTime.Now);
            _dataSet.Image.Rows.Add(Guid.NewGuid().ToString(), _sLocationId, "IMG_0002.JPG", new DateTime(2026, 5, 1, 22, 40, 0), DateTime.Now);
            // Saves in the order site, location, image, so each parent row is written before the
            // rows that refer to it by id.
            _dataSet.SaveSite();
            _dataSet.SaveLocation();
            _dataSet.SaveImage();

            Console.WriteLine("Site id: " + CalbemexMapViewDataSet.GetSiteIdForSiteName(_sSiteName, _sSitePath));
            Console.WriteLine("Images: " + _dataSet.GetImageCount(_sSiteName, _sSitePath, "North Gate"));

            TimelineInfo _timeline = new TimelineInfo();
            foreach (DataRow _row in _dataSet.Image.Rows)
            {
                TimelineInstance _instance = new TimelineInstance();
                _instance.instanceDate = (DateTime)_row["image_create_date"];
                _instance.site = _sSiteName;
                _instance.location = "North Gate";
                _instance.EventID = (string)_row["image_id"];
                _instance.Image = (string)_row["image_file_name"];
                // The timeline is keyed by image id, so each of the two images gives one entry.
                _timeline.Add(_instance.EventID, _instance);
            }
            foreach (string _sEvent in _timeline.getXml(true, false))
                Console.WriteLine(_sEvent);
        }
    }
}
