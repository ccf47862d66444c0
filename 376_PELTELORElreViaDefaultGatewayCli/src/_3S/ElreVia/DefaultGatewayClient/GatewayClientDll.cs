/*
 * Declares the native entry points of GWClient.dll and the callback delegate shapes that the
 * library calls back on. Together they cover driver enumeration, gateway connection, node
 * resolution, channels and PDU requests. Handles pass from call to call: hDriver from the
 * enumeration callback goes to the connect calls, the hGateway they return goes to resolve,
 * channel and request calls, and hChannel from opening goes to requests and closing. Most Begin
 * calls fill a ref ASYNCRESULT, and the matching End, Adjust or GetRequestStatus call takes that
 * same structure back. The class is abstract and holds only static members, so it serves as a
 * container and is never instantiated.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.GatewayService;

namespace _3S.ElreVia.DefaultGatewayClient
{
	//------------------------------------------------------------------
	// This class provides the managed C# Functions to do prototype calls to the unmanged DLL

	internal abstract class GatewayClientDll
	{
		// Prototypes.
		// Callback delegate called by EnumCommDrivers for all installed communication drivers.
		[DllImport ("GWClient.dll", CharSet = CharSet.Auto)] public static extern void GetInterfaceVersion (out	ushort wMajor, out ushort wMinor) ;

		/// <summary>
		/// GUID and PARAMDEFLIST arrive by reference. pstName is marshaled from a UTF-16 pointer
		/// into a new managed string on each invocation. hDriver is the value later passed to
		/// BeginConnectToGateway or BeginConnectToGateway2.
		/// </summary>
		public delegate void EnumCommDriversCallback ([In] ulong hDriver, [In, MarshalAs(UnmanagedType.Struct)] ref GUID pGuid, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstName, [In, MarshalAs(UnmanagedType.Struct)] ref PARAMDEFLIST pParams,	byte bLast, int nMinPingInterval); 
		/// <summary>
		/// The delegate is marshaled to a native function pointer, so the caller must keep a
		/// managed reference to it for as long as native code may call it; otherwise the garbage
		/// collector can reclaim it.
		/// </summary>
		[DllImport ("GWClient.dll", CharSet = CharSet.Auto)] public static extern void EnumCommDrivers ( EnumCommDriversCallback pfCallback) ;
		/// <summary>
		/// CharSet.Auto affects only string marshaling, so it has no effect on these parameterless
		/// calls.
		/// </summary>
		[DllImport ("GWClient.dll", CharSet = CharSet.Auto)] public static extern int MainClientInit () ;
		[DllImport ("GWClient.dll", CharSet = CharSet.Auto)] public static extern int MainClientExit () ;
		/// <summary>
		/// pParams is passed as a pointer to the first array element, and nNumParams is the only
		/// length the native side receives, so it must not exceed the array length.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginConnectToGateway (ulong hDriver, int nNumParams, [In,MarshalAs(UnmanagedType.LPArray)] PARAMETER[] pParams, out	ulong phGateway, ref ASYNCRESULT pAsyncRes) ;
	     
		/// <summary>
		/// phGateway is passed by ref, so the value written by the Begin call can be passed in and
		/// overwritten here.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int EndConnectToGateway (ref ASYNCRESULT pAsyncResult, ref ulong phGateway) ;
		[DllImport ("GWClient.dll")] public static extern int DisconnectFromGateway (ulong hGateway) ;

		// Callback delegates used by BeginIncrementalResolveAllNodes
		public delegate void NodeInfoCallback ([In] nuint dwUser, [In, MarshalAs(UnmanagedType.Struct)] NODEADDR addrTo,	[In, MarshalAs(UnmanagedType.Struct)] NODEADDR addrParent,	int nMaxChannels, uint dwTargetId, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstNodeName, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstTargetName) ;
		/// <summary>
		/// dwUser is pointer-sized and has the same type as the callback's first parameter. The
		/// delegate must stay referenced until EndIncrementalResolveAllNodes returns.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginIncrementalResolveAllNodes (ulong hGateway, nuint dwUser, NodeInfoCallback pfCallback, ref ASYNCRESULT pAsyncRes);

		/// <summary>
		/// Adds target type and version and device and vendor names, where NodeInfoCallback has a
		/// single target name.
		/// </summary>
		public delegate void NodeInfoCallback2 ([In] nuint dwUser, [In, MarshalAs(UnmanagedType.Struct)] NODEADDR addrTo,	[In, MarshalAs(UnmanagedType.Struct)] NODEADDR addrParent, int nMaxChannels, uint dwTargetType, uint dwTargetId,	uint dwTargetVersion, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstNodeName, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstDeviceName, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstVendorName) ;
		[DllImport ("GWClient.dll")] public static extern int BeginIncrementalResolveAllNodes2 (ulong hGateway, nuint dwUser, NodeInfoCallback2 pfCallback2, ref ASYNCRESULT pAsyncRes);
		/// <summary>
		/// One End declaration here serves both the BeginIncrementalResolveAllNodes and
		/// BeginIncrementalResolveAllNodes2 requests.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int EndIncrementalResolveAllNodes (ref ASYNCRESULT pAsyncResult);
		/// <summary>
		/// The node name is sent as a UTF-16 pointer, and matches are reported through the first
		/// callback form.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginIncrementalResolveName ([MarshalAs(UnmanagedType.LPWStr)] string stNodeName, ulong hGateway, nuint dwUser, NodeInfoCallback pfCallback,	ref ASYNCRESULT pAsyncRes) ;
		[DllImport ("GWClient.dll")] public static extern int EndIncrementalResolveName (ref ASYNCRESULT pAsyncResult) ;
		/// <summary>
		/// NODEADDR and CHANNELQOS are copied by value. The three out values are the same ones
		/// EndOpenChannel returns.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginOpenChannel(ulong hGateway, [MarshalAs(UnmanagedType.Struct)] NODEADDR addrTo, [MarshalAs(UnmanagedType.Struct)] CHANNELQOS qosChannel, out ulong phChannel, out uint pdwCommBufferSize, out byte pbyTargetByteOrder, ref ASYNCRESULT pAsyncRes) ;
		/// <summary>
		/// Same as BeginOpenChannel except that the target is given as a PEERADDR.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginOpenChannel2(ulong hGateway, [MarshalAs(UnmanagedType.Struct)] PEERADDR addrTo, [MarshalAs(UnmanagedType.Struct)] CHANNELQOS qosChannel, out ulong phChannel, out uint pdwCommBufferSize, out byte pbyTargetByteOrder, ref ASYNCRESULT pAsyncRes) ;

		[DllImport ("GWClient.dll")] public static extern int EndOpenChannel(ref ASYNCRESULT pAsyncRes, out ulong phChannel, out uint pdwCommBufferSize, out byte pbyTargetByteOrder) ;
		/// <summary>
		/// The request PDU is passed by value, and the response PDU by ref so native code can fill
		/// it. EndSendRequest takes a ref PDU for the same purpose.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginSendRequest(ulong hGateway, ulong hChannel, PDU pduRequest, ref PDU ppduResponse, ref ASYNCRESULT pAsyncRes) ;
		[DllImport ("GWClient.dll")] public static extern int EndSendRequest(ref ASYNCRESULT pAsyncRes, ref PDU ppduResp) ;
		/// <summary>
		/// Queries a pending request through its ASYNCRESULT, reporting a status, a scaling factor
		/// and completed versus total items.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int GetRequestStatus(ref ASYNCRESULT pAsyncRes, out ushort pwStatus, out byte pbyScalingFactor, out int pnItemsComplete, out int pnTotalItems) ;
		[DllImport ("GWClient.dll")] public static extern int BeginCloseChannel(ulong hGateway, ulong hChannel, ref ASYNCRESULT pAsyncRes) ;
		[DllImport ("GWClient.dll")] public static extern int EndCloseChannel(ref ASYNCRESULT pAsyncRes) ;
		/// <summary>
		/// byAddress is passed as a pointer to its first byte, and only the length fields tell the
		/// native side how much of it to read.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginResolveBlockDriverAddress(byte byBlkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, [In,MarshalAs (UnmanagedType.LPArray)] byte[] byAddress, ulong hGateway, nuint dwUser, NodeInfoCallback2 pfCallback, ref ASYNCRESULT pAsyncRes);
		[DllImport ("GWClient.dll")] public static extern int EndResolveBlockDriverAddress(ref ASYNCRESULT pAsyncResult);

		[DllImport ("GWClient.dll")] public static extern int BeginResolveAddress(byte byAddrComponentLength, [In,MarshalAs (UnmanagedType.LPArray)] byte[] byAddress,	ulong hGateway, nuint dwUser, NodeInfoCallback2 pfCallback, ref ASYNCRESULT pAsyncRes);
		[DllImport ("GWClient.dll")] public static extern int EndResolveAddress(ref ASYNCRESULT pAsyncResult);	

		// Callback delegate used by BeginIncrementalResolveAllNodes3
		public delegate void NodeInfoCallback3 ([In] nuint dwUser, [In, MarshalAs(UnmanagedType.Struct)] NODEADDR addrTo,	[In, MarshalAs(UnmanagedType.Struct)] NODEADDR addrParent, ref GWCLIENTNODEINFO pGwClientNodeInfo, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstNodeName, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstDeviceName, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstVendorName, [In] [MarshalAs(UnmanagedType.LPStr)] string pszSerialNumber, IntPtr pOemData, uint uiOemDataLength);
				
		/// <summary>
		/// The "3" variants add a dwTimeout and report through NodeInfoCallback3. That callback
		/// carries the serial number as an ANSI string, unlike the UTF-16 names, and carries OEM
		/// data as a raw IntPtr. Copy uiOemDataLength bytes with Marshal.Copy inside the callback.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginIncrementalResolveAllNodes3(ulong hGateway,	uint dwTimeout,	nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes);
		/// <summary>
		/// Takes the remaining timeout and the ASYNCRESULT of a pending
		/// BeginIncrementalResolveAllNodes3 call.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int AdjustIncrementalResolveAllNodesTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes);
		/// <summary>
		/// nFinishWithFirstNode is passed as an int rather than a marshaled bool.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginIncrementalResolveName3 ([MarshalAs(UnmanagedType.LPWStr)] string stNodeName, ulong hGateway, uint dwTimeout,	int nFinishWithFirstNode, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes) ;
		[DllImport ("GWClient.dll")] public static extern int AdjustIncrementalResolveNameTimeout (uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes);
		[DllImport ("GWClient.dll")] public static extern int BeginResolveBlockDriverAddress3(byte byBlkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, [In,MarshalAs (UnmanagedType.LPArray)] byte[] byAddress, ulong hGateway, uint dwTimeout, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes);
		[DllImport ("GWClient.dll")] public static extern int AdjustResolveBlockDriverAddressTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes);
		[DllImport ("GWClient.dll")] public static extern int BeginResolveAddress3(byte byAddrComponentLength, [In,MarshalAs (UnmanagedType.LPArray)] byte[] byAddress, ulong hGateway, uint dwTimeout, nuint dwUser, NodeInfoCallback3 pfCallback3, ref ASYNCRESULT pAsyncRes);
		[DllImport ("GWClient.dll")] public static extern int AdjustResolveAddressTimeout(uint dwRemainingTimeout, ref ASYNCRESULT pAsyncRes);
		/// <summary>
		/// Unlike BeginConnectToGateway, phGateway is ref rather than out, so the caller must
		/// initialize it before the call. It also adds a gateway inactivity timeout.
		/// </summary>
		[DllImport ("GWClient.dll")] public static extern int BeginConnectToGateway2 (ulong hDriver, int nNumParams, [In,MarshalAs(UnmanagedType.LPArray)] PARAMETER[] pParams, uint ui32GwInactivityTimeout, ref ulong phGateway, ref ASYNCRESULT pAsyncRes) ;
	}
}
