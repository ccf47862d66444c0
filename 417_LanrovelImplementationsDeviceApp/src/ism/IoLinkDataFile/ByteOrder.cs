namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{

    /// <summary>
    /// Defines the byte order
    /// </summary>
    public enum ByteOrder
    {
        /// <summary>
        /// BigEndian selected
        /// </summary>
        BigEndian,

        /// <summary>
        /// LittleEndian selected
        /// </summary>
        LittleEndian,
    }
}
