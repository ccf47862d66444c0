using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies
{
    /// <summary>
    /// Strategy for uploading a parameter set
    /// </summary>
    [Strategy]
    public interface IParameterSetUpload : IDeviceStrategy
    {
        /// <summary>
        /// Gets a value indicating whether this instance can perform parameter set upload on its device.
        /// </summary>
        [Browsable(false)]
        bool HasParameterSetUpload { get; }

        /// <summary>
        /// Performs a parameter set upload. The value of the parameter set will be collected through the Values
        /// property of the transfer
        /// </summary>
        /// <param name="notification">result of parameter setup upload</param>
        ReadOnlyCollection<IParameterValue> UploadParameterSet(IParameterSetTransferNotification notification);

        /// <summary>
        /// Aborts any running activities of this strategy.
        /// </summary>
        void Abort();
    }
}
