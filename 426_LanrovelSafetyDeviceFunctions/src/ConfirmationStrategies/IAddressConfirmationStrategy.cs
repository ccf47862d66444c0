namespace Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies
{
    #region using directives

    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Services;

    #endregion

    /// <summary>
    /// Interface for confirmation strategies for safety address confirmation
    /// </summary>
    public interface IAddressConfirmationStrategy : IConfirmationStrategy
    {
        /// <summary>
        /// Gets the name of the strategy
        /// </summary>
        string Name { get; }
    }
}
