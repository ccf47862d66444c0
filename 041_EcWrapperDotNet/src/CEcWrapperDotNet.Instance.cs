/*
 * Creates and tears down the native wrapper instance behind one object, choosing a single run mode
 * from the runtime type of the init parameters. InitInstanceInt checks the native API version and
 * tears down any earlier mode. It then runs that mode's native init sequence and records the mode
 * in m_tRunMode and the native-assigned id in m_dwMasterInstanceId. DeinitInstance reads both
 * fields to pick the matching teardown, so the two must stay in step. Every other call here passes
 * m_dwMasterInstanceId, so an instance must be initialised first. ReportErrorCode decides whether
 * an error code is returned or thrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using EcWrapperDotNet.InternalTypes;

namespace EcWrapperDotNet
{
    public partial class CEcWrapperDotNet : IDisposable
    {
        /// <summary>
        /// Returns on the first failing native step. bStartTimingTask is read only in master mode.
        /// Some failure paths return the raw native code without going through ReportErrorCode, so
        /// they never throw even when exception handling is enabled.
        /// </summary>
        ECError InitInstanceInt(DN_EC_T_INIT_PARMS oParms, Boolean bStartTimingTask)
        {
            // set the installation path first
            CEcWrapper.ecwSetInstallDir(GetInstallDir());

            // check API version
            uint u32EcApiRuntimeVer = CEcWrapper.ecwGetApiVer();
            // A zero runtime version means the native library could not be loaded; any other
            // mismatch means an incompatible library.
            if (ECWRAPPER_API_VERSION != u32EcApiRuntimeVer)
            {
                if (0 == u32EcApiRuntimeVer)
                {
                    ReportDbgMsgNotification(DN_EC_LOG_TYPE.UNKNOWN, DN_EC_LOG_LEVEL.ERROR,
                        "Library not found: EcWrapper");
                    return ECError.EC_NOTFOUND;
                }
                else ReportDbgMsgNotification(DN_EC_LOG_TYPE.UNKNOWN, DN_EC_LOG_LEVEL.ERROR,
                    string.Format("Invalid wrapper api version ({0} != {1})", ECWRAPPER_API_VERSION, u32EcApiRuntimeVer));
                // Only a non-zero mismatch reaches this return, because the zero case has already
                // returned EC_NOTFOUND.
                return ECError.EC_INVALIDPARM;
            }

            // check if instance already created
            if (EcRunMode.None != m_tRunMode)
            {
                // An instance can hold only one run mode, so any existing one is torn down before
                // the new one is created.
                DeinitInstance();
            }

            // no run mode
            uint dwMasterInstanceId = 0;
            // A null slot means the mode was not requested, and the branches below test these
            // slots for null. If the type matches but its inner object is null, that branch is
            // skipped and control falls through. For example, a DN_EC_T_INIT_PARMS_MASTER with a
            // null oMaster keeps its instance id but ends in plain library access with that id.
            DN_EC_T_INIT_MASTER_PARMS oMasterParams = null;
            DN_EC_T_INITRASPARAMS oRasParams = null;
            DN_EC_T_INITRASPARAMS oRasSrvParams = null;
            DN_EC_T_INITRASPARAMS oSimulatorRasParams = null;
            DN_EC_T_INITRASPARAMS oMonitorRasParams = null;
            DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParams = null;
            DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayClientParams = null;
            // The simulator is the one mode selected by the type check alone rather than by a
            // non-null parameter object. A simulator parameter object with a null oSimulator still
            // yields an SIL instance.
            Boolean bSimulatorInstance = false;
            DN_EC_T_SIMULATOR_INIT_PARMS oSimulatorParams = null;
            DN_EC_T_MONITOR_INIT_PARMS oMonitorParams = null;
            DN_EC_T_DAQ_INIT_PARMS oDaqParams = null;
            DN_EC_T_DAQ_READER_PARMS oDaqReadParams = null;

            // These checks are not exclusive, so a parameter type deriving from several of these
            // classes fills several slots; the branches below then decide precedence: simulator,
            // monitor, RAS servers, mailbox gateway server, DAQ, DAQ reader, master, RAS client,
            // mailbox gateway client, and finally plain library access.
            if (oParms is DN_EC_T_INIT_PARMS_MASTER)
            {
                // dwMasterInstanceId is overwritten by every later matching type, so the last
                // match in this sequence wins. If an object matched both the master and the
                // simulator types, the simulator id would be the one requested.
                dwMasterInstanceId = ((DN_EC_T_INIT_PARMS_MASTER)oParms).dwMasterInstanceId;
                oMasterParams = ((DN_EC_T_INIT_PARMS_MASTER)oParms).oMaster;
            }
            if (oParms is DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER)
            {
                oRasSrvParams = ((DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER)oParms).oRas;
            }
            if (oParms is DN_EC_T_INIT_PARMS_RAS_CLIENT)
            {
                dwMasterInstanceId = ((DN_EC_T_INIT_PARMS_RAS_CLIENT)oParms).dwMasterInstanceId;
                oRasParams = ((DN_EC_T_INIT_PARMS_RAS_CLIENT)oParms).oRas;
            }
            if (oParms is DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT)
            {
                oMbxGatewayClientParams = ((DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT)oParms).oMbxGateway;
            }
            if (oParms is DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER)
            {
                dwMasterInstanceId = ((DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER)oParms).dwMasterInstanceId;
                oMbxGatewayParams = ((DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER)oParms).oMbxGateway;
            }
            if (oParms is DN_EC_T_INIT_PARMS_SIMULATOR)
            {
                bSimulatorInstance = true;
                dwMasterInstanceId = ((DN_EC_T_INIT_PARMS_SIMULATOR)oParms).dwSimulatorInstanceId;
                oSimulatorParams = ((DN_EC_T_INIT_PARMS_SIMULATOR)oParms).oSimulator;
            }
            if (oParms is DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER)
            {
                oSimulatorRasParams = ((DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER)oParms).oRas;
            }
            if (oParms is DN_EC_T_INIT_PARMS_MONITOR)
            {
                dwMasterInstanceId = ((DN_EC_T_INIT_PARMS_MONITOR)oParms).dwMonitorInstanceId;
                oMonitorParams = ((DN_EC_T_INIT_PARMS_MONITOR)oParms).oMonitor;
            }
            if (oParms is DN_EC_T_INIT_PARMS_MONITOR_RAS_SERVER)
            {
                oMonitorRasParams = ((DN_EC_T_INIT_PARMS_MONITOR_RAS_SERVER)oParms).oRas;
            }
            if (oParms is DN_EC_T_INIT_PARMS_DAQ)
            {
                oDaqParams = ((DN_EC_T_INIT_PARMS_DAQ)oParms).oDaq;
            }
            if (oParms is DN_EC_T_INIT_PARMS_DAQ_READER)
            {
                oDaqReadParams = ((DN_EC_T_INIT_PARMS_DAQ_READER)oParms).oDaqReader;
            }

            // NDIS (simulator)
            if (bSimulatorInstance)
            {
                // The id passed in is only the requested one; the native call writes the id it
                // actually assigned into this variable.
                uint dwSimulatorInstanceId = 0;
                ECError result = (ECError)CEcWrapper.ecwSimulatorInit(dwMasterInstanceId, ref dwSimulatorInstanceId);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.SIMULATOR);
                    return result;
                }
                else
                {
                    // Without simulator parameters only the simulator instance is created (SIL);
                    // with them the simulator is also initialised (HIL), and DeinitInstance
                    // deinitialises it again only in HIL mode.
                    if (null != oSimulatorParams)
                    {
                        // The managed parameter object is converted to its native-layout structure
                        // before the log callback pointer is added to it.
                        SDN_EC_T_SIMULATOR_INIT_PARMS oInitParams = (SDN_EC_T_SIMULATOR_INIT_PARMS)CEcWrapperTypes.Conv(oSimulatorParams);

                        // The native side calls back through this pointer, so the delegate in
                        // m_pfNativDbgMsgEvent must stay referenced for as long as the native
                        // instance lives.
                        IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
                        oInitParams.pfLogMsgCallBack = pfLogMsgCallBack;

                        // This runs only after ecwSimulatorInit has succeeded, and it uses the id
                        // that call returned, not the requested one.
                        result = (ECError)CEcWrapper.ecwInitSimulator2(dwSimulatorInstanceId, ref oInitParams);
                        if (result != ECError.EC_NOERROR)
                        {
                            // Undo the successful ecwSimulatorInit so a failed second stage leaves
                            // no native instance behind; the monitor and DAQ paths below do the
                            // same.
                            CEcWrapper.ecwSimulatorDeinit(dwSimulatorInstanceId);
                            return result;
                        }
                        m_tRunMode = EcRunMode.SimulatorHil;
                    }
                    else m_tRunMode = EcRunMode.SimulatorSil;
                }
                // The native-assigned id, not the requested one, is what later calls and
                // DeinitInstance use for both SIL and HIL.
                m_dwMasterInstanceId = dwSimulatorInstanceId;
                // Paired with EnableTranslation(false) in DeinitInstance and on the master's
                // timing-task failure path.
                EnableTranslation(true);
                return ECError.EC_NOERROR;
            }
            // monitor (simulator)
            if (null != oMonitorParams)
            {
                uint dwMonitorInstanceId = 0;
                // The monitor is created in two stages, like the HIL simulator: the instance
                // first, then its initialisation with the converted parameters.
                ECError result = (ECError)CEcWrapper.ecwMonitorInit(dwMasterInstanceId, ref dwMonitorInstanceId);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.MONITOR);
                    return result;
                }
                SDN_EC_T_MONITOR_INIT_PARMS oInitParams = (SDN_EC_T_MONITOR_INIT_PARMS)CEcWrapperTypes.Conv(oMonitorParams);

                IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
                oInitParams.pfLogMsgCallBack = pfLogMsgCallBack;

                result = (ECError)CEcWrapper.ecwInitMonitor2(dwMonitorInstanceId, ref oInitParams);
                if (ECError.EC_NOERROR != result)
                {
                    CEcWrapper.ecwMonitorDeinit(dwMonitorInstanceId);
                    return (result);
                }
                // The mode and id are recorded only after both stages succeed. A failure here
                // therefore leaves m_tRunMode unchanged.
                m_tRunMode = EcRunMode.Monitor;
                m_dwMasterInstanceId = dwMonitorInstanceId;
                EnableTranslation(true);
                return ECError.EC_NOERROR;
            }
            // RAS server
            if (null != oRasSrvParams)
            {
                // The run mode is set before the start call, so even on failure DeinitInstance
                // will try to stop a RAS server.
                m_tRunMode = EcRunMode.RasServer;
                uint dwSrvInstanceId = 0;
                // CreateRasSrvParams builds the base structure. The check-token callback and TLS
                // fields set below are written over it afterwards.
                SDN_ECMASTERRAS_T_SRVPARMS oCEcRasParams = CreateRasSrvParams(oRasSrvParams);

                if (null != oRasSrvParams.pfCheckToken)
                {
                    // The native side receives the pointer for the wrapper's own
                    // m_pfNativRasCheckToken delegate, not the caller's delegate. The caller's
                    // delegate is kept separately in m_pfnRasCheckTokenCallback.
                    IntPtr pfCheckTokenPtr = Marshal.GetFunctionPointerForDelegate(m_pfNativRasCheckToken);
                    oCEcRasParams.pfCheckToken = pfCheckTokenPtr;
                    oCEcRasParams.pvCheckTokenContext = IntPtr.Zero;

                    m_pfnRasCheckTokenCallback = oRasSrvParams.pfCheckToken;
                }
                else
                {
                    // Clears any callback kept from an earlier RAS server init on this object.
                    m_pfnRasCheckTokenCallback = null;
                }

                // The certificate and key arrays are pinned only for the duration of the start
                // call, so the native server must have consumed or copied them before
                // ecwRasSrvStart returns.
                GCHandle? hTlsCert = null;
                GCHandle? hTlsPrivKey = null;
                // Both arrays are pinned whenever a connection descriptor is given. The
                // descriptor's size fields, not the array lengths, tell the native side how many
                // bytes to read, so each size must not exceed its array's length.
                if (oRasSrvParams.ConExDesc != null)
                {
                    hTlsCert = GCHandle.Alloc(oRasSrvParams.ConExDesc.pbyTlsCert, GCHandleType.Pinned);
                    IntPtr pTlsCert = hTlsCert.Value.AddrOfPinnedObject();
                    oCEcRasParams.pbyTlsCert = pTlsCert;
                    oCEcRasParams.dwTlsCertSize = oRasSrvParams.ConExDesc.dwTlsCertSize;
                    oCEcRasParams.eTlsCertType = oRasSrvParams.ConExDesc.eTlsCertType;

                    hTlsPrivKey = GCHandle.Alloc(oRasSrvParams.ConExDesc.pbyTlsPrivKey, GCHandleType.Pinned);
                    IntPtr pTlsPrivKey = hTlsPrivKey.Value.AddrOfPinnedObject();
                    oCEcRasParams.pbyTlsPrivKey = pTlsPrivKey;
                    oCEcRasParams.dwTlsPrivKeySize = oRasSrvParams.ConExDesc.dwTlsPrivKeySize;
                    oCEcRasParams.eTlsPrivKeyType = oRasSrvParams.ConExDesc.eTlsPrivKeyType;
                }

                ECError eResult;
                // ConvResAsError turns the unsigned native result into an ECError. It throws
                // instead of returning when exception handling is enabled.
                eResult = ConvResAsError(CEcWrapper.ecwRasSrvStart(ref oCEcRasParams, false, ref dwSrvInstanceId));

                // Both handles are freed whether or not the start succeeded; freeing them before
                // the call would let the collector move the arrays under the native pointers.
                if (hTlsCert != null)
                {
                    hTlsCert.Value.Free();
                }
                if (hTlsPrivKey != null)
                {
                    hTlsPrivKey.Value.Free();
                }

                if (ECError.EC_NOERROR != eResult)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.RASSERVER);
                }
                // The id is stored whether or not the start succeeded. On failure it holds
                // whatever the native call left in it, starting from zero.
                m_dwMasterInstanceId = dwSrvInstanceId;
                return eResult;
            }
            // RAS server (simulator)
            if (null != oSimulatorRasParams)
            {
                // Same scheme as the master RAS server, but without a check-token callback or TLS
                // material. The mode is likewise set before the start call.
                m_tRunMode = EcRunMode.SimulatorRasServer;
                uint dwSimulatorInstanceId = 0;
                SDN_ECMASTERRAS_T_SRVPARMS oCEcRasParams = CreateRasSrvParams(oSimulatorRasParams);
                ECError eResult;
                eResult = ConvResAsError(CEcWrapper.ecwSimulatorRasSrvStart(ref oCEcRasParams, false, ref dwSimulatorInstanceId));
                if (ECError.EC_NOERROR != eResult)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.SIMULATORRASSERVER);
                }
                m_dwMasterInstanceId = dwSimulatorInstanceId;
                return eResult;
            }
            // RAS server (monitor)
            if (null != oMonitorRasParams)
            {
                // Monitor variant of the RAS server. It is stopped in DeinitInstance through
                // ecwMonitorRasSrvStop with a 3000 timeout.
                m_tRunMode = EcRunMode.MonitorRasServer;
                uint dwMonitorInstanceId = 0;
                SDN_ECMASTERRAS_T_SRVPARMS oCEcRasParams = CreateRasSrvParams(oMonitorRasParams);
                ECError eResult;
                eResult = ConvResAsError(CEcWrapper.ecwMonitorRasSrvStart(ref oCEcRasParams, false, ref dwMonitorInstanceId));
                if (ECError.EC_NOERROR != eResult)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.MONITORRASSERVER);
                }
                m_dwMasterInstanceId = dwMonitorInstanceId;
                return eResult;
            }
            // MbxGateway Server
            if (null != oMbxGatewayParams)
            {
                // The mode is set before the start call, so a failed start still leads
                // DeinitInstance to call ecwMbxGatewaySrvStop.
                m_tRunMode = EcRunMode.MbxGatewaySrv;
                uint dwMbxGatewaySrvInstanceId = 0;
                SDN_EC_T_MBX_GATEWAY_SRV_PARMS oCEcMbxGatewayParams = CreateMbxGatewaySrvParams(oMbxGatewayParams);
                ECError eResult;
                // dwMasterInstanceId names the instance the gateway server is started for. The
                // separate id it returns becomes this object's m_dwMasterInstanceId.
                eResult = ConvResAsError(CEcWrapper.ecwMbxGatewaySrvStart(dwMasterInstanceId, ref oCEcMbxGatewayParams, ref dwMbxGatewaySrvInstanceId));
                if (ECError.EC_NOERROR != eResult)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.MBXGATEWAYSERVER);
                }
                m_dwMasterInstanceId = dwMbxGatewaySrvInstanceId;
                return eResult;
            }
            // DAQ
            if (null != oDaqParams)
            {
                uint dwDaqInstanceId = 0;
                // ecwDaqInit takes no requested id, so any instance id in the parameters is not
                // used for DAQ.
                ECError result = (ECError)CEcWrapper.ecwDaqInit(ref dwDaqInstanceId);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.DAQ);
                    return (result);
                }
                // Conversion happens only after the DAQ instance exists. A failure in the second
                // stage releases that instance again through ecwDaqDeinit.
                SDN_EC_T_DAQ_INIT_PARMS oInitParams = (SDN_EC_T_DAQ_INIT_PARMS)CEcWrapperTypes.Conv(oDaqParams);

                IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
                oInitParams.pfLogMsgCallBack = pfLogMsgCallBack;

                result = (ECError)CEcWrapper.ecwDaqRecCreate2(dwDaqInstanceId, ref oInitParams);
                if (ECError.EC_NOERROR != result)
                {
                    CEcWrapper.ecwDaqDeinit(dwDaqInstanceId);
                    return (result);
                }
                m_tRunMode = EcRunMode.Daq;
                m_dwMasterInstanceId = dwDaqInstanceId;
                EnableTranslation(true);
                return ECError.EC_NOERROR;
            }
            // DAQ Reader
            if (null != oDaqReadParams)
            {
                uint dwDaqReadInstanceId = 0;
                // The reader uses the same ecwDaqInit as the recorder. The two differ in the
                // second-stage create call, and DeinitInstance deletes each with its matching
                // call.
                ECError result = (ECError)CEcWrapper.ecwDaqInit(ref dwDaqReadInstanceId);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.DAQREADER);
                    return (result);
                }
                SDN_EC_T_DAQ_READER_PARMS oInitParams = (SDN_EC_T_DAQ_READER_PARMS)CEcWrapperTypes.Conv(oDaqReadParams);

                IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
                oInitParams.pfLogMsgCallBack = pfLogMsgCallBack;

                result = (ECError)CEcWrapper.ecwDaqReaderCreate2(dwDaqReadInstanceId, ref oInitParams);
                if (ECError.EC_NOERROR != result)
                {
                    CEcWrapper.ecwDaqDeinit(dwDaqReadInstanceId);
                    return (result);
                }
                m_tRunMode = EcRunMode.DaqReader;
                m_dwMasterInstanceId = dwDaqReadInstanceId;
                EnableTranslation(true);
                return ECError.EC_NOERROR;
            }

            // master
            if (null != oMasterParams )
            {
                // The mode is set before ecwInit, so every failure below leaves the run mode at
                // Master.
                m_tRunMode = EcRunMode.Master;

                uint dwMasterInstance = 0;

                // The requested id is stored first and then replaced by the native-assigned one
                // once ecwInit succeeds.
                m_dwMasterInstanceId = dwMasterInstanceId;
                // All three flags are false here. The RAS client path passes true for the first
                // flag, and the mailbox gateway client passes true for the second.
                ECError result = (ECError)CEcWrapper.ecwInit(m_dwMasterInstanceId, false, false, false, ref dwMasterInstance);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.MASTER);
                    return result;
                }
                m_dwMasterInstanceId = dwMasterInstance;
                EnableTranslation(true);

                // ensure a minimum cycle time of 10us for the timing task
                uint dwBusCycleTimeUsec = oMasterParams.dwBusCycleTimeUsec;
                // Values below 10 us, including zero, are raised to 10 us before the timing task
                // is started; the unclamped value still goes to the master through the converted
                // init parameters.
                if (dwBusCycleTimeUsec < 10)
                {
                    dwBusCycleTimeUsec = 10;
                }
                // Without a timing task, m_TimingTaskRunning stays false and DeinitInstance skips
                // ecwStopTimingTask.
                if (bStartTimingTask)
                {
                    // The cycle time is in microseconds and the native call takes nanoseconds, so
                    // 10 us becomes 10000; the 10 us floor above keeps the period from reaching
                    // zero or near-zero.
                    result = (ECError)CEcWrapper.ecwStartTimingTask(m_dwMasterInstanceId, (int)dwBusCycleTimeUsec * 1000, ref m_pvTimingEvent);
                    // On failure, ecwDone and EnableTranslation(false) undo the ecwInit step
                    // above, while m_tRunMode stays Master.
                    if (result != ECError.EC_NOERROR)
                    {
                        CEcWrapper.ecwOsDbgMsg("ERROR starting timing task!\n");
                        CEcWrapper.ecwDone(m_dwMasterInstanceId);
                        EnableTranslation(false);
                        return (result);
                    }
                    // This flag is the only thing that tells DeinitInstance to stop the timing
                    // task.
                    m_TimingTaskRunning = true;
                }
                // The converted structure takes the caller's original dwBusCycleTimeUsec, not the
                // value raised to 10.
                SDN_EC_T_INIT_MASTER_PARMS oInitParams = (SDN_EC_T_INIT_MASTER_PARMS)CEcWrapperTypes.Conv(oMasterParams);

                IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);
                oInitParams.pfLogMsgCallBack = pfLogMsgCallBack;

                // The timing task is started before the master is initialised, so on a failed
                // master init it is stopped again here; the run mode stays Master and the instance
                // id stays set.
                result = (ECError)CEcWrapper.ecwInitMaster2(m_dwMasterInstanceId, ref oInitParams);
                if (result != ECError.EC_NOERROR)
                {
                    if (bStartTimingTask)
                    {
                        CEcWrapper.ecwStopTimingTask(m_dwMasterInstanceId);
                    }
                }
                // Success or failure of ecwInitMaster2 is returned as the raw native code, without
                // going through ReportErrorCode.
                return (result);
            }

            // RAS client
            if (null != oRasParams)
            {
                m_tRunMode = EcRunMode.RasClient;

                // TLS is requested when either a certificate or a private key length is present.
                Boolean bUseTls = (oRasParams.ConExDesc != null) && (
                    (oRasParams.ConExDesc.dwTlsCertSize > 0) || (oRasParams.ConExDesc.dwTlsPrivKeySize != 0));

                // Receives the native-assigned id; the requested id from the parameters is stored
                // in m_dwMasterInstanceId first.
                uint dwRasClientInstance = 0;

                m_dwMasterInstanceId = dwMasterInstanceId;
                // The last flag carries bUseTls. With a descriptor whose two sizes are both zero
                // it is false, so ecwInit sees no TLS even though a descriptor was given.
                ECError result = (ECError)CEcWrapper.ecwInit(m_dwMasterInstanceId, true, false, bUseTls, ref dwRasClientInstance);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.RASCLIENT);
                    return result;
                }
                m_dwMasterInstanceId = dwRasClientInstance;
                EnableTranslation(true);
                // The native RAS client is created only for the first connection; later instances
                // share it and only add a connection, and DeinitInstance closes it when the
                // counter drops back to zero.
                if (m_dwRasConnectionCounter++ == 0)
                {
                    // Only the first RAS connection fills these fixed settings. 0x100000 is
                    // 1048576, a larger stack value than the 4096 used for the administration
                    // thread.
                    SDN_ECMASTERRAS_T_CLNTPARMS oCEcRasParams = new SDN_ECMASTERRAS_T_CLNTPARMS();

                    // m_pfNativRasEvent must stay referenced while the native client can raise
                    // notifications through this pointer.
                    IntPtr pfNativeNotificationCb = Marshal.GetFunctionPointerForDelegate(m_pfNativRasEvent);

                    oCEcRasParams.cpuAffinityMask = 0;
                    oCEcRasParams.dwAdmStackSize = 4096;
                    oCEcRasParams.dwAdmPrio = 1;
                    oCEcRasParams.dwCommThreadStackSize = 0x100000;
                    oCEcRasParams.pfNotification = pfNativeNotificationCb;
                    oCEcRasParams.pvNotifCtxt = IntPtr.Zero;

                    IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);

                    oCEcRasParams.pfLogMsgCallBack = pfLogMsgCallBack;
                    // The client log level comes from the caller's RAS parameters; every other
                    // field here is fixed.
                    oCEcRasParams.dwLogLevel = (uint)oRasParams.dwLogLevel;

                    // On failure the counter is decremented again, so a later instance retries
                    // the client init.
                    result = (ECError)CEcWrapper.ecwRasClntInit(m_dwMasterInstanceId, ref oCEcRasParams, false);
                    if (ECError.EC_NOERROR != result)
                    {
                        m_dwRasConnectionCounter--;
                        ReportLastWrapperError(DN_EC_LOG_TYPE.RASCLIENT);
                        return result;
                    }
                    // Remembers which object created the shared client. DeinitInstance clears it
                    // when the counter returns to zero.
                    m_oRasConnectionInstance = this;
                }
                // Every RAS client instance, first or not, adds its own connection here. Its
                // failure code is returned directly while the counter stays incremented.
                return RasClntAddConnection(oRasParams);
            }

            // MbxGateway client
            if (null != oMbxGatewayClientParams)
            {
                // The mode is set before ecwInit, so a failed init still leaves this object in
                // MbxGateway mode.
                m_tRunMode = EcRunMode.MbxGateway;

                uint dwMbxGatewayClientInstance = 0;

                m_dwMasterInstanceId = dwMasterInstanceId;
                // The second flag is true only on this path, which distinguishes it from the
                // master and RAS client calls.
                ECError result = (ECError)CEcWrapper.ecwInit(m_dwMasterInstanceId, false, true, false, ref dwMbxGatewayClientInstance);
                if (ECError.EC_NOERROR != result)
                {
                    ReportLastWrapperError(DN_EC_LOG_TYPE.MBXGATEWAY);
                    return result;
                }
                m_dwMasterInstanceId = dwMbxGatewayClientInstance;
                EnableTranslation(true);
                // Same counting scheme as the RAS client: only the first mailbox gateway
                // connection initialises the shared native client.
                if (m_dwMbxGatewayConnectionCounter++ == 0)
                {
                    // Only the log callback and the log level are set; every other field keeps its
                    // default value.
                    SDN_EC_T_MBX_GATEWAY_CLNT_PARMS oCEcMbxGatewayClientParams = new SDN_EC_T_MBX_GATEWAY_CLNT_PARMS();

                    IntPtr pfLogMsgCallBack = Marshal.GetFunctionPointerForDelegate(m_pfNativDbgMsgEvent);

                    oCEcMbxGatewayClientParams.pfLogMsgCallBack = pfLogMsgCallBack;
                    oCEcMbxGatewayClientParams.dwLogLevel = (uint)oMbxGatewayClientParams.dwLogLevel;

                    result = (ECError)CEcWrapper.ecwMbxGatewayClntInit(m_dwMasterInstanceId, ref oCEcMbxGatewayClientParams);
                    if (ECError.EC_NOERROR != result)
                    {
                        m_dwMbxGatewayConnectionCounter--;
                        ReportLastWrapperError(DN_EC_LOG_TYPE.MBXGATEWAY);
                        return result;
                    }
                    // The object that created the shared gateway client is remembered until
                    // DeinitInstance brings the counter back to zero.
                    m_oMbxGatewayConnectionInstance = this;
                }
                // Each mailbox gateway instance adds its own connection, whether or not it created
                // the shared client.
                return MbxGatewayClntAddConnection(oMbxGatewayClientParams);
            }

            // No recognised parameter set: open the library only, so calls that need just an
            // instance id can still be made.
            m_tRunMode = EcRunMode.LibAccess;
            uint dwLibAccess = 0;
            // res is the unsigned native code, where zero means success. It is cast to ECError on
            // return without going through ReportErrorCode.
            uint res = CEcWrapper.ecwInit(dwMasterInstanceId, false, false, false, ref dwLibAccess);
            if (res != 0)
            {
                ReportLastWrapperError(DN_EC_LOG_TYPE.UNKNOWN);
            }
            // The id is stored even after a failed ecwInit, while m_tRunMode is already LibAccess.
            m_dwMasterInstanceId = dwLibAccess;
            return (ECError)res;
        }

        /// <summary>
        /// Tears down according to the current run mode and returns on the first failing step; in
        /// that case the run mode, the instance list entry and the native instance are left as they
        /// were, so the call can be repeated.
        /// </summary>
        public ECError DeinitInstance()
        {
            // Stays EC_NOERROR when every step for the current mode succeeds, including when the
            // mode is None.
            ECError dwRetVal = ECError.EC_NOERROR;

            // RAS Client
            if (EcRunMode.RasClient == m_tRunMode)
            {
                // The connection is removed before the shared counter is decremented; if removal
                // fails the counter keeps counting this instance.
                dwRetVal = RasClntRemoveConnection(2000);
                // A failed removal goes through ReportErrorCode, so it may throw; the mode,
                // counter and instance-list entry are left untouched.
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
                // A counter already at zero means this object never counted a connection, so
                // nothing is decremented or closed. With two RAS client instances the counter is
                // 2: the first teardown leaves 1 and keeps the client, and the second reaches 0
                // and closes it with a 2000 timeout.
                if (m_dwRasConnectionCounter > 0)
                {
                    if (0 == --m_dwRasConnectionCounter)
                    {
                        // The result of closing the client is not checked, so this step cannot
                        // make DeinitInstance fail.
                        CEcWrapper.ecwRasClntClose(m_dwMasterInstanceId, 2000);
                        m_oRasConnectionInstance = null;
                    }
                }
            }
            // MbxGateway Client
            if (EcRunMode.MbxGateway == m_tRunMode)
            {
                // Mirrors the RAS client teardown: remove this object's connection first, then
                // release the shared client once the last one is gone.
                dwRetVal = MbxGatewayClntRemoveConnection();
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
                if (m_dwMbxGatewayConnectionCounter > 0)
                {
                    if (0 == --m_dwMbxGatewayConnectionCounter)
                    {
                        // The deinit result is not checked, as with the RAS client close above.
                        CEcWrapper.ecwMbxGatewayClntDeinit(m_dwMasterInstanceId, 2000);
                        m_oMbxGatewayConnectionInstance = null;
                    }
                }
            }
            // MbxGateway Server
            if (EcRunMode.MbxGatewaySrv == m_tRunMode)
            {
                // The stop uses a 3000 timeout. On failure the server mode stays set, so a
                // repeated call tries the stop again.
                dwRetVal = ConvResAsError(CEcWrapper.ecwMbxGatewaySrvStop(m_dwMasterInstanceId, 3000));
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }
            // master
            if (EcRunMode.Master == m_tRunMode)
            {
                // The master is deinitialised before its timing task is stopped, the reverse of
                // the start order.
                dwRetVal = (ECError)CEcWrapper.ecwDeinitMaster(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
                // Skipped when the master was started without a timing task.
                if (m_TimingTaskRunning)
                {
                    dwRetVal = (ECError)CEcWrapper.ecwStopTimingTask(m_dwMasterInstanceId);
                    if ((ECError.EC_NOERROR != dwRetVal))
                    {
                        return (ReportErrorCode(dwRetVal));
                    }
                    m_TimingTaskRunning = false;
                }
            }

            // NDIS-Simulator
            if ((m_tRunMode == EcRunMode.SimulatorSil) ||
                (m_tRunMode == EcRunMode.SimulatorHil))
            {
                // HIL needs ecwDeinitSimulator before the instance is released, while SIL only
                // needs ecwSimulatorDeinit.
                if (m_tRunMode == EcRunMode.SimulatorHil)
                {
                    dwRetVal = (ECError)CEcWrapper.ecwDeinitSimulator(m_dwMasterInstanceId);
                    if ((ECError.EC_NOERROR != dwRetVal))
                    {
                        return (ReportErrorCode(dwRetVal));
                    }
                }
                dwRetVal = (ECError)CEcWrapper.ecwSimulatorDeinit(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }

            // Monitor
            if (EcRunMode.Monitor == m_tRunMode)
            {
                // The monitor is undone in reverse order of creation: first deinitialise it, then
                // release the instance.
                dwRetVal = (ECError)CEcWrapper.ecwDeinitMonitor(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
                dwRetVal = (ECError)CEcWrapper.ecwMonitorDeinit(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }

            // Daq
            if (EcRunMode.Daq == m_tRunMode)
            {
                // The recorder is deleted before its DAQ instance is deinitialised, the reverse of
                // ecwDaqInit followed by ecwDaqRecCreate2.
                dwRetVal = (ECError)CEcWrapper.ecwDaqRecDelete(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
                dwRetVal = (ECError)CEcWrapper.ecwDaqDeinit(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }
            // Daq Reader
            if (EcRunMode.DaqReader == m_tRunMode)
            {
                // The reader's own delete call runs before the shared ecwDaqDeinit.
                dwRetVal = (ECError)CEcWrapper.ecwDaqReaderDelete(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
                dwRetVal = (ECError)CEcWrapper.ecwDaqDeinit(m_dwMasterInstanceId);
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }

            // RAS server
            if (EcRunMode.RasServer == m_tRunMode)
            {
                // Each RAS server variant is stopped with a 3000 timeout and keeps its mode if the
                // stop fails.
                dwRetVal = ConvResAsError(CEcWrapper.ecwRasSrvStop(m_dwMasterInstanceId, 3000));
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }

            // RAS server (simulator)
            if (EcRunMode.SimulatorRasServer == m_tRunMode)
            {
                dwRetVal = ConvResAsError(CEcWrapper.ecwSimulatorRasSrvStop(m_dwMasterInstanceId, 3000));
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }

            // RAS server (monitor)
            if (EcRunMode.MonitorRasServer == m_tRunMode)
            {
                dwRetVal = ConvResAsError(CEcWrapper.ecwMonitorRasSrvStop(m_dwMasterInstanceId, 3000));
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }


            // Motion
            if (_motionHandle != IntPtr.Zero)
            {
                dwRetVal = DeinitMotion();
                if ((ECError.EC_NOERROR != dwRetVal))
                {
                    return (ReportErrorCode(dwRetVal));
                }
            }

            // Library-access mode also reaches this point, so ecwDone is called for every mode
            // except None.
            if (EcRunMode.None != m_tRunMode)
            {
                // The result of ecwDone is not checked.
                CEcWrapper.ecwDone(m_dwMasterInstanceId);
                EnableTranslation(false);
            }

            // The list is changed only under m_oInstancesLock.
            lock (m_oInstancesLock)
            {
                m_oInstances.Remove(this);
            }

            // The mode is reset only after all steps succeed. A second call on an object already
            // in None skips every native step and returns EC_NOERROR.
            m_tRunMode = EcRunMode.None;
            return (ReportErrorCode(dwRetVal));
        }

        /// <summary>
        /// If the last wrapper error text cannot be fetched nothing is reported.
        /// </summary>
        private void ReportLastWrapperError(DN_EC_LOG_TYPE type)
        {
            // The text comes from the native wrapper's last error, so this should run directly
            // after the failing call, before another native call.
            SDN_EC_STRING_HLP szErrorText = new SDN_EC_STRING_HLP();
            // A non-zero return means no text could be fetched, and the error then goes
            // unreported.
            if (CEcWrapper.ecwGetLastWrapperError(ref szErrorText) != 0)
            {
                return;
            }
            // The caller chooses the log type, so each run mode's failures are tagged with that
            // mode.
            ReportDbgMsgNotification(type, DN_EC_LOG_LEVEL.ERROR, szErrorText.Data);
        }

        /// <summary>
        /// Converts the unsigned native result to ECError and passes it through ReportErrorCode.
        /// Every call routed here can therefore throw.
        /// </summary>
        private ECError ConvResAsError(uint obj)
        {
            return ReportErrorCode((ECError)obj);
        }

        /// <summary>
        /// With exception handling enabled every non-zero code throws instead of returning,
        /// including the codes passed through ConvResAsError.
        /// </summary>
        protected ECError ReportErrorCode(ECError eErrCode)
        {
            // EC_NOERROR is always returned normally, whatever the exception setting.
            if (EnableExceptionHandling && (eErrCode != ECError.EC_NOERROR))
            {
                throw new CEcWrapperDotNetException(eErrCode, GetErrorText(eErrCode));
            }
            return eErrCode;
        }

        public ECError ConnectPorts(ushort wCfgFixedAddress1, byte byPort1,
            ushort wCfgFixedAddress2, byte byPort2)
        {
            // Each argument goes through CEcWrapperTypes.Conv and is cast back to its own type
            // before the native call.
            ushort FixedAddress1 = (ushort)CEcWrapperTypes.Conv(wCfgFixedAddress1);
            byte Port1 = (byte)CEcWrapperTypes.Conv(byPort1);
            ushort FixedAddress2 = (ushort)CEcWrapperTypes.Conv(wCfgFixedAddress2);
            byte Port2 = (byte)CEcWrapperTypes.Conv(byPort2);
            // The two fixed-address and port pairs are passed in the order given, against the
            // current instance id.
            return ConvResAsError(CEcWrapper.ecwConnectPorts2(m_dwMasterInstanceId,
                FixedAddress1, Port1, FixedAddress2, Port2));
        }

        /// <summary>
        /// On success, ppvPerfMeas holds the native handle that the other PerfMeasApp methods here
        /// take as pvPerfMeas.
        /// </summary>
        public ECError PerfMeasAppCreate(DN_EC_T_PERF_MEAS_APP_PARMS pPerfMeasAppParms, out IntPtr ppvPerfMeas)
        {
            SDN_EC_T_PERF_MEAS_APP_PARMS PerfMeasAppParms = (SDN_EC_T_PERF_MEAS_APP_PARMS)CEcWrapperTypes.Conv(pPerfMeasAppParms);
            ppvPerfMeas = IntPtr.Zero;
            // The out pointer is cleared first so it holds zero if the native create fails.
            IntPtr _ppvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(ppvPerfMeas);
            // The native call writes the new handle into _ppvPerfMeas, and it is copied back to
            // the out parameter afterwards.
            ECError eResultCode = ConvResAsError(CEcWrapper.ecwPerfMeasAppCreate(m_dwMasterInstanceId, ref PerfMeasAppParms, ref _ppvPerfMeas));
            ppvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(_ppvPerfMeas);
            return eResultCode;
        }

        /// <summary>
        /// Takes a handle returned by PerfMeasAppCreate for the same instance id.
        /// </summary>
        public ECError PerfMeasAppDelete(IntPtr pvPerfMeas)
        {
            IntPtr _pvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(pvPerfMeas);
            return ConvResAsError(CEcWrapper.ecwPerfMeasAppDelete(m_dwMasterInstanceId, _pvPerfMeas));
        }

        /// <summary>
        /// Start, End and Reset all take the same handle and an index that selects one measurement
        /// within it.
        /// </summary>
        public ECError PerfMeasAppStart(IntPtr pvPerfMeas, uint dwIndex)
        {
            IntPtr _pvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(pvPerfMeas);
            uint _dwIndex = (uint)CEcWrapperTypes.Conv(dwIndex);
            return ConvResAsError(CEcWrapper.ecwPerfMeasAppStart(m_dwMasterInstanceId, _pvPerfMeas, _dwIndex));
        }

        public ECError PerfMeasAppEnd(IntPtr pvPerfMeas, uint dwIndex)
        {
            IntPtr _pvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(pvPerfMeas);
            uint _dwIndex = (uint)CEcWrapperTypes.Conv(dwIndex);
            return ConvResAsError(CEcWrapper.ecwPerfMeasAppEnd(m_dwMasterInstanceId, _pvPerfMeas, _dwIndex));
        }

        public ECError PerfMeasAppReset(IntPtr pvPerfMeas, uint dwIndex)
        {
            IntPtr _pvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(pvPerfMeas);
            uint _dwIndex = (uint)CEcWrapperTypes.Conv(dwIndex);
            return ConvResAsError(CEcWrapper.ecwPerfMeasAppReset(m_dwMasterInstanceId, _pvPerfMeas, _dwIndex));
        }

        /// <summary>
        /// Each array that is given must have exactly dwPerfMeasNumOf entries; null skips that kind
        /// of data, and the arrays are filled only on success.
        /// </summary>
        public ECError PerfMeasAppGetRaw(IntPtr pvPerfMeas, uint dwIndex, DN_EC_T_PERF_MEAS_VAL[] pPerfMeasVal, DN_EC_T_PERF_MEAS_HISTOGRAM[] pPerfMeasHistogram, uint dwPerfMeasNumOf)
        {
            SDN_EC_T_PERF_MEAS_VAL[] aPerfMeasVal = null;
            byte[] pbPerfMeasVal = null;
            if (null != pPerfMeasVal)
            {
                // A length mismatch returns before any native call and without going through
                // ReportErrorCode, so it never throws. For example, dwPerfMeasNumOf 4 with a
                // three-element array gives EC_INVALIDPARM.
                if (pPerfMeasVal.Length != dwPerfMeasNumOf)
                {
                    return ECError.EC_INVALIDPARM;
                }
                // The value buffer is sized from fresh structures because the native call only
                // writes it; the histogram buffer is built from the caller's entries so their
                // input fields reach the native side.
                aPerfMeasVal = new SDN_EC_T_PERF_MEAS_VAL[dwPerfMeasNumOf];
                // The structures are turned into one contiguous byte buffer that the native call
                // fills.
                pbPerfMeasVal = CEcWrapperTypes.ConvStructArrayToBytes(aPerfMeasVal);
            }
            SDN_EC_T_PERF_MEAS_HISTOGRAM[] aPerfMeasHistogram = null;
            byte[] pbPerfMeasHistogram = null;
            if (null != pPerfMeasHistogram)
            {
                if (pPerfMeasHistogram.Length != dwPerfMeasNumOf)
                {
                    return ECError.EC_INVALIDPARM;
                }
                // The caller's histogram objects are converted first, so their fields are present
                // in the buffer sent to the native side.
                aPerfMeasHistogram = (SDN_EC_T_PERF_MEAS_HISTOGRAM[])CEcWrapperTypes.Conv(pPerfMeasHistogram);
                pbPerfMeasHistogram = CEcWrapperTypes.ConvStructArrayToBytes(aPerfMeasHistogram);
            }
            // A null buffer is passed for each kind the caller skipped, together with the shared
            // count.
            ECError eResultCode = ConvResAsError(
                CEcWrapper.ecwPerfMeasAppGetRaw(m_dwMasterInstanceId, pvPerfMeas, dwIndex, pbPerfMeasVal, pbPerfMeasHistogram, dwPerfMeasNumOf));
            if (eResultCode == ECError.EC_NOERROR)
            {
                if (null != pPerfMeasVal)
                {
                    // The typed array serves as the template for decoding the filled bytes back
                    // into structures.
                    aPerfMeasVal = (SDN_EC_T_PERF_MEAS_VAL[])CEcWrapperTypes.ConvStructArrayFromBytes(pbPerfMeasVal, aPerfMeasVal);
                    for (uint n = 0; n < dwPerfMeasNumOf; n++)
                    {
                        // Each caller entry is replaced by a newly converted object rather than
                        // updated in place.
                        DN_EC_T_PERF_MEAS_VAL oPerfMeasVal = (DN_EC_T_PERF_MEAS_VAL)CEcWrapperTypes.Conv(aPerfMeasVal[n]);
                        pPerfMeasVal[n] = oPerfMeasVal;
                    }
                }
                if (null != pPerfMeasHistogram)
                {
                    aPerfMeasHistogram = (SDN_EC_T_PERF_MEAS_HISTOGRAM[])CEcWrapperTypes.ConvStructArrayFromBytes(pbPerfMeasHistogram, aPerfMeasHistogram);
                    for (uint n = 0; n < dwPerfMeasNumOf; n++)
                    {
                        DN_EC_T_PERF_MEAS_HISTOGRAM oPerfMeasHistogram = (DN_EC_T_PERF_MEAS_HISTOGRAM)CEcWrapperTypes.Conv(aPerfMeasHistogram[n]);
                        pPerfMeasHistogram[n] = oPerfMeasHistogram;
                        // The bins live in native memory: each value is copied into aBinsObj, then
                        // the native block is released, so aBins must not be dereferenced
                        // afterwards.
                        if (pPerfMeasHistogram[n].aBins != IntPtr.Zero)
                        {
                            // aBinsObj is sized from dwBinCount. A count of zero gives an empty
                            // array, yet the native block is still freed below.
                            pPerfMeasHistogram[n].aBinsObj = new uint[pPerfMeasHistogram[n].dwBinCount];
                            for (uint m = 0; m < pPerfMeasHistogram[n].dwBinCount; m++)
                            {
                                IntPtr pvObject = IntPtr.Zero;
                                // Looks up the address of bin m from the native array using a
                                // 4-byte element size, so m = 2 addresses the third bin.
                                CEcWrapper.ecwGetObjectByIdx(pPerfMeasHistogram[n].aBins, m, (uint)Marshal.SizeOf(typeof(uint)), ref pvObject);
                                pPerfMeasHistogram[n].aBinsObj[m] = (uint)Marshal.PtrToStructure(pvObject, typeof(UInt32));
                            }
                            // Freed only after all bins have been copied. Freeing it earlier would
                            // leave pvObject pointing into released memory.
                            CEcWrapper.ecwFreeObject(pPerfMeasHistogram[n].aBins);
                        }
                    }
                }
            }
            // On failure the caller's arrays keep their previous contents, because they are
            // written only on success.
            return eResultCode;
        }
    }
}
