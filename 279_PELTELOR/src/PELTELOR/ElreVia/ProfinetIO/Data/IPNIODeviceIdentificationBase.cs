namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Base identity shared by controller and slave interfaces. Addresses are raw byte arrays, and
    /// no length is fixed here.
    /// </summary>
    interface IPNIODeviceIdentificationBase
    {
        /// <summary>
        /// Gets or sets the station name
        /// </summary>
        string StationName { get; set; }

        /// <summary>
        /// Gets or sets the ip address
        /// </summary>
        byte[] IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the ip subnet mask
        /// </summary>
        byte[] SubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the default gateway
        /// </summary>
        byte[] DefaultGateway { get; set; }     
    }
}
