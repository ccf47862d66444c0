namespace Lanrovel.Safety.DeviceFunctions
{
    using Lanrovel.Safety.Model;

    /// <summary>
    /// The transfer manager api
    /// </summary>
    public interface ITransferManager
    {
        /// <summary>
        /// Gets the name of the transfer manager as a strategy name
        /// </summary>
        string StrategyName { get; }

        /// <summary>
        /// This function returns a matching <see cref="IDeviceTransfer"/> based on the safety option description.
        /// </summary>
        /// <param name="safetyOptionDescription">The device information</param>
        /// <returns>the appropriate transfer implementation</returns>
        IDeviceTransfer GetTransferStrategy(ISafetyOptionDescription safetyOptionDescription);
    }
}
