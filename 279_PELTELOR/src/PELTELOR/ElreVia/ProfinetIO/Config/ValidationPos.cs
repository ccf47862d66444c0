namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Describes the validation position
    /// </summary>
    internal enum ValidationPos : long
    {
        /// <summary>
        /// No error in dialog
        /// </summary>
        None = 0L,

        /// <summary>
        /// Error in IP address
        /// </summary>
        IP = (1L << 32 | 1L),

        /// <summary>
        /// Error in station name
        /// </summary>
        StationName = (1L << 32 | 2L),        

        /// <summary>
        /// Error in IP subnet mask address
        /// </summary>
        Subnet = (1L << 32 | 3L),

        /// <summary>
        /// Error in default gateway address
        /// </summary>
        Gateway = (1L << 32 | 4L),

        /// <summary>
        /// Error in first IP address
        /// </summary>
        ControllerFirstIP = (1L << 32 | 5L),

        /// <summary>
        /// Error in last IP address
        /// </summary>
        ControllerLastIP = (1L << 32 | 6L),

        /// <summary>
        /// Error in default subnet mask address
        /// </summary>
        ControllerSubnetDefault = (1L << 32 | 7L),

        /// <summary>
        /// Error in default gateway address
        /// </summary>
        ControllerGatewayDefault = (1L << 32 | 8L),

        /// <summary>
        /// Error in send clock
        /// </summary>
        SendClock = (1L << 32 | 9L),

        /// <summary>
        /// Error in reduction ratio
        /// </summary>
        ReductionRatio = (16L << 32 | 16L),

        /// <summary>
        /// Error in cable delay
        /// </summary>
        CableDelay = (16L << 32 | 17L),

        /// <summary>
        /// Error in peer station
        /// </summary>
        PeerStation = (16L << 32 | 18L),

        /// <summary>
        /// Error in phase
        /// </summary>
        Phase = (16L << 32 | 19L),

        /// <summary>
        /// Error in datahold factor
        /// </summary>
        DataholdFactor = (16L << 32 | 20L),

        /// <summary>
        /// Error in rt-class
        /// </summary>
        RT_Class = (16L << 32 | 21L),

        /// <summary>
        /// The high 32 bits hold a group (1 for station and address entries, 16 for topology and
        /// timing entries) and the low 32 bits an index. E.g. 16L &lt;&lt; 32 | 22 = 68719476758.
        /// </summary>
        MRPDomain = (16L << 32 | 22L),

        /// <summary>
        /// The redundant station name is in group 1 with StationName, and its index 23 follows 22,
        /// so indexes stay unique across groups.
        /// </summary>
        StationNameR = (1L << 32 | 23L),

        /// <summary>
        /// Error in fast start-up
        /// </summary>
        FastStartup = (1L << 32 | 32L),

        // The names the communication and IP parameter controls show their errors under.
        RTClass = RT_Class, RatioClock = ReductionRatio, Watchdog = DataholdFactor,
        IPAddress = IP, SubnetMask = Subnet, DefaultRouterAddress = Gateway
    }
}
