using Lanrovel.Engineering.Device.Contracts.Strategies;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies
{
    /// <summary>
    /// Strategy for downloading a parameter set
    /// </summary>
    [Strategy]
    public interface IParameterSetDownload : IDeviceStrategy
    {
        /// <summary>
        /// Gets a value indicating whether this instance can perform parameter set download on its device.
        /// </summary>
        [Browsable(false)]
        bool HasParameterSetDownload { get;  }

        /// <summary>
        /// Gets the number of parameter sets on the device.
        /// </summary>
        [Browsable(false)]
        int NumberOfParameterSets { get; }

        /// <summary>
        /// Performs a parameter set download. The values of a parameter set can be set through the GetParameterSetValues operation.
        /// </summary>
        /// <param name="parameterSetNumber">The number of the parameter set that shall be downloaded.</param>
        /// <param name="values">The values to be downloaded. The Key is the transfer group id, the value collection
        /// contains the non-default values</param>
        /// <returns>True, if the complete false, otherwise</returns>
        bool DownloadParameterSet(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values, IParameterSetTransferNotification notification);

        /// <summary>
        /// Aborts any running activities of this strategy.
        /// </summary>
        void Abort();
    }
}
