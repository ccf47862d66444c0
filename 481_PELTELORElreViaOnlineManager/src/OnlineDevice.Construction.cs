namespace PELTELOR.ElreVia.OnlineManager
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Text;
	using System.Threading;
	using PELTELOR.ElreVia.DeviceObject;
	using DCE = PELTELOR.ElreVia.DeviceCommunicationEditor;
	using GwClient = PELTELOR.ElreVia.Core.Online.GwClient;
	using LM = PELTELOR.ElreVia.Core.LanguageModel;
	using OM = PELTELOR.ElreVia.Core.Online;
	using PO = PELTELOR.ElreVia.ProjectInfoObject;

	#region OnlineDevice
	///<summary>An implementation of the <see cref="IOnlineDevice">IOnlineDevice</see> interface.</summary>
	///<remarks>
	///	<para>Do <b>not</b> use the .NET security features like <i>SecurityDemand</i> on members of this class. Otherwise the corresponding
	///	   member can not be overwritten by an add-inheriting class. </para>
	///</remarks>
	///<seealso cref="IOnlineDevice">IOnlineDevice Interface</seealso>
	///<seealso cref="IOnlineManager.CreateOnlineDevice">IOnlineManager.CreateOnlineDevice Method</seealso>
	public partial class OnlineDevice : OM.IOnlineDevice25, OM.IOnlineDevice24, OM.IOnlineDevice23, OM.IOnlineDevice22,
		OM.IOnlineDevice21, OM.IOnlineDevice20, OM.IOnlineDevice19, OM.IOnlineDevice18, OM.IOnlineDevice17,
		OM.IOnlineDevice16, OM.IOnlineDevice15, OM.IOnlineDevice14, OM.IOnlineDevice13, OM.IOnlineDevice12,
		OM.IOnlineDevice11, OM.IOnlineDevice10, OM.IOnlineDevice9, OM.IOnlineDevice8, OM.IOnlineDevice7,
		OM.IOnlineDevice6, OM.IOnlineDevice5, OM.IOnlineDevice4, OM.IOnlineDevice3, OM.IOnlineDevice2,
		OM.IOnlineDevice, IDisposable, PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider,
		OM.IOnlineX509CertificateAgent2, OM.IOnlineX509CertificateAgent, OM.IOnlineDeviceSecurity3,
		OM.IOnlineDeviceSecurity2, OM.IOnlineDeviceSecurity, OM.ICanHandleAddressChangeWarningForNameTracking,
		OM.ISupportsOnlineUserManagementItemsRefresh, OM.IOnlineDeviceWithAdvancedServices,
		OM.IOnlineDeviceWithVolatilePasswordPolicy
	{
		#region Constructors

		/// <summary>Creates an online device that is linked to a device object.</summary>
		/// <param name="guidDeviceObject">The guid of the device object.</param>
		internal OnlineDevice(Guid guidDeviceObject)
		{
			// Linked mode: the gateway and address are read from the device object's communication
			// settings on each use, not stored here.
			_guidDeviceObject = guidDeviceObject;
			PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(
				APEnvironment.Engine.Projects.PrimaryProject.Handle, _guidDeviceObject);
			Debug.Assert(stub != null);
			Type objectType = stub.ObjectType;
			Debug.Assert(objectType != null);
			// Only device objects can back an online device; any other object type is rejected
			// before event handlers are registered in Init.
			if (!typeof(IDeviceObject).IsAssignableFrom(objectType))
			{
				throw new ArgumentException(
					String.Format("nResourceId must be a valid id for an IDeviceObjectType (instead of {0})!",
						objectType.FullName));
			}

			Init();
		}

		/// <summary>Creates an online device that is addressed by a gateway and a device address.</summary>
		/// <param name="guidGateway">The guid of the gateway.</param>
		/// <param name="addr">The device address.</param>
		internal OnlineDevice(Guid guidGateway, OM.IDeviceAddress addr)
		{
			// Address mode: the device object guid stays empty, and that empty guid is what the
			// other members test to tell the two modes apart.
			_guidGateway = guidGateway;
			_deviceAddress = addr;
			Init();
		}

		private void Init()
		{
			// These registrations keep this instance reachable from shared managers until Dispose
			// removes them.
			MonitoringTimerController.DeviceMonitoringTimer.Tick += TimerElapsed;
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
			((LM.ILanguageModelManager17)APEnvironment.LanguageModelMgr).AfterSimulationModeChanged +=
				OnAfterSimulationModeChanged;
			APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
		}

		/// <summary>Releases the event registrations of this online device.</summary>
		public void Dispose()
		{
			// The disposing event is raised after the handlers are removed, so no timer tick or
			// device update reaches this instance once listeners learn of its disposal.
			try
			{
				MonitoringTimerController.DeviceMonitoringTimer.Tick -= TimerElapsed;
				((LM.ILanguageModelManager17)APEnvironment.LanguageModelMgr).AfterSimulationModeChanged -=
					OnAfterSimulationModeChanged;
				APEnvironment.DeviceMgr.DeviceUpdated -= OnDeviceUpdated;
				APEnvironment.OnlineMgr.RaiseOnlineDeviceDisposing(this,
					new OM.OnlineDeviceEventArgs(this, DeviceObjectGuid));
			}
			finally
			{
				// Set in finally so the instance counts as disposed even if unsubscribing or the
				// disposing event throws.
				_bDisposed = true;
			}
		}

		#endregion
		#region Public methods

		///<summary>Sets the device's identification. The device must have device identification support.</summary>
		///<param name="deviceId">The device identification.</param>
		///<remarks>Not allowed if the device is linked to a device object.</remarks>
		public void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
		{
			// An explicit identification only applies to devices addressed by gateway and address.
			if (_guidDeviceObject != Guid.Empty)
			{
				throw new InvalidOperationException(
					"This OnlineDevice is already linked to a device object.");
			}

			_explicitDeviceId = deviceId;
		}


		///<summary>Get the <see cref="IGateway">IGateway</see>-guid which is used for online communication.</summary>
		///<returns>The guid of the <see cref="IGateway">gateway</see> which is in use for communication on this device instance.</returns>
		///<seealso cref="IOnlineManager.Drivers">IOnlineManager Property Drivers</seealso>
		public Guid GetGatewayInUse()
		{
			Guid gatewayGuid;
			// Any failure, such as a missing device object, an unknown gateway or a cast error,
			// yields Guid.Empty rather than an exception.
			try
			{
				GatewayWrapper gwMgr = _guidDeviceObject.Equals(Guid.Empty)
					? (GatewayWrapper) APEnvironment.OnlineMgr.GetGateway(_guidGateway)
					: (GatewayWrapper) APEnvironment.OnlineMgr.GetGateway(DeviceObject.CommunicationSettings.Gateway);
				gatewayGuid = gwMgr.GatewayGuid;
			}
			catch
			{
				gatewayGuid = Guid.Empty;
			}

			return gatewayGuid;
		}

		///<summary>Get the <see cref="IDeviceAddress">IDeviceAddress</see> which is used for online communication.</summary>
		///<returns>The <see cref="IDeviceAddress">DeviceAdress</see> that is used for communication on this device instance.</returns>
		///<seealso cref="IOnlineManager.Drivers">IOnlineManager Property Drivers</seealso>
		public OM.IDeviceAddress GetDeviceAddressInUse()
		{
			OM.IDeviceAddress deviceAddress = null;
			try
			{
				if (_guidDeviceObject.Equals(Guid.Empty))
				{
					deviceAddress = _deviceAddress;
				}
				else
				{
					var deviceObject = DeviceObject;
					var gwMgr = (GatewayWrapper) APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings
						.Gateway);
					// In linked mode an address is returned only when the configured gateway
					// exists and has a driver; otherwise the result stays null.
					if (gwMgr != null && gwMgr.Driver != null)
						deviceAddress = deviceObject.CommunicationSettings.Address;
				}
			}
			catch
			{
			}

			return deviceAddress;
		}

		///<summary>Adds a <see cref="IMonitoringExpression">monitoring expression</see> to the
		///	   device for live monitoring.</summary>
		///<param name="monexp">The monitoring expression.</param>
		///<seealso cref="IOnlineDevice.RemoveMonitoringExpression">IOnlineDevice </seealso>
		public void AddMonitoringExpression(OM.IMonitoringExpression monexp)
		{
			_monitoringHelper.AddMonitoringExpression(monexp);
		}

		///<summary>Removes a <see cref="IMonitoringExpression">monitoring expression</see>
		///	   from the device.</summary>
		///<param name="monexp">The monitoring expression.</param>
		///<seealso cref="IOnlineDevice.AddMonitoringExpression">IOnlineDevice.AddMonitoringExpression Method</seealso>
		public void RemoveMonitoringExpression(OM.IMonitoringExpression monexp)
		{
			_monitoringHelper.RemoveMonitoringExpression(monexp);
		}

		/// <summary>
		/// Sends a reset origin command to the device.
		/// </summary>
		public void ResetOrigin()
		{
			ResetOrigin(OM.ResetOriginConfigurations.None);
		}

		/// <summary>
		/// Creates a new <see cref="OM.IPLCShellServiceHandler">PLC Service Handler</see>.
		/// </summary>
		/// <returns>A <see cref="OM.IPLCShellServiceHandler">PLC shell service handler</see> for this <see cref="OM.IOnlineDevice">online device</see>.</returns>
		public OM.IPLCShellServiceHandler CreatePLCShellServiceHandler()
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
			return new PLCShellServiceHandler(this);
		}

		/// <summary>Gets the size of the communication buffer.</summary>
		/// <value>The size of the communication buffer.</value>
		public int CommunicationBufferSize
		{
			get
			{
				// -1 means there is no channel.
				return _channel == null ? -1 : _channel.CommunicationBufferSize;
			}
		}

		/// <summary>Gets the guid of the linked device object.</summary>
		/// <value>The guid of the linked device object.</value>
		public Guid DeviceObjectGuid
		{
			get
			{
				return _guidDeviceObject;
			}
		}

		/// <summary>
		/// Execute a forced offline of the device. This means group membership, assigned debugger sessions and locks are removed.
		/// </summary>
		public void ForceDisconnect()
		{
			try
			{
				// The flag stays set for the whole disconnect and is cleared even if Disconnect
				// throws.
				_isWithinForcedDisconnect = true;
				// A forced disconnect skips the cancellable BeforeDeviceLogout event.
				Disconnect(true, null);
			}
			finally
			{
				_isWithinForcedDisconnect = false;
			}
		}

		/// <summary>
		/// Get device identification and vendor name.
		/// </summary>
		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDeviceName,
			out string stVendorName, out string stNodeName)
		{
			Version versionUntracedName;
			return GetTargetIdent(out stDeviceName, out stVendorName, out stNodeName, out versionUntracedName);
		}

		#region ExecuteServiceSyncronously

		/// <summary>
		/// Runs one service at a time on a worker thread and blocks the caller until it completes
		/// or the timeout runs out. A session id of 1 means no login, since Logout resets the id to
		/// that value.
		/// </summary>
		public OM.IServiceReader ExecuteServiceSyncronously(OM.IServiceWriter serviceWriter,
			TimeSpan timeout)
		{
			//--- Parameter check ---
			if (timeout < MIN_SYNC_SERVICE_TIMEOUT || timeout > MAX_SYNC_SERVICE_TIMEOUT)
				throw new ArgumentException(Strings.ErrorInvalidParameter, "timeout");

			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (_bInDisconnect || _channel == null || !_channel.IsConnected ||
			    !(_channel is OM.GwClient.IChannel4) || _dwSessionId == 1u)
			{
				throw new OM.OnlineManagerException(Strings.ErrorSyncServiceFailedChannelNotConnected);
			}
			else if (_guidServiceInProgress != Guid.Empty)
			{
				// Only one synchronous service may run at a time; the busy guid is cleared in
				// finally on every path.
				throw new OM.OnlineManagerException(Strings.ErrorSyncServiceFailedChannelIsBusy);
			}

			Guid guidServiceObject = Guid.NewGuid();

			_guidServiceInProgress = guidServiceObject;

			// synchronization context
			ServiceObject svcObj = new ServiceObject(
				guidServiceObject,
				new ManualResetEvent(false),
				serviceWriter);
			try
			{
				//--- Put Synchronous Channel Operation on Worker Thread ---
				ThreadPool.QueueUserWorkItem(SendServiceFromWorkerThread, svcObj);

				//--- Wait For Operation To Complete Or Terminate ---
				WaitHandle.WaitAll(new WaitHandle[] { svcObj.Signal }, timeout);

				// Clearing the signal under the lock tells a late worker or callback that the
				// caller has stopped waiting, so it drops its result instead of setting a handle
				// nobody waits on.
				lock (_lockSyncState)
				{
					svcObj.Signal = null;
				}


				//--- Check For Service Error ---
				if (svcObj.ServiceException != null)
				{
					// A lost gateway or device connection tears the session down before the error
					// reaches the caller; errors from the disconnect itself are ignored so the
					// original exception is thrown.
					if (svcObj.ServiceException is OM.GWNotConnectedException ||
					    svcObj.ServiceException is OM.DeviceNotConnectedException)
					{
						try
						{
							Disconnect(true, null);
						}
						catch
						{
						}
					}

					throw svcObj.ServiceException;
				}

				// Without an error and without a reader, the device did not answer within the timeout.
				if (svcObj.Reader == null)
				{
					throw new OM.OnlineManagerException(Strings.ErrNetTimeout);
				}
			}
			finally
			{
				_guidServiceInProgress = Guid.Empty;
			}

			return svcObj.Reader;
		}

		private void SendServiceFromWorkerThread(object state)
		{
			ServiceObject svcObj = state as ServiceObject;
			Debug.Assert(svcObj != null, "Unexpected state object! Object is null or not a ServiceObject!");
			if (svcObj == null)
			{
				return;
			}

			// Checked again on the worker thread because the channel may have dropped after the
			// caller queued the work.
			if (_channel == null || !_channel.IsConnected)
			{
				lock (_lockSyncState)
				{
					// The caller has already timed out and given up.
					if (svcObj.Signal == null)
					{
						return;
					}
					svcObj.ServiceException = new OM.OnlineManagerException(Strings.ErrorSyncServiceFailedChannelNotConnected);
					svcObj.Signal.Set();
				}
				return;
			}

			try
			{
				IAsyncResult asyncResult = BeginExecuteThreadedService(svcObj.Writer, CallbackFromWorkerThreadService,
					svcObj, Thread.CurrentThread.ManagedThreadId);
				// A synchronous completion does not fire the callback, so it is called here.
				if (asyncResult.CompletedSynchronously)
				{
					CallbackFromWorkerThreadService(asyncResult);
				}
			}
			catch (Exception ex)
			{
				lock (_lockSyncState)
				{
					if (svcObj.Signal == null)
					{
						return;
					}
					svcObj.ServiceException = ex;
					svcObj.Signal.Set();
				}
			}
		}

		private void CallbackFromWorkerThreadService(IAsyncResult asyncResult)
		{
			ExecuteServiceAsyncResult serviceResult = asyncResult as ExecuteServiceAsyncResult;
			ServiceObject svcObj = asyncResult.AsyncState as ServiceObject;
			Debug.Assert(svcObj != null, "Unexpected state object! Object is null or not a ServiceObject!");
			if (svcObj == null)
			{
				return;
			}

			lock (_lockSyncState)
			{
				// The caller has already timed out and given up, so the result is discarded.
				if (svcObj.Signal == null)
				{
					return;
				}

				if (serviceResult.Exception != null)
				{
					svcObj.ServiceException = serviceResult.Exception;
				}
				else if (serviceResult.ReplyStream == null)
				{
					// A reply without a stream counts as a failure, so the caller never gets a
					// reader over nothing.
					svcObj.ServiceException = new OM.OnlineManagerException(Strings.InvalidResultPackage);
				}
				else
				{
					// The stream is rewound so the reader starts at the first tag.
					serviceResult.ReplyStream.Position = 0L;
					svcObj.Reader = new ServiceReader(serviceResult.ReplyStream, serviceResult.ByteOrder);
				}
				svcObj.Signal.Set();
			}
		}

		#endregion

		#region ResetOrigin

		/// <summary>
		/// Resets origin of the device.
		/// </summary>
		/// <param name="configuration">
		/// The configuration specifying what to reset
		/// </param>
		public void ResetOrigin(OM.ResetOriginConfigurations configuration)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
			// Service 4 of group 1 is the reset origin command; ReadResetOriginConfiguration uses
			// service 11 of the same group.
			const int index = 4;
			OM.ITaggedServiceWriter service = CreateService(1L, index);

			// With None no option tag is sent, so the device applies its own default.
			if (configuration != OM.ResetOriginConfigurations.None)
			{
				// Each bit corresponds to a certain configuration, so 32 different options. In the current implementation we only
				// use the lower 3 bits.
				service.AddDataTag(49, OM.ContentAlignment.Align40).Write(
					(uint)configuration);
			}

			uint dwErrorDetail = 0;
			ERROR errorResult = ERROR.Ok;
			foreach (OM.IServiceTagReader tag in ExecuteService(service))
			{
				if (tag.TagId == 1)
				{
					errorResult = (ERROR)tag.ReadUShort();
				}
				else if (tag.TagId == 51)
				{
					dwErrorDetail = tag.ReadUInt();
				}
			}

			if (errorResult != ERROR.Ok)
			{
				// A nonzero detail code from tag 51 takes precedence over the generic result code.
				if (dwErrorDetail != 0)
				{
					throw new OM.OnlineManager2Exception(Strings.Err_OperationDenied, (int)dwErrorDetail);
				}
				else
				{
					OnlineUtility.ThrowResultException(errorResult);
				}
			}
        }

		/// <summary>
		/// Retrieves the available options for reset origin, and their current state.
		/// </summary>
		public IList<OM.IResetOriginConfigurationItem> ReadResetOriginConfiguration()
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (RuntimeSystemVersion < PELTELOR.ElreVia.Core.Online.Constants.RTS_VERSION_351620)
			{
				throw new InvalidOperationException("Runtime version of at least 3.5.16.20 is needed!");
			}

			const int index = 11;
			OM.ITaggedServiceWriter service = CreateService(1L, index);

			OM.IServiceReader services = ExecuteService(service);
			uint dwBitmask = 0;
			uint dwPersistentBitmask = 0;
			uint dwCount = 0;
			IList<string> descriptions = new List<string>();

			foreach (OM.IServiceTagReader tag in services)
			{
				if (tag.TagId == 1)
				{
					ERROR errorResult = (ERROR)tag.ReadUShort();
					if (errorResult != ERROR.Ok)
					{
						OnlineUtility.ThrowResultException(errorResult);
					}
				}
				else if (tag.TagId == 50)
				{
					dwBitmask = tag.ReadUInt();
				}
				else if (tag.TagId == 52)
				{
					dwPersistentBitmask = tag.ReadUInt();
				}
				else if (tag.TagId == 132)
				{
					foreach (OM.IServiceTagReader configTag in tag)
					{
						if (configTag.TagId == 53)
						{
							dwCount = configTag.ReadUShort();
						}
						else if (configTag.TagId == 54)
						{
							string description = configTag.ReadString(Encoding.UTF8);
							// Empty descriptions are not added, so a device that reports one makes
							// the count check below fail.
							if (!string.IsNullOrEmpty(description))
							{
								descriptions.Add(description);
							}
						}
					}
				}
			}

			// The count and the descriptions must agree, because bit i of both bitmasks refers to
			// description i.
			if (dwCount != (uint)descriptions.Count)
			{
				throw new OM.OnlineManagerException(Strings.ResetOriginError_InconsistentConfiguration);
			}


			IList<OM.IResetOriginConfigurationItem> resetOriginOptions = new List<OM.IResetOriginConfigurationItem>();

			for (int i = 0; i < dwCount; i++)
			{
				OM.IResetOriginConfigurationItem currentSetting = new ResetOriginConfigurationItem();

				// Bit i describes option i. For example, a bitmask of 0b011 and a persistent
				// bitmask of 0b010 give option 0 active and deletable, and option 1 active but not
				// deletable.
				currentSetting.Active = (((dwBitmask >> i) & 1) == 1);

				if (((dwPersistentBitmask >> i) & 1) == 1)
				{
					currentSetting.CanDelete = false;
				}
				else
				{
					currentSetting.CanDelete = true;
				}

				// Every deletable option starts out selected for deletion, and persistent ones
				// never do.
				if (currentSetting.CanDelete)
				{
					currentSetting.Delete = true;
				}
				else
				{
					currentSetting.Delete = false;
				}

				currentSetting.Description = LocalizeResetOriginDescription(descriptions[i]);

				resetOriginOptions.Add(currentSetting);
			}

			return resetOriginOptions;
		}

		/// <summary>
		/// Sends the reset origin command according to the system configuration.
		/// </summary>
		/// <param name="items">
		/// The system configuration
		/// </param>
		/// <remarks>
		/// It is allowed to send more items than can actually be executed.
		/// Options that are set to "false" in <see cref="IResetOriginConfigurationItem.CanDelete"/> will be ignored without error, 
		/// because the absence of these options is mandatory.
		/// </remarks>
		public void ResetOrigin(IList<OM.IResetOriginConfigurationItem> items)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			if (RuntimeSystemVersion < PELTELOR.ElreVia.Core.Online.Constants.RTS_VERSION_351620)
			{
				throw new InvalidOperationException("Runtime version of at least 3.5.16.20 is needed!");
			}

			const int index = 4;
			OM.ITaggedServiceWriter service = CreateService(1L, index);

			uint dwValue = 0;

			// Bit i is set for each item that is kept, meaning Delete is false. For example,
			// Delete flags of false, true, false give 0b101, which is 5. Items are matched to bits
			// by list position, so the list order must match the order from
			// ReadResetOriginConfiguration.
			for (int i = 0; i < items.Count; i++)
			{
				if (!items[i].Delete)
				{
					dwValue |= ((uint)1 << i);
				}
			}

			// Tag 50 carries the keep mask, while the overload taking a configuration uses tag 49.
			service.AddDataTag(50, OM.ContentAlignment.Align40).Write(
				dwValue);

			uint dwErrorDetail = 0;
			ERROR errorResult = ERROR.Ok;
			foreach (OM.IServiceTagReader tag in ExecuteService(service))
			{
				if (tag.TagId == 1)
				{
					errorResult = (ERROR)tag.ReadUShort();
				}
				else if (tag.TagId == 51)
				{
					dwErrorDetail = tag.ReadUInt();
				}
			}

			if (errorResult != ERROR.Ok)
			{
				if (dwErrorDetail != 0)
				{
					throw new OM.OnlineManager2Exception(Strings.Err_OperationDenied, (int)dwErrorDetail);
				}
				else
				{
					OnlineUtility.ThrowResultException(errorResult);
				}
			}
        }

		#endregion

		#endregion

		#region Internal members


		///<summary>Get the <see cref="IDeviceObject">IDeviceObject</see> of the linked device object.</summary>
		///<returns>The <see cref="IDeviceObject">IDeviceObject</see>.</returns>
		internal static IDeviceObject GetDeviceObjectFromGuid(Guid guidDeviceObject)
		{
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			PELTELOR.ElreVia.Core.Objects.IMetaObject dev = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle,
				guidDeviceObject);
			if (dev == null)
			{
				throw new ArgumentException("Not a valid object id", "guidDeviceObject");
			}

			var deviceObject = dev.Object as IDeviceObject;
			if (deviceObject == null)
			{
				throw new ArgumentException(
					String.Format("DeviceId must be a valid id for an IDeviceObject (instead of a {0})!",
						dev.Object.GetType().FullName));
			}

			return deviceObject;
		}

		/// <summary>
		/// Localizes the raw string returned from the RTS.
		/// </summary>
		/// <param name="raw">
		/// The raw string containing the reset origin option
		/// </param>
		/// <returns>
		/// The localized string
		/// </returns>
		/// <remarks>
		/// If no localized string was found, the original string is returned.
		/// </remarks>
		internal static string LocalizeResetOriginDescription(string raw)
		{
			// Unknown names from the runtime pass through unchanged.
			switch (raw)
			{
				case "User Management":
					return Strings.ResetOriginOption_UserMgr;

				case "Certificates":
					return Strings.ResetOriginOption_Certificates;

				case "PlcLogic":
					return Strings.ResetOriginOption_PlcLogic;
				default:
					return raw;
			}
		}

		/// <summary>Gets the linked device object.</summary>
		internal IDeviceObject DeviceObject
		{
			get
			{
				// Resolved again on every access, so it throws ArgumentException whenever the
				// object is gone or is not a device object.
				return GetDeviceObjectFromGuid(_guidDeviceObject);
			}
		}

		/// <summary>Disconnects the device from the runtime system.</summary>
		/// <param name="bForced">Whether the disconnect is forced and cannot be cancelled.</param>
		/// <param name="ex">The exception that caused the disconnect, if any.</param>
		internal void Disconnect(bool bForced, Exception ex)
		{
			// Subscribers can veto a non-forced logout by setting an exception on the args, which
			// is then thrown. This happens before the re-entrancy check, so a nested call still
			// raises the event.
			if (!bForced && BeforeDeviceLogout != null)
			{
				OM.OnlineCancelEventArgs cancelArgs = new OM.OnlineCancelEventArgs(_guidDeviceObject);
				BeforeDeviceLogout(this, cancelArgs);
				if (cancelArgs.Exception != null)
				{
					throw cancelArgs.Exception;
				}
			}

			// A disconnect already running, for example one reached again from Logout, returns at
			// once.
			if (_bInDisconnect)
			{
				return;
			}

			_bInDisconnect = true;
			APEnvironment.OnlineMgr.BeforeApplicationDownload -= OnBeforeApplicationDownload;
			APEnvironment.OnlineMgr.AfterApplicationDownload -= OnAfterApplicationDownload;
			try
			{
				if (_gateway != null)
				{
					if (_bConnected)
					{
						// When the connection is already lost, the logout service is not sent;
						// only local state is reset.
						Logout(ex is OM.DeviceNotConnectedException || ex is OM.GWNotConnectedException);
						if (_gateway != null)
						{
							IAsyncResult asyncResult = _channel.BeginDisconnect(null, null);
							_channel.EndDisconnect(asyncResult);
							if (_gateway.IsConnected)
							{
								_gateway.Disconnect();
							}
						}
					}
					else
					{
						_gateway.Disconnect();
					}
				}
			}
			finally
			{
				// The state is reset and AfterDeviceLogout is raised even when disconnecting
				// throws, so the device always ends up offline.
				_bInDisconnect = false;
				_channel = null;
				_gateway = null;
				_bConnected = false;
				_bSuspendStatusAndMonitoring = false;
				RaiseAfterDeviceLogout();
				// A connection-loss message is shown only when an application download has
				// completed since the last disconnect.
				if (_bApplicationDownloaded)
				{
					PELTELOR.ElreVia.Core.IMessageService3 messageService =
						(PELTELOR.ElreVia.Core.IMessageService3)APEnvironment.Engine.MessageService;
					if (ex is OM.DeviceConnectionTerminatedException)
					{
						messageService.Error(ex.Message, "DeviceConnectionTerminated", null);
					}
					else if (ex is OM.DeviceNotConnectedException)
					{
						messageService.Error(Helper.GetCustomExceptionText("DeviceNotConnected"), "DeviceNotConnected", null);
					}
					else if (ex is OM.GWNotConnectedException)
					{
						messageService.Error(Helper.GetCustomExceptionText("GatewayNotConnected"), "GatewayNotConnected", null);
					}
				}
			}
		}

		/// <summary>Logs out of the current session.</summary>
		/// <param name="bCausedByCommunicationTimeout">Whether the logout was caused by a lost connection, so no logout service is sent.</param>
		internal void Logout(bool bCausedByCommunicationTimeout)
		{
			try
			{
				if (_dwSessionId != 1u)
				{
					// The old id is kept for the logout service, and the field is reset first so
					// that nothing else runs against the ending session if the service fails.
					uint dwSessionId = _dwSessionId;
					_dwSessionId = 1u;
					ResetLoginWithSession();
					if (!bCausedByCommunicationTimeout)
					{
						OM.ITaggedServiceWriter service = CreateService(1L, 3, dwSessionId);
						service.AddDataTag(1, OM.ContentAlignment.Align40).Write(dwSessionId);
						ExecuteService(service);
					}
				}
			}
			catch (Exception ex)
			{
				// Logout failures are only traced, so that Disconnect can go on to tear down the
				// channel.
				Debug.WriteLine("Exception while performing logoutservice: " + ex.Message);
			}
			finally
			{
				_provideCredentialsArgs = null;
				_monitoringHelper.AsyncResult = null;
				_bLoggedIn = false;
				MonitoringTimerController.StopDeviceTimer(_guidDeviceObject);
			}
		}

		#endregion

		#region Monitoring

		private void UpdateWatchList()
		{
			_monitoringHelper.UpdateWatchList();
		}

		private void ReadMonitoringValues()
		{
			// At most one monitoring read is outstanding, and none is sent without a valid
			// session.
			if (_monitoringHelper.AsyncResult != null || _dwSessionId <= MAGIC_SESSION_ID)
			{
				return;
			}

			TimeSpan elapsed = DateTime.Now - _monitoringHelper.TimeStamp;
			// If the clock went backwards, the timestamp is reset and the read goes ahead.
			if (elapsed < TimeSpan.Zero)
			{
				_monitoringHelper.TimeStamp = DateTime.Now;
			}
			else if (elapsed < new TimeSpan(0, 0, 0, 0, 150))
			{
				return;
			}

			UpdateWatchList();

			// With no connection, active expressions are marked NotConnected instead of being
			// read.
			if (!IsConnected)
			{
				foreach (OM.IMonitoringExpression expression in _monitoringHelper.WatchList.GetExpressions())
				{
					if (!expression.MonitoringSuspended)
					{
						expression.State = OM.VarRefState.NotConnected;
					}
				}
				return;
			}

			if (_bSuspendStatusAndMonitoring)
			{
				return;
			}

			int nExpressionCount = 0;
			IMonitoringServiceWriter writer = MonH.CreateMonitoringServiceWriter(this);
			writer.CreateService(EMonitoringServiceCmd.ERead);
			writer.BeginExpressions();
			OM.IMonitoringExpression[] expressions = _monitoringHelper.WatchList.GetExpressions();
			for (uint i = 0u; i < expressions.Length; i++)
			{
				OM.IMonitoringExpression expression = expressions[(int)i];
				if (expression.MonitoringSuspended)
				{
					continue;
				}

				if (expression.State == OM.VarRefState.NotConnected)
				{
					expression.State = OM.VarRefState.Pending;
				}

				IParameterAddressInfo addressInfo = expression.VarRef.AddressInfo as IParameterAddressInfo;
				// Variable ids are the 1-based list index stored in a ushort, so only the first
				// 65535 expressions can be requested; the callback maps them back with VarId - 1.
				if (addressInfo != null && i < 65535u)
				{
					try
					{
						LM.TypeClass typeClass = expression.VarRef.WatchExpression?.Type?.Class ?? LM.TypeClass.None;
						string stMessage;
						if (writer.AddReadExpression(addressInfo, typeClass, (ushort)(i + 1u), out stMessage))
						{
							nExpressionCount++;
						}
						else
						{
							Debug.WriteLine(stMessage);
						}
					}
					catch (ArgumentException)
					{
						// An ArgumentException from the writer stops adding expressions, and the
						// ones already added are still sent.
						break;
					}
				}
			}
			writer.EndExpressions();

			try
			{
				// No service is sent when no expression was added.
				if (nExpressionCount > 0)
				{
					OM.ITaggedServiceWriter service = writer.GetServiceWriter();
					_monitoringHelper.AsyncResult = BeginExecuteService(service, MonitoringCallback, null);
					if (_monitoringHelper.AsyncResult.CompletedSynchronously)
					{
						MonitoringCallback(_monitoringHelper.AsyncResult);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
				// A failed send clears the pending result so that the next tick can try again.
				_monitoringHelper.AsyncResult = null;
			}
		}

		private void MonitoringCallback(IAsyncResult asyncResult)
		{
			// Results from a request that is no longer pending are ignored.
			if (asyncResult != _monitoringHelper.AsyncResult)
			{
				return;
			}

			try
			{
				OM.IServiceReader reader = EndExecuteService(asyncResult);
				// The watch list is read again here, so the ids match the current list only as
				// long as the list has not changed since the read was sent.
				OM.IMonitoringExpression[] expressions = _monitoringHelper.WatchList.GetExpressions();
				bool[] handled = new bool[expressions.Length];
				for (int i = 0; i < handled.Length; i++)
				{
					handled[i] = false;
				}

				IMonitoringServiceReader monitoringReader = MonH.CreateMonitoringServiceReader(this, expressions);
				foreach (MonitoringReadResult result in monitoringReader.GetValues(reader))
				{
					int nIndex = result.VarId - 1;
					if (nIndex >= 0 && nIndex < expressions.Length)
					{
						OM.IMonitoringExpression expression = expressions[nIndex];
						if (result.Code != 0)
						{
							handled[nIndex] = true;
							expression.State = MonH.TranslateMonitoringError(result.Code);
						}
						else if (MonitoringHelper.UnexpectedValueSize(result, monitoringReader, expression))
						{
							expression.State = OM.VarRefState.Invalid;
						}
						else
						{
							expression.RawValue = result.Value;
							handled[nIndex] = true;
						}
					}
				}

				// Any expression the reply did not cover becomes Invalid.
				for (int i = 0; i < handled.Length; i++)
				{
					if (!handled[i])
					{
						expressions[i].State = OM.VarRefState.Invalid;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex);
				// Refreshing the timestamp delays the next attempt by the 150 ms throttle.
				_monitoringHelper.TimeStamp = DateTime.Now;
			}
			finally
			{
				// Always cleared, so monitoring can send the next request.
				_monitoringHelper.AsyncResult = null;
			}
		}

		#endregion

		#region Event handlers

		private void OnBeforeApplicationDownload(object sender, OM.OnlineCancelEventArgs e)
		{
			_bApplicationDownloaded = false;
		}

		private void OnAfterApplicationDownload(object sender, OM.OnlineEventArgs e)
		{
			// A download that failed leaves the flag false, so a later disconnect shows no
			// connection-loss message.
			OM.OnlineDownloadEventArgs2 downloadArgs = e as OM.OnlineDownloadEventArgs2;
			if (downloadArgs != null && downloadArgs.DownloadException != null)
			{
				return;
			}

			_bApplicationDownloaded = true;
		}

		#endregion



	}
	#endregion
}
