/*
 * Forwards master operations, from process-variable lookup and topology queries to slave port
 * error injection and packet capture, to static native entry points on CEcWrapper, passing the
 * m_dwMasterInstanceId held by this partial class as the first argument of every call. Every
 * method follows one pattern: each argument goes through CEcWrapperTypes.Conv, public DN_
 * structures become InternalTypes.SDN_ structures, the native function runs, and its raw result is
 * mapped to ECError by ConvResAsError. Three methods instead return a state or a plain uint
 * through ConvRes. Output arguments are seeded with a default, converted, passed by ref, then
 * converted or copied back after the call. No method keeps state of its own between calls.
 */
namespace EcWrapperDotNet {
    using System;
    
    /// <summary>
    ///CEcWrapperDotNet メソッド。
    ///</summary>
    public partial class CEcWrapperDotNet : IDisposable {

        /// <summary>
        /// ecwFindOutpVarByName method
        /// </summary>
        public ECError FindOutpVarByName(string szVariableName, out DN_EC_T_PROCESS_VAR_INFO pSlaveOutpVarInfo)
        {
            // The name is boxed through Conv and cast back to String, so Conv must hand back a
            // string for a string input or the cast throws InvalidCastException before the native
            // call is reached.
            System.String szVariableName_marshalled = ((System.String)(CEcWrapperTypes.Conv(szVariableName)));
            // An out parameter has to be assigned before it can be read, so an empty
            // DN_EC_T_PROCESS_VAR_INFO is built first; Conv then turns it into the internal SDN_
            // layout that goes to the native call by ref.
            pSlaveOutpVarInfo = new DN_EC_T_PROCESS_VAR_INFO();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO pSlaveOutpVarInfo_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO)(CEcWrapperTypes.Conv(pSlaveOutpVarInfo)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFindOutpVarByName(m_dwMasterInstanceId, szVariableName_marshalled, ref pSlaveOutpVarInfo_marshalled));

            // marshal output parameter
            pSlaveOutpVarInfo = ((DN_EC_T_PROCESS_VAR_INFO)(CEcWrapperTypes.Conv((object)pSlaveOutpVarInfo_marshalled)));

            // The out value was converted back through Conv before this return whether or not the
            // call failed, so callers must test the returned ECError before relying on
            // pSlaveOutpVarInfo.
            return retmarshalled;
        }

        /// <summary>
        /// ecwFindOutpVarByNameEx method
        /// </summary>
        public ECError FindOutpVarByNameEx(string szVariableName, out DN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry)
        {
            // Same steps as FindOutpVarByName; only the structure pair changes to
            // DN_EC_T_PROCESS_VAR_INFO_EX and its SDN_ counterpart, and the native entry is
            // ecwFindOutpVarByNameEx.
            System.String szVariableName_marshalled = ((System.String)(CEcWrapperTypes.Conv(szVariableName)));
            // Seeding the out struct gives Conv an instance to translate; without it the out
            // parameter could not be passed into Conv.
            pProcessVarInfoEntry = new DN_EC_T_PROCESS_VAR_INFO_EX();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO_EX)(CEcWrapperTypes.Conv(pProcessVarInfoEntry)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFindOutpVarByNameEx(m_dwMasterInstanceId, szVariableName_marshalled, ref pProcessVarInfoEntry_marshalled));

            // marshal output parameter
            pProcessVarInfoEntry = ((DN_EC_T_PROCESS_VAR_INFO_EX)(CEcWrapperTypes.Conv((object)pProcessVarInfoEntry_marshalled)));

