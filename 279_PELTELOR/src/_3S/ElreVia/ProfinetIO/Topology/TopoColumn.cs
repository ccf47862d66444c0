/*
 * Column indexes for a topology grid, numbered 0 to 6 without gaps.
 */
namespace _3S.ElreVia.ProfinetIO.Topology
{
    using System.Timers;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Object;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.LibraryManagement;
    using _3S.ElreVia.ProfinetIO.ImportDevice;
    using _3S.ElreVia.ProfinetIO.Online;
    using Timer = System.Timers.Timer;     

    /// <summary>
    /// The indexes are contiguous, so inserting a column means renumbering every later constant,
    /// and CableDelay at 6 assumes at least seven columns.
    /// </summary>
    internal static class TopoColumn
    {
        public const int Port = 0;
        public const int PeerStation = 1;
        public const int PeerPort = 2;
        public const int IP = 3;
        public const int SubnetMask = 4;
        public const int Gateway = 5;
        public const int CableDelay = 6;
    }
}
