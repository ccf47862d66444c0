using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DeviceFunctions
{
    /// <summary>
    /// Picks how safety settings go to the device. StrategyName identifies the transfer, and the
    /// returned strategy depends on the given safety option description.
    /// </summary>
    public interface ITransferManager
    {
        /// <summary>
        /// An identifier for the transfer.
        /// </summary>
        string StrategyName { get; }

        /// <summary>
        /// Returns the transfer strategy for the given safety option description.
        /// </summary>
        IDeviceTransfer GetTransferStrategy(ISafetyOptionDescription safetyOptionDescription);
    }
}
