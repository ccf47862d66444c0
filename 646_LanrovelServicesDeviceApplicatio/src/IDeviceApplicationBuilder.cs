using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Model.ConnectionManager;
using Lanrovel.Model.DeviceApplication;

namespace Lanrovel.Services.DeviceApplication
{
    /// <summary>
    /// Project/Decription: Interface of the DeviceApplicationBuilder service
    /// </summary>
    [ServiceAttribute]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public interface IDeviceApplicationBuilder
    {
        /// <summary>
        /// Gets the builder for parametersets.
        /// </summary>
        IParametersetBuilder ParametersetBuilder { get; }

        /// <summary>
        /// Gets the builder for loader configurations.
        /// </summary>
        ILoaderConfigurationBuilder LoaderConfigurationBuilder { get; }

        /// <summary>
        /// Creates device application.
        /// </summary>
        /// <returns>Device application file instance</returns>
        IDeviceApplication CreateDeviceApplication();

        /// <summary>
        /// Opens an existing parameterset file.
        /// </summary>
        /// <param name="file">Lanrovel parameter file (lpd)</param>
        /// <returns>Parameter file instance</returns>
        IDeviceApplication Open(FileInfo file);

        /// <summary>
        /// Adds a Parameterset file to device application package.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="parametersetFile">Parameterset file</param>
        void AddParametersetFile(IDeviceApplication deviceApplication, IParameterset parametersetFile);

        /// <summary>
        /// Adds a Loader Configuration file to device application package.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="loaderConfigurationFile">Loader configuration file</param>
        void AddLoaderConfigurationFile(IDeviceApplication deviceApplication, ILoaderConfiguration loaderConfigurationFile);

        /// <summary>
        /// Adds a physical file to device application package without changing its type.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="file">Physical file to embed</param>
        /// <param name="fileType">File type of the file.</param>
        /// <returns>File information</returns>
        IFileInformation AddFile(IDeviceApplication deviceApplication, FileInfo file, FileType fileType);

        /// <summary>
        /// Adds a file as byte array into device application with a changeable name.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="buffer">The byte array of the file</param>
        /// <param name="fileType">File type</param>
        /// <param name="fileName">Filename of the new file</param>
        /// <returns>File information.</returns>
        IFileInformation AddFile(IDeviceApplication deviceApplication, byte[] buffer, FileType fileType, string fileName);

        /// <summary>
        /// Get the collection of file information, of all device application files.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="fileType">File type</param>
        /// <returns>A list of file information instances</returns>
        IEnumerable<IFileInformation> GetFiles(IDeviceApplication deviceApplication, FileType fileType);

        /// <summary>
        /// Check whether the file is available in device application.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="fileName">Filename of the file</param>
        /// <param name="fileType">File type</param>
        /// <returns>True, if the file exists</returns>
        bool FileExists(IDeviceApplication deviceApplication, string fileName, FileType fileType);

        /// <summary>
        /// Check whether the device application contains at least one file of the given type
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="fileType">File type</param>
        /// <returns>True, if the device application contains at least one file of the given type</returns>
        bool ContainsFiles(IDeviceApplication deviceApplication, FileType fileType);

        /// <summary>
        /// Opens a stream for reading the file from device application.
        /// </summary>
        /// <param name="deviceApplication">Device application package</param>
        /// <param name="fileName">Filename of the file</param>
        /// <param name="fileType">File type</param>
        /// <returns>Stream for the file</returns>
        Stream OpenFile(IDeviceApplication deviceApplication, string fileName, FileType fileType);

        /// <summary>
        /// Opens a stream for reading the file from device application.
        /// </summary>
        /// <param name="deviceApplication">Device application package</param>
        /// <param name="fileInformation">File information object</param>
        /// <returns>Stream for the file</returns>
        Stream OpenFile(IDeviceApplication deviceApplication, IFileInformation fileInformation);

        /// <summary>
        /// Copies all files of a specific type from one device application to another one.
        /// </summary>
        /// <param name="sourceDeviceApplication">The source device application package</param>
        /// <param name="targetDeviceApplication">The target device application package</param>
        /// <param name="fileType">The file type of the files to copy</param>
        void CopyFiles(IDeviceApplication sourceDeviceApplication, IDeviceApplication targetDeviceApplication, FileType fileType);

        /// <summary>
        /// Copy the content of the program descriptions section from device application into the parameterset file.
        /// </summary>
        /// <param name="sourceDeviceApplication">Source device application package</param>
        /// <param name="parameterset">Target parameterset file</param>
        void CopyProgramDescription(IDeviceApplication sourceDeviceApplication, IParameterset parameterset);

        /// <summary>
        /// Sets a supplement for a file inside the device application.
        /// </summary>
        /// <param name="file">File information object that specifies the file</param>
        /// <param name="name">Unique name of the supplement</param>
        /// <param name="value">Value for the specific supplement</param>
        void SetSupplement(IFileInformation file, string name, string value);

        /// <summary>
        /// Gets a supplement for a file inside the device application.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="fileName">Filename of the file</param>
        /// <param name="propertyName">Unique name of the supplement</param>
        /// <returns>Value for the specific supplement or string.empty if not available</returns>
        string GetSupplement(IDeviceApplication deviceApplication, string fileName, string propertyName);

        /// <summary>
        /// Saves the device application to a file on the disk.
        /// In addition, the device application gets associated with the file.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="file">The path of the device application file</param>
        /// <param name="modificationToolData">Data about the modification tool</param>
        void Save(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData);

        /// <summary>
        /// Save the device application at a given path.
        /// This method disregards the device application's association state and does not check whether filenames need to be changed to match certain portions of the archive file's name.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="file">Path to the device application file.</param>
        /// <param name="modificationToolData">Data about the modification tool</param>
        /// <param name="archiveFormat">Format to which the device application should be stored</param>
        /// <param name="createNewGuid">Indicates whether a new GUID should be given to the device</param>
        void Save(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData, Version archiveFormat, bool createNewGuid = false);

        /// <summary>
        /// Saves the device application to the temporary directory.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="modificationToolData">Data about the modification tool</param>
        /// <returns>Path to the temporary file on the hard disk</returns>
        FileInfo SaveTemporary(IDeviceApplication deviceApplication, ModificationToolData modificationToolData);

        /// <summary>
        /// Saves the device application to the specified file location.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="file">Desired file location</param>
        /// <param name="modificationToolData">Data about the modification tool</param>
        /// <param name="archiveFormat">Format to which the device application should be stored</param>
        /// <param name="createNewGuid">Indicates whether a new GUID should be given to the device</param>
        void SaveTemporary(IDeviceApplication deviceApplication, FileInfo file, ModificationToolData modificationToolData, Version archiveFormat, bool createNewGuid = false);

        /// <summary>
        /// Gets the connection information of the device application.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <returns>The connection information</returns>
        ConnectionInformation GetConnection(IDeviceApplication deviceApplication);

        /// <summary>
        /// Sets the connection information of the device application.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        /// <param name="connection">The connection information</param>
        void SetConnection(IDeviceApplication deviceApplication, ConnectionInformation connection);

        /// <summary>
        /// Removes the connection information of the device application.
        /// </summary>
        /// <param name="deviceApplication">Target device application package</param>
        void RemoveConnection(IDeviceApplication deviceApplication);

        /// <summary>
        /// Encrypts the given string.
        /// </summary>
        /// <param name="value">String value to encrypt</param>
        /// <returns>The encrypted value in base 64 encoding or <c>null</c> if <paramref name="value"/> is <c>null</c></returns>
        string Encrypt(string value);

        /// <summary>
        /// Decrypts the given string.
        /// </summary>
        /// <param name="value">Base 64 encoded string value to decrypt</param>
        /// <returns>The decrypted value or <c>null</c> if <paramref name="value"/> is <c>null</c></returns>
        string Decrypt(string value);
    }
}
