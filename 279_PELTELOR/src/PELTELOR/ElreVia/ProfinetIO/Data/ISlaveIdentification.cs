namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// Interface for slave identifiaction
    /// </summary>
    interface ISlaveIdentification : IPNIODeviceIdentificationBase
    {
        /// <summary>
        /// Gets or sets the mac address
        /// </summary>
        byte[] Mac { get; set; }
    }
}
