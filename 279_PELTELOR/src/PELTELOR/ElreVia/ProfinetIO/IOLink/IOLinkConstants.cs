/*
 * Shared IO-Link identifiers: a profile number, connector module type codes for master, devices
 * and SIO, small selector codes, fixed parameter IDs, and MIN/MAX pairs that bound bands of
 * parameter IDs, plus a generic vendor and device pair.
 */
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    public static class IOLinkConstants
    {
        internal const string ATTRIBUTE_NOIODOWNLOAD = "NoIoDownload";
                
        #region IO-Link Constants

        /// <summary>
        /// These static readonly fields are read at run time, unlike the const above, so other
        /// assemblies see a changed value without being recompiled.
        /// </summary>
        public static readonly uint IOL_Profile = 19969u;

        /// <summary>
        /// Has the same value 160 as IOL_Master, but is typed int rather than ushort.
        /// </summary>
        public static readonly int CT_IOLINK_MASTER = 160;
        // The master's connector module type, under the name the status pages look for it.
        public static readonly ushort IOL_Master = 160;
        public static readonly int CT_IOLINK_DEVICE_101 = 162;
        public static readonly int CT_IOLINK_DEVICE_11 = 163;
        public static readonly int CT_IOLINK_SIO = 176;

        public static readonly int IODD_TIME = 1;
        public static readonly int IODD_TIMESPAN = 2;

        public static readonly int LASTEVENT = 1000;
        public static readonly int PORTNUMBER = 1002;
        public static readonly int DEVICEINFO = 1003;
        public static readonly int ACKNOWLEDGE = 1004;

        public static readonly int PROCESSDATAID = 1010;
        public static readonly int PROCESSDATAINLENGTH = 1011;
        public static readonly int PROCESSDATAOUTLENGTH = 1012;

        /// <summary>
        /// The three bands are contiguous, and each starts one above the previous maximum:
        /// 3000–3999, 4000–9999, then 10000–20000000.
        /// </summary>
        public static readonly long PROCESSDATA_MIN_ID = 3000L;
        public static readonly long PROCESSDATA_MAX_ID = 3999L;

        public static readonly long GENERICPARAM_MIN_ID = 4000L;
        public static readonly long GENERICPARAM_MAX_ID = 9999L;

        public static readonly long VARIABLESTORAGE_MIN_ID = 10000L;
        public static readonly long VARIABLESTORAGE_MAX_ID = 20000000L;

        /// <summary>
        /// 65535 is the largest value a ushort can hold, matching the ushort VendorID fields in the
        /// port records.
        /// </summary>
        public static readonly ushort GENERIC_VENDOR = 65535;
        public static readonly uint GENERIC_DEVICE = 5000u;

        #endregion
    }
}
