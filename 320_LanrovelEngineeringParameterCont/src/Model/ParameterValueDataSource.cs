namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes where the parameter value is taken from.
    /// </summary>
    public enum ParameterValueDataSource
    {
        /// <summary>
        /// From a connected device.
        /// </summary>
        Device = 0,

        /// <summary>
        /// From the offline value.
        /// </summary>
        Offline = 1,

        /// <summary>
        /// The value a view shows: the device value while the device is online, else the offline value.
        /// </summary>
        View = 2,

        /// <summary>
        /// The value kept in the project.
        /// </summary>
        Project = 3,

        /// <summary>
        /// From the device while it is online.
        /// </summary>
        Online = 4
    }
}
