namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System.Collections.Generic;
    using System.IO;

    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Properties of offline devices.
    /// </summary>
    public interface IOfflineDeviceDataElement : IDataElement
    {
        /// <summary>
        /// Updates the file of the offline device.
        /// </summary>
        /// <param name="file">The file.</param>
        void UpdateFile(FileInfo file);

        /// <summary>
        /// Gets or sets the device password.
        /// </summary>
        /// <value>The device password.</value>
        string DevicePassword { get; set; }

        /// <summary>
        /// Gets or sets the device file from which the offline device is created.
        /// </summary>
        /// <value>The device file.</value>
        IDeviceFile DeviceFile { get; set; }

        /// <summary>
        /// Gets or sets the excluded parameter groups.
        /// </summary>
        /// <value>
        /// The excluded parameter groups.
        /// </value>
        ParameterGroups ExcludedParameterGroups { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all saveable parameters shall be saved.
        /// </summary>
        /// <value>
        /// <c>true</c> if all available parameters will be saved; otherwise <c>false</c>.
        /// </value>
        bool SaveAllParameter { get; set; }

        /// <summary>
        /// Gets or sets the connection information of the offline device.
        /// </summary>
        /// <value>The connection information.</value>
        ConnectionInformation ConnectionInformation { get; set; }

        /// <summary>
        /// Gets or sets a list of parameter values which are invalid for the offline device.
        /// </summary>
        /// <value>The invalid parameter values.</value>
        List<IParameterValue> InvalidParameterValues { get; set; }

        /// <summary>
        /// Sets and creates a device file for the target file.
        /// </summary>
        /// <param name="targetFile">The file.</param>
        /// <remarks>The file has to exist.</remarks>
        void SetDeviceFile(FileInfo targetFile);

        /// <summary>
        /// Creates an DeviceFile object from an existing file.
        /// </summary>
        /// <param name="targetFile">The file.</param>
        /// <returns>The corresponding DeviceFile object.</returns>
        IDeviceFile CreateDeviceFile(FileInfo targetFile);
    }
}
