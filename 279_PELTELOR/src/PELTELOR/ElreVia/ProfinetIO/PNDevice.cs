using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Base for configured PROFINET devices; the derived class supplies station name and IRT flag.
    /// </summary>
    abstract class PNDevice : PNIODevice
    {

        /// <summary>
        /// PDev-Center
        /// </summary>
        internal List<Data.PDevConfig> pdevs = new List<Data.PDevConfig>();

        /// <summary>
        /// Online Flags
        /// </summary>
        internal UInt32 onlineFlags;
        /// <summary>
        /// Online State
        /// </summary>
        internal OnlineServices.DeviceStatusData onlineStatus;
        /// <summary>
        /// Stationname
        /// </summary>
        internal abstract string StationName { get; }
        /// <summary>
        /// IRT-Flags
        /// </summary>
        internal abstract bool IsIRT { get; }

        /// <summary>
        /// Port name length, 8 unless a derived class changes it.
        /// </summary>
        internal UInt16 portNameLen = 8;
    }
}
