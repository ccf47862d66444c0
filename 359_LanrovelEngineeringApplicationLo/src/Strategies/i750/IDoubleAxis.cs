namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;


    /// <summary>
    /// Interface for the double axis commands.
    /// </summary>
    [Strategy]
    public interface IDoubleAxis : IDeviceStrategy
    {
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
