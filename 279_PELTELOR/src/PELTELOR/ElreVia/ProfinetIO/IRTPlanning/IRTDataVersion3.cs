/*
 * Plain data holders for the IRT planner: IRTSlaveData describes one switch with its IO lengths,
 * timing and ports, and IRTPortData describes one port with its peer and delays.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    internal class IRTSlaveData
    {
        internal string StationName;
        internal bool ForwardingModeRelative;

        internal int inputLen;
        internal int outputLen;

        internal ushort Phase;
        internal ushort ReductionRatio;
        internal ushort MaxBridgeDelay = 2088;

        internal List<IRTPortData> ports = new List<IRTPortData>();

        internal string switchType = string.Empty;
        /// <summary>
        /// Set by IRTDataFactory.Link from its frame counter; stays -1 for the controller and for
        /// devices the walk never reaches.
        /// </summary>
        internal int inputID = -1;
    }

    internal class IRTPortData
    {
        internal ushort PortNr;
        internal string PeerStationName;
        internal ushort PeerPortNr;

        internal ushort CableDelay;
        internal ushort RxDelay = 302;
        internal ushort TxDelay = 108;
    }
}
