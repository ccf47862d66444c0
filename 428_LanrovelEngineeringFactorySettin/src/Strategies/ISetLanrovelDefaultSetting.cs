using Lanrovel.Engineering.FactorySettings.Contracts.Model;

namespace Lanrovel.Engineering.FactorySettings.Contracts.Strategies
{
    /// <summary>
    /// Interface to set factory settings strategy
    /// </summary>
    public interface ISetLanrovelDefaultSetting
    {
        /// <summary>
        /// Get, if the device or PST can execute factory settings
        /// </summary>
        bool CanSetLanrovelDefaultSetting { get; }

        /// <summary>
        /// Loads the Lanrovel default setting to the device, reporting progress and errors to the notification.
        /// </summary>
        /// <returns>True if the default setting was loaded, otherwise false</returns>
        bool SetLanrovelDefaultSetting(Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade.IParameterSetTransferNotification notification);

        /// <summary>
        /// Abort factory settings
        /// </summary>
        void Abort();

        /// <summary>
        /// Message to show on end of Operation
        /// </summary>
        string EndingMessage { get; }
    }
}
