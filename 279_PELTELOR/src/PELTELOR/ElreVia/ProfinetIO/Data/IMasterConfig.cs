namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Adds to the base identity the address range a controller uses (FirstIPAddress to
    /// LastIPAddress), slave address defaults and watchdog settings.
    /// </summary>
    interface IMasterConfig : IPNIODeviceIdentificationBase
    {      
        /// <summary>
        /// Gets or sets the default ip address of slaves
        /// </summary>
        byte[] DefaultSlaveGateway { get; set; }

        /// <summary>
        /// Gets or sets the default ip subnet mask of slaves
        /// </summary>
        byte[] DefaultSlaveSubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the first ip address of a controller
        /// </summary>
        byte[] FirstIPAddress { get; set; }

        /// <summary>
        /// Gets or sets the last ip address of controller
        /// </summary>
        byte[] LastIPAddress { get; set; }

        /// <summary>
        /// Gets or sets if watchdog is active
        /// </summary>
        bool WatchdogActive { get; set; }

        /// <summary>
        /// Gets or sets if watchdog is enabled
        /// </summary>
        bool WatchdogEnabled { get; set; }

        /// <summary>
        /// Gets or sets the watchdog interval
        /// </summary>
        ushort WatchdogInterval { get; set; }       
    }
}
