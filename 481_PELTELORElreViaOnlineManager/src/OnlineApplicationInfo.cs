/*
 * Plain settable record of one application's details; ReadApplicationList2 fills each property
 * from its matching reply tag, leaving properties null when the tag is absent.
 */
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The information of an application that a device reports.</summary>
    internal class OnlineApplicationInfo : IOnlineApplicationInfo2
    {
        public string ProjectName { get; set; }

        public string Version { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        public string Profile { get; set; }

        /// <summary>
        /// Local time, converted from a UTC count of seconds since 1970.
        /// </summary>
        public DateTime LastModification { get; set; }

        public string CompilerVersion { get; set; }
    }
}
