namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Describes the topo config tree table column
    /// </summary>
    static class TopoConfigColumn
    {
        /// <summary>
        /// The port label
        /// </summary>
        public const int Port = 0;

        /// <summary>
        /// The peer station name
        /// </summary>
        public const int PeerStationname = 1;

        /// <summary>
        /// The peer port label
        /// </summary>
        public const int PeerPort = 2;

        /// <summary>
        /// The master resp. slave mrp-domain to which the port belongs.
        /// </summary>
        public const int MRP_Domain = 3;

        /// <summary>
        /// The role of mrp-domain in effect for the port.
        /// </summary>
        public const int MRP_Role = 4;
    }
}
