namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Describes logger component ids of the PN-IO device
    /// </summary>
    public static class LoggerComponentIds
    {
        /// <summary>
        /// PN component id
        /// </summary>
        public const uint CMPID_Profinet = 4258;

        /// <summary>
        /// PN-IO device component id
        /// </summary>
        public const uint CMPID_ProfinetDevice = 4119;
    }
}
