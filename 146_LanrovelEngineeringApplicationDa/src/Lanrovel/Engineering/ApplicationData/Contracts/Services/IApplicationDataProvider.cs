using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.ApplicationData.Contracts.Services
{
    /// <summary>
    /// Application Data Provider component interface.
    /// </summary>
    [Service]
    public interface IApplicationDataProvider
    {
        /// <summary>
        /// Determines the type of the <see cref="IApplicationDataFile"/> type.
        /// </summary>
        /// <param name="file">The full name of the file to check.</param>
        /// <returns>A concrete instance of <see cref="IApplicationDataFile"/></returns>
        IApplicationDataFile DetermineApplicationDataType(string file);

        /// <summary>
        /// Creates an empty data set.
        /// </summary>
        /// <returns>The empty created dataset.</returns>
        IApplicationDataSet CreateDataSet();

        /// <summary>
        /// Checks which <see cref="IApplicationDataFile"/> of the given app dataset is able to download on the given device.
        /// </summary>
        /// <param name="device">The given device.</param>
        /// <param name="dataSet">The given app dataset.</param>
        /// <returns>A list of results which describes per <see cref="IApplicationDataFile"/> which <see cref="ApplicationIndexes"/> is able to download with the
        /// <see cref="IDevice"/>.<see cref="IDeviceDescription"/>.<see cref="IDeviceFirmwareVersionDescription"/>.<see cref="IDeviceFirmwareDescription"/>
        /// combination.</returns>
        IList<IResult<int>> CheckDataDeviceCombination(IDevice device, IApplicationDataSet dataSet);

        /// <summary>
        /// Retrieve a description of what the device can load.
        /// </summary>
        /// <param name="device">The device to be described.</param>
        /// <returns></returns>
        IDataContentDescription GetDataContentDescription(IDevice device);

        /// <summary>
        /// Determines if the parameter set has to be copied to the target.
        /// </summary>
        /// <param name="compatibleValue">The <see cref="CompatibleValue"/> to check. Currently: PlcLicense, IdentKey.</param>
        /// <param name="device">The device from which the data shall be taken.</param>
        /// <param name="dataFile">The parameter set to inspect</param>
        /// <returns>That means copy it yes or no</returns>
        ReadOnlyCollection<string> GetCompatibleValues(CompatibleValue compatibleValue, IDevice device, IApplicationDataFile dataFile);

        /// <summary>
        /// Determine if a file is an i900 or i700 file.
        /// </summary>
        /// <param name="filename"> File to inspect.</param>
        /// <returns>true if i900.</returns>
        bool CheckIsi900(string filename);

        /// <summary>
        /// Reads out the supported application types (<see cref="ApplicationIndexes"/>), for a given <see cref="DeviceType"/>.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns><see cref="List{string}"/> with the supported "Application types" or None if nothing could be resolved.</returns>
        List<string> GetPossibleConnections(DeviceType deviceType, ApplicationIndexes DownloadType);
    }
}