            // As with the other lookups, pProcessVarInfoEntry is filled from the marshalled struct
            // even when the ECError reports a failure.
            return retmarshalled;
        }

        /// <summary>
        /// ecwFindInpVarByName method
        /// </summary>
        public ECError FindInpVarByName(string szVariableName, out DN_EC_T_PROCESS_VAR_INFO pProcessVarInfoEntry)
        {
            // Input-side twin of FindOutpVarByName: the string, seed, ref and copy-back steps are
            // identical, and only the native entry point and the out parameter name differ.
            System.String szVariableName_marshalled = ((System.String)(CEcWrapperTypes.Conv(szVariableName)));
            pProcessVarInfoEntry = new DN_EC_T_PROCESS_VAR_INFO();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO pProcessVarInfoEntry_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO)(CEcWrapperTypes.Conv(pProcessVarInfoEntry)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFindInpVarByName(m_dwMasterInstanceId, szVariableName_marshalled, ref pProcessVarInfoEntry_marshalled));

            // marshal output parameter
            pProcessVarInfoEntry = ((DN_EC_T_PROCESS_VAR_INFO)(CEcWrapperTypes.Conv((object)pProcessVarInfoEntry_marshalled)));

            // Check the ECError first; the out struct is populated from the marshalled copy on
            // every path.
            return retmarshalled;
        }

        /// <summary>
        /// ecwFindInpVarByNameEx method
        /// </summary>
        public ECError FindInpVarByNameEx(string szVariableName, out DN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry)
        {
            // Combines the input-side lookup with the Ex structure pair,
            // DN_EC_T_PROCESS_VAR_INFO_EX and SDN_EC_T_PROCESS_VAR_INFO_EX.
            System.String szVariableName_marshalled = ((System.String)(CEcWrapperTypes.Conv(szVariableName)));
            pProcessVarInfoEntry = new DN_EC_T_PROCESS_VAR_INFO_EX();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_PROCESS_VAR_INFO_EX)(CEcWrapperTypes.Conv(pProcessVarInfoEntry)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFindInpVarByNameEx(m_dwMasterInstanceId, szVariableName_marshalled, ref pProcessVarInfoEntry_marshalled));

            // marshal output parameter
            pProcessVarInfoEntry = ((DN_EC_T_PROCESS_VAR_INFO_EX)(CEcWrapperTypes.Conv((object)pProcessVarInfoEntry_marshalled)));

            // The returned ECError is the only signal of whether pProcessVarInfoEntry holds a real
            // entry or just the converted seed.
            return retmarshalled;
        }

        /// <summary>
        /// ecwEthDbgMsg method
        /// </summary>
        public ECError EthDbgMsg(byte byEthTypeByte0, byte byEthTypeByte1, string szMsg)
        {
            // The two bytes are never combined here; they reach the native call as separate
            // arguments in the order byte 0 then byte 1. Each is boxed for Conv and unboxed as
            // System.Byte, so Conv must return a byte for a byte or the unbox throws.
            System.Byte byEthTypeByte0_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byEthTypeByte0)));
            System.Byte byEthTypeByte1_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byEthTypeByte1)));
            // The message string is converted the same way as the lookup names above.
            System.String szMsg_marshalled = ((System.String)(CEcWrapperTypes.Conv(szMsg)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwEthDbgMsg(m_dwMasterInstanceId, byEthTypeByte0_marshalled, byEthTypeByte1_marshalled, szMsg_marshalled));
            // Nothing is read back from the native side; the ECError is the whole outcome.
            return retmarshalled;
        }

        /// <summary>
        /// ecwBlockNode method
        /// </summary>
        public ECError BlockNode(DN_EC_T_SB_MISMATCH_DESC pMisMatch, uint dwTimeout)
        {
            // The mismatch descriptor is converted from DN_EC_T_SB_MISMATCH_DESC to its SDN_ form
            // and passed without ref; pMisMatch itself is not reassigned after the call.
            EcWrapperDotNet.InternalTypes.SDN_EC_T_SB_MISMATCH_DESC pMisMatch_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_SB_MISMATCH_DESC)(CEcWrapperTypes.Conv(pMisMatch)));
            // The timeout is forwarded as a plain UInt32; its unit and meaning are left to the
            // native function.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwBlockNode(m_dwMasterInstanceId, pMisMatch_marshalled, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwOpenBlockedPorts method
        /// </summary>
        public ECError OpenBlockedPorts(uint dwTimeout)
        {
            // No port or slave is named by the caller; only the instance id and the timeout reach
            // ecwOpenBlockedPorts.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwOpenBlockedPorts(m_dwMasterInstanceId, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwForceTopologyChange method
        /// </summary>
        public ECError ForceTopologyChange()
        {
            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwForceTopologyChange(m_dwMasterInstanceId));
            // There are no arguments to marshal, so the method is a direct call whose native
            // result is only mapped to ECError.
            return retmarshalled;
        }

        /// <summary>
        /// ecwIsTopologyChangeDetected method
        /// </summary>
        public ECError IsTopologyChangeDetected(out bool pbTopologyChangeDetected)
        {
            // Seeding false gives the flag a defined value before Conv; the boxed bool must come
            // back as System.Boolean for the unbox to succeed.
            pbTopologyChangeDetected = false;
            System.Boolean pbTopologyChangeDetected_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)pbTopologyChangeDetected)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwIsTopologyChangeDetected(m_dwMasterInstanceId, ref pbTopologyChangeDetected_marshalled));

            // marshal output parameter
            pbTopologyChangeDetected = pbTopologyChangeDetected_marshalled;

            // The flag was copied back by plain assignment, without the second Conv pass that
            // struct outputs get; if the native call wrote nothing it still reads false.
            return retmarshalled;
        }

        /// <summary>
        /// ecwIsTopologyKnown method
        /// </summary>
        public ECError IsTopologyKnown(out bool pbTopologyKnown)
        {
            // Same seed-and-ref pattern as IsTopologyChangeDetected, starting from false.
            pbTopologyKnown = false;
            System.Boolean pbTopologyKnown_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)pbTopologyKnown)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwIsTopologyKnown(m_dwMasterInstanceId, ref pbTopologyKnown_marshalled));

            // marshal output parameter
            pbTopologyKnown = pbTopologyKnown_marshalled;

            // The ECError tells whether pbTopologyKnown came from the native side or is still the
            // seeded false.
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetBusTime method
        /// </summary>
        public ECError GetBusTime(out ulong pqwBusTime)
        {
            // Seeded with 0 and unboxed as System.UInt64, so the full 64-bit range round-trips
            // through Conv and the ref argument.
            pqwBusTime = 0;
            System.UInt64 pqwBusTime_marshalled = ((System.UInt64)(CEcWrapperTypes.Conv((object)pqwBusTime)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetBusTime(m_dwMasterInstanceId, ref pqwBusTime_marshalled));

            // marshal output parameter
            pqwBusTime = pqwBusTime_marshalled;

            // A 0 in pqwBusTime may be a real reading or just the seed left by a failed call; only
            // the ECError separates the two.
            return retmarshalled;
        }

        /// <summary>
        /// ecwIsSlavePresent method
        /// </summary>
        public ECError IsSlavePresent(uint dwSlaveId, out bool pbPresence)
        {
            // dwSlaveId is forwarded with no range check here; any validation is left to the
            // native call, whose outcome arrives as ECError.
            System.UInt32 dwSlaveId_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwSlaveId)));
            // Starts false, so a caller that ignores a failed ECError reads the slave as absent
            // unless the native call wrote a value.
            pbPresence = false;
            System.Boolean pbPresence_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)pbPresence)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwIsSlavePresent(m_dwMasterInstanceId, dwSlaveId_marshalled, ref pbPresence_marshalled));

            // marshal output parameter
            pbPresence = pbPresence_marshalled;

            return retmarshalled;
        }

        /// <summary>
        /// ecwPassThroughSrvGetStatus method
        /// </summary>
        public DN_EC_PTS_STATE PassThroughSrvGetStatus()
        {
            // marshal return value
            DN_EC_PTS_STATE retmarshalled = ((DN_EC_PTS_STATE)(CEcWrapperTypes.ConvRes((object)CEcWrapper.ecwPassThroughSrvGetStatus(m_dwMasterInstanceId))));
            // The raw native result is cast to DN_EC_PTS_STATE through ConvRes instead of
            // ConvResAsError, so this method yields no ECError and the state value is its only
            // answer.
            return retmarshalled;
        }

        /// <summary>
        /// ecwPassThroughSrvStart method
        /// </summary>
        public ECError PassThroughSrvStart(DN_EC_T_PTS_SRV_START_PARMS poPtsStartParams, uint dwTimeout)
        {
            // Start parameters are translated from DN_EC_T_PTS_SRV_START_PARMS to the internal
            // SDN_ struct and passed without ref; poPtsStartParams is not written back.
            EcWrapperDotNet.InternalTypes.SDN_EC_T_PTS_SRV_START_PARMS poPtsStartParams_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_PTS_SRV_START_PARMS)(CEcWrapperTypes.Conv(poPtsStartParams)));
            // The timeout is boxed through Conv and unboxed as System.UInt32 like every other
            // dwTimeout in this class.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwPassThroughSrvStart(m_dwMasterInstanceId, poPtsStartParams_marshalled, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwPassThroughSrvStop method
        /// </summary>
        public ECError PassThroughSrvStop(uint dwTimeout)
        {
            // Stop, Enable and Disable share one shape: a single timeout marshalled as UInt32 and
            // sent with the instance id, with ECError as the only result.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwPassThroughSrvStop(m_dwMasterInstanceId, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwPassThroughSrvEnable method
        /// </summary>
        public ECError PassThroughSrvEnable(uint dwTimeout)
        {
            // Identical marshalling to PassThroughSrvStop; only the native entry point differs.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwPassThroughSrvEnable(m_dwMasterInstanceId, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwPassThroughSrvDisable method
        /// </summary>
        public ECError PassThroughSrvDisable(uint dwTimeout)
        {
            // Identical marshalling to PassThroughSrvStop; only the native entry point differs.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwPassThroughSrvDisable(m_dwMasterInstanceId, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwAdsAdapterStart method
        /// </summary>
        public ECError AdsAdapterStart(DN_EC_T_ADS_ADAPTER_START_PARMS poStartParams, uint dwTimeout)
        {
            // Mirrors PassThroughSrvStart, using DN_EC_T_ADS_ADAPTER_START_PARMS and its SDN_
            // form; the caller's object is not updated after the call.
            EcWrapperDotNet.InternalTypes.SDN_EC_T_ADS_ADAPTER_START_PARMS poStartParams_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_ADS_ADAPTER_START_PARMS)(CEcWrapperTypes.Conv(poStartParams)));
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwAdsAdapterStart(m_dwMasterInstanceId, poStartParams_marshalled, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwAdsAdapterStop method
        /// </summary>
        public ECError AdsAdapterStop(uint dwTimeout)
        {
            // Counterpart of AdsAdapterStart that sends only the timeout.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwAdsAdapterStop(m_dwMasterInstanceId, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetDiagnosisImageSize method
        /// </summary>
        public uint GetDiagnosisImageSize()
        {
            // marshal return value
            uint retmarshalled = ((System.UInt32)(CEcWrapperTypes.ConvRes((object)CEcWrapper.ecwGetDiagnosisImageSize(m_dwMasterInstanceId))));
            // ConvRes returns the native size as a plain uint, not as an error code.
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetSrcMacAddress method
        /// </summary>
        public ECError GetSrcMacAddress(out DN_ETHERNET_ADDRESS pMacSrc)
        {
            // An empty DN_ETHERNET_ADDRESS is built so Conv has an instance to turn into
            // SDN_ETHERNET_ADDRESS for the by-ref native call.
            pMacSrc = new DN_ETHERNET_ADDRESS();
            EcWrapperDotNet.InternalTypes.SDN_ETHERNET_ADDRESS pMacSrc_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_ETHERNET_ADDRESS)(CEcWrapperTypes.Conv(pMacSrc)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetSrcMacAddress(m_dwMasterInstanceId, ref pMacSrc_marshalled));

            // marshal output parameter
            pMacSrc = ((DN_ETHERNET_ADDRESS)(CEcWrapperTypes.Conv((object)pMacSrc_marshalled)));

            // The address was converted back through Conv before this return on success and
            // failure alike, so pMacSrc is meaningful only when the ECError says so.
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetLicenseFingerprint method
        /// </summary>
        public ECError GetLicenseFingerprint(byte byMethod, string szLicenseFingerprint)
        {
            // byMethod is forwarded as a single byte; which values are accepted is decided by the
            // native call.
            System.Byte byMethod_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byMethod)));
            // The string argument is converted and passed by value like the other string arguments
            // in this class.
            System.String szLicenseFingerprint_marshalled = ((System.String)(CEcWrapperTypes.Conv(szLicenseFingerprint)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetLicenseFingerprint(m_dwMasterInstanceId, byMethod_marshalled, szLicenseFingerprint_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetLicenseKey method
        /// </summary>
        public ECError SetLicenseKey(string pszLicenseKey)
        {
            // The key is only converted and forwarded; this method keeps no copy of it.
            System.String pszLicenseKey_marshalled = ((System.String)(CEcWrapperTypes.Conv(pszLicenseKey)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetLicenseKey(m_dwMasterInstanceId, pszLicenseKey_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetVersion method
        /// </summary>
        public ECError GetVersion(out uint pdwVersion, out uint pdwVersionType)
        {
            // Both outputs are seeded with 0 and marshalled into separate locals, so each is
            // copied back on its own.
            pdwVersion = 0;
            System.UInt32 pdwVersion_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)pdwVersion)));
            pdwVersionType = 0;
            System.UInt32 pdwVersionType_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)pdwVersionType)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetVersion(m_dwMasterInstanceId, ref pdwVersion_marshalled, ref pdwVersionType_marshalled));

            // marshal output parameter
            pdwVersionType = pdwVersionType_marshalled;

            // marshal output parameter
            pdwVersion = pdwVersion_marshalled;

            // The copy-backs ran in reverse parameter order; as they write independent locals, the
            // order has no effect on the results.
            return retmarshalled;
        }

        /// <summary>
        /// ecwTraceDataConfig method
        /// </summary>
        public ECError TraceDataConfig(ushort wTraceDataSize)
        {
            // wTraceDataSize is unboxed as System.UInt16, so the largest size that can be
            // requested through this method is 65535.
            System.UInt16 wTraceDataSize_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wTraceDataSize)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwTraceDataConfig(m_dwMasterInstanceId, wTraceDataSize_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwTraceDataGetInfo method
        /// </summary>
        public ECError TraceDataGetInfo(DN_EC_T_TRACE_DATA_INFO pTraceDataInfo)
        {
            // The trace info object is converted to SDN_EC_T_TRACE_DATA_INFO and passed without
            // ref to the native call.
            EcWrapperDotNet.InternalTypes.SDN_EC_T_TRACE_DATA_INFO pTraceDataInfo_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_TRACE_DATA_INFO)(CEcWrapperTypes.Conv(pTraceDataInfo)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwTraceDataGetInfo(m_dwMasterInstanceId, pTraceDataInfo_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwFastModeInit method
        /// </summary>
        public ECError FastModeInit()
        {
            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFastModeInit(m_dwMasterInstanceId));
            // Takes no arguments; like FastSendAllCycFrames and FastProcessAllRxFrames, it is
            // bound only to this instance id.
            return retmarshalled;
        }

        /// <summary>
        /// ecwFastSendAllCycFrames method
        /// </summary>
        public ECError FastSendAllCycFrames()
        {
            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFastSendAllCycFrames(m_dwMasterInstanceId));
            // Only the instance id reaches ecwFastSendAllCycFrames, and the mapped ECError is the
            // entire result.
            return retmarshalled;
        }

        /// <summary>
        /// ecwFastProcessAllRxFrames method
        /// </summary>
        public ECError FastProcessAllRxFrames(out bool pbAreAllCycFramesProcessed)
        {
            // Starts false, so a caller looping until all cyclic frames are processed sees false
            // from a call that wrote nothing.
            pbAreAllCycFramesProcessed = false;
            System.Boolean pbAreAllCycFramesProcessed_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)pbAreAllCycFramesProcessed)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwFastProcessAllRxFrames(m_dwMasterInstanceId, ref pbAreAllCycFramesProcessed_marshalled));

            // marshal output parameter
            pbAreAllCycFramesProcessed = pbAreAllCycFramesProcessed_marshalled;

            // Read pbAreAllCycFramesProcessed only after checking the ECError, since the seed
            // survives a failed call.
            return retmarshalled;
        }

        /// <summary>
        /// ecwReadSlaveIdentification method
        /// </summary>
        public ECError ReadSlaveIdentification(bool bFixedAddressing, ushort wSlaveAddress, ushort wAdo, out ushort pwValue, uint dwTimeout)
        {
            // bFixedAddressing and wSlaveAddress are forwarded as a pair with no interpretation
            // here; each is boxed through Conv and unboxed to its own exact type.
            System.Boolean bFixedAddressing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bFixedAddressing)));
            System.UInt16 wSlaveAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wSlaveAddress)));
            System.UInt16 wAdo_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wAdo)));
            // pwValue is seeded with 0 before being boxed, because an out parameter cannot be used
            // until assigned.
            pwValue = 0;
            System.UInt16 pwValue_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)pwValue)));
            // The timeout is marshalled last to match the native argument order: instance id,
            // addressing flag, address, wAdo, value by ref, then timeout.
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwReadSlaveIdentification(m_dwMasterInstanceId, bFixedAddressing_marshalled, wSlaveAddress_marshalled, wAdo_marshalled, ref pwValue_marshalled, dwTimeout_marshalled));

            // marshal output parameter
            pwValue = pwValue_marshalled;

            // pwValue was copied back by plain assignment; on failure it may still be the seeded
            // 0.
            return retmarshalled;
        }

        /// <summary>
        /// ecwReadSlaveIdentificationReq method
        /// </summary>
        public ECError ReadSlaveIdentificationReq(uint dwClientId, uint dwTferId, bool bFixedAddressing, ushort wSlaveAddress, ushort wAdo, out ushort pwValue, uint dwTimeout)
        {
            // Same as ReadSlaveIdentification, with dwClientId and dwTferId inserted right after
            // the instance id and ahead of the addressing arguments.
            System.UInt32 dwClientId_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwClientId)));
            System.UInt32 dwTferId_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTferId)));
            System.Boolean bFixedAddressing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bFixedAddressing)));
            System.UInt16 wSlaveAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wSlaveAddress)));
            System.UInt16 wAdo_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wAdo)));
            // As in ReadSlaveIdentification, the out value is seeded with 0 and exchanged through
            // a by-ref UInt16.
            pwValue = 0;
            System.UInt16 pwValue_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)pwValue)));
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwReadSlaveIdentificationReq(m_dwMasterInstanceId, dwClientId_marshalled, dwTferId_marshalled, bFixedAddressing_marshalled, wSlaveAddress_marshalled, wAdo_marshalled, ref pwValue_marshalled, dwTimeout_marshalled));

            // marshal output parameter
            pwValue = pwValue_marshalled;

            // The returned ECError decides whether pwValue is a read result or the seed.
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetSlaveDisabled method
        /// </summary>
        public ECError SetSlaveDisabled(bool bFixedAddressing, ushort wSlaveAddress, bool bDisabled)
        {
            // The addressing flag, address and disable flag are each marshalled separately and
            // sent in parameter order.
            System.Boolean bFixedAddressing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bFixedAddressing)));
            System.UInt16 wSlaveAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wSlaveAddress)));
            System.Boolean bDisabled_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bDisabled)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetSlaveDisabled(m_dwMasterInstanceId, bFixedAddressing_marshalled, wSlaveAddress_marshalled, bDisabled_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetSlavesDisabled method
        /// </summary>
        public ECError SetSlavesDisabled(bool bFixedAddressing, ushort wSlaveAddress, DN_EC_T_SLAVE_SELECTION eSlaveSelection, bool bDisabled)
        {
            // Multi-slave form of SetSlaveDisabled: the same addressing pair plus a selection that
            // widens the set of affected slaves.
            System.Boolean bFixedAddressing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bFixedAddressing)));
            System.UInt16 wSlaveAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wSlaveAddress)));
            // DN_EC_T_SLAVE_SELECTION has no InternalTypes counterpart in this method, so the
            // public enum value is boxed through Conv, cast back to the same enum type and passed
            // on directly.
            DN_EC_T_SLAVE_SELECTION eSlaveSelection_marshalled = ((DN_EC_T_SLAVE_SELECTION)(CEcWrapperTypes.Conv((object)eSlaveSelection)));
            System.Boolean bDisabled_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bDisabled)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetSlavesDisabled(m_dwMasterInstanceId, bFixedAddressing_marshalled, wSlaveAddress_marshalled, eSlaveSelection_marshalled, bDisabled_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetSlaveDisconnected method
        /// </summary>
        public ECError SetSlaveDisconnected(bool bFixedAddressing, ushort wSlaveAddress, bool bDisconnected)
        {
            // Same shape as SetSlaveDisabled, with bDisconnected as the final flag.
            System.Boolean bFixedAddressing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bFixedAddressing)));
            System.UInt16 wSlaveAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wSlaveAddress)));
            System.Boolean bDisconnected_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bDisconnected)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetSlaveDisconnected(m_dwMasterInstanceId, bFixedAddressing_marshalled, wSlaveAddress_marshalled, bDisconnected_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetSlavesDisconnected method
        /// </summary>
        public ECError SetSlavesDisconnected(bool bFixedAddressing, ushort wSlaveAddress, DN_EC_T_SLAVE_SELECTION eSlaveSelection, bool bDisconnected)
        {
            // Same shape as SetSlavesDisabled, with bDisconnected as the final flag.
            System.Boolean bFixedAddressing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bFixedAddressing)));
            System.UInt16 wSlaveAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wSlaveAddress)));
            // The selection enum again goes straight to the native call after the Conv round-trip.
            DN_EC_T_SLAVE_SELECTION eSlaveSelection_marshalled = ((DN_EC_T_SLAVE_SELECTION)(CEcWrapperTypes.Conv((object)eSlaveSelection)));
            System.Boolean bDisconnected_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bDisconnected)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetSlavesDisconnected(m_dwMasterInstanceId, bFixedAddressing_marshalled, wSlaveAddress_marshalled, eSlaveSelection_marshalled, bDisconnected_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetMemoryUsage method
        /// </summary>
        public ECError GetMemoryUsage(out uint pdwCurrentUsage, out uint pdwMaxUsage)
        {
            // Both counters start at 0 and travel through separate by-ref UInt32 locals.
            pdwCurrentUsage = 0;
            System.UInt32 pdwCurrentUsage_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)pdwCurrentUsage)));
            pdwMaxUsage = 0;
            System.UInt32 pdwMaxUsage_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)pdwMaxUsage)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetMemoryUsage(m_dwMasterInstanceId, ref pdwCurrentUsage_marshalled, ref pdwMaxUsage_marshalled));

            // marshal output parameter
            pdwMaxUsage = pdwMaxUsage_marshalled;

            // marshal output parameter
            pdwCurrentUsage = pdwCurrentUsage_marshalled;

            // Both counters were copied back regardless of the ECError, so a pair of zeros may
            // only mean the call failed.
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetSlaveStatistics method
        /// </summary>
        public ECError GetSlaveStatistics(uint dwSlaveId, out DN_EC_T_SLVSTATISTICS_DESC pSlaveStatisticsDesc)
        {
            // dwSlaveId is forwarded unchecked; the statistics structure is seeded and converted
            // to SDN_EC_T_SLVSTATISTICS_DESC for the by-ref call.
            System.UInt32 dwSlaveId_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwSlaveId)));
            pSlaveStatisticsDesc = new DN_EC_T_SLVSTATISTICS_DESC();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_SLVSTATISTICS_DESC pSlaveStatisticsDesc_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_SLVSTATISTICS_DESC)(CEcWrapperTypes.Conv(pSlaveStatisticsDesc)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetSlaveStatistics(m_dwMasterInstanceId, dwSlaveId_marshalled, ref pSlaveStatisticsDesc_marshalled));

            // marshal output parameter
            pSlaveStatisticsDesc = ((DN_EC_T_SLVSTATISTICS_DESC)(CEcWrapperTypes.Conv((object)pSlaveStatisticsDesc_marshalled)));

            // pSlaveStatisticsDesc is rebuilt from the marshalled struct through Conv before this
            // return on every path.
            return retmarshalled;
        }

        /// <summary>
        /// ecwClearSlaveStatistics method
        /// </summary>
        public ECError ClearSlaveStatistics(uint dwSlaveId)
        {
            // Takes the same slave id as GetSlaveStatistics and returns only an ECError.
            System.UInt32 dwSlaveId_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwSlaveId)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwClearSlaveStatistics(m_dwMasterInstanceId, dwSlaveId_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetMasterSyncUnitInfoNumOf method
        /// </summary>
        public uint GetMasterSyncUnitInfoNumOf()
        {
            // marshal return value
            uint retmarshalled = ((System.UInt32)(CEcWrapperTypes.ConvRes((object)CEcWrapper.ecwGetMasterSyncUnitInfoNumOf(m_dwMasterInstanceId))));
            // The value comes back as a plain uint through ConvRes; there is no ECError from this
            // method.
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetMasterSyncUnitInfo method
        /// </summary>
        public ECError GetMasterSyncUnitInfo(ushort wMsuId, out DN_EC_T_MSU_INFO pMsuInfo)
        {
            // wMsuId is unboxed as System.UInt16; the info struct is seeded and converted to
            // SDN_EC_T_MSU_INFO for the by-ref call.
            System.UInt16 wMsuId_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wMsuId)));
            pMsuInfo = new DN_EC_T_MSU_INFO();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_MSU_INFO pMsuInfo_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_MSU_INFO)(CEcWrapperTypes.Conv(pMsuInfo)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetMasterSyncUnitInfo(m_dwMasterInstanceId, wMsuId_marshalled, ref pMsuInfo_marshalled));

            // marshal output parameter
            pMsuInfo = ((DN_EC_T_MSU_INFO)(CEcWrapperTypes.Conv((object)pMsuInfo_marshalled)));

            // pMsuInfo was converted back through Conv whether or not the lookup succeeded.
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetMasterDump method
        /// </summary>
        public ECError GetMasterDump(byte[] pbyBuffer, uint dwBufferSize, out uint pdwDumpSize)
        {
            // The buffer array is converted as a whole, while dwBufferSize is forwarded separately
            // and is not compared with pbyBuffer.Length here, so keeping the two consistent is up
            // to the caller; for example a 4096-byte array should be paired with 4096.
            System.Byte[] pbyBuffer_marshalled = ((System.Byte[])(CEcWrapperTypes.Conv(pbyBuffer)));
            System.UInt32 dwBufferSize_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwBufferSize)));
            // pdwDumpSize is seeded with 0 and returned by ref, separate from the buffer size the
            // caller passed in.
            pdwDumpSize = 0;
            System.UInt32 pdwDumpSize_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)pdwDumpSize)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetMasterDump(m_dwMasterInstanceId, pbyBuffer_marshalled, dwBufferSize_marshalled, ref pdwDumpSize_marshalled));

            // marshal output parameter
            pdwDumpSize = pdwDumpSize_marshalled;
            // pdwDumpSize was copied back by plain assignment; compare it with the ECError before
            // reading that many bytes from pbyBuffer.
            return retmarshalled;
        }

        /// <summary>
        /// ecwBadConnectionsDetect method
        /// </summary>
        public ECError BadConnectionsDetect(bool bRefreshSlaveStatistics, uint dwTimeout)
        {
            // The refresh flag and timeout are the only inputs beyond the instance id; results
            // surface only as ECError.
            System.Boolean bRefreshSlaveStatistics_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bRefreshSlaveStatistics)));
            System.UInt32 dwTimeout_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwTimeout)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwBadConnectionsDetect(m_dwMasterInstanceId, bRefreshSlaveStatistics_marshalled, dwTimeout_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSelfTestScan method
        /// </summary>
        public ECError SelfTestScan(DN_EC_T_SELFTESTSCAN_PARMS pParms)
        {
            // The self-test parameters are converted to SDN_EC_T_SELFTESTSCAN_PARMS and handed to
            // the native call by ref.
            EcWrapperDotNet.InternalTypes.SDN_EC_T_SELFTESTSCAN_PARMS pParms_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_SELFTESTSCAN_PARMS)(CEcWrapperTypes.Conv(pParms)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSelfTestScan(m_dwMasterInstanceId, ref pParms_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwDisconnectPort method
        /// </summary>
        public ECError DisconnectPort(ushort wCfgFixedAddress, byte byPort)
        {
            // wCfgFixedAddress and byPort are forwarded unchanged; the port number is not
            // range-checked here.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.Byte byPort_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byPort)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwDisconnectPort(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, byPort_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwPowerSlave method
        /// </summary>
        public ECError PowerSlave(ushort wCfgFixedAddress, bool bOn)
        {
            // bOn is boxed and unboxed as System.Boolean and sent with the address.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.Boolean bOn_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bOn)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwPowerSlave(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, bOn_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwDeleteSlaveCoeObject method
        /// </summary>
        public ECError DeleteSlaveCoeObject(ushort wCfgFixedAddress, ushort wIndex)
        {
            // wIndex is a 16-bit value forwarded unchanged alongside the address.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.UInt16 wIndex_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wIndex)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwDeleteSlaveCoeObject(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, wIndex_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwClearSlaveCoeObjectDictionary method
        /// </summary>
        public ECError ClearSlaveCoeObjectDictionary(ushort wCfgFixedAddress)
        {
            // Only the address is sent; ClearSlaveCoeObjectDictionary and
            // ResetSlaveCoeObjectDictionary share this shape.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwClearSlaveCoeObjectDictionary(m_dwMasterInstanceId, wCfgFixedAddress_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwResetSlaveCoeObjectDictionary method
        /// </summary>
        public ECError ResetSlaveCoeObjectDictionary(ushort wCfgFixedAddress)
        {
            // Same marshalling as ClearSlaveCoeObjectDictionary; only the native entry point
            // differs.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwResetSlaveCoeObjectDictionary(m_dwMasterInstanceId, wCfgFixedAddress_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSendSlaveCoeEmergency method
        /// </summary>
        public ECError SendSlaveCoeEmergency(ushort wCfgFixedAddress, ushort wCode, byte[] pbyData, uint dwDataLen)
        {
            // Address and wCode are each unboxed as System.UInt16 before the data arguments.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.UInt16 wCode_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCode)));
            // The data array and dwDataLen travel separately and are not cross-checked here; a
            // 5-byte payload should be passed with dwDataLen 5.
            System.Byte[] pbyData_marshalled = ((System.Byte[])(CEcWrapperTypes.Conv(pbyData)));
            System.UInt32 dwDataLen_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwDataLen)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSendSlaveCoeEmergency(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, wCode_marshalled, pbyData_marshalled, dwDataLen_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwEoeSendFrame method
        /// </summary>
        public ECError EoeSendFrame(ushort wCfgFixedAddress, byte[] pbyFrame, uint dwFrameLen)
        {
            // Address first, then the frame bytes and their length, in the native argument order.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            // dwFrameLen is not derived from pbyFrame.Length, so the caller supplies a matching
            // count, for example 60 for a 60-byte array.
            System.Byte[] pbyFrame_marshalled = ((System.Byte[])(CEcWrapperTypes.Conv(pbyFrame)));
            System.UInt32 dwFrameLen_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwFrameLen)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwEoeSendFrame(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, pbyFrame_marshalled, dwFrameLen_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetErrorAtSlavePort method
        /// </summary>
        public ECError SetErrorAtSlavePort(ushort wCfgFixedAddress, byte byPort, bool bOutgoing)
        {
            // Address, port and the direction flag bOutgoing are marshalled separately and sent in
            // parameter order.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.Byte byPort_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byPort)));
            System.Boolean bOutgoing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bOutgoing)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetErrorAtSlavePort(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, byPort_marshalled, bOutgoing_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetErrorGenerationAtSlavePort method
        /// </summary>
        public ECError SetErrorGenerationAtSlavePort(ushort wCfgFixedAddress, byte byPort, bool bOutgoing, uint dwLikelihoodPpm, uint dwFixedGoodFramesCnt, uint dwFixedErroneousFramesCnt)
        {
            // Extends SetErrorAtSlavePort with three UInt32 rate and count values that follow the
            // direction flag.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.Byte byPort_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byPort)));
            System.Boolean bOutgoing_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bOutgoing)));
            // dwLikelihoodPpm, dwFixedGoodFramesCnt and dwFixedErroneousFramesCnt are unboxed as
            // System.UInt32 and forwarded unchanged, in that order.
            System.UInt32 dwLikelihoodPpm_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwLikelihoodPpm)));
            System.UInt32 dwFixedGoodFramesCnt_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwFixedGoodFramesCnt)));
            System.UInt32 dwFixedErroneousFramesCnt_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwFixedErroneousFramesCnt)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetErrorGenerationAtSlavePort(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, byPort_marshalled, bOutgoing_marshalled, dwLikelihoodPpm_marshalled, dwFixedGoodFramesCnt_marshalled, dwFixedErroneousFramesCnt_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwResetErrorGenerationAtSlavePorts method
        /// </summary>
        public ECError ResetErrorGenerationAtSlavePorts(ushort wCfgFixedAddress)
        {
            // Takes only the address; no port is named.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwResetErrorGenerationAtSlavePorts(m_dwMasterInstanceId, wCfgFixedAddress_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetLinkDownAtSlavePort method
        /// </summary>
        public ECError SetLinkDownAtSlavePort(ushort wCfgFixedAddress, byte byPort, bool bDown, uint dwLinkDownTimeMs)
        {
            // bDown and dwLinkDownTimeMs follow the address and port in the native argument order.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.Byte byPort_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byPort)));
            System.Boolean bDown_marshalled = ((System.Boolean)(CEcWrapperTypes.Conv((object)bDown)));
            System.UInt32 dwLinkDownTimeMs_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwLinkDownTimeMs)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetLinkDownAtSlavePort(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, byPort_marshalled, bDown_marshalled, dwLinkDownTimeMs_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetLinkDownGenerationAtSlavePort method
        /// </summary>
        public ECError SetLinkDownGenerationAtSlavePort(ushort wCfgFixedAddress, byte byPort, uint dwLikelihoodPpm, uint dwFixedLinkDownTimeMs, uint dwFixedLinkUpTimeMs)
        {
            // Like SetErrorGenerationAtSlavePort but without a direction flag; the three UInt32
            // values go in order likelihood, fixed down time, fixed up time.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.Byte byPort_marshalled = ((System.Byte)(CEcWrapperTypes.Conv((object)byPort)));
            System.UInt32 dwLikelihoodPpm_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwLikelihoodPpm)));
            System.UInt32 dwFixedLinkDownTimeMs_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwFixedLinkDownTimeMs)));
            System.UInt32 dwFixedLinkUpTimeMs_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwFixedLinkUpTimeMs)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetLinkDownGenerationAtSlavePort(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, byPort_marshalled, dwLikelihoodPpm_marshalled, dwFixedLinkDownTimeMs_marshalled, dwFixedLinkUpTimeMs_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwResetLinkDownGenerationAtSlavePorts method
        /// </summary>
        public ECError ResetLinkDownGenerationAtSlavePorts(ushort wCfgFixedAddress)
        {
            // Takes only the address; no port is named.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwResetLinkDownGenerationAtSlavePorts(m_dwMasterInstanceId, wCfgFixedAddress_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwVoeSend method
        /// </summary>
        public ECError VoeSend(ushort wCfgFixedAddress, ushort wDstFixedAddress, byte[] pvData, uint dwDataLen)
        {
            // Two addresses are sent, wCfgFixedAddress then wDstFixedAddress, before the payload.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.UInt16 wDstFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wDstFixedAddress)));
            // The payload array and dwDataLen are forwarded separately and not cross-checked here,
            // so the caller keeps them consistent.
            System.Byte[] pvData_marshalled = ((System.Byte[])(CEcWrapperTypes.Conv(pvData)));
            System.UInt32 dwDataLen_marshalled = ((System.UInt32)(CEcWrapperTypes.Conv((object)dwDataLen)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwVoeSend(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, wDstFixedAddress_marshalled, pvData_marshalled, dwDataLen_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetSimSlaveInfo method
        /// </summary>
        public ECError GetSimSlaveInfo(ushort wCfgFixedAddress, out DN_EC_T_SIM_SLAVE_INFO pSimSlaveInfo)
        {
            // The address is unboxed as System.UInt16 and the info struct is seeded and converted
            // to SDN_EC_T_SIM_SLAVE_INFO for the by-ref call.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            pSimSlaveInfo = new DN_EC_T_SIM_SLAVE_INFO();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_SIM_SLAVE_INFO pSimSlaveInfo_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_SIM_SLAVE_INFO)(CEcWrapperTypes.Conv(pSimSlaveInfo)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetSimSlaveInfo(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, ref pSimSlaveInfo_marshalled));

            // marshal output parameter
            pSimSlaveInfo = ((DN_EC_T_SIM_SLAVE_INFO)(CEcWrapperTypes.Conv((object)pSimSlaveInfo_marshalled)));

            // pSimSlaveInfo was converted back whether or not the call succeeded, so check the
            // ECError first.
            return retmarshalled;
        }

        /// <summary>
        /// ecwSetSimSlaveState method
        /// </summary>
        public ECError SetSimSlaveState(ushort wCfgFixedAddress, ushort wDeviceState, ushort wDeviceStatusCode)
        {
            // Address, wDeviceState and wDeviceStatusCode are each unboxed as System.UInt16 and
            // forwarded unchanged.
            System.UInt16 wCfgFixedAddress_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wCfgFixedAddress)));
            System.UInt16 wDeviceState_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wDeviceState)));
            System.UInt16 wDeviceStatusCode_marshalled = ((System.UInt16)(CEcWrapperTypes.Conv((object)wDeviceStatusCode)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwSetSimSlaveState(m_dwMasterInstanceId, wCfgFixedAddress_marshalled, wDeviceState_marshalled, wDeviceStatusCode_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwGetMonitorStatus method
        /// </summary>
        public ECError GetMonitorStatus(out DN_EC_T_MONITOR_STATUS pStatus)
        {
            // The status struct is seeded so Conv can produce an SDN_EC_T_MONITOR_STATUS for the
            // by-ref call.
            pStatus = new DN_EC_T_MONITOR_STATUS();
            EcWrapperDotNet.InternalTypes.SDN_EC_T_MONITOR_STATUS pStatus_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_MONITOR_STATUS)(CEcWrapperTypes.Conv(pStatus)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwGetMonitorStatus(m_dwMasterInstanceId, ref pStatus_marshalled));

            // marshal output parameter
            pStatus = ((DN_EC_T_MONITOR_STATUS)(CEcWrapperTypes.Conv((object)pStatus_marshalled)));

            // pStatus was rebuilt from the marshalled struct through Conv on every path.
            return retmarshalled;
        }

        /// <summary>
        /// ecwOpenPacketCapture method
        /// </summary>
        public ECError OpenPacketCapture(DN_EC_T_PACKETCAPTURE_PARMS pParms)
        {
            // Capture parameters are converted to SDN_EC_T_PACKETCAPTURE_PARMS and handed to the
            // native call by ref.
            EcWrapperDotNet.InternalTypes.SDN_EC_T_PACKETCAPTURE_PARMS pParms_marshalled = ((EcWrapperDotNet.InternalTypes.SDN_EC_T_PACKETCAPTURE_PARMS)(CEcWrapperTypes.Conv(pParms)));

            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwOpenPacketCapture(m_dwMasterInstanceId, ref pParms_marshalled));
            return retmarshalled;
        }

        /// <summary>
        /// ecwClosePacketCapture method
        /// </summary>
        public ECError ClosePacketCapture()
        {
            // marshal return value
            ECError retmarshalled = ConvResAsError(CEcWrapper.ecwClosePacketCapture(m_dwMasterInstanceId));
            // ClosePacketCapture sends only the instance id and reports its outcome as ECError.
            return retmarshalled;
        }
    }
}
