using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Services
{
    /// <summary>
    /// Service to manage device applications
    /// </summary>
    [Service]
    public interface IDeviceApplicationBuilder
    {
        /// <summary>
        /// Provide access to the parameterset builder to create and work with parameterset files
        /// </summary>
        IParametersetBuilder ParametersetBuilder { get; }

        /// <summary>
        /// Provide access to the loader configuration builder to create and work with loader configuration files
        /// </summary>
        ILoaderConfigurationBuilder LoaderConfigurationBuilder { get; }

        /// <summary>
        /// Creates an new device application
        /// </summary>
        /// <returns>DeviceApplication</returns>
        IDeviceApplication CreateDeviceApplication();

        /// <summary>
        /// Opens the given device application
        /// </summary>
        /// <param name="file">The file that contains the device application</param>
        /// <returns>The given device application, null if file could not be opened</returns>
        IDeviceApplication Open(FileInfo file);

        /// <summary>
        /// Add a parameterset file to the given device application
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="parametersetFile">The parameterset to add</param>
        void AddParametersetFile(IDeviceApplication deviceApplication, IParameterset parametersetFile);

        /// <summary>
        /// Add a loader configuration file to the given device application
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="loaderConfigurationFile">The loader configuration to add</param>
        void AddLoaderConfigurationFile(IDeviceApplication deviceApplication, ILoaderConfiguration loaderConfigurationFile);

        /// <summary>
        /// Adds a file to the device application package.
        /// FileType determines the place where to store the file.
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="file">The file to add</param>
        /// <param name="fileType">The file type determines the place where to store the file in the device application</param>
        IFileInformation AddFile(IDeviceApplication deviceApplication, FileInfo file, FileType fileType);

        /// <summary>
        /// Adds a file to the device application package.
        /// FileType determines the place where to store the file.
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="buffer">The file to add</param>
        /// <param name="fileType">The file type determines the place where to store the file in the device application</param>
        /// <param name="fileName">The name of added file</param>
        IFileInformation AddFile(IDeviceApplication deviceApplication, byte[] buffer, FileType fileType, string fileName);

        /// <summary>
        /// Retrieve all files of the given file type
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileType">The file type to search for</param>
        /// <returns>Collection of file informations</returns>
        IEnumerable<IFileInformation> GetFiles(IDeviceApplication deviceApplication, FileType fileType);

        /// <summary>
        /// Checks whether a file with the given file name exists in the given device application
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileName">The file name to check</param>
        /// <param name="fileType">File type, determines where to look in the archive in the device application</param>
        /// <returns>True, if file exists in the given device application</returns>
        bool FileExists(IDeviceApplication deviceApplication, string fileName, FileType fileType);

        /// <summary>
        /// Checks whether any files exists in the given device application for the file type
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileType">The file type to look for files</param>
        /// <returns>True, if any files are present in the given device application</returns>
        bool ContainsFiles(IDeviceApplication deviceApplication, FileType fileType);

        /// <summary>
        /// Opens the given file from the archive
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileName">The name of the file to open, within the given device application</param>
        /// <param name="fileType">FileType, determines the place where to look for the file, based on defaults.</param>
        /// <returns>Stream with the file content</returns>
        Stream OpenFile(IDeviceApplication deviceApplication, string fileName, FileType fileType);

        /// <summary>
        /// Opens the given file from the device archive
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileInformation">IFileInformation of the file to open, within the given device application</param>
        /// <returns>Stream with the file content</returns>
        Stream OpenFile(IDeviceApplication deviceApplication, IFileInformation fileInformation);

        /// <summary>
        /// Copies all files the given FileType from source to the target device application
        /// </summary>
        /// <param name="sourceDeviceApplication">The source device application where to copy the file(s) from</param>
        /// <param name="targetDeviceApplication">Target device application where to copy the file(s) to</param>
        /// <param name="fileType">FileType, determines the place where to look for files, based on defaults.</param>
        void CopyFiles(IDeviceApplication sourceDeviceApplication, IDeviceApplication targetDeviceApplication, FileType fileType);

        /// <summary>
        /// Copies the description of the program, e.g. name, description from the source deviceApplication to the target deviceApplication
        /// </summary>
        /// <param name="sourceDeviceApplication">The source deviceApplication where to copy the file(s) from</param>
        /// <param name="parameterset">The target deviceApplication, parameterset of the target deviceApplication, where to save the data</param>
        void CopyProgramDescription(IDeviceApplication sourceDeviceApplication, IParameterset parameterset);

        /// <summary>
        /// Sets a property to a file inside a deviceApplication, for example to get more informations to the device file, device version ...
        /// For information to supported keys: see respective description of the migration template
        /// </summary>
        /// <param name="file">the file where to set the value</param>
        /// <param name="name">Name of the property</param>
        /// <param name="value">Value of the property</param>
        void SetSupplement(IFileInformation file, string name, string value);

        /// <summary>
        /// Retrieves a property from the file order of a deviceApplication
        /// </summary>
        /// <param name="deviceApplication">DeviceApplication</param>
        /// <param name="fileName">Name of the file containing the supplement</param>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>String containing the value</returns>
        string GetSupplement(IDeviceApplication deviceApplication, string fileName, string propertyName);

        /// <summary>
        /// Saves the provided deviceApplication to the given file
        /// </summary>
        /// <param name="deviceApplication">The deviceApplication to save</param>
        /// <param name="file">The file where to save the deviceApplication</param>
        /// <param name="modificationToolData">The name and version of the tool having modified the deviceApplication</param>
        void Save(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData);

        /// <summary>
        /// Saves the provided deviceApplication to the given file
        /// </summary>
        /// <param name="deviceApplication">The deviceApplication to save</param>
        /// <param name="file">The file where to save the deviceApplication</param>
        /// <param name="modificationToolData">The name and version of the tool having modified the deviceApplication</param>
        /// <param name="archiveFormat">The archive version of the output device application archive</param>
        /// <param name="createNewGuid">Determines whether a new unique id should be created</param>
        void Save(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData, System.Version archiveFormat, bool createNewGuid = false);

        /// <summary>
        /// Saves the provided deviceApplication to a file in the temporary folder and returns
        /// the file info. it's the responsibility of the caller to delete the temporary file
        /// if not needed anymore.
        /// </summary>
        /// <param name="deviceApplication">The deviceApplication to save</param>
        /// <param name="modificationToolData">The name and version of the tool having modified the deviceApplication</param>
        /// <returns>file info</returns>
        FileInfo SaveTemporary(IDeviceApplication deviceApplication, ModificationToolData modificationToolData);

        /// <summary>
        /// Saves the provided deviceApplication to a file in the temporary folder and returns
        /// the file info. it's the responsibility of the caller to delete the temporary file
        /// if not needed anymore.
        /// </summary>
        /// <param name="deviceApplication">The deviceApplication to save</param>
        /// <param name="file">The file where to save the deviceApplication</param>
        /// <param name="modificationToolData">The name and version of the tool having modified the deviceApplication</param>
        /// <param name="archiveFormat">The archive version of the output device application archive</param>
        /// <param name="createNewGuid">Determines whether a new unique id should be created</param>
        void SaveTemporary(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData, System.Version archiveFormat, bool createNewGuid = false);

        /// <summary>
        /// Retrieves the connection information from the deviceApplication. If for some reason the connection information is not available, an information will be displayed in the log.
        /// </summary>
        /// <param name="deviceApplication">DeviceApplication where to get information from</param>
        /// <returns>ConnectionInformation</returns>
        ConnectionInformation GetConnection(IDeviceApplication deviceApplication);

        /// <summary>
        /// Sets the connection information of the deviceApplication
        /// </summary>
        /// <param name="deviceApplication">Deviceapplication where to set information in</param>
        /// <param name="connection">ConnectionInformation</param>
        void SetConnection(IDeviceApplication deviceApplication, ConnectionInformation connection);

        /// <summary>
        /// Removes the connection information from the deviceApplication
        /// </summary>
        /// <param name="deviceApplication">DeviceApplication</param>
        void RemoveConnection(IDeviceApplication deviceApplication);

        /// <summary>
        /// Encrypts the given string
        /// </summary>
        /// <param name="value">string to be encrypted</param>
        /// <returns>encrypted string</returns>
        string Encrypt(string value);

        /// <summary>
        /// Decrypts the given string
        /// </summary>
        /// <param name="value">string to be decrypted</param>
        /// <returns>decrypted string</returns>
        string Decrypt(string value);

        /// <summary>
        /// Delete all files with the given FileType from the device application
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileType">The FileType, determines the place where to look for the file, based on defaults.</param>
        void DeleteFiles(Model.IDeviceApplication deviceApplication, FileType fileType);

        /// <summary>
        /// Delete files that match the given patterns for the given FileType from the device application
        /// </summary>
        /// <param name="deviceApplication">The target device application</param>
        /// <param name="fileType">The FileType, determines the place where to look for the file, based on defaults.</param>
        /// <param name="patterns">A list of file patterns. Supports the '*' wildcard</param>
        void DeleteFiles(Model.IDeviceApplication deviceApplication, FileType fileType, IList<string> patterns);
    }
}
