using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace EcWrapperDotNet
{
    public partial class CEcWrapperDotNet : IDisposable
    {
        /// <summary>
        /// Get application peformance measurement value information and optionally reset values to zero.
        /// </summary>
        /// <param name="pvPerfMeas">[in] Performance interface object.</param>
        /// <param name="dwIndex">[in] Performance measurement bus cycle type.</param>
        /// <param name="pPerfMeasInfo">[out] Performance measurement value information array.</param>
        /// <param name="dwPerfMeasNumOf">[in] Performance measurement info array size.</param>
        /// <returns>Error code.</returns>
        public ECError PerfMeasAppGetInfo(System.IntPtr pvPerfMeas, UInt32 dwIndex, out DN_EC_T_PERF_MEAS_INFO[] pPerfMeasInfo, UInt32 dwPerfMeasNumOf) 
        {
            pPerfMeasInfo = null;
            // The buffer is sized from dwPerfMeasNumOf, not from a native query. Call
            // PerfMeasAppGetNumOf first so the count matches. A count of zero passes an empty
            // buffer.
            InternalTypes.SDN_EC_T_PERF_MEAS_INFO[] s_pPerfMeasInfo = new InternalTypes.SDN_EC_T_PERF_MEAS_INFO[dwPerfMeasNumOf];
            byte[] s_pPerfMeasInfoBytes = CEcWrapperTypes.ConvStructArrayToBytes(s_pPerfMeasInfo);
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwPerfMeasAppGetInfo(m_dwMasterInstanceId, pvPerfMeas, dwIndex, s_pPerfMeasInfoBytes, dwPerfMeasNumOf));
            // pPerfMeasInfo stays null on any error, so callers must check the returned code
            // before using it.
            if (EcError__ == ECError.EC_NOERROR)
            {
                s_pPerfMeasInfo = (InternalTypes.SDN_EC_T_PERF_MEAS_INFO[])CEcWrapperTypes.ConvStructArrayFromBytes(s_pPerfMeasInfoBytes, s_pPerfMeasInfo);
                pPerfMeasInfo = (DN_EC_T_PERF_MEAS_INFO[])CEcWrapperTypes.Conv(s_pPerfMeasInfo);
            }
            return EcError__;
        }

        /// <summary>
        /// Get application performance measurement info array length.
        /// </summary>
        /// <param name="pvPerfMeas">[in] Performance interface object.</param>
        /// <param name="pdwNumOf">[out] number of measurements value entries.</param>
        /// <returns>Error code.</returns>
        public ECError PerfMeasAppGetNumOf(System.IntPtr pvPerfMeas, out UInt32 pdwNumOf) 
        {
            IntPtr s_pvPerfMeas = (IntPtr)CEcWrapperTypes.Conv(pvPerfMeas);
            pdwNumOf = 0;
            UInt32 s_pdwNumOf = (UInt32)CEcWrapperTypes.Conv(pdwNumOf);
            // The out value is always copied back, even on error. In that case it is 0 only if the
            // native side left it untouched.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwPerfMeasAppGetNumOf(m_dwMasterInstanceId, s_pvPerfMeas, ref s_pdwNumOf));
            pdwNumOf = s_pdwNumOf;
            return EcError__;
        }

        /// <summary>
        /// Reset specific values to zero before next use. For example it makes sense to reset counters everytime one cyclic function iteration is done.
        /// </summary>
        /// <param name="dwTaskId">[in] Task identification number.</param>
        /// <param name="dwIndex">[in] Performance measurement bus cycle type.</param>
        /// <returns>Error code.</returns>
        public ECError PerfMeasResetByTaskId(UInt32 dwTaskId, UInt32 dwIndex) 
        {
            UInt32 s_dwTaskId = (UInt32)CEcWrapperTypes.Conv(dwTaskId);
            UInt32 s_dwIndex = (UInt32)CEcWrapperTypes.Conv(dwIndex);
            // This resets the counters for one task and bus cycle type. Calling it after each
            // cyclic iteration keeps statistics per cycle.
            return ConvResAsError(CEcWrapper.ecwPerfMeasResetByTaskId(m_dwMasterInstanceId, s_dwTaskId, s_dwIndex));
        }

        /// <summary>
        /// Get performance measurement raw values.
        /// </summary>
        /// <param name="dwTaskId">[in] Task identification number.</param>
        /// <param name="dwIndex">[in] Performance measurement bus cycle type.</param>
        /// <param name="pPerfMeasVal">[out] Can be NULL if only the histogram should be returned. May return NULL pointer(s) in array if corresponding bus cycle type is not supported. Otherwise array of performance measurement value entries, which must fit the corresponding info array. The size is dwPerfMeasNumOf.</param>
        /// <param name="pPerfMeasHistogram">[out] Can be NULL if only the measurement values should be returned. NULL pointer in array may be returned if corresponding bus cycle type internal histogram is not activated at compile time. Array of performance measurement histogram entries. The size is dwPerfMeasNumOf.</param>
        /// <param name="dwPerfMeasNumOf">[in] Performance measurement parameter array size.</param>
        /// <returns>Error code.</returns>
        public ECError PerfMeasGetRawByTaskId(UInt32 dwTaskId, UInt32 dwIndex, DN_EC_T_PERF_MEAS_VAL[] pPerfMeasVal, DN_EC_T_PERF_MEAS_HISTOGRAM[] pPerfMeasHistogram, UInt32 dwPerfMeasNumOf) 
        {
            InternalTypes.SDN_EC_T_PERF_MEAS_VAL[] s_pPerfMeasVal = null;
            byte[] s_pPerfMeasValBytes = null;
            if (pPerfMeasVal != null)
            {
                // The native side fills dwPerfMeasNumOf entries. A caller array of any other
                // length is refused before any native call, so results can neither be lost nor
                // written out of range.
                if (pPerfMeasVal.Length != dwPerfMeasNumOf)
                {
                    return ECError.EC_INVALIDPARM;
                }
                s_pPerfMeasVal = new InternalTypes.SDN_EC_T_PERF_MEAS_VAL[dwPerfMeasNumOf];
                s_pPerfMeasValBytes = CEcWrapperTypes.ConvStructArrayToBytes(s_pPerfMeasVal);
            }
            InternalTypes.SDN_EC_T_PERF_MEAS_HISTOGRAM[] s_pPerfMeasHistogram = null;
            byte[] s_pPerfMeasHistogramBytes = null;
            if (pPerfMeasHistogram != null)
            {
                // This is the same length rule as for the value array. Either array may be null on
                // its own, and the matching native buffer is then passed as null.
                if (pPerfMeasHistogram.Length != dwPerfMeasNumOf)
                {
                    return ECError.EC_INVALIDPARM;
                }
                // Unlike the value array, the histogram buffer is seeded from the caller's entries
                // rather than from zeroed structs, so any input fields the caller set reach the
                // native call.
                s_pPerfMeasHistogram = (InternalTypes.SDN_EC_T_PERF_MEAS_HISTOGRAM[])CEcWrapperTypes.Conv(pPerfMeasHistogram);
                s_pPerfMeasHistogramBytes = CEcWrapperTypes.ConvStructArrayToBytes(s_pPerfMeasHistogram);
            }
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwPerfMeasGetRawByTaskId(m_dwMasterInstanceId, dwTaskId, dwIndex, s_pPerfMeasValBytes, s_pPerfMeasHistogramBytes, dwPerfMeasNumOf));
            // Caller arrays are only written after a successful call. On failure they keep
            // whatever they held before.
            if (EcError__ == ECError.EC_NOERROR)
            {
                if (pPerfMeasVal != null)
                {
                    s_pPerfMeasVal = (InternalTypes.SDN_EC_T_PERF_MEAS_VAL[])CEcWrapperTypes.ConvStructArrayFromBytes(s_pPerfMeasValBytes, s_pPerfMeasVal);
                    // The loop writes into the caller's own array elements instead of replacing
                    // the array. That array came in by value, so the length check above is what
                    // keeps index i within bounds.
                    for(UInt32 i = 0; i < dwPerfMeasNumOf; i++)
                    {
                        DN_EC_T_PERF_MEAS_VAL tmp_pPerfMeasVal = (DN_EC_T_PERF_MEAS_VAL)CEcWrapperTypes.Conv(s_pPerfMeasVal[i]);
                        pPerfMeasVal[i] = tmp_pPerfMeasVal;
                    }
                }
                if (pPerfMeasHistogram != null)
                {
                    s_pPerfMeasHistogram = (InternalTypes.SDN_EC_T_PERF_MEAS_HISTOGRAM[])CEcWrapperTypes.ConvStructArrayFromBytes(s_pPerfMeasHistogramBytes, s_pPerfMeasHistogram);
                    for(UInt32 i = 0; i < dwPerfMeasNumOf; i++)
                    {
                        DN_EC_T_PERF_MEAS_HISTOGRAM tmp_pPerfMeasHistogram = (DN_EC_T_PERF_MEAS_HISTOGRAM)CEcWrapperTypes.Conv(s_pPerfMeasHistogram[i]);
                        pPerfMeasHistogram[i] = tmp_pPerfMeasHistogram;
                        // A non-null aBins is a native block holding dwBinCount UInt32 bins. It is
                        // copied into the managed aBinsObj array and freed right after, so a
                        // caller never sees a live native pointer. On return, aBins still holds
                        // the released address and must not be dereferenced or freed again.
                        if (pPerfMeasHistogram[i].aBins != System.IntPtr.Zero)
                        {
                            pPerfMeasHistogram[i].aBinsObj = new UInt32[pPerfMeasHistogram[i].dwBinCount]; 
                            for(UInt32 j = 0; j < pPerfMeasHistogram[i].dwBinCount; j++)
                            {
                                IntPtr pObj = System.IntPtr.Zero;
                                // Each call yields the address of bin j, computed from the bin
                                // size of sizeof(UInt32) = 4 bytes. For example, j = 3 points 12
                                // bytes past aBins. The return value is not checked, so the read
                                // below relies on pObj having been set.
                                CEcWrapper.ecwGetObjectByIdx(pPerfMeasHistogram[i].aBins, j, sizeof(UInt32), ref pObj);
                                pPerfMeasHistogram[i].aBinsObj[j] = (UInt32)System.Runtime.InteropServices.Marshal.PtrToStructure(pObj, typeof(UInt32));
                            }
                            // The free comes only after every bin has been copied. Moving it
                            // before the loop would make the reads touch released memory.
                            CEcWrapper.ecwFreeObject(pPerfMeasHistogram[i].aBins);
                        }
                    }
                }
            }
            return EcError__;
        }

        /// <summary>
        /// Get performance measurement cyclic info values. This optionally resets values to zero.
        /// </summary>
        /// <param name="dwTaskId">[in] Task identification number.</param>
        /// <param name="dwIndex">[in] Performance measurement bus cycle type.</param>
        /// <param name="pPerfMeasInfo">[out] Performance measurement value information array.</param>
        /// <param name="dwPerfMeasNumOf">[in] Performance measurement info array size.</param>
        /// <returns>Error code.</returns>
        public ECError PerfMeasGetInfoByTaskId(UInt32 dwTaskId, UInt32 dwIndex, out DN_EC_T_PERF_MEAS_INFO[] pPerfMeasInfo, UInt32 dwPerfMeasNumOf) 
        {
            pPerfMeasInfo = null;
            // The count should come from PerfMeasGetNumOfByTaskId for the same task. Zero gives an
            // empty buffer.
            InternalTypes.SDN_EC_T_PERF_MEAS_INFO[] s_pPerfMeasInfo = new InternalTypes.SDN_EC_T_PERF_MEAS_INFO[dwPerfMeasNumOf];
            byte[] s_pPerfMeasInfoBytes = CEcWrapperTypes.ConvStructArrayToBytes(s_pPerfMeasInfo);
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwPerfMeasGetInfoByTaskId(m_dwMasterInstanceId, dwTaskId, dwIndex, s_pPerfMeasInfoBytes, dwPerfMeasNumOf));
            // On failure the out array remains null.
            if (EcError__ == ECError.EC_NOERROR)
            {
                s_pPerfMeasInfo = (InternalTypes.SDN_EC_T_PERF_MEAS_INFO[])CEcWrapperTypes.ConvStructArrayFromBytes(s_pPerfMeasInfoBytes, s_pPerfMeasInfo);
                pPerfMeasInfo = (DN_EC_T_PERF_MEAS_INFO[])CEcWrapperTypes.Conv(s_pPerfMeasInfo);
            }
            return EcError__;
        }

        /// <summary>
        /// Get performance measurement info array length.
        /// </summary>
        /// <param name="dwTaskId">[in] Task identification number.</param>
        /// <param name="pdwNumOf">[out] Number of measurements value entries.</param>
        /// <returns>Error code.</returns>
        public ECError PerfMeasGetNumOfByTaskId(UInt32 dwTaskId, out UInt32 pdwNumOf) 
        {
            UInt32 s_dwTaskId = (UInt32)CEcWrapperTypes.Conv(dwTaskId);
            pdwNumOf = 0;
            UInt32 s_pdwNumOf = (UInt32)CEcWrapperTypes.Conv(pdwNumOf);
            // The count is copied back regardless of the result, so check the error code before
            // using it to size PerfMeasGetInfoByTaskId.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwPerfMeasGetNumOfByTaskId(m_dwMasterInstanceId, s_dwTaskId, ref s_pdwNumOf));
            pdwNumOf = s_pdwNumOf;
            return EcError__;
        }

        /// <summary>
        /// Set log parameters.
        /// </summary>
        /// <param name="pLogParms">[in] Additional log message sink parameters. Can be NULL (see notes below).</param>
        /// <returns>Error code.</returns>
        public ECError SetLogParms(DN_EC_T_LOG_PARMS pLogParms) 
        {
            InternalTypes.SDN_EC_T_LOG_PARMS s_pLogParms = (InternalTypes.SDN_EC_T_LOG_PARMS)CEcWrapperTypes.Conv(pLogParms);
            // The struct is passed by ref, so the native side receives its address for this call
            // only. A null pLogParms depends on how Conv handles null.
            return ConvResAsError(CEcWrapper.ecwSetLogParms(m_dwMasterInstanceId, ref s_pLogParms));
        }

        /// <summary>
        /// Set master into network redundancy state.
        /// </summary>
        /// <param name="bActive">[in] true to enable network redundancy.</param>
        /// <returns>Error code.</returns>
        public ECError SetMasterRedStateReq(bool bActive) 
        {
            bool s_bActive = (bool)CEcWrapperTypes.Conv(bActive);
            return ConvResAsError(CEcWrapper.ecwSetMasterRedStateReq(m_dwMasterInstanceId, s_bActive));
        }

        /// <summary>
        /// Check whether master is in network redundancy state.
        /// </summary>
        /// <param name="pbActive">[out] true if network redundancy is active.</param>
        /// <returns>Error code.</returns>
        public ECError GetMasterRedState(out bool pbActive) 
        {
            pbActive = false;
            bool s_pbActive = (bool)CEcWrapperTypes.Conv(pbActive);
            // The flag is copied back even when the call fails. In that case it is false unless
            // the native side wrote it.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwGetMasterRedState(m_dwMasterInstanceId, ref s_pbActive));
            pbActive = s_pbActive;
            return EcError__;
        }

        /// <summary>
        /// Returns the process data input pointer of master red instance.
        /// </summary>
        /// <returns>Process data input pointer.</returns>
        public IntPtr GetMasterRedProcessImageInputPtr() 
        {
            // The caller gets the live native pointer, as from the registration results.
            return (IntPtr)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetMasterRedProcessImageInputPtr(m_dwMasterInstanceId));
        }

        /// <summary>
        /// Returns the process data output pointer of master red instance.
        /// </summary>
        /// <returns>Process data output pointer.</returns>
        public IntPtr GetMasterRedProcessImageOutputPtr() 
        {
            // This works like the input image: writes through the pointer reach native memory.
            return (IntPtr)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetMasterRedProcessImageOutputPtr(m_dwMasterInstanceId));
        }

        /// <summary>
        /// Scan bus for connected slave devices.
        /// </summary>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError ScanBus(UInt32 dwTimeout) 
        {
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // dwTimeout bounds the scan in milliseconds.
            return ConvResAsError(CEcWrapper.ecwScanBus(m_dwMasterInstanceId, s_dwTimeout));
        }

         /// <summary>
         /// Remote rescue scan.
         /// </summary>
         /// <param name="dwTimeout">[in] Timeout in msec.</param>
         /// <returns>Error code.</returns>
        public ECError RescueScan(UInt32 dwTimeout) 
        {
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // This runs a rescue scan with the same millisecond timeout as ScanBus.
            return ConvResAsError(CEcWrapper.ecwRescueScan(m_dwMasterInstanceId, s_dwTimeout));
        }

        /// <summary>
        /// Get master instance information and statistics.
        /// </summary>
        /// <param name="pMasterInfo">[out] Pointer to EtherCAT master information structure.</param>
        /// <returns>Error code.</returns>
        public ECError GetMasterInfo(out DN_EC_T_MASTER_INFO pMasterInfo) 
        {
            // A default-constructed struct is converted to seed the native struct. The result is
            // copied back even when the call fails, so on error the fields hold either the
            // defaults or partial native data.
            pMasterInfo = new DN_EC_T_MASTER_INFO();
            InternalTypes.SDN_EC_T_MASTER_INFO s_pMasterInfo = (InternalTypes.SDN_EC_T_MASTER_INFO)CEcWrapperTypes.Conv(pMasterInfo);
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwGetMasterInfo(m_dwMasterInstanceId, ref s_pMasterInfo));
            pMasterInfo = (DN_EC_T_MASTER_INFO)CEcWrapperTypes.Conv(s_pMasterInfo);
            return EcError__;
        }

        /// <summary>
        /// Configure the EtherCAT network.
        /// </summary>
        /// <param name="eCnfType">[in] Configuration Data Type.</param>
        /// <param name="pbyCnfData">[in] Configuration Data.</param>
        /// <param name="dwCnfDataLen">[in] Configuration Data Length.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigureNetwork(DN_EC_T_CNF_TYPE eCnfType, System.Byte[] pbyCnfData, UInt32 dwCnfDataLen) 
        {
            DN_EC_T_CNF_TYPE s_eCnfType = (DN_EC_T_CNF_TYPE)CEcWrapperTypes.Conv(eCnfType);
            // Both the buffer and its length are passed on as given. Nothing here checks that
            // dwCnfDataLen fits within pbyCnfData.
            System.Byte[] s_pbyCnfData = (System.Byte[])CEcWrapperTypes.Conv(pbyCnfData);
            UInt32 s_dwCnfDataLen = (UInt32)CEcWrapperTypes.Conv(dwCnfDataLen);
            return ConvResAsError(CEcWrapper.ecwConfigureNetwork(m_dwMasterInstanceId, s_eCnfType, s_pbyCnfData, s_dwCnfDataLen));
        }

        /// <summary>
        /// Load EtherCAT network configuration.
        /// </summary>
        /// <param name="eCnfType">[in] Configuration Data Type.</param>
        /// <param name="pbyCnfData">[in] Configuration Data.</param>
        /// <param name="dwCnfDataLen">[in] Configuration Data Length.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigLoad(DN_EC_T_CNF_TYPE eCnfType, System.Byte[] pbyCnfData, UInt32 dwCnfDataLen) 
        {
            DN_EC_T_CNF_TYPE s_eCnfType = (DN_EC_T_CNF_TYPE)CEcWrapperTypes.Conv(eCnfType);
            // As with ConfigureNetwork, the length is not checked against the array size here.
            System.Byte[] s_pbyCnfData = (System.Byte[])CEcWrapperTypes.Conv(pbyCnfData);
            UInt32 s_dwCnfDataLen = (UInt32)CEcWrapperTypes.Conv(dwCnfDataLen);
            return ConvResAsError(CEcWrapper.ecwConfigLoad(m_dwMasterInstanceId, s_eCnfType, s_pbyCnfData, s_dwCnfDataLen));
        }

        /// <summary>
        /// Exclude one slave from the EtherCAT network at configuration time.
        /// </summary>
        /// <param name="wStationAddress">[in] Configured Station Address.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigExcludeSlave(UInt16 wStationAddress) 
        {
            UInt16 s_wStationAddress = (UInt16)CEcWrapperTypes.Conv(wStationAddress);
            // Excluding a slave only affects configuration. ConfigIncludeSlave undoes it.
            return ConvResAsError(CEcWrapper.ecwConfigExcludeSlave(m_dwMasterInstanceId, s_wStationAddress));
        }

        /// <summary>
        /// Include excluded slave with previous port into the EtherCAT network at configuration time. This removes Entry added by EcMasterConfigExcludeSlave() function.
        /// </summary>
        /// <param name="wStationAddress">[in] Configured Station Address.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigIncludeSlave(UInt16 wStationAddress) 
        {
            UInt16 s_wStationAddress = (UInt16)CEcWrapperTypes.Conv(wStationAddress);
            // This removes the entry added by ConfigExcludeSlave for the same address.
            return ConvResAsError(CEcWrapper.ecwConfigIncludeSlave(m_dwMasterInstanceId, s_wStationAddress));
        }

        /// <summary>
        /// Manually set the previous port for a slave into the EtherCAT network at configuration time.
        /// </summary>
        /// <param name="wStationAddress">[in] Configured Station Address.</param>
        /// <param name="wStationAddressPrev">[in] Configured Station Address of previous slave.</param>
        /// <param name="wPortPrev">[in] Port number of previous slave to which wStationAddress is connected to.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigSetPreviousPort(UInt16 wStationAddress, UInt16 wStationAddressPrev, UInt16 wPortPrev) 
        {
            UInt16 s_wStationAddress = (UInt16)CEcWrapperTypes.Conv(wStationAddress);
            UInt16 s_wStationAddressPrev = (UInt16)CEcWrapperTypes.Conv(wStationAddressPrev);
            UInt16 s_wPortPrev = (UInt16)CEcWrapperTypes.Conv(wPortPrev);
            // The previous slave and port are set by hand for topology at configuration time.
            return ConvResAsError(CEcWrapper.ecwConfigSetPreviousPort(m_dwMasterInstanceId, s_wStationAddress, s_wStationAddressPrev, s_wPortPrev));
        }

        /// <summary>
        /// Adds redundancy connection between two slaves into the EtherCAT network at configuration time.
        /// </summary>
        /// <param name="wHeadStationAddress">[in] Configured Station Address of head slave. This slave must be able to engage a redundancy line.</param>
        /// <param name="wHeadRedPort">[in] Port number at which the redundancy connection should be established.</param>
        /// <param name="wTailStationAddress">[in] Configured Station Address of tail slave.</param>
        /// <param name="wTailRedPort">[in] Port number of tail slave at which a standard EtherCAT slave port should be closed by the master. This can also be a port that does not exist, but then the tail slave must be able to disable the redundancy path.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigAddJunctionRedundancyConnection(UInt16 wHeadStationAddress, UInt16 wHeadRedPort, UInt16 wTailStationAddress, UInt16 wTailRedPort) 
        {
            UInt16 s_wHeadStationAddress = (UInt16)CEcWrapperTypes.Conv(wHeadStationAddress);
            UInt16 s_wHeadRedPort = (UInt16)CEcWrapperTypes.Conv(wHeadRedPort);
            UInt16 s_wTailStationAddress = (UInt16)CEcWrapperTypes.Conv(wTailStationAddress);
            UInt16 s_wTailRedPort = (UInt16)CEcWrapperTypes.Conv(wTailRedPort);
            // The head slave must support a redundancy line. The tail port may not exist only if
            // the tail slave can disable the path.
            return ConvResAsError(CEcWrapper.ecwConfigAddJunctionRedundancyConnection(m_dwMasterInstanceId, s_wHeadStationAddress, s_wHeadRedPort, s_wTailStationAddress, s_wTailRedPort));
        }

        /// <summary>
        /// Apply loaded configuration to EtherCAT network.
        /// </summary>
        /// <returns>Error code.</returns>
        public ECError ConfigApply() 
        {
            // This applies what ConfigLoad and the Config* include, exclude, port and redundancy
            // calls have set up, so those must come first.
            return ConvResAsError(CEcWrapper.ecwConfigApply(m_dwMasterInstanceId));
        }

        /// <summary>
        /// Extend the EtherCAT network configuration to all detected slave devices.
        /// </summary>
        /// <param name="bResetConfig">[in] true to reset execute EC_T_CNF_EXCLUDE_BY_TYPE entries AFTER dection of slaves and always ignore old topology detected before reset, only valid for EC_T_CNF_TYPE::eCnfType_ExtendTopology.</param>
        /// <param name="dwTimeout">[in] Scan Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError ConfigExtend(bool bResetConfig, UInt32 dwTimeout) 
        {
            bool s_bResetConfig = (bool)CEcWrapperTypes.Conv(bResetConfig);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // bResetConfig only takes effect with the extend-topology configuration type, as noted
            // in the parameter description.
            return ConvResAsError(CEcWrapper.ecwConfigExtend(m_dwMasterInstanceId, s_bResetConfig, s_dwTimeout));
        }

        /// <summary>
        /// Check whether the network is configured.
        /// </summary>
        /// <param name="pbIsConfigured">[out] true if the EtherCAT network is configured.</param>
        /// <returns>Error code.</returns>
        public ECError IsConfigured(out bool pbIsConfigured) 
        {
            pbIsConfigured = false;
            bool s_pbIsConfigured = (bool)CEcWrapperTypes.Conv(pbIsConfigured);
            // This follows the same pattern: false on entry, and valid only when the result is
            // EC_NOERROR.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwIsConfigured(m_dwMasterInstanceId, ref s_pbIsConfigured));
            pbIsConfigured = s_pbIsConfigured;
            return EcError__;
        }

        /// <summary>
        /// Set master to requested state.
        /// </summary>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <param name="eReqState">[in] Requested state.</param>
        /// <returns>Error code.</returns>
        public ECError SetMasterState(UInt32 dwTimeout, DN_EC_T_STATE eReqState) 
        {
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            DN_EC_T_STATE s_eReqState = (DN_EC_T_STATE)CEcWrapperTypes.Conv(eReqState);
            // This is the blocking variant, limited by dwTimeout. SetMasterStateReq passes the
            // same arguments to the request-only native call.
            return ConvResAsError(CEcWrapper.ecwSetMasterState(m_dwMasterInstanceId, s_dwTimeout, s_eReqState));
        }

        /// <summary>
        /// Request target EtherCAT master state.
        /// </summary>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <param name="eReqState">[in] Requested state.</param>
        /// <returns>Error code.</returns>
        public ECError SetMasterStateReq(UInt32 dwTimeout, DN_EC_T_STATE eReqState) 
        {
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            DN_EC_T_STATE s_eReqState = (DN_EC_T_STATE)CEcWrapperTypes.Conv(eReqState);
            return ConvResAsError(CEcWrapper.ecwSetMasterStateReq(m_dwMasterInstanceId, s_dwTimeout, s_eReqState));
        }

        /// <summary>
        /// Get master state.
        /// </summary>
        /// <returns>Current EtherCAT master state.</returns>
        public DN_EC_T_STATE GetMasterState() 
        {
            // Unlike GetMasterStateEx, no error code is returned. The state comes straight from
            // ConvRes.
            return (DN_EC_T_STATE)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetMasterState(m_dwMasterInstanceId));
        }

        /// <summary>
        /// Get master state information.
        /// </summary>
        /// <param name="pwCurrState">[out] Current EtherCAT master state.</param>
        /// <param name="pwReqState">[out] Requested target EtherCAT master state.</param>
        /// <returns>Error code.</returns>
        public ECError GetMasterStateEx(out UInt16 pwCurrState, out UInt16 pwReqState) 
        {
            pwCurrState = 0;
            UInt16 s_pwCurrState = (UInt16)CEcWrapperTypes.Conv(pwCurrState);
            pwReqState = 0;
            UInt16 s_pwReqState = (UInt16)CEcWrapperTypes.Conv(pwReqState);
            // The two states are returned as raw UInt16 values, not as DN_EC_T_STATE. The caller
            // must map them.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwGetMasterStateEx(m_dwMasterInstanceId, ref s_pwCurrState, ref s_pwReqState));
            pwReqState = s_pwReqState;
            pwCurrState = s_pwCurrState;
            return EcError__;
        }

        /// <summary>
        /// Starts the EtherCAT bus. The final state is controlled by job EcMasterJob_StopBus.
        /// </summary>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError Start(UInt32 dwTimeout) 
        {
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // The final bus state is governed by the stop job, as noted in the summary.
            return ConvResAsError(CEcWrapper.ecwStart(m_dwMasterInstanceId, s_dwTimeout));
        }

        /// <summary>
        /// Sets the EtherCAT bus to INIT. There will be no further bus cycles after processing the job EcMasterJob_StopBus.
        /// </summary>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError Stop(UInt32 dwTimeout) 
        {
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // After this no further bus cycles run.
            return ConvResAsError(CEcWrapper.ecwStop(m_dwMasterInstanceId, s_dwTimeout));
        }

        /// <summary>
        /// Get slave Id for a specific EtherCAT slave station address.
        /// </summary>
        /// <param name="wStationAddress">[in] Slave station address.</param>
        /// <returns>Id used in EtherCAT master for referring to slave.</returns>
        public UInt32 GetSlaveId(UInt16 wStationAddress) 
        {
            UInt16 s_wStationAddress = (UInt16)CEcWrapperTypes.Conv(wStationAddress);
            // No error code is returned. An unknown address is reported only through whatever
            // value the native call yields.
            return (UInt32)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetSlaveId(m_dwMasterInstanceId, s_wStationAddress));
        }

        /// <summary>
        /// Get slave fixed address for a specific EtherCAT slave Id.
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="pwFixedAddr">[out] Slave fixed bus address in EtherCAT network.</param>
        /// <returns>Error code. if no slave available for dwSlaveId EC_E_NO_SLAVES is returned and pwFixedAddr is undefined.</returns>
        public ECError GetSlaveFixedAddr(UInt32 dwSlaveId, out UInt16 pwFixedAddr) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            pwFixedAddr = 0;
            UInt16 s_pwFixedAddr = (UInt16)CEcWrapperTypes.Conv(pwFixedAddr);
            // The address is assigned even on error. The native documentation calls it undefined
            // when no slave matches, so read it only on EC_NOERROR.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwGetSlaveFixedAddr(m_dwMasterInstanceId, s_dwSlaveId, ref s_pwFixedAddr));
            pwFixedAddr = s_pwFixedAddr;
            return EcError__;
        }

        /// <summary>
        /// Get slave id for a specific position in the EtherCAT bus coupler.
        /// </summary>
        /// <param name="wAutoIncAddress">[in] Auto increment address. This is the position in the bus coupler, starting with 0 for the first slave.</param>
        /// <returns>Id used in EtherCAT master for referring to slave.</returns>
        public UInt32 GetSlaveIdAtPosition(UInt16 wAutoIncAddress) 
        {
            UInt16 s_wAutoIncAddress = (UInt16)CEcWrapperTypes.Conv(wAutoIncAddress);
            // The auto increment position starts at 0 for the first slave on the bus.
            return (UInt32)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetSlaveIdAtPosition(m_dwMasterInstanceId, s_wAutoIncAddress));
        }

        /// <summary>
        /// Get slave Id and slave properties.
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="pSlaveProp">[out] Slave properties.</param>
        /// <returns>Result of the native call.</returns>
        public bool GetSlaveProp(UInt32 dwSlaveId, out DN_EC_T_SLAVE_PROP pSlaveProp) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            pSlaveProp = new DN_EC_T_SLAVE_PROP();
            InternalTypes.SDN_EC_T_SLAVE_PROP s_pSlaveProp = (InternalTypes.SDN_EC_T_SLAVE_PROP)CEcWrapperTypes.Conv(pSlaveProp);
            // Unlike most members, this returns the native result as a bool rather than an error
            // code. The properties are copied back whether or not it succeeded.
            bool bRes__ = (bool)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetSlaveProp(m_dwMasterInstanceId, s_dwSlaveId, ref s_pSlaveProp));
            pSlaveProp = (DN_EC_T_SLAVE_PROP)CEcWrapperTypes.Conv(s_pSlaveProp);
            return bRes__;
        }

        /// <summary>
        /// Get slave state. The state is a bit masked value.
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="pwPortState">[out] Port state.</param>
        /// <returns>Error code.</returns>
        public ECError GetSlavePortState(UInt32 dwSlaveId, out UInt16 pwPortState) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            pwPortState = 0;
            UInt16 s_pwPortState = (UInt16)CEcWrapperTypes.Conv(pwPortState);
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwGetSlavePortState(m_dwMasterInstanceId, s_dwSlaveId, ref s_pwPortState));
            pwPortState = s_pwPortState;
            return EcError__;
        }

        /// <summary>
        /// Get slave state. The state is a bit masked value.
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="pwCurrDevState">[out] Current device state.</param>
        /// <param name="pwReqDevState">[out] Requested device state.</param>
        /// <returns>Error code.</returns>
        public ECError GetSlaveState(UInt32 dwSlaveId, out UInt16 pwCurrDevState, out UInt16 pwReqDevState) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            pwCurrDevState = 0;
            UInt16 s_pwCurrDevState = (UInt16)CEcWrapperTypes.Conv(pwCurrDevState);
            pwReqDevState = 0;
            UInt16 s_pwReqDevState = (UInt16)CEcWrapperTypes.Conv(pwReqDevState);
            // Both states are copied back unconditionally. They are 0 on entry and only meaningful
            // on EC_NOERROR.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwGetSlaveState(m_dwMasterInstanceId, s_dwSlaveId, ref s_pwCurrDevState, ref s_pwReqDevState));
            pwReqDevState = s_pwReqDevState;
            pwCurrDevState = s_pwCurrDevState;
            return EcError__;
        }

        /// <summary>
        /// Set slave state and wait until reached.
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="wDeviceState">[in] The desired device state.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError SetSlaveState(UInt32 dwSlaveId, UInt16 wDeviceState, UInt32 dwTimeout) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16 s_wDeviceState = (UInt16)CEcWrapperTypes.Conv(wDeviceState);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // This blocks until the state is reached or dwTimeout expires.
            return ConvResAsError(CEcWrapper.ecwSetSlaveState(m_dwMasterInstanceId, s_dwSlaveId, s_wDeviceState, s_dwTimeout));
        }

        /// <summary>
        /// Set slave state and start mailbox transfer to perform the transition. Use MbxTferGetStatus() to determine the transfer state.
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="wDeviceState">[in] The desired device state.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError SetSlaveStateReq(UInt32 dwSlaveId, UInt16 wDeviceState, UInt32 dwTimeout) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16 s_wDeviceState = (UInt16)CEcWrapperTypes.Conv(wDeviceState);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // This starts the transition without waiting. Use MbxTferGetStatus to follow it.
            return ConvResAsError(CEcWrapper.ecwSetSlaveStateReq(m_dwMasterInstanceId, s_dwSlaveId, s_wDeviceState, s_dwTimeout));
        }

        /// <summary>
        /// Performs a single raw read or write command with ADP addressing and a user data buffer. Similar ADSAPI AdsSyncReadWriteReqEx2().
        /// </summary>
        /// <param name="byCmd">[in] Perform raw command.</param>
        /// <param name="dwMemoryAddress">[in] 32-bit address in ADP node (depending on the slave device address addressing mode, this may also be a combination of both 16-bit words. This depends on the used addressing mode and must be specified by the user for the corresponding protocol. See also EC_T_LOGICAL_MEMORY_DESC::wAddressingDefault).</param>
        /// <param name="pbyData">[in] Data buffer.</param>
        /// <param name="wLen">[in] Number of bytes to be read write.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError TferSingleRawCmd(byte byCmd, UInt32 dwMemoryAddress, System.Byte[] pbyData, UInt16 wLen, UInt32 dwTimeout) 
        {
            byte s_byCmd = (byte)CEcWrapperTypes.Conv(byCmd);
            UInt32 s_dwMemoryAddress = (UInt32)CEcWrapperTypes.Conv(dwMemoryAddress);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // The buffer is used for both read and write. wLen is not checked against
            // pbyData.Length here.
            return ConvResAsError(CEcWrapper.ecwTferSingleRawCmd(m_dwMasterInstanceId, s_byCmd, s_dwMemoryAddress, s_pbyData, s_wLen, s_dwTimeout));
        }

        /// <summary>
        /// Read a register via mailbox command. Similar ADSAPI AdsSyncReadReqEx2(). This function does not depend on EC_T_LOGICAL_MEMORY_DESC::wMemoryAddressingDefault.
        /// </summary>
        /// <param name="bFixedAddressing">[in] true=fixed addressing, otherwise auto increment addressing.</param>
        /// <param name="wSlaveAddress">[in] Fixed or auto increment address.</param>
        /// <param name="wRegisterOffset">[in] Register offset that should be read.</param>
        /// <param name="pbyData">[in] Data buffer.</param>
        /// <param name="wLen">[in] Number of bytes to be read.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError ReadSlaveRegister(bool bFixedAddressing, UInt16 wSlaveAddress, UInt16 wRegisterOffset, System.Byte[] pbyData, UInt16 wLen, UInt32 dwTimeout) 
        {
            bool s_bFixedAddressing = (bool)CEcWrapperTypes.Conv(bFixedAddressing);
            UInt16 s_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
            UInt16 s_wRegisterOffset = (UInt16)CEcWrapperTypes.Conv(wRegisterOffset);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // pbyData is sized by the caller. Nothing here ensures it holds wLen bytes before the
            // native side writes into it.
            return ConvResAsError(CEcWrapper.ecwReadSlaveRegister(m_dwMasterInstanceId, s_bFixedAddressing, s_wSlaveAddress, s_wRegisterOffset, s_pbyData, s_wLen, s_dwTimeout));
        }

        /// <summary>
        /// Read a register via mailbox command. Similar ADSAPI AdsSyncReadReqEx2(). This function does not depend on EC_T_LOGICAL_MEMORY_DESC::wMemoryAddressingDefault.
        /// </summary>
        /// <param name="dwClientId">[in] Unique Client Id specified with EC_T_CLNTINFO::dwClntId given with emRegisterClient().</param>
        /// <param name="dwTferId">[in] Unique handle assigned to the transfer returned from this function.</param>
        /// <param name="bFixedAddressing">[in] true=fixed addressing, otherwise auto increment addressing.</param>
        /// <param name="wSlaveAddress">[in] Fixed or auto increment address.</param>
        /// <param name="wRegisterOffset">[in] Register offset that should be read.</param>
        /// <param name="pbyData">[in] Data buffer.</param>
        /// <param name="wLen">[in] Number of bytes to be read.</param>
        /// <returns>Error code.</returns>
        public ECError ReadSlaveRegisterReq(UInt32 dwClientId, UInt32 dwTferId, bool bFixedAddressing, UInt16 wSlaveAddress, UInt16 wRegisterOffset, System.Byte[] pbyData, UInt16 wLen) 
        {
            UInt32 s_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
            UInt32 s_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
            bool s_bFixedAddressing = (bool)CEcWrapperTypes.Conv(bFixedAddressing);
            UInt16 s_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
            UInt16 s_wRegisterOffset = (UInt16)CEcWrapperTypes.Conv(wRegisterOffset);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            // The buffer is passed to a request-style call that has no timeout. Whether it must
            // stay unchanged until the transfer completes is decided by the native side.
            return ConvResAsError(CEcWrapper.ecwReadSlaveRegisterReq(m_dwMasterInstanceId, s_dwClientId, s_dwTferId, s_bFixedAddressing, s_wSlaveAddress, s_wRegisterOffset, s_pbyData, s_wLen));
        }

        /// <summary>
        /// Write a register via mailbox command. Similar ADSAPI AdsSyncWriteReqEx(). This function does not depend on EC_T_LOGICAL_MEMORY_DESC::wMemoryAddressingDefault.
        /// </summary>
        /// <param name="bFixedAddressing">[in] true=fixed addressing, otherwise auto increment addressing.</param>
        /// <param name="wSlaveAddress">[in] Fixed or auto increment address.</param>
        /// <param name="wRegisterOffset">[in] Register offset that should be written.</param>
        /// <param name="pbyData">[in] Data buffer with bytes that should be written.</param>
        /// <param name="wLen">[in] Number of bytes to be written.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError WriteSlaveRegister(bool bFixedAddressing, UInt16 wSlaveAddress, UInt16 wRegisterOffset, System.Byte[] pbyData, UInt16 wLen, UInt32 dwTimeout) 
        {
            bool s_bFixedAddressing = (bool)CEcWrapperTypes.Conv(bFixedAddressing);
            UInt16 s_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
            UInt16 s_wRegisterOffset = (UInt16)CEcWrapperTypes.Conv(wRegisterOffset);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // wLen bytes from pbyData are written. The array length is not compared with wLen.
            return ConvResAsError(CEcWrapper.ecwWriteSlaveRegister(m_dwMasterInstanceId, s_bFixedAddressing, s_wSlaveAddress, s_wRegisterOffset, s_pbyData, s_wLen, s_dwTimeout));
        }

        /// <summary>
        /// Write a register via mailbox command. Similar ADSAPI AdsSyncWriteReqEx(). This function does not depend on EC_T_LOGICAL_MEMORY_DESC::wMemoryAddressingDefault.
        /// </summary>
        /// <param name="dwClientId">[in] Unique Client Id specified with EC_T_CLNTINFO::dwClntId given with emRegisterClient().</param>
        /// <param name="dwTferId">[in] Unique handle assigned to the transfer returned from this function.</param>
        /// <param name="bFixedAddressing">[in] true=fixed addressing, otherwise auto increment addressing.</param>
        /// <param name="wSlaveAddress">[in] Fixed or auto increment address.</param>
        /// <param name="wRegisterOffset">[in] Register offset that should be written.</param>
        /// <param name="pbyData">[in] Data buffer with bytes that should be written.</param>
        /// <param name="wLen">[in] Number of bytes to be written.</param>
        /// <returns>Error code.</returns>
        public ECError WriteSlaveRegisterReq(UInt32 dwClientId, UInt32 dwTferId, bool bFixedAddressing, UInt16 wSlaveAddress, UInt16 wRegisterOffset, System.Byte[] pbyData, UInt16 wLen) 
        {
            UInt32 s_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
            UInt32 s_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
            bool s_bFixedAddressing = (bool)CEcWrapperTypes.Conv(bFixedAddressing);
            UInt16 s_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
            UInt16 s_wRegisterOffset = (UInt16)CEcWrapperTypes.Conv(wRegisterOffset);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            return ConvResAsError(CEcWrapper.ecwWriteSlaveRegisterReq(m_dwMasterInstanceId, s_dwClientId, s_dwTferId, s_bFixedAddressing, s_wSlaveAddress, s_wRegisterOffset, s_pbyData, s_wLen));
        }

        /// <summary>
        /// Queue a register access command for later processing in next bus cycle. This functions does not check if buffer provided by pbyData is large enough to hold the read or written data. This function is safe for usage within isr and non-isr context.
        /// </summary>
        /// <param name="wInvokeId">[in] unique handle assigned to the command returned from this function.</param>
        /// <param name="byCmd">[in] Queue raw command.</param>
        /// <param name="dwMemoryAddress">[in] 32-bit address in ADP node (depending on the slave device address addressing mode, this may also be a combination of both 16-bit words. This depends on the used addressing mode and must be specified by the user for the corresponding protocol. See also EC_T_LOGICAL_MEMORY_DESC::wAddressingDefault).</param>
        /// <param name="pbyData">[in] Data buffer.</param>
        /// <param name="wLen">[in] Number of bytes to be read write.</param>
        /// <returns>Error code.</returns>
        public ECError QueueRawCmd(UInt16 wInvokeId, byte byCmd, UInt32 dwMemoryAddress, System.Byte[] pbyData, UInt16 wLen) 
        {
            UInt16 s_wInvokeId = (UInt16)CEcWrapperTypes.Conv(wInvokeId);
            byte s_byCmd = (byte)CEcWrapperTypes.Conv(byCmd);
            UInt32 s_dwMemoryAddress = (UInt32)CEcWrapperTypes.Conv(dwMemoryAddress);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            // The summary states that buffer size is not checked, so pbyData must cover wLen bytes
            // for both reads and writes.
            return ConvResAsError(CEcWrapper.ecwQueueRawCmd(m_dwMasterInstanceId, s_wInvokeId, s_byCmd, s_dwMemoryAddress, s_pbyData, s_wLen));
        }

        /// <summary>
        /// Queue a register access command for later processing in next bus cycle. This functions does not check if buffer provided by pbyData is large enough to hold the read or written data. This function is safe for usage within isr and non-isr context.
        /// </summary>
        /// <param name="dwClntId">[in] Unique Client Id specified with EC_T_CLNTINFO::dwClntId given with emRegisterClient(), must be set to EC_LINKMODE_OPTCLNT_RAWCMD for Non-SOEM tools.</param>
        /// <param name="wInvokeId">[in] unique handle assigned to the command returned from this function.</param>
        /// <param name="byCmd">[in] Queue raw command.</param>
        /// <param name="dwMemoryAddress">[in] 32-bit address in ADP node (depending on the slave device address addressing mode, this may also be a combination of both 16-bit words. This depends on the used addressing mode and must be specified by the user for the corresponding protocol. See also EC_T_LOGICAL_MEMORY_DESC::wAddressingDefault).</param>
        /// <param name="pbyData">[in] Data buffer.</param>
        /// <param name="wLen">[in] Number of bytes to be read write.</param>
        /// <returns>Error code.</returns>
        public ECError ClntQueueRawCmd(UInt32 dwClntId, UInt16 wInvokeId, byte byCmd, UInt32 dwMemoryAddress, System.Byte[] pbyData, UInt16 wLen) 
        {
            UInt32 s_dwClntId = (UInt32)CEcWrapperTypes.Conv(dwClntId);
            UInt16 s_wInvokeId = (UInt16)CEcWrapperTypes.Conv(wInvokeId);
            byte s_byCmd = (byte)CEcWrapperTypes.Conv(byCmd);
            UInt32 s_dwMemoryAddress = (UInt32)CEcWrapperTypes.Conv(dwMemoryAddress);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt16 s_wLen = (UInt16)CEcWrapperTypes.Conv(wLen);
            // Same as QueueRawCmd, with a client id added. The native summary names the id needed
            // for raw-command clients.
            return ConvResAsError(CEcWrapper.ecwClntQueueRawCmd(m_dwMasterInstanceId, s_dwClntId, s_wInvokeId, s_byCmd, s_dwMemoryAddress, s_pbyData, s_wLen));
        }

        /// <summary>
        /// Returns the number of configured slaves.
        /// </summary>
        /// <returns>Number of slaves.</returns>
        public UInt32 GetNumConfiguredSlaves() 
        {
            // The count comes directly from the native side, with no error code.
            return (UInt32)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetNumConfiguredSlaves(m_dwMasterInstanceId));
        }

        /// <summary>
        /// Abort a Mailbox transfer OperationID. Cancel an asynchronous mailbox transfer operation. OperationID must be fetched with MbxTferGetStatus(). This function is not supported for SII, filesystem, NV mailbox transfers.
        /// </summary>
        /// <param name="pMbxTfer">[in] Pointer to the transfer descriptor which contains the transfer information.</param>
        /// <returns>Error code.</returns>
        public ECError MbxTferAbort(System.IntPtr pMbxTfer) 
        {
            IntPtr s_pMbxTfer = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            // The descriptor pointer is passed through unchanged. It must refer to a transfer
            // started by one of the *Req calls.
            return ConvResAsError(CEcWrapper.ecwMbxTferAbort(m_dwMasterInstanceId, s_pMbxTfer));
        }

        /// <summary>
        /// Send a mailbox command blocking.
        /// </summary>
        /// <param name="dwClntId">[in] Unique Client Id specified with EC_T_CLNTINFO::dwClntId given with emRegisterClient() or 0 if the command should not be assigned to any specific client. Must be set to EC_LINKMODE_OPTCLNT_RAWCMD and EC_MBXTFER_TYPE_USER_RAWCMD_<PROT> for Non-SOEM usage.</param>
        /// <param name="pbyMbxCmd">[in] Data buffer.</param>
        /// <param name="dwMbxCmdLen">[in] Number of bytes to be send.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError ClntSendRawMbx(UInt32 dwClntId, System.Byte[] pbyMbxCmd, UInt32 dwMbxCmdLen, UInt32 dwTimeout) 
        {
            UInt32 s_dwClntId = (UInt32)CEcWrapperTypes.Conv(dwClntId);
            System.Byte[] s_pbyMbxCmd = (System.Byte[])CEcWrapperTypes.Conv(pbyMbxCmd);
            UInt32 s_dwMbxCmdLen = (UInt32)CEcWrapperTypes.Conv(dwMbxCmdLen);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // dwMbxCmdLen is passed separately and is not checked against the buffer length.
            return ConvResAsError(CEcWrapper.ecwClntSendRawMbx(m_dwMasterInstanceId, s_dwClntId, s_pbyMbxCmd, s_dwMbxCmdLen, s_dwTimeout));
        }

        /// <summary>
        /// Starts an asynchronous transfer to download complete CoE Object. Similar ADSAPI AdsSyncWriteReqEx(). This parameter contains a structure pointer including the transfer information.
        /// </summary>
        /// <param name="pMbxTfer">[out] Pointer to an object of a mailbox transfer descriptor. The pointer must be fire and forget. The object is deleted automatically after the transfer.</param>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="wObIndex">[in] Object index.</param>
        /// <param name="byObSubIndex">[in] Object Subindex.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <param name="dwFlags">[in] EC_MBXTFER_FLAG_USE_COMPLETE_ACCESS when Complete Access should be used see IEC614589-4-2007 section 7.2.3. Ignored in older protocol versions.</param>
        /// <returns>Error code.</returns>
        public ECError CoeSdoDownloadReq(System.IntPtr pMbxTfer, UInt32 dwSlaveId, UInt16 wObIndex, byte byObSubIndex, UInt32 dwTimeout, UInt32 dwFlags) 
        {
            IntPtr s_pMbxTfer = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16 s_wObIndex = (UInt16)CEcWrapperTypes.Conv(wObIndex);
            byte s_byObSubIndex = (byte)CEcWrapperTypes.Conv(byObSubIndex);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            UInt32 s_dwFlags = (UInt32)CEcWrapperTypes.Conv(dwFlags);
            // Only the native descriptor pointer is passed. Completion must be tracked through
            // that descriptor, since this returns as soon as the request is queued.
            return ConvResAsError(CEcWrapper.ecwCoeSdoDownloadReq(m_dwMasterInstanceId, s_pMbxTfer, s_dwSlaveId, s_wObIndex, s_byObSubIndex, s_dwTimeout, s_dwFlags));
        }

        /// <summary>
        /// Blocking mailbox transfer to download complete CoE Object. Similar ADSAPI AdsSyncWriteReqEx().
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="wObIndex">[in] Object index.</param>
        /// <param name="byObSubIndex">[in] Object Subindex.</param>
        /// <param name="pbyData">[in] Data buffer with write data.</param>
        /// <param name="dwDataLen">[in] Length of data in pbyData.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <param name="dwFlags">[in] EC_MBXTFER_FLAG_USE_COMPLETE_ACCESS when Complete Access should be used see IEC614589-4-2007 section 7.2.3. Ignored in older protocol versions.</param>
        /// <returns>Error code.</returns>
        public ECError CoeSdoDownload(UInt32 dwSlaveId, UInt16 wObIndex, byte byObSubIndex, System.Byte[] pbyData, UInt32 dwDataLen, UInt32 dwTimeout, UInt32 dwFlags) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16 s_wObIndex = (UInt16)CEcWrapperTypes.Conv(wObIndex);
            byte s_byObSubIndex = (byte)CEcWrapperTypes.Conv(byObSubIndex);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32 s_dwDataLen = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            UInt32 s_dwFlags = (UInt32)CEcWrapperTypes.Conv(dwFlags);
            // This is the blocking form of CoeSdoDownloadReq. dwDataLen states how many bytes of
            // pbyData are sent.
            return ConvResAsError(CEcWrapper.ecwCoeSdoDownload(m_dwMasterInstanceId, s_dwSlaveId, s_wObIndex, s_byObSubIndex, s_pbyData, s_dwDataLen, s_dwTimeout, s_dwFlags));
        }

        /// <summary>
        /// Starts an asynchronous transfer to upload complete CoE Object. Similar ADSAPI AdsSyncWriteReqEx(). This parameter contains a structure pointer including the transfer information.
        /// </summary>
        /// <param name="pMbxTfer">[out] Pointer to an object of a mailbox transfer descriptor. The pointer must be fire and forget. The object is deleted automatically after the transfer.</param>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="wObIndex">[in] Object index.</param>
        /// <param name="byObSubIndex">[in] Object Subindex.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <param name="dwFlags">[in] EC_MBXTFER_FLAG_USE_COMPLETE_ACCESS when Complete Access should be used see IEC614589-4-2007 section 7.2.3. Ignored in older protocol versions.</param>
        /// <returns>Error code.</returns>
        public ECError CoeSdoUploadReq(System.IntPtr pMbxTfer, UInt32 dwSlaveId, UInt16 wObIndex, byte byObSubIndex, UInt32 dwTimeout, UInt32 dwFlags) 
        {
            IntPtr s_pMbxTfer = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16 s_wObIndex = (UInt16)CEcWrapperTypes.Conv(wObIndex);
            byte s_byObSubIndex = (byte)CEcWrapperTypes.Conv(byObSubIndex);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            UInt32 s_dwFlags = (UInt32)CEcWrapperTypes.Conv(dwFlags);
            // This is the asynchronous upload. The data arrives through the descriptor, not
            // through any return value here.
            return ConvResAsError(CEcWrapper.ecwCoeSdoUploadReq(m_dwMasterInstanceId, s_pMbxTfer, s_dwSlaveId, s_wObIndex, s_byObSubIndex, s_dwTimeout, s_dwFlags));
        }

        /// <summary>
        /// Blocking mailbox transfer to upload complete CoE Object. Similar ADSAPI AdsSyncReadReqEx2().
        /// </summary>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="wObIndex">[in] Object index.</param>
        /// <param name="byObSubIndex">[in] Object Subindex.</param>
        /// <param name="pbyData">[out] Data buffer which returns read data.</param>
        /// <param name="dwDataLen">[in] Length of data in pbyData.</param>
        /// <param name="pdwOutDataLen">[out] Out Data Length which was transferred to pbyData.</param>
        /// <param name="dwTimeout">[in] Timeout in msec.</param>
        /// <param name="dwFlags">[in] EC_MBXTFER_FLAG_USE_COMPLETE_ACCESS when Complete Access should be used see IEC614589-4-2007 section 7.2.3. Ignored in older protocol versions.</param>
        /// <returns>Error code.</returns>
        public ECError CoeSdoUpload(UInt32 dwSlaveId, UInt16 wObIndex, byte byObSubIndex, System.Byte[] pbyData, UInt32 dwDataLen, out UInt32 pdwOutDataLen, UInt32 dwTimeout, UInt32 dwFlags) 
        {
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16 s_wObIndex = (UInt16)CEcWrapperTypes.Conv(wObIndex);
            byte s_byObSubIndex = (byte)CEcWrapperTypes.Conv(byObSubIndex);
            System.Byte[] s_pbyData = (System.Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32 s_dwDataLen = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            pdwOutDataLen = 0;
            UInt32 s_pdwOutDataLen = (UInt32)CEcWrapperTypes.Conv(pdwOutDataLen);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            UInt32 s_dwFlags = (UInt32)CEcWrapperTypes.Conv(dwFlags);
            // dwDataLen is the buffer capacity and pdwOutDataLen receives the bytes actually read.
            // The out length is copied back even on failure, so read it only on EC_NOERROR.
            ECError EcError__ = ConvResAsError(CEcWrapper.ecwCoeSdoUpload(m_dwMasterInstanceId, s_dwSlaveId, s_wObIndex, s_byObSubIndex, s_pbyData, s_dwDataLen, ref s_pdwOutDataLen, s_dwTimeout, s_dwFlags));
            pdwOutDataLen = s_pdwOutDataLen;
            return EcError__;
        }

        /// <summary>
        /// Sends a CoE Get ODList requests to the specified slave. EC_NOTIFY_SLAVE_STATECHANGED will be called with EC_E_SLAVE_CANNOT_COMM if mailbox transfer did timeout.
        /// </summary>
        /// <param name="pMbxTfer">[out] Pointer to an object of a mailbox transfer descriptor. The pointer must be fire and forget. The object is deleted automatically after the transfer.</param>
        /// <param name="dwSlaveId">[in] Slave Id.</param>
        /// <param name="eListType">[in] Request OD list type, see EC_T_COE_ODLIST_TYPE.</param>
        /// <param name="dwTimeout">[in] Response timeout in msec.</param>
        /// <returns>Error code.</returns>
        public ECError CoeGetODListReq(System.IntPtr pMbxTfer, UInt32 dwSlaveId, DN_EC_T_COE_ODLIST_TYPE eListType, UInt32 dwTimeout) 
        {
            IntPtr s_pMbxTfer = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32 s_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            DN_EC_T_COE_ODLIST_TYPE s_eListType = (DN_EC_T_COE_ODLIST_TYPE)CEcWrapperTypes.Conv(eListType);
            UInt32 s_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            // The list type is passed through unconverted. A mailbox timeout is reported through
            // the slave state notification, not just through this return value.
            return ConvResAsError(CEcWrapper.ecwCoeGetODListReq(m_dwMasterInstanceId, s_pMbxTfer, s_dwSlaveId, s_eListType, s_dwTimeout));
        }
    }
}
