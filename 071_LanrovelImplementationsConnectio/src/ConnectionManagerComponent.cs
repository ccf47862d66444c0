/*
 * Tracks which connection each device or unidentified element holds by storing it in a
 * DeviceConnection data element that the project manager returns for that element, and raises
 * ConnectionStateChanged when a device is connected or disconnected. Services are injected lazily:
 * each property getter asks SystemManager to inject them while its backing field is still null.
 * StartUp must run before channel state changes are copied onto the connection states of devices.
 * Connection lists are saved either to user settings, as parallel channel and connection-id lists
 * with credentials keyed by index, or to an XML file. Both are read back into
 * ConnectionInformation objects, from which CreateConnection opens channels and builds
 * connections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ConnectionManager.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.ConnectionManager
{
	/// <summary>
	/// ConnectionManagerModule registers this class as the IConnectionManager implementation.
	/// </summary>
	[ComponentAttribute]
	public class ConnectionManagerComponent: IComponent, IConnectionManager
	{
		/// <summary>
		/// XML element names for the connections file. Connection names both the element for each
		/// entry and the child holding the connection id, so GetInnerText looks it up only among
		/// that entry's direct children.
		/// </summary>
		private const string ConnectionsElementName = "Connections";
		private const string ConnectionElementName = "Connection";
		private const string ChannelElementName = "Channel";
		private const string UserElementName = "UserName";
		private const string PasswordElementName = "Password";
		private readonly ITracing tracing;

		public ConnectionManagerComponent()
		{
			// The tracing object is obtained once per instance and used by every service method
			// for entry and exit logging.
			tracing = SystemManager.GetTracing(this);
		}

		[Dependency]
		public IDeviceManager DeviceManager
		{
			get
			{
				// On first access, injection fills all [Dependency] properties at once; if the
				// field is still null afterwards, null is returned.
				if (deviceManager == null)
				{
					SystemManager.InjectServices(this);
				}
				
				return deviceManager;
			}
			set { deviceManager = value; }
		}

		[Dependency]
		public ICommunication Communication
		{
			get
			{
				if (communication == null)
				{
					SystemManager.InjectServices(this);
				}
				
				return communication;
			}
			set { communication = value; }
		}

		[Dependency]
		public ICommunicationAdapterPool CommunicationAdapterPool
		{
			get
			{
				if (communicationAdapterPool == null)
				{
					SystemManager.InjectServices(this);
				}
				
				return communicationAdapterPool;
			}
			set { communicationAdapterPool = value; }
		}

		[Dependency]
		public IProjectManager ProjectManager
		{
			get
			{
				if (projectManager == null)
				{
					SystemManager.InjectServices(this);
				}
				
				return projectManager;
			}
			set { projectManager = value; }
		}

		[Dependency]
		public IDeviceModuleManager DeviceModuleManager
		{
			get
			{
				if (deviceModuleManager == null)
				{
					SystemManager.InjectServices(this);
				}
				
				return deviceModuleManager;
			}
			set { deviceModuleManager = value; }
		}

		[Dependency]
		public IConfiguration Configuration
		{
			get
			{
				if (configuration == null)
				{
					SystemManager.InjectServices(this);
				}
				
				return configuration;
			}
			set { configuration = value; }
		}

		[Dependency]
		public Lanrovel.Engineering.Customization.Contracts.Services.ICustomization Customization
		{
			get
			{
				if (customization == null)
				{
					SystemManager.InjectServices(this);
				}

				return customization;
			}
			set { customization = value; }
		}

		public void StartUp ()
		{
			// Without this subscription, device connection states are not updated when a channel
			// becomes operational or stops being operational.
			Communication.ChannelStateChanged += Communication_ChannelStateChanged;
		}

		#region IConnectionManager Members
		/// <summary>
		/// Attaches the connection to the device's DeviceConnection, starts observation and then
		/// raises ConnectionStateChanged. It throws if the device already holds a connection, so
		/// switching connections needs a Disconnect first.
		/// </summary>
		public void Connect (IDevice device, IConnection connection)
		{
			tracing.EnterService (new object[] {device, connection});
			
			if (device == null)
			{
				throw new ArgumentNullException ("device");
			}

			if (connection == null)
			{
				throw new ArgumentNullException ("connection");
			}

			// The DeviceConnection data element belonging to this device carries its connection,
			// state and identification result.
			var deviceConnection = ProjectManager.GetDataElement<DeviceConnection> (device);
			if (deviceConnection.Connection != null)
			{
				throw new InvalidOperationException ("Device already connected!");
			}

			deviceConnection.Connect (connection);
			deviceConnection.StartObservation ();

			NotifyConnectionStateChanged (deviceConnection);
			
			tracing.LeaveService ();
		}

		/// <summary>
		/// Reverses Connect: the connection is closed through Communication, cleared from the
		/// DeviceConnection and announced, and only then disposed.
		/// </summary>
		public void Disconnect (IDevice device)
		{
			

			tracing.EnterService (new object[] {device});

			if (device == null)
			{
				throw new ArgumentNullException ("device");
			}

			var deviceConnection = ProjectManager.GetDataElement<DeviceConnection> (device);
			if (deviceConnection.Connection == null)
			{
				throw new InvalidOperationException ("Device not connected!");
			}

			// Closing comes before Disconnect clears the reference, because afterwards the
			// connection is no longer reachable through deviceConnection.
			Communication.Close (deviceConnection.Connection);
			
			deviceConnection.Disconnect ();

			NotifyConnectionStateChanged (deviceConnection);
			
			deviceConnection.Dispose ();// muss nach dem Notify gemacht werden, weil Notify aufrufer u.U. Peameter auswertet
			
			tracing.LeaveService ();
		}

		/// <summary>
		/// Returns null when the element holds no connection. The cast to IProjectElement throws
		/// InvalidCastException for elements that are not project elements.
		/// </summary>
		public IConnection GetConnection (IConnectableElement connectableElement)
		{
			tracing.EnterService (new object[] {connectableElement});

			if (connectableElement == null)
			{
				throw new ArgumentNullException ("connectableElement");
			}
		
			var connection = ProjectManager.GetDataElement<DeviceConnection>((IProjectElement)connectableElement).Connection;

			tracing.LeaveService (connection);

			return connection;
		}

		/// <summary>
		/// Collects every device and every unidentified device in the current project whose stored
		/// connection equals the given one, comparing with Equals rather than by reference. An
		/// empty result means the connection is unused, which IsConnectionInUse relies on.
		/// </summary>
		public ReadOnlyCollection<IConnectableElement> GetConnectableElements (IConnection connection)
		{
			tracing.EnterService (new object[] {connection});

			if (connection == null)
			{
				throw new ArgumentNullException ("connection");
			}

			var connectableElements = new List<IConnectableElement> ();
			foreach (var device in DeviceManager.Devices)
			{
				var deviceConnection = ProjectManager.GetDataElement<DeviceConnection> (device);
				if (deviceConnection.Connection != null &&
				    deviceConnection.Connection.Equals (connection))
				{
					connectableElements.Add (device);
				}
			}
			
			
			
			// Unidentified devices are gathered from the current project as a second source
			// besides DeviceManager.Devices.
			var unidentifiedDevices = ProjectManager.GetElementsByType<IUnidentifiedDevice> (ProjectManager.CurrentProject, true);

			foreach (var device in unidentifiedDevices)
			{
				var deviceConnection = ProjectManager.GetDataElement<DeviceConnection> (device);
				if (deviceConnection.Connection != null &&
				    deviceConnection.Connection.Equals (connection))
				{
					connectableElements.Add (device);
				}
			}
			
			
			
			tracing.LeaveService (connectableElements);

			return new ReadOnlyCollection<IConnectableElement> (connectableElements);
		}

		public ConnectionState GetConnectionState (IDevice device)
		{
			tracing.EnterService (new object[] {device});

			// The state returned is whatever the DeviceConnection holds, which
			// Communication_ChannelStateChanged updates when a channel changes.
			var connectionState = ProjectManager.GetDataElement<DeviceConnection>(device).ConnectionState;
			
			tracing.LeaveService (connectionState);

			return connectionState;
		}

		public event EventHandler<DeviceEventArgs> ConnectionStateChanged;

		public void StoreIdentificationResult (IConnectableElement connectableElement, IIdentificationResult identificationResult)
		{
			tracing.EnterService (new object[] {connectableElement, identificationResult});

			if (connectableElement == null)
			{
				throw new ArgumentNullException ("connectableElement");
			}

			// Replaces any earlier result on the element's DeviceConnection; passing null clears
			// it.
			ProjectManager.GetDataElement<DeviceConnection>((IProjectElement)connectableElement).IdentificationResult = identificationResult;

			tracing.LeaveService ();
		}

		public void StoreConnection (IConnectableElement connectableElement, IConnection connection)
		{
			tracing.EnterService (new object[] {connectableElement, connection});

			if (connectableElement == null)
			{
				throw new ArgumentNullException ("connectableElement");
			}

			// Unlike Connect, this sets the connection directly: no observation is started and no
			// ConnectionStateChanged is raised.
			ProjectManager.GetDataElement<DeviceConnection>((IProjectElement)connectableElement).Connection = connection;

			tracing.LeaveService ();
		}

		public IIdentificationResult GetIdentificationResult (IConnectableElement connectableElement)
		{
			tracing.EnterService (new object[] {connectableElement});

			if (connectableElement == null)
			{
				throw new ArgumentNullException ("connectableElement");
			}

			var identificationResult = ProjectManager.GetDataElement<DeviceConnection>((IProjectElement)connectableElement).IdentificationResult;

			tracing.LeaveService (identificationResult);

			return identificationResult;
		}

		/// <summary>
		/// Saves the connections of the given devices to user settings as two parallel lists,
		/// channel ids and connection ids. Devices without a connection are skipped and take no
		/// index.
		/// </summary>
		public void StoreConnections (IEnumerable<IDevice> devices)
		{
			tracing.EnterService ();

			List<string> channelIdList = new List<string> ();
			List<string> addressPathList = new List<string> ();
			foreach (var device in devices)
			{
				var connection = GetConnection(device);
				if (connection != null)
				{
					if (connection.UserIdentity != null && connection.StoreCredentials)
					{
						// addressPathList.Count is read before the Add below, so it equals this
						// connection's index in the lists; for example, the third stored
						// connection writes UserName2 and Password2.
						Configuration.SetValue(StorageOption.UserSettings, string.Format(CultureInfo.InvariantCulture, "UserName{0}", addressPathList.Count), connection.UserIdentity.Username);
						Configuration.SetValue(StorageOption.UserSettings, string.Format(CultureInfo.InvariantCulture, "Password{0}", addressPathList.Count), connection.UserIdentity.Password);
					}

					channelIdList.Add (connection.Channel.Id);
					addressPathList.Add (connection.Id);
				}
			}

			Configuration.SetList (StorageOption.UserSettings, "ReconnectChannel", channelIdList);
			Configuration.SetList(StorageOption.UserSettings, "ReconnectConnection", addressPathList);

			tracing.LeaveService ();
		}

		/// <summary>
		/// Writes one Connection element per connected device, with Channel and Connection
		/// children, plus UserName and Password when credentials are to be stored. Save replaces
		/// any existing file.
		/// </summary>
		public void StoreConnections (IEnumerable<IDevice> devices, FileInfo connectionsFile)
		{
			tracing.EnterService ();

			var newDocument = new XmlDocument();
			newDocument.AppendChild(newDocument.CreateXmlDeclaration("1.0", "UTF-8", null));
			var rootElement = newDocument.CreateElement(ConnectionsElementName);
			newDocument.AppendChild(rootElement);

			foreach (var device in devices)
			{
				var connection = GetConnection(device);
				if (connection != null)
				{
					var connectionElement = newDocument.CreateElement(ConnectionElementName);
					rootElement.AppendChild(connectionElement);

					AppendChild(newDocument, connectionElement, ChannelElementName, connection.Channel.Id);
					AppendChild(newDocument, connectionElement, ConnectionElementName, connection.Id);
					if (connection.UserIdentity != null && connection.StoreCredentials)
					{
						AppendChild(newDocument, connectionElement, UserElementName, connection.UserIdentity.Username);
						AppendChild(newDocument, connectionElement, PasswordElementName, connection.UserIdentity.Password);
					}
				}
			}

			newDocument.Save(connectionsFile.FullName);

			tracing.LeaveService ();
		}

		/// <summary>
		/// Reads back the lists written by the user-settings overload of StoreConnections, but only
		/// when restore-connections or fix-online-devices is active; otherwise the list is empty.
		/// </summary>
		public IEnumerable<ConnectionInformation> LoadConnections ()
		{
			tracing.EnterService ();

			var applicationController = SystemManager.GetService<IApplicationController> ();

			var connectionInformationList = new List<ConnectionInformation>();
			if (applicationController.IsRestoreConnectionsActive || applicationController.IsFixOnlineDevicesActive)
			{
				var channelIdList = this.Configuration.GetList("ReconnectChannel");
				var addressPathList = this.Configuration.GetList("ReconnectConnection");
				// Entries are paired by index up to the shorter list; for example, 3 channel ids
				// and 2 connection ids give 2 entries.
				for (int i = 0; i < Math.Min(channelIdList.Count, addressPathList.Count); i++)
				{
					// Missing credential keys default to empty strings, which later makes
					// WriteAuthentication skip writing credentials.
					var userName = this.Configuration.GetValue(
						string.Format(CultureInfo.InvariantCulture, "UserName{0}", i), "");
					var password = this.Configuration.GetValue(
						string.Format(CultureInfo.InvariantCulture, "Password{0}", i), "");
					var connectionInformation = new ConnectionInformation (addressPathList[i], channelIdList[i], userName,
					                                                       password);
					connectionInformationList.Add(connectionInformation);
				}
			}

			tracing.LeaveService (connectionInformationList);

			return connectionInformationList;
		}

		/// <summary>
		/// On success the Result holds the list and a null message. A missing file, a wrong root
		/// element or a load error gives a null object with a message.
		/// </summary>
		public IResult<IEnumerable<ConnectionInformation>> LoadConnections (FileInfo connectionsFile)
		{
			tracing.EnterService (connectionsFile);

			IResult<IEnumerable<ConnectionInformation>> returnValue;
			var connectionInformationList = new List<ConnectionInformation> ();
			if (connectionsFile != null && connectionsFile.Exists)
			{
				try
				{
					var loadDocument = new XmlDocument ();
					loadDocument.Load (connectionsFile.FullName);
					var rootElement = loadDocument.DocumentElement;
					if (rootElement == null || rootElement.Name != ConnectionsElementName)
					{
						return new Result<IEnumerable<ConnectionInformation>>(null, Resources.ConnectionsFileInvalidFormat);
					}

					// A plain name in SelectNodes selects only the root's direct children called
					// Connection.
					var connectionElements = rootElement.SelectNodes(ConnectionElementName);
					if (connectionElements == null)
					{
						return new Result<IEnumerable<ConnectionInformation>> (null, Resources.ConnectionsFileInvalidFormat);
					}

					foreach (XmlElement connectionElement in connectionElements)
					{
						var channelId = GetInnerText (connectionElement, ChannelElementName);
						var connectionId = GetInnerText (connectionElement, ConnectionElementName);
					    var userName = GetInnerText(connectionElement, UserElementName);
                        var password = GetInnerText(connectionElement, PasswordElementName);                           
						// Entries lacking a channel id or a connection id are skipped silently;
						// user name and password may be null.
						if (!string.IsNullOrEmpty (channelId) && !string.IsNullOrEmpty (connectionId))
						{
                            ConnectionInformation connectionInformation = new ConnectionInformation(connectionId, channelId, userName, password);
						    connectionInformationList.Add(connectionInformation);
						}
					}

					returnValue = new Result<IEnumerable<ConnectionInformation>> (connectionInformationList, null);
				}
				catch (Exception exception)
				{
					// Any exception from loading or parsing is logged and returned as a failed
					// Result instead of being thrown.
					tracing.Exception ("Connection cannot be loaded: ", exception);
					returnValue = new Result<IEnumerable<ConnectionInformation>> (null, exception.ToString ());
				}
			}
			else
			{
				returnValue = new Result<IEnumerable<ConnectionInformation>> (null, Resources.ConnectionsFileNotFound);
			}

			tracing.LeaveService (returnValue);

			return returnValue;
		}

		/// <summary>
		/// Returns null unless AutoReconnect is set and a project to reopen is stored.
		/// </summary>
		public OfflineDeviceInformation LoadOfflineDeviceInformation ()
		{
			tracing.EnterService ();
			
			OfflineDeviceInformation offlineDeviceInformation = null;

			if (Configuration.GetValue ("AutoReconnect", false))
			{
				var lastProject = Configuration.GetList ("ReopenProject");
				if(lastProject != null && lastProject.Count > 0)
				{
					var lastDevices =Configuration.GetList ("ReopenFile");
					var lastDevicesList = new List<string> ();
				
					for (int i = 0; i < lastDevices.Count; i++)
					{
						// Each file entry is appended to the first project entry with no
						// separator; for example, "A" and "b" give "Ab".
						lastDevicesList.Add (string.Format("{0}{1}", lastProject[0], lastDevices[i]));
					}

					offlineDeviceInformation = new OfflineDeviceInformation (lastProject[0], lastDevicesList);
				}
			}

			return offlineDeviceInformation;
		}

		/// <summary>
		/// Like StopObservation, this requires a connected device and throws otherwise.
		/// </summary>
		public void StartObservation (IDevice device)
		{
			tracing.EnterService (new object[] {device});

			if (device == null)
			{
				throw new ArgumentNullException ("device");
			}

			var deviceConnection = ProjectManager.GetDataElement<DeviceConnection> (device);
			if (deviceConnection.Connection == null)
			{
				throw new InvalidOperationException ("Device not connected!");
			}

			deviceConnection.StartObservation ();

			tracing.LeaveService ();
		}

		public void StopObservation (IDevice device)
		{
			tracing.EnterService (new object[] {device});

			if (device == null)
			{
				throw new ArgumentNullException ("device");
			}

			var deviceConnection = ProjectManager.GetDataElement<DeviceConnection> (device);
			if (deviceConnection.Connection == null)
			{
				throw new InvalidOperationException ("Device not connected!");
			}

			deviceConnection.StopObservation ();

			tracing.LeaveService ();
		}

		/// <summary>
		/// Credentials are written to the connection for every channel id except one specific id;
		/// for that channel the private overload places the credentials on the channel instead.
		/// </summary>
		public IConnection CreateConnection (ConnectionInformation connectionInformation)
		{
			tracing.EnterService (new object[] {connectionInformation});

			IConnection connection = null;
			if (connectionInformation.ChannelId.Equals("eec24e0f-4726-4215-8869-1c686ad3deae"))
			{
				connection = this.CreateConnection(connectionInformation, false);
			}
			else
			{
				connection = this.CreateConnection(connectionInformation, true);
			}

			tracing.LeaveService (new object[] {connection});

			return connection;
		}

		/// <summary>
		/// Normalizes the channel id and the connection id in place, so the caller's
		/// ConnectionInformation is changed. Returns null when no available channel matches or when
		/// writing credentials fails.
		/// </summary>
		private IConnection CreateConnection (ConnectionInformation connectionInformation, bool doAuthentication)
		{
			var channels = CommunicationAdapterPool.GetAvailableChannels ();

			IChannel channel = null;
			// Two different ids are both mapped to a single braced id before the lookup below.
			if (connectionInformation.ChannelId.Equals("85736b62-990e-445e-925b-95d98d357f99") || connectionInformation.ChannelId.Equals("4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA"))
			{
				connectionInformation.ChannelId = "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}";
			}

			IConnection connection;

			// Any connection id containing EPL is rewritten: "EPL:/" and all slashes are removed
			// and underscores become dots, so "EPL:/1_2_3/" becomes "1.2.3".
			if (connectionInformation.ConnectionId.Contains("EPL"))
			{
				var connectionIdEpl = new System.Text.StringBuilder(connectionInformation.ConnectionId);
				connectionIdEpl.Replace("EPL:/", "");
				connectionIdEpl.Replace("/", "");
				connectionIdEpl.Replace('_', '.');
				connectionInformation.ConnectionId = connectionIdEpl.ToString();
			}

			

			foreach (var availableChannel in channels)
			{
				// string.Equals compares ordinally and is case-sensitive, so the id must match
				// exactly, braces included.
				if (availableChannel.Id.Equals (connectionInformation.ChannelId))
				{
					channel = availableChannel;
					break;
				}
			}

			if (channel == null)
			{
				return null;
			}

			// The channel is opened only if it is closed, and it stays open after this method
			// returns, even when null is returned.
			if (!channel.IsOpen)
			{
				Communication.Open (channel);
			}

			if (channel.Id.Equals ("eec24e0f-4726-4215-8869-1c686ad3deae"))
			{
				// EasySync
				channel.UserIdentity = new Lanrovel.Engineering.Communication.Contracts.Model.UserIdentity(connectionInformation?.UserName, connectionInformation?.Password);
			}

			connection = Communication.CreateConnection (channel, connectionInformation.ConnectionId).ResultObject;
			// A NotImplementedException shows a fixed message, and any other exception shows its
			// own message; both cases return null.
			if (doAuthentication)
			{
				try
				{
					WriteAuthentication(connection, connectionInformation.UserName, connectionInformation.Password);
				}
				catch (NotImplementedException)
				{
					MessageBox.Show(Resources.InvalidArgument, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}
			}          

			return connection;
		}

        /// <summary>
        /// Credentials are written only when both user name and password are non-empty; otherwise
        /// the connection is left unchanged.
        /// </summary>
        private static void WriteAuthentication(IConnection connection, string userName, string password)
        {
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                connection.UserIdentity = new Engineering.Communication.Contracts.Model.UserIdentity(userName, password);
                connection.WriteCredentials();
            }
        }

		/// <summary>
		/// Builds connections without writing credentials first, skips any that cannot be created
		/// or are already held by a device, and only then writes credentials. This way credentials
		/// are not written to a connection already in use. An exception for one entry is logged and
		/// the loop goes on.
		/// </summary>
		public IEnumerable<IConnection> CreateConnections (IEnumerable<ConnectionInformation> connectionInformationList)
		{
			tracing.EnterService (new object[] {connectionInformationList});

			var newConnectionList = new List<IConnection> ();
			foreach (var connectionInformation in connectionInformationList)
			{
				try
				{
					var connection = this.CreateConnection(connectionInformation, false);
					if (connection == null)
					{
						continue;
					}

					if (IsConnectionInUse (connection))
					{
						tracing.Warn ("Connection already in use.");
						continue;
					}

					WriteAuthentication(connection, connectionInformation.UserName, connectionInformation.Password);
					newConnectionList.Add (connection);
				}
				catch (Exception exception)
				{
					tracing.Exception(exception);
				}
			}

			tracing.LeaveService (newConnectionList);

			return newConnectionList;
		}

		/// <summary>
		/// A connection counts as in use when at least one device or unidentified device holds an
		/// equal connection.
		/// </summary>
		private bool IsConnectionInUse (IConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException ("connection");
			}

			var connectableElements = GetConnectableElements (connection);
			bool isConnectionInUse = false;
			if (connectableElements.Count > 0)
			{
				isConnectionInUse = true;
			}

			tracing.LeaveService (isConnectionInUse);

			return isConnectionInUse;
		}

		/// <summary>
		/// A null connection or an empty id gives the Undefined text. Connections implementing
		/// IConnectionDisplay supply their own path; for the others, AddressPathConverter converts
		/// the id.
		/// </summary>
		public string GetDisplayAddressPath (IConnection connection)
		{
			if (string.IsNullOrEmpty(connection?.Id))
			{
				return Resources.Undefined;
			}

			var connectionDisplay = connection as IConnectionDisplay;
			if (connectionDisplay != null)
			{
				return connectionDisplay.AddressPath;
			}

			var addressPathConverter = new AddressPathConverter ();
			return addressPathConverter.GetDisplayAddressPath (connection.Id);
		}

		public string GetDisplayAddressPath (ConnectionInformation connectionInformation)
		{
			if(string.IsNullOrEmpty(connectionInformation?.ConnectionId))
			{
				return Resources.Undefined;
			} 

			var addressPathConverter = new AddressPathConverter();
			return addressPathConverter.GetDisplayAddressPath(connectionInformation.ConnectionId);
		}

		/// <summary>
		/// Both public overloads fall through to the private string overload.
		/// </summary>
		public string GetChannelDisplayText (IChannel channel)
		{
			if (channel != null)
			{
				return GetChannelDisplayText (channel.Name);
			}

			return Resources.Undefined;
		}

		public string GetChannelDisplayText (ConnectionInformation connectionInformation)
		{
			if (string.IsNullOrEmpty(connectionInformation?.ChannelId))
			{
				return Resources.Undefined;
			}

			// If no available channel has this id (compared with ==, ordinal), the Undefined text
			// itself is passed on as the channel name.
			var channel = this.CommunicationAdapterPool.GetAvailableChannels().FirstOrDefault(availableChannel => availableChannel.Id == connectionInformation.ChannelId);

			return GetChannelDisplayText(channel?.Name ?? Resources.Undefined);
		}

		/// <summary>
		/// A display text from the customization wins, and the null-conditional chain yields null
		/// if any link is missing. Otherwise a leading "Lanrovel " is stripped, so "Lanrovel USB"
		/// becomes "USB", and a null name gives an empty string.
		/// </summary>
		private string GetChannelDisplayText(string channelName)
		{
			// This reads the customization field directly, so unlike the property it triggers no
			// injection.
			var displayText = this.customization?.EasyStarter?.Communication?.GetChannelInfo(channelName)?.DisplayText;
			if (!string.IsNullOrEmpty(displayText))
			{
				return displayText;
			}

			if (channelName == null)
			{
				return "";
			}

			if (channelName.StartsWith("Lanrovel ", StringComparison.InvariantCulture))
			{
				return channelName.Substring("Lanrovel ".Length);
			}

			return channelName;
		}

		private void AppendChild (XmlDocument doc, XmlElement parent, string elementName, string innerText)
		{
			var element = doc.CreateElement (elementName);
			element.InnerText = innerText;
			parent.AppendChild (element);
		}

		/// <summary>
		/// Returns the inner text of the first direct child with this name, or null when there is
		/// none.
		/// </summary>
		private string GetInnerText (XmlElement parent, string elementName)
		{
			var element = parent[elementName];
			if (element == null)
			{
				return null;
			}

			return element.InnerText;
		}

		#endregion

		#region Non public / non interface members
		/// <summary>
		/// Handlers run synchronously, so they see the device and its connection before Disconnect
		/// disposes it.
		/// </summary>
		internal void NotifyConnectionStateChanged (DeviceConnection deviceConnection)
		{
			tracing.EnterMethod(new object[] {deviceConnection});

			if (ConnectionStateChanged != null)
			{
				ConnectionStateChanged(this, new DeviceEventArgs(deviceConnection.Device));
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// For each device whose connection uses the changed channel, compared by reference, the
		/// state becomes Connected if the channel is operational and Disconnected otherwise.
		/// Unidentified devices are not visited, and this class raises no ConnectionStateChanged
		/// here.
		/// </summary>
		private void Communication_ChannelStateChanged (object sender, ChannelEventArgs e)
		{
			foreach (var device in DeviceManager.Devices)
			{
				var connection = ProjectManager.GetDataElement<DeviceConnection>(device);
				var actualConnection = connection.Connection;
				if (actualConnection != null && actualConnection.Channel == e.Channel)
				{
					if (e.Channel.IsOperational)
					{
						connection.ConnectionState = ConnectionState.Connected;
					}
					else
					{
						connection.ConnectionState = ConnectionState.Disconnected;
					}
				}
			}
		}


		// Members ==================================================================================================


		private IDeviceManager deviceManager = null;
		/// <summary>
		/// Backing fields for the injected services; each stays null until injection sets it
		/// through its property.
		/// </summary>
		private ICommunication communication = null;
		private ICommunicationAdapterPool communicationAdapterPool = null;
		private IProjectManager projectManager = null;
		private IDeviceModuleManager deviceModuleManager = null;
		private IConfiguration configuration = null;
		private Lanrovel.Engineering.Customization.Contracts.Services.ICustomization customization = null;

		#endregion
	}
}
