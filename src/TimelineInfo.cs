/*
 * Keeps a keyed collection of timeline instances and turns it into strings of timeline event
 * attributes. Callers fill the collection with Add and read it back through the date, count and
 * site queries. getXml makes two passes over the collection. The first pass merges instances into
 * groups: either one group per calendar day, or one group per run of nearby shots at one location
 * with the same illuminator flag. The second pass writes one attribute string per group, choosing
 * track number, color, icon and duration form from each group's time span, and uses correctXml to
 * escape text placed in those strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalvoLor
{
    public class TimelineInfo
    {
        private string pathName;
        /// <summary>
        /// Entries keyed by caller id. GetTimeline hands out this same dictionary rather than a
        /// copy, so changes a caller makes through it show up here.
        /// </summary>
        private Dictionary<String, TimelineInstance> m_instance = new Dictionary<String, TimelineInstance>();

        public TimelineInfo()
        {
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the key is absent; GetEndDate
        /// behaves the same way.
        /// </summary>
        public DateTime GetStartDate(string key)
        {
            return m_instance[key].StartDate;
        }

        public DateTime GetEndDate(string key)
        {
            return m_instance[key].EndDate;
        }

        public Dictionary<String, TimelineInstance> GetTimeline()
        {
            return m_instance;
        }

        public int GetCount()
        {
            return m_instance.Count;
        }
        public void Clear()
        {
            m_instance.Clear();
        }

        /// <summary>
        /// A second Add with an existing id replaces the earlier instance, so the last one added
        /// for an id wins.
        /// </summary>
        public void Add(string id, TimelineInstance ti)
        {
            if (!m_instance.ContainsKey(id))
                m_instance.Add(id, ti);
            else
            {
                m_instance.Remove(id);
                m_instance.Add(id, ti);
            }
                
        }

        /// <summary>
        /// Starts from today, so an empty collection, or one whose dates are all later than today,
        /// returns today's date; only earlier instanceDate values lower the result.
        /// </summary>
        public DateTime getMinDate()
        {
            DateTime dtMin = DateTime.Today;

            foreach (KeyValuePair<String, TimelineInstance> tid in m_instance)
            {
                TimelineInstance ti = tid.Value;

                if (ti.instanceDate < dtMin)
                    dtMin = ti.instanceDate;

            }

            return dtMin;
        }

        /// <summary>
        /// Mirrors getMinDate but uses 1 Jan 1910 as the starting point, so an empty collection
        /// returns that date.
        /// </summary>
        public DateTime getMaxDate()
        {
            DateTime dtMax = new DateTime(1910, 01, 01);

            foreach (KeyValuePair<String, TimelineInstance> tid in m_instance)
            {
                TimelineInstance ti = tid.Value;

                if (ti.instanceDate > dtMax)
                    dtMax = ti.instanceDate;

            }

            return dtMax;
        }

        /// <summary>
        /// Returns each distinct site once, stored as both key and value; Dictionary throws
        /// ArgumentNullException if any site is null.
        /// </summary>
        public Dictionary<String, String> getSites()
        {
            Dictionary<String, String> returnData = new Dictionary<String, String>();

            foreach (KeyValuePair<String, TimelineInstance> tid in m_instance)
            {
                TimelineInstance ti = tid.Value;

                if (!returnData.ContainsKey(ti.site))
                {
                    returnData.Add(ti.site, ti.site);
                }
            }

            return returnData;
        }
        

        public ArrayList getXml(Boolean includeTitle,Boolean singleLine)
        {
            // Maps each group key to the merged instance built for that group during the first
            // pass.
            Dictionary<String, TimelineInstance> combineData = new Dictionary<String, TimelineInstance>();
            ArrayList returnValue = new ArrayList();

            string gpsPointKey;

            String color = "#000000";
            // Run state for the multi-line grouping. useFlash starts true and is never changed in
            // single-line mode, so every single-line group gets the illuminator flag and is later
            // drawn gray.
            Boolean useFlash = true;
            string lastLocationPoint = string.Empty;
            // An empty lastDate never equals a short date string, so the first instance always
            // opens a new run.
            string lastDate = string.Empty;
            DateTime firstInstanceDt = DateTime.MinValue;
            DateTime lastInstanceDt = DateTime.MinValue;

            foreach(KeyValuePair<String, TimelineInstance> tid in m_instance)
            {
                TimelineInstance ti = tid.Value;
                // Single-line mode puts everything from one calendar day under one key.
                if (singleLine)
                    gpsPointKey = ti.instanceDate.ToShortDateString();
                else
                {
                    // The instance joins the current run when flag, location and date all match
                    // and its gap from the previous member of the run, not the first, is under an
                    // hour. For example, 10:00, 10:40 and 11:30 all join the run keyed by its
                    // 10:00 start, while 12:45 after 11:30 opens a new run.
                    if (useFlash == ti.CameraUsedIlluminator &&
                            lastLocationPoint == ti.location &&
                            lastDate == ti.instanceDate.ToShortDateString() &&
                            ti.instanceDate.Subtract(lastInstanceDt).TotalHours < 1)
                    {
                        // Only the last-seen time moves forward; the key stays tied to the run's
                        // first instant, so every member lands in the same group.
                        lastInstanceDt = ti.instanceDate;
                        gpsPointKey = lastLocationPoint + "~" + firstInstanceDt.ToString() + "~" + useFlash.ToString();
                    }
                    else
                    {
                        useFlash = ti.CameraUsedIlluminator;
                        lastLocationPoint = ti.location;
                        lastDate = ti.instanceDate.ToShortDateString();
                        firstInstanceDt = ti.instanceDate;
                        lastInstanceDt = ti.instanceDate;
                        gpsPointKey = lastLocationPoint + "~" + firstInstanceDt.ToString() + "~" + useFlash.ToString();
                    }
                }
                
                TimelineInstance dataInstance;
                if (combineData.ContainsKey(gpsPointKey))
                {
                    dataInstance = combineData[gpsPointKey];

                    // Widens the group's span. Because this is else-if, one instance can move only
                    // one end of the span.
                    if (ti.instanceDate < dataInstance.StartDate)
                        dataInstance.StartDate = ti.instanceDate;
                    else if (ti.instanceDate > dataInstance.EndDate)
                        dataInstance.EndDate = ti.instanceDate;

                    // Merged groups join their ids with "~" and their times in the description
                    // with "; ", keep the latest image and count the images.
                    dataInstance.EventID = dataInstance.EventID+"~"+ti.EventID;
                    dataInstance.IsDuration = true;
                    dataInstance.Description = dataInstance.Description + "; " + ti.instanceDate.ToString();
                    dataInstance.ImageCount++;
                    dataInstance.Title = "1";
                    dataInstance.CameraUsedIlluminator = useFlash;
                    dataInstance.Image = ti.Image;
                    // Remove then Add writes the updated instance back under the same key.
                    combineData.Remove(gpsPointKey);
                    combineData.Add(gpsPointKey, dataInstance);
                }
                else
                {
                    // A new group spans a single instant, so StartDate equals EndDate until
                    // another instance joins it.
                    dataInstance = new TimelineInstance();
                    dataInstance.EventID = ti.EventID;
                    dataInstance.StartDate = ti.instanceDate;
                    dataInstance.EndDate = ti.instanceDate;
                    dataInstance.IsDuration = false;
                    dataInstance.Description = ti.instanceDate.ToString();
                    dataInstance.ImageCount++;
                    dataInstance.location = ti.location;
                    dataInstance.CameraUsedIlluminator = useFlash;
                    dataInstance.Image = ti.Image;
                    combineData.Add(gpsPointKey, dataInstance);
                }
            }

            // Maps each location to a track number, assigned 0, 1, 2 and so on in the order
            // locations first appear. The map is filled only outside single-line mode, so every
            // single-line group uses track 0.
            Dictionary<String, short> tracks = new Dictionary<String, short>();
            short inx = 0;
            string markerType = string.Empty;

            foreach (KeyValuePair<String, TimelineInstance> tid in combineData)
            {
                TimelineInstance ti = tid.Value;

                short num;
                if (!tracks.ContainsKey(ti.location) && !singleLine)
                {
                    num = inx;
                    inx++;
                    tracks.Add(ti.location, num);
                }
                else if (tracks.ContainsKey(ti.location))
                {
                    num = tracks[ti.location];
                }
                else { num = 0; }
                // The title attribute is added only when requested, and it is escaped before
                // insertion.
                string ttl = string.Empty;
                if (includeTitle)
                    ttl = "title=\"" + ti.location + "\"";
                // Groups that used the illuminator get dark gray and the gray circle icon; all
                // others get gold and the yellow circle icon.
                if (ti.CameraUsedIlluminator)
                {
                    color = "#2F4F4F";
                    markerType = @"..\..\api\images\gray-circle.png";
                }
                else
                {
                    color = "#FFD700";
                    markerType = @"..\..\api\images\yellow-circle.png";
                }
                if (singleLine)
                {
                    // In single-line mode, spans under three hours are written as instants and
                    // longer spans as durations; both the description and the text carry the image
                    // count.
                    if (ti.EndDate.Subtract(ti.StartDate).TotalHours < 3)
                    {
                        // Each string begins with attributes and ends with ">count<", with no
                        // element name or closing tag of its own.
                        returnValue.Add(
                            String.Format(@"{6} eventID=""{7}"" image=""..\images\Blind.png"" start=""{0} "" end=""{1} "" textColor=""#000080"" isDuration=""false"" description=""{3}"" trackNum=""{5}"">{3}<",
                                String.Format("{0:r}", ti.StartDate),
                                String.Format("{0:r}", ti.EndDate),
                                ti.IsDuration.ToString(),
                                correctXml(ti.ImageCount.ToString()),
                                correctXml(ti.location),
                                num,
                                correctXml(ttl),
                                ti.EventID));
                    }
                    else
                    {
                        returnValue.Add(
                            String.Format(@"{6} eventID=""{7}"" image=""..\images\Blind.png"" start=""{0} "" end=""{1} "" textColor=""#000080"" isDuration=""true"" description=""{3}"" trackNum=""{5}"">{3}<",
                                String.Format("{0:r}", ti.StartDate),
                                String.Format("{0:r}", ti.EndDate),
                                ti.IsDuration.ToString(),
                                correctXml(ti.ImageCount.ToString()),
                                correctXml(ti.location),
                                num,
                                correctXml(ttl),
                                ti.EventID));
                    }
                    
                }
                else if (ti.StartDate == ti.EndDate)
                {
                    // A group of a single instant is written as a point with a marker icon, with
                    // no color or description.
                    returnValue.Add(
                       String.Format(@"{5} eventID=""{6}"" image=""..\images\Blind.png"" icon=""{7}"" start=""{0} "" end=""{1} "" textColor=""#000080"" trackNum=""{4}"">{3}<",
                           String.Format("{0:r}", ti.StartDate),
                           String.Format("{0:r}", ti.EndDate),
                           ti.IsDuration.ToString().ToLower(),
                           correctXml(ti.ImageCount.ToString()),
                           num,
                           correctXml(ttl),
                           ti.EventID,
                           markerType));
                }
                else if (ti.EndDate.Subtract(ti.StartDate).TotalHours <= .25)
                {
                    // Spans up to 0.25 hours, e.g. 10:00 to 10:10, are written as a point with
                    // both icon and color; longer spans, e.g. 10:00 to 10:50, fall through to the
                    // duration form below.
                    returnValue.Add(
                        String.Format(@"{6} eventID=""{7}"" image=""..\images\Blind.png"" icon=""{9}"" color=""{8}"" start=""{0} "" end=""{1} "" textColor=""#000080"" isDuration=""false"" trackNum=""{5}"">{3}<",
                            String.Format("{0:r}", ti.StartDate),
                            String.Format("{0:r}", ti.EndDate),
                            ti.IsDuration.ToString(),
                            correctXml(ti.ImageCount.ToString()),
                            ti.location,
                            num,
                            correctXml(ttl),
                            ti.EventID,
                            color,
                            markerType));
                        }
                else
                {
                    // Duration form: a colored bar with a description and no icon.
                    returnValue.Add(
                        String.Format(@"{6} eventID=""{7}"" color=""{8}"" image=""..\images\Blind.png"" start=""{0} "" end=""{1} "" textColor=""#000080"" isDuration=""true"" description=""{3}"" trackNum=""{5}"">{3}<",
                            String.Format("{0:r}", ti.StartDate),
                            String.Format("{0:r}", ti.EndDate),
                            ti.IsDuration.ToString(),
                            correctXml(ti.ImageCount.ToString()),
                            correctXml(ti.location),
                            num,
                            correctXml(ttl),
                            ti.EventID,
                            color));
                }

            }

            return returnValue;
        }

        /// <summary>
        /// Ampersands are replaced first so the entities added for &lt; and &gt; are not escaped a
        /// second time; "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
        /// </summary>
        private string correctXml(string xml)
        {
            return (xml.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));

        }
    }

}
