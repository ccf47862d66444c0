namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Enumerates the available slots
    /// </summary>
    public enum ModuleSlot
    {
        /// <summary>
        /// No slot
        /// </summary>
        None,

        /// <summary>
        /// The memory module slot
        /// </summary>
        MemoryModuleSlot,

        /// <summary>
        /// The safety module slot
        /// </summary>
        SafetyModuleSlot,

        /// <summary>
        /// Communication module 1 slot
        /// </summary>
        CommunicationModule1Slot,

        /// <summary>
        /// Communication module 2 slot
        /// </summary>
        CommunicationModule2Slot
    }
}
