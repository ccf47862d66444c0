using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EcWrapperDotNet
{
    /// <summary>
    /// Class which contains all methods which has to be called from a managed .NET application.
    /// </summary>
    public partial class CEcWrapperDotNet : IDisposable
    {
        #region private members

        private const uint REMOTE_CYCLE_TIME = 2;
        private const uint REMOTE_WD_TO_LIMIT = 10000;

        private const uint REMOTE_RECV_THREAD_PRIO = 0; // Asumes windows thread prio.'Same as main' equals EC_T_THREAD_PARMS.dwPrio = 0
        private const uint MAIN_THREAD_PRIO = 0; // Asumes windows thread prio.

        private ECError m_eLastScanBusRes;
        private static CEcWrapperDotNet m_oRasConnectionInstance;
        private static CEcWrapperDotNet m_oMbxGatewayConnectionInstance;
        private uint m_dwMasterInstanceId;
        private uint m_dwClientId;
        private uint  m_dwRasCookie;
        private EcRunMode m_tRunMode;
        private IntPtr m_pvTimingEvent;

        private bool m_TimingTaskRunning = false;
        private IntPtr m_pEoe;

        private IntPtr _motionHandle;

        private const uint ECWRAPPER_API_VERSION = 0x69244CD7;

        #endregion private members

        // the packed version of the EcWrapper API
        public static uint s_EC_VERSION { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_EC_VERSION); } }
        public static uint s_ATECAT_SIGNATURE { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_ATECAT_SIGNATURE); } }
        public static uint s_INVALID_SLAVE_ID { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_INVALID_SLAVE_ID); } }
        public static uint s_MASTER_SLAVE_ID { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_MASTER_SLAVE_ID); } }
        public static uint s_MAX_NUMOF_MASTER_INSTANCES { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_MAX_NUMOF_MASTER_INSTANCES); } }
        public static uint s_MASTER_RED_SLAVE_ID { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_MASTER_RED_SLAVE_ID); } }
        public static uint s_EL9010_SLAVE_ID { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_EL9010_SLAVE_ID); } }
        public static uint s_FRAMELOSS_SLAVE_ID { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_FRAMELOSS_SLAVE_ID); } }
        public static uint s_JUNCTION_RED_FLAG { get { return CEcWrapper.ecwGetDefaultValue(EC_T_DEFALT_VALUE.EC_T_DEFALT_VALUE_JUNCTION_RED_FLAG); } }

        #region handling notifications from stack

        public event EcNotification OnEcNotification;
        public event AppNotification OnAppNotification;
        public event RasNotification OnRasNotification;
        public event TranslateNotification OnTranslateNotification;
        public event PerfNotification OnPerfNotification;
        public event DbgMsgNotification OnDbgMsgNotification;

        /// <summary>
        /// These delegates are handed to native code as function pointers and must stay referenced
        /// by this instance for as long as native code may call them.
        /// </summary>
        private NativeEcEventNotif m_pfNativEcEvent;
        private NativeCycFrameRxEvent m_pfNativCycFrameRxEvent;
        private CycFrameRxCallback m_pfnCycFrameRxCallback;
        private NativeRapiNotif m_pfNativRasEvent;
        private NativePerfNotif m_pfNativPerfEvent;
        private NativeTranslateNotif m_pfNativTranslateEvent;
        private NativeDbgMsgNotif m_pfNativDbgMsgEvent;

        private NativeRasCheckTokenNotif m_pfNativRasCheckToken;
        private RasCheckTokenCallback m_pfnRasCheckTokenCallback;
        #endregion // handling notifications from stack

        private List<ThrottleElem> m_cThrottleQueue = new List<ThrottleElem>();

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected CEcWrapperDotNet()
        {
            m_dwClientId = default(uint);
            m_dwMasterInstanceId = default(uint);
            m_eLastScanBusRes = ECError.EC_NOTFOUND;
            m_tRunMode = EcRunMode.None;
            m_dwRasCookie = default(uint);
            m_pvTimingEvent = default(IntPtr);
            m_pEoe = default(IntPtr);

            OnEcNotification += OnHandleEcNotification;

            // register native notification functions
            m_pfNativEcEvent = new NativeEcEventNotif(ThrowEcEvent);
            // The delegate fields keep each callback alive for the lifetime of this object; native
            // code only holds the function pointers from GetFunctionPointerForDelegate, so letting
            // a delegate be collected would leave native code calling freed memory.
            m_pfNativCycFrameRxEvent = new NativeCycFrameRxEvent(ThrowCycFrameRxEvent);            
            m_pfNativRasEvent = new NativeRapiNotif(ThrowRasEvent);
            m_pfNativTranslateEvent = new NativeTranslateNotif(ThrowTranslateEvent);
            m_pfNativPerfEvent = new NativePerfNotif(ThrowPerfEvent);
            m_pfNativDbgMsgEvent = new NativeDbgMsgNotif(ThrowDbgMsgEvent);
            m_pfNativRasCheckToken = new NativeRasCheckTokenNotif(ThrowRasCheckTokenEvent);
        
        }

        public void Dispose()
        {
            OnEcNotification -= OnHandleEcNotification;
        }

        /// <summary>
        /// Method which is called inside native notification function
        /// </summary>
        /// <param name="dwCode">EtherCAT Master notification code</param>
        /// <param name="unmParms">Pointer to notification data, call CEcWrapper.ecwGetNotificationData to get right pointer</param>
        private uint ThrowEcEvent(uint dwCode, IntPtr unmParms)
        {
            
            // Stack and app notification: this is called within ISR/DPC/SoftIRQ context and thus must respond ASAP.
            // Therefore it is not possible to remote this callback. It is also not allowed to call EC Master API within this callback.

            try
            {
                // Throttled notifications are dropped here, before any data is fetched or
                // marshalled, so the callback returns as fast as possible.
                if (IsThrottledNotification((DN_NotifyCode)dwCode))
                {
                    return 0;
                }

                // application notifications use the code range 0x80000..0x8FFFF
                bool bAppNotification = (dwCode >= 0x80000 && dwCode <= 0x8FFFF);

                // Application codes are mapped to code 0 so that GetNotificationDataType sees one
                // generic type for the whole application range instead of each raw code.
                DN_NotifyCode notificationType = (DN_NotifyCode)(bAppNotification ? 0 : dwCode);

                CEcWrapperTypes.NotificationDataType eDataType = CEcWrapperTypes.GetNotificationDataType(notificationType);

                IntPtr pData = IntPtr.Zero;
                uint uiSize = 0;

                // A nonzero result means the data could not be resolved; the notification is then
                // dropped without raising any event.
                if (CEcWrapper.ecwGetNotificationData(dwCode, (uint)eDataType, unmParms, ref pData, ref uiSize) != 0)
                {
                    return 0;
                }

                if (bAppNotification)
                {
                    // call application specific notification function
                    if (OnAppNotification != null)
                    {
                        // The native data is copied into a managed array so handlers never touch
                        // native memory that is only valid during this callback.
                        byte[] data_out = new byte[uiSize];
                        IntPtr data_ptr = Marshal.AllocHGlobal(data_out.Length);

                        Marshal.Copy(pData, data_out, 0, data_out.Length);

                        byte[] rspData;
                        // Handlers see the application code relative to the start of the range,
                        // for example 0x80005 arrives as 5.
                        OnAppNotification(dwCode - 0x80000, data_out, out rspData);

                        Marshal.FreeHGlobal(data_ptr);

                        // A null response leaves the native notification data untouched; only a
                        // non-null array is passed back.
                        if (rspData != null)
                        {
                            // marshall rsp data
                            IntPtr data_unmPtr = Marshal.AllocHGlobal(rspData.Length);
                            Marshal.Copy(rspData, 0, data_unmPtr, rspData.Length);

                            // update result
                            CEcWrapper.ecwSetNotificationData(unmParms, data_unmPtr, (uint)rspData.Length);

                            // The response buffer is freed right after ecwSetNotificationData
                            // returns, so the native side must copy the data during that call.
                            Marshal.FreeHGlobal(data_unmPtr);
                        }
                    }

                    return 0;
                }

                object data = CEcWrapperTypes.ConvNotificationData(notificationType, pData);
                string[] errMsgs = GetNotificationErrMsg(false, dwCode, unmParms);

                // else, notify EC-Master notification
                ReportEcNotification((DN_NotifyType)((int)CEcWrapper.ecwParseNotificationType(dwCode)), notificationType, data, errMsgs);

                // Every path returns 0, including the exception path, so no managed exception
                // crosses back into native code.
                return 0;

            }
            catch(Exception e)
            {
                // and report it to the notification thread
                DN_EC_LOG_TYPE lType = DN_EC_LOG_TYPE.MASTER;

                // check which run mode is used
                if (m_tRunMode == EcRunMode.SimulatorSil || m_tRunMode == EcRunMode.SimulatorHil)
                    lType = DN_EC_LOG_TYPE.SIMULATOR;

                // Monitor is checked after the simulator modes; the run modes are distinct, so at
                // most one of these assignments applies.
                if (m_tRunMode == EcRunMode.Monitor)
                    lType = DN_EC_LOG_TYPE.MONITOR;

                // report log
                ReportException(string.Format("ThrowEcEvent(dwCode={0})", (DN_NotifyCode)dwCode), lType, e);
                return 0;
            }            
        }

        /// <summary>
        /// Register callback for fast and/or slow cyclic task and register slow cyclic frame rx callback
        /// </summary>
        /// <param name="pfnCallback">delegate for callback function (typeof CycFrameRxCallback)</param>
        /// <returns>return EC_E_NOERROR on success, error code otherwise</returns>
        public ECError SetCycFrameRxCallback(CycFrameRxCallback pfnCallback)
        {
            // The managed callback is stored before the native registration so that a frame
            // arriving right after registration already finds it.
            m_pfnCycFrameRxCallback = pfnCallback;

            // check parameter
            InternalTypes.SDN_EC_T_CYCFRAME_RX_CBDESC oCycCallbackDesc = new InternalTypes.SDN_EC_T_CYCFRAME_RX_CBDESC();
            oCycCallbackDesc.pCallbackContext = IntPtr.Zero;

            // Passing a null callback registers a zero function pointer, which removes the native
            // callback; the native trampoline is used only when a managed callback exists.
            if (pfnCallback == null)
                oCycCallbackDesc.pfnCallback = IntPtr.Zero;
            else
                oCycCallbackDesc.pfnCallback = Marshal.GetFunctionPointerForDelegate(m_pfNativCycFrameRxEvent);

            // marshal input parameter
            uint dwCode = 22;

            // The descriptor is pinned so its address stays fixed while native code reads it; it
            // is released once the control call returns.
            GCHandle pCallBackDescHandle = GCHandle.Alloc(oCycCallbackDesc, GCHandleType.Pinned);
            IntPtr pInBuf = pCallBackDescHandle.AddrOfPinnedObject();
            uint dwInBufSize = (uint)Marshal.SizeOf(oCycCallbackDesc);
            IntPtr pOutBuf = IntPtr.Zero;
            uint dwOutBufSize = 0;
            uint dwNumOutData = 0;

            ECError eIctlRes = ConvResAsError(CEcWrapper.ecwIoControl2(m_dwMasterInstanceId, dwCode, pInBuf, dwInBufSize, pOutBuf, dwOutBufSize, ref dwNumOutData));

            // The handle is freed on every path after the call, whatever the result, so the pin
            // never outlives the control call.
            pCallBackDescHandle.Free();

            return ReportErrorCode(eIctlRes);
        }

        /// <summary>
        /// Method which is called inside native callback function for cyclic frame rx notification
        /// </summary>
        /// <param name="dwTaskId">refers to HW sync.state</param>
        /// <param name="pCallbackContext"></param>
        private uint ThrowCycFrameRxEvent(uint dwTaskId, IntPtr pCallbackContext)
        {
            // Stack and app notification: this is called within ISR/DPC/SoftIRQ context and thus must respond ASAP.
            // Therefore it is not possible to remote this callback. It is also not allowed to call EC Master API within this callback.

            try
            {
                // The callback may be null when registration was cleared, so it is checked on
                // every frame.
                if (m_pfnCycFrameRxCallback != null)
                {
                    m_pfnCycFrameRxCallback(dwTaskId);
                }

                return 0;

            }
            catch (Exception e)
            {
                // and report it to the notification thread
                DN_EC_LOG_TYPE lType = DN_EC_LOG_TYPE.MASTER;

                // check which run mode is used
                if (m_tRunMode == EcRunMode.SimulatorSil || m_tRunMode == EcRunMode.SimulatorHil)
                    lType = DN_EC_LOG_TYPE.SIMULATOR;

               if (m_tRunMode == EcRunMode.Monitor)
                    lType = DN_EC_LOG_TYPE.MONITOR;

                // report log
                ReportException(string.Format("ThrowCycFrameRxEvent(dwTaskId={0})", dwTaskId), lType, e);
                return 0;
            }
        }

        /// <summary>
        /// Method which is called inside native notification function
        /// </summary>
        /// <param name="dwCode">EtherCAT Master notification code</param>
        /// <param name="unmParms">Pointer to notification data, call CEcWrapper.ecwGetNotificationData to get right pointer</param>
        private uint ThrowRasEvent(uint dwCode, IntPtr unmParms)
        {

            try
            {
                // get notification data pointer
                IntPtr pData = IntPtr.Zero;
                uint uiSize = 0;
                if (CEcWrapper.ecwGetNotificationData(dwCode, 0, unmParms, ref pData, ref uiSize) != 0)
                {
                    return 0;
                }


                // convert native DN_RasNotifyCode
                DN_RasNotifyCode code = (DN_RasNotifyCode)dwCode;

                // convert given data
                object data = CEcWrapperTypes.ConvRasNotificationData(code, pData);

                // get error messages
                string[] errMsgs = GetNotificationErrMsg(true, dwCode, unmParms);

                // The instance list is walked under its lock so instances cannot be added or
                // removed while a notification is dispatched.
                lock (m_oInstancesLock)
                {
                    // Only notify callback of the active instance
                    uint ui64Cookie = GetRasNotificationCookie(code, data);

                    foreach (CEcWrapperDotNet obj in m_oInstances)
                    {
                        // notify EC-Master notification
                        if (obj.OnRasNotification != null)
                        {
                            // Cookie 0 means the notification carries no connection identity; it
                            // goes to every instance that has handlers.
                            if (ui64Cookie == 0)
                            {
                                // notify about internal EC-Master notification
                                obj.ReportRasNotification((DN_NotifyType)((int)CEcWrapper.ecwParseNotificationType(dwCode)), code, data, errMsgs);
                            }
                            else
                            {
                                // Save Cookie when receiving initial connection notification
                                if (m_dwRasCookie == 0 && code == DN_RasNotifyCode.CONNECTION)
                                    m_dwRasCookie = ui64Cookie;

                                // notify about external RAS Server notification. Use this if just want to notify 
                                // within registered instance.
                                if (obj.m_dwRasCookie == 0 || obj.m_dwRasCookie == ui64Cookie)
                                {
                                    obj.ReportRasNotification((DN_NotifyType)((int)CEcWrapper.ecwParseNotificationType(dwCode)), code, data, errMsgs);
                                }
                            }
                        }
                    }
                }

                return 0;

            }
            catch (Exception e)
            {
                // and report it to the notification thread
                ReportException(string.Format("ThrowRasEvent(dwCode={0})", (DN_RasNotifyCode)dwCode), DN_EC_LOG_TYPE.RASCLIENT, e);
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 when there is no data or the code carries no cookie, which callers treat as
        /// not bound to a connection.
        /// </summary>
        private uint GetRasNotificationCookie(DN_RasNotifyCode code, object obj)
        {
            if (obj == null)
                return 0;

            // CONNECTION is handled by this first branch, so the CONNECTION test in the next
            // condition is never reached and only UNREGISTER uses the registration descriptor.
            if(code == DN_RasNotifyCode.CONNECTION)
            {
                DN_ECMASTERRAS_T_CONNOTIFYDESC oDesc = (DN_ECMASTERRAS_T_CONNOTIFYDESC)(obj);
                return oDesc.dwCookie;
            }
            if ( code == DN_RasNotifyCode.CONNECTION
                || code == DN_RasNotifyCode.UNREGISTER)
            {
                DN_ECMASTERRAS_T_REGNOTIFYDESC oDesc = (DN_ECMASTERRAS_T_REGNOTIFYDESC)(obj);
                return oDesc.dwCookie;
            }
            else if (code == DN_RasNotifyCode.MARSHALERROR)
            {
                DN_ECMASTERRAS_T_MARSHALERRORDESC oDesc = (DN_ECMASTERRAS_T_MARSHALERRORDESC)(obj);
                return oDesc.dwCookie;
            }
            else if (code == DN_RasNotifyCode.NONOTIFYMEMORY
                || code == DN_RasNotifyCode.STDNOTIFYMEMORYSMALL
                || code == DN_RasNotifyCode.MBXNOTIFYMEMORYSMALL
                )
            {
                DN_ECMASTERRAS_T_NONOTIFYMEMORYDESC oDesc = (DN_ECMASTERRAS_T_NONOTIFYMEMORYDESC)(obj);
                return oDesc.dwCookie;
            }

            return 0;
        }

        /// <summary>
        /// Method for retrieving error messages from unmanaged code  
        /// </summary>
        /// <param name="bRas">false = EtherCAT Master,  true = EtherCAT Master RAS</param>
        /// <param name="dwCode">EtherCAT Master or EtherCAT Master RAS notification code</param>
        /// <param name="unmParms">Pointer to notification data, call CEcWrapper.ecwGetNotificationData to get right pointer</param>
        /// <returns>Array of error messages (empty if no messages available)</returns>
        private string[] GetNotificationErrMsg(bool bRas, uint dwCode, IntPtr unmParms)
        {
            List<string> oErrMsgs = new List<string>();


            IntPtr pErr = new IntPtr();

            ECError eRes = (ECError)(bRas ? CEcWrapper.ecwParseRasNotificationErrMsg(m_dwMasterInstanceId, dwCode, unmParms, ref pErr) : CEcWrapper.ecwParseNotificationErrMsg(m_dwMasterInstanceId, dwCode, unmParms, ref pErr));

            // Messages are read by index until the native call reports an error, so the first
            // failing index marks the end of the list; the list is freed only if parsing
            // succeeded.
            if ((uint)eRes == 0)
            {
                uint uiIdx = 0;
                InternalTypes.SDN_EC_STRING_HLP sErr = new InternalTypes.SDN_EC_STRING_HLP();

                eRes = (ECError)CEcWrapper.ecwGetNotificationErrMsg(pErr, uiIdx, ref sErr);
                while ((uint)eRes == 0)
                {
                    oErrMsgs.Add(sErr.Data);
                    eRes = (ECError)CEcWrapper.ecwGetNotificationErrMsg(pErr, ++uiIdx, ref sErr);
                }

                CEcWrapper.ecwFreeNotificationErrMsg(pErr);
            }

            // Always returns an array, empty when there are no messages or parsing failed, so
            // callers never get null.
            return oErrMsgs.ToArray();
        }


        private void ThrowPerfEvent(string pszFktName, uint dwTime, IntPtr pUserData)
        {
            if (OnPerfNotification != null)
                OnPerfNotification(pszFktName, dwTime);
        }

        private void ThrowTranslateEvent(uint code, ref InternalTypes.SDN_EC_STRING_HLP msg, IntPtr pUserData)
        {
            if (OnTranslateNotification != null)
                OnTranslateNotification(code, ref msg.Data);
        }

        private void ThrowDbgMsgEvent(uint type, uint severity, string msg, IntPtr pUserData)
        {
            ReportDbgMsgNotification((DN_EC_LOG_TYPE)type, (DN_EC_LOG_LEVEL)severity, msg);
        }

        private uint ThrowRasCheckTokenEvent(IntPtr pvCheckTokenContext, IntPtr pbyToken, uint dwTokenSize)
        {
            // Callback is called ins EC Master context
            try
            {
                if (m_pfnRasCheckTokenCallback != null)
                {
                    // Convert to byte array
                    byte[] pabyToken = null;
                    // A null pointer or zero size gives the callback a null token rather than an
                    // empty array.
                    if (pbyToken != IntPtr.Zero && dwTokenSize > 0)
                    {
                        pabyToken = new byte[dwTokenSize];
                        Marshal.Copy(pbyToken, pabyToken, 0, (int)dwTokenSize);
                    }

                    // Call user defined callback
                    return (uint)m_pfnRasCheckTokenCallback(pabyToken);
                }
                else
                {
                    // Without a registered callback, and after any exception, the same nonzero
                    // status is returned instead of 0.
                    return 0x9811019B;
                }

            }
            catch (Exception e)
            {
                // and report it to the notification thread
                DN_EC_LOG_TYPE lType = DN_EC_LOG_TYPE.MASTER;

                // check which run mode is used
                if (m_tRunMode == EcRunMode.SimulatorSil || m_tRunMode == EcRunMode.SimulatorHil)
                    lType = DN_EC_LOG_TYPE.SIMULATOR;

                if (m_tRunMode == EcRunMode.Monitor)
                    lType = DN_EC_LOG_TYPE.MONITOR;

                // report log
                ReportException(string.Format("ThrowRasCheckTokenEvent(dwTokenSize={0})", dwTokenSize), lType, e);
                return 0x9811019B;
            }
        }

        protected void ReportEcNotification(DN_NotifyType type, DN_NotifyCode code, object data, string[] errMsgs)
        {
            if (OnEcNotification != null)
                OnEcNotification(type, code, data, errMsgs);
        }

        protected void ReportRasNotification(DN_NotifyType type, DN_RasNotifyCode code, object data, string[] errMsgs)
        {
            if (OnRasNotification != null)
                OnRasNotification(type, code, data, errMsgs);
        }

        protected void ReportDbgMsgNotification(DN_EC_LOG_TYPE type, DN_EC_LOG_LEVEL severity, string msg)
        {
            if (OnDbgMsgNotification != null)
            {
                OnDbgMsgNotification(type, severity, msg);
            }
        }
        /// <summary>
        /// The text holds both the exception and the current stack trace; nothing is reported when
        /// no debug handler is subscribed.
        /// </summary>
        private void ReportException(string fname, DN_EC_LOG_TYPE type, Exception e)
        {
            if (OnDbgMsgNotification != null)
                OnDbgMsgNotification(
                    type,
                    DN_EC_LOG_LEVEL.CRITICAL,
                    string.Format("Exception in '{0}':\n", fname) + e + "\n!STACKTRACE!\n" + System.Environment.StackTrace);
        }

        /// <summary>
        /// Returns the EtherCAT Master run mode
        /// </summary>
        public EcRunMode GetRunMode()
        {
            return m_tRunMode;
        }
        // handle notifications
        private void OnHandleEcNotification(DN_NotifyType type, DN_NotifyCode code, object data, string[] errMsgs)
        {
            switch (code)
            {
                #region Scan Bus
                case DN_NotifyCode.SB_STATUS:
                    {
                        DN_EC_T_SB_STATUS_NTFY_DESC notifData = (DN_EC_T_SB_STATUS_NTFY_DESC)data;
                        // save result code. When we get this notify, the scanbus is already finished.
                        m_eLastScanBusRes = (ECError)(notifData.dwResultCode);
                    } break;

                #endregion // ScanBus
                default:
                    break;
            }
        }

        #region IoctlEcMasterWrapper
        /// <summary>
        /// Register EtherCAT Master client
        /// </summary>
        /// <param name="pRegRes">Registration result details</param>
        /// <returns>Returns EC_E_NOERROR on success, error code otherwise</returns>
        public ECError RegisterClient(out DN_EC_T_REGISTERRESULTS pRegRes)
        {
            // marshal register parameters
            m_dwClientId = 0;
            InternalTypes.SDN_EC_T_REGISTERPARMS oInParms = new InternalTypes.SDN_EC_T_REGISTERPARMS();
            oInParms.pfnNotify = Marshal.GetFunctionPointerForDelegate(m_pfNativEcEvent);
            oInParms.pCallerData = IntPtr.Zero; // not available in .NET

            // marshall registration result
            pRegRes = new DN_EC_T_REGISTERRESULTS();
            // The output structure is prefilled from a default result so the native call receives
            // an initialised buffer.
            InternalTypes.SDN_EC_T_REGISTERRESULTS oOutParms = (InternalTypes.SDN_EC_T_REGISTERRESULTS)CEcWrapperTypes.Conv(pRegRes);

            ECError eRes = ConvResAsError(CEcWrapper.ecwRegisterClient2(m_dwMasterInstanceId, ref oInParms, ref oOutParms));

            // marshall back to client structure
            pRegRes = (DN_EC_T_REGISTERRESULTS)CEcWrapperTypes.Conv(oOutParms);

            // The client id is set only on success; on failure it stays 0 from the reset above.
            if((uint)eRes == 0)
                m_dwClientId = pRegRes.dwClntId;

            return eRes;
        }

        /// <summary>
        /// Unregister EtherCAT Master client
        /// </summary>
        /// <returns>Returns EC_E_NOERROR on success, error code otherwise</returns>
        public ECError UnregisterClient()
        {
            return ConvResAsError(CEcWrapper.ecwUnregisterClient2(m_dwMasterInstanceId, m_dwClientId));
        }

        /// <summary>
        /// Download complete EtherCAT Master log file of EtherCAT Master
        /// </summary>
        /// <param name="pszLog">Returns fragment of log file, empty value if no fragment exists</param>
        /// <returns>Returns EC_E_NOERROR on success, error code otherwise</returns>
        public ECError DcmGetLog(out string pszLog)
        {
            pszLog = null;

            // marshal output parameter
            IntPtr pOutBuf = IntPtr.Zero;

            ECError res = ConvResAsError(CEcWrapper.ecwDcmGetLog(m_dwMasterInstanceId, ref pOutBuf));

            // On error pszLog stays null; on success it holds the ANSI text at the returned native
            // pointer.
            if ((uint)res == 0)
            {
                // convert to string
                pszLog = Marshal.PtrToStringAnsi(pOutBuf);
            }

            return res;
        }
        #endregion
        #region IoctlEcMasterRasWrapper

        private InternalTypes.SDN_ECMASTERRAS_T_SRVPARMS CreateRasSrvParams(DN_EC_T_INITRASPARAMS oParms)
        {
            InternalTypes.SDN_ECMASTERRAS_T_SRVPARMS oRasSrvParms = new InternalTypes.SDN_ECMASTERRAS_T_SRVPARMS();

            oRasSrvParms.oAddr = oParms.abyIpAddr;
            oRasSrvParms.wPort = oParms.wPort;
            // A cycle time or timeout of 0 falls back to the class defaults of 2 and 10000.
            oRasSrvParms.dwCycleTime = (oParms.dwCycleTime > 0) ? oParms.dwCycleTime : REMOTE_CYCLE_TIME;
            oRasSrvParms.dwCommunicationTimeout = (oParms.dwCommunicationTimeout > 0) ? oParms.dwCommunicationTimeout : REMOTE_WD_TO_LIMIT;
            oRasSrvParms.oAcceptorThreadCpuAffinityMask = 0x0;
            oRasSrvParms.dwAcceptorThreadPrio = 0x0;
            oRasSrvParms.dwAcceptorThreadStackSize = 16 * 1024;
            oRasSrvParms.oClientWorkerThreadCpuAffinityMask = 0x0;
            oRasSrvParms.dwClientWorkerThreadPrio = REMOTE_RECV_THREAD_PRIO;
            oRasSrvParms.dwClientWorkerThreadStackSize = 16 * 1024;
            oRasSrvParms.pvRasNotifyCtxt = IntPtr.Zero;
            oRasSrvParms.pfnRasNotify = IntPtr.Zero;
            // Fixed server limits: 0x64 is 100 queued notifications, 0x32 is 50 parallel mailbox
            // transfers and 0x1F4 is an interval of 500.
            oRasSrvParms.dwMaxQueuedNotificationCnt = 0x64;
            oRasSrvParms.dwMaxParallelMbxTferCnt = 0x32;
            oRasSrvParms.dwCycErrInterval = 0x1F4;
            IntPtr pfLogMessageCallback = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
            oRasSrvParms.pfLogMsgCallBack = pfLogMessageCallback;
            oRasSrvParms.dwLogLevel = (uint)oParms.dwLogLevel;
            oRasSrvParms.dwMaxQueuedNotificationSize = oParms.dwMaxQueuedNotificationSize;

            return oRasSrvParms;            
        }

        private InternalTypes.SDN_EC_T_MBX_GATEWAY_SRV_PARMS CreateMbxGatewaySrvParams(DN_EC_T_INIT_MBXGATEWAY_PARMS oParms)
        {
            InternalTypes.SDN_EC_T_MBX_GATEWAY_SRV_PARMS oMbxGatewaySrvParms = new InternalTypes.SDN_EC_T_MBX_GATEWAY_SRV_PARMS();

            oMbxGatewaySrvParms.oAddr = oParms.abyIpAddr;
            oMbxGatewaySrvParms.wPort = oParms.wPort;
            oMbxGatewaySrvParms.dwMaxQueuedFrames = 0xA;
            oMbxGatewaySrvParms.dwThreadPriority = 0x0;
            IntPtr pfLogMessageCallback = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
            oMbxGatewaySrvParms.pfLogMsgCallBack = pfLogMessageCallback;
            oMbxGatewaySrvParms.dwLogLevel = (uint)oParms.dwLogLevel;

            return oMbxGatewaySrvParms;
        }

        private ECError RasClntAddConnection(DN_EC_T_INITRASPARAMS oRasParms)
        {
            // create parameters for client connection
            InternalTypes.SDN_ECMASTERRAS_T_CLNTCONDESC oRasClntDesc = new InternalTypes.SDN_ECMASTERRAS_T_CLNTCONDESC();

            oRasClntDesc.dwCycleTime = (oRasParms.dwCycleTime > 0) ? oRasParms.dwCycleTime : REMOTE_CYCLE_TIME;
            oRasClntDesc.cpuAffinityMask = 0x0;
            oRasClntDesc.dwPktAdminSize = 20;
            oRasClntDesc.dwRecvPrio = REMOTE_RECV_THREAD_PRIO;
            // Watchdog 0 falls back to 500 and timeout 0 to 5000; these client defaults differ
            // from the server default of REMOTE_WD_TO_LIMIT.
            oRasClntDesc.dwWatchDog = (oRasParms.dwWatchDog > 0) ? oRasParms.dwWatchDog : 500;
            oRasClntDesc.dwWDTOLimit = (oRasParms.dwCommunicationTimeout > 0) ? oRasParms.dwCommunicationTimeout : 5000;
            // Only the first four bytes of the address are copied, so abyIpAddr must hold at least
            // four bytes or an IndexOutOfRangeException is thrown.
            oRasClntDesc.oAddr = new byte[4];
            oRasClntDesc.oAddr[0] = oRasParms.abyIpAddr[0];
            oRasClntDesc.oAddr[1] = oRasParms.abyIpAddr[1];
            oRasClntDesc.oAddr[2] = oRasParms.abyIpAddr[2];
            oRasClntDesc.oAddr[3] = oRasParms.abyIpAddr[3];
            oRasClntDesc.wPort = oRasParms.wPort;            
            oRasClntDesc.dwInstanceID = CEcWrapper.ecwGetMasterByID(m_dwMasterInstanceId);
            oRasClntDesc.qwOemKey = oRasParms.qwOemKey;

            GCHandle? oTokenHandle = null, oTlsCertHandle = null, oTlsPrivKeyHandle = null;

            // The token and TLS buffers are pinned only while the native add-connection call runs;
            // the handles are freed right after it.
            if (oRasParms.ConExDesc != null)
            {
                // Token
                oTokenHandle = GCHandle.Alloc(oRasParms.ConExDesc.pbyToken, GCHandleType.Pinned);
                oRasClntDesc.ConExDesc.pbyToken = oTokenHandle.Value.AddrOfPinnedObject();
                oRasClntDesc.ConExDesc.dwTokenSize = oRasParms.ConExDesc.dwTokenSize;
                // Optional TLS
                oTlsCertHandle = GCHandle.Alloc(oRasParms.ConExDesc.pbyTlsCert, GCHandleType.Pinned);
                oRasClntDesc.ConExDesc.pbyTlsCert = oTlsCertHandle.Value.AddrOfPinnedObject();
                oRasClntDesc.ConExDesc.dwTlsCertSize = oRasParms.ConExDesc.dwTlsCertSize;
                oRasClntDesc.ConExDesc.eTlsCertType = oRasParms.ConExDesc.eTlsCertType;
                oRasClntDesc.ConExDesc.bIsRootCert = oRasParms.ConExDesc.bIsRootCert;

                oTlsPrivKeyHandle = GCHandle.Alloc(oRasParms.ConExDesc.pbyTlsPrivKey, GCHandleType.Pinned);
                oRasClntDesc.ConExDesc.pbyTlsPrivKey = oTlsPrivKeyHandle.Value.AddrOfPinnedObject();
                oRasClntDesc.ConExDesc.dwTlsPrivKeySize = oRasParms.ConExDesc.dwTlsPrivKeySize;
                oRasClntDesc.ConExDesc.eTlsPrivKeyType = oRasParms.ConExDesc.eTlsPrivKeyType;
            }

            IntPtr pfLogMessageCallback = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
            oRasClntDesc.pfLogMsgCallBack = pfLogMessageCallback;
            oRasClntDesc.dwLogLevel = (uint)oRasParms.dwLogLevel;

            // The thread is blocked for 300 ms before every connection attempt.
            System.Threading.Thread.Sleep(300);

            uint res = CEcWrapper.ecwRasClntAddConnection(m_dwMasterInstanceId, ref oRasClntDesc);

            if (oTokenHandle.HasValue) oTokenHandle.Value.Free();
            if (oTlsCertHandle.HasValue) oTlsCertHandle.Value.Free();
            if (oTlsPrivKeyHandle.HasValue) oTlsPrivKeyHandle.Value.Free();

            return ConvResAsError(res);
        }

        private ECError RasClntRemoveConnection(uint dwTimeout)
        {
            return ConvResAsError(CEcWrapper.ecwRasClntRemoveConnection(m_dwMasterInstanceId, dwTimeout));
        }

        /// <summary>
        /// Return information about connection
        /// </summary>
        /// <param name="pConInfo">Connection information.</param>
        /// <returns>Returns EC_E_NOERROR on success, error code otherwise</returns>
        public ECError RasGetConnectionInfo(out DN_EC_T_RAS_CONNECTION_INFO pConInfo)
        {
            pConInfo = null;

            InternalTypes.SDN_EC_T_RAS_CONNECTION_INFO oRasConnection = new InternalTypes.SDN_EC_T_RAS_CONNECTION_INFO();
            ECError res = ConvResAsError(CEcWrapper.ecwRasGetConnectionInfo(m_dwMasterInstanceId, ref oRasConnection));

            if ((uint)res != 0)
                return res;

            pConInfo = new DN_EC_T_RAS_CONNECTION_INFO();
            pConInfo.dwAccessLevel = oRasConnection.dwAccessLevel;
            pConInfo.dwAccessControlActive = oRasConnection.dwAccessControlActive;
            return res;
        }

        /// <summary>
        /// Check if remote server is connectable.
        /// </summary>
        /// <param name="abyIpAddr">IP address</param>
        /// <param name="wPort">Port</param>
        /// <returns>Returns if IP address is reachable</returns>
        public static bool IsRemoteServerUp(byte[] abyIpAddr, ushort wPort)
        {
            // Ping doesnot work with loopback port (3)
            if (wPort == 3)
                return true;

            // Any failure while pinging, such as an invalid address, counts as unreachable instead
            // of throwing.
            try
            {
                System.Net.NetworkInformation.Ping myPing = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingReply reply = myPing.Send(new System.Net.IPAddress(abyIpAddr));
                return (reply != null && reply.Status == System.Net.NetworkInformation.IPStatus.Success);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private ECError MbxGatewayClntAddConnection(DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParms)
        {
            // create parameters for client connection
            InternalTypes.SDN_EC_T_MBX_GATEWAY_CLNT_CONDESC oRasClntDesc = new InternalTypes.SDN_EC_T_MBX_GATEWAY_CLNT_CONDESC();

            // As with RAS connections, abyIpAddr must have at least four bytes.
            oRasClntDesc.oAddr = new byte[4];
            oRasClntDesc.oAddr[0] = oMbxGatewayParms.abyIpAddr[0];
            oRasClntDesc.oAddr[1] = oMbxGatewayParms.abyIpAddr[1];
            oRasClntDesc.oAddr[2] = oMbxGatewayParms.abyIpAddr[2];
            oRasClntDesc.oAddr[3] = oMbxGatewayParms.abyIpAddr[3];
            oRasClntDesc.wPort = oMbxGatewayParms.wPort;
            IntPtr pfLogMessageCallback = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
            oRasClntDesc.pfLogMsgCallBack = pfLogMessageCallback;
            oRasClntDesc.dwLogLevel = (uint)oMbxGatewayParms.dwLogLevel;

            System.Threading.Thread.Sleep(300);

            return ConvResAsError(CEcWrapper.ecwMbxGatewayClntAddConnection(m_dwMasterInstanceId, ref oRasClntDesc));
        }

        private ECError MbxGatewayClntRemoveConnection()
        {
            return ConvResAsError(CEcWrapper.ecwMbxGatewayClntRemoveConnection(m_dwMasterInstanceId));
        }
        #endregion
        #region IoctlMbxGatewayClientWrapper

        /// <summary>
        /// Write Object to CoE slave
        /// </summary>
        /// <param name="wAddress">in:    fixed address of the salve</param>
        /// <param name="wObIndex">in:    CoE object requested object index</param>
        /// <param name="byObSubIndex">in:    CoE object requested sub index</param>
        /// <param name="pbyData">in:    CoE object data</param>
        /// <param name="dwDataLen">in:    CoE object data length</param>
        /// <param name="dwTimeout">in:    Zero for default</param>
        /// <param name="dwFlags">in:    EC_MBXGWCLIENT_COESDODL_FLAG_COMPLETE_ACCESS: Complete Access, EC_MBXGWCLIENT_COESDODL_FLAG_USE_SI: Use si</param>
        /// <returns>Returns EC_E_NOERROR on success, error code otherwise</returns>
        public ECError MbxGatewayCoeSdoDownload(ushort wAddress, ushort wObIndex, byte byObSubIndex, byte[] pbyData, uint dwDataLen, uint dwTimeout, uint dwFlags)
        {
            // marshal input parameters
            UInt16 iwAddress = (ushort)CEcWrapperTypes.Conv(wAddress);
            UInt16 iwObIndex = (ushort)CEcWrapperTypes.Conv(wObIndex);
            Byte ibyObSubIndex = (byte)CEcWrapperTypes.Conv(byObSubIndex);
            Byte[] ipbyData = (byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32 idwDataLen = (uint)CEcWrapperTypes.Conv(dwDataLen);
            UInt32 idwTimeout = (uint)CEcWrapperTypes.Conv(dwTimeout);
            UInt32 idwFlags = (uint)CEcWrapperTypes.Conv(dwFlags);

            return ConvResAsError(CEcWrapper.ecwMbxGatewayClntCoeSdoDownload(m_dwMasterInstanceId, iwAddress, iwObIndex, ibyObSubIndex, ipbyData, idwDataLen, idwTimeout, idwFlags));
        }

        /// <summary>
        /// Read Object from CoE slave
        /// </summary>
        /// <param name="wAddress">in:    fixed address of the slave</param>
        /// <param name="wObIndex">in:    CoE object requested object index</param>
        /// <param name="byObSubIndex">in:    CoE object requested sub index</param>
        /// <param name="pbyData">out:    CoE object data</param>
        /// <param name="dwDataLen">in:    CoE object data length</param>
        /// <param name="pdwOutDataLen">out:    Recieved CoE object data length</param>
        /// <param name="dwTimeout">in:    Zero for default</param>
        /// <param name="dwFlags">in    EC_MBXGWCLIENT_COESDOUL_FLAG_COMPLETE_ACCESS: Complete Access, EC_MBXGWCLIENT_COESDOUL_FLAG_USE_SI: Use si</param>
        /// <returns>Returns EC_E_NOERROR on success, error code otherwise</returns>
        public ECError MbxGatewayCoeSdoUpload(ushort wAddress, ushort wObIndex, byte byObSubIndex, byte[] pbyData, uint dwDataLen, out uint pdwOutDataLen, uint dwTimeout, uint dwFlags)
        {
            // marshal input parameters
            UInt16 iwAddress = (ushort)CEcWrapperTypes.Conv(wAddress);
            UInt16 iwObIndex = (ushort)CEcWrapperTypes.Conv(wObIndex);
            Byte ibyObSubIndex = (byte)CEcWrapperTypes.Conv(byObSubIndex);
            Byte[] ipbyData = (byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32 idwDataLen = (uint)CEcWrapperTypes.Conv(dwDataLen);
            // marshal output parameter
            pdwOutDataLen = 0;
            UInt32 ipdwOutDataLen = (UInt32)CEcWrapperTypes.Conv(pdwOutDataLen);
            UInt32 idwTimeout = (uint)CEcWrapperTypes.Conv(dwTimeout);
            UInt32 idwFlags = (uint)CEcWrapperTypes.Conv(dwFlags);

            ECError res = ConvResAsError(CEcWrapper.ecwMbxGatewayClntCoeSdoUpload(m_dwMasterInstanceId, iwAddress, iwObIndex, ibyObSubIndex, ipbyData, idwDataLen, ref ipdwOutDataLen, idwTimeout, idwFlags));

            pdwOutDataLen = ipdwOutDataLen;
            return res;
        }
        #endregion


        /// <summary>
        /// Enable/Disable performance measurement support in the EtherCAT Master. To be called immediately after ecatInitMaster.
        /// </summary>
        /// <param name="bEnable">Enable/Disable performance measurement support in the EtherCAT Master</param>
        public void EnablePerformanceMeasuring(bool bEnable)
        {
            IntPtr pfTimeAppCallback = Marshal.GetFunctionPointerForDelegate(m_pfNativPerfEvent);

            // Disabling passes a zero function pointer; the delegate stays referenced by this
            // instance in either case.
            CEcWrapper.ecwEnablePerformanceMeasuring(m_dwMasterInstanceId, (bEnable ? pfTimeAppCallback : IntPtr.Zero), IntPtr.Zero);
        }
    }
}
