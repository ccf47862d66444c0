namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Interface for slave configuration
    /// </summary>
    interface ISlaveParamters
    {   
        /// <summary>
        /// Gets or sets the reduction ratio
        /// </summary>
        ushort ReductionRatio { get; set; }      

        /// <summary>
        /// Gets or sets the rt class
        /// </summary>
        ushort RTClass { get; set; }

        /// <summary>
        /// Gets or sets the send clock
        /// </summary>
        ushort SendClock { get; set; }

        /// <summary>
        /// These match fields in ICommunicationModel, but here RTClass is a raw ushort rather than
        /// RT_Class.
        /// </summary>
        ushort VLANID { get; set; }

        ushort Phase { get; set; }    

        /// <summary>
        /// Per-slave interval, separate from IMasterConfig's own.
        /// </summary>
        ushort WatchdogInterval { get; set; }
    }
}

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    enum MRP_Role : int
    {
        Off = 0,
        Client = 1,
        Manager = 2,
        Manager_Auto = 3
    }
}
