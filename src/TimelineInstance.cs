using System;

namespace TalvoLor
{
    /// <summary>
    /// One image record on the timeline; TimelineInfo merges these into events.
    /// </summary>
    public class TimelineInstance
    {
        public DateTime instanceDate;
        public string site;
        public string location;
        public bool CameraUsedIlluminator;
        public string EventID;
        public DateTime StartDate;
        public DateTime EndDate;
        public bool IsDuration;
        public string Description;
        public int ImageCount = 0;
        public string Title;
        /// <summary>The image file's name.</summary>
        public string Image;
    }
}
