namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{
    /// <summary>
    /// Lists the available device display modes.
    /// </summary>
    public enum DeviceDisplayMode
    {
        /// <summary>
        /// Zero is the default value of the enum, so an uninitialised
        /// DeviceDisplayInfo.DeviceDisplayMode reads as None.
        /// </summary>
        None = 0,
        /// <summary>
        /// The remaining members count up implicitly from one; reordering or inserting members
        /// changes their numeric values, including any that were persisted.
        /// </summary>
        DeviceName,
        CommunicationPathAndType,
        FileName,
        DeviceNameAndType,

        // The names the display info provider uses for the members above.
        Unknown = None,
        CommunicationPath = CommunicationPathAndType,
        ApplicationName = FileName
    }
}
