/*
 * Exposes packet capture, ENI builder export, DAQ configuration and recording, and DAQ reader
 * calls on a wrapper instance. Every call passes each argument through CEcWrapperTypes.Conv, calls
 * the matching CEcWrapper.ecw* function with m_dwMasterInstanceId, and maps the result with
 * ConvResAsError. Output structs make a round trip: a fresh DN_ struct is converted to its SDN_
 * form, passed by ref, and converted back. Struct arrays and text buffers that the call fills are
 * flattened to byte arrays and rebuilt afterwards. The file also declares static state shared by
 * all wrapper instances and an exception type that carries an ECError.
 */
using System;
using System.Collections.Generic;


using EcWrapperDotNet.InternalTypes;

namespace EcWrapperDotNet
{
    public partial class CEcWrapperDotNet : IDisposable
    {
        /// <summary>
        /// Public, static and mutable, so one setting applies to every wrapper instance in the
        /// process; it starts as false.
        /// </summary>
        public static bool EnableExceptionHandling = false;

        /// <summary>
        /// Midnight on 1 January 1970, the Unix epoch, built with DateTimeKind.Unspecified.
        /// </summary>
        static DateTime DATE_SINCE_1970 = new DateTime(1970, 1, 1);

        /// <summary>
        /// Both counters are static, start at zero and are shared by every instance of this class
        /// and its subclasses.
        /// </summary>
        static uint m_dwRasConnectionCounter = 0;
        static uint m_dwMbxGatewayConnectionCounter = 0;

        /// <summary>
        /// A process-wide list of wrapper instances, with a separate object kept beside it for
        /// locking.
        /// </summary>
        static List<CEcWrapperDotNet> m_oInstances = new List<CEcWrapperDotNet>();
        static Object m_oInstancesLock = new Object();

        /// <summary>
        /// Pairs a notification code with a long last-seen value and a uint timeout.
        /// </summary>
        private class ThrottleElem
        {
            public DN_NotifyCode tNotifyCode;
            public long nLastSeen;
            public uint dwTimeout;
        };

        /*****************/
        /* Packet Tracer */
        /*****************/
        #region Packet Tracer

        public ECError GetPacketCaptureInfo(out DN_EC_T_PACKETCAPTURE_INFO pInfo)
        {
            // The out parameter starts as a new default struct so that the converted SDN_ copy has
            // something to be filled from. The call writes into lpInfo through ref.
            pInfo = new DN_EC_T_PACKETCAPTURE_INFO();
            SDN_EC_T_PACKETCAPTURE_INFO lpInfo = (SDN_EC_T_PACKETCAPTURE_INFO)CEcWrapperTypes.Conv(pInfo);

            ECError hr = ConvResAsError(CEcWrapper.ecwGetPacketCaptureInfo(m_dwMasterInstanceId, ref lpInfo));
            // This conversion runs whatever hr is, so on failure the caller still receives the
            // conversion of whatever lpInfo holds.
            pInfo = (DN_EC_T_PACKETCAPTURE_INFO)CEcWrapperTypes.Conv(lpInfo);
            return hr;
        }

        public ECError StartLivePacketCapture(DN_EC_T_PACKETCAPTURE_PARMS pParms)
        {
            // The parameters only go into the call. Any change the call makes to lpParms is not
            // copied back into pParms.
            SDN_EC_T_PACKETCAPTURE_PARMS lpParms = (SDN_EC_T_PACKETCAPTURE_PARMS)CEcWrapperTypes.Conv(pParms);

            return ConvResAsError(CEcWrapper.ecwStartLivePacketCapture(m_dwMasterInstanceId, ref lpParms));
        }

        public ECError StopLivePacketCapture()
        {
            return ConvResAsError(CEcWrapper.ecwStopLivePacketCapture(m_dwMasterInstanceId));
        }

        public ECError BacktracePacketCapture(DN_EC_T_PACKETCAPTURE_PARMS pParms)
        {
            // Uses the same parameter type as StartLivePacketCapture, but goes to the backtrace
            // entry instead of the live one.
            SDN_EC_T_PACKETCAPTURE_PARMS lpParms = (SDN_EC_T_PACKETCAPTURE_PARMS)CEcWrapperTypes.Conv(pParms);

            return ConvResAsError(CEcWrapper.ecwBacktracePacketCapture(m_dwMasterInstanceId, ref lpParms));
        }

