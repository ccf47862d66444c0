using PELTELOR.ElreVia.ProfinetIO.Data;
using System;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Interface for Profinet IO device functionality
    /// </summary>
    interface IPNIODevice
    {
        /// <summary>
        /// Gets the guid of IPNIODevice
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Gets the Profinet IO device id
        /// </summary>
        IPNIODeviceIdentificationBase PNIODeviceID { get; }
    }
}
