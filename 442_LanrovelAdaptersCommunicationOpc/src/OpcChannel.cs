/*
 * Wraps one OPC DA server, reached over COM, as a channel. Connect creates the server object and
 * sets a client name. It then adds a single active group, whose item-management, sync I/O, async
 * I/O and state interfaces are used from then on, and registers this object for the group's data
 * callbacks. Items get client handles from GetClientHandle and are kept in itemsByClientHandle,
 * which is also the lock shared by AddItems, RemoveItems and OnDataChange. ReadItems reads
 * synchronously from the device, while WriteItems writes asynchronously and waits on
 * semaphoreWrite until OnWriteComplete or Abort releases it. GetAvailableConnections finds devices
 * by a bus scan, a scan-result item or browsing, and Disconnect undoes Connect, also from the
 * finalizer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using OpcRcw.Comn;
using OpcRcw.Da;
using IConnectionPoint = OpcRcw.Comn.IConnectionPoint;
using IConnectionPointContainer = OpcRcw.Comn.IConnectionPointContainer;
using IOPCAsyncIO2 = OpcRcw.Da.IOPCAsyncIO2;
using IOPCBrowseServerAddressSpace = OpcRcw.Da.IOPCBrowseServerAddressSpace;
using IOPCCommon = OpcRcw.Comn.IOPCCommon;
using IOPCDataCallback = OpcRcw.Da.IOPCDataCallback;
using IOPCGroupStateMgt = OpcRcw.Da.IOPCGroupStateMgt;
using IOPCItemMgt = OpcRcw.Da.IOPCItemMgt;
using IOPCItemProperties = OpcRcw.Da.IOPCItemProperties;
using IOPCSyncIO = OpcRcw.Da.IOPCSyncIO;
using OPCBROWSEDIRECTION = OpcRcw.Da.OPCBROWSEDIRECTION;
using OPCBROWSETYPE = OpcRcw.Da.OPCBROWSETYPE;
using OPCDATASOURCE = OpcRcw.Da.OPCDATASOURCE;
using OPCITEMDEF = OpcRcw.Da.OPCITEMDEF;
using OPCITEMRESULT = OpcRcw.Da.OPCITEMRESULT;
using OPCITEMSTATE = OpcRcw.Da.OPCITEMSTATE;

namespace Lanrovel.Adapters.Communication.Opc
{
	/// <summary>
	/// Implements the channel contract for the adapter and, as IOPCDataCallback, is the sink the
	/// server calls after Connect advises it on the group's connection point.
	/// </summary>
	public class OpcChannel : IChannel2, IOPCDataCallback
	{
		/// <summary>
		/// VariantClear frees whatever a native VARIANT owns; ReadItems and GetErrorObject call it
		/// after copying a VARIANT into a managed object, so the server-allocated contents are
		/// released before the surrounding block is freed.
		/// </summary>
		[DllImport("oleaut32.dll", EntryPoint = "VariantClear")]
		public static extern int VariantClear(IntPtr addrOfVariant);

		private readonly ITracing tracing;
		/// <summary>
		/// Class ID that Connect looks up the COM server type by; its string form is also the
		/// channel Id.
		/// </summary>
		private readonly Guid clsid = Guid.Empty;
		/// <summary>
		/// Client name that Connect passes to SetClientName for every server not listed in its
		/// switch.
		/// </summary>
		private const string LanrovelClientName = "{1FC97B70-47AB-11d6-B652-0050DA3F121C}";
		/// <summary>
		/// Client name that Connect passes to SetClientName for the four servers listed in its
		/// switch.
		/// </summary>
		private const string LanrovelClientName2 = "{E8D755CC-E59F-4A21-B0A1-8C0387305D01}";
		/// <summary>
		/// OpcConnection objects added through RegisterConnection; Connect and Disconnect empty the
		/// list.
		/// </summary>
		private readonly List<OpcConnection> activeConnections = new List<OpcConnection>();
		/// <summary>
		/// A count of 1 means no asynchronous write is pending. WriteItems takes it before issuing
		/// a write, and OnWriteComplete, Abort or a failed write give it back; every release first
		/// checks that the count is 0.
		/// </summary>
		private SemaphoreSlim semaphoreWrite = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Item IDs that ScanBus uses to start a bus scan and poll for its end; for the tunnel
		/// server they are prefixed with ScanPath and a dot.
		/// </summary>
		private const string ItemIdScanBus = "DS_ScanBus";
		private const string ItemIdBusScanned = "DS_BusScanned";
		/// <summary>
		/// Item holding the scan result as a ';'-separated list of access paths; ReadScanResultItem
		/// reads it.
		/// </summary>
		private const string ItemIdBusScanResult = "BusScanResult";
		private readonly string progId;
		private readonly string name;
		/// <summary>
		/// Maps client handles to items added through AddItems, so OnDataChange can resolve the
		/// handles the server reports. The dictionary is also the lock object for itself and for
		/// clientHandle.
		/// </summary>
		private readonly Dictionary<int, OpcItem> itemsByClientHandle = new Dictionary<int, OpcItem>(10000);
		/// <summary>
		/// Server handle of the group created in Connect; RemoveGroup needs it, and SetState is
		/// passed it.
		/// </summary>
		private int handleAdminGroup;
		private IOPCServer server;
		/// <summary>
		/// groupStateMgt, adminGroup, syncIo and asyncIo are all casts of the one group object that
		/// AddGroup returns; they are null before Connect.
		/// </summary>
		private IOPCGroupStateMgt groupStateMgt;
		private IOPCItemMgt adminGroup;
		private IOPCSyncIO syncIo;
		private IOPCAsyncIO2 asyncIo;
		private IOPCBrowseServerAddressSpace browse;
		private IOPCItemProperties itemProperties = null;
		/// <summary>
		/// Connection point on the group for IOPCDataCallback; dwCookie is the Advise token that
		/// Disconnect hands back to Unadvise.
		/// </summary>
		private IConnectionPoint connectionPoint;
		private int dwCookie;
		private IOPCCommon common = null;
		/// <summary>
		/// Last client handle handed out; GetClientHandle pre-increments it, so the first handle is
		/// 1, and Connect and Disconnect do not reset it.
		/// </summary>
		private int clientHandle = 0;
		/// <summary>
		/// Created only when the channel name is the tunnel server's; every use sits behind the
		/// same name test or a null-conditional call.
		/// </summary>
		private readonly OpcTunnelConfiguration opcTunnelConfiguration;
		/// <summary>
		/// Cleared once GetItemProperties throws in GetErrorObject; from then on, errors skip the
		/// item-property query for the rest of this object's life.
		/// </summary>
		private bool lanrovelErrorSupported = true;
		/// <summary>
		/// Incremented atomically in WriteItems to give each asynchronous write its own transaction
		/// ID.
		/// </summary>
		private int transactionId = 0;
		/// <summary>
		/// Read by the wait loop in WriteItems; Abort assigns and cancels a new source and then
		/// sets this field back to null.
		/// </summary>
		private CancellationTokenSource cancelWriteOperationTokenSource = null;
		private readonly CommunicationAdapterOpc opcAdapter;

		/// <summary>
		/// Only stores identity data; no COM work happens until Connect. A tunnel configuration is
		/// created when the display name equals the tunnel server's name.
		/// </summary>
		public OpcChannel(CommunicationAdapterOpc adapter, Guid clsid, string progId, string name)
		{
			tracing = SystemManager.GetTracing(this);
			opcAdapter = adapter;
			this.clsid = clsid;
			this.progId = progId;
			this.name = name;

			if (name == "Lanrovel Digitec OPC Tunnel")
			{
				opcTunnelConfiguration = new OpcTunnelConfiguration();
			}
		}

		/// <summary>
		/// Runs Disconnect so the group and server references are released even when no caller
		/// disconnected.
		/// </summary>
		~OpcChannel()
		{
			Disconnect();
		}

		public CommunicationAdapterOpc OpcAdapter => opcAdapter;

		public ICommunicationAdapter CommunicationAdapter => opcAdapter;

		public string Id => clsid.ToString();

		public string Name => name;

		/// <summary>
		/// True from the moment Connect has created the server object until Disconnect sets server
		/// back to null.
		/// </summary>
		public bool IsOpen => server != null;

		/// <summary>
		/// Optional prefix for scanning. ScanBus, ReadScanResultItem and BrowseNamespace use it
		/// only for the ADS Ethercat server, joined with '/', and the tunnel server, joined with
		/// '.'.
		/// </summary>
		public string ScanPath { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is operational.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is operational; otherwise, <c>false</c>.
		/// </value>
		public bool IsOperational { get; private set; }

		public bool RequiresAuthentication => false;

		public UserIdentity UserIdentity { get; set; }

		public Credentials DefaultCredentials => null;

		public event EventHandler<CertificateArgs> CertificateValidating;

		public LoginMode SupportedLoginModes => default(LoginMode);

		/// <summary>
		/// Returns at once when already connected. Otherwise it activates the server, names the
		/// client, creates one active group requesting IOPCItemMgt, casts that group to the other
		/// group interfaces, and advises this object on the group's connection point. The
		/// connection lists are cleared last, so a new session starts with none registered.
		/// </summary>
		public void Connect()
		{
			tracing.EnterMethod();

			if (server != null) return;

			// Null when no type is registered for the class ID; the check below turns that into an
			// exception.
			var serverType = Type.GetTypeFromCLSID(clsid);

			// Mono has no COM activation (creating the object ends the process there), as in
			// CommunicationAdapterOpc.SearchAvailableChannels.
			if (serverType == null || Type.GetType("Mono.Runtime") != null)
			{
				throw new InvalidOperationException("Server not found: " + clsid.ToString());
			}

			tracing.WriteIf("OPC", "Connecting to Server {0}", serverType);
			// The as cast yields null if the created object does not expose IOPCServer, which the
			// next check reports.
			server = Activator.CreateInstance(serverType) as IOPCServer;

			if (server == null)
			{
				throw new InvalidOperationException("Could not create Server: " + serverType.Name);
			}

			tracing.WriteIf("OPC", "Connected to Server {0}", server);

			// Both are direct casts of the server object, so a server lacking either interface
			// makes the cast throw.
			browse = (IOPCBrowseServerAddressSpace)server;
			common = (IOPCCommon)server;

			string clientName;

			// The four named servers get LanrovelClientName2, and every other server gets
			// LanrovelClientName.
			switch (Name)
			{
				case "Lanrovel OPC ADS Ethercat Server":
				case "Lanrovel OPC Systembus Server":
				case "Lanrovel OPC Diagnostics Server":
				case "Lanrovel OPC Ethernet Server":
					clientName = LanrovelClientName2;
					break;
				default:
					clientName = LanrovelClientName;
					break;
			}

			tracing.WriteIf("OPC", "IOPCCommon.SetClientName {0}", clientName);
			common.SetClientName(clientName);
			tracing.WriteIf("OPC", "IOPCCommon.SetClientName finished");

			var guid = typeof(IOPCItemMgt).GUID;
			object unk;
			tracing.WriteIf("OPC", "IOPCServer.AddGroup");
			// By argument order of IOPCServer.AddGroup: group name, active flag -1, requested
			// update rate 0, client group handle 0, no time bias, no deadband, locale 0. The
			// group's server handle lands in handleAdminGroup, and the revised rate is only
			// traced.
			server.AddGroup("AdminGroup", -1, 0, 0, IntPtr.Zero, IntPtr.Zero, 0, out handleAdminGroup, out var revisedUpdateRate, ref guid, out unk);
			tracing.WriteIf("OPC", "IOPCServer.AddGroup finished (revisedUpdateRate = {0})", revisedUpdateRate);

			// The four group interfaces are queried from this one object; the server is queried
			// for itemProperties.
			adminGroup = (IOPCItemMgt)unk;
			syncIo = (IOPCSyncIO)adminGroup;
			asyncIo = (IOPCAsyncIO2)adminGroup;
			groupStateMgt = (IOPCGroupStateMgt)adminGroup;
			itemProperties = (IOPCItemProperties)server;

			// Subscribe for state change
			var guidCallback = typeof(IOPCDataCallback).GUID;
			// Advising this object makes the server deliver OnDataChange and OnWriteComplete here;
			// WriteItems depends on OnWriteComplete to finish waiting.
			var connectionPointContainer = (IConnectionPointContainer)adminGroup;
			connectionPointContainer?.FindConnectionPoint(ref guidCallback, out connectionPoint);
			connectionPoint?.Advise(this, out dwCookie);

			activeConnections.Clear();
			opcTunnelConfiguration?.ClearConnections();

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Unadvises first so no more callbacks reach this object, removes the group, then releases
		/// each interface wrapper and finally the server. Each step has its own try block, so a
		/// failure is traced and the next step still runs. Each field is set to null afterwards, so
		/// a second call finds nothing left to release.
		/// </summary>
		public void Disconnect()
		{
			tracing.EnterMethod();

			try
			{
				activeConnections.Clear();
				opcTunnelConfiguration?.ClearConnections();

				if (connectionPoint != null)
				{
					try
					{
						connectionPoint.Unadvise(dwCookie);
						Marshal.ReleaseComObject(connectionPoint);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					connectionPoint = null;
				}

				if (adminGroup != null)
				{
					try
					{
						tracing.WriteIf("OPC", "IOPCServer.RemoveGroup");
						// Needs the server to be live, which is why the group is removed before
						// the server is released below.
						server.RemoveGroup(handleAdminGroup, -1);
						tracing.WriteIf("OPC", "IOPCServer.RemoveGroup finished");
						Marshal.FinalReleaseComObject(adminGroup);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					adminGroup = null;
				}

				if (syncIo != null)
				{
					try
					{
						Marshal.ReleaseComObject(syncIo);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					syncIo = null;
				}

				if (asyncIo != null)
				{
					try
					{
						Marshal.ReleaseComObject(asyncIo);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					asyncIo = null;
				}

				if (browse != null)
				{
					try
					{
						Marshal.ReleaseComObject(browse);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					browse = null;
				}

				if (itemProperties != null)
				{
					try
					{
						Marshal.ReleaseComObject(itemProperties);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					itemProperties = null;
				}

				if (common != null)
				{
					try
					{
						Marshal.FinalReleaseComObject(common);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					common = null;
				}

				if (server != null)
				{
					try
					{
						// The server object was also cast to browse, itemProperties and common;
						// those wrappers are released above, before this final release.
						Marshal.FinalReleaseComObject(server);
					}
					catch (Exception ex)
					{
						tracing.Exception(ex);
					}
					server = null;
				}
			}
			catch (Exception ex)
			{
				tracing.Exception(ex);
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Connects on demand, then tries up to three discovery routes: trigger a bus scan (skipped
		/// for the S7 server), read the scan-result item, and browse the address space when that
		/// item gives no list. If ScanBus reports an error, no discovery runs and an empty
		/// collection comes back.
		/// </summary>
		public Lanrovel.Engineering.ReadOnlyCollection<IConnection> GetAvailableConnections()
		{
			tracing.EnterMethod();

			if (!IsOpen)
			{
				Connect();
			}

			var hasScanPath = false;

			// Add a connection (accesspath) to the configuration.
			if (Name == "Lanrovel Digitec OPC Tunnel")
			{
				// Adds ScanPath to the tunnel configuration for the duration of the scan;
				// hasScanPath records that it must be removed again below.
				opcTunnelConfiguration.AddConnection(ScanPath);
				hasScanPath = true;
			}

			// Scan here
			var found = new List<IConnection>();

			IResult<IChannel, bool> busResult = null;
			if (Name != "Lanrovel OPC S7 Server")	//S7 Port doesn't support this item
			{
				busResult = ScanBus();
			}
			// busResult stays null for the S7 server, so that server goes straight to reading the
			// result item.
			if (busResult == null || !busResult.HasError)
			{
				found = ReadScanResultItem();

				// Null means the result item could not be read as a string; an empty list is a
				// valid "nothing found" and skips browsing.
				if (found == null)
				{
					found = BrowseNamespace();
				}
			}

			if (hasScanPath)
			{
				opcTunnelConfiguration.RemoveConnection(ScanPath, true);
			}

			tracing.LeaveMethod(found);
			return new Lanrovel.Engineering.ReadOnlyCollection<IConnection>(found);
		}

		/// <summary>
		/// SetState takes every setting by pointer, so each value goes into its own 4-byte
		/// CoTaskMem block. By position in the OPC DA SetState signature, the blocks are: requested
		/// update rate 100, the active flag (the block named dataFlags, 0 here as the trace says),
		/// time bias 0, deadband 0, locale 0, and handleAdminGroup last. With the group inactive,
		/// the server sends no OnDataChange for it.
		/// </summary>
		public void SuspendUpdates()
		{
			tracing.EnterMethod();

			var alive = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(alive, 0, 100);
			var dataFlags = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(dataFlags, 0, 0);
			var active = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(active, 0, 0);
			var percentDeadband = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(percentDeadband, 0, 0);
			var timeBias = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(timeBias, 0, 0);
			var name = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(name, 0, handleAdminGroup);
			{
				// A failing SetState is only traced; the buffers below are freed either way.
				try
				{
					if (groupStateMgt != null)
					{
						tracing.WriteIf("OPC", "IOPCGroupStateMgt.SetState (Active = 0)");
						groupStateMgt.SetState(alive, out _, dataFlags, active, percentDeadband, timeBias, name);
						tracing.WriteIf("OPC", "IOPCGroupStateMgt.SetState finished");
					}
				}
				catch (Exception ex)
				{
					tracing.Exception("Error in groupStateMgt.SetState.", ex);
				}

				if (alive != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(alive);
					alive = IntPtr.Zero;
				}

				if (dataFlags != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(dataFlags);
					dataFlags = IntPtr.Zero;
				}

				if (active != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(active);
					active = IntPtr.Zero;
				}

				if (percentDeadband != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(percentDeadband);
					percentDeadband = IntPtr.Zero;
				}

				if (timeBias != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(timeBias);
					timeBias = IntPtr.Zero;
				}

				if (name != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(name);
					name = IntPtr.Zero;
				}
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Makes the same SetState call as SuspendUpdates, except that the active-flag block
		/// (dataFlags) holds -1, the COM TRUE value. The group becomes active again, and data
		/// changes flow to OnDataChange.
		/// </summary>
		public void ResumeUpdates()
		{
			tracing.EnterMethod();

			var alive = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(alive, 0, 100);
			var dataFlags = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(dataFlags, 0, -1);
			var active = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(active, 0, 0);
			var percentDeadband = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(percentDeadband, 0, 0);
			var timeBias = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(timeBias, 0, 0);
			var name = Marshal.AllocCoTaskMem(4);
			Marshal.WriteInt32(name, 0, handleAdminGroup);
			{
				try
				{
					if (groupStateMgt != null)
					{
						tracing.WriteIf("OPC", "IOPCGroupStateMgt.SetState (Active = -1)");
						groupStateMgt.SetState(alive, out _, dataFlags, active, percentDeadband, timeBias, name);
						tracing.WriteIf("OPC", "IOPCGroupStateMgt.SetState finished");
					}
				}
				catch (Exception ex)
				{
					tracing.Exception("Error in groupStateMgt.SetState.", ex);
				}

				if (alive != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(alive);
					alive = IntPtr.Zero;
				}

				if (dataFlags != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(dataFlags);
					dataFlags = IntPtr.Zero;
				}

				if (active != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(active);
					active = IntPtr.Zero;
				}

				if (percentDeadband != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(percentDeadband);
					percentDeadband = IntPtr.Zero;
				}

				if (timeBias != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(timeBias);
					timeBias = IntPtr.Zero;
				}

				if (name != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(name);
					name = IntPtr.Zero;
				}
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Pre-increments under the item-map lock, so concurrent callers each get a distinct
		/// handle; the first call returns 1.
		/// </summary>
		internal int GetClientHandle()
		{
			lock (itemsByClientHandle)
			{
				clientHandle++;
				return clientHandle;
			}
		}

		/// <summary>
		/// Builds an item ID by appending "pari", then 24575 minus code, then an optional "s" plus
		/// subCode, then "d" plus the data type's number, all with invariant culture. For code 100
		/// the middle part is "pari24475"; with subCode 3 it becomes "pari24475s3". The data type
		/// is printed through a uint cast, so a negative value would appear in its unsigned 32-bit
		/// form.
		/// </summary>
		internal static string GetItemId(string accessPath, int code, int subCode, ItemDataType dataType)
		{
			var pari = 24575 - code;

			if (subCode == 0)
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}pari{1}d{2}", accessPath, pari,
					(uint)(int)dataType);
			}

			return string.Format(CultureInfo.InvariantCulture, "{0}pari{1}s{2}d{3}", accessPath, pari, subCode,
				(uint)(int)dataType);
		}

		/// <summary>
		/// Starts a scan by writing true to the scan item, then polls the completion item until it
		/// reads nonzero, a read fails or the retry limit is hit. A failed write returns false with
		/// its error. A completion item that cannot be added counts as success, so the caller still
		/// reads the scan result.
		/// </summary>
		private IResult<IChannel, bool> ScanBus()
		{
			tracing.EnterMethod();

			string idScanBus;
			string idBusScanned;

			// Example: the ADS Ethercat server with ScanPath "Bus1" uses "Bus1/Scan" and
			// "Bus1/Scanned"; the tunnel server with "T1" uses "T1.DS_ScanBus" and
			// "T1.DS_BusScanned"; otherwise the bare IDs are used.
			if (Name == "Lanrovel OPC ADS Ethercat Server" && !string.IsNullOrEmpty(ScanPath))
			{
				idScanBus = $"{ScanPath}/Scan";
				idBusScanned = $"{ScanPath}/Scanned";
			}
			else if (Name == "Lanrovel Digitec OPC Tunnel" && !string.IsNullOrEmpty(ScanPath))
			{
				idScanBus = $"{ScanPath}.{ItemIdScanBus}";
				idBusScanned = $"{ScanPath}.{ItemIdBusScanned}";
			}
			else
			{
				idScanBus = ItemIdScanBus;
				idBusScanned = ItemIdBusScanned;
			}

			// The scan item is written through the adapter with a fresh client handle and is not
			// added to this channel's group here.
			var itemDefinitionScanBus = new OpcItemDefinition(GetClientHandle(), idScanBus, ItemDataType.Boolean, false);
			var resultScanBus = OpcAdapter.Write(this, itemDefinitionScanBus, true);

			if (resultScanBus.HasError)
			{
				return new Result<IChannel, bool>(this, false, resultScanBus.ErrorObject);
			}

			// The completion item is added to the group directly, because ReadItems needs its
			// server handle; it is removed again after polling.
			var itemGetTelegramsArray = new List<OpcItemDefinition> { new OpcItemDefinition(GetClientHandle(), idBusScanned, ItemDataType.Boolean, false) };
			var itemGetTelegramsArrayResult = AddItems(itemGetTelegramsArray);
			var itemGetTelegrams = itemGetTelegramsArrayResult[0];

			if (itemGetTelegrams.HasError)
			{
				return new Result<IChannel, bool>(this, true, null);
			}

			var item = (OpcItem)itemGetTelegrams.ResultObject;
			var counter = 0;
			// Each pass reads from the device. After 51 zero reads the counter reaches 51 and the
			// loop gives up, so there are at most 51 reads with 50 pauses of 200 ms, about 10
			// seconds plus read time.
			while (true)
			{
				var result = ReadItems(new Collection<OpcItem> { item })[0];

				if (result.HasError || Convert.ToInt32(result.ResultObject) != 0)
				{
					break;
				}

				counter++;

				// It may happen that scanning does not finish.
				// In this case we should simply finish.
				if (counter > 50)
				{
					break;
				}

				Thread.Sleep(200);
			}

			RemoveItems(new List<OpcItem> { item });

			// Success is reported even when polling gave up; the result item read afterwards
			// decides what was found.
			var result2 = new Result<IChannel, bool>(this, true, null);
			tracing.LeaveMethod(result2);
			return result2;
		}

		/// <summary>
		/// Reads the scan-result text through the adapter and turns each ';'-separated access path
		/// into a connection. Paths are prefixed with ScanPath and its separator for the ADS
		/// Ethercat and tunnel servers. Returns null when the read fails or the value is not a
		/// string, which makes the caller browse instead. Returns an empty list for empty text or
		/// text starting with "abort" in any letter case.
		/// </summary>
		private List<IConnection> ReadScanResultItem()
		{
			tracing.EnterMethod();

			string namePrefix;
			string itemId;

			if (Name == "Lanrovel OPC ADS Ethercat Server" && !string.IsNullOrEmpty(ScanPath))
			{
				namePrefix = ScanPath + "/";
				itemId = string.Format("{0}/{1}", ScanPath, ItemIdBusScanResult);
			}
			else if (Name == "Lanrovel Digitec OPC Tunnel" && !string.IsNullOrEmpty(ScanPath))
			{
				namePrefix = ScanPath + ".";
				itemId = string.Format("{0}.{1}", ScanPath, ItemIdBusScanResult);
			}
			else
			{
				namePrefix = "";
				itemId = ItemIdBusScanResult;
			}

			var itemDefinition = new OpcItemDefinition(GetClientHandle(), itemId, ItemDataType.AsciiText, false);
			var result = OpcAdapter.Read(this, itemDefinition);

			if (result.HasError)
			{
				return null;
			}

			var discoveredAccessPaths = result.ResultObject as string;

			if (discoveredAccessPaths == null)
			{
				return null;
			}

			var found = new List<IConnection>();
			var accessPaths = new List<string>();

			if (string.IsNullOrEmpty(discoveredAccessPaths) || discoveredAccessPaths.StartsWith("abort", StringComparison.InvariantCultureIgnoreCase))
			{
				return found;
			}

			// Duplicates are dropped by full name: "a;b;a" with the tunnel prefix "T1." yields the
			// connections "T1.a" and "T1.b".
			foreach (var accessPath in discoveredAccessPaths.Split(';'))
			{
				var name = namePrefix + accessPath;

				if (!accessPaths.Contains(name))
				{
					found.Add(CreateConnection(name));
					accessPaths.Add(name);
				}

			}

			tracing.LeaveMethod(found);
			return found;
		}

		/// <summary>
		/// The browse position is state held by the server session, so the order of
		/// ChangeBrowsePosition calls here and in BrowseForDevices matters. This moves to the root
		/// and, for the ADS Ethercat and tunnel servers with a ScanPath, walks down one branch per
		/// path segment, so the search starts there. For "A/B" on the ADS server the position goes
		/// root, A, B; the descent stops early when a level returns no branch enumerator.
		/// </summary>
		private List<IConnection> BrowseNamespace()
		{
			tracing.EnterMethod();

			var found = new List<IConnection>();

			tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition OPC_BROWSE_TO ''");
			browse.ChangeBrowsePosition(OPCBROWSEDIRECTION.OPC_BROWSE_TO, "");
			tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition finished");

			if (Name == "Lanrovel OPC ADS Ethercat Server" || Name == "Lanrovel Digitec OPC Tunnel")
			{
				if (!string.IsNullOrEmpty(ScanPath))
				{
					string[] paths;

					if (Name == "Lanrovel OPC ADS Ethercat Server")
					{
						paths = ScanPath.Split(new[] { '/' });
					}
					else
					{
						paths = ScanPath.Split(new[] { '.' });
					}

					foreach (var path in paths)
					{
						tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.BrowseOPCItemIDs");
						browse.BrowseOPCItemIDs(OPCBROWSETYPE.OPC_BRANCH, "", 0, 0, out var enumString);
						tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.BrowseOPCItemIDs finished");

						if (enumString == null)
						{
							break;
						}

						tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition");
						browse.ChangeBrowsePosition(OPCBROWSEDIRECTION.OPC_BROWSE_DOWN, path);
						tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition finished");
					}
				}
			}

			BrowseForDevices(found, true);

			tracing.LeaveMethod(found);
			return found;
		}

		/// <summary>
		/// Searches the current browse position and below for devices; a device is any node with a
		/// leaf whose name ends in DS_VENDORNAME. At most one connection is added per node.
		/// Branches are skipped only when descend is false and this node is no device. Children are
		/// called with descend set to !isDevice, so the search runs through all non-device nodes,
		/// while below a device it continues only through further devices.
		/// </summary>
		private void BrowseForDevices(ICollection<IConnection> connections, bool descend)
		{
			tracing.EnterMethod(connections, descend);

			var isDevice = false;

			tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.BrowseOPCItemIDs");
			browse.BrowseOPCItemIDs(OPCBROWSETYPE.OPC_LEAF, "", 0, 0, out var leafEnum);
			tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.BrowseOPCItemIDs finished");

			if (leafEnum != null)
			{
				while (true)
				{
					var leafNames = new string[1];
					// Fetches one name per call; fetched below 1 means the enumeration is
					// exhausted.
					leafEnum.RemoteNext(1, leafNames, out var fetched);

					if (fetched < 1)
					{
						break;
					}

					if (!leafNames[0].EndsWith("DS_VENDORNAME", StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}

					tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.GetItemID (Name = {0})", leafNames[0]);
					browse.GetItemID(leafNames[0], out var itemId);
					tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.GetItemID finished (ItemId = {0})", itemId);

					isDevice = true;

					// Remove leaf (DS_VENDORNAME).
					var length = itemId.Length - 13;
					// 13 is the length of "DS_VENDORNAME", so the ID keeps its trailing separator:
					// "Bus.Dev1.DS_VENDORNAME" (22 characters) becomes "Bus.Dev1." (9 characters).
					var id = itemId.Substring(0, length);

					connections.Add(CreateConnection(id));
					break;
				}
			}

			if (leafEnum != null)
			{
				Marshal.ReleaseComObject(leafEnum);
			}

			if (!descend && !isDevice)
			{
				tracing.LeaveMethod();
				return;
			}

			tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.BrowseOPCItemIDs");
			browse.BrowseOPCItemIDs(OPCBROWSETYPE.OPC_BRANCH, "", 0, 0, out var branchEnum);
			tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.BrowseOPCItemIDs finished");

			if (branchEnum != null)
			{
				while (true)
				{
					const int count = 1;
					var names = new string[count];
					branchEnum.RemoteNext(count, names, out var length);

					if (length < 1)
					{
						break;
					}

					tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition");
					browse.ChangeBrowsePosition(OPCBROWSEDIRECTION.OPC_BROWSE_DOWN, names[0]);
					tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition finished");

					BrowseForDevices(connections, !isDevice);

					tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition");
					// Stepping back up after each recursive call leaves the position at this node
					// for the next branch name from the same enumerator.
					browse.ChangeBrowsePosition(OPCBROWSEDIRECTION.OPC_BROWSE_UP, "");
					tracing.WriteIf("OPC", "IOPCBrowseServerAddressSpace.ChangeBrowsePosition finished");
				}
			}

			if (branchEnum != null)
			{
				Marshal.ReleaseComObject(branchEnum);
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Converts each definition to an OPCITEMDEF, adds all of them in one server call, and
		/// returns one result per definition in the same order. The server's OPCITEMRESULT array is
		/// read by hand with a 20-byte stride: server handle at offset 0, canonical type at 4,
		/// access rights at 8, blob size at 12, blob pointer at 16. Afterwards, any nonzero
		/// per-item error code replaces that position's result with an error result.
		/// </summary>
		public Collection<IResult<IItemDefinition, IItem>> AddItems(IList<OpcItemDefinition> itemDefinitions)
		{
			tracing.EnterMethod(itemDefinitions);

			var items = new Collection<IResult<IItemDefinition, IItem>>();
			var opcItemDefinitions = new OPCITEMDEF[itemDefinitions.Count];

			for (var index = 0; index < itemDefinitions.Count; index++)
			{
				var itemDefinition = itemDefinitions[index];
				opcItemDefinitions[index] = itemDefinition.GetOpcStructure();
			}

			IntPtr errorArray;

			// Holding the lock across the server call and the map updates means a lookup from
			// another thread in OnDataChange waits until every item of this batch is stored.
			lock (itemsByClientHandle)
			{
				tracing.WriteIf("OPC", "IOPCItemMgt.AddItems (Count = {0})", opcItemDefinitions.Length);
				adminGroup.AddItems(opcItemDefinitions.Length, opcItemDefinitions, out var results, out errorArray);
				tracing.WriteIf("OPC", "IOPCItemMgt.AddItems finished");

				var offset = 0;

				if (results != IntPtr.Zero)
				{
					for (var index = 0; index < opcItemDefinitions.Length; index++)
					{
						var opcResult = new OPCITEMRESULT
						{
							hServer = Marshal.ReadInt32(results, offset),
							vtCanonicalDataType = Marshal.ReadInt16(results, offset + 4),
							dwAccessRights = Marshal.ReadInt32(results, offset + 8),
							dwBlobSize = Marshal.ReadInt32(results, offset + 12),
							pBlob = Marshal.ReadIntPtr(results, offset + 16)
						};

						offset += 20;

						var itemDefinition = itemDefinitions[index];
						var item = new OpcItem(itemDefinition, opcResult);
						IResult<IItemDefinition, IItem> itemResult =
							new Result<IItemDefinition, IItem>(itemDefinition, item, null);
						items.Add(itemResult);

						// Dictionary.Add throws on a duplicate key, so each definition needs a
						// client handle that is not already in use, as GetClientHandle provides.
						itemsByClientHandle.Add(item.ClientHandle, item);
					}

					Marshal.FreeCoTaskMem(results);
				}
			}

			if (errorArray != IntPtr.Zero)
			{
				for (var i = 0; i < opcItemDefinitions.Length; i++)
				{
					// Error codes are 4-byte values in definition order, so entry i matches
					// items[i].
					var errorCode = Marshal.ReadInt32(errorArray, i * 4);

					if (errorCode != 0)
					{
						items[i] = new Result<IItemDefinition, IItem>(itemDefinitions[i], null, errorCode);
					}
				}

				Marshal.FreeCoTaskMem(errorArray);
			}

			tracing.LeaveMethod(items);
			return items;
		}

		/// <summary>
		/// Drops each item from the handle map before removing it on the server, so data changes
		/// still arriving for these handles are ignored by OnDataChange. The per-item errors the
		/// server returns are freed without being examined.
		/// </summary>
		public void RemoveItems(ICollection<OpcItem> items)
		{
			tracing.EnterMethod(items);

			var serverHandles = new int[items.Count];
			var index = 0;

			IntPtr errorArray;

			lock (itemsByClientHandle)
			{
				foreach (var item in items)
				{
					serverHandles[index] = item.ServerHandle;
					index++;
					itemsByClientHandle.Remove(item.ClientHandle);
				}

				tracing.WriteIf("OPC", "IOPCItemMgt.RemoveItems (Count = {0})", serverHandles.Length);
				adminGroup.RemoveItems(serverHandles.Length, serverHandles, out errorArray);
				tracing.WriteIf("OPC", "IOPCItemMgt.RemoveItems finished");
			}

			if (errorArray != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(errorArray);
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Reads all items in one synchronous call with OPC_DS_DEVICE, which in OPC DA reads from
		/// the device rather than the server cache. A result object is created for every item
		/// before the call, so the output has one entry per input in the same order. An empty input
		/// returns without calling the server.
		/// </summary>
		public Collection<IResult<IItem, object>> ReadItems(Collection<OpcItem> items)
		{
			tracing.EnterMethod(items);

			var results = new Collection<IResult<IItem, object>>();

			if (items.Count == 0)
			{
				tracing.LeaveMethod(results);
				return results;
			}

			var serverHandles = new int[items.Count];

			for (var count = 0; count < items.Count; count++)
			{
				serverHandles[count] = items[count].ServerHandle;
				results.Add(new OpcReadItemResult(items[count]));
			}

			IntPtr resultArrayVariants, resultArrayErrors;
			tracing.WriteIf("OPC", "IOPCSyncIO.Read (Count = {0})", serverHandles.Length);
			syncIo.Read(OPCDATASOURCE.OPC_DS_DEVICE, serverHandles.Length, serverHandles, out resultArrayVariants, out resultArrayErrors);
			tracing.WriteIf("OPC", "IOPCSyncIO.Read finished");

			var resultingItemState = new OPCITEMSTATE[serverHandles.Length];

			if (resultArrayVariants != IntPtr.Zero)
			{
				for (var count = 0; count < serverHandles.Length; count++)
				{
					resultingItemState[count] =
						new OPCITEMSTATE();
					// Each item state occupies 32 bytes, with its VARIANT at offset 16; for the
					// third item (count 2) the state starts 64 bytes into the block and its value
					// at 80.
					var pData = IntPtr.Add(resultArrayVariants, 32 * count);
					resultingItemState[count].hClient =
						Marshal.ReadInt32(pData, 0);
					resultingItemState[count].ftTimeStamp.dwHighDateTime =
						Marshal.ReadInt32(pData, 4);
					resultingItemState[count].ftTimeStamp.dwLowDateTime =
						Marshal.ReadInt32(pData, 8);
					resultingItemState[count].wQuality =
						Marshal.ReadInt16(pData, 12);
					resultingItemState[count].wReserved =
						Marshal.ReadInt16(pData, 14);

					var pUnknown = IntPtr.Add(pData, 16);
					// The VARIANT is copied into a managed object, then VariantClear frees what
					// the server allocated inside it before the array block itself is freed below.
					resultingItemState[count].vDataValue = Marshal.GetObjectForNativeVariant(pUnknown);
					VariantClear(pUnknown);

					var readResult = (OpcReadItemResult)results[count];
					readResult.ResultObject = resultingItemState[count].vDataValue;
					readResult.SetQuality(resultingItemState[count].wQuality);
				}

				Marshal.FreeCoTaskMem(resultArrayVariants);
			}

			if (resultArrayErrors != IntPtr.Zero)
			{
				// Every entry gets the result of GetErrorObject, which is null for a zero code
				// with good quality, so successful reads end with no error object.
				for (var count = 0; count < serverHandles.Length; count++)
				{
					var readItemVariantError = (OpcReadItemResult)results[count];
					readItemVariantError.ErrorObject = GetErrorObject(readItemVariantError.OpcItem,
						Marshal.ReadInt32(resultArrayErrors, count * 4), readItemVariantError.Quality);
				}

				Marshal.FreeCoTaskMem(resultArrayErrors);
			}

			tracing.LeaveMethod(results);
			return results;
		}

		/// <summary>
		/// Releases semaphoreWrite while a write holds it, which ends the wait loop in WriteItems;
		/// the token source created here is cancelled and the field cleared again within this call.
		/// </summary>
		public void Abort()
		{
			cancelWriteOperationTokenSource = new CancellationTokenSource();
			cancelWriteOperationTokenSource.Cancel();
			cancelWriteOperationTokenSource = null;
			if (semaphoreWrite.CurrentCount == 0)
			{
				semaphoreWrite.Release();
			}
		}

		/// <summary>
		/// Issues one asynchronous write for all items and blocks until the semaphore is given
		/// back: by OnWriteComplete, by Abort, by an exception from Write, or at once when every
		/// item was rejected. The results come from the per-item codes of the Write call itself,
		/// not from the completion callback.
		/// </summary>
		public Collection<IResult<IItem, bool>> WriteItems(IDictionary<OpcItem, object> itemValues)
		{
			tracing.EnterMethod(itemValues);

			var items = new List<OpcItem>(itemValues.Keys);
			var serverHandles = new int[itemValues.Count];
			var values = new object[itemValues.Count];

			for (var i = 0; i < items.Count; i++)
			{
				var item = items[i];
				serverHandles[i] = item.ServerHandle;
				values[i] = itemValues[item];
			}
			IntPtr resultArray;

			tracing.WriteIf("OPC", "IOPCSyncIO.Write (Count = {0})", serverHandles.Length);

			// The transaction ID is drawn atomically before waiting, so concurrent callers never
			// share one.
			var nextTransactionId = Interlocked.Increment(ref transactionId);
			// Blocks while an earlier write still holds the semaphore, so writes go out one at a
			// time.
			semaphoreWrite.Wait();
			int cancelId;
			try
			{
				asyncIo.Write(serverHandles.Length, serverHandles, values, nextTransactionId, out cancelId, out resultArray);
			}
			catch
			{
				if (semaphoreWrite.CurrentCount == 0)
				{
					semaphoreWrite.Release();
				}
				throw;
			}

			// When every item is rejected, the release has to happen here, because the loop below
			// ends only once the count is back to 1.
			if (resultArray != IntPtr.Zero && AllItemsFailed(resultArray, serverHandles.Length) && semaphoreWrite.CurrentCount == 0)
			{
				semaphoreWrite.Release();
			}

			// Spins without sleeping until the semaphore is released. If the cancellation source
			// is set and cancelled at that moment, the write is cancelled on the server and an
			// empty collection is returned.
			while (semaphoreWrite.CurrentCount == 0)
			{
				if (cancelWriteOperationTokenSource != null && cancelWriteOperationTokenSource.IsCancellationRequested)
				{
					asyncIo.Cancel2(cancelId);
					return new Collection<IResult<IItem, bool>>();
				}
			}

			tracing.WriteIf("OPC", "IOPCSyncIO.Write finished");

			var results = new Collection<IResult<IItem, bool>>();

			if (resultArray != IntPtr.Zero)
			{
				for (var count = 0; count < serverHandles.Length; count++)
				{
					var error = Marshal.ReadInt32(resultArray, count * 4);
					var item = items[count];

					if (error != 0)
					{
						// Quality 192 counts as good in IsBadQuality, so the error text depends on
						// the error code alone.
						results.Add(new Result<IItem, bool>(item, false, GetErrorObject(item, error, (short)192)));
					}
					else
					{
						results.Add(new Result<IItem, bool>(item, true, null));
					}
				}

				Marshal.FreeCoTaskMem(resultArray);
			}
			else
			{
				// Without a per-item array, every item is reported as written.
				foreach (var item in items)
				{
					results.Add(new Result<IItem, bool>(item, true, null));
				}
			}

			tracing.LeaveMethod(results);
			return results;
		}

		/// <summary>
		/// Each reported client handle is looked up under the item-map lock. Unknown handles, such
		/// as items already removed, are skipped, as are values still waiting for initial data. A
		/// value is attached only when GetErrorObject finds no error. All remaining results go out
		/// in one adapter event, even when none remain.
		/// </summary>
		void IOPCDataCallback.OnDataChange(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror, int dwCount, int[] phClientItems,
			object[] pvValues, short[] pwQualities, OpcRcw.Da.FILETIME[] pftTimeStamps, int[] pErrors)
		{
			tracing.EnterMethod(dwTransid, hGroup, hrMasterquality, hrMastererror, dwCount, phClientItems, pvValues,
				pwQualities, pftTimeStamps, pErrors);

			// The whole callback is dropped when hrMasterquality passes the
			// waiting-for-initial-data test; a value of 0 gives (0 & 60) = 0, not 32, so it goes
			// on.
			if (IsWaitingForInitialData(hrMasterquality))
			{
				tracing.LeaveMethod();
				return;
			}

			var results = new List<IResult<IItem, object>>(dwCount);
			for (var i = 0; i < dwCount; ++i)
			{
				OpcItem item;

				lock (itemsByClientHandle)
				{
					if (!itemsByClientHandle.TryGetValue(phClientItems[i], out item))
					{
						continue;
					}
				}

				// A quality of 32 on one item skips just that item.
				if (IsWaitingForInitialData(pwQualities[i]))
				{
					continue;
				}

				var result = new OpcReadItemResult(item);
				result.SetQuality(pwQualities[i]);
				var error = GetErrorObject(item, pErrors[i], pwQualities[i]);
				if (error != null)
				{
					result.ErrorObject = error;
				}
				// Items with an error or bad quality keep ResultObject unset, so consumers see the
				// error object instead of a value.
				if (!result.HasError)
				{
					result.ResultObject = pvValues[i];
				}

				results.Add(result);
				tracing.Debug("Result: {0}", result);
			}

			OpcAdapter.FireOnDataChange(new OnDataChangeEventArgs(this, new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItem, object>>(results)));

			tracing.LeaveMethod();
		}

		void IOPCDataCallback.OnReadComplete(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror, int dwCount,
			int[] phClientItems, object[] pvValues, short[] pwQualities, OpcRcw.Da.FILETIME[] pftTimeStamps, int[] pErrors)
		{
			tracing.EnterMethod(dwTransid, hGroup, hrMasterquality, hrMastererror, dwCount, phClientItems, pvValues,
				pwQualities, pftTimeStamps, pErrors);
			tracing.LeaveMethod();
		}

		/// <summary>
		/// Releases the semaphore taken by WriteItems, ending its wait loop; the per-item errors
		/// here are only traced, because WriteItems reports the codes from the Write call.
		/// </summary>
		void IOPCDataCallback.OnWriteComplete(int dwTransid, int hGroup, int hrMastererr, int dwCount,
			int[] pClienthandles, int[] pErrors)
		{
			if (semaphoreWrite.CurrentCount == 0)
			{
				semaphoreWrite.Release();
			}
			tracing.EnterMethod(dwTransid, hGroup, hrMastererr, dwCount, pClienthandles, pErrors);
			tracing.LeaveMethod();
		}

		void IOPCDataCallback.OnCancelComplete(int dwTransid, int hGroup)
		{
			tracing.EnterMethod(dwTransid, hGroup);
			tracing.LeaveMethod();
		}

		/// <summary>
		/// True when every 4-byte code is nonzero, and also for zero items; for the codes {5, 0, 7}
		/// it returns false at the second entry.
		/// </summary>
		private static bool AllItemsFailed(IntPtr errors, int count)
		{
			for (var i = 0; i < count; i++)
			{
				if (Marshal.ReadInt32(errors, i * 4) == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A quality whose bits 2 to 5 (mask 60) equal 32 marks a value still waiting for initial
		/// data. Example: 32 gives 32, true; 192 gives 0, false; 36 gives 36, false.
		/// </summary>
		private static bool IsWaitingForInitialData(int quality)
		{
			const int IISmask = 60;
			const int IIScoldStart = 32;

			if ((quality & IISmask) == IIScoldStart)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds a connection only once. For the tunnel server its access path is also added to the
		/// tunnel configuration, keeping both in step.
		/// </summary>
		internal virtual void RegisterConnection(OpcConnection connection)
		{
			tracing.EnterMethod(connection);

			if (!activeConnections.Contains(connection))
			{
				activeConnections.Add(connection);

				if (Name == "Lanrovel Digitec OPC Tunnel")
				{
					opcTunnelConfiguration.AddConnection(connection.AccessPath);
				}
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Counterpart of RegisterConnection; removing a connection that was never registered does
		/// nothing.
		/// </summary>
		internal void UnregisterConnection(OpcConnection connection)
		{
			tracing.EnterMethod(connection);

			if (activeConnections.Contains(connection))
			{
				activeConnections.Remove(connection);

				if (Name == "Lanrovel Digitec OPC Tunnel")
				{
					opcTunnelConfiguration.RemoveConnection(connection.AccessPath);
				}
			}

			tracing.LeaveMethod();
		}

		/// <summary>
		/// Formats as "name (progId)" with invariant culture.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, progId);
		}

		/// <summary>
		/// Returns null for a zero code with good quality. Otherwise it tries item properties to
		/// get an error class and code for the error text manager. It falls back to
		/// GetOpcErrorObject when that query is not possible or returns no block.
		/// </summary>
		private object GetErrorObject(OpcItem item, int error, short quality)
		{
			tracing.EnterMethod(item, error, quality);

			if (error == 0 && !IsBadQuality(quality))
			{
				tracing.LeaveMethod(null);
				return null;
			}

			// Falls back when the properties interface is gone, no item is given, or an earlier
			// property query threw.
			if (itemProperties == null || item == null || !lanrovelErrorSupported)
			{
				var retErrorObject = GetOpcErrorObject(error, quality);
				tracing.LeaveMethod(retErrorObject);
				return retErrorObject;
			}

			var values = IntPtr.Zero;
			var errors = IntPtr.Zero;

			try
			{
				tracing.WriteIf("OPC", "IOPCItemProperties.GetItemProperties");
				// Queries the properties with IDs 5103 and 5104 of the item in one call; the code
				// reads the first VARIANT at the start of the block as the error code and the
				// second, 16 bytes later, as the error class.
				itemProperties.GetItemProperties(item.Id, 2, new[] { 5103, 5104 }, out values, out errors);
				tracing.WriteIf("OPC", "IOPCItemProperties.GetItemProperties finished");
			}
			catch (Exception exception)
			{
				tracing.Exception("GetItemProperties failed!", exception);
				// After one failure, this object never tries the query again.
				lanrovelErrorSupported = false;
			}

			if (errors != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(errors);
			}

			if (values != IntPtr.Zero)
			{
				var errorCodeAddr = values;
				var errorCode = Marshal.GetObjectForNativeVariant(errorCodeAddr);
				VariantClear(errorCodeAddr);

				var errorClassAddr = new IntPtr(values.ToInt32() + 16);
				var errorClass = Marshal.GetObjectForNativeVariant(errorClassAddr);
				VariantClear(errorClassAddr);

				Marshal.FreeCoTaskMem(values);

				uint errorClassCode;
				uint errorCodeCode;
				// Both values are converted according to the runtime type of the code value. int
				// and uint are unboxed directly, and anything else goes through Convert.ToUInt32.
				// An int of -1 becomes 4294967295 through the unchecked cast.
				if (errorCode is int)
				{
					errorClassCode = (uint)(int)errorClass;
					errorCodeCode = (uint)(int)errorCode;
				}
				else if (errorCode is uint)
				{
					errorClassCode = (uint)errorClass;
					errorCodeCode = (uint)errorCode;
				}
				else
				{
					errorClassCode = Convert.ToUInt32(errorClass);
					errorCodeCode = Convert.ToUInt32(errorCode);
				}

				var retObject = GetErrorObject(errorClassCode, errorCodeCode);
				tracing.LeaveMethod(retObject);
				return retObject;
			}

			var result = GetOpcErrorObject(error, quality);
			tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// A nonzero error code takes priority over quality. Without an error text manager, the
		/// code is printed in 8 hex digits (42 gives "OPCError 0000002A") or the quality in at
		/// least 4 (64 gives "OPCBadQuality 0040"). With a manager, the OPC error class is used
		/// with the code, or with 1 for bad quality. A zero code with good quality gives
		/// "OPCError".
		/// </summary>
		private object GetOpcErrorObject(int error, short quality)
		{
			tracing.EnterMethod(error, quality);

			object ret;
			if (error != 0)
			{
				var errorTextManager = CommunicationAdapterOpc.ErrorTextManager;

				if (errorTextManager == null)
				{
					ret = string.Format(CultureInfo.InvariantCulture, "OPCError {0:X8}", error);
				}
				else
				{
					ret = errorTextManager.GetErrorObject(errorTextManager.ErrorClassOpc, (uint)error);
				}
			}
			else if (IsBadQuality(quality))
			{
				var errorTextManager = CommunicationAdapterOpc.ErrorTextManager;

				if (errorTextManager == null)
				{
					ret = string.Format(CultureInfo.InvariantCulture, "OPCBadQuality {0:X4}", quality);
				}
				else
				{
					ret = errorTextManager.GetErrorObject(errorTextManager.ErrorClassOpc, Convert.ToUInt32(1 /* bad quality */));
				}
			}
			else
			{
				ret = "OPCError";
			}

			tracing.LeaveMethod(ret);
			return ret;
		}

		/// <summary>
		/// Looks up class and code in the error text manager; without one, it formats the
		/// unknown-error resource text with both numbers in hex, so class 3 and code 10 give "...
		/// (0x3 / 0xA)".
		/// </summary>
		private object GetErrorObject(uint errorClass, uint errorCode)
		{
			tracing.EnterMethod(errorClass, errorCode);

			object ret;

			var errorTextManager = CommunicationAdapterOpc.ErrorTextManager;
			if (errorTextManager == null)
			{
				ret = string.Format(CultureSettings.RegionalSettings,
					"{0} (0x{1:X} / 0x{2:X})",
					Resources.UnknownError,
					errorClass, errorCode);
			}
			else
			{
				ret = errorTextManager.GetErrorObject(errorClass, errorCode);
			}

			tracing.LeaveMethod(ret);
			return ret;
		}

		/// <summary>
		/// Uses GetLocaleID as a probe, and any exception marks the server not operational. Returns
		/// whether IsOperational changed, not the state itself. When not open, it returns false and
		/// leaves IsOperational as it was.
		/// </summary>
		public bool CheckState()
		{
			tracing.EnterMethod();

			if (!IsOpen)
			{
				tracing.LeaveMethod(false);
				return false;
			}

			var isOperational = true;

			//Check server state
			try
			{
				tracing.WriteIf("OPC", "IOPCCommon.GetLocaleID");
				common.GetLocaleID(out _);
				tracing.WriteIf("OPC", "IOPCCommon.GetLocaleID finished");
			}
			catch (Exception ex)
			{
				tracing.Exception(ex);
				isOperational = false;
			}

			var stateChanged = isOperational != IsOperational;
			IsOperational = isOperational;

			tracing.LeaveMethod(stateChanged);
			return stateChanged;
		}

		/// <summary>
		/// Every connection found by scanning or browsing is created here, bound to this channel
		/// under the given ID.
		/// </summary>
		internal virtual OpcConnection CreateConnection(string connectionId)
		{
			tracing.EnterMethod(connectionId);
			var result = new OpcConnection(this, connectionId);
			tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Returns if quality value is not "Good" or "GoodLocalOverride".
		/// </summary>
		/// <param name="quality"> Data quality </param>
		/// <returns> True, quality value is not "Good" or "GoodLocalOverride" </returns>
		private static bool IsBadQuality(short quality)
		{
			// Examples: 192 and 216 have bit 32 clear and both top bits set, so they are not bad;
			// 64 and 0 are bad; any value with bit 32 set, such as 96, returns false at this first
			// test.
			if ((quality & 32) != 0)
			{
				return false;
			}
			if ((quality & 192) != 192) //Quality not good
			{
				return true;
			}
			return false;
		}
	}
}
