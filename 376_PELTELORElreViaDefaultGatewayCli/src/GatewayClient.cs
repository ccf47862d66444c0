/*
 * Declares the managed side of the native gateway client: its result codes, the structs and
 * callback delegate whose sequential layouts must match the native ones, and the GatewayClient
 * singleton through which calls reach the native library. Initialize starts the native client once
 * under a static lock and reads its interface version, and Shutdown ends it under the same lock.
 * The instance methods forward to the static imports of GatewayClientDll and turn each native
 * return value into ERROR. Asynchronous work runs in Begin/End pairs that share one ASYNCRESULT,
 * passed by reference, which carries the user value, the completion callback and the request id.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Result codes of the native gateway client. Only the names are used by this assembly; the
	/// numbers are the ones the native library of this installation returns.
	/// </summary>
	public enum ERROR : int
	{
		/// <summary>
		/// OK, ERR_OK and GWERR_SUCCESS share 0, so a test against any one of them also matches the
		/// others. When such a value is turned into text, .NET may return any of the equal names.
		/// </summary>
		OK = 0,
		ERR_OK = 0,
		GWERR_SUCCESS = 0,
		/// <summary>
		/// PENDING and ERR_PENDING share 1 in the same way. RUN_PENDING is a separate code.
		/// </summary>
		PENDING = 1,
		ERR_PENDING = 1,
		RUN_PENDING = 2,
		INVALID_STATE = 3,
		ERR_ABORTED = 4,
		ERR_NOTCONNECTED = 5,
		ERR_DEVNOTCONNECTED = 6,
		ERR_CONNECTION_CLOSED_BY_PEER = 7,
		ERR_CONNECTION_CLOSED_BY_TARGET = 8,
		ERR_GATEWAY_NOT_FOUND = 9,
		ERR_NO_ROUTE_ON_GATEWAY = 10,
		ERR_OTHER_GATEWAY_NOT_AVAILABLE = 11,
		ERR_NO_FREE_SESSION = 12,
		ERR_INVALID_SESSION_ID = 13,
		ERR_CHECKSUM_ERROR = 14,
		ERR_NET_FAILED = 256,
		ERR_NET_NOT_CONNECTED = 257,
		ERR_NET_MSG_TOOLARGE = 258,
		ERR_NET_NO_ROUTE = 259,
		ERR_NET_TIMEOUT = 260,
		ERR_NET_INVALID_PKG = 261,
		ERR_NET_INVALID_PROTOCOL_ID = 262,
		ERR_CHS_ENCRYPTION_NOT_READY = 396,
		ERR_COMM_CONNECTION_CLOSED_AFTER_SECURE_ERROR = 397,
		ERR_COMM_TLS_UNENCRYPTED_COMM_NOT_SUPPORTED = 398,
		ERR_TLS_GENERAL_ERROR = 1536,
		ERR_TLS_TR_SEND_RECORD_FAILED = 1537,
		ERR_TLS_TR_ENCRYPT_FAILED = 1538,
		ERR_TLS_TR_DECRYPT_FAILED = 1539,
		ERR_TLS_TR_HANDSHAKE_FAILED = 1540,
		ERR_TLS_TR_INVALID_CRYPT_REP = 1541,
		ERR_TLS_TR_INVALID_CRYPT_REQ = 1542,
		ERR_TLS_TR_INVALID_RECV_RECORD_SIZE = 1543,
		/// <summary>
		/// 0x1001 is 4097, so these codes come after the TLS codes, which end at 1543.
		/// </summary>
		GWERR_EXECUTION_FAILED = 0x1001,
		GWERR_COMM_BROKEN_PIPE = 0x1002,
		GWERR_COMM_CLOSED = 0x1003,
		GWERR_NOT_FOUND = 0x1004,
		GWERR_OPERATION_CANCELED = 0x1005,
		GWERR_OPERATION_TIMEOUT = 0x1006,
		GWERR_TIMEOUT = 0x1007,
		GWERR_PACKET_DELAYED = 0x1008,
		GWERR_SSL_ERROR = 0x1009,
	}

	/// <summary>
	/// Completion callback of an asynchronous native call; it gets the ASYNCRESULT that was passed
	/// to the Begin call.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	internal delegate void PFASYNCCALLBACK(ref ASYNCRESULT pAsyncRes);

	/// <summary>
	/// The native handle of one asynchronous operation: the user value, the completion callback
	/// and the id the native side gives the request.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ASYNCRESULT
	{
		/// <summary>
		/// One operation passes this struct by reference to both its Begin call and its End call,
		/// so the native side reads and fills the same struct. The fields must stay in this order
		/// to match the native layout.
		/// </summary>
		public IntPtr pUser;
		/// <summary>
		/// This delegate is marshalled as a function pointer. It must stay referenced for as long
		/// as the native side may call it, or the garbage collector can free it.
		/// </summary>
		public PFASYNCCALLBACK pfCallback;
		public uint ulRequestId;
	}

	/// <summary>
	/// The native layout of a Guid.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct GUID
	{
		public uint Data1;
		public ushort Data2;
		public ushort Data3;
		/// <summary>
		/// The native struct holds these eight bytes inline, not as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] Data4;
	}

	internal static class GUIDConverter
	{
		internal static Guid ToGuid(GUID guid)
		{
			// A struct made with default has a null Data4, which yields eight zero bytes here
			// instead of failing. For example, Data1 0x12345678, Data2 0x9ABC, Data3 0xDEF0 and a
			// null Data4 give 12345678-9abc-def0-0000-000000000000.
			byte[] d = guid.Data4 ?? new byte[8];
			return new Guid(guid.Data1, guid.Data2, guid.Data3, d[0], d[1], d[2], d[3], d[4], d[5], d[6], d[7]);
		}
	}

	/// <summary>
	/// One parameter a driver takes: id, type (a ParamType), name, description and default value.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct PARAMETERDEFINITION
	{
		public uint dwParamId;
		public uint dwType;
		/// <summary>
		/// With CharSet.Unicode and LPWStr, both strings cross as pointers to UTF-16 text.
		/// </summary>
		[MarshalAs(UnmanagedType.LPWStr)]
		public string name;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string description;
		/// <summary>
		/// This field stays a raw pointer and is not marshalled, so whoever reads the definition
		/// decides how to read the value behind it.
		/// </summary>
		public IntPtr pDefaultValue;
	}

	/// <summary>
	/// The parameter definitions of a driver: nNumParams PARAMETERDEFINITIONs in a row at pParams.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PARAMDEFLIST
	{
		public int nNumParams;
		/// <summary>
		/// This points to the first of nNumParams entries laid out back to back. Entry i is at
		/// pParams plus i times the marshalled size of PARAMETERDEFINITION.
		/// </summary>
		public IntPtr pParams;
	}

	/// <summary>
	/// These are channel settings handed by value to BeginOpenChannel2: a communication buffer size
	/// and the channel name as a UTF-16 pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct CHANNELQOS
	{
		public uint dwCommBufferSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string stChannelName;
	}

	/// <summary>
	/// This is node information in the native layout. Sequential layout with default packing puts
	/// padding between the mixed-size fields, so field order and types must stay exactly as they
	/// are.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct GWCLIENTNODEINFO
	{
		public uint TargetType;
		public uint TargetId;
		public uint TargetVersion;
		public uint Flags;
		public uint GwClientGwVersion;
		public short GwRtsNsVersion;
		public byte IntelByteOrder;
		public int RtsMaxChannels;
		public byte BlkDrvType;
		public byte RtsBlkDrvType;
	}

	/// <summary>
	/// The native gateway client library (GWClient.dll) of this process: it is started once by
	/// Initialize and ended by Shutdown, and every call of the gateway connections and channels
	/// goes through this instance.
	/// </summary>
	internal sealed class GatewayClient : GatewayClientDll
	{
		/// <summary>
		/// The instance is created when the type is first used, and the private constructor keeps
		/// it the only one.
		/// </summary>
		private static readonly GatewayClient s_instance = new GatewayClient();
		/// <summary>
		/// The lock is static, so Initialize and Shutdown never overlap.
		/// </summary>
		private static readonly object s_lock = new object();

		/// <summary>
		/// This is not a real library handle. Initialize sets it to 1 as a started flag, and
		/// Shutdown sets it back to zero.
		/// </summary>
		private IntPtr _hLibrary = IntPtr.Zero;
		private ushort _wMajorVersion;
		private ushort _wMinorVersion;

		private GatewayClient()
		{
		}

		internal static GatewayClient Instance
		{
			get { return s_instance; }
		}

		/// <summary>
		/// Not zero while the native library is loaded and started.
		/// </summary>
		internal IntPtr NativeLibraryHandle
		{
			get { return _hLibrary; }
		}

		internal ushort MajorVersion
		{
			get { return _wMajorVersion; }
		}

		internal ushort MinorVersion
		{
			get { return _wMinorVersion; }
		}

		/// <summary>
		/// Starts the native client once and reads its interface version; a second call does nothing.
		/// </summary>
		internal void Initialize()
		{
			lock (s_lock)
			{
				// If the client is already started, the native init does not run a second time.
				if (_hLibrary != IntPtr.Zero)
				{
					return;
				}
				ERROR result = (ERROR)MainClientInit();
				if (result != ERROR.OK)
				{
					Utils.ThrowResultException(result);
				}
				GetInterfaceVersion(out _wMajorVersion, out _wMinorVersion);
				// The flag is set last, so if init or the version read throws, it stays zero and a
				// later Initialize tries again.
				_hLibrary = new IntPtr(1);
			}
		}

		internal void Shutdown()
		{
			lock (s_lock)
			{
				if (_hLibrary == IntPtr.Zero)
				{
					return;
				}
				// The flag is cleared before MainClientExit, so even if the exit call throws, the
				// instance counts as stopped and a second Shutdown does nothing.
				_hLibrary = IntPtr.Zero;
				MainClientExit();
			}
		}

		/// <summary>
		/// The native enumeration calls back during the call, and GC.KeepAlive keeps the delegate
		/// reachable until the call has returned. Each wrapper below hides the static import of the
		/// same name with new and casts its return value to ERROR; codes the enum does not name
		/// pass through as unnamed values.
		/// </summary>
		internal new void EnumCommDrivers(EnumCommDriversCallback pfCallback) { GatewayClientDll.EnumCommDrivers(pfCallback); GC.KeepAlive(pfCallback); }
		/// <summary>
		/// The first variant returns the gateway handle through out. The second also takes an
		/// inactivity timeout and passes the handle by ref. EndConnectToGateway takes the same
		/// ASYNCRESULT that the Begin call filled.
		/// </summary>
		internal new ERROR BeginConnectToGateway(ulong hDriver, int nNumParams, PARAMETER[] pParams, out ulong phGateway, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginConnectToGateway(hDriver, nNumParams, pParams, out phGateway, ref pAsyncRes); }
		internal new ERROR BeginConnectToGateway2(ulong hDriver, int nNumParams, PARAMETER[] pParams, uint ui32GwInactivityTimeout, ref ulong phGateway, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginConnectToGateway2(hDriver, nNumParams, pParams, ui32GwInactivityTimeout, ref phGateway, ref pAsyncRes); }
		internal new ERROR EndConnectToGateway(ref ASYNCRESULT pAsyncResult, ref ulong phGateway) { return (ERROR)GatewayClientDll.EndConnectToGateway(ref pAsyncResult, ref phGateway); }
		internal new ERROR DisconnectFromGateway(ulong hGateway) { return (ERROR)GatewayClientDll.DisconnectFromGateway(hGateway); }
		/// <summary>
		/// None of these wrappers keeps the callback delegate alive after the call returns. A
		/// caller whose native side calls back later must hold the delegate itself until the
		/// operation ends. dwUser is pointer-sized.
		/// </summary>
		internal new ERROR BeginIncrementalResolveAllNodes(ulong hGateway, nuint dwUser, NodeInfoCallback pfCallback, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes(hGateway, dwUser, pfCallback, ref pAsyncRes); }
		internal new ERROR BeginIncrementalResolveAllNodes2(ulong hGateway, nuint dwUser, NodeInfoCallback2 pfCallback2, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes2(hGateway, dwUser, pfCallback2, ref pAsyncRes); }
		internal new ERROR BeginIncrementalResolveAllNodes3(ulong hGateway, uint dwTimeout, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes3(hGateway, dwTimeout, dwUser, pfCallback3, ref pAsyncRes); }
		internal new ERROR EndIncrementalResolveAllNodes(ref ASYNCRESULT pAsyncResult) { return (ERROR)GatewayClientDll.EndIncrementalResolveAllNodes(ref pAsyncResult); }
		/// <summary>
		/// The Adjust calls identify the running operation only by its ASYNCRESULT, not by a
		/// gateway handle.
		/// </summary>
		internal new ERROR AdjustIncrementalResolveAllNodesTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.AdjustIncrementalResolveAllNodesTimeout(dwRemainingTimeout, ref pAsyncRes); }
		internal new ERROR BeginIncrementalResolveName3(string stNodeName, ulong hGateway, uint dwTimeout, int nFinishWithFirstNode, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginIncrementalResolveName3(stNodeName, hGateway, dwTimeout, nFinishWithFirstNode, dwUser, pfCallback3, ref pAsyncRes); }
		internal new ERROR EndIncrementalResolveName(ref ASYNCRESULT pAsyncResult) { return (ERROR)GatewayClientDll.EndIncrementalResolveName(ref pAsyncResult); }
		internal new ERROR AdjustIncrementalResolveNameTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.AdjustIncrementalResolveNameTimeout(dwRemainingTimeout, ref pAsyncRes); }
		internal new ERROR BeginResolveBlockDriverAddress(byte byBlkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, ulong hGateway, nuint dwUser, NodeInfoCallback2 pfCallback, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginResolveBlockDriverAddress(byBlkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, hGateway, dwUser, pfCallback, ref pAsyncRes); }
		internal new ERROR BeginResolveBlockDriverAddress3(byte byBlkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, ulong hGateway, uint dwTimeout, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginResolveBlockDriverAddress3(byBlkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, hGateway, dwTimeout, dwUser, pfCallback3, ref pAsyncRes); }
		internal new ERROR EndResolveBlockDriverAddress(ref ASYNCRESULT pAsyncResult) { return (ERROR)GatewayClientDll.EndResolveBlockDriverAddress(ref pAsyncResult); }
		internal new ERROR AdjustResolveBlockDriverAddressTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.AdjustResolveBlockDriverAddressTimeout(dwRemainingTimeout, ref pAsyncRes); }
		internal new ERROR BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, ulong hGateway, nuint dwUser, NodeInfoCallback2 pfCallback, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginResolveAddress(byAddrComponentLength, byAddress, hGateway, dwUser, pfCallback, ref pAsyncRes); }
		internal new ERROR BeginResolveAddress3(byte byAddrComponentLength, byte[] byAddress, ulong hGateway, uint dwTimeout, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginResolveAddress3(byAddrComponentLength, byAddress, hGateway, dwTimeout, dwUser, pfCallback3, ref pAsyncRes); }
		internal new ERROR EndResolveAddress(ref ASYNCRESULT pAsyncResult) { return (ERROR)GatewayClientDll.EndResolveAddress(ref pAsyncResult); }
		internal new ERROR AdjustResolveAddressTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.AdjustResolveAddressTimeout(dwRemainingTimeout, ref pAsyncRes); }
		internal new ERROR BeginOpenChannel2(ulong hGateway, PEERADDR addrTo, CHANNELQOS qosChannel, out ulong phChannel, out uint pdwCommBufferSize, out byte pbyTargetByteOrder, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginOpenChannel2(hGateway, addrTo, qosChannel, out phChannel, out pdwCommBufferSize, out pbyTargetByteOrder, ref pAsyncRes); }
		internal new ERROR EndOpenChannel(ref ASYNCRESULT pAsyncRes, out ulong phChannel, out uint pdwCommBufferSize, out byte pbyTargetByteOrder) { return (ERROR)GatewayClientDll.EndOpenChannel(ref pAsyncRes, out phChannel, out pdwCommBufferSize, out pbyTargetByteOrder); }
		/// <summary>
		/// Both BeginSendRequest and EndSendRequest take the response PDU by ref, so the native
		/// side can fill it at either step.
		/// </summary>
		internal new ERROR BeginSendRequest(ulong hGateway, ulong hChannel, PDU pduRequest, ref PDU ppduResponse, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginSendRequest(hGateway, hChannel, pduRequest, ref ppduResponse, ref pAsyncRes); }
		internal new ERROR EndSendRequest(ref ASYNCRESULT pAsyncRes, ref PDU ppduResp) { return (ERROR)GatewayClientDll.EndSendRequest(ref pAsyncRes, ref ppduResp); }
		/// <summary>
		/// This reports the progress of a running request through its ASYNCRESULT: a status word, a
		/// scaling factor, and the number of items done out of the total.
		/// </summary>
		internal new ERROR GetRequestStatus(ref ASYNCRESULT pAsyncRes, out ushort pwStatus, out byte pbyScalingFactor, out int pnItemsComplete, out int pnTotalItems) { return (ERROR)GatewayClientDll.GetRequestStatus(ref pAsyncRes, out pwStatus, out pbyScalingFactor, out pnItemsComplete, out pnTotalItems); }
		internal new ERROR BeginCloseChannel(ulong hGateway, ulong hChannel, ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.BeginCloseChannel(hGateway, hChannel, ref pAsyncRes); }
		internal new ERROR EndCloseChannel(ref ASYNCRESULT pAsyncRes) { return (ERROR)GatewayClientDll.EndCloseChannel(ref pAsyncRes); }
	}
}