        #endregion

        /***************/
        /* ENI Builder */
        /***************/
        #region ENI Builder

        public ECError ExportEniBuilderConfig(string szFileName)
        {
            // The file name passes through Conv unchanged in type and goes straight to the export
            // call. Success or failure comes only from the returned code.
            string lpszFileName = (string)CEcWrapperTypes.Conv(szFileName);

            return ConvResAsError(CEcWrapper.ecwExportEniBuilderConfig(m_dwMasterInstanceId, lpszFileName));
        }

        #endregion

        /*******/
        /* DAQ */
        /*******/
        #region DAQ

        public ECError DaqConfigAddDataSlave(UInt16 wAddress)
        {
            UInt16 lwAddress = (UInt16)CEcWrapperTypes.Conv(wAddress);

            // Each configuration call reports its own result. Nothing here collects the added
            // slaves, variables or ranges; they only take effect through the calls on
            // m_dwMasterInstanceId.
            return ConvResAsError(CEcWrapper.ecwDaqConfigAddDataSlave(m_dwMasterInstanceId, lwAddress));
        }

        public ECError DaqConfigAddDataVariable(string pszName)
        {
            string lpszName = (string)CEcWrapperTypes.Conv(pszName);

            return ConvResAsError(CEcWrapper.ecwDaqConfigAddDataVariable(m_dwMasterInstanceId, lpszName));
        }

        public ECError DaqConfigAddDataOversamplingVariable(string pszName, UInt32 dwCount)
        {
            string lpszName = (string)CEcWrapperTypes.Conv(pszName);
            // The oversampling count is passed along as given, so any range check on it happens in
            // the called function.
            UInt32 ldwCount = (UInt32)CEcWrapperTypes.Conv(dwCount);

            return ConvResAsError(CEcWrapper.ecwDaqConfigAddDataOversamplingVariable(m_dwMasterInstanceId, lpszName, ldwCount));
        }

        public ECError DaqConfigAddDataRange(UInt32 dwOffset, UInt32 dwSize, bool bInput)
        {
            UInt32 ldwOffset = (UInt32)CEcWrapperTypes.Conv(dwOffset);
            UInt32 ldwSize = (UInt32)CEcWrapperTypes.Conv(dwSize);
            bool lbInput = (bool)CEcWrapperTypes.Conv(bInput);

            return ConvResAsError(CEcWrapper.ecwDaqConfigAddDataRange(m_dwMasterInstanceId, ldwOffset, ldwSize, lbInput));
        }

        public ECError DaqConfigRegisterAppVariable(string pszName, UInt16 wDataType, int nBitOffs, int nBitSize, byte[] pvData)
        {
            string lpszName = (string)CEcWrapperTypes.Conv(pszName);
            UInt16 lwDataType = (UInt16)CEcWrapperTypes.Conv(wDataType);
            int lnBitOffs = (int)CEcWrapperTypes.Conv(nBitOffs);
            int lnBitSize = (int)CEcWrapperTypes.Conv(nBitSize);
            byte[] lpvData = (byte[])CEcWrapperTypes.Conv(pvData);

            // The name, data type, bit offset, bit size and data buffer all go through in one
            // call. The two int bit values keep their sign, so negative values reach the called
            // function unchanged.
            return ConvResAsError(CEcWrapper.ecwDaqConfigRegisterAppVariable(m_dwMasterInstanceId, lpszName, lwDataType, lnBitOffs, lnBitSize, lpvData));
        }

        public ECError DaqConfigLoad(string pszFile)
        {
            string lpszFile = (string)CEcWrapperTypes.Conv(pszFile);

            return ConvResAsError(CEcWrapper.ecwDaqConfigLoad(m_dwMasterInstanceId, lpszFile));
        }

        public ECError DaqConfigLoadFromMemory(byte[] pbyData, UInt16 wLen)
        {
            byte[] lpbyData = (byte[])CEcWrapperTypes.Conv(pbyData);
            // The length is a UInt16, so at most 65535 bytes can be described. For example, a
            // 70000-byte buffer cannot be passed with its full length.
            UInt16 lwLen = (UInt16)CEcWrapperTypes.Conv(wLen);

            return ConvResAsError(CEcWrapper.ecwDaqConfigLoadFromMemory(m_dwMasterInstanceId, lpbyData, lwLen));
        }

