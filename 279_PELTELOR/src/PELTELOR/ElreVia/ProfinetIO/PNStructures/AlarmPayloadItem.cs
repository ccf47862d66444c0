/*
 * Result types for alarm payload parsing: a base class carrying the USI, and subclasses for
 * diagnosis, maintenance and iParameter request data that AlarmPayload fills in.
 */
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class AlarmPayloadItem
    {
        internal ushort USI;
    }

    class DiagnosisItem:AlarmPayloadItem
    {
        internal List<ChannelDiagnosisData> channelDiags = new List<ChannelDiagnosisData>();
        /// <summary>
        /// Starts empty rather than null, so callers can read its length when only channel
        /// diagnosis records were parsed.
        /// </summary>
        internal byte[] manufacturerData = new byte[0];
        
    }

    class MaintenanceItem : AlarmPayloadItem
    {
        internal BlockHeader blockHeader;
        internal uint MaintenanceStatus;
    }

    class iParameterItem : AlarmPayloadItem
    {
        internal BlockHeader blockHeader;
        internal uint iPar_Req_Header;
        internal uint Max_Segm_Size;
        internal uint Transfer_Index;
        internal uint Total_iPar_Size;

    }
}
