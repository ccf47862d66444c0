/*
 * Manages one application's online session with its device: logging in and out, connecting to the
 * device, reading the application's info and content back from it, writing offline boot projects
 * with a CRC side file, and preparing keys for encrypted downloads. Login runs in a fixed order:
 * Login_BeforeLoggingIn starts the monitoring timer, raises BeforeApplicationLogin and connects
 * the device, then TryLogin runs. On success Login_AfterLoggingIn follows; on any exception
 * Login_HandleException drops and disconnects the device. ReadApplicationContent and
 * ReadApplicationInfo connect only when needed and then restore the earlier connection state.
 * _device, _bLoggedIn and _dwSessionId are shared by all these paths, and the boot-project writers
 * temporarily overwrite _dwSessionId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UserManagement;

using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineApplication : IOnlineApplication24, IOnlineInstrumentationProvider, IDebuggableOnlineApplication2, IDisposable, ISupportRecycledDataTags
	{
		private bool _triggerStartOnNextStatusUpdate = false;

		/// <summary>
		/// Feature code that EncryptDownloadCode passes when it searches for the dongle used to
		/// encrypt the session key.
		/// </summary>
		private const UInt32 FEATURECODE_ENCRYPT = 65536;

		private bool _bFlowValuesDefined;
		private bool _bFlowValuesRedefine;
		private bool _bFlowReentranceBreak;

		private ushort _flowvarid = 0;          // unique ID for flow identification
		private readonly LDictionary<ushort, IMonitoringExpression> _dicflows;                         // dictionary ID->VarRef to identify returned flows
		private readonly LDictionary<ushort, bool> _dicdoreached; // dictionary ID->doreached to identify returned flows;

		/// <summary>
		/// 4 * 1024 * 1024 = 4,194,304 and 64 * 1024 * 1024 = 67,108,864, so the maximum is sixteen
		/// increments.
		/// </summary>
		private const int TOTAL_SIZE_GC_INCREMENT = 4 * 1024 * 1024;
		private const int MAX_TOTAL_SIZE_INCREMENT = 64 * 1024 * 1024;
		private int _nTotalSizeGC;

		private bool _bSuppressGCDuringMonitoring = false;

		/// <summary>
		/// 1048575 is 2^20 − 1.
		/// </summary>
		private const int MAX_NUM_RECYCLED_TAGS = 1048575;
		private readonly object _lockTagRecycling = new object();
		public IList<IDataNodeWriter> _recycledDataTags;

		/// <summary>
		/// The ForcingService built in the constructor is handed this same helper, so forcing and
		/// monitoring share one helper; flows use the separate _flowHelper.
		/// </summary>
		private readonly MonitoringHelper _monitoringHelper;
		private readonly MonitoringHelper _flowHelper;
		private readonly ForcingService _forcingService;

		#region Monitoring Helper - used to be member of 'MonitoringAsyncState' and 'FlowAsyncState'

		private DateTime _monitoringTimeStamp;
		private DateTime _flowTimeStamp;
		private IAsyncResult _monitoringAsyncResult;
		private IAsyncResult _flowAsyncResult;

		#endregion

		private readonly LList<IMonitoringExpression> _pendingMonitoringExpressions = new LList<IMonitoringExpression>();

		#region Cycle independent monitoring

		private bool _bCycleIndependentMonitoringSupported;
		private bool _bIsCycleIndependentMonitoringInProgress;

		#endregion

		#region Monitoring timer

		private bool _bBufferException;

		#region TimerElapsed helper vars

		private bool _bInTimerElapsed;
		private long _nLastTimerElapsed;
		/// <summary>
		/// Starts at 500 and is replaced by the device's MonitoringIntervalTicks at login when the
		/// device implements IOnlineDevice15; otherwise the previous value stays.
		/// </summary>
		private long _nMonitoringIntervalTicks = 500;

		#endregion TimerElapsed helper vars
		#endregion

		private IAsyncResult _readStatusAsyncResult;

		/// <summary>
		/// Fetched from the online manager only when null, and replaced when a device without
		/// shared connect support has to be created anew. Every failure path in login and in the
		/// read methods sets it back to null.
		/// </summary>
		private IOnlineDevice _device;
		private bool _bLoggedIn, _bLoginInProgress;

		private Guid _onlapplobjectguid;
		/// <summary>
		/// The login guard treats a nonzero session id as a live session. The boot-project writers
		/// put in a fixed nonzero value while they run whenever this is zero, then restore it.
		/// </summary>
		private uint _dwSessionId;
		private Guid _guidCode, _guidData;
		private uint _dwPersistentCRC, _dwPersistentLen;
		private uint _uiLastChangeOfAppState = 0; //last change time in milliseconds
		private DateTime _dtLastStatusCallback;
		/// <summary>
		/// A forms timer, created on the first login with a 1000 ms interval; a later login stops
		/// it if it is still running.
		/// </summary>
		private Timer _delayedLogoutTimer;

		/// <summary>
		/// Starts as Unknown until the device reports a state.
		/// </summary>
		private ApplicationState _appState;

		private OperatingState _opState;

		#region Debugging

		private DataLocation _dlCurrentPosition;
		private bool _bDoUpdateCurrentPositionAtRunState;
		private DataLocation _dlCurrentInstance;

		private int _nDebugTaskIndex;
		private int _nCurrentHitCount;

		private bool _bCallstackChanged;

		/// <summary>
		/// Both null and empty make CallStack return a zero-length array; login resets it to null.
		/// </summary>
		private LList<ICallStackEntry> _alCallStack;
		private IVarRef _varrefInstance;
		private string _stInstancePath;
		private ICompiledPOU _cpouCurrent;
		private IBreakpoint _bpCurrent;

		private bool _bExecutionpointsRemainActive;

		#endregion

		private bool _bDisposed;

		private bool _bFlowControlEnabled;

		private readonly BreakpointSorter _breakpointSorter;

		/// <summary>
		/// The online application of the application object: not logged in, with empty monitoring, flow and force
		/// lists until a login.
		/// </summary>
		public OnlineApplication(Guid oapplObjectGuid)
		{
			_onlapplobjectguid = oapplObjectGuid;
			_dicflows = new LDictionary<ushort, IMonitoringExpression>();
			_dicdoreached = new LDictionary<ushort, bool>();
			// Both helpers start in Intel byte order, and ForcingService gets _monitoringHelper,
			// so forced values are encoded with the same helper that monitoring uses.
			_monitoringHelper = new MonitoringHelper(TargetByteOrder.IntelByteOrder);
			_flowHelper = new MonitoringHelper(TargetByteOrder.IntelByteOrder);
			_forcingService = new ForcingService(this, _monitoringHelper);
			_breakpointSorter = new BreakpointSorter(this);
			_appState = ApplicationState.Unknown;
			LoginConfiguration = new OnlineApplicationLoginConfiguration();
			_recycledDataTags = new LList<IDataNodeWriter>();
		}

		/// <summary>
		/// Delegates to the global monitoring instance; the result does not depend on this
		/// application's login state.
		/// </summary>
		public IOnlineVarRef CreateWatch(IVarRef varRef)
		{
			return APEnvironment.OnlineMgr.MonitoringInstance.CreateWatch(varRef);
		}

		/// see IOnlineApplication21
		public Guid ApplicationGuid
		{
			get { return _onlapplobjectguid; }
		}

		public IOnlineDevice OnlineDevice
		{
			get { return _device; }
		}

		/// see IOnlineApplication
		public ApplicationState ApplicationState
		{
			get { return _appState; }
		}

		/// see IOnlineApplication
		public OperatingState OperatingState
		{
			get { return _opState; }
		}

		/// see IOnlineApplication
		public IDataLocation CurrentPosition
		{
			get { return _dlCurrentPosition; }
		}

		/// see IOnlineApplication
		public int DebugTaskIndex
		{
			get { return _nDebugTaskIndex; }
		}

		/// see IOnlineApplication
		public ICallStackEntry[] CallStack
		{
			get
			{
				// Returns a copy, so callers can't change the internal list; a null list and an
				// empty list both give an empty array.
				if (_alCallStack == null || _alCallStack.Count == 0)
					return new ICallStackEntry[0];
				else
				{
					var ret = new ICallStackEntry[_alCallStack.Count];
					_alCallStack.CopyTo(ret);
					return ret;
				}
			}
		}

		/// see IOnlineApplication
		public string CurrentInstancePath
		{
			get { return _stInstancePath; }
		}

		/// see IOnlineApplication
		public IVarRef CurrentInstanceVarRef
		{
			get { return _varrefInstance; }
		}

		/// see IOnlineApplication
		public int CurrentHitCount
		{
			get { return _nCurrentHitCount; }
		}

		/// see IOnlineApplication
		public bool IsLoggedIn
		{
			// Public setter; Login's "already logged in" guard also requires a nonzero session id,
			// so this flag alone does not block a new login.
			get { return _bLoggedIn; }
			set { _bLoggedIn = value; }
		}
		public bool ExecutionpointsRemainActive
		{
			get { return _bExecutionpointsRemainActive; }
			set { _bExecutionpointsRemainActive = value; }
		}

		/// <summary>
		/// Get 1st associated device for this application. Requires Login on application first, 
		/// </summary>
		/// <returns>
		/// Returns IOnlineDevice
		/// </returns>
		public IOnlineDevice GetDevice()
		{
			// The device is handed out only while logged in, although the field may be set during
			// a read call without a login.
			if (!IsLoggedIn) throw new ApplicationNotLoggedInException("GetDevice is not allowed if application is not logged in");
			return _device;
		}


		/// see IOnlineApplication
		public IOnlineVarRef[] PreparedVarRefs
		{
			get { return PreparedVarRefs_PrepareArray(this.ApplicationGuid); }
		}


		/// see IOnlineApplication
		private static IOnlineVarRef[] PreparedVarRefs_PrepareArray(Guid applicationGuid)
		{
			// A new array is built on every access of PreparedVarRefs, so each call returns a
			// snapshot.
			var ret = APEnvironment.OnlineMgr.GetPreparedOnlineVarRefs(applicationGuid).ToArray();
			return ret;
		}

		#region IOnlineApplication19

		public IOnlineApplicationLoginConfiguration LoginConfiguration { get; private set; }

		#endregion

		#region Logging on / off

		internal string ApplicationName
		{
			get
			{
				// IOnlineApplicationObject2.ApplicationName is used in preference to the object
				// name, and the result is capped at 59 characters: a 70-character name keeps its
				// first 59. This capped name is what the CRC tag carries.
				string stName;
				var objectExtension = OnlApplObject as IOnlineApplicationObject2;
				if (objectExtension != null)
					stName = objectExtension.ApplicationName;
				else
					stName = OnlApplObject.Name;

				if (stName.Length > 59)
					return stName.Substring(0, 59);

				return stName;
			}
		}

		/// <summary>
		/// Looked up by guid on every access and never cached, so each property built on it reads
		/// the current object.
		/// </summary>
		internal IOnlineApplicationObject OnlApplObject { get { return GetOnlApplObjectFromGuid(this.ApplicationGuid); } }
		internal IOnlineApplicationObject ParentApplication
		{
			get
			{
				// Guid.Empty means no parent and gives null; a parent that is not an
				// IOnlineApplicationObject also gives null because of the "as" cast.
				if (OnlApplObject.ParentApplicationGuid == Guid.Empty)
					return null;

				return APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, OnlApplObject.ParentApplicationGuid).Object as IOnlineApplicationObject;
			}
		}

		internal string ParentApplicationName
		{
			get
			{
				// Empty when there is no parent; unlike ApplicationName this name is not capped at
				// 59 characters.
				var stName = string.Empty;
				if (ParentApplication != null)
				{
					var objectExtension = ParentApplication as IOnlineApplicationObject2;
					if (objectExtension != null)
						stName = objectExtension.ApplicationName;
					else
						stName = ParentApplication.Name;
				}

				return stName;
			}
		}

		internal Guid DeviceGuid
		{
			get { return OnlApplObject.DeviceGuid; }
		}

		internal bool IsCycleIndependentMonitoringSupported
		{
			get { return _bCycleIndependentMonitoringSupported; }
		}

		internal bool IsCycleIndependentMonitoringInProgress
		{
			get { return _bIsCycleIndependentMonitoringInProgress; }
		}

		public Guid CodeId
		{
			get { return _guidCode; }
		}

		public Guid DataId
		{
			get { return _guidData; }
		}

		/// see IOnlineApplication
		public void GetPersistentInfo(out uint uiCRC, out uint uiLength)
		{
			uiCRC = _dwPersistentCRC;
			uiLength = _dwPersistentLen;
		}
		/// see IOnlineApplication
		public int ApplicationSessionId
		{
			// Unchecked cast: a session id of 0x80000000 comes out as -2147483648.
			get { return (int)_dwSessionId; }
		}

		internal bool StopParentAppsOnException
		{
			get
			{
				// Gives false when no primary project is open, when the application object no
				// longer exists, or when it does not implement IApplicationObject9.
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return false;

				if (!APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid))
					return false;

				var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid);
				if (metaObject == null || metaObject.Object as IApplicationObject9 == null)
					return false;

				return ((IApplicationObject9)metaObject.Object).StopParentAppsOnException;
			}
		}
		/// <inheritdoc cref="IOnlineApplication" />
		/// <exception cref="System.ObjectDisposedException" />
		/// <exception cref="ApplicationNotLoadedException" />
		/// <exception cref="System.InvalidOperationException" />
		/// <exception cref="ApplicationBadOSException" />
		/// <exception cref="ApplicationNeedsPersistenceCommandException" />
		/// <exception cref="CommunicationInitException" />
		/// <exception cref="RemoteSocketShutdownNotSupportedException" />
		/// <exception cref="ApplicationNotExecutedException" />
		/// <exception cref="NotSupportedException" />
		/// <exception cref="System.Exception" />
		public bool Login(bool bTest)
		{
			return Login(bTest, null);
		}

		/// <inheritdoc cref="IOnlineApplication" />
		/// <exception cref="System.ObjectDisposedException" />
		/// <exception cref="ApplicationNotLoadedException" />
		/// <exception cref="System.InvalidOperationException" />
		/// <exception cref="ApplicationBadOSException" />
		/// <exception cref="ApplicationNeedsPersistenceCommandException" />
		/// <exception cref="CommunicationInitException" />
		/// <exception cref="RemoteSocketShutdownNotSupportedException" />
		/// <exception cref="ApplicationNotExecutedException" />
		/// <exception cref="NotSupportedException" />
		/// <exception cref="System.Exception" />
		public bool Login(bool bTest, IOnlineApplicationLoginConfiguration loginConfiguration)
		{
			// With no configuration the client mode is 0. A given configuration overwrites the
			// stored ClientModes before any check, even if the login then fails or throws.
			var clientMode = (ApplicationLoginClientModes)(uint)(loginConfiguration != null ? loginConfiguration.ClientModes : 0);
			if (loginConfiguration != null) //alway override
				LoginConfiguration.ClientModes = loginConfiguration.ClientModes;

			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);
			// Both a set flag and a nonzero session id are needed to reject the call, so a state
			// marked logged in but with session id 0 may log in again.
			if (IsLoggedIn && _dwSessionId != 0) throw new InvalidOperationException("Already logged in");

			// Cleared in the finally block, so it is false again after a success, a false return
			// or an exception.
			_bLoginInProgress = true;
			try
			{
				Login_BeforeLoggingIn();
				// Queried after Login_BeforeLoggingIn has connected the device, because the
				// feature check is made for this application against that device.
				_bCycleIndependentMonitoringSupported = OnlineDeviceFeatureSupportProvider.OnlineApplicationFeatureSupported(OnlineFeatureEnum.cycle_independent_monitoring, this);

				var error = TryLogin(clientMode);
				System.Diagnostics.Debug.WriteLine(string.Format("Application logged in: {0}", System.Environment.TickCount));

				// NotSupported becomes an exception and so runs through the catch block's cleanup;
				// any other non-Ok result returns false before IsLoggedIn is set or the
				// after-login steps run.
				if (error == ERROR.NotSupported)
					throw new NotSupportedException(Strings.ApplicationNotLoggedIn + " " + Strings.ErrNotSupported + "\r\n\r\n" + Strings.SeePlcLogPage);

				if (error != ERROR.Ok) return false;

				// Set before Login_AfterLoggingIn, so AfterApplicationLogin handlers already see
				// the application as logged in.
				IsLoggedIn = true;
				Login_AfterLoggingIn();
			}
			catch (Exception)
			{
				// Runs for exceptions from any step, the event handlers included, then rethrows
				// the original exception unchanged.
				Login_HandleException();
				throw;
			}
			finally
			{
				_bLoginInProgress = false;
			}
			return true;
		}

		/// <remarks>
		/// Called after login or login fails inside login.
		/// </remarks>
		private void Login_HandleException()
		{
			// The field is cleared before disconnecting, so code reached during the disconnect no
			// longer sees the device. IOnlineDevice3 gets a shared disconnect tied to this
			// application; other devices get a plain Disconnect.
			var deviceObj = _device;
			_device = null;
			IsLoggedIn = false;

			FlowControlEnabled = false;

			if (deviceObj != null)
			{
				deviceObj.AfterDeviceLogout -= OnAfterDeviceLogout;
				var dev3 = deviceObj as IOnlineDevice3;
				if (dev3 != null)
					dev3.SharedDisconnect(this);
				else
					deviceObj.Disconnect();
			}
		}

		private void Login_AfterLoggingIn()
		{
			// Paired with the unsubscribe in Login_HandleException and in the read methods' error
			// paths.
			_device.AfterDeviceLogout += OnAfterDeviceLogout;

			if (AfterApplicationLogin != null)
			{
				var e = new OnlineEventArgs(this.ApplicationGuid);
				AfterApplicationLogin(this, e);
			}

			// Forcings, the debug position and the call stack from an earlier session are cleared
			// before the new session is used.
			ResetForceList();

			_dlCurrentPosition = null;
			_alCallStack = null;

			CheckGCMonitoringSetting();
		}

		private void Login_BeforeLoggingIn()
		{
			// The timer is created only once per instance and then reused.
			if (_delayedLogoutTimer == null)
			{
				_delayedLogoutTimer = new Timer { Interval = 1000 };
				_delayedLogoutTimer.Tick += DelayedLogoutTimer_Tick;
			}

			// if we're already disconnecting: don't continue
			// stop and fall through -> logout not necessary
			if (_delayedLogoutTimer.Enabled)
				_delayedLogoutTimer.Stop();

			// start the monitoring timer first (to avoid missing timer events)
			MonitoringTimerController.StartApplicationTimer(this);

			if (BeforeApplicationLogin != null)
			{
				var e = new OnlineCancelEventArgs(this.ApplicationGuid);
				BeforeApplicationLogin(this, e);
				// A handler vetoes the login by setting Exception; it is thrown here and reaches
				// Login's catch, which disconnects whatever was connected.
				if (e.Exception != null)
					throw e.Exception;
			}

			if (_device == null)
				_device = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);

			// Devices with shared connect support keep the fetched instance and register this
			// application as a user; any other device is replaced by a newly created instance that
			// is connected directly.
			var device3 = _device as IOnlineDevice3;
			if (device3 != null)
				device3.SharedConnect(this);
			else
			{
				_device = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);
				_device.Connect();
			}

			var device15 = _device as IOnlineDevice15;
			if (device15 != null)
				_nMonitoringIntervalTicks = device15.MonitoringIntervalTicks;
		}

		#region IOnlineApplication2: Asynchronous Login

		/// <summary>
		/// Begins an asynchronous login.
		/// </summary>
		/// <param name="callback">The callback invoked when the login has completed</param>
		/// <param name="state">State object available with the async result</param>
		/// <returns>An asynchronous result used to complete the beginning of an asynchronous login</returns>
		public IAsyncResult BeginLogin(AsyncCallback callback, object state)
		{
			return null;
		}

		/// <summary>
		/// Ends an asynchronous login.
		/// </summary>
		/// <param name="asyncResult">An asynchronous result used to complete the beginning of an asynchronous login</param>
		public void EndLogin(IAsyncResult asyncResult)
		{
		}

		#endregion

		/// <inheritdoc cref="IOnlineApplication" />
		public void Logout()
		{
			Logout(false);
		}

		/// <summary>
		/// Logs out at once, as Logout does; like the asynchronous login, it hands out no asynchronous result.
		/// </summary>
		public IAsyncResult BeginLogout(AsyncCallback callback, object state)
		{
			Logout(false);
			return null;
		}

		/// <inheritdoc cref="IOnlineApplication"/>
		public void EndLogout(IAsyncResult asyncResult)
		{
		}

		#endregion Logging on / off

		/// <summary>
		/// Download the application runtime instance from the device
		/// </summary>
		/// <returns>The application built from the uploaded one or throws exceptions</returns>
		public IApplicationContent ReadApplicationContent()
		{
			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);
			var bWasDisconnected = false;
			byte[] dataSource = null;

			var deviceObj = GetDeviceObjectFromGuid(DeviceGuid);
			if (deviceObj == null)
				return null;
			var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);
			if (targetSettings == null)
				return null;

			if (GetRuntimeVersion() < new Version(3, 5, 0, 0))
				return null;

			try
			{
				if (_device == null)
					_device = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);

				// A connection is opened only when none exists, and bWasDisconnected records this
				// so that only that connection is closed afterwards; an existing login connection
				// stays open.
				if (!_device.IsConnected)
				{
					bWasDisconnected = true;

					var device3 = _device as IOnlineDevice3;
					if (device3 != null)
						device3.SharedConnect(this);
					else
					{
						_device = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);
						_device.Connect();
					}
				}

				GetApplicationContent(out dataSource);
			}
			catch (Exception) // in the error case always disconnect
			{
				// Same cleanup as Login_HandleException: the device is dropped, the application
				// counts as logged out, flow control is switched off, and the original exception
				// is rethrown.
				var deviceObj2 = _device;
				_device = null;
				IsLoggedIn = false;

				FlowControlEnabled = false;

				if (deviceObj2 != null)
				{
					deviceObj2.AfterDeviceLogout -= OnAfterDeviceLogout;
					var dev3 = deviceObj2 as IOnlineDevice3;
					if (dev3 != null)
						dev3.SharedDisconnect(this);
					else
						deviceObj2.Disconnect();
				}
				throw;
			}

			// If the read fails, the catch block above has already disconnected, so this runs only
			// after a successful read.
			if (bWasDisconnected)
			{
				var dev3 = _device as IOnlineDevice3;
				if (dev3 != null)
					dev3.SharedDisconnect(this);
				else
					_device.Disconnect();
			}

			if (dataSource != null)
			{
				// Byte order here comes from the device's target settings, not from the compile
				// context that the TargetByteOrder property uses.
				var pritatroByteOrder = LocalTargetSettings.PritatroByteOrder.GetBoolValue(targetSettings);
				var byteSupport = LocalTargetSettings.ByteSupport.GetBoolValue(targetSettings);
				return APEnvironment.LanguageModelMgr.BuildApplicationContentFromUpload(dataSource, pritatroByteOrder, byteSupport);
			}

			return null;
		}

		/// see IOnlineApplication
		public IOnlineApplicationInfo ReadApplicationInfo()
		{
			// Uses the same temporary connect and disconnect pattern as ReadApplicationContent;
			// the result is whatever GetApplicationInfo supplied, which may be null.
			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);


			bool bWasDisconnected = false;
			OnlineApplicationInfo appInfo = null;

			try
			{
				if (_device == null)
					_device = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);

				if (!_device.IsConnected)
				{
					bWasDisconnected = true;

					var device3 = _device as IOnlineDevice3;
					if (device3 != null)
						device3.SharedConnect(this);
					else
					{
						_device = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);
						_device.Connect();
					}
				}

				GetApplicationInfo(out appInfo);
			}
			catch (Exception) // in the error case always disconnect
			{
				var deviceObj = _device;
				_device = null;
				IsLoggedIn = false;

				FlowControlEnabled = false;

				if (deviceObj != null)
				{
					deviceObj.AfterDeviceLogout -= OnAfterDeviceLogout;
					var dev3 = deviceObj as IOnlineDevice3;
					if (dev3 != null)
						dev3.SharedDisconnect(this);
					else
						deviceObj.Disconnect();
				}
				throw;
			}

			if (bWasDisconnected)
			{
				var dev3 = _device as IOnlineDevice3;
				if (dev3 != null)
					dev3.SharedDisconnect(this);
				else
					_device.Disconnect();
			}

			return appInfo;
		}

		public void StreamDownloadCommand(BinaryWriter writer)
		{
			StreamDownloadCommand(writer, false);
		}

		/// <summary>
		/// bSkipEvents suppresses both the Before and After events; the public overload always
		/// raises them.
		/// </summary>
		internal void StreamDownloadCommand(BinaryWriter writer, bool bSkipEvents)
		{
			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);
			if (BeforeOfflineBootapplication != null && !bSkipEvents)
			{
				var e = new OnlineCancelEventArgs(this.ApplicationGuid);
				BeforeOfflineBootapplication(this, e);
				// A handler can cancel writing by setting Exception, which is thrown before
				// anything is written.
				if (e.Exception != null)
					throw e.Exception;
			}

			var deviceObj = GetDeviceObjectFromGuid(DeviceGuid);
			var ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);
			// Without target settings the compact format is off and the regular download command
			// writes the boot project.
			bool bCompactDownload = false;
			if (ts != null)
				bCompactDownload = LocalTargetSettings.CompactDownload.GetBoolValue(ts);

			string stFilename = null;
			if (bCompactDownload)
			{
				bool bPritatroByteOrder = false;

				// The byte order comes from the compile context through the TargetByteOrder
				// property.
				if (TargetByteOrder == TargetByteOrder.Pritatro)
					bPritatroByteOrder = true;

				var x = GetOnlApplObjectFromGuid(this.ApplicationGuid) as IOnlineApplicationObject5;
				var strm = new CompactDownloadStream(writer);

				try
				{
					var dli = APEnvironment.DownloadInfoProvider.GetOfflineBootProjectInfo(this.ApplicationGuid);
					strm.Generate(x, deviceObj.DeviceIdentification, bPritatroByteOrder, dli);
				}
				catch (Exception ex)
				{
					strm.Error();
					// The stream is told about the error first; the rethrown exception keeps only
					// the message, not the original type or stack trace.
					throw new Exception(ex.Message);
				}
			}
			else
			{
				var cmd = new DownloadCommand(this, false);

				uint backupSessionId = _dwSessionId;
				// The boot project is built while a nonzero session id is in place, then the
				// earlier id, zero included, is put back.
				if (_dwSessionId == 0) _dwSessionId = 18193;

				cmd.CreateBootProject(writer, false);

				_dwSessionId = backupSessionId;

				// A CRC side file is written only when the writer targets a FileStream, next to it
				// with the extension changed: "App.app" gives "App.crc".
				var fs = writer.BaseStream as FileStream;
				if (fs != null)
				{
					stFilename = fs.Name;
					string stCrcFileName = Path.ChangeExtension(fs.Name, ".crc");
					GenerateCRCFile(stCrcFileName, fs);
				}
			}

			if (AfterOfflineBootapplication != null && !bSkipEvents)
			{
				// The file name is null for compact downloads and for streams that are not files.
				var e = new OnlineEventArgs2(this.ApplicationGuid, OnlineEventCause.WritingFinished, stFilename);
				AfterOfflineBootapplication(this, e);
			}
		}

		public void StreamDownloadCommandForHexFile(BinaryWriter writer)
		{
			// Unlike StreamDownloadCommand, this raises no events, writes no CRC file and passes
			// true to CreateBootProject.
			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);
			var cmd = new DownloadCommand(this, false);

			uint backupSessionId = _dwSessionId;
			if (_dwSessionId == 0) _dwSessionId = 18193;

			cmd.CreateBootProject(writer, true);

			_dwSessionId = backupSessionId;
		}

		internal void GenerateCRCStream(Stream input, Stream output)
		{
			// The whole input is read into memory from position 0, and the CRC is fed in 256-byte
			// blocks with the remainder passed to Finish. For 600 bytes: two full blocks (512
			// bytes) go through Update and 88 bytes go through Finish.
			input.Position = 0;
			var buffer = new byte[input.Length];
			input.Read(buffer, 0, (int)input.Length);

			var crc32 = new CRC32();
			var iTimesLoop = buffer.Length / 256;
			var iRest = buffer.Length - (iTimesLoop * 256);

			var block = new byte[256];
			for (int i = 0; i < iTimesLoop; i++)
			{
				Array.Copy(buffer, i * 256, block, 0, 256);
				crc32.Update(block, 256);
			}

			// When the length is a multiple of 256 the remainder is 0, nothing is copied, and
			// Finish gets a length of 0.
			Array.Copy(buffer, iTimesLoop * 256, block, 0, iRest);

			var crcHash = crc32.Finish(block, iRest);

			// The writer is not disposed, so the output stream stays open for the caller; it is
			// only flushed at the end.
			var writer = new BinaryWriter(output);

			// Both tags use the byte order from TargetByteOrder. The first holds the CRC and the
			// capped application name, padded with zero fill bytes; the second holds the value 1.
			ComplexNodeWriter complexWriter = new TaggedServiceWriter(10000, 52565, TargetByteOrder, 0L, 0, 0u);

			var nodeWriter = new DataTagWriter(3377u, complexWriter, TargetByteOrder, ContentAlignment.Align40);
			nodeWriter.Write(crcHash);
			nodeWriter.Write(ApplicationName, Encoding.UTF8);
			nodeWriter.AlignWithFillByte(0);
			nodeWriter.WriteTo(writer);

			var nodeWriter2 = new DataTagWriter(3378u, complexWriter, TargetByteOrder, ContentAlignment.Align40);
			uint uiNumTasksPos = 1;
			nodeWriter2.Write(uiNumTasksPos);
			nodeWriter2.WriteTo(writer);

			writer.Flush();
			writer.BaseStream.Flush();
		}

		internal void GenerateCRCFile(string stFilePath, FileStream fs)
		{
			// Reading the whole file leaves fs positioned where the read ended, not where the
			// caller had it.
			fs.Position = 0;
			var buffer = new byte[fs.Length];
			fs.Read(buffer, 0, (int)fs.Length);

			var crc32 = new CRC32();
			var iTimesLoop = buffer.Length / 256;
			var iRest = buffer.Length - (iTimesLoop * 256);

			var block = new byte[256];
			for (int i = 0; i < iTimesLoop; i++)
			{
				Array.Copy(buffer, i * 256, block, 0, 256);
				crc32.Update(block, 256);
			}

			Array.Copy(buffer, iTimesLoop * 256, block, 0, iRest);

			var crcHash = crc32.Finish(block, iRest);

			// FileMode.Create replaces an existing CRC file of the same name.
			Stream strm = new AuthFileStream(stFilePath, FileMode.Create);
			var writer = new BinaryWriter(strm);

			// The tag layout matches GenerateCRCStream; only the destination differs.
			ComplexNodeWriter complexWriter = new TaggedServiceWriter(10000, 52565, TargetByteOrder, 0L, 0, 0u);
			var nodeWriter = new DataTagWriter(3377u, complexWriter, TargetByteOrder, ContentAlignment.Align40);
			nodeWriter.Write(crcHash);
			nodeWriter.Write(ApplicationName, Encoding.UTF8);
			nodeWriter.AlignWithFillByte(0);
			nodeWriter.WriteTo(writer);

			var nodeWriter2 = new DataTagWriter(3378u, complexWriter, TargetByteOrder, ContentAlignment.Align40);
			uint uiNumTasksPos = 1;
			nodeWriter2.Write(uiNumTasksPos);
			nodeWriter2.WriteTo(writer);

			// write to file
			writer.Flush();
			writer.BaseStream.Flush();
			// Closing the underlying stream ends the file; the BinaryWriter itself is not disposed
			// separately.
			strm.Close();
		}

		/// <summary>
		/// Gets the target byteorder, via the compile context
		/// </summary>
		/// <returns>The TargetByteOrder of this OnlineApplication</returns>
		internal TargetByteOrder TargetByteOrder
		{
			get
			{
				// Worked out again on every access: Intel unless a compile context with a code
				// generator exists and reports Pritatro byte order.
				var cs = APEnvironment.LanguageModelMgr.GetCompileContext(ApplicationGuid);
				TargetByteOrder byteorder = TargetByteOrder.Intel;

				if (cs != null && cs.Codegenerator != null && cs.Codegenerator.PritatroByteOrder)
					byteorder = TargetByteOrder.Pritatro;

				return byteorder;
			}
		}

		/// <summary>
		/// Downloads the system application specified by its library id
		/// </summary>
		/// <param name="stLibraryId">The library id to download</param>
		public void DownloadSystemApplication(string stLibraryId)
		{
			// A failed code generation and missing download info both raise the same exception; on
			// success the download uses serialisation transfer mode and -1 for the last argument.
			var success = APEnvironment.LanguageModelMgr.GenerateCodeForSystemApp(ApplicationGuid, stLibraryId);
			if (!success)
				throw new GenerateCodeFailedException(Strings.GenerateCodeFailed);

			var dlInfo = APEnvironment.LanguageModelMgr.GetDownloadInfo(ApplicationGuid, false, false);
			if (dlInfo == null)
				throw new GenerateCodeFailedException(Strings.GenerateCodeFailed);

			Download(false, dlInfo, BootProjectTransferMode.FromSerialisation, -1);
		}

		/// <inheritdoc cref="IOnlineApplication.DownloadNoGenerateCode" />
		public void DownloadNoGenerateCode(bool bOnlineChange)
		{
			// Differs from Download(bool) only in the second argument passed to DownloadInternal.
			DownloadInternal(bOnlineChange, false, BootProjectTransferMode.FromSerialisation);
		}


		/// <inheritdoc cref="IOnlineApplication.Download" />
		public void Download(bool bOnlineChange)
		{
			DownloadInternal(bOnlineChange, true, BootProjectTransferMode.FromSerialisation);
		}


		/// <inheritdoc cref="IOnlineApplication.Download" />
		public void Download(bool bOnlineChange, BootProjectTransferMode transferMode)
		{
			DownloadInternal(bOnlineChange, true, transferMode);
		}


		/// <inheritdoc cref="IOnlineApplication.Download" />
		public void Download(bool bOnlineChange, BootProjectTransferMode transferMode, IDownloadInfo downloadInfo)
		{
			DownloadInternal(bOnlineChange, transferMode, downloadInfo);
		}


		/// <inheritdoc cref="IOnlineApplication.DownloadEncrypted" />
		public void DownloadEncrypted(bool bOnlineChange, bool bGenerateCode, uint uiFirmCode, uint uiProductCode)
		{
			DownloadInternal(bOnlineChange, bGenerateCode, BootProjectTransferMode.FromSerialisation);
		}

		/// <exception cref="CmRuntimeMissingException" />
		/// <exception cref="CmRuntimeVersionTooLowException" />
		/// <exception cref="CmAPIFunctionInterruptedException" />
		/// <exception cref="CmStickOldSmartCardNeedsToBeRepairedException" />
		/// <exception cref="CmServerEmbeddedActivationException" />
		/// <exception cref="CmUnknownErrorException"  />
		/// <exception cref="CodeMeterNoLicenseForFirmCodeException" />
		/// <exception cref="CodeMeterBoxIsNotRegisteredException" />
		internal static EncryptionInfo EncryptDownloadCode(IDownloadInfo dli, uint uiFirmCode, uint uiProductCode)
		{
			// get use key and sessionid for this download
			// use the local cm stick, note that the firmcode and product code reflect the client device

			using (var codemeter = CodeMeterDongle.FindByFeatureCode(99u, uiFirmCode, OnlineApplication.FEATURECODE_ENCRYPT, false, false))
			{
				// create a random session key
				var data = new byte[16];
				var sigData = new byte[16];
				uint uiSessionId;
				// The session key is 16 random bytes and the session id 4 random bytes, both from
				// a cryptographic random generator that is disposed right after use.
				using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
				{
					rng.GetBytes(data);
					// create a new session id
					var idBytes = new byte[4];
					rng.GetBytes(idBytes);
					// The top bit is cleared, so the id lies between 0 and 0x7FFFFFFF: random
					// bytes giving 0xFFFFFFFF become 0x7FFFFFFF.
					uiSessionId = BitConverter.ToUInt32(idBytes, 0) & 0x7FFFFFFF;
				}

				// encrypt the session key data with the key for
				// firm code uiFirmCode, product code uiProductCode
				uint uiUsedKeyId;
				// The dongle encrypts the key for the given firm and product codes and reports the
				// key id it used. The result carries both the encrypted and the plain key, and the
				// dongle is disposed when the using block ends.
				var encryptedData = codemeter.EncryptSim(data, uiFirmCode, uiProductCode, uiSessionId, out uiUsedKeyId);
				return new EncryptionInfo(uiFirmCode, uiProductCode, uiUsedKeyId, uiSessionId, encryptedData, data, sigData);
			}
		}
	}
}
