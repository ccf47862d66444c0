namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin
{
    /// <summary>
    /// Plc-specific properties of the device description info object corresponding to stand-alone ParameterEditor plugins
    /// </summary>
    class DevDescCustomItemsPlc
    {
        //--- SoftPLC ---

        /// <summary>
        /// How this device description element handles an associated fixpoint manager
        /// </summary>
        public FixPointSupport SoftPlcParaMgrFixPoint = new FixPointSupport(false, false);

        /// <summary>
        /// A value type, so copying SoftPlcParaMgrFixPoint into a local and changing that copy
        /// leaves the field unchanged; assign the whole struct back.
        /// </summary>
        public struct FixPointSupport
        {
            // Supports an associated fixpoint manager
            public bool IsSupported;
            // Should an associated fixpoint manager be overwritten by an automatically determined one
            public bool IsOverwritable;

            /// <summary>
            /// The fields stay public and writable after construction, so this only sets starting
            /// values.
            /// </summary>
            public FixPointSupport(bool supported, bool isOverwritable)
            {
                // The field default builds this with both values false, meaning no fixpoint
                // support and no overwrite.
                IsSupported = supported;
                IsOverwritable = isOverwritable;
            }
        }
    }
}