        public ECError DaqConfigAddTriggerByValue(ref IntPtr phTrigger, string pszName, string pszValue, DN_EC_T_DAQ_OPERATOR eOperator, bool bEnable, bool bStart, UInt32 dwDuration, UInt32 dwCount)
        {
            // The trigger handle is both input and output. Its current value is converted, passed
            // by ref, and whatever the call leaves in it is written back.
            IntPtr lphTrigger = (IntPtr)CEcWrapperTypes.Conv(phTrigger);
            string lpszName = (string)CEcWrapperTypes.Conv(pszName);
            string lpszValue = (string)CEcWrapperTypes.Conv(pszValue);
            DN_EC_T_DAQ_OPERATOR leOperator = (DN_EC_T_DAQ_OPERATOR)CEcWrapperTypes.Conv(eOperator);
            bool lbEnable = (bool)CEcWrapperTypes.Conv(bEnable);
            bool lbStart = (bool)CEcWrapperTypes.Conv(bStart);
            UInt32 ldwDuration = (UInt32)CEcWrapperTypes.Conv(dwDuration);
            UInt32 ldwCount = (UInt32)CEcWrapperTypes.Conv(dwCount);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqConfigAddTriggerByValue(m_dwMasterInstanceId, ref lphTrigger, lpszName, lpszValue, leOperator, lbEnable, lbStart, ldwDuration, ldwCount));
            // This write-back happens even when hr reports an error. The returned handle is what
            // DaqTriggerEnable, DaqTriggerDisable and DaqTriggerGetCount expect.
            phTrigger = lphTrigger;
            return hr;
        }

