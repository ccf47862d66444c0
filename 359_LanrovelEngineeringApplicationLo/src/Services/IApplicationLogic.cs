namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;

    using Engineering.Communication.Contracts.Model;
    using Engineering.Infrastructure.ProgressNotification;
    using Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.Device.Identification;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Interface for the main project service.
    /// </summary>
    [Service]
    public interface IApplicationLogic
    {
        /// <summary>
        /// Determines whether the connection is used.
        /// </summary>
        /// <param name="connection">
        /// The connection.
        /// </param>
        /// <returns>
        /// True if the connection is in use.
        /// </returns>
        bool IsConnectionInUse(IConnection connection);

        /// <summary>
        /// Closes all unused communication channels.
        /// </summary>
        void CloseUnusedCommunicationChannels();

        /// <summary>
        /// Creates a device on the specified connection.
        /// </summary>
        /// <param name="identificationResult">
        /// The identification result
        /// </param>
        /// <returns>
        /// The device.
        /// </returns>
        IDevice CreateDevice(IIdentificationResult identificationResult);

        /// <summary>
        /// Creates a device on the specified connection.
        /// </summary>
        /// <param name="identificationResult">
        /// The identification result
        /// </param>
        /// <param name="identifyIoLinkDevices">
        /// Determines whether IO-Link slaves shall be identified.
        /// </param>
        /// <returns>
        /// The device.
        /// </returns>
        IDevice CreateDevice(IIdentificationResult identificationResult, bool identifyIoLinkDevices);

        /// <summary>
        /// Creates a device on the specified connection.
        /// </summary>
        /// <param name="connection">
        /// The connection.
        /// </param>
        /// <returns>
        /// The device.
        /// </returns>
        IDevice AddDevice(IConnection connection);

        /// <summary>
        /// Creates a device on the specified connection and adds IOx slaves when identified.
        /// </summary>
        /// <param name="connection">
        /// The connection.
        /// </param>
        /// <param name="identificationProcessHandler">
        /// The identification process handler.
        /// </param>
        /// <returns>
        /// The device.
        /// </returns>
        IDevice AddDevice(IConnection connection, IIdentificationProcessHandler identificationProcessHandler);

        /// <summary>
        /// Adds a device.
        /// </summary>
        /// <param name="connection">
        /// The connection.
        /// </param>
        /// <param name="deviceDescription">
        /// The device description.
        /// </param>
        /// <param name="identificationProcessHandler">
        /// The identification process handler.
        /// </param>
        /// <param name="progress">
        /// An object for notification of the progress of the identification.
        /// </param>
        /// <returns>
        /// The device.
        /// </returns>
        IDevice AddDevice(
            IConnection connection,
            IDeviceDescription deviceDescription,
            IIdentificationProcessHandler identificationProcessHandler,
            Progress<Percentage> progress);

        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        void AddDevice(IDevice device);

        /// <summary>
        /// Adds a device with the specified result.
        /// </summary>
        /// <param name="identificationResult">
        /// The device identification result.
        /// </param>
        /// <returns>
        /// The device.
        /// </returns>
        IDevice AddDevice(IIdentificationResult identificationResult);

        /// <summary>
        /// Adds devices to the project by device description and device name.
        /// </summary>
        /// <param name="deviceDescription">Device description.</param>
        /// <param name="deviceName">Main device name.</param>
        /// <returns>Added devices.</returns>
        IEnumerable<IDevice> AddDevices(IDeviceDescription deviceDescription, string deviceName);

        /// <summary>
        /// Adds an offline device from lda file.
        /// </summary>
        /// <param name="ldaFile">
        /// The file.
        /// </param>
        /// <param name="deviceName">
        /// The name of the device.
        /// </param>
        /// <returns>
        /// The added device.
        /// </returns>
        IDevice AddDevice(FileInfo ldaFile, string deviceName);

        /// <summary>
        /// Adds an offline device from lda file.
        /// </summary>
        /// <param name="ldaFile">
        /// The file.
        /// </param>
        void AddDevice(FileInfo ldaFile);

        /// <summary>
        /// Removes the specified device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        void RemoveDevice(IDevice device);

        /// <summary>
        /// Removes the specified devices.
        /// </summary>
        /// <param name="devices">The devices.</param>
        void RemoveDevices(IEnumerable<IDevice> devices);

        /// <summary>
        /// Gets the unidentified devices.
        /// </summary>
        ReadOnlyCollection<IUnidentifiedDevice> UnidentifiedDevices { get; }
            
        /// <summary>
        /// Creates a new instance of an <see cref="IUnidentifiedDevice"/> and adds it to the project.
        /// </summary>
        /// <param name="connection">
        /// The connection.
        /// </param>
        /// <param name="reason">
        /// Detailed info on why the device could not be identified.
        /// </param>
        /// <returns>
        /// The unidentified device.
        /// </returns>
        IUnidentifiedDevice AddUnidentifiedDevice(IConnection connection, UnidentificationReason reason = UnidentificationReason.IdentificationFailed);

        /// <summary>
        /// Adds the unidentified device.
        /// </summary>
        /// <param name="identificationResult">
        /// The identification result.
        /// </param>
        /// <param name="reason">
        /// Detailed info on why the device could not be identified.
        /// </param>
        /// <returns>
        /// The unidentified device.
        /// </returns>
        IUnidentifiedDevice AddUnidentifiedDevice(IIdentificationResult identificationResult, UnidentificationReason reason = UnidentificationReason.IdentificationFailed);

        /// <summary>
        /// Removes the unidentified device.
        /// </summary>
        /// <param name="unidentifiedDevice">
        /// The unidentified device.
        /// </param>
        void RemoveUnidentifiedDevice(IUnidentifiedDevice unidentifiedDevice);

        /// <summary>
        /// Shuts down the device.
        /// </summary>
        void ShutDown();

        /// <summary>
        /// Stores the connections in the project data.
        /// </summary>
        void StoreConnections();

        /// <summary>
        /// Stores the temporary data of the offline devices.
        /// </summary>
        void StoreOfflineDeviceDetails();

        /// <summary>
        /// Stores information about the selected online and offline devices.
        /// </summary>
        /// <param name="connectionInformationList">Connection information of the selected online devices</param>
        /// <param name="offlineDeviceInformation">Information about the selected offline devices</param>
        void StoreSelectedDeviceDetails(IEnumerable<ConnectionInformation> connectionInformationList, OfflineDeviceInformation offlineDeviceInformation);

        /// <summary>
        /// Gets a list of indices of selected online devices.
        /// </summary>
        /// <param name="connectionInformationList">Connection information of the selected online devices</param>
        /// <returns>list of indices of selected online devices</returns>
        List<string> GetSelectedOnlineDeviceIndices(IEnumerable<ConnectionInformation> connectionInformationList);

        /// <summary>
        /// Gets a list of indices of selected offline devices.
        /// </summary>
        /// <param name="offlineDeviceInformation">Information about the selected offline devices</param>
        /// <returns>list of indices of selected offline devices</returns>
        List<string> GetSelectedOfflineDeviceIndices(OfflineDeviceInformation offlineDeviceInformation);

        /// <summary>
        /// Stores the temporary data of the linked devices.
        /// </summary>
        void StoreLinkedDevicesDetails(IEnumerable<ConnectionInformation> connectionInformationList);

        /// <summary>
        /// Kept only for compatibility; using it gives a compiler warning that points callers to
        /// ApplicationSwitches.
        /// </summary>
        [Obsolete("Please use the property 'ApplicationSwitches'.")]
        bool IsViewOnlyModeActive { get; set; }

        /// <summary>
        /// Removes project elements.
        /// Elements must be 1st TreeLevel elements
        /// </summary>
        /// <param name="elements">
        /// The elements.
        /// </param>
        void RemoveProjectElements(IEnumerable<IProjectElement> elements);

        /// <summary>
        /// Event if project elements are removed
        /// </summary>
        event EventHandler<RemovingProjectElementsEventArgs> RemovingProjectElements;

        /// <summary>
        /// Compares the world identification of two devices.
        /// </summary>
        /// <param name="device1">The first device.</param>
        /// <param name="device2">The second device.</param>
        /// <returns><c>true</c> if the devices are compatible.</returns>
        bool AreDevicesCompatible(IDevice device1, IDevice device2);

        /// <summary>
        /// Version specific check if downloading of device application is allowed
        /// Informs user about possible further actions
        /// </summary>
        /// <param name="device">Online device</param>
        /// <param name="connectionChannelId">Connection channel id of the device</param>
        /// <param name="ldaEncodedType">Encoded type of the lda</param>
        /// <param name="ldaPatterns">Patterns of the lda</param>
        /// <param name="reIdentificationNeeded">D/L is allowed even when the type of the online device type has changed</param>
        /// <param name="specificMessage">Message to display</param>
        /// <returns>True: D/L allowed; False: D/L not allowed</returns>
        bool DeviceApplicationDownloadSupported(IDevice device, string connectionChannelId, string ldaEncodedType, IDictionary<ParameterId, string> ldaPatterns, out bool reIdentificationNeeded, out string specificMessage);

        /// <summary>
        /// Occurs before the application window is closed so the event handler can cancel the closing process.
        /// </summary>
        event CancelEventHandler ApplicationClosing;

        /// <summary>
        /// This method is called before the application window is closed so the event handlers can cancel the closing process.
        /// </summary>
        /// <returns>true if the application is able to close.</returns>
        bool OnApplicationClosing();

        /// <summary>
        /// Gets the OfflineDeviceDataElement associated with the device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <returns>
        /// The associated data element or null.
        /// </returns>
        IOfflineDeviceDataElement GetOfflineDeviceDataElementFromDevice(IDevice device);

        /// <summary>
        /// Gets the devicefile associated with the device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <returns>
        /// The associated file or null.
        /// </returns>
        IDeviceFile GetDeviceFileFromDevice(IDevice device);
    }
}
