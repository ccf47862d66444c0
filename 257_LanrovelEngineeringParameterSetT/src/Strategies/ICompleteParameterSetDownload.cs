using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies
{
    /// <summary>
    /// Strategy for downloading complete parameter set
    /// The only thing that differs than normal parameter download is that we can do is to download the Safety Data which we do
    /// before everything else
    /// </summary>
    [Strategy]
    public interface ICompleteParameterSetDownload : IDeviceStrategy
    {
        /// <summary>
        /// Gets a value indicating whether this instance can perform parameter set download on its device.
        /// </summary>
        bool HasParameterSetDownload { get; }

        /// <summary>
        /// Gets the number of parameter sets on the device.
        /// </summary>
        int NumberOfParameterSets { get; }

        /// <summary>
        /// Performs a parameter set download. The values of a parameter set can be set through the GetParameterSetValues operation.
        /// </summary>
        /// <param name="parameterSetNumber">The number of the parameter set that shall be downloaded.</param>
        /// <param name="values">The values to be downloaded. The Key is the transfer group id, the value collection
        /// contains the non-default values</param>
        /// <returns>True, if the complete false, otherwise</returns>
        bool DownloadParameterSet(int parameterSetNumber, IDictionary<int, ReadOnlyCollection<IParameterValue>> values, IDictionary<AbstractFile, string> safetyData, IParameterSetTransferNotification notification);

        /// <summary>
        /// Load the safety data of a parameterset file on the pc and loads all parameter defined as modifiable into the safety data
        /// </summary>
        /// <param name="safetyData">The safety data of a parameter set file</param>
        /// <returns>True if loading the data worked, otherwise false</returns>
        bool LoadSafetyData(IDictionary<AbstractFile, string> safetyData);

        /// <summary>
        /// Aborts any running activities of this strategy.
        /// </summary>
        void Abort();
    }
}
