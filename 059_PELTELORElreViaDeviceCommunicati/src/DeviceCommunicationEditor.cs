/*
 * Builds the set of editor pages shown for a device and resolves and stores the device's active
 * communication path through a gateway. The constructor chooses and initializes the pages once,
 * either just the logger page or the full set, and Pages or GetPlcEditorPages hands them to the
 * editor frame in a fixed order. SetActivePath drives path resolution: it checks the inputs, calls
 * GetDeviceAddress to turn an identifier into an address and the device's identity, compares the
 * result with the stored settings and writes any changes back. Two dictionaries keyed by gateway
 * guid track scans: one holds each scan's start time and the other the number of devices found.
 * FinishResolveOperation can cancel the running resolution through the shared _gwCurrentScan and
 * _bCancelledByUser fields, which SetActivePath reads after GetDeviceAddress returns.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Net;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;

	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Online.GwClient;
	using PELTELOR.ElreVia.Core.Online.OnlineManager;
	using PELTELOR.ElreVia.LicenseManagement;
	using PELTELOR.ElreVia.Core.Security;

	public class DeviceCommunicationEditor : ICommunicationEditor, IBaseDeviceEditor, IConnectorEditor
	{
		/// <summary>
		/// A gateway entry counts as scanning only while less than these 10 seconds have passed
		/// since its recorded start time (see IsScanExpired).
		/// </summary>
		internal readonly TimeSpan SCAN_TIME = new TimeSpan(0, 0, 0, 10);
		internal const int MAX_NODEADDR_LEN = 15;
		internal const ushort UDP_PORT = 1740;
		internal const ushort TCP_PORT = 11740;
		/// <summary>
		/// Error code compared with OnlineManager2Exception.ErrorCode. It marks the case where the
		/// device refuses the communication mode it was asked to use, which triggers an encrypted
		/// retry or a dedicated message.
		/// </summary>
		private const int ERR_TLS_MODE_NOT_SUPPORTED = 387;

		/// <summary>
		/// Created eagerly because the logger page is initialized in both constructor branches and
		/// is the only page returned in logger-only mode.
		/// </summary>
		private LoggerPage _loggerEntries = new LoggerPage();
		IConnectorEditorFrame _ParentFrame;
		private int _ConnectorId = 0;
		#region Attributes for the interface ICommunicationEditor
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return this._ParentFrame; }
			set { this._ParentFrame = value; }
		}
		public int ConnectorId
		{
			get { return this._ConnectorId; }
			set { this._ConnectorId = value; }
		}
		/// <summary>
		/// Returning null means this editor supplies no parameter filter delegate.
		/// </summary>
		public HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

		public ApplicationsPage ApplicationsPage
		{
			get { return _applicationsPage; }
			set { _applicationsPage = value; }
		}
		public UpDownloadPage UpDownloadPage
		{
			get { return _upDownloadPage; }
			set { _upDownloadPage = value; }
		}
		public PLCOptionsPage PlcOptionsPage
		{
			get { return _PLCoptionsPage; }
			set { _PLCoptionsPage = value; }
		}
		public UserManagementPage UserManagementPage
		{
			get { return _userManagementPage; }
			set { _userManagementPage = value; }
		}
		public RightsManagementPage RightsManagementPage
		{
			get { return _rightsManagementPage; }
			set { _rightsManagementPage = value; }
		}
		public SimpleComPage SimpleComPage
		{
			get { return _simpleComPage; }
			set { _simpleComPage = value; }
		}
		public CommunicationPage ClassicComPage
		{
			get { return _classicComPage; }
			set { _classicComPage = value; }
		}

		#region Private Attributes
		ApplicationsPage _applicationsPage = null;
		UpDownloadPage _upDownloadPage = null;
		PLCOptionsPage _PLCoptionsPage = null;
		UserManagementPage _userManagementPage = null;
		RightsManagementPage _rightsManagementPage = null;
		/// <summary>
		/// Readonly, but the constructor may still set it back to null. It stays null when no
		/// device editor frame was passed in, or when an optional page is a control with the same
		/// Name.
		/// </summary>
		readonly SymbolSetAuthorization _symbolSetAuthorizationPage;
		/// <summary>
		/// Null unless a device editor frame was supplied at construction; GetPlcEditorPages checks
		/// for null before adding these pages.
		/// </summary>
		readonly List<IOptionalEditorPage> _lstOptionalEditorPages = null;
		/// <summary>
		/// Non-null only when the licensed software metrics object also implements IEditorPage.
		/// </summary>
		readonly IEditorPage _licensedSoftwareMetricsPage = null;
		SimpleComPage _simpleComPage = null;
		CommunicationPage _classicComPage = null;
		readonly PLCShellPage _plcShellPage = null;
		/// <summary>
		/// Null unless DeviceCommunicationHelper reports sync file support for the device given to
		/// the constructor.
		/// </summary>
		readonly SyncFilesPage _syncFilesPage = null;
		readonly BackupAndRestorePage _backupAndRestorePage = null;

		IDeviceEditorFrame _editorFrame = null;
		/// <summary>
		/// When true, the constructor creates no page except the logger and Pages returns only that
		/// page.
		/// </summary>
		readonly bool _bOnlyLoggerPage;

		/// <summary>
		/// Year 1, January 1. Writing this value as a scan start makes IsScanExpired true at once,
		/// because UtcNow minus it is far larger than SCAN_TIME.
		/// </summary>
		readonly DateTime _dtExpired = new DateTime(1, 1, 1);
		/// <summary>
		/// Device counter per gateway. Int32.MaxValue marks a network scan that has not reported
		/// any device yet.
		/// </summary>
		readonly Dictionary<Guid, int> _dictNumDevicesFound = new Dictionary<Guid, int>();
		/// <summary>
		/// UTC start time of each gateway scan. GatewayScanFinished writes _dtExpired here, and
		/// RefreshScanningGateways later removes expired entries.
		/// </summary>
		readonly Dictionary<Guid, DateTime> _dictScanningGateways = new Dictionary<Guid, DateTime>();
		/// <summary>
		/// Gateway of the path resolution in progress. It is set during parameter checks and
		/// cleared after GetDeviceAddress returns, so FinishResolveOperation can only cancel while
		/// a resolution is running.
		/// </summary>
		private IGateway3 _gwCurrentScan = null;
		/// <summary>
		/// Set by FinishResolveOperation and reset at the start of each SetActivePath call. When
		/// set, the resolution result is replaced by a silent cancellation.
		/// </summary>
		private bool _bCancelledByUser = false;
		#endregion Private Attributes

		#region Constructor
		/// <summary>
		/// deviceObject is not stored. It only decides which pages exist and seeds the licensed
		/// software metrics. Pages read OIDs later through the editor frame instead.
		/// </summary>
		public DeviceCommunicationEditor(
			IDeviceObject deviceObject, 
			bool bOnlyLoggerPage = false, 
			PELTELOR.ElreVia.DeviceEditor.ILoggerPageFilter filterInstance = null, 
			IDeviceEditorFrame deviceEditorFrame = null)
		{
			this._bOnlyLoggerPage = bOnlyLoggerPage;
			// The mode is read once here to pick the communication page. Pages reads
			// OptionsHelper.ComPageMode again on every call instead of using this value.
			AvailableComPageModez actualCOmPageMode = OptionsHelper.ComPageMode;
			// Assigned before any page is built so that the optional-page block below can see the
			// frame.
			this.DeviceEditorFrame = deviceEditorFrame;

			if (bOnlyLoggerPage)
			{
				_loggerEntries.Initialize(this);
				_loggerEntries.LoggerFilter = filterInstance;
			}
			else
			{
				// Stays null when the settings support ICommunicationSettings5 and the mode is
				// neither Classic nor Standard. In that case no communication page is built and
				// null is passed to the licensed software metrics.
				IDeviceCommunicationEditor comPage = null;

				#region Init Editor Pages
				// Init ComPage
				// Decision which com page is to instantiate:
				// - communication settings without extended support or classic option -> classic com page
				// - simple option -> simple com page
				if (!(deviceObject.CommunicationSettings is ICommunicationSettings5) 
					|| actualCOmPageMode == AvailableComPageModez.Classic)
				{
					// Example: if the settings do not implement ICommunicationSettings5, the
					// classic page is chosen even when the mode is Standard.
					_classicComPage = new CommunicationPage(this);
					comPage = _classicComPage;
				}
				else if (actualCOmPageMode == AvailableComPageModez.Standard)
				{
					_simpleComPage = new SimpleComPage(this);
					comPage = _simpleComPage;
				}

				// ApplicationPage
				_applicationsPage = new ApplicationsPage();
				// User management
				_userManagementPage = new UserManagementPage();
				// UpDownload
				_upDownloadPage = new UpDownloadPage();
				// PLC Options
				_PLCoptionsPage = new PLCOptionsPage();
				#endregion Init Editor Pages

				#region Initialize Page
				// Init ApplicationsPage
				_applicationsPage.Initialize(this);

				// Init UpDownload
				_upDownloadPage.Initialize(this);

				// Init Logger
				_loggerEntries.Initialize(this);

				// Init PLC Options
				_PLCoptionsPage.Initialize(this);

				// Init User management
				_userManagementPage.Initialize(this);

				// The rights page is linked into the user management page before its own
				// Initialize receives the user management page, so the two pages reference each
				// other.
				if (DeviceCommunicationHelper.ShowAccessRightsPage(deviceObject))
				{
					// Rights management
					_rightsManagementPage = new RightsManagementPage();
					_userManagementPage.SetRightsManagementPage(_rightsManagementPage);
					_rightsManagementPage.Initialize(this, _userManagementPage);
				}

				if (this.DeviceEditorFrame != null)
				{
					// Symbol Authorization
					_symbolSetAuthorizationPage = new SymbolSetAuthorization();
					// Needs the device editor frame, which is why it sits inside the null check on
					// DeviceEditorFrame.
					_symbolSetAuthorizationPage.Initialize(this.DeviceEditorFrame, this._userManagementPage);

					_lstOptionalEditorPages = new List<IOptionalEditorPage>();
					// Each page returned by the environment is initialized with the same frame and
					// user management page as the symbol authorization page.
					_lstOptionalEditorPages.AddRange(APEnvironment.CreateOptionalEditorPages());

					foreach (IOptionalEditorPage oEdPage in this._lstOptionalEditorPages)
					{
						oEdPage.Initialize(this.DeviceEditorFrame, this._userManagementPage);
					}
					// Only optional pages that are WinForms controls take part in the Name
					// comparison.
					if (this._lstOptionalEditorPages.OfType<Control>().Any(optEdPage => optEdPage.Name.Equals(this._symbolSetAuthorizationPage.Name)))
					{
						// do not to show the inherited SymbolSetAuthorization page because a self developed is available
						this._symbolSetAuthorizationPage = null;
					}
				}

				ILicensedSoftwareMetrics2 licensedSoftware = APEnvironment.CreateLicensedSoftwareMetrics();
				this._licensedSoftwareMetricsPage = licensedSoftware as IEditorPage;
				// The page is only initialized when the object is both present and an editor page;
				// otherwise the field stays null and is not listed.
				if (this._licensedSoftwareMetricsPage != null && licensedSoftware != null)
				{
					licensedSoftware.Initialize(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, comPage);
				}

				// PLC Shell
				_plcShellPage = new PLCShellPage();
				_plcShellPage.Initialize(this);
				// SyncFilesPage
				if (DeviceCommunicationHelper.SupportsSyncFiles(deviceObject))
				{
					_syncFilesPage = new SyncFilesPage();
					_syncFilesPage.Initialize(this);
				}
				// Backup and Restore
				if (DeviceCommunicationHelper.SupportsBackupAndRestore(deviceObject))
				{
					// Unlike the other pages, this one receives the editor in its constructor and
					// needs no separate Initialize call.
					_backupAndRestorePage = new BackupAndRestorePage(this);
				}
				#endregion Initialize Page
			}
		}
		#endregion Constructor

		#region IBaseDeviceEditor Member

		/// <summary>
		/// Diese Funktion wird vom Parent Editor aufgerufen
		/// </summary>
		/// <param name="firstCall"></param>
		public void Initialize(bool firstCall)
		{
		}

		#endregion

		#region Others
		public IDeviceEditorFrame DeviceEditorFrame
		{
			get { return _editorFrame; }
			set { _editorFrame = value; }
		}
		public bool HideGenericEditor
		{
			get { return false; }
		}
		/// <summary>
		/// Returns a new array on each call and chooses the pages from the current com page mode
		/// and whether the frame yields a device object.
		/// </summary>
		public IEditorPage[] Pages
		{
			get
			{
				if (_bOnlyLoggerPage)
				{
					return new IEditorPage[] { this._loggerEntries };
				}
				else
				{
					AvailableComPageModez currentMode = OptionsHelper.ComPageMode;
					if (HasPlc)
					{
						return GetPlcEditorPages(currentMode);
					}
					// Without a device object, only the communication page for the current mode is
					// shown; any other mode yields an empty array.
					if (currentMode == AvailableComPageModez.Classic)
					{
						return new IEditorPage[] { _classicComPage };
					}
					else if (currentMode == AvailableComPageModez.Standard)
					{
						return new IEditorPage[] { _simpleComPage };
					}
					else
					{
						return new IEditorPage[0];
					}
				}
			}
		}

		/// <summary>
		/// Page order is fixed: the communication page, applications, optional backup/restore and
		/// sync files, then upload/download, logger, options, shell, user management, optional
		/// rights, symbol authorization, optional pages and licensed software metrics.
		/// </summary>
		private IEditorPage[] GetPlcEditorPages(AvailableComPageModez currentMode)
		{
			List<IEditorPage> editorPages = new List<IEditorPage>();
			if (currentMode == AvailableComPageModez.Classic)
			{
				editorPages.Add(this._classicComPage);
			}
			else if (currentMode == AvailableComPageModez.Standard)
			{
				editorPages.Add(this._simpleComPage);
			}
			editorPages.Add(this._applicationsPage);
			if (this._backupAndRestorePage != null)
			{
				editorPages.Add(this._backupAndRestorePage);
			}
			if (_syncFilesPage != null)
			{
				editorPages.Add(_syncFilesPage);
			}
			
			if (_rightsManagementPage != null)
			{
				// The two branches differ only in whether the rights management page is appended
				// after user management.
				editorPages.AddRange(new IEditorPage[] { _upDownloadPage, _loggerEntries, _PLCoptionsPage, _plcShellPage, _userManagementPage, _rightsManagementPage });
			}
			else
			{
				editorPages.AddRange(new IEditorPage[] { _upDownloadPage, _loggerEntries, _PLCoptionsPage, _plcShellPage, _userManagementPage });
			}
			if(_symbolSetAuthorizationPage != null)
			{
				editorPages.Add(_symbolSetAuthorizationPage);
			}
			if(this._lstOptionalEditorPages != null)
			{
				editorPages.AddRange(this._lstOptionalEditorPages);
			}
			if(this._licensedSoftwareMetricsPage != null)
			{
				editorPages.Add(this._licensedSoftwareMetricsPage);
			}

			return editorPages.ToArray();
		}

		/// <summary>
		/// Only one communication page is reloaded, and the simple page takes precedence when both
		/// fields are set.
		/// </summary>
		public void Reload()
		{
			if (_simpleComPage != null)
			{
				_simpleComPage.Reload();
			}
			else if (_classicComPage != null)
			{
				_classicComPage.Reload();
			}
			_userManagementPage?.Reload();
			if (_rightsManagementPage != null)
			{
				_rightsManagementPage.Reload();
			}
			if (_PLCoptionsPage != null)
			{
				// The frame is handed to the options page again before reloading, because
				// DeviceEditorFrame may have been replaced after construction.
				_PLCoptionsPage.DeviceEditorFrame = _editorFrame;
				_PLCoptionsPage.Reload();
			}
		}
		/// <param name="bCommit"></param>
		public void Save(bool bCommit)
		{
			// Only the user management, rights management and simple communication pages are saved
			// here; the classic communication page is not saved by this method.
			_userManagementPage?.Save(bCommit);
			if (_rightsManagementPage != null)
			{
				_rightsManagementPage.Save(bCommit);
			}
			if (_simpleComPage != null)
			{
				_simpleComPage.Save(bCommit);
			}
		}

		/// <summary>
		/// True whenever the editor frame returns a device object for read access.
		/// </summary>
		private bool HasPlc
		{
			get
			{
				IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
				if(deviceObject == null)
				{
					return false;
				}
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Returns null when there is no editor frame or when the frame throws, because exceptions
		/// are swallowed. Pass true to request an object that may be modified.
		/// </summary>
		internal IDeviceObject GetDeviceObject(bool bToModify)
		{
			IDeviceObject device = null;
			if (_editorFrame != null)
			{
				try
				{
					device = _editorFrame.GetDeviceObject(bToModify);
				}
				catch
				{
				}
			}
			return device;
		}

		/// <summary>
		/// Returns true either when the stored settings already match the resolved path, or after
		/// the settings have been written. A false result may come with a null exception, for
		/// example when the gateway is unknown or no address was found.
		/// </summary>
		internal bool SetActivePath(Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, bool bStoreCommunicationSettingInProject, 
			string stVolatileNodeName, IDeviceAddress3 volatileAddress, out Exception exception)
		{
			exception = null;
			IDeviceAddress iActiveAddress = null;

			// Opens a compound connect bracket; the finally block closes it and clears the
			// volatile credentials for the resolved address, on every exit path.
			ToggleCompoundDeviceConnect(true, null);

			try
			{
				// A true result means the caller must abort with no exception. An invalid volatile
				// node name instead throws an ArgumentException, which the catch below returns
				// through the out exception.
				if (SetActivePath_CheckForInvalidParameters(guidGateway, stVolatileNodeName,
					out IGateway gateway, out IDeviceObject device))
				{
					return false;
				}

				bool bOverriddenDeviceID = false;
				IDeviceIdentification deviceIdentToMatch = SetActivePath_GetDeviceIdentToMatch(device, ref bOverriddenDeviceID);
				string stPassword = string.Empty;

				// Reset before resolving so that only a FinishResolveOperation call made during
				// this resolution counts as a cancellation.
				_bCancelledByUser = false;

				LocalScanInfo scaninfo;
				string stNodeName;
				IDeviceIdentification deviceIntentFound;
				string stUser;
				iActiveAddress = GetDeviceAddress(gateway, stIdentifier, trackingMode, bOverriddenDeviceID, deviceIdentToMatch,
					stVolatileNodeName, volatileAddress, out scaninfo, out stNodeName, out deviceIntentFound, out exception, out stUser,
					out stPassword);

				// A user cancellation replaces any exception from resolution with a silent
				// cancellation.
				exception = SetActivePath_CheckForUserCancellation(exception, gateway);
				// Cleared so that a later FinishResolveOperation no longer targets this gateway.
				_gwCurrentScan = null;

				if (exception != null)
				{
					exception = SetActivePath_HandleException(exception);
					return false;
				}

				string textTmp = string.Empty;
				// The identity check only runs when the target reported an identification. A
				// mismatch shows the helper's text, or a generic message, and ends in a silent
				// cancellation.
				if (deviceIntentFound != null && !DeviceCommunicationHelper.CheckDeviceIdent(deviceIdentToMatch, deviceIntentFound, true, out textTmp))
				{
					if (!string.IsNullOrEmpty(textTmp))
					{
						APEnvironment.MessageService.Error(textTmp, "Prompt_WrongTargetID");
					}
					else
					{
						APEnvironment.MessageService.Error(Strings.ErrorWrongTargetID, "Prompt_WrongTargetID");
					}
					exception = new SilentOperationCancelledException(null);
					return false;
				}
				if (iActiveAddress == null)
				{
					return false;
				}

				// When nothing changed, it returns true at once, skipping the OEM safety dialog
				// and any write or save.
				if (SetActivePath_UpdateCommunicationSettings(guidGateway, trackingMode, stNodeName, device, iActiveAddress, scaninfo))
				{
					return true;
				}

				// If the dialog is not confirmed, nothing is written, but control still reaches
				// the final return true.
				if (EnsureSafeOperation())
				{
					if (bStoreCommunicationSettingInProject)
					{
						// When the settings are to be stored in the project, the device is fetched
						// again for modification; otherwise the instance fetched for reading is
						// updated.
						device = GetDeviceObject(true);
					}
					if (device == null)
					{
						return false;
					}

					SetActivePath_UpdateSettings_Part1(guidGateway, trackingMode, stNodeName, device, iActiveAddress, scaninfo);
					SetActivePath_UpdateSettings_Part2(stNodeName, device, stPassword, scaninfo, stUser);
				}
			}
			catch (Exception e)
			{
				exception = e;
				return false;
			}
			finally
			{
				ToggleCompoundDeviceConnect(false, iActiveAddress);
			}

			return true;
		}

		/// <summary>
		/// Does nothing when the online manager does not implement ICompoundDeviceConnectHandler.
		/// </summary>
		private void ToggleCompoundDeviceConnect(bool enable, IDeviceAddress address)
		{
			if (!(APEnvironment.OnlineMgr is ICompoundDeviceConnectHandler compoundDeviceConnectHandler))
			{
				return;
			}

			if (enable)
			{
				compoundDeviceConnectHandler.BeginCompoundDeviceConnect();
			}
			else
			{
				compoundDeviceConnectHandler.SetVolatileCredentials(address, null);
				compoundDeviceConnectHandler.EndCompoundDeviceConnect();
			}
		}

		private bool SetActivePath_CheckForInvalidParameters(Guid guidGateway, string volatileNodeName,
			out IGateway gateway, out IDeviceObject device)
		{
			device = null;
			gateway = APEnvironment.OnlineMgr.GetGateway(guidGateway);

			if (gateway == null)
			{
				return true;
			}

			// An invalid volatile node name is reported as an error carrying the validation message.
			if (!DeviceCommunicationHelper.IsValidUnicodeIdentifier(volatileNodeName, out string stErr))
			{
				throw new ArgumentException(stErr, nameof(volatileNodeName));
			}

			// Null when the gateway is not an IGateway3; FinishResolveOperation then cannot cancel
			// this resolution.
			_gwCurrentScan = gateway is IGateway3 ? gateway as IGateway3 : null;

			device = GetDeviceObject(false);

			if (device == null || !(device.CommunicationSettings is ICommunicationSettings5))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// On user cancellation it also marks the gateway's scan as finished and removes expired
		/// scan entries.
		/// </summary>
		private Exception SetActivePath_CheckForUserCancellation(Exception exception, IGateway gateway)
		{
			if (_bCancelledByUser)
			{
				exception = new SilentOperationCancelledException(null);
				GatewayScanFinished(gateway.GatewayGuid);

				RefreshScanningGateways();
			}

			return exception;
		}

		/// <summary>
		/// The overridden identification takes precedence; the ref flag is only ever set to true
		/// here, never reset.
		/// </summary>
		private static IDeviceIdentification SetActivePath_GetDeviceIdentToMatch(IDeviceObject device, ref bool bIsOverriddenDeviceID)
		{
			IDeviceIdentification deviceIdentToMatch = DeviceCommunicationHelper.GetOverridenDeviceIdentification(device);

			if (deviceIdentToMatch == null)
			{
				deviceIdentToMatch = device.DeviceIdentification;
			}
			else
			{
				bIsOverriddenDeviceID = true;
			}

			return deviceIdentToMatch;
		}

		/// <summary>
		/// The caller has already ensured the settings implement ICommunicationSettings5. Addresses
		/// are compared case-insensitively through their uppercased ToString, while node names must
		/// match exactly. A null scaninfo always counts as a change.
		/// </summary>
		private static bool SetActivePath_UpdateCommunicationSettings(Guid guidGateway, DeviceTrackingMode trackingMode, string stNodeName,
			IDeviceObject device, IDeviceAddress address, LocalScanInfo scaninfo)
		{
			bool bSettingsUpToDate = false;

			ICommunicationSettings5 comset = device.CommunicationSettings as ICommunicationSettings5;

			if (comset.Address != null
				&& comset.Gateway == guidGateway
				&& comset.Name == stNodeName
				&& comset.Address.ToString().ToUpperInvariant() == address.ToString().ToUpperInvariant()
				&& comset.TrackingMode == trackingMode
				&& comset.ScanInformation != null
				&& scaninfo != null
				&& comset.ScanInformation.TargetVersion == scaninfo.TargetVersion
				&& comset.ScanInformation.TargetVendor == scaninfo.TargetVendor
				&& comset.ScanInformation.TargetType == scaninfo.TargetType
				&& comset.ScanInformation.TargetID == scaninfo.TargetID)
			{
				// On ICommunicationSettings6 the stored encryption flag must also equal the one
				// used for the scan.
				ICommunicationSettings6 comset6 = comset as ICommunicationSettings6;
				if (comset6 != null)
				{
					if (comset6.IsCommunicationEncrypted == scaninfo.TryEncryptedCommunication)
					{
						bSettingsUpToDate = true;
					}
				}
				else
				{
					bSettingsUpToDate = true;
				}
			}

			return bSettingsUpToDate;
		}

		private static void SetActivePath_UpdateSettings_Part1(Guid guidGateway, DeviceTrackingMode trackingMode,
			string stNodeName, IDeviceObject device, IDeviceAddress address, LocalScanInfo scaninfo)
		{
			device.CommunicationSettings.Address = address;
			device.CommunicationSettings.Gateway = guidGateway;
			(device.CommunicationSettings as ICommunicationSettings2).Name = stNodeName;

			// The trailing true argument is passed on to the helper unchanged.
			DeviceCommunicationHelper.UpdateScanInfoAndTrackingMode(scaninfo, device, trackingMode, true);
		}

		private static void SetActivePath_UpdateSettings_Part2(string stNodeName, IDeviceObject device,
			string stPassword, LocalScanInfo scaninfo, string stUser)
		{
			IGenericInterfaceExtensionProvider gienp = device.CommunicationSettings as IGenericInterfaceExtensionProvider;

			if (gienp != null && gienp.IsFunctionAvailable("SetName"))
			{
				// Builds the argument document <Input><value>node name</value></Input> for the
				// generic SetName function.
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.AppendChild(xmldoc.CreateElement("Input"));
				xmldoc.DocumentElement.AppendChild(xmldoc.CreateElement("value"));
				xmldoc.DocumentElement["value"].InnerText = stNodeName;
				gienp.CallFunction("SetName", xmldoc);
			}

			ICommunicationSettings6 comset6 = device.CommunicationSettings as ICommunicationSettings6;

			if (comset6 != null && scaninfo != null)
			{
				// The OR means this step can switch encryption on but never turns it off.
				comset6.IsCommunicationEncrypted |= scaninfo.TryEncryptedCommunication;
			}

			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			// Interactive login only runs when a target was actually scanned, since scaninfo is
			// null otherwise.
			if (scaninfo != null)
			{
				SetActivePath_CheckInteractiveLogin(stPassword, stUser, device.MetaObject.ObjectGuid);
			}
		}

		/// <summary>
		/// Credentials are applied only when the user name is non-empty and the password is not
		/// null; otherwise the logged-on user is reset. Only non-silent interactive login failures
		/// are shown, other exceptions are ignored, and a connected device is disconnected in the
		/// finally block.
		/// </summary>
		private static void SetActivePath_CheckInteractiveLogin(string stPassword, string stUser, Guid guidDeviceObject)
		{
			IOnlineDevice3 onlineDevice = null;
			var device = new object();
			try
			{
				onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(guidDeviceObject) as IOnlineDevice3;

				if (onlineDevice is IOnlineDevice19 onlineDeviceInteractiveLogin)
				{
					if (!string.IsNullOrEmpty(stUser) && stPassword != null)
					{
						onlineDeviceInteractiveLogin.SetLoggedOnUser(stUser, stPassword);
					}
					else
					{
						onlineDeviceInteractiveLogin.ResetLoggedOnUser();
					}
				}
			}
			catch (Exception e)
			{
				if (e is InteractiveLoginFailedException ile && !ile.ShouldBeHandledSilently)
				{
					APEnvironment.MessageService.Error(e.Message, "InteractiveLoginFailed_ActivPathChanged");
				}
			}
			finally
			{
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					try
					{
						onlineDevice.SharedDisconnect(device);
					}
					catch
					{
						// do nothing
					}
				}
			}
		}

		/// <summary>
		/// Turns the unsupported-mode error and text decoding failures into a user message plus a
		/// silent cancellation; any other exception is returned unchanged.
		/// </summary>
		private static Exception SetActivePath_HandleException(Exception exception)
		{
			if (exception is OnlineManager2Exception onlineManagerExeption && onlineManagerExeption.ErrorCode == ERR_TLS_MODE_NOT_SUPPORTED)
			{
				APEnvironment.MessageService.Error(exception.Message, "Err_UnencryptedCommNotSupported");
				exception = new SilentOperationCancelledException(null);
			}
			else if (exception is DecoderFallbackException)
			{
				APEnvironment.MessageService.Error(Strings.ErrorInvalidDeviceInformation, "Err_InvalidDeviceInformation");
				exception = new SilentOperationCancelledException(null);
			}

			return exception;
		}

		/// <summary>
		/// The identifier is tried in this order: system address (only in SystemAddress mode),
		/// numeric IP, DNS name, then device name. For a resolved address it then reads the
		/// target's identity through an online device and builds scaninfo. A null gateway returns
		/// null with no exception.
		/// </summary>
		internal IDeviceAddress GetDeviceAddress(IGateway gateway, string stIdentifier, DeviceTrackingMode addDeviceMode, bool bIsOverriddenDeviceID, 
			IDeviceIdentification deviceIdentToFind, string stVolatileNodeName, IDeviceAddress2 volatileAddress, out LocalScanInfo scaninfo, 
			out string stNodeName, out IDeviceIdentification deviceIdentFound, out Exception exception, out string stUser, out string stPassword)
		{
			IDeviceAddress iActiveAddress = null;
			stNodeName = String.Empty;
			bool bValidIPAddressString = false;
			scaninfo = null;
			deviceIdentFound = null; exception = null;
			stUser = String.Empty;
			stPassword = String.Empty;

			// May return null, in which case the DNS step is skipped.
			IOnlineUtility2 iOnlUtil = APEnvironment.TryCreateOnlineUtility2();
			if (gateway != null)
			{
				if (DeviceCommunicationHelper.IsValidSystemAddress(stIdentifier)
					&& addDeviceMode == DeviceTrackingMode.SystemAddress)
				{
					if (stIdentifier.StartsWith("[") && stIdentifier.EndsWith("]"))
					{
						// Example: "[0101.2233]" becomes "0101.2233" before the driver parses it.
						stIdentifier = stIdentifier.Substring(1, stIdentifier.Length - 2);
					}
					iActiveAddress = gateway.Driver.CreateDeviceAddress(stIdentifier);
					IDeviceAddress2 volatileTCPAddress = iActiveAddress as IDeviceAddress2;
					// The volatile node name is copied onto the address only when the address type
					// supports it.
					if (volatileTCPAddress != null && stVolatileNodeName != null)
					{
						volatileTCPAddress.VolatileNodeName = stVolatileNodeName;
					}
				}
				else
				{
					IPAddress addr; ushort usPort;

					if (DeviceCommunicationHelper.IsValidIPAddress(stIdentifier, out addr, out usPort)) //Number
					{
						iActiveAddress = this.GetDeviceAddressForIpAddressString(gateway, addr, usPort);

						IDeviceAddress2 volatileTCPAddress = iActiveAddress as IDeviceAddress2;
						if (volatileTCPAddress != null)
						{
							stVolatileNodeName = volatileTCPAddress.VolatileNodeName;
						}

						// IP resolution never registers a scan; GatewayScanFinished only expires
						// an entry that a previous scan left behind.
						GatewayScanFinished(gateway.GatewayGuid);
						bValidIPAddressString = true;
					}
					else if (iOnlUtil != null && iOnlUtil.TryGetIpFromDns(stIdentifier, out addr, out usPort))
					{
						iActiveAddress = this.GetDeviceAddressForIpAddressString(gateway, addr, usPort);
						IDeviceAddress2 volatileTCPAddress = iActiveAddress as IDeviceAddress2;
						if (volatileTCPAddress != null)
						{
							stVolatileNodeName = volatileTCPAddress.VolatileNodeName;
						}

						GatewayScanFinished(gateway.GatewayGuid);
						// Also set for DNS, so scaninfo later records the host name as typed
						// rather than the resolved IP.
						bValidIPAddressString = true;
					}
					else if (DeviceCommunicationHelper.IsValidName(stIdentifier)) //String
					{
						try
						{
							// A supplied volatile address is used as is, with no scan.
							if (volatileAddress != null)
							{
								iActiveAddress = volatileAddress;
							}
							else
							{
								// Registered as a name scan, so the gateway's device count starts
								// at 0 instead of the network-scan sentinel.
								this.TrackGatewayStartScan(gateway.GatewayGuid, false);
								iActiveAddress = this.GetDeviceAddressForName(gateway, stIdentifier);

								IDeviceAddress2 volatileTCPAddress = iActiveAddress as IDeviceAddress2;
								if (volatileTCPAddress != null)
								{
									stVolatileNodeName = volatileTCPAddress.VolatileNodeName;
								}
							}
						}
						catch (Exception ex)
						{
							exception = ex;
							iActiveAddress = null;
						}
					}
				}

				// add device
				if (iActiveAddress != null)
				{
					IOnlineDevice25 iOnlDev;

					IDeviceObject candidate = GetDeviceObject(false);
					// If adress still available => take existing IOnlineDevice ( to avoid to have two IOnlineDevice, for same address)
					if (!bIsOverriddenDeviceID && candidate != null && candidate.CommunicationSettings.Gateway == gateway.GatewayGuid
						&& candidate.CommunicationSettings.Address != null && candidate.CommunicationSettings.Address.ToString() == iActiveAddress.ToString())
					{
						iOnlDev = APEnvironment.OnlineMgr.GetOnlineDevice(candidate.MetaObject.ObjectGuid) as IOnlineDevice25;
						if (iOnlDev == null)
						{
							iOnlDev = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, iActiveAddress) as IOnlineDevice25;
							if (iOnlDev != null && deviceIdentToFind != null) // We must simulate the device identification, because we will already disconnect and the real state machine is permanently disabled
							{
								iOnlDev.SetDeviceIdentification(deviceIdentToFind);
							}
						}
					}
					else
					{
						iOnlDev = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, iActiveAddress) as IOnlineDevice25;
						if (iOnlDev != null && deviceIdentToFind != null) // We must simulate the device identification, because we will already disconnect and the real state machine is permanently disabled
						{
							iOnlDev.SetDeviceIdentification(deviceIdentToFind);
						}
					}

					// search for target with the address if stored
					if (iOnlDev != null)
					{
						bool tryEncryptedCommunication = false;

						IDeviceAddress3 volatileAddress3 = iActiveAddress as IDeviceAddress3;
						if (volatileAddress3 != null && volatileAddress3.VolatileInfos.VolatileTargetDescription != null)
						{
							// Encryption is tried from the start only when the volatile target
							// description says it is required.
							tryEncryptedCommunication = (volatileAddress3.VolatileInfos.VolatileTargetDescription.Encryption == RuntimeEncryptionSupport.Required);
						}

						try
						{
							try
							{
								IOnlineDeviceSecurity onlineDeviceSecurity = iOnlDev as IOnlineDeviceSecurity;

								if (onlineDeviceSecurity != null)
								{
									onlineDeviceSecurity.TryEncryptedCommunication = tryEncryptedCommunication;
								}

								iOnlDev.ReadTargetInformation();
							}
							catch (OnlineManager2Exception onlineManagerEx)
							{
								if (onlineManagerEx.ErrorCode == ERR_TLS_MODE_NOT_SUPPORTED)
								{
									// an unencrypted communication is not supported by the device
									// retry with encryption on
									IOnlineDeviceSecurity onlineDeviceSecurity = iOnlDev as IOnlineDeviceSecurity;
									// The encrypted retry only happens when a volatile node name
									// from a gateway scan exists; otherwise the original exception
									// is rethrown.
									if (onlineDeviceSecurity != null && !string.IsNullOrEmpty(stVolatileNodeName))
									{
										// we are scanning on gateway level to get a device node name
										// try scan again with encrypted communication
										tryEncryptedCommunication = true;
										onlineDeviceSecurity.TryEncryptedCommunication = true;
										iOnlDev.ReadTargetInformation();
									}
									else
									{
										throw;
									}
								}
								else
								{
									throw;
								}
							}

							deviceIdentFound = iOnlDev.GetTargetIdent(out string resid, out string vendorID, out stNodeName);
							// The device is disconnected right after its identity is read; the
							// online device is only used for this probe.
							iOnlDev.Disconnect();

							if (deviceIdentFound != null)
							{
								string stip = string.Empty;

								if (bValidIPAddressString)
								{
									stip = stIdentifier;
								}

								scaninfo = new LocalScanInfo(stNodeName, stip, deviceIdentFound.Id, resid, deviceIdentFound.Type.ToString(), vendorID, deviceIdentFound.Version)
								{
									TryEncryptedCommunication = tryEncryptedCommunication
								};
							}
						}
						catch (Exception e)
						{
							// A TLS failure in SystemAddress mode with a volatile name keeps the
							// address and uses that name, with scaninfo left null. SetActivePath
							// then skips the identity check and login.
							if (e is TlsCommunicationException && addDeviceMode == DeviceTrackingMode.SystemAddress && !string.IsNullOrEmpty(stVolatileNodeName))
							{
								// we have a try encrypted failure for the selected gateway scan. We want to adding with not encrypted communication.
								stNodeName = stVolatileNodeName;
							}
							else
							{
								exception = e;
								iActiveAddress = null;
							}
						}
					}
				}
			}
			return iActiveAddress;
		}

		/// <summary>
		/// First pings the stored address once through an IGateway2 and accepts it only if the
		/// reported name equals the identifier exactly; otherwise it falls back to the handler's
		/// name lookup.
		/// </summary>
		private IDeviceAddress GetDeviceAddressForName(IGateway gateway, string stIdentifier)
		{
			IDeviceAddress iActiveAddress = null;

			DeviceAddressHandler adrhandler = new DeviceAddressHandler();

			IDeviceObject candidate = GetDeviceObject(false);

			if (candidate != null)
			{
				IGateway2 gw2 = gateway as IGateway2;

				if (gw2 != null)
				{
					ICommunicationSettings5 cs = candidate.CommunicationSettings as ICommunicationSettings5;

					if (cs.Address != null)
					{
						ITargetDescription td = adrhandler.PingDeviceAddress(cs.Address, gw2, 1);

						if (td != null)
						{
							if (td.Name == stIdentifier)
							{
								iActiveAddress = td.Address;
							}
						}
					}
				}
			}

			if (iActiveAddress == null)
			{
				iActiveAddress = adrhandler.GetDeviceAddressForName(stIdentifier, gateway);
			}

			if (iActiveAddress != null)
			{
				GatewayScanFinished(gateway.GatewayGuid);
			}
			return iActiveAddress;
		}

		/// <summary>
		/// Errors are shown to the user and swallowed, so the caller only sees a null address.
		/// </summary>
		private IDeviceAddress GetDeviceAddressForIpAddressString(IGateway gateway, IPAddress ip, ushort usPort)
		{
			IDeviceAddress adr = null;
			try
			{
				DeviceAddressHandler adrHandler = new DeviceAddressHandler();
				adr = adrHandler.GetDeviceAddressForIPAddress(ip, usPort, gateway);
				if (adr != null)
				{
					GatewayScanFinished(gateway.GatewayGuid);
				}
			}
			catch (GWNumRequestsException)
			{
				APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ScanAlreadyInProgress");
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Error_GettingDeviceAddressFailed");
			}

			return adr;
		}

		/// <summary>
		/// Does nothing if scaninfo or devid is null. Exceptions are swallowed, so fields assigned
		/// before a failure stay changed.
		/// </summary>
		internal void UpdateScanInformation(IScanInformation scaninfo, IDeviceIdentification devid,
			string stVendor, string stDeviceName, string stTargetName, string stIPAddressAndPort)
		{
			if (scaninfo != null && devid != null)
			{
				try
				{
					string stResId = devid.Id;

					// Convert 16#xxxxxxxx => xxxx xxxx
					if (stResId.Length == 11 && stResId.StartsWith("16#"))
					{
						stResId = stResId.Substring(3);
						stResId = stResId.Insert(4, " ");
					}

					scaninfo.DeviceName = stDeviceName;
					scaninfo.IPAddressAndPort = stIPAddressAndPort;
					scaninfo.TargetType = devid.Type.ToString();
					scaninfo.TargetID = stResId;
					scaninfo.TargetName = stTargetName;
					scaninfo.TargetVendor = stVendor;
					scaninfo.TargetVersion = devid.Version;
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Before active application is changed, check for critical communication parameter optionally.
		/// </summary>
		/// <returns></returns>
		private bool EnsureSafeOperation()
		{
			// Hook after change is OK and about to be performed. 
			Form safetyPopup = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") as Form;
			// OEM customization available?
			if (safetyPopup != null)
			{
				try
				{
					if (safetyPopup.ShowDialog() != DialogResult.OK)
					{
						return false; //operation aborted.
					}
				}
				catch
				{
				}
			}
			return true;
		}

		/// <summary>
		/// Overwrites with the expired sentinel instead of removing the entry; unknown gateways are
		/// ignored and errors swallowed.
		/// </summary>
		internal void GatewayScanFinished(Guid gwGuid)
		{
			try
			{
				if (_dictScanningGateways.ContainsKey(gwGuid))
				{
					_dictScanningGateways[gwGuid] = _dtExpired;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A network scan starts the count at the Int32.MaxValue sentinel and a name scan at 0.
		/// Restarting a scan resets both the count and the start time.
		/// </summary>
		internal void TrackGatewayStartScan(Guid gwGuid, bool bIsNetworkScan)
		{
			int numDevices = 0;
			if (bIsNetworkScan)
			{
				numDevices = Int32.MaxValue;
			}

			if (this._dictNumDevicesFound.ContainsKey(gwGuid))
			{
				_dictNumDevicesFound[gwGuid] = numDevices;
			}
			else
			{
				_dictNumDevicesFound.Add(gwGuid, numDevices);
			}

			if (!this._dictScanningGateways.ContainsKey(gwGuid))
			{
				_dictScanningGateways.Add(gwGuid, DateTime.UtcNow);
			}
			else
			{
				_dictScanningGateways[gwGuid] = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Collects keys first because entries cannot be removed from a Dictionary while it is
		/// being enumerated.
		/// </summary>
		internal void RefreshScanningGateways()
		{
			List<Guid> expiredEntries = new List<Guid>();

			foreach (KeyValuePair<Guid, DateTime> entry in _dictScanningGateways)
			{
				if (IsScanExpired(entry.Value))
				{
					expiredEntries.Add(entry.Key);
				}
			}

			foreach (Guid gwGuid in expiredEntries)
			{
				_dictScanningGateways.Remove(gwGuid);
			}
		}

		/// <summary>
		/// Unknown gateways and entries older than SCAN_TIME both report not scanning.
		/// </summary>
		internal bool IsGatewayScanning(Guid gwGuid)
		{
			if (!this._dictScanningGateways.ContainsKey(gwGuid))
			{
				return false;
			}
			else
			{
				return !IsScanExpired(_dictScanningGateways[gwGuid]);
			}
		}

		/// <summary>
		/// Strictly greater: exactly 10 seconds after the start still counts as not expired.
		/// </summary>
		private bool IsScanExpired(DateTime dtScanStart)
		{
			return (DateTime.UtcNow - dtScanStart) > this.SCAN_TIME;
		}

		/// <summary>
		/// Example: a network scan starts at MaxValue, the first device sets it to 1, and the next
		/// device raises it to 2. Unknown gateways only trigger the debug assert.
		/// </summary>
		internal void TrackGatewayDeviceFound(Guid gwGuid)
		{
			Debug.Assert(
				this._dictNumDevicesFound.ContainsKey(gwGuid), 
				"Received a scan result for unknown gateway guid!");

			if (this._dictNumDevicesFound.ContainsKey(gwGuid))
			{
				if (_dictNumDevicesFound[gwGuid] == Int32.MaxValue)
				{
					_dictNumDevicesFound[gwGuid] = 1;
				}
				else
				{
					_dictNumDevicesFound[gwGuid]++;
				}
			}
		}

		/// <summary>
		/// Returns -1 for an unknown gateway. Int32.MaxValue means a network scan that has not
		/// found a device yet.
		/// </summary>
		internal int TrackGatewayGetDevicesFound(Guid gwGuid)
		{
			if (_dictNumDevicesFound.ContainsKey(gwGuid))
			{
				return _dictNumDevicesFound[gwGuid];
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Acts only when gwGuid is the gateway of the running resolution. It picks a timeout use
		/// case from the tracking mode, then sets the cancellation flag before asking the gateway
		/// to finish.
		/// </summary>
		internal void FinishResolveOperation(Guid gwGuid, DeviceTrackingMode mode)
		{
			IGateway3 gwScan = _gwCurrentScan;
			if (gwScan != null && gwScan.GatewayGuid == gwGuid)
			{
				AdjustTimeoutUseCase timeoutUseCase = AdjustTimeoutUseCase.Undefined;
				if (mode == DeviceTrackingMode.SystemAddress)
				{
					timeoutUseCase = AdjustTimeoutUseCase.ElaboratePing;
				}
				else if (mode == DeviceTrackingMode.Name)
				{
					if (_gwCurrentScan is IGateway4)
					{
						timeoutUseCase = AdjustTimeoutUseCase.LxCommDeviceDriverScan;
					}
					else // for compatibility reasons
					{
						// Gateways without IGateway4 get Undefined for name tracking as well.
						timeoutUseCase = AdjustTimeoutUseCase.Undefined;
					}
				}
				this._bCancelledByUser = true;
				gwScan.FinishResolveOperation(0x32, timeoutUseCase);
			}
		}
		#endregion
	}
}
