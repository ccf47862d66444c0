/*
 * Declares the managed entry points into the native EcWrapper library. Every member is a static
 * extern P/Invoke stub with the Cdecl calling convention, so each call goes straight into native
 * code with no managed logic in between. Init-style calls (ecwInit, ecwSimulatorInit,
 * ecwMonitorInit, ecwDaqInit and the RAS and mailbox-gateway server starts) hand back a UInt32 id
 * through a ref parameter, and that id is passed as the first argument to most later calls. Native
 * objects such as events, mailbox transfers, EoE endpoints, performance meters, motion handles and
 * DAQ triggers come back as IntPtr values that other calls take again. Results flow out through
 * ref values, ref structs and caller-allocated byte arrays, and most calls return a UInt32
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;
using EcWrapperDotNet.InternalTypes;

namespace EcWrapperDotNet
{
    /// <summary>
    /// The class has no access modifier, so it is internal: its public members can be called only
    /// from inside this assembly. It holds no fields and no state, so nothing links one call to the
    /// next except the ids and IntPtr handles the caller passes along. No DllImport sets
    /// EntryPoint, so each export is found by the exact method name. The runtime loads the library
    /// on the first call. A missing library or export shows up at that first call as
    /// DllNotFoundException or EntryPointNotFoundException, not at startup.
    /// </summary>
    class CEcWrapper
    {

        // Important note: In .NET 4.0 the parameter settings of DllImport are publicly visible!
        // Thus, don't change the library and function names.
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetApiVer();
        /// <summary>
        /// The string is copied into a temporary null-terminated ANSI buffer (LPStr) that is freed
        /// when the call returns. Characters outside the ANSI code page may not survive the copy,
        /// and any pointer the native side keeps to that buffer is invalid afterwards.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwSetInstallDir(
            [MarshalAs(UnmanagedType.LPStr)]string  installDir);
        /// <summary>
        /// The three Boolean flags are marshaled as 4-byte Win32 BOOL values, where zero is false
        /// and any nonzero value is true. The id comes back through the ref pdwInternalID, so C#
        /// requires the caller's variable to be assigned before the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwInit(
            UInt32	dwMasterID,
            Boolean fRasClient,
            Boolean fMbxGateway,
            Boolean fTls,
            ref UInt32 pdwInternalID);
        /// <summary>
        /// The helper struct is passed by reference, so whatever the native side writes into it is
        /// visible after the call. The same SDN_EC_STRING_HLP type is filled by ecwGetText2,
        /// ecwESCTypeText, ecwSlaveVendorText, ecwSlaveProdCodeText and ecwGetNotificationErrMsg.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetLastWrapperError([MarshalAs(UnmanagedType.Struct)] ref SDN_EC_STRING_HLP data);
        /// <summary>
        /// This call returns void, so no status from the native side reaches the caller. The id is
        /// passed by value, so the caller's variable keeps its value afterwards.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwDone(
            UInt32	dwInstanceID);
        /// <summary>
        /// The result is the return value itself; there is no out-parameter and no separate status
        /// value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterByID(
            UInt32	dwInstanceID);
        /// <summary>
        /// Only a single ANSI string is declared, with no extra arguments, so the caller must
        /// assemble the whole message in .NET before the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwOsDbgMsg(
            [MarshalAs(UnmanagedType.LPStr)]string  szFormat);
        /// <summary>
        /// The result is a UInt32, so the counter wraps at 2^32. At one unit per millisecond, that
        /// happens after about 49.7 days (4294967296 / 86400000). Differences computed with
        /// unchecked UInt32 subtraction stay correct across a single wrap.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwOsQueryMsecCount();
        /// <summary>
        /// A UInt32 text id goes in, and the ref helper struct receives the output. The UInt32
        /// return is passed through unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetText2(
            UInt32 dwTextId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_STRING_HLP data
            );
        /// <summary>
        /// nCycleTimeNsec is a signed Int32, so its largest value is 2147483647, about 2.147 s if
        /// read as nanoseconds; 1 ms would be 1000000. pvOsEvent is a ref IntPtr, so native code
        /// can read the caller's IntPtr (for example one from ecwOsCreateEvent) and can also
        /// replace it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwStartTimingTask(
            UInt32 dwInstanceID,
            Int32 nCycleTimeNsec,
            ref IntPtr pvOsEvent
            );
        /// <summary>
        /// This is the stop counterpart by name to ecwStartTimingTask, and it takes only the
        /// instance id. The cycle time and event given at start are not passed again.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwStopTimingTask(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The returned IntPtr is a raw native address that the garbage collector neither tracks
        /// nor frees. By name, the matching release call is ecwOsDeleteEvent; until that call is
        /// made, the native object stays alive.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ecwOsCreateEvent();
        /// <summary>
        /// The IntPtr is passed by value, so the caller's variable still holds the old address
        /// afterwards. The caller has to drop or zero that variable itself so the address is not
        /// passed again.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwOsDeleteEvent(
            IntPtr pvEvent
            );
        /// <summary>
        /// A P/Invoke call is synchronous: the managed thread stays inside this call until the
        /// native function returns, and no CancellationToken or managed abort can interrupt it.
        /// dwTimeout is handed over unchanged as a 32-bit unsigned value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwOsWaitForEvent(
            IntPtr pvEvent,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The handle is passed by value and the call returns void, so neither the caller's IntPtr
        /// nor any status reflects what happened.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwOsDeleteThreadHandle(
            IntPtr pvThreadObject
            );
        /// <summary>
        /// pfPerformanceMeasuring is a raw function pointer. If it comes from
        /// Marshal.GetFunctionPointerForDelegate, the delegate must stay referenced, for example in
        /// a static field, for as long as native code may call it. Otherwise the garbage collector
        /// can collect it and the next callback runs into freed memory. pUserData is passed through
        /// unchanged as an opaque address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwEnablePerformanceMeasuring(
            UInt32 dwInstanceID,
            IntPtr pfPerformanceMeasuring,
            IntPtr pUserData
            );
        /// <summary>
        /// This has the same shape as ecwEnablePerformanceMeasuring: a function pointer and a
        /// user-data pointer, both as IntPtr. The same delegate lifetime rule applies to whatever
        /// delegate produced pfTranslation.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwEnableTranslation(
            UInt32 dwInstanceID,
            IntPtr pfTranslation,
            IntPtr pUserData
            );

        //
        // Initialization and instance handling.
        //
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetDefaultValue(
            EC_T_DEFALT_VALUE defVal
            );
        /// <summary>
        /// The enum is marshaled as its underlying integer. pvParam is a ref UInt32, so native code
        /// receives the address of exactly one 32-bit value, and any parameter exchanged with the
        /// job has to fit in those four bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwExecDefaultJob(
            UInt32 dwInstanceID,
            DN_EC_T_USER_JOB eUserJob,
            ref UInt32 pvParam
            );
        /// <summary>
        /// Both strings are copied to temporary ANSI buffers for the call, and bCreateTxEvent is a
        /// 4-byte BOOL. pEoe is written back through ref IntPtr. ecwEoeUninstallEndpoint and
        /// ecwEoeTriggerTxEvent take an IntPtr parameter of that same name.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwEoeInstallEndpoint(
            UInt32 dwInstanceID,
            Boolean bCreateTxEvent,
            [MarshalAs(UnmanagedType.LPStr)]string strInterfaceName,
            [MarshalAs(UnmanagedType.LPStr)]string strInterfaceGuid,
            ref IntPtr pEoe
            );
        /// <summary>
        /// The endpoint pointer is passed by value, so this call cannot clear the caller's copy of
        /// it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwEoeUninstallEndpoint(
            IntPtr pEoe
            );
        /// <summary>
        /// Only the endpoint pointer is passed; unlike most calls in this class, no instance id is
        /// taken.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwEoeTriggerTxEvent(
            IntPtr pEoe
            );
        /// <summary>
        /// byESCType is a single byte (0..255), and bLong is marshaled as a 4-byte BOOL. The output
        /// lands in the ref helper struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwESCTypeText(
            Byte byESCType,
            Boolean bLong,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_STRING_HLP data
            );
        /// <summary>
        /// Only the vendor id is used for the lookup. ecwSlaveProdCodeText takes the same vendor id
        /// plus a product code.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSlaveVendorText(
            UInt32 dwVendorId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_STRING_HLP data
            );
        /// <summary>
        /// This takes a vendor id and a product code together, both UInt32, and writes into the ref
        /// helper struct like the other text calls.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSlaveProdCodeText(
            UInt32 dwVendorId,
            UInt32 dwProductCode,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_STRING_HLP data
            );
        /// <summary>
        /// The two flags are 4-byte BOOLs. The call blocks the managed thread until the native
        /// function returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRestartScanBus(
            UInt32 dwInstanceID,
            UInt32 dwTimeout,
            Boolean bReadRevisionNo,
            Boolean bReadSerialNo
            );
        /// <summary>
        /// DN_ESC_SII_REG is marshaled as its underlying integer value, so any numeric value cast
        /// to the enum compiles and is passed unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetBusCnfReadProp(
            UInt32 dwInstanceID,
            DN_ESC_SII_REG eEscSiiReg,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Both buffers are raw IntPtr with separate sizes, so the caller allocates them (for
        /// example with Marshal.AllocHGlobal), keeps them alive for the call, and releases them
        /// afterwards. Each buffer must be at least as large as its size argument: a 16-byte output
        /// buffer pairs with dwOutBufSize = 16. pdwNumOutData comes back through ref, separate from
        /// dwOutBufSize.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwIoControl2(
            UInt32 dwInstanceID,
            UInt32 dwCode,
            IntPtr pbyInBuf,
            UInt32 dwInBufSize,
            IntPtr pbyOutBuf,
            UInt32 dwOutBufSize,
            ref UInt32 pdwNumOutData
            );

        //
        // Network scan.
        //
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetBusScanSlaveInfoDesc(
            UInt32 dwInstanceID,
            Int16 wAutoIncAddr,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SB_SLAVEINFO_DESC oSlaveInfoDesc
            );
        /// <summary>
        /// A ref struct is marshaled in and back out. Fields set before the call reach native code,
        /// and fields written by native code reach the caller.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetScanBusStatus(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SB_STATUS_NTFY_DESC oSbStatus
            );


        //
        // CoE
        //
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeGetODList(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwSlaveId,
            DN_EC_T_COE_ODLIST_TYPE eListType,
            IntPtr pList,
            UInt32 dwLen,
            ref UInt32 pdwOutLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// wIndex is 16-bit, so object indices run 0x0000..0xFFFF. The description comes back
        /// through the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeGetObjectDesc(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwSlaveId,
            UInt16 wIndex,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_COE_OBDESC oObjDesc,
            UInt32 dwTimeout
            );
        /// <summary>
        /// bySubIndex and byValueInfoType are single bytes, so each is limited to 0..255. The entry
        /// description is written back through the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeGetEntryDesc(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwSlaveId,
            UInt16 wIndex,
            Byte bySubIndex,
            Byte byValueInfoType,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_COE_ENTRYDESC oObjDesc,
            UInt32 dwTimeout
            );

        //
        // Mailbox Transfer
        //
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferCreate2(
            UInt32 dwInstanceID,
            UInt32 dwClntId,
            UInt32 dwTransferId,
            UInt32 dwBufferSize,
            ref IntPtr pMbxTfer
            );
        /// <summary>
        /// This takes the transfer pointer alone, with no instance id. Delete2, Wait, CopyTo and
        /// CopyFrom all take the instance id first.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferReset(
            IntPtr pMbxTfer
            );
        /// <summary>
        /// The pointer is passed by value, so the caller's variable keeps the same address after
        /// this call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferDelete2(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer
            );
        /// <summary>
        /// No timeout parameter is declared. The managed thread stays in this call until the native
        /// function returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferWait(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer
            );
        /// <summary>
        /// A byte array of a blittable type is pinned for the call, and native code receives the
        /// address of element 0. Native code cannot see abyData.Length, so dwDataLen must not
        /// exceed it. For a 64-byte array, pass 64 or less.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferCopyTo(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            Byte[] abyData,
            UInt32 dwDataLen
            );
        /// <summary>
        /// Because the array is pinned, native writes land directly in abyData during the call.
        /// dwDataLen should be abyData.Length or less. pdwOutDataLen comes back through ref and is
        /// the figure to use when copying data out of the array.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferCopyFrom(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            Byte[] abyData,
            UInt32 dwDataLen,
            ref UInt32 pdwOutDataLen
            );

        //
        // ETHERCAT_NOTIFY, ETHERCAT_DATA
        //
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwNotifyApp2(
            UInt32 dwInstanceID,
            UInt32 dwCode,
            Byte[] pInData,
            UInt16 wDataLen,
            Byte[] pOutData,
            UInt16 wOutLen,
            ref UInt32 pdwOutDataLen
            );
        /// <summary>
        /// pInData goes in by value. pOutData and pOutDataSize are both ref, so native code hands
        /// back an address and a size instead of filling a managed buffer. The bytes there can be
        /// copied into a managed array with Marshal.Copy using that size.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetNotificationData(
            UInt32 dwCode,
            UInt32 dwCodeType,
            IntPtr pInData,
            ref IntPtr pOutData,
            ref UInt32 pOutDataSize
            );
        /// <summary>
        /// Here both the pointer and its size go in by value. The memory behind pOutData belongs to
        /// the caller and must stay valid at least until the call returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetNotificationData(
            IntPtr pInData,
            IntPtr pOutData,
            UInt32 dwOutDataSize
            );
        /// <summary>
        /// Only the notification code is passed, and the result is the UInt32 return value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwParseNotificationType(
            UInt32 dwCode
            );
        /// <summary>
        /// pOutData comes back as a native address. ecwGetNotificationErrMsg and
        /// ecwFreeNotificationErrMsg each take an IntPtr pInData, so an address obtained here fits
        /// both by type.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwParseNotificationErrMsg(
            UInt32 dwInstanceID,
            UInt32 dwCode,
            IntPtr pInData,
            ref IntPtr pOutData
            );
        /// <summary>
        /// The signature is identical to ecwParseNotificationErrMsg, and only the export name
        /// differs. Swapping the two by mistake compiles without any warning.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwParseRasNotificationErrMsg(
            UInt32 dwInstanceID,
            UInt32 dwCode,
            IntPtr pInData,
            ref IntPtr pOutData
            );
        /// <summary>
        /// dwIdx selects one entry. Each call overwrites the same ref helper struct, so read it
        /// before calling again with another index.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetNotificationErrMsg(
            IntPtr pInData,
            UInt32 dwIdx,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_STRING_HLP data
            );
        /// <summary>
        /// This call returns void, so a failure cannot be observed. The IntPtr is passed by value,
        /// so the caller's copy is not cleared.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwFreeNotificationErrMsg(
            IntPtr pInData
            );
        /// <summary>
        /// pInData is the only by-value input. The struct, both pointers and the length are all
        /// ref, so native code can replace each of them, including pInData2 and pInData3 despite
        /// the "In" in their names.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwParseMbxTransferData(
            IntPtr pInData,
            ref SDN_EC_T_MBXTFER pInData2,
            ref IntPtr pInData3,
            ref UInt32 dwMaxDataLen,
            ref IntPtr pbyMbxTferDescData
            );
        /// <summary>
        /// Unlike ecwOsWaitForEvent, this takes no timeout and returns Boolean. The result is
        /// marshaled from a 4-byte BOOL, where any nonzero value becomes true.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean ecwOsWaitForEvent2(
            IntPtr pvEvent
            );
        /// <summary>
        /// This uses the same struct type as ecwSetMasterParms2 and ecwInitMaster2. A value read
        /// here can be changed in .NET and passed back to either call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterParms2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_INIT_MASTER_PARMS pParms
            );
        /// <summary>
        /// The ref struct is copied in before the call and back out after it, so the caller's copy
        /// may differ from what was passed once the call returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetMasterParms2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_INIT_MASTER_PARMS pParms
            );
        /// <summary>
        /// Only the instance id is passed. The UInt32 return is the only result.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwForceSlvStatCollection(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The flag is marshaled as a 4-byte BOOL: false becomes 0, true becomes 1.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetAllSlavesMustReachState(
            UInt32 dwInstanceID,
            Boolean bAllSlavesMustReachState
            );
        /// <summary>
        /// As in ecwSetAllSlavesMustReachState, a single Boolean is marshaled as a 4-byte BOOL
        /// alongside the instance id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetAdditionalVariablesForSpecificDataTypesEnabled(
            UInt32 dwInstanceID,
            Boolean bAdditionalVariablesForSpecificDataTypes
            );
        /// <summary>
        /// tNotifyCode is declared as a plain UInt32, not an enum, so any numeric code compiles.
        /// The client id and the code are passed unchanged, and bEnable is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwEnableNotification(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 tNotifyCode,
            Boolean bEnable
            );
        /// <summary>
        /// This fills the same SDN_EC_T_SLVSTATISTICS_DESC type as ecwGetSlaveStatistics, selected
        /// by instance and slave id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlvStatistics(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SLVSTATISTICS_DESC oStatistics
            );
        /// <summary>
        /// dwCycEntryIndex selects which entry is written into the ref struct. Calling repeatedly
        /// with increasing indices reads one entry per call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetCyclicConfigInfo(
            UInt32 dwInstanceID,
            UInt32 dwCycEntryIndex,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_CYC_CONFIG_DESC tConfigDesc
            );
        /// <summary>
        /// Besides the instance id, only a timeout is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetScanBusEnable(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Only the instance id is passed, despite the "Set" in the name: no status value goes in.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetScanBusStatus(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This call returns void, so neither success nor failure is visible here. wFixedAddr is
        /// declared as UInt32.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwReadIdentifyObj(
            UInt32 dwInstanceID,
            UInt32 wFixedAddr
            );
        /// <summary>
        /// Request and response are separate ref structs. Both are marshaled in and out, so set the
        /// request fields before the call and read the response after it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveInfoEx(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SB_SLAVEINFO_REQ_DESC oReq,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SB_SLAVEINFO_RES_DESC oRes
            );
        /// <summary>
        /// The server id comes back through ref dwInternalID. ecwRasSrvStop takes a UInt32
        /// parameter of that same name. The parameter struct is passed by ref, and the trace flag
        /// is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasSrvStart(
            [MarshalAs(UnmanagedType.Struct)] ref SDN_ECMASTERRAS_T_SRVPARMS pParms,
            Boolean bTraceEnable,
            ref UInt32 dwInternalID
            );
        /// <summary>
        /// This takes the id written by ecwRasSrvStart plus a timeout. The managed thread stays in
        /// the call until native code returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasSrvStop(
            UInt32 dwInternalID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The result comes back directly as the UInt32 return value, with no ref output.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasClntGetVersion(
            UInt32 dwInternalID
            );
        /// <summary>
        /// This takes dwInternalID, while ecwRasClntAddConnection and ecwRasClntRemoveConnection
        /// take dwInstanceID, so the two kinds of id are not interchangeable by signature alone.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasClntInit(
            UInt32 dwInternalID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_ECMASTERRAS_T_CLNTPARMS pParms,
            Boolean bTraceEnable
            );
        /// <summary>
        /// This is the close counterpart by name to ecwRasClntInit, taking the same dwInternalID
        /// plus a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasClntClose(
            UInt32 dwInternalID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The connection descriptor is passed by ref, so native code can read and update it. The
        /// result of the connection is not returned through any other parameter.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasClntAddConnection(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_ECMASTERRAS_T_CLNTCONDESC pConDescm
            );
        /// <summary>
        /// Only the instance id and a timeout are passed; no descriptor is needed to remove the
        /// connection.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasClntRemoveConnection(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is keyed by dwInternalID. The connection details come back in the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRasGetConnectionInfo(
            UInt32 dwInternalID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_RAS_CONNECTION_INFO pConInfo
            );
        /// <summary>
        /// Like ecwRasClntGetVersion, the value is the UInt32 return itself.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntGetVersion(
            UInt32 dwInternalID
            );
        /// <summary>
        /// The parameter struct goes in by ref. Besides the UInt32 return, no id is written back by
        /// this call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntInit(
            UInt32 dwInternalID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MBX_GATEWAY_CLNT_PARMS pParms
            );
        /// <summary>
        /// The deinit counterpart by name to ecwMbxGatewayClntInit: the same dwInternalID plus a
        /// timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntDeinit(
            UInt32 dwInternalID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The descriptor is passed by ref, which is marshaled in and back out, so the caller's
        /// struct may change.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntAddConnection(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MBX_GATEWAY_CLNT_CONDESC pConDescm);
        /// <summary>
        /// Unlike ecwRasClntRemoveConnection, this takes no timeout, only the instance id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntRemoveConnection(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// wAddress is a 16-bit address and byObSubIndex a single byte. pbyData is pinned for the
        /// call, so dwDataLen must not exceed pbyData.Length. dwFlags is passed through unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntCoeSdoDownload(
            UInt32 dwInstanceID,
            UInt16 wAddress,
            UInt16 wObIndex,
            Byte byObSubIndex,
            Byte[] pbyData,
            UInt32 dwDataLen,
            UInt32 dwTimeout,
            UInt32 dwFlags
            );
        /// <summary>
        /// The upload mirror of the download call: pbyData receives data in place while pinned, and
        /// pdwOutDataLen comes back through ref. dwDataLen should equal or be less than the array
        /// length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewayClntCoeSdoUpload(
            UInt32 dwInstanceID,
            UInt16 wAddress,
            UInt16 wObIndex,
            Byte byObSubIndex,
            Byte[] pbyData,
            UInt32 dwDataLen,
            ref UInt32 pdwOutDataLen,
            UInt32 dwTimeout,
            UInt32 dwFlags
            );
        /// <summary>
        /// The version comes back as the UInt32 return value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewaySrvGetVersion(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This takes a master instance id and writes the server's own id through ref dwInternalID,
        /// so two different ids are in play around this call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewaySrvStart(
            UInt32 dwMasterInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MBX_GATEWAY_SRV_PARMS pParms,
            ref UInt32 dwInternalID
            );
        /// <summary>
        /// This takes the instance id plus a timeout and blocks the managed thread until native
        /// code returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxGatewaySrvStop(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// dwSimulatorID goes in, and an instance id comes back through ref pdwInstanceID. By
        /// parameter name, that value is what the simulator calls below take as dwInstanceID.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSimulatorInit(
            UInt32 dwSimulatorID,
            ref UInt32 pdwInstanceID
            );
        /// <summary>
        /// This is a separate export from ecwDeinitSimulator, although both take only an instance
        /// id. Calling the wrong one still compiles.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSimulatorDeinit(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The init parameters go in by ref and may be updated by the native side during the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwInitSimulator2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SIMULATOR_INIT_PARMS pParms
            );
        /// <summary>
        /// This takes the same single argument as ecwSimulatorDeinit but binds to a different
        /// export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDeinitSimulator(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The arguments are two (fixed address, port) pairs: each address is 16-bit and each port
        /// a single byte (0..255).
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConnectPorts2(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress1,
            Byte byPort1,
            UInt16 wCfgFixedAddress2,
            Byte byPort2
            );
        /// <summary>
        /// The signature matches ecwRasSrvStart exactly, and it binds to a different export. The
        /// server id again comes back through ref dwInternalID.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSimulatorRasSrvStart(
            [MarshalAs(UnmanagedType.Struct)] ref SDN_ECMASTERRAS_T_SRVPARMS pParms,
            Boolean bTraceEnable,
            ref UInt32 dwInternalID
            );
        /// <summary>
        /// This is the stop counterpart by name to ecwSimulatorRasSrvStart, taking an id and a
        /// timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSimulatorRasSrvStop(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The same shape as ecwSimulatorInit: an id goes in and an instance id comes back through
        /// ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMonitorInit(
            UInt32 dwMonitorID,
            ref UInt32 pdwInstanceID
            );
        /// <summary>
        /// Only the instance id is passed; ecwDeinitMonitor has the same signature under another
        /// export name.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMonitorDeinit(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The monitor init struct is passed by ref, so the caller sees any changes native code
        /// makes to it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwInitMonitor2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MONITOR_INIT_PARMS pParms
            );
        /// <summary>
        /// The same single-argument shape as ecwMonitorDeinit; choosing between the two is by
        /// export name only.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDeinitMonitor(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This is a third export with the exact signature of ecwRasSrvStart. Only the export name
        /// selects which one runs.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMonitorRasSrvStart(
            [MarshalAs(UnmanagedType.Struct)] ref SDN_ECMASTERRAS_T_SRVPARMS pParms,
            Boolean bTraceEnable,
            ref UInt32 dwInternalID
            );
        /// <summary>
        /// This takes the id from ecwMonitorRasSrvStart's ref output plus a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMonitorRasSrvStop(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// No input is passed at all; the only output is the instance id written back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqInit(
            ref UInt32 pdwInstanceID
            );
        /// <summary>
        /// This takes the id written by ecwDaqInit.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqDeinit(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The recorder parameter struct goes in by ref and is copied back after the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqRecCreate2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_INIT_PARMS pParms
            );
        /// <summary>
        /// The delete counterpart by name to ecwDaqRecCreate2, taking only the instance id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqRecDelete(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The reader parameter struct is passed by ref, in the same way as ecwDaqRecCreate2.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderCreate2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_READER_PARMS pParms
            );
        /// <summary>
        /// This takes only the instance id, like ecwDaqRecDelete.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderDelete(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// ppvPerfMeas receives a native pointer through ref IntPtr. The other ecwPerfMeasApp calls
        /// take it back as pvPerfMeas, always together with the same dwInstanceID.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppCreate(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PERF_MEAS_APP_PARMS pPerfMeasAppParms,
            ref IntPtr ppvPerfMeas
            );
        /// <summary>
        /// The pointer goes in by value, so the caller's IntPtr keeps its old address after this
        /// call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppDelete(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas
            );
        /// <summary>
        /// dwIndex selects a measurement entry within the pvPerfMeas object. ecwPerfMeasAppEnd has
        /// an identical parameter list.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppStart(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas,
            UInt32 dwIndex
            );
        /// <summary>
        /// This has the same arguments as ecwPerfMeasAppStart, so the index given here is matched
        /// against the one used there only by value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppEnd(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas,
            UInt32 dwIndex
            );
        /// <summary>
        /// This takes the same instance, pointer and index triple as Start and End.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppReset(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas,
            UInt32 dwIndex
            );
        /// <summary>
        /// pPerfMeasVal and pPerfMeasHistogram are raw byte buffers. Their sizes must fit
        /// dwPerfMeasNumOf entries of the native layout, which this declaration does not spell out.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppGetRaw(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pPerfMeasVal,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pPerfMeasHistogram,
            UInt32 dwPerfMeasNumOf
            );
        /// <summary>
        /// A single byte buffer receives the info entries, sized by the caller for dwPerfMeasNumOf
        /// of them.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppGetInfo(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pPerfMeasInfo,
            UInt32 dwPerfMeasNumOf
            );
        /// <summary>
        /// The count comes back through ref pdwNumOf. It is the kind of value the GetRaw and
        /// GetInfo calls take as dwPerfMeasNumOf.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasAppGetNumOf(
            UInt32 dwInstanceID,
            IntPtr pvPerfMeas,
            ref UInt32 pdwNumOf
            );
        /// <summary>
        /// This is the counterpart of ecwPerfMeasAppReset that selects the target by dwTaskId
        /// instead of a pvPerfMeas pointer.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasResetByTaskId(
            UInt32 dwInstanceID,
            UInt32 dwTaskId,
            UInt32 dwIndex
            );
        /// <summary>
        /// This matches ecwPerfMeasAppGetRaw, with dwTaskId in place of the pointer, and follows
        /// the same buffer sizing rule.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasGetRawByTaskId(
            UInt32 dwInstanceID,
            UInt32 dwTaskId,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pPerfMeasVal,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pPerfMeasHistogram,
            UInt32 dwPerfMeasNumOf
            );
        /// <summary>
        /// This matches ecwPerfMeasAppGetInfo but is selected by dwTaskId.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasGetInfoByTaskId(
            UInt32 dwInstanceID,
            UInt32 dwTaskId,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pPerfMeasInfo,
            UInt32 dwPerfMeasNumOf
            );
        /// <summary>
        /// The count comes back through ref, as in ecwPerfMeasAppGetNumOf, keyed by task id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPerfMeasGetNumOfByTaskId(
            UInt32 dwInstanceID,
            UInt32 dwTaskId,
            ref UInt32 pdwNumOf
            );
        /// <summary>
        /// ppvHandle receives a native handle through ref IntPtr. ecwDeinitMotion and
        /// ecwControlMotion take it as pvHandle, with no instance id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwInitMotion(
            UInt32 dwInstanceID,
            ref IntPtr ppvHandle
            );
        /// <summary>
        /// The handle is passed by value, so the caller must discard its copy itself.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDeinitMotion(
            IntPtr pvHandle
            );
        /// <summary>
        /// wDataLen and wOutLen are UInt16, so each buffer is limited to 65535 bytes per call.
        /// dwCmd is a bare UInt32 passed unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwControlMotion(
            IntPtr pvHandle,
            UInt32 dwCmd,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pInData,
            UInt16 wDataLen,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pOutData,
            UInt16 wOutLen
            );
        /// <summary>
        /// All positions here are counted in bits, not bytes: an offset of 10 falls in byte 1 (10 /
        /// 8), at bit 2 (10 % 8). Both pointers are raw IntPtr, so the caller must make sure the
        /// memory behind pbyDst covers dwDstBitOffs + dwBitSize bits.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ecwBitCopy(
            IntPtr pbyDst,
            UInt32 dwDstBitOffs,
            IntPtr pbySrc,
            UInt32 dwSrcBitOffs,
            UInt32 dwBitSize
            );
        /// <summary>
        /// This returns a new IntPtr from a pointer and an offset. The offset is UInt32, so it
        /// cannot be negative.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ecwIntPtrAdd(
            IntPtr pData,
            UInt32 dwOffset
            );
        /// <summary>
        /// The registration parameters go in and the results come back through the second ref
        /// struct. ecwUnregisterClient2 later takes a UInt32 client id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRegisterClient2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_REGISTERPARMS pParams,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_REGISTERRESULTS pRegRes);
        /// <summary>
        /// This takes the client id as a UInt32 along with the instance id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwUnregisterClient2(
            UInt32 dwInstanceID,
            UInt32 dwClntId
            );
        /// <summary>
        /// This uses the same struct type as ecwGetMasterParms2 and ecwSetMasterParms2, passed by
        /// ref so native code can update it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwInitMaster2(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_INIT_MASTER_PARMS pParms
            );
        /// <summary>
        /// Only the instance id is passed; this is the deinit counterpart by name to
        /// ecwInitMaster2.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDeinitMaster(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// pwReadData is a raw IntPtr, so the caller allocates native memory big enough for
        /// dwReadLen, copies the data out with Marshal.Copy after the call, and frees the memory
        /// itself. pdwNumOutData comes back through ref. bFixedAddressing is a 4-byte BOOL passed
        /// with the 16-bit address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReadSlaveEEPRom(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wEEPRomStartOffset,
            IntPtr pwReadData,
            UInt32 dwReadLen,
            ref UInt32 pdwNumOutData,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The same IntPtr buffer rule applies as for the read: the caller owns the memory behind
        /// pwWriteData and must keep it allocated until the call returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwWriteSlaveEEPRom(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wEEPRomStartOffset,
            IntPtr pwWriteData,
            UInt32 dwWriteLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pOutData receives an address through ref. ecwFreeObject takes an IntPtr named pInData,
        /// the same name as this call's input.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetObjectByIdx(
            IntPtr pInData,
            UInt32 dwIdx,
            UInt32 dwObjSize,
            ref IntPtr pOutData
            );
        /// <summary>
        /// The pointer goes in by value, so the caller's variable is left holding the old address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFreeObject(
            IntPtr pInData
            );
        /// <summary>
        /// pobjMasterOd is a pinned byte array whose size is passed separately, so
        /// dwObjMasterOdSize must not exceed pobjMasterOd.Length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSdoUploadMasterOd(
            UInt32 dwInstanceID,
            UInt16 wObIndex,
            UInt32 dwTimeout,
            Byte[] pobjMasterOd,
            UInt32 dwObjMasterOdSize
            );
        /// <summary>
        /// Only an address comes back through ref. Turning it into a .NET string takes an explicit
        /// Marshal.PtrToStringAnsi call, and the declaration does not say who releases the memory.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmGetLog(
            UInt32 dwInstanceID,
            ref IntPtr pszLog
            );
        /// <summary>
        /// The log parameter struct is passed by ref and copied back after the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetLogParms(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_LOG_PARMS pLogParms
            );
        /// <summary>
        /// The flag is marshaled as a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetMasterRedStateReq(
            UInt32 dwInstanceID,
            Boolean bActive
            );
        /// <summary>
        /// pbActive is a ref Boolean, which is marshaled as a pointer to a 4-byte BOOL and
        /// converted back to bool after the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterRedState(
            UInt32 dwInstanceID,
            ref Boolean pbActive
            );
        /// <summary>
        /// The native address of the process image is returned as is.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ecwGetMasterRedProcessImageInputPtr(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// As with the input variant, the address comes back raw. Reading or writing through it
        /// needs Marshal.Copy or unsafe code, and no length is returned with it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ecwGetMasterRedProcessImageOutputPtr(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This takes the instance id and a timeout and blocks the managed thread until native code
        /// returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwScanBus(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same parameter list as ecwScanBus, under a separate export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwRescueScan(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The master info struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterInfo(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MASTER_INFO pMasterInfo
            );
        /// <summary>
        /// The enum is marshaled as its underlying integer. pbyCnfData is pinned, and its length
        /// goes separately: for bytes read with File.ReadAllBytes, dwCnfDataLen is the array's
        /// Length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigureNetwork(
            UInt32 dwInstanceID,
            DN_EC_T_CNF_TYPE eCnfType,
            Byte[] pbyCnfData,
            UInt32 dwCnfDataLen
            );
        /// <summary>
        /// This has the same parameter list as ecwConfigureNetwork under a different export name,
        /// and the same buffer length rule applies.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigLoad(
            UInt32 dwInstanceID,
            DN_EC_T_CNF_TYPE eCnfType,
            Byte[] pbyCnfData,
            UInt32 dwCnfDataLen
            );
        /// <summary>
        /// The slave is selected by a 16-bit station address, not by a slave id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigExcludeSlave(
            UInt32 dwInstanceID,
            UInt16 wStationAddress
            );
        /// <summary>
        /// This mirrors ecwConfigExcludeSlave and takes the same 16-bit station address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigIncludeSlave(
            UInt32 dwInstanceID,
            UInt16 wStationAddress
            );
        /// <summary>
        /// wPortPrev is a UInt16 here, while the simulator port calls further down take a port as a
        /// single byte.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigSetPreviousPort(
            UInt32 dwInstanceID,
            UInt16 wStationAddress,
            UInt16 wStationAddressPrev,
            UInt16 wPortPrev
            );
        /// <summary>
        /// Four UInt16 values: a head station address with its port, then a tail station address
        /// with its port.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigAddJunctionRedundancyConnection(
            UInt32 dwInstanceID,
            UInt16 wHeadStationAddress,
            UInt16 wHeadRedPort,
            UInt16 wTailStationAddress,
            UInt16 wTailRedPort
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigApply(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// bResetConfig is a 4-byte BOOL. The call blocks the managed thread until native code
        /// returns.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwConfigExtend(
            UInt32 dwInstanceID,
            Boolean bResetConfig,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbIsConfigured is marshaled as a pointer to a 4-byte BOOL and read back into the
        /// caller's bool.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwIsConfigured(
            UInt32 dwInstanceID,
            ref Boolean pbIsConfigured
            );
        /// <summary>
        /// The timeout comes before the requested state here. ecwSetSlaveState takes its state
        /// before the timeout, so argument order differs between the two families.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetMasterState(
            UInt32 dwInstanceID,
            UInt32 dwTimeout,
            DN_EC_T_STATE eReqState
            );
        /// <summary>
        /// This has the same parameters, in the same order, as ecwSetMasterState, under a separate
        /// export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetMasterStateReq(
            UInt32 dwInstanceID,
            UInt32 dwTimeout,
            DN_EC_T_STATE eReqState
            );
        /// <summary>
        /// The return value is the state itself, not a status code, so this call has no separate
        /// error result.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern DN_EC_T_STATE ecwGetMasterState(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// Current and requested states come back as raw UInt16 values through two refs, not as
        /// DN_EC_T_STATE.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterStateEx(
            UInt32 dwInstanceID,
            ref UInt16 pwCurrState,
            ref UInt16 pwReqState
            );
        /// <summary>
        /// This takes the instance id and a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwStart(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the same two arguments as ecwStart.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwStop(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The id is the return value, and the lookup key is a 16-bit station address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveId(
            UInt32 dwInstanceID,
            UInt16 wStationAddress
            );
        /// <summary>
        /// This is the reverse direction of ecwGetSlaveId: a slave id goes in and a 16-bit address
        /// comes back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveFixedAddr(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            ref UInt16 pwFixedAddr
            );
        /// <summary>
        /// wAutoIncAddress is a UInt16 here, while ecwGetBusScanSlaveInfoDesc takes its
        /// auto-increment address as a signed Int16.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveIdAtPosition(
            UInt32 dwInstanceID,
            UInt16 wAutoIncAddress
            );
        /// <summary>
        /// This returns a Boolean, marshaled from a 4-byte BOOL, instead of a UInt32 status. The
        /// properties come back through the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean ecwGetSlaveProp(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SLAVE_PROP pSlaveProp
            );
        /// <summary>
        /// The port state comes back as a raw UInt16 through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlavePortState(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            ref UInt16 pwPortState
            );
        /// <summary>
        /// Both current and requested device states come back as UInt16 through separate refs.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveState(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            ref UInt16 pwCurrDevState,
            ref UInt16 pwReqDevState
            );
        /// <summary>
        /// The device state precedes the timeout, the opposite order to ecwSetMasterState.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlaveState(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            UInt16 wDeviceState,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same arguments and order as ecwSetSlaveState under another export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlaveStateReq(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            UInt16 wDeviceState,
            UInt32 dwTimeout
            );
        /// <summary>
        /// wLen is UInt16, so one call moves at most 65535 bytes. byCmd is one byte and
        /// dwMemoryAddress 32 bits, and pbyData is pinned for the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwTferSingleRawCmd(
            UInt32 dwInstanceID,
            Byte byCmd,
            UInt32 dwMemoryAddress,
            Byte[] pbyData,
            UInt16 wLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbyData is pinned, so the register bytes land in it directly. wLen must not exceed
        /// pbyData.Length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReadSlaveRegister(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wRegisterOffset,
            Byte[] pbyData,
            UInt16 wLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Unlike ecwReadSlaveRegister, no timeout is passed; a client id and a transfer id are
        /// passed instead.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReadSlaveRegisterReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wRegisterOffset,
            Byte[] pbyData,
            UInt16 wLen
            );
        /// <summary>
        /// This is the write mirror of ecwReadSlaveRegister. pbyData is pinned and read by native
        /// code for wLen bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwWriteSlaveRegister(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wRegisterOffset,
            Byte[] pbyData,
            UInt16 wLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the same client and transfer id pair as ecwReadSlaveRegisterReq and declares
        /// no timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwWriteSlaveRegisterReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wRegisterOffset,
            Byte[] pbyData,
            UInt16 wLen
            );
        /// <summary>
        /// wInvokeId is 16-bit, byCmd one byte and wLen limited to 65535. pbyData must hold at
        /// least wLen bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwQueueRawCmd(
            UInt32 dwInstanceID,
            UInt16 wInvokeId,
            Byte byCmd,
            UInt32 dwMemoryAddress,
            Byte[] pbyData,
            UInt16 wLen
            );
        /// <summary>
        /// This is ecwQueueRawCmd with an extra client id before the invoke id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwClntQueueRawCmd(
            UInt32 dwInstanceID,
            UInt32 dwClntId,
            UInt16 wInvokeId,
            Byte byCmd,
            UInt32 dwMemoryAddress,
            Byte[] pbyData,
            UInt16 wLen
            );
        /// <summary>
        /// The count is the return value itself.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetNumConfiguredSlaves(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This takes the instance id and the transfer pointer by value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwMbxTferAbort(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer
            );
        /// <summary>
        /// The raw mailbox command is a pinned byte array whose length goes in dwMbxCmdLen.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwClntSendRawMbx(
            UInt32 dwInstanceID,
            UInt32 dwClntId,
            Byte[] pbyMbxCmd,
            UInt32 dwMbxCmdLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// No data buffer parameter is declared. The only object passed for the transfer is
        /// pMbxTfer, along with the 16-bit index and 8-bit sub-index.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeSdoDownloadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            UInt16 wObIndex,
            Byte byObSubIndex,
            UInt32 dwTimeout,
            UInt32 dwFlags
            );
        /// <summary>
        /// The payload is in the pinned pbyData, and dwDataLen must not exceed its Length. dwFlags
        /// is passed through unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeSdoDownload(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            UInt16 wObIndex,
            Byte byObSubIndex,
            Byte[] pbyData,
            UInt32 dwDataLen,
            UInt32 dwTimeout,
            UInt32 dwFlags
            );
        /// <summary>
        /// As with the download request, no buffer is declared; pMbxTfer is the only transfer
        /// object passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeSdoUploadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            UInt16 wObIndex,
            Byte byObSubIndex,
            UInt32 dwTimeout,
            UInt32 dwFlags
            );
        /// <summary>
        /// pbyData receives data while pinned. dwDataLen is the capacity passed in, and
        /// pdwOutDataLen comes back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeSdoUpload(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            UInt16 wObIndex,
            Byte byObSubIndex,
            Byte[] pbyData,
            UInt32 dwDataLen,
            ref UInt32 pdwOutDataLen,
            UInt32 dwTimeout,
            UInt32 dwFlags
            );
        /// <summary>
        /// The list type enum is marshaled as its underlying integer, and the transfer object is
        /// passed as pMbxTfer.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeGetODListReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            DN_EC_T_COE_ODLIST_TYPE eListType,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the 16-bit object index with the transfer pointer and a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeGetObjectDescReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            UInt16 wObIndex,
            UInt32 dwTimeout
            );
        /// <summary>
        /// byObSubIndex and byValueInfo are single bytes (0..255).
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeGetEntryDescReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            UInt16 wObIndex,
            Byte byObSubIndex,
            Byte byValueInfo,
            UInt32 dwTimeout
            );
        /// <summary>
        /// dwNumber is a plain UInt32 passed with the transfer pointer and slave id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeRxPdoTfer(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            UInt32 dwNumber,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The info struct is passed by ref, so what the native side writes reaches the caller.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwCoeProfileGetChannelInfo(
            UInt32 dwInstanceID,
            Boolean bStationAddress,
            UInt16 wSlaveAddress,
            UInt32 dwChannel,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROFILE_CHANNEL_INFO pInfo
            );
        /// <summary>
        /// The file name is copied as a temporary ANSI string. dwFileNameLen is passed separately
        /// and is not derived from the string, so the caller keeps the two consistent. pbyData is
        /// pinned, and pdwOutDataLen comes back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFoeFileUpload(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.LPStr)]string achFileName,
            UInt32 dwFileNameLen,
            Byte[] pbyData,
            UInt32 dwDataLen,
            ref UInt32 pdwOutDataLen,
            UInt32 dwPassword,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is the download mirror of ecwFoeFileUpload. pbyData is read for dwDataLen bytes,
        /// which must not exceed its Length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFoeFileDownload(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.LPStr)]string achFileName,
            UInt32 dwFileNameLen,
            Byte[] pbyData,
            UInt32 dwDataLen,
            UInt32 dwPassword,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The name and its separate length go with the transfer pointer; no data buffer is
        /// declared.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFoeUploadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.LPStr)]string achFileName,
            UInt32 dwFileNameLen,
            UInt32 dwPassword,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is ecwFoeUploadReq with an extra dwFileSize argument placed before the password.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFoeSegmentedUploadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.LPStr)]string szFileName,
            UInt32 dwFileNameLen,
            UInt32 dwFileSize,
            UInt32 dwPassword,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same parameter list as ecwFoeUploadReq under a different export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFoeDownloadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.LPStr)]string achFileName,
            UInt32 dwFileNameLen,
            UInt32 dwPassword,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same shape as ecwFoeSegmentedUploadReq, with a dwFileSize argument.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFoeSegmentedDownloadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.LPStr)]string szFileName,
            UInt32 dwFileNameLen,
            UInt32 dwFileSize,
            UInt32 dwPassword,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbyElementFlags is a byte array pinned for the call. byDriveNo is one byte and wIDN
        /// 16-bit, and pbyData goes out for dwDataLen bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSoeWrite(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            Byte byDriveNo,
            Byte[] pbyElementFlags,
            UInt16 wIDN,
            Byte[] pbyData,
            UInt32 dwDataLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is the read mirror of ecwSoeWrite: pbyData is filled while pinned, and
        /// pdwOutDataLen comes back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSoeRead(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            Byte byDriveNo,
            Byte[] pbyElementFlags,
            UInt16 wIDN,
            Byte[] pbyData,
            UInt32 dwDataLen,
            ref UInt32 pdwOutDataLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the drive, element flags and 16-bit IDN without any data buffer.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSoeAbortProcCmd(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            Byte byDriveNo,
            Byte[] pbyElementFlags,
            UInt16 wIDN,
            UInt32 dwTimeout
            );
        /// <summary>
        /// No data buffer is declared; the transfer pointer and element flags are passed with the
        /// IDN.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSoeWriteReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            Byte byDriveNo,
            Byte[] pbyElementFlags,
            UInt16 wIDN,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same parameter list as ecwSoeWriteReq under another export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSoeReadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            Byte byDriveNo,
            Byte[] pbyElementFlags,
            UInt16 wIDN,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The net id comes back through the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeGetSlaveNetId(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_AOE_NETID poAoeNetId
            );
        /// <summary>
        /// Three values come back through ref (output length, error code and command result), and
        /// each needs an initialized UInt32 variable before the call. pbyData is pinned, so
        /// dwDataLen must not exceed its Length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeRead(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_AOE_NETID poTargetNetId,
            UInt16 wTargetPort,
            UInt32 dwIndexGroup,
            UInt32 dwIndexOffset,
            UInt32 dwDataLen,
            Byte[] pbyData,
            ref UInt32 pdwDataOutLen,
            ref UInt32 pdwErrorCode,
            ref UInt32 pdwCmdResult,
            UInt32 dwTimeout
            );
        /// <summary>
        /// poTargetNetId is passed by value here, not by ref as in ecwAoeRead, so the struct is
        /// only copied in and any change native code makes to it is not seen by the caller.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeReadReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] SDN_EC_T_AOE_NETID poTargetNetId,
            UInt16 wTargetPort,
            UInt32 dwIndexGroup,
            UInt32 dwIndexOffset,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The net id goes by ref. Error code and command result come back through ref, and pbyData
        /// is read for dwDataLen bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeWrite(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_AOE_NETID poTargetNetId,
            UInt16 wTargetPort,
            UInt32 dwIndexGroup,
            UInt32 dwIndexOffset,
            UInt32 dwDataLen,
            Byte[] pbyData,
            ref UInt32 pdwErrorCode,
            ref UInt32 pdwCmdResult,
            UInt32 dwTimeout
            );
        /// <summary>
        /// As in ecwAoeReadReq, the net id struct is passed by value, so it only goes in.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeWriteReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] SDN_EC_T_AOE_NETID poTargetNetId,
            UInt16 wTargetPort,
            UInt32 dwIndexGroup,
            UInt32 dwIndexOffset,
            UInt32 dwTimeout
            );
        /// <summary>
        /// One pinned pbyData array serves both lengths, so it must be at least as large as the
        /// larger of dwReadDataLen and dwWriteDataLen. Writing 8 and reading 32 bytes needs at
        /// least 32.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeReadWrite(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_AOE_NETID poTargetNetId,
            UInt16 wTargetPort,
            UInt32 dwIndexGroup,
            UInt32 dwIndexOffset,
            UInt32 dwReadDataLen,
            UInt32 dwWriteDataLen,
            Byte[] pbyData,
            ref UInt32 pdwDataOutLen,
            ref UInt32 pdwErrorCode,
            ref UInt32 pdwCmdResult,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The net id is passed by value, while the error code and command result come back through
        /// ref. wAoEState and wDeviceState are both UInt16.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAoeWriteControl(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] SDN_EC_T_AOE_NETID poTargetNetId,
            UInt16 wTargetPort,
            UInt16 wAoEState,
            UInt16 wDeviceState,
            UInt32 dwDataLen,
            Byte[] pbyData,
            ref UInt32 pdwErrorCode,
            ref UInt32 pdwCmdResult,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbyData is pinned and filled in place, and the actual length comes back through ref
        /// pdwOutDataLen.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwVoeRead(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            Byte[] pbyData,
            UInt32 dwDataLen,
            ref UInt32 pdwOutDataLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbyData is pinned and read for dwDataLen bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwVoeWrite(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            Byte[] pbyData,
            UInt32 dwDataLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Only the transfer pointer, slave id and timeout are passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwVoeWriteReq(
            UInt32 dwInstanceID,
            IntPtr pMbxTfer,
            UInt32 dwSlaveId,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbyData is pinned and must hold at least dwLength bytes. bOutputData is a 4-byte BOOL
        /// selecting between two sides, and dwOffset is passed unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetProcessData(
            UInt32 dwInstanceID,
            Boolean bOutputData,
            UInt32 dwOffset,
            Byte[] pbyData,
            UInt32 dwLength,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same parameters as ecwGetProcessData; here the pinned array is the source
        /// that native code reads.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetProcessData(
            UInt32 dwInstanceID,
            Boolean bOutputData,
            UInt32 dwOffset,
            Byte[] pbyData,
            UInt32 dwLength,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Offsets and lengths here are in bits. Copying dwBitLengthSrc = 12 bits needs a source
        /// array of at least (12 + 7) / 8 = 2 bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetProcessDataBits(
            UInt32 dwInstanceID,
            Boolean bOutputData,
            UInt32 dwBitOffsetPd,
            Byte[] pbyDataSrc,
            UInt32 dwBitLengthSrc,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is the bit-level read: pbyDataDst must hold dwBitLengthDst bits rounded up to whole
        /// bytes, for example 3 bytes for 17 bits.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetProcessDataBits(
            UInt32 dwInstanceID,
            Boolean bOutputData,
            UInt32 dwBitOffsetPd,
            Byte[] pbyDataDst,
            UInt32 dwBitLengthDst,
            UInt32 dwTimeout
            );
        /// <summary>
        /// wBitLength is UInt16, so one call covers at most 65535 bits, which is 8192 bytes rounded
        /// up, in pbyData.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwForceProcessDataBits(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            Boolean bOutputData,
            UInt32 dwBitOffsetPd,
            UInt16 wBitLength,
            Byte[] pbyData,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the same client, side, offset and bit length as the force call, without data.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReleaseProcessDataBits(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            Boolean bOutputData,
            UInt32 dwBitOffsetPd,
            UInt16 wBitLength,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Only the client id and timeout are needed; no offset or length is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReleaseAllProcessDataBits(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The count is the return value itself.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetNumConnectedSlaves(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This has the same shape as ecwGetNumConnectedSlaves and returns the count directly.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetNumConnectedSlavesMain(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This is the third variant of the same single-argument count call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetNumConnectedSlavesRed(
            UInt32 dwInstanceID
            );
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReadSlaveEEPRomReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wEEPRomStartOffset,
            ref UInt16 pwReadData,
            UInt32 dwReadLen,
            ref UInt32 pdwNumOutData,
            UInt32 dwTimeout
            );
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwWriteSlaveEEPRomReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wEEPRomStartOffset,
            ref UInt16 pwWriteData,
            UInt32 dwWriteLen,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the addressing flag, a 16-bit address and a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReloadSlaveEEPRom(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is ecwReloadSlaveEEPRom with a client id and transfer id added.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReloadSlaveEEPRomReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same shape as ecwReloadSlaveEEPRom under another export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwResetSlaveController(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Both flags are 4-byte BOOLs, passed after the 16-bit address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAssignSlaveEEPRom(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            Boolean bSlavePDIAccessEnable,
            Boolean bForceAssign,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is ecwAssignSlaveEEPRom with a client id and transfer id in front.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAssignSlaveEEPRomReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            Boolean bSlavePDIAccessEnable,
            Boolean bForceAssign,
            UInt32 dwTimeout
            );
        /// <summary>
        /// pbSlavePDIAccessActive is a ref Boolean, marshaled as a pointer to a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwActiveSlaveEEPRom(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            ref Boolean pbSlavePDIAccessActive,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same ref Boolean output as ecwActiveSlaveEEPRom, with client and transfer
        /// ids.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwActiveSlaveEEPRomReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            ref Boolean pbSlavePDIAccessActive,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwHCAcceptTopoChange(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The member count is the return value. It can size the array passed to
        /// ecwHCGetSlaveIdsOfGroup.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwHCGetNumGroupMembers(
            UInt32 dwInstanceID,
            UInt32 dwGroupIndex
            );
        /// <summary>
        /// adwSlaveId is a single ref UInt32. To receive several ids, pass ref to element 0 of an
        /// array with at least dwMaxNumSlaveIds entries; that array is pinned during the call, so
        /// consecutive writes land in it.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwHCGetSlaveIdsOfGroup(
            UInt32 dwInstanceID,
            UInt32 dwGroupIndex,
            ref UInt32 adwSlaveId,
            UInt32 dwMaxNumSlaveIds
            );
        /// <summary>
        /// wPort is UInt16, and bClose and bForce are 4-byte BOOLs.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlavePortState(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            UInt16 wPort,
            Boolean bClose,
            Boolean bForce,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is ecwSetSlavePortState with a client id and transfer id added.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlavePortStateReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            UInt32 dwSlaveId,
            UInt16 wPort,
            Boolean bClose,
            Boolean bForce,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the instance id and slave id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSlaveSerializeMbxTfers(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId
            );
        /// <summary>
        /// This takes the same two ids as ecwSlaveSerializeMbxTfers.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSlaveParallelMbxTfers(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcEnable(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This is the disable counterpart by name to ecwDcEnable.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcDisable(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// pbDcIsEnabled is marshaled as a pointer to a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcIsEnabled(
            UInt32 dwInstanceID,
            ref Boolean pbDcIsEnabled
            );
        /// <summary>
        /// The configuration struct goes in by ref and is copied back after the call.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcConfigure(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DC_CONFIGURE pDcConfigure
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcContDelayCompEnable(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This is the disable counterpart by name to ecwDcContDelayCompEnable.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcContDelayCompDisable(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The config struct is passed by ref, and dwInSyncTimeout is a separate UInt32.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmConfigure(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DCM_CONFIG pDcmConfig,
            UInt32 dwInSyncTimeout
            );
        /// <summary>
        /// The three differences are signed Int32 values and can come back negative. Each ref needs
        /// an initialized variable.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmGetStatus(
            UInt32 dwInstanceID,
            ref UInt32 pdwErrorCode,
            ref Int32 pnDiffCur,
            ref Int32 pnDiffAvg,
            ref Int32 pnDiffMax
            );
        /// <summary>
        /// This is ecwDcmGetStatus plus a signed 64-bit value through an extra ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcxGetStatus(
            UInt32 dwInstanceID,
            ref UInt32 pdwErrorCode,
            ref Int32 pnDiffCur,
            ref Int32 pnDiffAvg,
            ref Int32 pnDiffMax,
            ref Int64 pnTimeStampDiff
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmResetStatus(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The flag comes back through a pointer to a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmGetBusShiftConfigured(
            UInt32 dwInstanceID,
            ref Boolean pbBusShiftConfigured
            );
        /// <summary>
        /// This takes only the instance id. Any output it produces does not return through this
        /// signature.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmShowStatus(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// pnAdjustPermil is a signed Int32, so negative values come back unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDcmGetAdjust(
            UInt32 dwInstanceID,
            ref Int32 pnAdjustPermil
            );
        /// <summary>
        /// The info struct comes back by ref, keyed by the addressing flag and a 16-bit address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveInfo(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_GET_SLAVE_INFO pGetSlaveInfo
            );
        /// <summary>
        /// This uses bStationAddress where ecwGetSlaveInfo uses bFixedAddressing; both are 4-byte
        /// BOOLs.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetCfgSlaveInfo(
            UInt32 dwInstanceID,
            Boolean bStationAddress,
            UInt16 wSlaveAddress,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_CFG_SLAVE_INFO pSlaveInfo
            );
        /// <summary>
        /// This has the same addressing pair as ecwGetCfgSlaveInfo and fills the EoE info struct by
        /// ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetCfgSlaveEoeInfo(
            UInt32 dwInstanceID,
            Boolean bStationAddress,
            UInt16 wSlaveAddress,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_CFG_SLAVE_EOE_INFO pSlaveEoeInfo
            );
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetCfgSlaveSmInfo(
            UInt32 dwInstanceID,
            Boolean bStationAddress,
            UInt16 wSlaveAddress,
            [MarshalAs(UnmanagedType.Struct)]SDN_EC_T_CFG_SLAVE_SM_INFO pSlaveSmInfo
            );
        /// <summary>
        /// The bus slave info struct comes back by ref, addressed the same way as the configuration
        /// calls.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetBusSlaveInfo(
            UInt32 dwInstanceID,
            Boolean bStationAddress,
            UInt16 wSlaveAddress,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_BUS_SLAVE_INFO pSlaveInfo
            );
        /// <summary>
        /// The count comes back as UInt16 and is the value to pass as wNumOfVarsToRead to
        /// ecwGetSlaveInpVarInfo.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveInpVarInfoNumOf(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            ref UInt16 pwSlaveInpVarInfoNumOf
            );
        /// <summary>
        /// This is the output-side counterpart of ecwGetSlaveInpVarInfoNumOf.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveOutpVarInfoNumOf(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            ref UInt16 pwSlaveOutpVarInfoNumOf
            );
        /// <summary>
        /// pSlaveProcVarInfoEntries is a raw byte buffer that must hold wNumOfVarsToRead entries of
        /// the native entry size, which this declaration does not state. pwReadEntries comes back
        /// through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveInpVarInfo(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wNumOfVarsToRead,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pSlaveProcVarInfoEntries,
            ref UInt16 pwReadEntries
            );
        /// <summary>
        /// This has the same parameters as ecwGetSlaveInpVarInfo, and the buffer must fit entries
        /// of its native layout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveInpVarInfoEx(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wNumOfVarsToRead,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pSlaveProcVarInfoEntries,
            ref UInt16 pwReadEntries
            );
        /// <summary>
        /// This is the output-side form of ecwGetSlaveInpVarInfo, with the same buffer sizing rule.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveOutpVarInfo(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wNumOfVarsToRead,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pSlaveProcVarInfoEntries,
            ref UInt16 pwReadEntries
            );
        /// <summary>
        /// This is the output-side form of the Ex variant.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveOutpVarInfoEx(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wNumOfVarsToRead,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pSlaveProcVarInfoEntries,
            ref UInt16 pwReadEntries
            );
        /// <summary>
        /// wSubIndex is UInt16 here, although the CoE calls above take a sub-index as a single
        /// byte.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveOutpVarByObjectEx(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wIndex,
            UInt16 wSubIndex,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry
            );
        /// <summary>
        /// This is the input-side mirror of ecwGetSlaveOutpVarByObjectEx.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveInpVarByObjectEx(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wIndex,
            UInt16 wSubIndex,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry
            );
        /// <summary>
        /// szVariableName has no MarshalAs, so it uses the DllImport default CharSet.Ansi and
        /// travels as a null-terminated ANSI copy. This form fills SDN_EC_T_PROCESS_VAR_INFO.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFindOutpVarByName(
            UInt32 dwInstanceID,
            String szVariableName,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROCESS_VAR_INFO pSlaveOutpVarInfo
            );
        /// <summary>
        /// The same name lookup, but the result type is SDN_EC_T_PROCESS_VAR_INFO_EX.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFindOutpVarByNameEx(
            UInt32 dwInstanceID,
            String szVariableName,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry
            );
        /// <summary>
        /// This is the input-side lookup. The ref struct is the non-Ex type, despite the parameter
        /// name.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFindInpVarByName(
            UInt32 dwInstanceID,
            String szVariableName,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROCESS_VAR_INFO pProcessVarInfoEntry
            );
        /// <summary>
        /// This is the input-side Ex lookup, with the name copied as ANSI.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFindInpVarByNameEx(
            UInt32 dwInstanceID,
            String szVariableName,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry
            );
        /// <summary>
        /// The Ethernet type goes as two separate bytes, so a 16-bit value has to be split by the
        /// caller, for example (byte)(v &gt;&gt; 8) and (byte)(v &amp; 0xFF). The message string is
        /// passed as ANSI.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwEthDbgMsg(
            UInt32 dwInstanceID,
            Byte byEthTypeByte0,
            Byte byEthTypeByte1,
            String szMsg
            );
        /// <summary>
        /// The mismatch struct is passed by value, so it is only copied in.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwBlockNode(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] SDN_EC_T_SB_MISMATCH_DESC pMisMatch,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the instance id and a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwOpenBlockedPorts(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwForceTopologyChange(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The flag comes back through a pointer to a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwIsTopologyChangeDetected(
            UInt32 dwInstanceID,
            ref Boolean pbTopologyChangeDetected
            );
        /// <summary>
        /// This has the same ref Boolean shape as ecwIsTopologyChangeDetected.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwIsTopologyKnown(
            UInt32 dwInstanceID,
            ref Boolean pbTopologyKnown
            );
        /// <summary>
        /// The time comes back as a 64-bit unsigned value through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetBusTime(
            UInt32 dwInstanceID,
            ref UInt64 pqwBusTime
            );
        /// <summary>
        /// pbPresence is marshaled as a pointer to a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwIsSlavePresent(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            ref Boolean pbPresence
            );
        /// <summary>
        /// The return value is the enum itself, not a status code.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern DN_EC_PTS_STATE ecwPassThroughSrvGetStatus(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The start parameters are passed by value, so they are only copied in.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPassThroughSrvStart(
            UInt32 dwInstanceID,
            SDN_EC_T_PTS_SRV_START_PARMS poPtsStartParams,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the instance id and a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPassThroughSrvStop(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same shape as ecwPassThroughSrvStop.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPassThroughSrvEnable(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This has the same shape as ecwPassThroughSrvEnable.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPassThroughSrvDisable(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The start parameters are passed by value and only copied in.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAdsAdapterStart(
            UInt32 dwInstanceID,
            SDN_EC_T_ADS_ADAPTER_START_PARMS poStartParams,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This takes the instance id and a timeout.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwAdsAdapterStop(
            UInt32 dwInstanceID,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The size is the return value itself.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetDiagnosisImageSize(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// pMacSrc is ref without MarshalAs, and it is still marshaled in and back out.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSrcMacAddress(
            UInt32 dwInstanceID,
            ref SDN_ETHERNET_ADDRESS pMacSrc
            );
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetLicenseFingerprint(
            UInt32 dwInstanceID,
            Byte byMethod,
            [MarshalAs(UnmanagedType.Struct)] String szLicenseFingerprint
            );
        /// <summary>
        /// pszLicenseKey uses the default ANSI string marshaling.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetLicenseKey(
            UInt32 dwInstanceID,
            String pszLicenseKey
            );
        /// <summary>
        /// Two UInt32 values come back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetVersion(
            UInt32 dwInstanceID,
            ref UInt32 pdwVersion,
            ref UInt32 pdwVersionType
            );
        /// <summary>
        /// wTraceDataSize is UInt16, so the largest value is 65535.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwTraceDataConfig(
            UInt32 dwInstanceID,
            UInt16 wTraceDataSize
            );
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwTraceDataGetInfo(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] SDN_EC_T_TRACE_DATA_INFO pTraceDataInfo
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFastModeInit(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This has the same single-argument shape as ecwFastModeInit.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFastSendAllCycFrames(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The completion flag comes back through a pointer to a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwFastProcessAllRxFrames(
            UInt32 dwInstanceID,
            ref Boolean pbAreAllCycFramesProcessed
            );
        /// <summary>
        /// pwValue is a single ref UInt16, so exactly one 16-bit value comes back. wAdo is passed
        /// as a 16-bit value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReadSlaveIdentification(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wAdo,
            ref UInt16 pwValue,
            UInt32 dwTimeout
            );
        /// <summary>
        /// This is ecwReadSlaveIdentification with a client id and transfer id added.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwReadSlaveIdentificationReq(
            UInt32 dwInstanceID,
            UInt32 dwClientId,
            UInt32 dwTferId,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wAdo,
            ref UInt16 pwValue,
            UInt32 dwTimeout
            );
        /// <summary>
        /// bDisabled is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlaveDisabled(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            Boolean bDisabled
            );
        /// <summary>
        /// This adds a selection enum, marshaled as its underlying integer, to the single-slave
        /// form.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlavesDisabled(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            DN_EC_T_SLAVE_SELECTION eSlaveSelection,
            Boolean bDisabled
            );
        /// <summary>
        /// This has the same shape as ecwSetSlaveDisabled with a different flag.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlaveDisconnected(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            Boolean bDisconnected
            );
        /// <summary>
        /// This has the same shape as ecwSetSlavesDisabled with a different flag.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSlavesDisconnected(
            UInt32 dwInstanceID,
            Boolean bFixedAddressing,
            UInt16 wSlaveAddress,
            DN_EC_T_SLAVE_SELECTION eSlaveSelection,
            Boolean bDisconnected
            );
        /// <summary>
        /// The current and maximum values come back through two refs.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMemoryUsage(
            UInt32 dwInstanceID,
            ref UInt32 pdwCurrentUsage,
            ref UInt32 pdwMaxUsage
            );
        /// <summary>
        /// This fills the same statistics struct type as ecwGetSlvStatistics.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSlaveStatistics(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SLVSTATISTICS_DESC pSlaveStatisticsDesc
            );
        /// <summary>
        /// This takes the instance id and slave id.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwClearSlaveStatistics(
            UInt32 dwInstanceID,
            UInt32 dwSlaveId
            );
        /// <summary>
        /// The count is the return value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterSyncUnitInfoNumOf(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// wMsuId is 16-bit, and the info struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterSyncUnitInfo(
            UInt32 dwInstanceID,
            UInt16 wMsuId,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MSU_INFO pMsuInfo
            );
        /// <summary>
        /// The buffer and its size go in. pdwDumpSize comes back through ref, separately from
        /// dwBufferSize.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMasterDump(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyBuffer,
            UInt32 dwBufferSize,
            ref UInt32 pdwDumpSize
            );
        /// <summary>
        /// bRefreshSlaveStatistics is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwBadConnectionsDetect(
            UInt32 dwInstanceID,
            Boolean bRefreshSlaveStatistics,
            UInt32 dwTimeout
            );
        /// <summary>
        /// The parameter struct is passed by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSelfTestScan(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SELFTESTSCAN_PARMS pParms
            );
        /// <summary>
        /// This takes a 16-bit configured address and a one-byte port.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDisconnectPort(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            Byte byPort
            );
        /// <summary>
        /// bOn is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwPowerSlave(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            Boolean bOn
            );
        /// <summary>
        /// wIndex is a 16-bit object index.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDeleteSlaveCoeObject(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            UInt16 wIndex
            );
        /// <summary>
        /// This takes only the instance id and a 16-bit configured address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwClearSlaveCoeObjectDictionary(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress
            );
        /// <summary>
        /// This has the same shape as ecwClearSlaveCoeObjectDictionary.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwResetSlaveCoeObjectDictionary(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress
            );
        /// <summary>
        /// wCode is 16-bit, and the payload length is dwDataLen.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSendSlaveCoeEmergency(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            UInt16 wCode,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyData,
            UInt32 dwDataLen
            );
        /// <summary>
        /// dwFrameLen gives the frame size in bytes.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwEoeSendFrame(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyFrame,
            UInt32 dwFrameLen
            );
        /// <summary>
        /// bOutgoing is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetErrorAtSlavePort(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            Byte byPort,
            Boolean bOutgoing
            );
        /// <summary>
        /// Three UInt32 settings are passed after the port and direction.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetErrorGenerationAtSlavePort(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            Byte byPort,
            Boolean bOutgoing,
            UInt32 dwLikelihoodPpm,
            UInt32 dwFixedGoodFramesCnt,
            UInt32 dwFixedErroneousFramesCnt
            );
        /// <summary>
        /// This takes only the instance id and a 16-bit address.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwResetErrorGenerationAtSlavePorts(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress
            );
        /// <summary>
        /// bDown is a BOOL, and the link-down time is a UInt32.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetLinkDownAtSlavePort(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            Byte byPort,
            Boolean bDown,
            UInt32 dwLinkDownTimeMs
            );
        /// <summary>
        /// Three UInt32 settings follow the port, with no direction flag.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetLinkDownGenerationAtSlavePort(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            Byte byPort,
            UInt32 dwLikelihoodPpm,
            UInt32 dwFixedLinkDownTimeMs,
            UInt32 dwFixedLinkUpTimeMs
            );
        /// <summary>
        /// This has the same shape as ecwResetErrorGenerationAtSlavePorts.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwResetLinkDownGenerationAtSlavePorts(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress
            );
        /// <summary>
        /// This takes two 16-bit addresses and a data length.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwVoeSend(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            UInt16 wDstFixedAddress,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pvData,
            UInt32 dwDataLen
            );
        /// <summary>
        /// The info struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetSimSlaveInfo(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_SIM_SLAVE_INFO pSimSlaveInfo
            );
        /// <summary>
        /// The state and status code are both UInt16.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwSetSimSlaveState(
            UInt32 dwInstanceID,
            UInt16 wCfgFixedAddress,
            UInt16 wDeviceState,
            UInt16 wDeviceStatusCode
            );
        /// <summary>
        /// The status struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetMonitorStatus(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_MONITOR_STATUS pStatus
            );
        /// <summary>
        /// The capture parameter struct is passed by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwOpenPacketCapture(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PACKETCAPTURE_PARMS pParms
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwClosePacketCapture(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The info struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwGetPacketCaptureInfo(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PACKETCAPTURE_INFO pInfo
            );
        /// <summary>
        /// This uses the same parameter struct type as ecwOpenPacketCapture.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwStartLivePacketCapture(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PACKETCAPTURE_PARMS pParms
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwStopLivePacketCapture(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This is a third use of the same parameter struct type.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwBacktracePacketCapture(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_PACKETCAPTURE_PARMS pParms
            );
        /// <summary>
        /// The file name is passed as ANSI.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwExportEniBuilderConfig(
            UInt32 dwInstanceID,
            String szFileName
            );

        //
        // Data Recorder
        //
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigAddDataSlave(
            UInt32 dwInstanceID,
            UInt16 wAddress
            );
        /// <summary>
        /// The name goes as a temporary ANSI copy.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigAddDataVariable(
            UInt32 dwInstanceID,
            String pszName
            );
        /// <summary>
        /// dwCount is passed along with the variable name.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigAddDataOversamplingVariable(
            UInt32 dwInstanceID,
            String pszName,
            UInt32 dwCount
            );
        /// <summary>
        /// The offset and size are UInt32, and bInput is a 4-byte BOOL.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigAddDataRange(
            UInt32 dwInstanceID,
            UInt32 dwOffset,
            UInt32 dwSize,
            Boolean bInput
            );
        /// <summary>
        /// nBitOffs and nBitSize are signed Int32.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigRegisterAppVariable(
            UInt32 dwInstanceID,
            String pszName,
            UInt16 wDataType,
            Int32 nBitOffs,
            Int32 nBitSize,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pvData
            );
        /// <summary>
        /// The file path is passed as ANSI.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigLoad(
            UInt32 dwInstanceID,
            String pszFile
            );
        /// <summary>
        /// wLen is UInt16, so at most 65535 bytes can be passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigLoadFromMemory(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyData,
            UInt16 wLen
            );
        /// <summary>
        /// phTrigger receives a handle through ref IntPtr, which the trigger calls below take as
        /// hTrigger. The name and value both travel as ANSI strings.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigAddTriggerByValue(
            UInt32 dwInstanceID,
            ref IntPtr phTrigger,
            String pszName,
            String pszValue,
            DN_EC_T_DAQ_OPERATOR eOperator,
            Boolean bEnable,
            Boolean bStart,
            UInt32 dwDuration,
            UInt32 dwCount
            );
        /// <summary>
        /// Two variable names are compared instead of a name and a value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigAddTriggerByVariable(
            UInt32 dwInstanceID,
            ref IntPtr phTrigger,
            String pszName1,
            String pszName2,
            DN_EC_T_DAQ_OPERATOR eOperator,
            Boolean bEnable,
            Boolean bStart,
            UInt32 dwDuration,
            UInt32 dwCount
            );
        /// <summary>
        /// hTrigger is passed by value.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqTriggerEnable(
            UInt32 dwInstanceID,
            IntPtr hTrigger
            );
        /// <summary>
        /// This is the disable counterpart by name to ecwDaqTriggerEnable.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqTriggerDisable(
            UInt32 dwInstanceID,
            IntPtr hTrigger
            );
        /// <summary>
        /// The count comes back through ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqTriggerGetCount(
            UInt32 dwInstanceID,
            IntPtr hTrigger,
            ref UInt32 pdwCount
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqConfigApply(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// The statistic struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqGetStatistic(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_REC_STATISTIC pStatistic
            );
        /// <summary>
        /// The info struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqMemoryGetInfo(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_MEMORY_INFO pInfo
            );
        /// <summary>
        /// pVariables is a raw byte buffer sized for dwVariablesCount entries.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqMemoryGetVariables(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pVariables,
            UInt32 dwVariablesCount
            );
        /// <summary>
        /// dwIndex selects one record, and dwDataSize is the buffer size.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqMemoryGetData(
            UInt32 dwInstanceID,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyData,
            UInt32 dwDataSize
            );
        /// <summary>
        /// pszBuf is a byte array, not a string or StringBuilder, so any text written into it has
        /// to be decoded by the caller.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqMemoryGetVariableValue(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_MEMORY_VARIABLE pVariable,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyData,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pszBuf,
            UInt32 dwBufLen
            );
        /// <summary>
        /// dwDuration is passed unchanged.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqRecStart(
            UInt32 dwInstanceID,
            UInt32 dwDuration
            );
        /// <summary>
        /// This takes the same dwDuration argument as ecwDaqRecStart.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqRecStop(
            UInt32 dwInstanceID,
            UInt32 dwDuration
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqProcessRt(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// This has the same shape as ecwDaqRecStart under the Rt export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqRecStartRt(
            UInt32 dwInstanceID,
            UInt32 dwDuration
            );
        /// <summary>
        /// This has the same shape as ecwDaqRecStop under the Rt export.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqRecStopRt(
            UInt32 dwInstanceID,
            UInt32 dwDuration
            );
        /// <summary>
        /// The reader info struct comes back by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderOpen(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_READER_INFO pInfo
            );
        /// <summary>
        /// Only the instance id is passed.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderClose(
            UInt32 dwInstanceID
            );
        /// <summary>
        /// dwIndex selects a group, which is written into the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderGetGroup(
            UInt32 dwInstanceID,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_READER_GROUP pGroup
            );
        /// <summary>
        /// dwIndex selects a variable, which is written into the ref struct.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderGetVariable(
            UInt32 dwInstanceID,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_READER_VARIABLE pVariable
            );
        /// <summary>
        /// dwRecordDataSize gives the buffer size for the record selected by dwIndex.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderGetRecordData(
            UInt32 dwInstanceID,
            UInt32 dwIndex,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyRecordData,
            UInt32 dwRecordDataSize
            );
        /// <summary>
        /// This has the same shape as ecwDaqMemoryGetVariableValue, with the reader variable struct
        /// passed by ref.
        /// </summary>
        [DllImport("EcWrapper", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 ecwDaqReaderGetVariableValue(
            UInt32 dwInstanceID,
            [MarshalAs(UnmanagedType.Struct)] ref SDN_EC_T_DAQ_READER_VARIABLE pVariable,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pbyData,
            [MarshalAs(UnmanagedType.Struct)] Byte[] pszBuf,
            UInt32 dwBufLen
            );
    }
}
