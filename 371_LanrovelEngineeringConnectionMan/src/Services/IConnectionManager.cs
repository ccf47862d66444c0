using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Engineering.ConnectionManager.Contracts.Services
{
    /// <summary>
    /// Central service that links connectable elements and devices to communication connections. It
    /// also caches identification results and persists connections.
    /// </summary>
    [Service]
    public interface IConnectionManager
    {
        /// <summary>
        /// Connection state has changed.
        /// </summary>
        event EventHandler<DeviceEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Connects the device with the communication channel.
        /// </summary>
        /// <param name="connection">The communication connection.</param>
        /// <param name="device">The device.</param>
        void Connect(IDevice device, IConnection connection);

        /// <summary>
        /// Force disconnection of the device.
        /// </summary>
        /// <param name="device">Device</param>
        void Disconnect(IDevice device);

        /// <summary>
        /// Connectable Element is connected to communication connection. Null if no connection was found.
        /// </summary>
        /// <param name="connectableElement">The connectable element.</param>
        /// <returns>The communication connection.</returns>
        IConnection GetConnection(IConnectableElement connectableElement);

        /// <summary>
        /// ConnectableElements that refer to the communication connection
        /// </summary>
        /// <param name="connection">The communication connection.</param>
        /// <returns>A Readonly Collection of ConnectableElements</returns>
        ReadOnlyCollection<IConnectableElement> GetConnectableElements(IConnection connection);

        /// <summary>
        /// Return the ConnectionState for the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The ConnectionState for the device.</returns>
        ConnectionState GetConnectionState(IDevice device);

        /// <summary>
        /// Caches the identification result for the element. GetIdentificationResult returns it
        /// afterwards.
        /// </summary>
        void StoreIdentificationResult(IConnectableElement connectableElement, IIdentificationResult identificationResult);

        /// <summary>
        /// Records the element-to-connection link that GetConnection and GetConnectableElements
        /// report.
        /// </summary>
        void StoreConnection(IConnectableElement connectableElement, IConnection connection);

        /// <summary>
        /// Cached IdentificationResult of the connectableElement
        /// </summary>
        /// <param name="connectableElement">The device.</param>
        /// <returns>The Identification result of the device</returns>
        IIdentificationResult GetIdentificationResult(IConnectableElement connectableElement);

        /// <summary>
        /// Stores the identification results and the connections of the given connectable elements in a xml file.
        /// </summary>
        /// <param name="devices">The enumeration of devices.</param>
        void StoreConnections(IEnumerable<IDevice> devices);

        /// <summary>
        /// Stores the identification results and the connections of the given connectable elements in a xml file.
        /// </summary>
        /// <param name="devices">The enumeration of devices.</param>
        /// <param name="connectionsFile">The connections file to use</param>
        void StoreConnections(IEnumerable<IDevice> devices, FileInfo connectionsFile);

        /// <summary>
        /// Loads the connections from xml file.
        /// </summary>
        /// <returns>The list of connections.</returns>
        IEnumerable<ConnectionInformation> LoadConnections();

        /// <summary>
        /// Loads the connections from xml file.
        /// </summary>
        /// <param name="connectionsFile">The connections file to use</param>
        /// <returns>The list of connections.</returns>
        IResult<IEnumerable<ConnectionInformation>> LoadConnections(FileInfo connectionsFile);

        /// <summary>
        /// Loads the offline device information from the "Offline" File.
        /// </summary>
        /// <returns>
        /// A offline device information object that contains an IEnumerable for the offline device full path and the "Offline" path.
        /// </returns>
        OfflineDeviceInformation LoadOfflineDeviceInformation();

        /// <summary>
        /// Start observering the existence of the device.
        /// </summary>
        /// <param name="device">Device</param>
        void StartObservation(IDevice device);

        /// <summary>
        /// Stop observering the existence of the device.
        /// </summary>
        /// <param name="device">Device</param>
        void StopObservation(IDevice device);

        /// <summary>
        /// Creates a new connection based on the connection information.
        /// </summary>
        /// <param name="connectionInformation">The connection information.</param>
        /// <returns>The created connection.</returns>
        IConnection CreateConnection(ConnectionInformation connectionInformation);

        /// <summary>
        /// Creates new connections based on the list connection information.
        /// </summary>
        /// <param name="connectionInformationList">The list connection information.</param>
        /// <returns>The created connections.</returns>
        IEnumerable<IConnection> CreateConnections(IEnumerable<ConnectionInformation> connectionInformationList);

        /// <summary>
        /// Get the display address path for an loaded connection
        /// </summary>
        /// <param name="connection"> The connection which was loaded</param>
        /// <returns>The display address path.</returns>
        string GetDisplayAddressPath(IConnection connection);

        /// <summary>
        /// Get the display address path of a saved connection information
        /// </summary>
        /// <param name="connectionInformation"> The connection information(Which is saved in XML)</param>
        /// <returns>The display address path.</returns>
        string GetDisplayAddressPath(ConnectionInformation connectionInformation);


        /// <summary>
        /// Display text for a live channel.
        /// </summary>
        string GetChannelDisplayText(IChannel channel);

        /// <summary>
        /// Display text for the channel of stored connection information, for when no live channel
        /// exists yet.
        /// </summary>
        string GetChannelDisplayText(ConnectionInformation connectionInformation);
    }
}
