using System.Collections.Generic;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services
{
    /// <summary>
    /// Service for parameter set download
    /// The only difference now is the download of the safety data which has to run first.
    /// </summary>
    [Service]
    public interface ICompleteParameterSetDownload
    {
        /// <summary>
        /// Determines whether the device has the parameter set download implementation
        /// </summary>
        /// <param name="device">Device to analize</param>
        /// <returns>True, if the device has parameter set download</returns>
        bool HasParameterSetDownload(IDevice device);

        /// <summary>
        /// Gets the device's parameter set count.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The parameter set count</returns>
        int NumberOfParameterSets(IDevice device);

        /// <summary>
        /// Gets a new standard transfer instance for an parameter set download
        /// </summary>
        /// <param name="device">the device to construct the transfer for</param>
        /// <returns>An instance of a transfer</returns>
        IParameterSetDownloadTransfer GetParameterSetDownloadTransfer(IDevice device);

        /// <summary>
        /// Sets the start stop options for the transfer
        /// </summary>
        /// <param name="transfer">The transfer</param>
        /// <param name="inhibitController">The controller inhibit behavior</param>
        /// <param name="stopApplication">The applicationS topper behavior</param>
        /// <param name="startApplication">The application starter behavior</param>
        /// <param name="enableController">The controller enabler behavior</param>
        void SetStartStopOptions(IParameterSetDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController);

        /// <summary>
        /// Sets the parameters and other values to be downloaded.
        /// </summary>
        /// <param name="transfer">The transfer for download</param>
        /// <param name="parameterSet">The number of the parameter set to be downloaded</param>
        /// <param name="values">The valuesz to be downloaded</param>
        void SetValuesToDownload(IParameterSetDownloadTransfer transfer, int parameterSet, Dictionary<int, IEnumerable<IParameterValue>> values, IDictionary<AbstractFile, string> safetyData);

        /// <summary>
        /// Load the safety data of the specified device 
        /// </summary>
        bool LoadSafetyData(IDevice device, IDictionary<AbstractFile, string> safetyData);
    }

    /// <summary>
    /// Service for parameter set download
    /// </summary>
    [Service]
    public interface IParameterSetDownload
    {
        /// <summary>
        /// Determines whether the device has the parameter set download implementation
        /// </summary>
        /// <param name="device">Device to analize</param>
        /// <returns>True, if the device has parameter set download</returns>
        bool HasParameterSetDownload(IDevice device);

        /// <summary>
        /// Gets the device's parameter set count.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The parameter set count</returns>
        int NumberOfParameterSets(IDevice device);

        /// <summary>
        /// Gets a new standard transfer instance for an parameter set download
        /// </summary>
        /// <param name="device">the device to construct the transfer for</param>
        /// <returns>An instance of a transfer</returns>
        IParameterSetDownloadTransfer GetParameterSetDownloadTransfer(IDevice device);

        /// <summary>
        /// Sets the start stop options for the transfer
        /// </summary>
        /// <param name="transfer">The transfer</param>
        /// <param name="inhibitController">The controller inhibit behavior</param>
        /// <param name="stopApplication">The applicationS topper behavior</param>
        /// <param name="startApplication">The application starter behavior</param>
        /// <param name="enableController">The controller enabler behavior</param>
        /// <param name="loadLanrovelDefaultSetting">If set true Lanrovel default setting will be loaded to the device</param>
        /// <param name="saveUserSetting">If set true OEM user setting will be loaded to the device after loading, The value of IDevice.RSTStatus will set to forcestate</param>
        void SetStartStopOptions(IParameterSetDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController, bool loadLanrovelDefaultSetting, bool saveUserSetting);

        /// <summary>
        /// Sets the parameters and other values to be downloaded.
        /// </summary>
        /// <param name="transfer">The transfer for download</param>
        /// <param name="parameterSet">The number of the parameter set to be downloaded</param>
        /// <param name="values">The valuesz to be downloaded</param>
        void SetValuesToDownload(IParameterSetDownloadTransfer transfer, int parameterSet, Dictionary<int, IEnumerable<IParameterValue>> values);
    }

    /// <summary>
    /// Service for parameter set download upload
    /// </summary>
    [Service]
    public interface IParameterSetUpload
    {
        /// <summary>
        /// Determines whether the device has the parameter set upload implementation
        /// </summary>
        /// <param name="device">Device to analize</param>
        /// <returns>True, if the device has parameter set upload</returns>
        bool HasParameterSetUpload(IDevice device);

        /// <summary>
        /// Gets a new standard transfer instance for an parameter set upload
        /// </summary>
        /// <param name="device">the device to construct the transfer for</param>
        /// <returns>An instance of a transfer</returns>
        IParameterSetUploadTransfer GetParameterSetUploadTransfer(IDevice device);
    }
}
