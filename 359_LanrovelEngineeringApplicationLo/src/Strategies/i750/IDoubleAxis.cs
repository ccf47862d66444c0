namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Model.Device;


    /// <summary>
    /// Interface for the double axis commands.
    /// </summary>
    [Strategy]
    public interface IDoubleAxis : IDeviceStrategy
    {
        /// <summary>
        /// Gets or sets the device the strategy reads from and writes to.
        /// </summary>
        IDevice Device { get; set; }

        /// <summary>
        /// Gets the axis type parameter identifier.
        /// </summary>
        byte? AxisType { get; }

        /// <summary>
        /// Gets the serial number Parameter identifier.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Identifies second axis
        /// </summary>
        /// <returns>Result of identification</returns>
        object IdentifySecondAxis();
    }
}