        public ECError DaqConfigAddTriggerByVariable(ref IntPtr phTrigger, string pszName1, string pszName2, DN_EC_T_DAQ_OPERATOR eOperator, bool bEnable, bool bStart, UInt32 dwDuration, UInt32 dwCount)
        {
            // Same handle round trip as the by-value trigger, but the comparison is between two
            // named variables instead of a variable and a literal string.
            IntPtr lphTrigger = (IntPtr)CEcWrapperTypes.Conv(phTrigger);
            string lpszName1 = (string)CEcWrapperTypes.Conv(pszName1);
            string lpszName2 = (string)CEcWrapperTypes.Conv(pszName2);
            DN_EC_T_DAQ_OPERATOR leOperator = (DN_EC_T_DAQ_OPERATOR)CEcWrapperTypes.Conv(eOperator);
            bool lbEnable = (bool)CEcWrapperTypes.Conv(bEnable);
            bool lbStart = (bool)CEcWrapperTypes.Conv(bStart);
            UInt32 ldwDuration = (UInt32)CEcWrapperTypes.Conv(dwDuration);
            UInt32 ldwCount = (UInt32)CEcWrapperTypes.Conv(dwCount);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqConfigAddTriggerByVariable(m_dwMasterInstanceId, ref lphTrigger, lpszName1, lpszName2, leOperator, lbEnable, lbStart, ldwDuration, ldwCount));
            phTrigger = lphTrigger;
            return hr;
        }

        public ECError DaqTriggerEnable(IntPtr hTrigger)
        {
            IntPtr lhTrigger = (IntPtr)CEcWrapperTypes.Conv(hTrigger);

            return ConvResAsError(CEcWrapper.ecwDaqTriggerEnable(m_dwMasterInstanceId, lhTrigger));
        }

        public ECError DaqTriggerDisable(IntPtr hTrigger)
        {
            IntPtr lhTrigger = (IntPtr)CEcWrapperTypes.Conv(hTrigger);

            return ConvResAsError(CEcWrapper.ecwDaqTriggerDisable(m_dwMasterInstanceId, lhTrigger));
        }

        public ECError DaqTriggerGetCount(IntPtr hTrigger, out UInt32 pdwCount)
        {
            IntPtr lhTrigger = (IntPtr)CEcWrapperTypes.Conv(hTrigger);

            // The out count is zeroed before conversion, so the value sent in through ref is
            // always 0.
            pdwCount = 0;
            UInt32 lpdwCount = (UInt32)CEcWrapperTypes.Conv(pdwCount);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqTriggerGetCount(m_dwMasterInstanceId, lhTrigger, ref lpdwCount));
            // Copied back regardless of hr, so on failure the caller sees whatever the call left,
            // starting from 0.
            pdwCount = lpdwCount;
            return hr;
        }

        public ECError DaqConfigApply()
        {
            return ConvResAsError(CEcWrapper.ecwDaqConfigApply(m_dwMasterInstanceId));
        }

        public ECError DaqGetStatistic(out DN_EC_T_DAQ_REC_STATISTIC pStatistic)
        {
            pStatistic = new DN_EC_T_DAQ_REC_STATISTIC();
            SDN_EC_T_DAQ_REC_STATISTIC lpStatistic = (SDN_EC_T_DAQ_REC_STATISTIC)CEcWrapperTypes.Conv(pStatistic);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqGetStatistic(m_dwMasterInstanceId, ref lpStatistic));
            pStatistic = (DN_EC_T_DAQ_REC_STATISTIC)CEcWrapperTypes.Conv(lpStatistic);
            return hr;
        }

        public ECError DaqMemoryGetInfo(out DN_EC_T_DAQ_MEMORY_INFO pInfo)
        {
            pInfo = new DN_EC_T_DAQ_MEMORY_INFO();
            SDN_EC_T_DAQ_MEMORY_INFO lpInfo = (SDN_EC_T_DAQ_MEMORY_INFO)CEcWrapperTypes.Conv(pInfo);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqMemoryGetInfo(m_dwMasterInstanceId, ref lpInfo));
            pInfo = (DN_EC_T_DAQ_MEMORY_INFO)CEcWrapperTypes.Conv(lpInfo);
            return hr;
        }

        public ECError DaqMemoryGetVariables(out DN_EC_T_DAQ_MEMORY_VARIABLE[] pVariables, UInt32 dwVariablesCount)
        {
            // Allocates dwVariablesCount default entries. The caller picks the count, and the call
            // can fill at most that many.
            pVariables = (DN_EC_T_DAQ_MEMORY_VARIABLE[])CEcWrapperTypes.CreateStructArray(new DN_EC_T_DAQ_MEMORY_VARIABLE(), dwVariablesCount);
            SDN_EC_T_DAQ_MEMORY_VARIABLE[] lpVariables = (SDN_EC_T_DAQ_MEMORY_VARIABLE[])CEcWrapperTypes.Conv(pVariables);
            // The struct array is flattened to one byte buffer. That buffer, not lpVariables, is
            // what the call writes into.
            byte[] axlpVariables = CEcWrapperTypes.ConvStructArrayToBytes(lpVariables);
            UInt32 ldwVariablesCount = (UInt32)CEcWrapperTypes.Conv(dwVariablesCount);

            // With a count of 0 the call is skipped and EC_NOERROR is returned, leaving pVariables
            // as the array created above.
            if (dwVariablesCount == 0)
            {
                return ECError.EC_NOERROR;
            }

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqMemoryGetVariables(m_dwMasterInstanceId, axlpVariables, ldwVariablesCount));
            // Rebuilds the SDN_ structs from the bytes the call wrote, using lpVariables as the
            // shape, and then converts them back to DN_ entries.
            lpVariables = (SDN_EC_T_DAQ_MEMORY_VARIABLE[])CEcWrapperTypes.ConvStructArrayFromBytes(axlpVariables, lpVariables);
            pVariables = (DN_EC_T_DAQ_MEMORY_VARIABLE[])CEcWrapperTypes.Conv(lpVariables);
            return hr;
        }

        public ECError DaqMemoryGetData(UInt32 dwIndex, byte[] pbyData, UInt32 dwDataSize)
        {
            UInt32 ldwIndex = (UInt32)CEcWrapperTypes.Conv(dwIndex);
            byte[] lpbyData = (byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32 ldwDataSize = (UInt32)CEcWrapperTypes.Conv(dwDataSize);

            // pbyData belongs to the caller and dwDataSize tells the call how much of it may be
            // used. The two are passed separately, so nothing here checks them against each other.
            return ConvResAsError(CEcWrapper.ecwDaqMemoryGetData(m_dwMasterInstanceId, ldwIndex, lpbyData, ldwDataSize));
        }

        public ECError DaqMemoryGetVariableValue(DN_EC_T_DAQ_MEMORY_VARIABLE pVariable, byte[] pbyData, out string pszBuf, UInt32 dwBufLen)
        {
            SDN_EC_T_DAQ_MEMORY_VARIABLE lpVariable = (SDN_EC_T_DAQ_MEMORY_VARIABLE)CEcWrapperTypes.Conv(pVariable);
            byte[] lpbyData = (byte[])CEcWrapperTypes.Conv(pbyData);			/* input */
            // The text result starts from an empty char array and is turned into a byte buffer
            // sized from dwBufLen, which the call fills.
            pszBuf = CEcWrapperTypes.CreateCharArray();
            string lpszBuf = (string)CEcWrapperTypes.Conv(pszBuf);
            byte[] axlpszBuf = CEcWrapperTypes.ConvCharArrayToBytes(lpszBuf, dwBufLen);					/* output */
            UInt32 ldwBufLen = (UInt32)CEcWrapperTypes.Conv(dwBufLen);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqMemoryGetVariableValue(m_dwMasterInstanceId, ref lpVariable, lpbyData, axlpszBuf, ldwBufLen));
            // The filled bytes become the returned string. This conversion also runs when hr
            // reports an error.
            lpszBuf = CEcWrapperTypes.ConvCharArrayFromBytes(axlpszBuf);
            pszBuf = lpszBuf;
            return hr;
        }

        public ECError DaqRecStart(UInt32 dwDuration)
        {
            UInt32 ldwDuration = (UInt32)CEcWrapperTypes.Conv(dwDuration);

            // The duration goes through unchanged. The Rt variants below take the same argument
            // but call the ecw*Rt entries.
            return ConvResAsError(CEcWrapper.ecwDaqRecStart(m_dwMasterInstanceId, ldwDuration));
        }

        public ECError DaqRecStop(UInt32 dwDuration)
        {
            UInt32 ldwDuration = (UInt32)CEcWrapperTypes.Conv(dwDuration);

            return ConvResAsError(CEcWrapper.ecwDaqRecStop(m_dwMasterInstanceId, ldwDuration));
        }

        public ECError DaqProcessRt()
        {
            // Takes no arguments besides the instance id and returns only the mapped result.
            return ConvResAsError(CEcWrapper.ecwDaqProcessRt(m_dwMasterInstanceId));
        }

        public ECError DaqRecStartRt(UInt32 dwDuration)
        {
            UInt32 ldwDuration = (UInt32)CEcWrapperTypes.Conv(dwDuration);

            return ConvResAsError(CEcWrapper.ecwDaqRecStartRt(m_dwMasterInstanceId, ldwDuration));
        }

        public ECError DaqRecStopRt(UInt32 dwDuration)
        {
            UInt32 ldwDuration = (UInt32)CEcWrapperTypes.Conv(dwDuration);

            return ConvResAsError(CEcWrapper.ecwDaqRecStopRt(m_dwMasterInstanceId, ldwDuration));
        }

        #endregion DAQ

        /*****************/
        /* DAQ Framework */
        /*****************/
        #region DAQ Framework

        public ECError DaqReaderOpen(out DN_EC_T_DAQ_READER_INFO pInfo)
        {
            // Same out-struct round trip as the capture info. The reader info is filled by ref and
            // converted back even on failure.
            pInfo = new DN_EC_T_DAQ_READER_INFO();
            SDN_EC_T_DAQ_READER_INFO lpInfo = (SDN_EC_T_DAQ_READER_INFO)CEcWrapperTypes.Conv(pInfo);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqReaderOpen(m_dwMasterInstanceId, ref lpInfo));
            pInfo = (DN_EC_T_DAQ_READER_INFO)CEcWrapperTypes.Conv(lpInfo);
            return hr;
        }

        public ECError DaqReaderClose()
        {
            return ConvResAsError(CEcWrapper.ecwDaqReaderClose(m_dwMasterInstanceId));
        }

        public ECError DaqReaderGetGroup(UInt32 dwIndex, out DN_EC_T_DAQ_READER_GROUP pGroup)
        {
            // The index selects which group to read. Range checking is left to the called
            // function, whose error comes back through ConvResAsError.
            UInt32 ldwIndex = (UInt32)CEcWrapperTypes.Conv(dwIndex);
            pGroup = new DN_EC_T_DAQ_READER_GROUP();
            SDN_EC_T_DAQ_READER_GROUP lpGroup = (SDN_EC_T_DAQ_READER_GROUP)CEcWrapperTypes.Conv(pGroup);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqReaderGetGroup(m_dwMasterInstanceId, ldwIndex, ref lpGroup));
            pGroup = (DN_EC_T_DAQ_READER_GROUP)CEcWrapperTypes.Conv(lpGroup);
            return hr;
        }
        public ECError DaqReaderGetVariable(UInt32 dwIndex, out DN_EC_T_DAQ_READER_VARIABLE pVariable)
        {
            UInt32 ldwIndex = (UInt32)CEcWrapperTypes.Conv(dwIndex);
            pVariable = new DN_EC_T_DAQ_READER_VARIABLE();
            // Same index-plus-round-trip pattern as DaqReaderGetGroup, applied to one variable.
            SDN_EC_T_DAQ_READER_VARIABLE lpVariable = (SDN_EC_T_DAQ_READER_VARIABLE)CEcWrapperTypes.Conv(pVariable);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqReaderGetVariable(m_dwMasterInstanceId, ldwIndex, ref lpVariable));
            pVariable = (DN_EC_T_DAQ_READER_VARIABLE)CEcWrapperTypes.Conv(lpVariable);
            return hr;
        }

        public ECError DaqReaderGetRecordData(UInt32 dwIndex, byte[] pbyRecordData, UInt32 dwRecordDataSize)
        {
            UInt32 ldwIndex = (UInt32)CEcWrapperTypes.Conv(dwIndex);
            // The record is written into the caller's buffer, with dwRecordDataSize passed as its
            // usable size.
            byte[] lpbyRecordData = (byte[])CEcWrapperTypes.Conv(pbyRecordData);
            UInt32 ldwRecordDataSize = (UInt32)CEcWrapperTypes.Conv(dwRecordDataSize);

            return ConvResAsError(CEcWrapper.ecwDaqReaderGetRecordData(m_dwMasterInstanceId, ldwIndex, lpbyRecordData, ldwRecordDataSize));
        }

        public ECError DaqReaderGetVariableValue(DN_EC_T_DAQ_READER_VARIABLE pVariable, byte[] pbyData, out string pszBuf, UInt32 dwBufLen)
        {
            // Mirrors DaqMemoryGetVariableValue but takes a reader variable. The value is rendered
            // into a text buffer of dwBufLen bytes and returned as a string.
            SDN_EC_T_DAQ_READER_VARIABLE lpVariable = (SDN_EC_T_DAQ_READER_VARIABLE)CEcWrapperTypes.Conv(pVariable);
            byte[] lpbyData = (byte[])CEcWrapperTypes.Conv(pbyData);			/* input */
            pszBuf = CEcWrapperTypes.CreateCharArray();
            string lpszBuf = (string)CEcWrapperTypes.Conv(pszBuf);
            byte[] axlpszBuf = CEcWrapperTypes.ConvCharArrayToBytes(lpszBuf, dwBufLen);					/* output */
            UInt32 ldwBufLen = (UInt32)CEcWrapperTypes.Conv(dwBufLen);

            ECError hr = ConvResAsError(CEcWrapper.ecwDaqReaderGetVariableValue(m_dwMasterInstanceId, ref lpVariable, lpbyData, axlpszBuf, ldwBufLen));
            lpszBuf = CEcWrapperTypes.ConvCharArrayFromBytes(axlpszBuf);
            pszBuf = lpszBuf;
            return hr;
        }

        #endregion DAQ Framework
    }


    /******************/
    /* CEcWrapperDotNetException */
    /******************/
    #region CEcWrapperDotNetException

    public class CEcWrapperDotNetException : Exception
    {
        /// <summary>
        /// Holds the ECError carried by the exception. Its setter is public, so the code can be
        /// replaced after construction.
        /// </summary>
        private ECError _errorCode;

        public ECError ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// The text becomes the exception's Message through the base Exception constructor, and the
        /// error code is stored through the property.
        /// </summary>
        public  CEcWrapperDotNetException(ECError eErrCode, string text) : base(text) 
        {
            ErrorCode = eErrCode;
        }

    }

    #endregion




}
