/*
 * Checks TimelineInfo with one test: six instances on one day, two sharing an id, are added
 * through a helper, and then the count, date range, site keys and both XML forms from getXml are
 * compared with exact expected text.
 */
using System;
using System.Collections;
using Xunit;

namespace TalvoLor.Tests
{
    public class TimelineInfoTests
    {
        /// <summary>
        /// Every instance falls on the same fixed day, so only hour and minute vary; the image name
        /// comes from the id, so "b" gives "b.JPG".
        /// </summary>
        private static void Add(TimelineInfo timeline, string sId, string sSite, string sLocation, int iHour, int iMinute, bool bFlash)
        {
            TimelineInstance _instance = new TimelineInstance();
            _instance.instanceDate = new DateTime(2026, 5, 1, iHour, iMinute, 0);
            _instance.site = sSite;
            _instance.location = sLocation;
            _instance.CameraUsedIlluminator = bFlash;
            _instance.EventID = sId;
            _instance.Image = sId + ".JPG";
            timeline.Add(sId, _instance);
        }

        [Fact]
        public void GetXml_MergesRuns_GivesNewPlacesTheirTrack_AndKeepsOneLineWhenAsked()
        {
            TimelineInfo _timeline = new TimelineInfo();
            Add(_timeline, "a", "North", "Gate", 9, 0, false);
            // This repeats the id of the line above; the count of 5 and the minimum of 10:00 below
            // show that only this later entry is kept.
            Add(_timeline, "a", "North", "Gate", 10, 0, false);
            Add(_timeline, "b", "North", "Gate", 10, 40, false);
            Add(_timeline, "c", "North", "Gate", 11, 30, false);
            Add(_timeline, "d", "South", "Creek", 11, 35, false);
            Add(_timeline, "e", "North", "Gate", 13, 0, true);

            Assert.Equal(5, _timeline.GetCount());
            Assert.Equal(new DateTime(2026, 5, 1, 10, 0, 0), _timeline.getMinDate());
            Assert.Equal(new DateTime(2026, 5, 1, 13, 0, 0), _timeline.getMaxDate());
            Assert.Equal(new[] { "North", "South" }, new ArrayList(_timeline.getSites().Keys).ToArray());

            // The consecutive North/Gate entries a, b and c come back as one duration event with
            // the ids joined by ~ and the run length 3 as its text; e, with CameraUsedIlluminator
            // set, gets the Blind.png image.
            ArrayList _events = _timeline.getXml(true, false);
            Assert.Equal(3, _events.Count);
            Assert.Contains("eventID=\"a~b~c\"", (string)_events[0]);
            Assert.Contains("isDuration=\"true\" description=\"3\" trackNum=\"0\">3<", (string)_events[0]);
            Assert.StartsWith("title=\"Creek\" eventID=\"d\"", (string)_events[1]);
            Assert.Contains("trackNum=\"1\"", (string)_events[1]);
            Assert.Contains("eventID=\"e\" image=\"..\\images\\Blind.png\" icon=\"..\\..\\api\\images\\gray-circle.png\"", (string)_events[2]);
            Assert.Contains("trackNum=\"0\"", (string)_events[2]);

            ArrayList _line = _timeline.getXml(false, true);
            Assert.Equal(" eventID=\"a~b~c~d~e\" image=\"..\\images\\Blind.png\" start=\"Fri, 01 May 2026 10:00:00 GMT \" "
                + "end=\"Fri, 01 May 2026 13:00:00 GMT \" textColor=\"#000080\" isDuration=\"true\" description=\"5\" trackNum=\"0\">5<",
                Assert.Single(_line));
        }
    }
}
