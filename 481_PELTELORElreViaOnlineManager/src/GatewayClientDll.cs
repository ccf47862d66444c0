/*
 * Declares P/Invoke bindings to the native GWClient.dll, all using the StdCall convention, for
 * driver enumeration, client setup, gateway connection, node resolution and channel-based request
 * sending. Each asynchronous operation is a Begin/End pair that shares one ASYNCRESULT, passed by
 * reference to both. Handles pass as uint values from one call to the next: the driver enumeration
 * callback supplies hDriver for BeginConnectToGateway, the gateway handle goes to the resolve and
 * channel calls, and the channel handle goes to sending and closing.
 */
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Only static externs and delegate types are declared here, so the abstract modifier just
    /// blocks construction.
    /// </summary>
    internal abstract class GatewayClientDll
    {
        #region delegate-declarations

        /// <summary>
        /// Marshalled to native code as a function pointer. The delegate instance must stay
        /// referenced on the managed side while native code can still call it, or the garbage
        /// collector may reclaim it.
        /// </summary>
        public delegate void EnumCommDriversCallback(uint hDriver,
                                                     [In] ref GUID pGuid,
                                                     [In][MarshalAs(UnmanagedType.LPWStr)] string pstName,
                                                     [In] ref PARAMDEFLIST pParams,
                                                     byte bLast);

        #endregion

        /// <summary>
        /// CharSet.Auto only affects strings marshalled under this declaration, and this signature
        /// has no string parameters.
        /// </summary>
        [DllImport("GWClient.dll",
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern void GetInterfaceVersion(out ushort wMajor, out ushort wMinor);

        [DllImport("GWClient.dll",
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern void EnumCommDrivers(EnumCommDriversCallback pfCallback);

        [DllImport("GWClient.dll",
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int MainClientInit();

        /// <summary>
        /// The PARAMETER array goes across as a bare pointer, so nNumParams must match the array
        /// length or the native side reads past the array or ignores entries.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginConnectToGateway(uint hDriver,
                                                       int nNumParams,
                                                       [In][MarshalAs(UnmanagedType.LPArray)] PARAMETER[] pParams,
                                                       out uint phGateway,
                                                       ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// phGateway is ref here, unlike the out parameter in BeginConnectToGateway, so the caller
        /// must initialise it before the call.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int EndConnectToGateway(ref ASYNCRESULT pAsyncResult,
                                                     ref uint phGateway);

        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int DisconnectFromGateway(uint hGateway);


        #region memberfunctions to get node

        #region delegate-declarations

        /// <summary>
        /// Both addresses arrive as by-value structs and both names as wide strings. The Begin
        /// resolve calls take a dwUser of the same type alongside this callback.
        /// </summary>
        public delegate void NodeInfoCallback(uint dwUser,
            [In] [MarshalAs(UnmanagedType.Struct)]
                                              NODEADDR addrTo,
            [In] [MarshalAs(UnmanagedType.Struct)]
                                              NODEADDR addrParent,
                                              int nMaxChannels,
                                              uint dwTargetId,
            [In] [MarshalAs(UnmanagedType.LPWStr)]
                                              string pstNodeName,
            [In] [MarshalAs(UnmanagedType.LPWStr)]
                                              string pstTargetName);
        #endregion

        /// <summary>
        /// The callback delegate is handed to an asynchronous native call. It must stay reachable
        /// until EndIncrementalResolveAllNodes has returned, because invocations can occur after
        /// this Begin call returns.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginIncrementalResolveAllNodes(uint hGateway,
                                                                 uint dwUser,
                                                                 NodeInfoCallback pfCallback,
                                                                 ref ASYNCRESULT pAsyncRes);
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int EndIncrementalResolveAllNodes(ref ASYNCRESULT pAsyncResult);

        /// <summary>
        /// The node name is marshalled explicitly as LPWStr, because no CharSet is set on this
        /// declaration.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginIncrementalResolveName(
            [MarshalAs(UnmanagedType.LPWStr)] string stNodeName, 
            uint hGateway,
            uint dwUser,
            NodeInfoCallback pfCallback,
            ref ASYNCRESULT pAsyncRes);
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int EndIncrementalResolveName(ref ASYNCRESULT pAsyncResult);

        #endregion memberfunctions to get node


        #region memberfunctions to send telegram to device

        /// <summary>
        /// Same shape as BeginOpenChannel2 except that the target is a NODEADDR rather than a
        /// PEERADDR.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginOpenChannel(uint hGateway,
            [MarshalAs(UnmanagedType.Struct)] NODEADDR addrTo,
            [MarshalAs(UnmanagedType.Struct)] CHANNELQOS qosChannel,
                                                  out uint phChannel,
                                                 out uint pdwCommBufferSize,
                                                 out byte pbyTargetByteOrder,
                                                  ref ASYNCRESULT pAsyncRes);
        /// <summary>
        /// Same shape as BeginOpenChannel except that the target is a PEERADDR.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginOpenChannel2(uint hGateway,
            [MarshalAs(UnmanagedType.Struct)] PEERADDR addrTo,
            [MarshalAs(UnmanagedType.Struct)] CHANNELQOS qosChannel,
                                                  out uint phChannel,
                                                 out uint pdwCommBufferSize,
                                                 out byte pbyTargetByteOrder,
                                                  ref ASYNCRESULT pAsyncRes);
        /// <summary>
        /// Returns the same three values as the Begin variants, so the caller can read the channel
        /// handle, buffer size and byte order at either point.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int EndOpenChannel(ref ASYNCRESULT pAsyncRes, 
                                                out uint phChannel,
                                                out uint pdwCommBufferSize,
                                                 out byte pbyTargetByteOrder);


        /// <summary>
        /// The request PDU is passed by value and the response PDU by reference. EndSendRequest
        /// takes the response by reference too, to fill it once the exchange finishes.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginSendRequest(uint hGateway, uint hChannel,
                                                  PDU pduRequest,
                                                  ref PDU ppduResponse,
                                                  ref ASYNCRESULT pAsyncRes);
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int EndSendRequest(ref ASYNCRESULT pAsyncRes, ref PDU ppduResp);


        /// <summary>
        /// Closing needs both the gateway handle and the channel handle that came from opening the
        /// channel.
        /// </summary>
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int BeginCloseChannel(uint hGateway,
                                                    uint hChannel,
                                                   ref ASYNCRESULT pAsyncRes);
        [DllImport("GWClient.dll",
            CallingConvention = CallingConvention.StdCall)]
        public static extern int EndCloseChannel(ref ASYNCRESULT pAsyncRes);

        #endregion memberfunctions to send telegram to device

    }


}
