/*
 * Makes a subordinate safety device look like an online device of its own. It wraps that device's
 * online object and routes its traffic through the top-level PLC at the root of its project tree.
 * Many members simply forward to the wrapped device, while connecting and service execution go to
 * the top-level PLC: SharedConnect connects it and builds a gateway:slave address, and
 * BeginExecuteService strips each service's safety header and sends the rest inside a transmit
 * service that CBExecuteService completes. An ident request first runs SendSubNodeService, whose
 * result gates later services, and a faulty reply forces a Disconnect on the primary thread.
 * Initialize must run first; it hooks login, logout and command events, which Dispose removes
 * again.
 */
using System;
using System.Threading;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ExtensionSafetyOnline.Properties;
using _3S.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
  [TypeGuid("{2837DF5E-D578-4DF0-B5B5-4E4E4FEEFA44}")]
  internal partial class SafetyOnlineDeviceWrapper : IOnlineDeviceWrapper, IOnlineDevice, IOnlineDevice12, IOnlineDevice11, IOnlineDevice10, IOnlineDevice9, IOnlineDevice8, IOnlineDevice7, IOnlineDevice6, IOnlineDevice5, IOnlineDevice4, IOnlineDevice3, IOnlineDevice2, IDisposable
  {
    #region Constants
    /// <summary>
    /// Factory GUID whose views Disconnect looks up to find the device navigator and refresh this
    /// device's node in it.
    /// </summary>
    private static readonly Guid GUID_DEVICENAVIGATORFACTORY = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

    // Guid for command "ResetWarmActiveApplication"
    private static readonly Guid GUID_RESETWARMACTIVEAPPCMD = new Guid("{D887B9D2-D1ED-4DD9-9ABA-DD796EC80B4B}");
    // Guid for command "ResetColdActiveApplication"
    private static readonly System.Guid GUID_RESETCOLDACTIVEAPPCMD = new System.Guid("{C25CCB8F-A743-4CBB-9FF9-697838F49E62}");
    // Guid for command "ResetOriginActiveApplication"
    private static readonly System.Guid GUID_RESETORIGINACTIVEAPPCMD = new System.Guid("{ECC6FBEB-D37F-4171-887B-C07635BB6302}");
    // Guid for command "StopActiveApplication"
    private static readonly System.Guid GUID_STOPACTIVEAPPCMD = new System.Guid("{FD2AE898-05A5-478C-9B31-20C0C112CAB1}");
    #endregion

    /// <summary>
    /// Trace sink for the SNC log lines of the check and transmit services; its path and append
    /// mode come from ServiceDebugHelper when the wrapper is built.
    /// </summary>
    private readonly Logger _logger;

    public SafetyOnlineDeviceWrapper()
    {
      _logger = new Logger(ServiceDebugHelper.GetLogPath(), ServiceDebugHelper.DoLogAppend());
    }

    /// <summary>
    /// Matches the private Disconnect(bool, Exception), so CBExecuteService can pass a forced
    /// disconnect to InvokeInPrimaryThread from a callback thread.
    /// </summary>
    private delegate void DisconnectDelegate(bool bForced, Exception ex);
    /// <summary>
    /// Bus type written as tag 1 into every check and transmit service built here, and logged as
    /// the bus type when a global error is traced.
    /// </summary>
    private const ushort _FSpsBusType = 1;
    /// <summary>
    /// Target address in the form gateway:slave, built by SharedConnect; it stays empty until a
    /// connect succeeds, and both service builders write it as ASCII into tag 3.
    /// </summary>
    private string _FSpsAddress = string.Empty;
    /// <summary>
    /// Result of the latest check service; it is null until the first ident request runs
    /// SendSubNodeService, so until then BeginExecuteService rejects every service.
    /// </summary>
    private CheckSubNodeSrvResult _checkSubNodeSrvResult = null;

    # region IOnlineDeviceWrapper Members

    /// <summary>
    /// Stores the device GUID that DeviceObjectGuid returns and the wrapped device, which must
    /// implement IOnlineDevice16, or an ArgumentException is thrown before anything is stored. The
    /// four login and logout handlers re-raise the wrapped device's events. The two command
    /// handlers sit on the global command manager, so Dispose must remove them, or that event
    /// source keeps this instance reachable and reacting to commands.
    /// </summary>
    public void Initialize(Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap)
    {
      if (!(onlinedeviceToWrap is IOnlineDevice16))
        throw new ArgumentException("onlinedeviceToWrap must be 'IOnlineDevice16'!");

      _guidDevice = guidDeviceObject;
      _wrappedOnlineDevice = onlinedeviceToWrap as IOnlineDevice16;
      _wrappedOnlineDevice.AfterDeviceLogin += new AfterDeviceLoginEventHandler(OnAfterDeviceLogin);
      _wrappedOnlineDevice.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(OnAfterDeviceLogout);
      _wrappedOnlineDevice.BeforeDeviceLogin += new BeforeDeviceLoginEventHandler(OnBeforeDeviceLogin);
      _wrappedOnlineDevice.BeforeDeviceLogout += new BeforeDeviceLogoutEventHandler(OnBeforeDeviceLogout);
      // register central command event
      APEnvironment.Engine.CommandManager.CommandExecuting += new EventHandler<CommandExecutingEventArgs>(OnCommandExecuting);
      APEnvironment.Engine.CommandManager.CommandRaisedException += new EventHandler<CommandExceptionEventArgs>(OnCommandRaisedException);
    }

    /// <summary>
    /// Removes every handler that Initialize added; fresh delegate instances work for removal
    /// because delegates compare equal by target and method. The finally block marks the object
    /// disposed even if an unsubscription throws; after that, Connect, Disconnect, IsConnected,
    /// both CreateService overloads, CreateCustomService and ExecuteService throw
    /// ObjectDisposedException.
    /// </summary>
    public void Dispose()
    {
      try
      {
        _wrappedOnlineDevice.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(OnAfterDeviceLogin);
        _wrappedOnlineDevice.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler(OnAfterDeviceLogout);
        _wrappedOnlineDevice.BeforeDeviceLogin -= new BeforeDeviceLoginEventHandler(OnBeforeDeviceLogin);
        _wrappedOnlineDevice.BeforeDeviceLogout -= new BeforeDeviceLogoutEventHandler(OnBeforeDeviceLogout);
        // unregister central command event
        APEnvironment.Engine.CommandManager.CommandExecuting -= new EventHandler<CommandExecutingEventArgs>(OnCommandExecuting);
        APEnvironment.Engine.CommandManager.CommandRaisedException -= new EventHandler<CommandExceptionEventArgs>(OnCommandRaisedException);
      }
      finally
      {
        _bDisposed = true;
      }
    }

    //wrapped device is the safety PLC
    //TopLevelPlc is the PLC under which the safety is subordinate
    //gateway is nested in TopLevelPlc
    private IOnlineDevice12 TopLevelPlc
    {
      get
      {
        // find the "highest" device in the its own tree 
        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.DeviceObjectGuid);
        // Climbs parent links until a stub has no parent, and does so again on every access. The
        // cast yields null if the root's online device does not implement IOnlineDevice12.
        while (stub.ParentObjectGuid != Guid.Empty)
          stub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);

        return APEnvironment.OnlineMgr.GetOnlineDevice(stub.ObjectGuid) as IOnlineDevice12;
      }
    }

    #region IOnlineDeviceConnection5 Members

    /// <summary>
    /// Connects with the wrapper itself as owner, so the matching Disconnect releases exactly that
    /// ownership.
    /// </summary>
    public void Connect()
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);
      this.SharedConnect(this);
    }

    /// <summary>
    /// Only the synchronous Connect is supported; EndConnect has nothing to finish.
    /// </summary>
    public IAsyncResult BeginConnect(AsyncCallback callback, object state)
    {
      throw new NotImplementedException("Asynchronous DeviceLogin not implemented");
    }

    public void EndConnect(IAsyncResult asyncResult)
    {
    }

    public bool IsConnected
    {
      get
      {
        if (_bDisposed)
          throw new ObjectDisposedException(GetType().Name);
        // Set by SharedConnect only when the top-level PLC reports connected, and cleared by the
        // private Disconnect; the wrapped device's own state is not consulted.
        return _bIsConnected;
      }
    }

    public void Disconnect()
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);
      // Goes through SharedDisconnect, so the wrapper is only fully disconnected once no other
      // owner remains.
      SharedDisconnect(this);
    }

    public IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
    {
      throw new NotImplementedException("Asynchronous DeviceLogout not implemented");
    }

    public void EndDisconnect(IAsyncResult asyncResult)
    {
    }

    #endregion

    #region IOnlineDeviceConnection Members

    /// <summary>
    /// The service is created on the wrapped device, not on the top-level PLC, and only while this
    /// wrapper counts as connected.
    /// </summary>
    public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      if (!this.IsConnected)
        throw new DeviceNotConnectedException(Resources.ErrorDeviceNotLoggedIn);

      return _wrappedOnlineDevice.CreateService(lCommandGroup, nCommand);
    }

    public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      if (!this.IsConnected)
        throw new DeviceNotConnectedException(Resources.ErrorDeviceNotLoggedIn);

      return _wrappedOnlineDevice.CreateService(lCommandGroup, nCommand, nProtocolId);
    }

    /// <summary>
    /// Unlike CreateService, custom services are created directly on the top-level PLC.
    /// </summary>
    public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      if (!this.IsConnected)
        throw new DeviceNotConnectedException(Resources.ErrorDeviceNotLoggedIn);

      return TopLevelPlc.CreateCustomService(lCommandGroup, nCommand, nProtocolId);
    }

    /// <summary>
    /// Rolling transmit ID. Each BeginExecuteService call takes the current value and then advances
    /// it, wrapping from uint.MaxValue back to 0.
    /// </summary>
    private uint _nMaxId = 0;
    /// <summary>
    /// Serializes the caller's service, strips its safety header and wraps the remainder in a
    /// transmit service (group 28, service 2) for the top-level PLC, addressed by _FSpsAddress. The
    /// returned ExecuteServiceAsyncResult is completed by CBExecuteService, which receives it as
    /// the top-level request's state. Bytes 18 and 19 of the stripped service, logged as SG and
    /// Svc, select special paths: 01/01 refreshes the check first, and a failed check then throws
    /// DeviceConnectFailedException instead of DeviceNotConnectedException.
    /// </summary>
    public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
    {
      byte[] serviceStream;
      using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
      {
        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memStream))
        {
          service.WriteTo(writer);
          // The copy is the exact byte image the service writes, safety header included.
          serviceStream = memStream.ToArray();
        }
      }
      // All offsets used below, 0 to 19, refer to this stripped buffer, not to serviceStream.
      byte[] normalizedService = RemoveSafetyHeaderFromServiceStream(serviceStream);

      if (normalizedService[18] == 0x01 && normalizedService[19] == 0x01)
        SendSubNodeService();

      // Every service is refused while the last check failed or has never run. Only an ident
      // request refreshes the check, so after a failure only a new ident request can reopen the
      // path.
      if (_checkSubNodeSrvResult == null || !_checkSubNodeSrvResult.Alive)
      {
        _logger.Log("SNC -> CheckSubNodeSvc: Result response failed.", null);
        if (normalizedService[18] == 0x01 && normalizedService[19] == 0x01)   // ident request
          throw new DeviceConnectFailedException(Resources.ErrorServiceHandler);
        else
          throw new DeviceNotConnectedException(Resources.ErrorServiceHandler);
      }

      // Example: with _nMaxId at 7, this request gets ID 7 and the next gets 8; at uint.MaxValue
      // the next one gets 0.
      uint executeId = _nMaxId;
      if (_nMaxId == uint.MaxValue)
        _nMaxId = 0;
      else
        _nMaxId = _nMaxId + 1;

      // These header fields are read only for the trace line below; the bytes themselves are
      // forwarded unchanged in tag 6.
      ushort cgId = BitConverter.ToUInt16(normalizedService, 2);
      ushort cId = BitConverter.ToUInt16(normalizedService, 4);
      ushort protId = BitConverter.ToUInt16(normalizedService, 0);
      ushort res = BitConverter.ToUInt16(normalizedService, 6);
      uint tan = BitConverter.ToUInt32(normalizedService, 8);
      uint customServiceId = BitConverter.ToUInt32(normalizedService, 12);

      // Outgoing tags are 1 bus type, 3 ASCII address, 5 payload length, 8 transmit ID and 6
      // payload. CBExecuteService reads the reply's tag 130 with inner IDs 1, 3, 5 and 6, plus 7
      // for an error.
      ITaggedServiceWriter taggedServiceWriter = TopLevelPlc.CreateService(28L, 2);
      taggedServiceWriter.AddDataTag(1, ContentAlignment.Align42).Write(_FSpsBusType);

      IDataNodeWriter adrAttribut = taggedServiceWriter.AddDataTag(3, ContentAlignment.Align40);
      adrAttribut.Write(_FSpsAddress, System.Text.Encoding.ASCII);
      // Each tag is padded with zero fill bytes up to its alignment.
      adrAttribut.AlignWithFillByte(0);

      IDataNodeWriter buffLenAttribut = taggedServiceWriter.AddDataTag(5, ContentAlignment.Align40);
      buffLenAttribut.Write(normalizedService.Length);
      buffLenAttribut.AlignWithFillByte(0);

      IDataNodeWriter transmitIdAttribut = taggedServiceWriter.AddDataTag(8, ContentAlignment.Align40);
      transmitIdAttribut.Write(executeId);
      transmitIdAttribut.AlignWithFillByte(0);

      //dataTag == bytes of our transmitted/executed service, normalized service
      IDataNodeWriter dataTag = taggedServiceWriter.AddDataTag(6, ContentAlignment.Align40);
      dataTag.Write(normalizedService);
      dataTag.AlignWithFillByte(0);
      _logger.Log("SNC -> NEW TransmitSvc {13}: busType:{0}, adr:{1}, length:{2}, PID:{3}, lg:{4}, v:{5}, res:{6}, TAN:{7}, CID:{8}, DA:0x{9}, SA:0x{10}, SG:0x{11}, Svc:0x{12}",
                  _FSpsBusType, _FSpsAddress, normalizedService.Length, protId, cgId, cId, res, tan, customServiceId, normalizedService[16].ToString("X"), normalizedService[17].ToString("X"), normalizedService[18].ToString("X"), normalizedService[19].ToString("X"),
                  executeId);
      // Carries the transmit ID and the caller's callback and state. It becomes the AsyncState of
      // the top-level request, which is how CBExecuteService finds it again.
      ExecuteServiceAsyncResult execSrvAsyncResult = new ExecuteServiceAsyncResult(executeId, callback, state);

      // ReadVarList = Group: 2, Service: 5 / ReadVars = Group: 3, Service: 1
      // ugly hack for ugly reinitialization on ReadVarlist + insufficient multithreading-interface report processing in CheckLib
      // the normalized service is for Read Var
      if (normalizedService[18] == 0x02 && normalizedService[19] == 0x05 ||
          normalizedService[18] == 0x03 && normalizedService[19] == 0x01)
      {
        // The worker passes its own managed thread ID to BeginExecuteThreadedService and stores
        // the top-level result from that thread.
        Thread thread = new System.Threading.Thread(() =>
        {
          execSrvAsyncResult.TopLevelAsyncResult =
          BeginExecuteThreadedService(
            taggedServiceWriter,
            new AsyncCallback(CBExecuteService),
            execSrvAsyncResult,
            Thread.CurrentThread.ManagedThreadId);
        });
        thread.Start();
        // Wait until the worker thread has started the request, so that TopLevelAsyncResult is set
        // before the CompletedSynchronously check below.
        thread.Join();
      }
      else
      {
        // asynchronous execution of transmit service
        execSrvAsyncResult.TopLevelAsyncResult =
          TopLevelPlc.BeginExecuteService(taggedServiceWriter, new AsyncCallback(CBExecuteService), execSrvAsyncResult);
      }

      // if transmit service was already completed then execute callback function synchronously
      if (execSrvAsyncResult.TopLevelAsyncResult.CompletedSynchronously)
        CBExecuteService(execSrvAsyncResult.TopLevelAsyncResult);

      // The caller receives the wrapper result, never the top-level one; EndExecuteService rejects
      // any other IAsyncResult.
      return execSrvAsyncResult;
    }

    /// <summary>
    /// Forwards straight to the top-level PLC with no header stripping or transmit wrapping of its
    /// own; BeginExecuteService passes it the already wrapped read-variable services.
    /// </summary>
    public IAsyncResult BeginExecuteThreadedService(IServiceWriter taggedServiceWriter, AsyncCallback callback, object state, int nThreadID)
    {
      return this.TopLevelPlc.BeginExecuteThreadedService(taggedServiceWriter, callback, state, nThreadID);
    }

    public IServiceReader ExecuteService(IServiceWriter service)
    {
      if (_bDisposed)
        throw new ObjectDisposedException(GetType().Name);

      // Blocking form: no callback is given, and EndExecuteService waits on the handle until
      // CBExecuteService completes the result.
      return EndExecuteService(BeginExecuteService(service, null, null));
    }

    /// <summary>
    /// Waits if needed, then rethrows any exception stored by CBExecuteService, so transport
    /// failures that also forced a disconnect reach the caller here. On success, the reply bytes,
    /// already sized to the length reported in tag 5, are wrapped in a
    /// TransmitSrvCustomServiceReader.
    /// </summary>
    public IServiceReader EndExecuteService(IAsyncResult asyncResult)
    {
      if (asyncResult == null)
        throw new ArgumentNullException("asyncResult");
      ExecuteServiceAsyncResult execSrvAsyncResult = asyncResult as ExecuteServiceAsyncResult;
      if (execSrvAsyncResult == null)
        throw new ArgumentException("asyncResult is not of type ExecuteServiceAsyncResult");

      if (!execSrvAsyncResult.IsCompleted)
      {
        execSrvAsyncResult.AsyncWaitHandle.WaitOne();
      }

      if (execSrvAsyncResult.Exception != null)
        throw execSrvAsyncResult.Exception;

      return new TransmitSrvCustomServiceReader(execSrvAsyncResult.Reply);
    }

    public int SessionId
    {
      get
      {
        return _wrappedOnlineDevice.SessionId;
      }
    }

    public string[] ReadApplicationList(int nStartIndex, int nMaxCount)
    {
      return _wrappedOnlineDevice.ReadApplicationList();
    }

    public string[] ReadApplicationList()
    {
      return _wrappedOnlineDevice.ReadApplicationList();
    }

    public void DeleteApplication(string stApplication)
    {
      _wrappedOnlineDevice.DeleteApplication(stApplication);
    }

    #endregion

    #region IOnlineDevice Members

    public event BeforeDeviceLoginEventHandler BeforeDeviceLogin;

    public event AfterDeviceLoginEventHandler AfterDeviceLogin;

    public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;

    public event AfterDeviceLogoutEventHandler AfterDeviceLogout;

    #endregion

    #region IOnlineDevice2 Members

    public IOnlineVarRef[] PreparedVarRefs
    {
      get
      {
        return _wrappedOnlineDevice.PreparedVarRefs;
      }
    }

    public void WriteVariables(IOnlineVarRef[] variables)
    {
      _wrappedOnlineDevice.WriteVariables(variables);
    }

    public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
    {
      _wrappedOnlineDevice.GetServiceStatus(asyncres, out nStatus, out byScalingFactor, out nItemsComplete, out nTotalItems);
    }

    public IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName)
    {
      return _wrappedOnlineDevice.CreateFileDownload(file, stTargetFileName);
    }

    public IFileUpload CreateFileUpload(System.IO.Stream file, string stRuntimeFileName)
    {
      return _wrappedOnlineDevice.CreateFileUpload(file, stRuntimeFileName);
    }

    #endregion

    #region IOnlineDevice3 Members

    public IDirectoryFunctionService CreateDirFunctionService()
    {
      return _wrappedOnlineDevice.CreateDirFunctionService();
    }

    public ILoggerServiceHandler CreateLoggerServiceHandler()
    {
      return _wrappedOnlineDevice.CreateLoggerServiceHandler();
    }

    public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state)
    {
      throw new NotImplementedException("Asynchronous DeviceLogin2 not implemented");
    }

    public void EndSharedConnect(IAsyncResult asyncResult)
    {
    }

    /// <summary>
    /// Connects the top-level PLC on the owner's behalf. The wrapper counts as connected and
    /// records the owner only if that PLC is connected afterwards. It then rebuilds _FSpsAddress
    /// from the wrapped device's child connectors of module type 65 or 40065 whose master, of type
    /// 64 or 40064, carries parameter 0x30000000. Example: gateway name GW, bit 0 clear and 12 in
    /// parameter 0x40110000 give GW:12; with the bit set and CalculateAutoAddress returning 4, the
    /// result is GW:1005.
    /// </summary>
    public void SharedConnect(object owner)
    {
      this.TopLevelPlc.SharedConnect(owner);
      if (this.TopLevelPlc.IsConnected)
      {
        _bIsConnected = true;
        _owners.Add(owner);

        // it'll find the gateway Node
        string gatewayDeviceName = string.Empty;
        // Stays 0 when no connector qualifies or a parse fails, which gives an address such as
        // GW:0, or :0 when there is no gateway name either.
        ushort slaveAddress = 0;

        IDeviceObject host = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle,
        ((IOnlineDevice10)this._wrappedOnlineDevice).DeviceObjectGuid).Object as IDeviceObject;

        // If several connectors qualify, the last one processed sets the gateway name and the
        // slave address.
        foreach (IConnector con in host.Connectors)
        {
          if (con.ConnectorRole == ConnectorRole.Child)
          {
            if (con.ModuleType == 65 || con.ModuleType == 40065)
            {
              IConnector netMaster = GetConnectorMaster(con);
              if (netMaster != null)
              {
                bool isAutoAdrvessignment = false;
                if (netMaster.HostParameterSet.Contains(0x30000000))
                {
                  IParameter masterConfig = netMaster.HostParameterSet.GetParameter(0x30000000);
                  if (!string.IsNullOrEmpty(masterConfig.Value))
                  {
                    int iConfig;
                    // A failed parse leaves iConfig at 0, which reads as no automatic assignment.
                    // Only bit 0 matters, so a value of 3 counts as set.
                    Int32.TryParse(masterConfig.Value, out iConfig);
                    isAutoAdrvessignment = (iConfig & 1) != 0;
                  }

                  // The gateway name comes from the slave connector, not from the master, and is
                  // read only on this branch, where the master carries 0x30000000.
                  gatewayDeviceName = con.HostParameterSet.GetParameter(0x40101801).Value;

                  // im targetsettings steht FALSCH drin das Autoaddress assignment, deshalb
                  // muessen wir uns den Wert errechnen
                  if (isAutoAdrvessignment)
                  {
                    // The address is the device's position among the master's safety slaves plus
                    // 1001, so the first slave found gets 1001.
                    IMetaObject metaObj = host.MetaObject;
                    if (metaObj != null)
                      slaveAddress = (ushort)(CalculateAutoAddress(metaObj.ObjectGuid, metaObj.ProjectHandle) + 1001);
                  }
                  else
                  {
                    // first search the parameter
                    if (con.HostParameterSet.Contains(0x40110000))
                    {
                      string strSlaveAddress = con.HostParameterSet.GetParameter(0x40110000).Value;
                      if (!string.IsNullOrEmpty(strSlaveAddress))
                        UInt16.TryParse(strSlaveAddress, out slaveAddress);
                    }
                  }
                }
              }
            }
          }
        }
        _FSpsAddress = string.Format("{0}:{1}", gatewayDeviceName, slaveAddress);
      }
    }

    public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state)
    {
      throw new NotImplementedException("Asynchronous DeviceLogout2 not implemented");
    }

    public void EndSharedDisconnect(IAsyncResult asyncResult)
    {
    }

    /// <summary>
    /// Releases the owner on the top-level PLC and in the local list. Only when the last owner is
    /// gone does the wrapper run its own non-forced Disconnect, which raises BeforeDeviceLogout and
    /// can throw if a handler sets an exception.
    /// </summary>
    public void SharedDisconnect(object owner)
    {
      this.TopLevelPlc.SharedDisconnect(owner);
      _owners.Remove(owner);
      if (_owners.Count == 0)
        Disconnect(false, null);
    }

    public void SetDeviceIdentification(IDeviceIdentification deviceId)
    {
      _wrappedOnlineDevice.SetDeviceIdentification(deviceId);
    }

    #endregion

    #region IOnlineDevice4 Members

    public Guid GetGatewayInUse()
    {
      return TopLevelPlc.GetGatewayInUse();
    }

    /// <summary>
    /// Returns null when the top-level PLC has no address in use; otherwise it returns a clone with
    /// .0001 appended, so an address that prints as X becomes X.0001.
    /// </summary>
    public IDeviceAddress GetDeviceAddressInUse()
    {
      IDeviceAddress deviceaddress = null;
      IDeviceAddress topaddress = TopLevelPlc.GetDeviceAddressInUse();

      if (topaddress != null)
      {
        //Add ".0001" to link to our fake device in gateway.
        deviceaddress = (IDeviceAddress)topaddress.Clone();
        deviceaddress.SetAddress(topaddress.ToString() + ".0001");
      }

      return deviceaddress;
    }

    #endregion

    #region IOnlineDevice5 Members

    public void AddMonitoringExpression(IMonitoringExpression monexp)
    {
      _wrappedOnlineDevice.AddMonitoringExpression(monexp);
    }

    public void RemoveMonitoringExpression(IMonitoringExpression monexp)
    {
      _wrappedOnlineDevice.RemoveMonitoringExpression(monexp);
    }

    public IDeviceUserManagement CreateUserManagement()
    {
      return _wrappedOnlineDevice.CreateUserManagement();
    }

    public IDeviceRightsManagement CreateRightsManagement()
    {
      return _wrappedOnlineDevice.CreateRightsManagement();
    }

    public bool HasProperty(TargetProperties tarp)
    {
      return _wrappedOnlineDevice.HasProperty(tarp);
    }

    #endregion

    #region IOnlineDevice6 Members

    public string LoggedOnUsername
    {
      get
      {
        return _wrappedOnlineDevice.LoggedOnUsername;
      }
    }

    public string LoggedOnPassword
    {
      get
      {
        return _wrappedOnlineDevice.LoggedOnPassword;
      }
    }

    public void ReadApplicationList(out string[] names, out ApplicationState[] states)
    {
      _wrappedOnlineDevice.ReadApplicationList(out names, out states);
    }

    public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory)
    {
      return _wrappedOnlineDevice.CreateTraceManager(factory);
    }

    public void LoadBootApplication(string stAppName)
    {
      _wrappedOnlineDevice.LoadBootApplication(stAppName);
    }

    public void RegisterBootApplication(string stAppName)
    {
      _wrappedOnlineDevice.RegisterBootApplication(stAppName);
    }

    #endregion

    #region IOnlineDevice7 Members

    public void ResetOrigin()
    {
      _wrappedOnlineDevice.ResetOrigin();
    }

    #endregion

    #region IOnlineDevice8 Members

    public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos)
    {
      _wrappedOnlineDevice.ReadApplicationList2(nStartIndex, nMaxCount, out appNames, out appInfos);
    }

    public void ReadApplicationList2(out string[] appNames, out IOnlineApplicationInfo[] appInfos)
    {
      _wrappedOnlineDevice.ReadApplicationList2(out appNames, out appInfos);
    }
    #endregion

    #region IOnlineDevice9 Members

    public IPLCShellServiceHandler CreatePLCShellServiceHandler()
    {
      return _wrappedOnlineDevice.CreatePLCShellServiceHandler();
    }

    public int CommunicationBufferSize
    {
      get
      {
        return _wrappedOnlineDevice.CommunicationBufferSize;
      }
    }

    #endregion

    #region IOnlineDevice10 Members
    /// <summary>
    /// The GUID given to Initialize; TopLevelPlc, SharedConnect's address lookup and the command
    /// handler all start their tree walks from it.
    /// </summary>
    public Guid DeviceObjectGuid
    {
      get
      {
        return _guidDevice;
      }
    }
    #endregion

    #region IOnlineDevice11 Members

    /// <summary>
    /// Acts only on the wrapped device; the owner list and this wrapper's connected flag are not
    /// changed here.
    /// </summary>
    public void ForceDisconnect()
    {
      _wrappedOnlineDevice.ForceDisconnect();
    }

    #endregion

    /// <summary>
    /// Returns a fixed identification and sets each out value to Unknown without querying any
    /// device.
    /// </summary>
    public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
    {
      IDeviceIdentification result = APEnvironment.DeviceRepository.CreateDeviceIdentification(4098, "Unknown", "0.0.0.0");
      stDeviceName = "Unknown";
      stVendorName = "Unknown";
      stNodeName = "Unknown";
      return result;
    }

    #region Event handlers
    /// <summary>
    /// Re-raises the wrapped device's event with the same args but with the wrapper as sender; all
    /// four login and logout handlers follow this pattern.
    /// </summary>
    private void OnAfterDeviceLogin(object sender, OnlineEventArgs e)
    {
      if (AfterDeviceLogin != null)
        AfterDeviceLogin(this, e);
    }

    private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
    {
      if (AfterDeviceLogout != null)
        AfterDeviceLogout(this, e);
    }

    private void OnBeforeDeviceLogin(object sender, OnlineCancelEventArgs e)
    {
      if (BeforeDeviceLogin != null)
        BeforeDeviceLogin(this, e);
    }

    private void OnBeforeDeviceLogout(object sender, OnlineCancelEventArgs e)
    {
      if (BeforeDeviceLogout != null)
        BeforeDeviceLogout(this, e);
    }

    /// <summary>
    /// Central command event handler
    /// </summary>
    private void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
    {
      // Reacts only to the four commands in the constants region; other commands pass untouched.
      // If the device shares its root host with the active application, and that application
      // declares a global variable named _<device name>_Snc, each logged-in application under the
      // device's PLC logic sub-objects needs a Yes before it is logged out, and a No cancels the
      // command.
      if (e.CommandGuid == GUID_RESETWARMACTIVEAPPCMD
          || e.CommandGuid == GUID_RESETCOLDACTIVEAPPCMD
          || e.CommandGuid == GUID_RESETORIGINACTIVEAPPCMD
          || e.CommandGuid == GUID_STOPACTIVEAPPCMD)
      {
        // does engine exists and is project open and is there an active application in the project
        if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication == Guid.Empty)
          return;

        // A command that has already failed is left alone.
        if (e.Exception != null)
          return;

        // The GetHost calls below climb to root stubs. The device only matters when its root
        // matches the active application's root, and a device that no longer exists yields null
        // and is skipped.
        int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        Guid activeAppGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

        // get host of this device
        IMetaObjectStub hostStub = this.GetHost(nProjectHandle, this.DeviceObjectGuid);
        // get host of the active application
        IMetaObjectStub appHostStub = this.GetHost(nProjectHandle, activeAppGuid);

        // check if our device belongs to host of active application
        if (hostStub != null && appHostStub.ObjectGuid == hostStub.ObjectGuid)
        {
          // Example: for a device named Safety, the lookup below searches the active application's
          // global scope for _Safety_Snc; without that variable the command runs with no prompts.
          IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, this.DeviceObjectGuid);
          // check if specific variable exists in safety global variable list
          IVariable[] results = APEnvironment.LanguageModelMgr.GetCompileContext(activeAppGuid).CreateGlobalIScope().FindVariable("_" +
            deviceStub.Name + "_Snc");

          if (results != null && results.Length > 0 && deviceStub.SubObjectGuids != null)
          {
            // evaluate all sub objects of our device
            foreach (Guid subObjGuid in deviceStub.SubObjectGuids)
            {
              IMetaObjectStub plcSubStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjGuid);

              // Only PLC logic sub-objects are searched, and only their direct application
              // children are checked.
              if (typeof(IPlcLogicObject).IsAssignableFrom(plcSubStub.ObjectType) && plcSubStub.SubObjectGuids != null)
              {
                foreach (Guid appGuid in plcSubStub.SubObjectGuids)
                {
                  IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);

                  if (typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
                  {
                    IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(appGuid);
                    if (onlineApplication != null && onlineApplication.IsLoggedIn)
                    {
                      // prompt to user for logout
                      string stMsg = string.Format(Resources.PromptLogoutSafetyApp, appStub.Name);
                      // Each logged-in application gets its own prompt. A No cancels the command,
                      // while applications already logged out after earlier Yes answers stay
                      // logged out.
                      if (APEnvironment.MessageService.Prompt(stMsg,
                        PromptChoice.YesNo, PromptResult.Yes, "SafetyOnlineDeviceWrapper_PromptSafetyAppLogout") == PromptResult.Yes)
                      {
                        onlineApplication.Logout();
                        // finite waiting loop for logout of device
                        TimeSpan maxDuration = new TimeSpan(0, 0, 1);
                        // Polls every 100 ms for about one second at most, pumping Windows Forms
                        // messages between checks. Once the limit passes, the command proceeds
                        // even if the application still reports being logged in.
                        DateTime before = DateTime.Now;
                        while (onlineApplication.IsLoggedIn)
                        {
                          if (DateTime.Now - before > maxDuration)
                            break;
                          System.Windows.Forms.Application.DoEvents();
                          System.Threading.Thread.Sleep(100);
                        }
                      }
                      else
                      {
                        // The cancellation wraps an ExtensionSafetyOnlineException, which is the
                        // inner exception that OnCommandRaisedException checks for before
                        // suppressing the message.
                        e.Cancel(new SilentOperationCancelledException(new ExtensionSafetyOnlineException(Resources.CanceledByUser)));
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    private void OnCommandRaisedException(object sender, CommandExceptionEventArgs e)
    {
      // Only exceptions whose inner exception is an ExtensionSafetyOnlineException are silenced,
      // matching the cancellation built in OnCommandExecuting; all others are left untouched.
      if (e.Exception.InnerException is ExtensionSafetyOnlineException)
        e.SuppressMessage();
    }
    #endregion

    #endregion

    #region Helper fields, methods

    /// <summary>
    /// Owners that currently share the connection. SharedConnect adds to it and SharedDisconnect
    /// removes from it, while Disconnect enumerates the entries as WeakReference and clears the
    /// list.
    /// </summary>
    private readonly DeviceOwnerList _owners = new DeviceOwnerList();
    private Guid _guidDevice = Guid.Empty;
    private IOnlineDevice16 _wrappedOnlineDevice = null;
    private bool _bDisposed = false;
    private bool _bIsConnected = false;
    /// <summary>
    /// Reentrancy guard for Disconnect; it is reset on every exit path, including the path aborted
    /// by BeforeDeviceLogout.
    /// </summary>
    private bool _bInDisconnect = false;

    /// <summary>
    /// Returns null only when the object does not exist; otherwise it climbs ParentObjectGuid links
    /// to the stub with no parent, which may be the object itself.
    /// </summary>
    private IMetaObjectStub GetHost(int nProjectHandle, Guid guidObject)
    {
      if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
        return null;
      IMetaObjectStub result = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
      while (result.ParentObjectGuid != Guid.Empty)
        result = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, result.ParentObjectGuid);
      return result;
    }

    /// <summary>
    /// Forced calls from CBExecuteService skip BeforeDeviceLogout, so nothing can veto them; a
    /// non-forced call stops with the handler's exception before any state changes. Then each
    /// remaining owner is released on the top-level PLC, the wrapper becomes disconnected and the
    /// device's navigator node is refreshed. AfterDeviceLogout and the error message for ex follow
    /// in finally, so they happen even if that part throws.
    /// </summary>
    private void Disconnect(bool bForced, Exception ex)
    {
      // A call arriving while a disconnect is already running returns at once instead of running
      // the sequence twice.
      if (_bInDisconnect)
        return;
      _bInDisconnect = true;
      if (!bForced && BeforeDeviceLogout != null)
      {
        OnlineCancelEventArgs args = new OnlineCancelEventArgs(_guidDevice);
        BeforeDeviceLogout(this, args);
        if (args.Exception != null)
        {
          _bInDisconnect = false;
          throw args.Exception;
        }
      }
      try
      {
        foreach (WeakReference owner in _owners)
        {
          try
          {
            // Per-owner errors are swallowed, so one failing release neither keeps the other
            // owners connected nor skips the state reset.
            this.TopLevelPlc.SharedDisconnect(owner.Target);
          }
          catch
          { }
        }
        _owners.Clear();
        _bIsConnected = false;

        //UpdateNode
        IView[] views = APEnvironment.Engine.Frame.GetViews(GUID_DEVICENAVIGATORFACTORY);
        if (views.Length > 0 && views[0] != null)
        {
          INavigatorControl navCtrl = views[0] as INavigatorControl;
          if (navCtrl != null)
            navCtrl.UpdateNodes(new Guid[] { DeviceObjectGuid });
        }
      }
      finally
      {
        if (AfterDeviceLogout != null)
          AfterDeviceLogout(this, new OnlineEventArgs(_guidDevice));
        if (ex != null)
        {
          // GWNotConnectedException gets the gateway message. Any other exception, including the
          // DeviceNotConnectedException and SendSubNodeServiceException raised by
          // CBExecuteService, gets the device message.
          if (ex is GWNotConnectedException)
            APEnvironment.MessageService.Error(Resources.ErrorGatewayNotConnected, "GatewayNotConnected", null);
          else
            APEnvironment.MessageService.Error(Resources.ErrorDeviceNotConnected, "DeviceNotConnected", null);

        }

        _bInDisconnect = false;
      }
    }

    /// <summary>
    /// Bytes 2 and 3 hold a length, and the header spans that length plus 4 bytes; everything after
    /// it is returned. The byte-order flag comes from the top-level PLC's target settings. Example
    /// on a little-endian host with the flag off: bytes 0x0C and 0x00 give 12, so nIndex is 16, and
    /// a 40-byte stream yields the 24 bytes from offset 16. With the flag on, the same value needs
    /// 0x00 and 0x0C. A null input gives an empty array, and missing target settings give null.
    /// </summary>
    private byte[] RemoveSafetyHeaderFromServiceStream(byte[] abyServiceData)
    {
      byte[] normalizedService = new byte[0];

      if (abyServiceData != null)
      {
        // extract device information form runtime target
        IDeviceObject host = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle,
        ((IOnlineDevice10)this.TopLevelPlc).DeviceObjectGuid).Object as IDeviceObject;
        // extract targetsettings from runtime target
        ITargetSettings runtimeTargetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(host.DeviceIdentification);
        if (runtimeTargetSettings == null)
          return null;

        //ElreVia needs to know whether we are using BigEndian or LittleEndian byteorder
        //this information is available in runtime targetsettings
        bool pritatroByteOrder = LocalTargetSettings.PritatroByteOrder.GetBoolValue(runtimeTargetSettings);

        byte[] len = null;
        // BitConverter.ToUInt16 reads in host order, so the two bytes are swapped for big-endian
        // (Pritatro) targets to get the right value.
        if (pritatroByteOrder)
        {
          len = new byte[] { abyServiceData[3], abyServiceData[2] };
        }
        else
        {
          len = new byte[] { abyServiceData[2], abyServiceData[3] };
        }

        // get size of safety header
        int nIndex = BitConverter.ToUInt16(len, 0) + 4;

        normalizedService = new byte[abyServiceData.Length - nIndex];

        int count = 0;
        for (int i = nIndex; i < abyServiceData.Length; i++)
        {
          normalizedService[count] = abyServiceData[i];
          ++count;
        }
      }
      return normalizedService;
    }

    /// <summary>
    /// Replaces the check result, runs a check service (group 28, service 1) for _FSpsAddress on
    /// the top-level PLC and blocks until it completes, pumping Windows Forms messages every 10 ms
    /// in the meantime. Tag 129 fills the result from inner tags 1, 3, 2 and 7. Tag 65407 records a
    /// global error. Any other tag, inner or outer, or any exception sets UnkownError. Exceptions
    /// are caught and logged, and BeginExecuteService afterwards judges only the Alive flag.
    /// </summary>
    private void SendSubNodeService()
    {
      try
      {
        // Created before the request, so a failure part-way through never leaves the previous
        // check's Alive value in place.
        _checkSubNodeSrvResult = new CheckSubNodeSrvResult();

        ITaggedServiceWriter writer = TopLevelPlc.CreateService(28L, 1);

        writer.AddDataTag(1, ContentAlignment.Align42).Write(_FSpsBusType);

        IDataNodeWriter adrAttribut = writer.AddDataTag(3, ContentAlignment.Align40);
        adrAttribut.Write(_FSpsAddress, System.Text.Encoding.ASCII);
        adrAttribut.AlignWithFillByte(0);

        _logger.Log("SNC -> NEW CheckSubNodeSvc: busType:{0}, adr:{1}",
            _FSpsBusType, _FSpsAddress);

        IAsyncResult asyncRes = TopLevelPlc.BeginExecuteService(writer, null, null);
        while (!asyncRes.IsCompleted)
        {
          System.Windows.Forms.Application.DoEvents();
          System.Threading.Thread.Sleep(10);
        }

        IServiceReader reader = TopLevelPlc.EndExecuteService(asyncRes);

        foreach (IServiceTagReader obj in reader)
        {
          if (obj.TagId == 129)
          {
            foreach (IServiceTagReader checkSubNodeTag in obj)
            {
              switch (checkSubNodeTag.TagId)
              {
                case 1:
                  _checkSubNodeSrvResult.BusDrvID = checkSubNodeTag.ReadUShort();
                  break;

                case 3:
                  _checkSubNodeSrvResult.Address = checkSubNodeTag.ReadString(System.Text.Encoding.Default);
                  break;

                case 2:
                  // Any value other than exactly 1, such as 0 or 2, counts as not alive.
                  ushort isAlive = Convert.ToUInt16(checkSubNodeTag.ReadUShort());
                  _checkSubNodeSrvResult.Alive = isAlive == 1 ? true : false;
                  break;

                case 7:
                  _checkSubNodeSrvResult.Error = checkSubNodeTag.ReadUShort();
                  break;

                default:
                  _checkSubNodeSrvResult.UnkownError = true;
                  break;
              }
            }

            if (_checkSubNodeSrvResult.UnkownError)
            {
              _logger.Log("SNC -> CheckSubNodeSvc: busType:{0}, adr:{1}, unknown inner tag!!!",
                _checkSubNodeSrvResult.BusDrvID, _checkSubNodeSrvResult.Address);
            }
            else if (_checkSubNodeSrvResult.Error != 0)
            {
              // An error is only logged and does not change Alive; the alive tag alone decides
              // whether services may pass.
              ServiceDebugHelper.LogSvcError(_logger, 1/*SPSSI*/,
                _checkSubNodeSrvResult.BusDrvID, _checkSubNodeSrvResult.Address, _checkSubNodeSrvResult.Error, 0);
            }
            else
            {
              _logger.Log("SNC -> CheckSubNodeSvc: busType:{0}, adr:{1}, alive:{2}",
                      _checkSubNodeSrvResult.BusDrvID, _checkSubNodeSrvResult.Address, _checkSubNodeSrvResult.Alive);
            }
          }
          else if (obj.TagId == 65407)
          {
            _checkSubNodeSrvResult.Error = obj.ReadUShort();

            // warn trace
            ServiceDebugHelper.DbgWriteGlbError(_logger, 1/*SPSSI*/,
              _FSpsBusType, _FSpsAddress, _checkSubNodeSrvResult.Error, 0);

          }
          else
          {
            _checkSubNodeSrvResult.UnkownError = true;
            _logger.Log("SNC -> unknown outer tag for CheckSubNodeSvc: busType:{0}, adr:{1}!!",
              _FSpsBusType, _FSpsAddress);
          }
        }
      }
      catch
      {
        _checkSubNodeSrvResult.UnkownError = true;
        _logger.Log("SNC -> exception occured for CheckSubNodeSvc: busType:{0}, adr:{1}!!",
          _FSpsBusType, _FSpsAddress);
      }
    }

    /// <summary>
    /// Completion callback of each top-level transmit request; it is also called directly when the
    /// request completed synchronously. Through AsyncState it finds the wrapper result, then either
    /// stores the sized reply and completes without error, or completes with an exception and
    /// schedules a forced Disconnect on the primary thread. Outer tag 130 is the normal reply,
    /// 65407 a global error and anything else an unknown tag; processing stops at the first outer
    /// tag that fails.
    /// </summary>
    private void CBExecuteService(IAsyncResult asyncResult)
    {
      ExecuteServiceAsyncResult execSrvAsyncResult = asyncResult.AsyncState as ExecuteServiceAsyncResult;
      try
      {
        IServiceReader reader = TopLevelPlc.EndExecuteService(asyncResult);
        byte[] reply = null;

        foreach (IServiceTagReader obj in reader)
        {
          ushort error = 0;
          if (obj.TagId == 130)
          {
            uint dataLen = 0;
            ushort busType = 0;
            string address = "";
            foreach (IServiceTagReader innerObj in obj)
            {
              switch (innerObj.TagId)
              {
                case 1:
                  busType = innerObj.ReadUShort();
                  break;
                case 3:
                  address = innerObj.ReadString(System.Text.Encoding.Default);
                  break;
                case 5:
                  dataLen = innerObj.ReadUInt();
                  break;
                case 6:
                  reply = innerObj.ReadBytes();
                  break;
                case 7:
                  error = innerObj.ReadUShort();
                  break;
                // Unknown inner tags are read and discarded.
                default:
                  innerObj.ReadBytes();
                  break;
              }
            }
            // An error tag takes precedence over any reply bytes in the same group.
            if (error != 0)
            {
              ServiceDebugHelper.LogSvcError(_logger, 2/*SRSSI*/,
                busType, address, error, execSrvAsyncResult.Id);
              // Wir Disconnecten damit der Anwender dies im Runtime-Plugin entsprechend behandeln kann (wenn z.B. ein Fehler im Send TransmitSrvox Service auftritt (FSp-Gateway offline))
              DeviceNotConnectedException ex = new DeviceNotConnectedException(Resources.ErrorSendService);
              APEnvironment.Engine.InvokeInPrimaryThread(new DisconnectDelegate(Disconnect), new object[] { true, ex }, false);
              execSrvAsyncResult.SetComplete(false, ex);
              break;
            }

            // The trace line reads header fields up to offset 19, and only replies longer than 20
            // bytes are accepted.
            if (reply != null && reply.Length > 20)
            {
              ushort cgId = BitConverter.ToUInt16(reply, 2);
              ushort cId = BitConverter.ToUInt16(reply, 4);
              ushort protId = BitConverter.ToUInt16(reply, 0);
              ushort res = BitConverter.ToUInt16(reply, 6);
              uint tan = BitConverter.ToUInt32(reply, 8);
              uint customServiceId = BitConverter.ToUInt32(reply, 12);
              // Bytes 18 and 19 are read together as one value, traced in both hex and decimal.
              ushort svcClass = BitConverter.ToUInt16(reply, 18);

              _logger.Log("SNC -> RET TransmitSvc {13}: busType:{0}, adr:{1}, length:{2}, PID:{3}, lg:{4}, v:{5}, res:{6}, TAN:{7}, CID:{8}, DA:0x{9}, SA:0x{10}, reply:0x{11} ({12})",
                busType, address, dataLen, protId, cgId, cId, res, tan, customServiceId, reply[16].ToString("X"), reply[17].ToString("X"), svcClass.ToString("X"), svcClass, execSrvAsyncResult.Id);

              // Sizes the reply to the length from inner tag 5: for example, 64 received bytes
              // with dataLen 48 leave 48 bytes, and a larger dataLen pads the reply with zero
              // bytes.
              Array.Resize<byte>(ref reply, (int)dataLen);
              execSrvAsyncResult.Reply = reply;
              execSrvAsyncResult.SetComplete(false, null);
            }
            else
            {
              if (reply != null)
                _logger.Log("SNC -> RET TransmitSvc {3}: busType:{0}, adr:{1}, too short for header, length:{2}!!",
                  busType, address, reply.Length, execSrvAsyncResult.Id);
              // Wir Disconnecten damit der Anwender dies im Runtime-Plugin entsprechend behandeln kann (wenn z.B ein Fehler in der Datenlaenge ist)
              SendSubNodeServiceException ex = new SendSubNodeServiceException(Resources.ErrorInvalidServiceReply);
              APEnvironment.Engine.InvokeInPrimaryThread(new DisconnectDelegate(Disconnect), new object[] { true, ex }, false);
              execSrvAsyncResult.SetComplete(false, ex);
              break;
            }
          }
          else if (obj.TagId == 65407)
          {
            error = obj.ReadUShort();
            ServiceDebugHelper.DbgWriteGlbError(_logger, 2/*SRSSI*/,
              _FSpsBusType, _FSpsAddress, error, execSrvAsyncResult.Id);
            SendSubNodeServiceException ex = new SendSubNodeServiceException(Resources.ErrorInvalidServiceReply);
            APEnvironment.Engine.InvokeInPrimaryThread(new DisconnectDelegate(Disconnect), new object[] { true, ex }, false);
            execSrvAsyncResult.SetComplete(false, ex);
            break;
          }
          else
          {
            _logger.Log("SNC -> unknown outer tag for TransmitSvc {2}: busType:{0}, adr:{1}!!",
              _FSpsBusType, _FSpsAddress, execSrvAsyncResult.Id);
            // Wir melden uns ab, wenn es SNC erwischt hat
            SendSubNodeServiceException ex = new SendSubNodeServiceException(Resources.ErrorInvalidServiceReply);
            APEnvironment.Engine.InvokeInPrimaryThread(new DisconnectDelegate(Disconnect), new object[] { true, ex }, false);
            execSrvAsyncResult.SetComplete(false, ex);
            break;
          }
        }
      }
      catch
      {
        // Any exception while reading the reply, including one from EndExecuteService, becomes a
        // forced disconnect and a failed result; failures during that handling are swallowed so
        // none escape the callback.
        _logger.Log("SNC -> exception occurred for TransmitSvc {2}: busType:{0}, adr:{1}!!",
          _FSpsBusType, _FSpsAddress, execSrvAsyncResult.Id);
        try
        {
          // Wir melden uns ab, wenn es SNC erwischt hat
          DeviceNotConnectedException ex = new DeviceNotConnectedException(Resources.ErrorSendService);
          APEnvironment.Engine.InvokeInPrimaryThread(new DisconnectDelegate(Disconnect), new object[] { true, ex }, false);
          execSrvAsyncResult.SetComplete(false, ex);
        }
        catch
        { }
      }
    }

    /// <summary>
    /// Walks depth-first through the modules under the master found for this object. It counts the
    /// child connectors of module type 65 or 40065 that IsEL9010 rejects, and returns the count
    /// reached when it meets the object itself, so the first such connector gets 0 and the second
    /// gets 1. It returns 0 for an unreadable object or when no master exists; if the object is
    /// never met, it returns the total count.
    /// </summary>
    private static int CalculateAutoAddress(Guid guidObject, int nProjectHandle)
    {
      int nAddress = 0;
      if (APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject) == null)
        return nAddress;

      IConnector con = GetConnectorMaster(guidObject, nProjectHandle);
      if (con != null)
      {
        // The iterator starts at the master. nCount tracks how many levels below the master the
        // iterator stands, and the walk ends when it climbs back to the master's level.
        IIoModuleIterator iterMod = (con as IConnector5).CreateModuleIterator();

        if (iterMod.MoveToFirstChild())
        {
          int nCount = 1;
          do
          {
            if (iterMod.Current.IsConnector)
            {
              IIoModuleEditorHelper helper = iterMod.Current.CreateEditorHelper();
              IConnector con1 = helper.GetConnector(false);
              // addresses and states belong to FS signals only
              if (con1.ConnectorRole == ConnectorRole.Child)
              {
                // PSW and PSS are device types which are related to the safety
                if (con1.ModuleType == 65 || 
                    con1.ModuleType == 40065)
                {
                  // EL9010 addresss is always 65535 !! Not relevant for auto addressrange calculation
                  if (!IsEL9010(con1))
                  {
                    if (helper.ObjectGuid == guidObject)
                      return nAddress;
                    else
                      ++nAddress;
                  }
                }
              }
            }

            // The walk descends first; where there is no child, it moves to the next sibling,
            // climbing one level for each failed attempt.
            if (iterMod.MoveToFirstChild())
            {
              nCount++;
              continue;
            }
            else
            {
              // Example: a leaf two levels down with no siblings moves up one level and tries that
              // parent's sibling; once back at the master's level the loop stops.
              while (!iterMod.MoveToNextSibling() && nCount > 0)
              {
                iterMod.MoveToParent();
                nCount--;
              }
            }
          } while (nCount > 0);
        }
      }

      return nAddress;
    }

    /// <summary>
    /// True only when both parameters exist and parse to 0 (0x40101802) and 2 (0x40101801). An
    /// unparsable value counts as 0, so a non-numeric 0x40101802 together with 2 in 0x40101801 also
    /// matches.
    /// </summary>
    private static bool IsEL9010(IConnector con)
    {
      if (con.HostParameterSet.Contains(0x40101802) && con.HostParameterSet.Contains(0x40101801))
      {
        int abs, bus;
        Int32.TryParse(con.HostParameterSet.GetParameter(0x40101802).Value, out abs);
        Int32.TryParse(con.HostParameterSet.GetParameter(0x40101801).Value, out bus);
        if (abs == 0 && bus == 2)
          return true;
      }
      return false;
    }

    /// <summary>
    /// The master of the object's child connector; null where the object is no device or has none.
    /// </summary>
    private static IConnector GetConnectorMaster(Guid guidObject, int nProjectHandle)
    {
      // Only the first child connector is considered; its master, or null, is returned without
      // trying any further connector.
      IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object as IDeviceObject;
      if (device != null)
      {
        foreach (IConnector con in device.Connectors)
        {
          if (con.ConnectorRole == ConnectorRole.Child)
            return GetConnectorMaster(con);
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the nearest ancestor connector of module type 64 or 40064, or null once the parent
    /// chain runs out.
    /// </summary>
    private static IConnector GetConnectorMaster(IConnector slave)
    {
      // Hiermit finden wir unseren SNC-FSMaster bzw. den SNC-FSP (wo die Autoaddress-Range definiert ist im Parent)
      IIoProvider parent = (slave as IIoProvider).Parent;
      while (parent != null)
      {
        if (parent is IConnector)
        {
          if (((parent as IConnector).ModuleType == 64)
            || ((parent as IConnector).ModuleType == 40064))
            return parent as IConnector;
        }
        parent = parent.Parent;
      }
      return null;
    }
    #endregion
  }
}
