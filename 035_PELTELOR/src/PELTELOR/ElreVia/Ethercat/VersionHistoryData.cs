/*
 * A plain record of one history entry: user name, timestamp, 16-bit version and 16-bit CRC value.
 */
using System;

namespace PELTELOR.ElreVia.Ethercat
{
    public class VersionHistoryData
    {
        internal String stUserName;
        internal DateTime Timestamp;
        internal UInt16 uiVersion;
        internal UInt16 uiCRC;
    }
}
