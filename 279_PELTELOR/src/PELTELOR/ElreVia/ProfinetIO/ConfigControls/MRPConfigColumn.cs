using System;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Describes the MRPConfigView columns
    /// </summary>
    static class MRPConfigColumn
    {
        /// <summary>
        /// Index description
        /// </summary>
        public const int Index = 0;

        /// <summary>
        /// Device description
        /// </summary>
        public const int Device = 1;

        /// <summary>
        /// StationName description
        /// </summary>
        public const int Stationname = 2;

        /// <summary>
        /// MRPDomain description
        /// </summary>
        public const int MRPDomain = 3;

        /// <summary>
        /// Column indexes run from 0 to 7 without gaps, and each index addresses a fixed cell.
        /// </summary>
        public const int MRPInstance = 4;

        public const int MRPRole = 5;

        /// <summary>
        /// One column for each of the two ring ports.
        /// </summary>
        public const int RingPort1 = 6;

        public const int RingPort2 = 7;
    }
}
