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
        /// Abort factory settings
        /// </summary>
        void Abort();

        /// <summary>
        /// Message to show on end of Operation
        /// </summary>
        string EndingMessage { get; }
    }
}
