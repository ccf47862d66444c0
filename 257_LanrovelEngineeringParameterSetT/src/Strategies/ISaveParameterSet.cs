using System.ComponentModel;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies
{
    /// <summary>
    /// Strategy for saving parameter set
    /// </summary>
    [Strategy]
    public interface ISaveParameterSet : IDeviceStrategy
    {
        /// <summary>
        /// Gets a value indicating whether this device can save parameter set.
        /// </summary>
        [Browsable(false)]
        bool CanSaveParameterSet { get; }

        /// <summary>
        /// Saves the parameter set.
        /// </summary>
        bool SaveParameterSet(IParameterSetTransferNotification notification);

        /// <summary>
        /// Aborts any running activities of this strategy.
        /// </summary>
        void Abort();

        /// <summary>
        /// Message for the end of a save, kept on the strategy and hidden from property grids like
        /// CanSaveParameterSet; the transfer contract exposes a property of the same name. Null or
        /// empty is not ruled out here.
        /// </summary>
        [Browsable(false)]
        string EndingMessage { get; }
    }
}
