namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{
    using System.IO;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Provides information about an offline file.
    /// </summary>
    public interface IDeviceFile
    {
        /// <summary>
        /// Gets the offline data file.
        /// </summary>
        /// <value>The file.</value>
        FileInfo File { get; }

        /// <summary>
        /// Gets the name of the offline file.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Gets a value indicating whether the file can be inserted.
        /// </summary>
        bool CanInsert { get; }

        /// <summary>
        /// Gets the PDB identifier.
        /// </summary>
        string PdbId { get; }

        /// <summary>
        /// Gets the name of the device type.
        /// </summary>
        string DeviceTypeName { get; }

        /// <summary>
        /// Gets the number of parameter which are stored within the offline file.
        /// </summary>
        int ParameterValueCount { get; }
        
        /// <summary>
        /// Gets the device category of the description
        /// </summary>
        string EncodedType { get; }

        /// <summary>
        /// Gets the CRC16-checksum for the Safety Parameters.
        /// </summary>
        string SafetyParametersChecksum { get; }

        /// <summary>
        /// Gets the message which will be shown in the device list.
        /// </summary>
        string ValidationMessage { get; }

        /// <summary>
        /// Gets the <see cref="IDeviceDescription" /> which was chosen or found by the user.
        /// </summary>
        IDeviceDescription SelectedDeviceDescription { get; }

        /// <summary>
        /// Gets a list of device descriptions which are available for this device.
        /// </summary>
        ReadOnlyCollection<IDeviceDescription> MatchingDeviceDescriptions { get; }
        
        /// <summary>
        /// Gets a value indicating whether the file will be created for a safe device.
        /// </summary>
        bool AuthenticationRequired { get; }

        /// <summary>
        /// Authenticates the offline device.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns><c>true</c> if the password is valid; otherwise <c>false</c>.</returns>
        bool Authenticate(string password);

        /// <summary>
        /// Gets the connection information of the device.
        /// </summary>
        ConnectionInformation ConnectionInformation { get; }

        /// <summary>
        /// Points the device file at a different file on disk, for example after the offline data
        /// has been written to a new location.
        /// </summary>
        void UpdateDeviceFile(FileInfo file);

        /// <summary>
        /// Gets a value indicating whether this device file supports device application.
        /// </summary>
        /// <value><c>true</c> if [supports device application]; otherwise, <c>false</c>.</value>
        bool SupportsDeviceApplication { get; }

        /// <summary>
        /// Writes the offline data to the device file.
        /// </summary>
        /// <param name="device">The device to write.</param>
        /// <param name="updateProjectData">Value indicating whether project data shall be updated.</param>
        /// <param name="createNewGuid">Value indicating whether a new Guid shall be used for the lda.</param>
        void Write(IDevice device, bool updateProjectData, bool createNewGuid = false);
    }
}
