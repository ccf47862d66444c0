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
        Offline = 1
    }
}
