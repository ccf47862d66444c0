namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{
    /// <summary>
    /// Lists the possible layout of the device identification.
    /// </summary>
    public enum DeviceNameLayout
    {
        /// <summary>
        /// The separator format.
        /// </summary>
        Default,

        /// <summary>
        /// Name of the device without any type (ex. Ax1).
        /// </summary>
        Name,

        /// <summary>
        /// Type and name (ex. "8400_HighLine_46C_S000(Ax1)")
        /// </summary>
        TypeAndName,

        // The names the offline frame uses for the members above.
        NameOnly = Name,
        WithProductName = TypeAndName
    }
}
