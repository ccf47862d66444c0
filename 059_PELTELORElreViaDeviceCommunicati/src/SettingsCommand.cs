namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Service ids are only meaningful together with CommandGroup.SETTINGS; other groups reuse the
    /// same numbers.
    /// </summary>
    abstract class SettingsCommand
    {
        /// <summary>
        /// Service Identifier 
        /// Get a single setting from the target
        /// </summary>
        public const ushort SRV_GET_INT_VALUE = 0x0001;

        /// <summary>
        /// Service Identifier 
        /// Change a single setting on the target
        /// </summary>
        public const ushort SRV_SET_INT_VALUE = 0x0002;

        /// <summary>
        /// Service Identifier 
        /// Get a single setting from the target
        /// </summary>
        public const ushort SRV_GET_STRING_VALUE = 0x0003;

        /// <summary>
        /// Service Identifier 
        /// Change a single setting on the target
        /// </summary>
        public const ushort SRV_SET_STRING_VALUE = 0x0004;

        /// <summary>
        /// Service Identifier 
        /// Remove a single setting from the target
        /// </summary>
        public const ushort SRV_REMOVE_KEY = 0x0005;
    }
}
