namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Component ids used for logging
    /// </summary>
    internal static class LoggerComponentIds
    {
        /// <summary>
        /// Component id of the PROFINET F-device driver
        /// </summary>
        public const uint CMPID_DRVPROFINETFDEVICE = 0x1F01;

        /// <summary>
        /// Component id of the shared memory IO services
        /// </summary>
        public const uint CMPID_IOSERVICESSHM = 0x1F02;
    }

    /// <summary>
    /// Module type ids
    /// </summary>
    internal static class ModuleTypeIds
    {
        /// <summary>
        /// Module type of a PROFINET IO device module
        /// </summary>
        public const int PNIODeviceModule = 87;
    }
}
