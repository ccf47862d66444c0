namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Data;
    using System.Xml;

    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.Device.Identification;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Facade of the offline data.
    /// </summary>
    [Service]
    public interface IOfflineFrameFacade
    {
        /// <summary>
        /// Determines whether the specified directory contains device files.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <returns><c>true</c> if the directory contains device files; otherwise <c>false</c>.</returns>
        bool ContainsDeviceFiles(DirectoryInfo directory);

        /// <summary>
        /// Gets the device files of the specified directory.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="includeSubDirectories">Set to <c>true</c> to include the subdirectories.</param>
        /// <returns>The device files.</returns>
        IEnumerable<IDeviceFile> GetDeviceFiles(DirectoryInfo directory, bool includeSubDirectories);

        /// <summary>
        /// Selects the device description for the device file.
        /// </summary>
        /// <param name="deviceFile">The device file.</param>
        /// <param name="deviceDescription">The device description.</param>
        void SelectDeviceDescription(IDeviceFile deviceFile, IDeviceDescription deviceDescription);

        /// <summary>
        /// Gets or sets the CollectionView of the ListView in the device list.
        /// </summary>
        System.ComponentModel.ICollectionView OfflineDevicesCollectionView { get; set; }

        /// <summary>
        /// Gets the <see cref="IOfflineFolder"/> where the offline devices are stored.
        /// </summary>
        IOfflineFolder OfflineFolderRoot { get; }

        /// <summary>
        /// All offline devices currently held in the project.
        /// </summary>
        IEnumerable<IDevice> OfflineDevices { get; }

        /// <summary>
        /// Determines whether the specified project element is an offline element.
        /// </summary>
        /// <param name="projectElement">
        /// The project element.
        /// </param>
        /// <returns>
        /// <c>true</c> if the project element is an offline element; otherwise <c>false</c>.
        /// </returns>
        bool IsOfflineElement(IProjectElement projectElement);

        /// <summary>
        /// Gets the folder for the project element. Returns the offline folder root if the element has no folder.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <returns>The folder for the project element or the offline folder root.</returns>
        IFolder GetFolder(IProjectElement projectElement);

        /// <summary>
        /// Gets the source directory of the project element.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <returns>The source directory of the project element.</returns>
        DirectoryInfo GetSourceDirectory(IProjectElement projectElement);

        /// <summary>
        /// Gets the description for an offline folder.
        /// </summary>
        /// <param name="offlineFolder">The offline folder.</param>
        /// <returns>The description.</returns>
        string GetDescription(IOfflineFolder offlineFolder);

        /// <summary>
        /// Updates the description for an offline folder.
        /// </summary>
        /// <param name="offlineFolder">The offline folder.</param>
        /// <param name="description">The description.</param>
        void UpdateDescription(IOfflineFolder offlineFolder, string description);

        /// <summary>
        /// Closes the offline data.
        /// </summary>
        void CloseOfflineData();

        /// <summary>
        /// Reads the device file and determines all available device descriptions of the offline device.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>A <see cref="IDeviceFile"/> with all device descriptions and the data element.</returns>
        IDeviceFile ReadDeviceFile(FileInfo file);

        /// <summary>
        /// Reads the device file and determines all available device descriptions of the offline device.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="allowsOnlyLda">
        /// Set to true if only lda can be processed.
        /// The property <see cref="IDeviceFile.CanInsert"/> of the resulting instance
        /// will be <c>false</c> if this parameter is set to <c>true</c> and the file is neither in binary
        /// nor in xml format but in compressed binary (ldz).
        ///
        /// The method tries to decompress the file and can throw a deployment exception if decompression fails.
        /// </param>
        /// <returns>A <see cref="IDeviceFile"/> with all device descriptions and the data element.</returns>
        IDeviceFile ReadDeviceFile(FileInfo file, bool allowsOnlyLda);

        /// <summary>
        /// Opens or reopens offline data whose root folder is <paramref name="sourceDirectory" />
        /// into the current project.
        /// Created offline devices are put to the offline directory <paramref name="sourceDirectory" />.
        /// This method should only be called when a command triggered by the user is processed.
        /// </summary>
        /// <param name="sourceDirectory">
        /// The source directory.
        /// </param>
        /// <param name="deviceFiles">
        /// The device files.
        /// </param>
        /// <param name="addOnlineDevices">
        /// If true: Online devices will be added too if the source directory was already opened
        /// and is reopened by this method (namely after system startup or after the user has
        /// closed the offline data).
        /// Specifying true is equal to a select click on the offline dir in the project explorer.
        /// Otherwise nothing has to happen because offline data have to be loaded once into one
        /// project only - in a second project only references to the same physical offline files should be used.
        /// </param>
        /// <param name="notificationHandler">Reports advancement and success of the process.</param>
        /// <param name="identificationProcessHandler">
        /// The identification process handler.
        /// A null value activates the default identification process handling.
        /// </param>
        /// <param name="isCommandPrompt">
        /// Some actions should not apply when executing commands.
        /// Specify true if this method is invoked via command prompt.
        /// </param>
        /// <param name="selectOfflineFolderRoot">
        /// Specify true to select the "Offline Folder (root)" when this method has finished successfully.
        /// </param>
        /// <returns>All offline devices of the corresponding files in the project after the command was executed.</returns>
        IEnumerable<IDevice> OpenOfflineData(DirectoryInfo sourceDirectory, IEnumerable<IDeviceFile> deviceFiles, bool addOnlineDevices, ICancelProjectNotificationHandler notificationHandler, IIdentificationProcessHandler identificationProcessHandler, bool isCommandPrompt = false, bool selectOfflineFolderRoot = true);

        /// <summary>
        /// Opens or reopens offline data whose root folder is <paramref name="sourceDirectory" />
        /// into the current project.
        /// Created offline devices are put to the offline directory <paramref name="sourceDirectory" />.
        /// This method should only be called when a command triggered by the user is processed.
        /// </summary>
        /// <param name="args">
        /// Specifying additional arguments.
        /// </param>
        /// <param name="notificationHandler">Reports advancement and success of the process.</param>
        /// <param name="identificationProcessHandler">
        /// The identification process handler.
        /// A null value activates the default identification process handling.
        /// </param>
        /// <param name="isCommandPrompt">
        /// Some actions should not apply when executing commands.
        /// Specify true if this method is invoked via command prompt.
        /// </param>
        /// <returns>All offline devices of the corresponding files in the project after the command was executed.</returns>
        IEnumerable<IDevice> OpenOfflineData(OpenOfflineDataArgs args, ICancelProjectNotificationHandler notificationHandler, IIdentificationProcessHandler identificationProcessHandler, bool isCommandPrompt = false);

        /// <summary>
        /// Saves the modified offline data.
        /// </summary>
        /// <param name="projectElement">The project element to save.</param>
        /// <param name="saveModifiedOnly">
        /// if set to <c>true</c> only save modified nodes, otherwise save all offline data.
        /// </param>
        /// <param name="notificationHandler">Reports advancement and success of the process.</param>
        void SaveOfflineData(IProjectElement projectElement, bool saveModifiedOnly, IProjectNotificationHandler notificationHandler);

        /// <summary>
        /// Sets the target directory. This directory will simply be used for the next Write command.
        /// </summary>
        /// <param name="targetDirectory">The target directory.</param>
        void SetTargetDirectory(DirectoryInfo targetDirectory);

        /// <summary>
        /// Sets the target file name. This filename will simply be used for the next Write command.
        /// </summary>
        /// <param name="device">The device to change the property for.</param>
        /// <param name="fileName">The file name.</param>
        void SetTargetFileName(IDevice device, string fileName);

        /// <summary>
        /// Event which is fired when new offline data is saved in OnSave operation
        /// </summary>
        event EventHandler OfflineDataSaved;

        /// <summary>
        /// Gets the connection information to an device.
        /// </summary>
        /// <param name="device">The device.</param>
        ConnectionInformation GetConnectionInformation(IDevice device);

        /// <summary>
        /// Stores the connection information to an device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="connectionInformation">The connection information.</param>
        void StoreConnectionInformation(IDevice device, ConnectionInformation connectionInformation);

        /// <summary>
        /// Removes the connection information to an device.
        /// </summary>
        /// <param name="device">The device.</param>
        void RemoveConnectionInformation(IDevice device);

        /// <summary>
        /// Event which is raised if connection information has been changed.
        /// </summary>
        event EventHandler<ConnectionInformationEventArgs> ConnectionInformationChanged;

        /// <summary>
        /// Gets a value indicating whether the specified device supports device application.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>True if application is supported, otherwise false.</returns>
        bool SupportsDeviceApplication(IDevice device);

        /// <summary>
        /// Gets the file for the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The file.</returns>
        FileInfo GetFile(IDevice device);

        /// <summary>
        /// Gets the name for an offline device which should be used for the file name.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="layout">The layout for the device name.</param>
        /// <returns>The default file name.</returns>
        string GetDefaultFilename(IDevice device, string extension, DeviceNameLayout layout = DeviceNameLayout.Default);

        /// <summary>
        /// Generates a new unique filename based on the specified filename.
        /// </summary>
        /// <param name="targetDirectory">The target directory.</param>
        /// <param name="filename">The filename.</param>
        /// <returns>A unique filename.</returns>
        string GetUniqueFilename(DirectoryInfo targetDirectory, string filename);

        /// <summary>
        /// Exports the offline data for an offline folder or an offline device.
        /// Copies them to a target directory.
        /// Offline data need to be saved before they can be exported.
        /// </summary>
        /// <param name="projectElement">The project element.</param>
        /// <param name="targetDirectory">
        /// The target directory.
        /// </param>
        /// <param name="notificationHandler">Reports advancement and success of the process.</param>
        void ExportOfflineData(IProjectElement projectElement, DirectoryInfo targetDirectory, IProjectNotificationHandler notificationHandler);

        /// <summary>
        /// Measures and exports the offline data for an offline device.
        /// Copies them to a target file.
        /// Offline data need not to be saved before they can be exported.
        /// </summary>
        /// <param name="device">Offline device.</param>
        /// <param name="targetFile">
        /// The target file.
        /// </param>
        /// <param name="notificationHandler">Reports advancement and success of the process.</param>
        void ExportOfflineData(IDevice device, FileInfo targetFile, IProjectNotificationHandler notificationHandler);

        /// <summary>
        /// Removes the existing device link and creates a new one between the specified devices using the API Builder's own device description or the device description from the file.
        /// </summary>
        /// <param name="offlineDevice">The offline device which requires a new device link.</param>
        /// <param name="deviceFile">The offline device file used to create the offline device.</param>
        /// <param name="useCommonDeviceDescription">State if common device description is used.</param>
        /// <remarks>This method is only used after deserializing project data and ensures that the device file and device description of the first axis and its link are consistent.</remarks>
        void RestoreLink(IDevice offlineDevice, IDeviceFile deviceFile, bool useCommonDeviceDescription);

        /// <summary>
        /// Gets the axis and GUID info of the device.
        /// </summary>
        /// <param name="xmlDocument">The Xml document.</param>
        /// <param name="deviceGuid">The device GUID.</param>
        /// <returns>A tuple containing the axis and GUID string of the device.</returns>
        Tuple<string, string> GetAxisAndGuidInfo(XmlDocument xmlDocument, string deviceGuid);

        /// <summary>
        /// Writes the double axis information to the .INFO file.
        /// </summary>
        /// <param name="infoFile">The info file.</param>
        /// <param name="doubleAxesTuplesList">List for double axes tuples.</param>
        void WriteDoubleAxisInformation(FileInfo infoFile, List<Tuple<IDevice, IDevice>> doubleAxesTuplesList);
    }
}
