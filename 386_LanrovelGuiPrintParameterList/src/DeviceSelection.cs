namespace Lanrovel.Gui.PrintParameterList
{
    /// <summary>
    /// All is 0, so an unset DeviceSelection means all parameters.
    /// </summary>
    internal enum DeviceSelection
    {
        /// <summary>
        /// Selected
        /// </summary>
        Selected = 1,

        /// <summary>
        /// All
        /// </summary>
        All = 0,

        /// <summary>
        /// The name the dialog records an upload of all devices under.
        /// </summary>
        OneOrMoreDevices = All
    }
}
