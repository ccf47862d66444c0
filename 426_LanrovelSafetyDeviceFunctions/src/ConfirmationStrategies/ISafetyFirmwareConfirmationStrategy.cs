namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    #region using directives

    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    #endregion

    /// <summary>
    /// Interface for safety firmware confirmation strategies
    /// </summary>
    public interface ISafetyFirmwareConfirmationStrategy : IConfirmationStrategy
    {
        /// <summary>
        /// Gets the name of the strategy
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the firmware status of a safety device.
        /// </summary>
        /// <param name="engineeringDevice">The engineering device for which the operation is executed.</param>
        /// <returns>An operation result containing the firmware status.</returns>
        OperationResult<FirmwareStatus> GetFirmwareStatus(object engineeringDevice);
    }
}
