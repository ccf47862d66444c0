using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using EcWrapperDotNet.InternalTypes;

namespace EcWrapperDotNet
{
    /// <summary>
    /// C# wrapper class for the C based EC-Master
    /// </summary>
    /// <example>
    /// The following example shows how to detect the number of slaves connected.
    /// 
    /// <list type="bullet">
    /// <item>Reference CEcWrapperDotNet.dll</item>
    /// <item>Include "using EcWrapperDotNet;" for CEcMaster object type</item>
    /// </list>
    /// 
    /// <code>
    /// using System;
    /// using EcWrapperDotNet;
    /// 
    /// namespace DemoMaster
    /// {
    ///     class Program
    ///     {
    ///         static void Main(string[] args)
    ///         {
    ///             // 1. Create EtherCAT Master instance
    ///             CEcMaster oMaster = new CEcMaster();
    ///
    ///             // 2. Load Master configuration (created by EtherCAT Network Information (ENI) tool)
    ///             ECError eErr = oMaster.LoadConfigFromFile(new FileInfo("myConfigFile.xml"));
    ///             if (eErr != ECError.EC_NOERROR)
    ///             {
    ///                 Console.WriteLine("Could not read configuration file");
    ///                 return;
    ///             }
    ///
    ///             // 3. Install NIC driver filter and bind to network adapter
    ///             eErr = oMaster.InitMaster(0, false);
    ///             if (eErr != ECError.EC_NOERROR)
    ///             {
    ///                 Console.WriteLine("Could not initialize master");
    ///                 return;
    ///             }
    ///             
    ///             // 4.Set Master into Operational mode
    ///             eErr = oMaster.SetMasterState(DN_EC_T_STATE.Operational);
    ///             if (eErr != ECError.EC_NOERROR)
    ///             {
    ///                 Console.WriteLine("Could not change master state");
    ///                 return;
    ///             }
    ///             
    ///             // 5. Work for several seconds ...
    ///             for (int i = 9; i >= 0; i--)
    ///             {
    ///                 Console.WriteLine("Work at OP for " + i.ToString() + " seconds");
    ///                 System.Threading.Thread.Sleep(1000);
    ///             }
    ///             
    ///             // 6. Show process image
    ///             byte[] abyProcessData = new byte[1024];
    ///             eErr = oMaster.GetProcessImageData(ref abyProcessData, 1024);
    ///             if (eErr == ECError.EC_NOERROR)
    ///             {
    ///                 StringBuilder oProcessDataText = ...;
    ///             }
    ///             
    ///             // 7. Stop task and release all allocated data
    ///             oMaster.DeinitMaster();
    ///         }
    ///     }
    /// }
    /// </code>
    /// </example>
    public partial class CEcWrapperDotNet : IDisposable
    {
        private const uint DEFTYPE_BIT1 = 48;
        private const uint DEFTYPE_BIT8 = 55;
        private const uint DEFTYPE_BIT9 = 56;
        private const uint DEFTYPE_BIT16 = 63;

        /// <summary>
        /// Enables notification translation
        /// </summary>
        /// <param name="bEnable">true to enable translation; othewise translation is disabled</param>
        public void EnableTranslation(bool bEnable)
        {
            // m_pfNativTranslateEvent must stay referenced by this instance while translation is
            // enabled. Native code holds only the raw function pointer, and the GC does not track
            // that pointer.
            IntPtr fnptr = Marshal.GetFunctionPointerForDelegate(m_pfNativTranslateEvent);
            // Passing IntPtr.Zero as the callback is how translation is turned off.
            CEcWrapper.ecwEnableTranslation(m_dwMasterInstanceId, bEnable ? fnptr : IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Get a text description for an error code
        /// </summary>
        /// <param name="eErrorCode">EtherCAT error code</param>
        /// <returns>Error description</returns>
        public string GetErrorText(ECError eErrorCode)
        {
            SDN_EC_STRING_HLP oData = new SDN_EC_STRING_HLP();
            if (CEcWrapper.ecwGetText2((UInt32)eErrorCode, ref oData) == (UInt32)ECError.EC_NOERROR)
            {
                return oData.Data;
            }
            // EC_E_NOTFOUND or error
            return "";
        }

        /// <summary>
        /// Configure network with data in file
        /// </summary>
        /// <param name="oConfigFile"></param>
        /// <returns></returns>
        public ECError ConfigureNetwork(FileInfo oConfigFile)
        {
            if (oConfigFile == null)
            {
                return ECError.EC_INVALIDPARM;
            }

            if (!oConfigFile.Exists)
            {
                return ECError.EC_INVALIDPARM;
            }

            // -> IOCTL_EC_T_CNF_DATA
            ECError eRes;
            // The file is opened here and passed on as a stream to the stream overload. Any
            // exception from opening or reading, such as access denied or file locked, is reported
            // as EC_INVALIDPARM and not thrown.
            Stream oInStream = null;
            try
            {
                oInStream = File.Open(oConfigFile.FullName, FileMode.Open, FileAccess.Read);
                eRes = ConfigureNetwork(DN_EC_T_CNF_TYPE.Data, oInStream);
            }
            catch (Exception)
            {
                eRes = ECError.EC_INVALIDPARM;
            }
            finally
            {
                // Closed in finally so the file handle is released even when configuration throws.
                if (oInStream != null)
                {
                    oInStream.Close();
                }
            }

            return eRes;
        }


        /// <summary>
        /// Configure network
        /// </summary>
        /// <param name="tConfigType">EC_T_CNF_TYPE - [in] File name of the configuration, the network of ethercat slaves is represented by the configuration file</param>
        /// <param name="oConfigData">Config data</param>
        /// <returns></returns>
        public ECError ConfigureNetwork(DN_EC_T_CNF_TYPE tConfigType, Stream oConfigData)
        {
            //	IOCTL_EC_T_CNF_PREOPGENFROMENI
            //	IOCTL_EC_T_CNF_GENOPENI
            if (tConfigType == DN_EC_T_CNF_TYPE.GenPreopENI ||     
                tConfigType == DN_EC_T_CNF_TYPE.GenPreopENIWithCRC ||
                tConfigType == DN_EC_T_CNF_TYPE.GenOpENI)
            {
                // The generator types build the ENI from the network itself, so no data is passed:
                // a null buffer and length 0. oConfigData is ignored for these types and may be
                // null.
                UInt32 dwRes = CEcWrapper.ecwConfigureNetwork(m_dwMasterInstanceId, tConfigType, null, 0);
                return ConvResAsError(dwRes);
            }

            if (oConfigData == null)
            {
                return ECError.EC_INVALIDPARM;
            }

            // -> IOCTL_EC_T_CNF_DATA
            MemoryStream oMemStream = new MemoryStream();
            // The whole stream is read into memory from its current position so one contiguous
            // byte array and length can be passed to native code. The caller's stream is neither
            // rewound nor closed.
            CopyStream(oConfigData, oMemStream);

            UInt32 dwRes2 = CEcWrapper.ecwConfigureNetwork(m_dwMasterInstanceId, tConfigType, oMemStream.ToArray(), (UInt32)oMemStream.Length);
            return ConvResAsError(dwRes2);
        }

        /// <summary>
        /// Copy one stream into another
        /// </summary>
        /// <param name="source">source stream</param>
        /// <param name="target">target stream</param>
        public static void CopyStream(Stream source, Stream target)
        {
            byte[] buf = new byte[4096];
            int bytesRead;
            // Copies until Read returns 0, which is end of stream. Partial reads are handled by
            // writing only bytesRead bytes.
            while ((bytesRead = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }
        
        /// <summary>
        /// Execute job
        /// </summary>
        /// <param name="eUserJob"></param>
        /// <returns>OUT    dwPrevCycProcessed  ... TRUE if following cycle already processed (only for flag ProcessAllRxFrames)</returns>
        public ECError ExecJob(DN_EC_T_USER_JOB eUserJob)
        {
            // The out value of the native call is thrown away here. ExecJobProcessAllRxFrames
            // exposes it.
            UInt32 dwPrevCycProcessed = 0;
            UInt32 dwRes = CEcWrapper.ecwExecDefaultJob(m_dwMasterInstanceId, eUserJob, ref dwPrevCycProcessed);
            return ConvResAsError(dwRes);
        }
        
        /// <summary>
        /// Execute job "ProcessAllRxFrames"
        /// </summary>
        /// <param name="bPrevCycProcessed">OUT TRUE if following cycle already processed</param>
        /// <returns>Execution result</returns>
        public ECError ExecJobProcessAllRxFrames(out bool bPrevCycProcessed)
        {
            UInt32 dwPrevCycProcessed = 0;
            UInt32 dwRes = CEcWrapper.ecwExecDefaultJob(m_dwMasterInstanceId, DN_EC_T_USER_JOB.ProcessAllRxFrames, ref dwPrevCycProcessed);
            // Only the value 1 counts as true. Any other non-zero value gives false.
            bPrevCycProcessed = (dwPrevCycProcessed == 1);
            return ConvResAsError(dwRes);
        }

        /// <summary>
        /// Execute job "ProcessAllRxFrames"
        /// </summary>
        /// <returns>Execution result</returns>
        public ECError ExecJobProcessAllRxFrames()
        {
            bool bPrevCycProcessed = false;
            return ExecJobProcessAllRxFrames(out bPrevCycProcessed);
        }

        /// <summary>
        /// Execute job "SendCycFramesByTaskId"
        /// </summary>
        /// <param name="dwTaskId">IN task ID</param>
        /// <returns></returns>
        public ECError ExecJobSendCycFramesByTaskId(UInt32 dwTaskId)
        {
            // For this job the ref parameter carries the task ID in, not a result out. dwTaskId is
            // a by-value copy, so any native write to it never reaches the caller.
            UInt32 dwRes = CEcWrapper.ecwExecDefaultJob(m_dwMasterInstanceId, DN_EC_T_USER_JOB.SendCycFramesByTaskId, ref dwTaskId);
            return ConvResAsError(dwRes);
        }

        /// <summary>
        /// Convert an array of bytes to a string
        /// </summary>
        /// <param name="abyData">data</param>
        /// <param name="dwOffset">start index to grab from</param>
        /// <param name="dwLen">length of string</param>
        /// <returns></returns>
        public string ConvertMasterStringFromBytes(byte[] abyData, int dwOffset, int dwLen)
        {
            return CEcWrapperTypes.ConvertMasterStringFromBytes(abyData, dwOffset, dwLen);
        }

        /// <summary>
        /// Convert a master string
        /// </summary>
        /// <param name="val">data</param>
        /// <returns>converted string</returns>
        public string ConvertMasterString(string val)
        {
            return CEcWrapperTypes.ConvertMasterString(val);
        }


        /// <summary>
        /// Wait for EtherCAT timing task event (second argument of CEcWrapper::ecwInitMaster())
        /// If second argument is set to false calls to EcMaster.ExecJob(DN_EC_T_USER_JOB.SendAllCycFrames) may block up to the EtherCAT cycle time.
        /// </summary>
        /// <returns>TRUE if event was received, FALSE if timeout or no event defined</returns>
        public bool WaitForTimingTaskEvent()
        {
            // No timing event was created, so false is returned at once without blocking.
            if (m_pvTimingEvent == IntPtr.Zero)
            {
                return false;
            }
            return CEcWrapper.ecwOsWaitForEvent2(m_pvTimingEvent);
        }

        /// <summary>
        /// Install Ethernet over EtherCAT (EoE) emulated endpoint
        /// </summary>
        /// <param name="bCreateTxEvent">Create receive event</param>
        /// <param name="strInterfaceName">Interface name</param>
        /// <param name="strInterfaceGuid">Interface GUID</param>
        /// <returns></returns>
        public ECError EoeInstallEndpoint(bool bCreateTxEvent, String strInterfaceName, String strInterfaceGuid)
        {
            bool _bCreateTxEvent = (bool)CEcWrapperTypes.Conv(bCreateTxEvent);
            String _strInterfaceName = (String)CEcWrapperTypes.Conv(strInterfaceName);
            String _strInterfaceGuid = (String)CEcWrapperTypes.Conv(strInterfaceGuid);

            // The native side writes the endpoint handle into m_pEoe. The uninstall and trigger
            // calls then use that field, so only one endpoint per instance is tracked at a time.
            UInt32 dwRes = CEcWrapper.ecwEoeInstallEndpoint(m_dwMasterInstanceId, _bCreateTxEvent, _strInterfaceName, _strInterfaceGuid, ref m_pEoe);

            return ConvResAsError(dwRes);
        }

        /// <summary>
        /// Un-install Ethernet over EtherCAT (EoE) emulated endpoint
        /// </summary>
        /// <returns></returns>
        public ECError EoeUninstallEndpoint()
        {
            ECError eRes = ConvResAsError(CEcWrapper.ecwEoeUninstallEndpoint(m_pEoe));
            if (eRes == ECError.EC_NOERROR)
            {
                // The handle is cleared only on success. After a failed uninstall it is kept so
                // the call can be retried.
                m_pEoe = IntPtr.Zero;
            }
            return eRes;
        }

        /// <summary>
        /// Trigger EtherCAT (EoE) transmit event
        /// Has to be triggered after each IP-stack transmit to the created EoE adapter for packet processing.
        /// </summary>
        /// <returns></returns>
        public ECError EoeTriggerTxEvent()
        {
            // No check that an endpoint is installed. If none is, m_pEoe is IntPtr.Zero and that
            // is what native code gets.
            UInt32 dwRes = CEcWrapper.ecwEoeTriggerTxEvent(m_pEoe);
            return ConvResAsError(dwRes);
        }

        /// <summary>
        /// ESC register type Im als string
        /// </summary>
        /// <param name="byEscType">ESC type</param>
        /// <param name="bLong">type of description</param>
        /// <returns></returns>
        public String ESCTypeText(byte byEscType, bool bLong)
        {
            SDN_EC_STRING_HLP oData = new SDN_EC_STRING_HLP();
            if (CEcWrapper.ecwESCTypeText(byEscType, bLong, ref oData) == (UInt32)ECError.EC_NOERROR)
            {
                return oData.Data;
            }
            // EC_E_NOTFOUND or error
            return "";
        }

        /// <summary>
        /// Retrieve Vendor text
        /// </summary>
        /// <param name="dwVendorId">Vendor ID</param>
        /// <returns>Description</returns>
        public String SlaveVendorText(UInt32 dwVendorId)
        {
            SDN_EC_STRING_HLP oData = new SDN_EC_STRING_HLP();
            if (ConvResAsError(CEcWrapper.ecwSlaveVendorText(dwVendorId, ref oData)) == ECError.EC_NOERROR)
            {
                return oData.Data;
            }
            // EC_E_NOTFOUND or error
            return "";
        }

        /// <summary>
        /// Retrieve ProductCode text
        /// </summary>
        /// <param name="dwVendorId">Vendor ID</param>
        /// <param name="dwProductCode">Product code</param>
        /// <returns>Description</returns>
        public String SlaveProdCodeText(UInt32 dwVendorId, UInt32 dwProductCode)
        {
            SDN_EC_STRING_HLP oData = new SDN_EC_STRING_HLP();
            if (ConvResAsError(CEcWrapper.ecwSlaveProdCodeText(dwVendorId, dwProductCode, ref oData)) == ECError.EC_NOERROR)
            {
                return oData.Data;
            }
            // EC_E_NOTFOUND or error
            return "";
        }

        /// <summary>
        /// Setup bus configuration read properties
        /// </summary>
        /// <param name="eEscSiiReg">Register to be read from slave device</param>
        /// <param name="dwTimeout">Timeout in msec</param>
        /// <returns></returns>
        public ECError SetBusCnfReadProp(DN_ESC_SII_REG eEscSiiReg, UInt32 dwTimeout)
        {
            DN_ESC_SII_REG _eEscSiiReg = (DN_ESC_SII_REG)CEcWrapperTypes.Conv(eEscSiiReg);
            UInt32 _dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
            return ConvResAsError(CEcWrapper.ecwSetBusCnfReadProp(m_dwMasterInstanceId, _eEscSiiReg, _dwTimeout));
        }

        /// <summary>
        /// Start scan bus and wait for result
        /// </summary>
        /// <param name="dwTimeout"></param>
        /// <param name="bReadRevisionNo"></param>
        /// <param name="bReadSerialNo"></param>
        /// <returns></returns>
        public ECError RestartScanBus(UInt32 dwTimeout, bool bReadRevisionNo, bool bReadSerialNo)
        {
            return ConvResAsError(CEcWrapper.ecwRestartScanBus(m_dwMasterInstanceId, dwTimeout, bReadRevisionNo, bReadSerialNo));
        }

        /// <summary>
        /// Get info of all scanned slaves
        /// </summary>
        /// <param name="wAutoIncAddr"></param>
        /// <param name="oSlaveInfoDesc"></param>
        /// <returns></returns>
        public ECError GetBusScanSlaveInfoDesc(Int16 wAutoIncAddr, out DN_EC_T_SB_SLAVEINFO_DESC oSlaveInfoDesc)
        {
            // An out parameter must be assigned before use. The empty object is converted so the
            // native call gets a zeroed native struct to fill in.
            oSlaveInfoDesc = new DN_EC_T_SB_SLAVEINFO_DESC();

            // convert from Dotnet to native structure
            Int16 a_wAutoIncAddr = (Int16)CEcWrapperTypes.Conv(wAutoIncAddr);
            SDN_EC_T_SB_SLAVEINFO_DESC a_oSlaveInfoDesc = (SDN_EC_T_SB_SLAVEINFO_DESC)CEcWrapperTypes.Conv(oSlaveInfoDesc);

            ECError eRes = ConvResAsError(CEcWrapper.ecwGetBusScanSlaveInfoDesc(m_dwMasterInstanceId, a_wAutoIncAddr, ref a_oSlaveInfoDesc));

            // convert to Dotnet structure
            oSlaveInfoDesc = (DN_EC_T_SB_SLAVEINFO_DESC)CEcWrapperTypes.Conv(a_oSlaveInfoDesc);

            return eRes;
        }

        /// <summary>
        /// Get status of bus scan operation
        /// </summary>
        /// <param name="oSbStatus">bus scan status</param>
        /// <returns></returns>
        public ECError GetScanBusStatus(out DN_EC_T_SB_STATUS_NTFY_DESC oSbStatus)
        {
            oSbStatus = new DN_EC_T_SB_STATUS_NTFY_DESC();

            // convert from Dotnet to native structure
            SDN_EC_T_SB_STATUS_NTFY_DESC a_oSbStatus = (SDN_EC_T_SB_STATUS_NTFY_DESC)CEcWrapperTypes.Conv(oSbStatus);

            ECError eRes = ConvResAsError(CEcWrapper.ecwGetScanBusStatus(m_dwMasterInstanceId, ref a_oSbStatus));

            // convert to Dotnet structure
            oSbStatus = (DN_EC_T_SB_STATUS_NTFY_DESC)CEcWrapperTypes.Conv(a_oSbStatus);

            return eRes;
        }

        /// <summary>
        /// Get list of object indices from slave via CoE services
        /// </summary>
        /// <param name="dwSlaveId">Valid slave ID</param>
        /// <param name="eListType">List type</param>
        /// <param name="pList">Pointer to retrieved list (allocated with at least dwLen)</param>
        /// <param name="dwLen">Input number of elements (length of allocated buffer)</param>
        /// <param name="pdwOutLen">Number of list elements (required or retrieved number)</param>
        /// <param name="dwTimeout">Communication timeout in msec</param>
        /// <returns></returns>
        public ECError CoeGetODList(UInt32 dwSlaveId, DN_EC_T_COE_ODLIST_TYPE eListType, out UInt16[] pList, UInt32 dwLen, out UInt32 pdwOutLen, UInt32 dwTimeout)
        {
            // The array is always allocated with dwLen elements, whatever the call returns.
            // pdwOutLen gives how many are valid and can exceed dwLen when only the required size
            // is reported.
            pList = new UInt16[dwLen];
            pdwOutLen = 0;

            // pin the managed array so that the GC doesn't move it 
            // then opens the way to use it by passing its address to unmanaged code
            GCHandle pinnedPacket = GCHandle.Alloc(pList, GCHandleType.Pinned);

            // get the address of the pinned memory address
            IntPtr pList2 = pinnedPacket.AddrOfPinnedObject();

            ECError eRes = ConvResAsError(CEcWrapper.ecwCoeGetODList(m_dwMasterInstanceId, m_dwClientId, dwSlaveId, eListType, pList2, dwLen, ref pdwOutLen, dwTimeout));

            // If the native call throws, this Free is skipped and the array stays pinned.
            pinnedPacket.Free();

            return eRes;
        }

        /// <summary>
        /// Read object description of specific object via SDO
        /// </summary>
        /// <param name="dwSlaveId">Valid slave ID</param>
        /// <param name="wIndex">Object index</param>
        /// <param name="oObjDesc">[OUT] Object description</param>
        /// <param name="dwTimeout">Communication timeout in msec</param>
        /// <returns></returns>
        public ECError CoeGetObjectDesc(UInt32 dwSlaveId, UInt16 wIndex, out DN_EC_T_COE_OBDESC oObjDesc, UInt32 dwTimeout)
        {
            oObjDesc = new DN_EC_T_COE_OBDESC();

            // convert from Dotnet to native structure
            SDN_EC_T_COE_OBDESC a_oObjDesc = (SDN_EC_T_COE_OBDESC)CEcWrapperTypes.Conv(oObjDesc);

            ECError eRes = ConvResAsError(CEcWrapper.ecwCoeGetObjectDesc(m_dwMasterInstanceId, m_dwClientId, dwSlaveId, wIndex, ref a_oObjDesc, dwTimeout));

            // convert to Dotnet structure
            oObjDesc = (DN_EC_T_COE_OBDESC)CEcWrapperTypes.Conv(a_oObjDesc);

            return eRes;
        }

        /// <summary>
        /// Read entry description of specific object via SDO
        ///
        /// The service is only supported if the slave supports CoE "complete access" mode. Otherwise, CoeGetObjectDesc is to be called.
        /// </summary>
        /// <param name="dwSlaveId">Valid slave ID</param>
        /// <param name="wIndex">Object index</param>
        /// <param name="bySubIndex">Object subindex</param>
        /// <param name="byValueInfoType">(IN) Value information (for bits see DN_ECM_T_COE_VALUEINFO_BITS_xxx</param>
        /// <param name="oEntryDesc">[OUT] Entry description</param>
        /// <param name="dwTimeout">Communication timeout in msec</param>
        /// <returns>ECError</returns>
        public ECError CoeGetEntryDesc(UInt32 dwSlaveId, UInt16 wIndex, Byte bySubIndex, Byte byValueInfoType, out DN_EC_T_COE_ENTRYDESC oEntryDesc, UInt32 dwTimeout)
        {
            oEntryDesc = new DN_EC_T_COE_ENTRYDESC();

            // convert from Dotnet to native structure
            SDN_EC_T_COE_ENTRYDESC a_oEntryDesc = (SDN_EC_T_COE_ENTRYDESC)CEcWrapperTypes.Conv(oEntryDesc);

            ECError eRes = ConvResAsError(CEcWrapper.ecwCoeGetEntryDesc(m_dwMasterInstanceId, m_dwClientId, dwSlaveId, wIndex, bySubIndex, byValueInfoType, ref a_oEntryDesc, dwTimeout));

            // convert to Dotnet structure
            oEntryDesc = (DN_EC_T_COE_ENTRYDESC)CEcWrapperTypes.Conv(a_oEntryDesc);

            // return ECError
            if (eRes == ECError.EC_NOERROR)
            {
                return ECError.EC_NOERROR;
            }
            else
            {
                return eRes;
            }
        }


        /// <summary>
        /// This method creates a mailbox transfer object
        /// </summary>
        /// <param name="dwTferId">Transfer ID</param>
        /// <param name="dwBufferSize">Buffer size</param>
        /// <param name="pMbxTfer">Pointer to created mailbox transfer obj.</param>
        /// <returns></returns>
        public ECError MbxTferCreate(UInt32 dwTferId, UInt32 dwBufferSize, out IntPtr pMbxTfer)
        {
            pMbxTfer = IntPtr.Zero;
            // On failure pMbxTfer may stay IntPtr.Zero. The caller owns a created transfer and
            // must release it with MbxTferDelete.
            return ConvResAsError(CEcWrapper.ecwMbxTferCreate2(m_dwMasterInstanceId, m_dwClientId, dwTferId, dwBufferSize, ref pMbxTfer));
        }

        /// <summary>
        /// Reset mailbox transfer object
        /// </summary>
        /// <param name="pMbxTfer">mbx transfer</param>
        /// <returns></returns>
        public ECError MbxTferReset(IntPtr pMbxTfer)
        {
            return ConvResAsError(CEcWrapper.ecwMbxTferReset(pMbxTfer));
        }

        /// <summary>
        /// Delete mailbox transfer object
        /// </summary>
        /// <param name="pMbxTfer">mailbox transfer object</param>
        public void MbxTferDelete(IntPtr pMbxTfer)
        {
            // Conv is applied to the handle as to other arguments before it is passed on.
            IntPtr _pMbxTfer = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            CEcWrapper.ecwMbxTferDelete2(m_dwMasterInstanceId, _pMbxTfer);
        }

        /// <summary>
        /// Wait for completion
        /// </summary>
        /// <param name="pMbxTfer">mailbox transfer object</param>
        /// <returns></returns>
        public ECError MbxTferWait(IntPtr pMbxTfer)
        {
            UInt32 dwRes = CEcWrapper.ecwMbxTferWait(m_dwMasterInstanceId, pMbxTfer);
            // This method is blocking
            return ConvResAsError(dwRes);
        }

        /// <summary>
        /// Copy data to mailbox transfer object
        /// </summary>
        /// <param name="pMbxTfer">mailbox transfer object</param>
        /// <param name="abyData">data to be copied</param>
        /// <param name="dwDataLen">length of data</param>
        /// <returns></returns>
        public ECError MbxTferCopyTo(IntPtr pMbxTfer, byte[] abyData, UInt32 dwDataLen)
        {
            return ConvResAsError(CEcWrapper.ecwMbxTferCopyTo(m_dwMasterInstanceId, pMbxTfer, abyData, dwDataLen));
        }

        /// <summary>
        /// Copy data from mailbox transfer object
        /// </summary>
        /// <param name="pMbxTfer">mailbox transfer object</param>
        /// <param name="abyData">data buffer</param>
        /// <param name="dwDataLen">IN	dwDataLen	...	length of passed data buffer</param>
        /// <param name="pdwOutDataLen">[out] length retrieved data length</param>
        /// <returns></returns>
        public ECError MbxTferCopyFrom(IntPtr pMbxTfer, byte[] abyData, UInt32 dwDataLen, out UInt32 pdwOutDataLen)
        {
            pdwOutDataLen = 0;
            // abyData must hold at least dwDataLen bytes. pdwOutDataLen reports how many bytes the
            // native side actually copied.
            return ConvResAsError(CEcWrapper.ecwMbxTferCopyFrom(m_dwMasterInstanceId, pMbxTfer, abyData, dwDataLen, ref pdwOutDataLen));
        }

        /// <summary>
        /// Send notification to the master to be processed within master thread environment
        /// </summary>
        /// <param name="dwCode">code/key</param>
        /// <param name="pInData">data to be passed</param>
        /// <param name="wDataLen">length of data</param>
        /// <param name="pOutData">out data</param>
        /// <param name="wOutLen">max size of output buffer</param>
        /// <param name="pdwOutDataLen">effective size of output data (<=wOutLen)</param>
        /// <returns></returns>
        public ECError NotifyApp(UInt32 dwCode, byte[] pInData, UInt16 wDataLen, out byte[] pOutData, UInt16 wOutLen, out UInt32 pdwOutDataLen)
        {
            // The output buffer is always allocated at wOutLen bytes. Only the first pdwOutDataLen
            // bytes carry data.
            pOutData = new byte[wOutLen];
            pdwOutDataLen = 0;
            return ConvResAsError(CEcWrapper.ecwNotifyApp2(m_dwMasterInstanceId, dwCode, pInData, wDataLen, pOutData, wOutLen, ref pdwOutDataLen));
        }

        /// <summary>
        /// Initialize Motion functionality
        /// </summary>
        /// <returns></returns>
        public ECError InitMotion()
        {
            // Repeated calls are allowed: once a handle exists, no second motion context is
            // created.
            if (_motionHandle != IntPtr.Zero)
            {
                return ECError.EC_NOERROR;
            }
            IntPtr pMotionHandle = IntPtr.Zero;
            // This result is cast directly to ECError, not passed through ConvResAsError as
            // elsewhere.
            ECError eRes = (ECError)CEcWrapper.ecwInitMotion(m_dwMasterInstanceId, ref pMotionHandle);
            if (eRes != ECError.EC_NOERROR)
            {
                return eRes;
            }
            // The handle is stored only on success, so a failed init leaves the wrapper able to
            // retry.
            _motionHandle = pMotionHandle;
            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Deinit motion functionality
        /// </summary>
        /// <returns></returns>
        public ECError DeinitMotion()
        {
            if (_motionHandle == IntPtr.Zero)
            {
                return ECError.EC_NOERROR;
            }
            // The handle is kept if deinit fails, so deinit can be called again.
            ECError eRes = (ECError)CEcWrapper.ecwDeinitMotion(_motionHandle);
            if (eRes != ECError.EC_NOERROR)
            {
                return eRes;
            }
            _motionHandle = IntPtr.Zero;
            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Send motion control command
        /// </summary>
        /// <param name="dwCmd">Control command</param>
        /// <param name="pInData">Input data</param>
        /// <param name="wDataLen">Input data length</param>
        /// <param name="pOutData">Output data</param>
        /// <param name="wOutLen">Output maximum length</param>
        /// <returns></returns>
        public ECError ControlMotion(EC_T_MOTION_CMD dwCmd, byte[] pInData, UInt16 wDataLen, out byte[] pOutData, UInt16 wOutLen)
        {
            pOutData = null;
            // Motion commands need InitMotion to have succeeded first. Without it the call fails
            // before any buffer is allocated, and pOutData stays null.
            if (_motionHandle == IntPtr.Zero)
            {
                return ECError.EC_INVALIDPARM;
            }

            pOutData = new byte[wOutLen];

            return (ECError)CEcWrapper.ecwControlMotion(_motionHandle, (uint)dwCmd, pInData, wDataLen, pOutData, wOutLen);
        }

        /// <summary>
        /// Read identification of a slave device that is a DC reference clock candidate
        ///
        /// This method is useful for devices where the auto-increment address is dynamically adjusted
        /// during Scanbus. To be used in combination with "bAddrChanged" in EC_T_SB_STATUS_NTFY_DESC
        /// </summary>
        /// <param name="wFixedAddr"></param>
        public void ReadIdentifyObj(UInt16 wFixedAddr)
        {
            CEcWrapper.ecwReadIdentifyObj(m_dwMasterInstanceId, wFixedAddr);
        }

        /// <summary>
        /// Send a debug message to OS stack
        /// </summary>
        /// <param name="strDbgMsg">Debug message string to be sent via specific OS debug function</param>
        /// <returns></returns>
        public bool AddDbgMsg(string strDbgMsg)
        {
            String _strDbgMsg = (String)CEcWrapperTypes.Conv(strDbgMsg);
            CEcWrapper.ecwOsDbgMsg(_strDbgMsg);

            // Always returns true. The native debug call gives no status back.
            return true;
        }

        /// <summary>
        /// Get all available info about the specified slave
        /// </summary>
        /// <param name="oReq"></param>
        /// <param name="oRes"></param>
        /// <returns></returns>
        public ECError GetSlaveInfoEx(DN_EC_T_SB_SLAVEINFO_REQ_DESC oReq, out DN_EC_T_SB_SLAVEINFO_RES_DESC oRes)
        {
            oRes = new DN_EC_T_SB_SLAVEINFO_RES_DESC();

            // Convert from Dotnet to native structure
            SDN_EC_T_SB_SLAVEINFO_REQ_DESC _oReq = (SDN_EC_T_SB_SLAVEINFO_REQ_DESC)CEcWrapperTypes.Conv(oReq);
            // As with the other getters, an empty managed result is converted only to get a zeroed
            // native struct for the call to fill.
            SDN_EC_T_SB_SLAVEINFO_RES_DESC _oRes = (SDN_EC_T_SB_SLAVEINFO_RES_DESC)CEcWrapperTypes.Conv(oRes);

            ECError eRes = ConvResAsError(CEcWrapper.ecwGetSlaveInfoEx(m_dwMasterInstanceId, ref _oReq, ref _oRes));
            // Convert from native to Dotnet structure
            oRes = (DN_EC_T_SB_SLAVEINFO_RES_DESC)CEcWrapperTypes.Conv(_oRes);
            return eRes;
        }

        /// <summary>
        /// Read master properties
        /// </summary>
        /// <param name="pParms"></param>
        /// <returns></returns>
        public ECError GetMasterParms(out DN_EC_T_INIT_MASTER_PARMS pParms)
        {
            pParms = new DN_EC_T_INIT_MASTER_PARMS();

            // Convert from Dotnet to native structure
            SDN_EC_T_INIT_MASTER_PARMS _pParms = (SDN_EC_T_INIT_MASTER_PARMS)CEcWrapperTypes.Conv(pParms);

            ECError eRes = ConvResAsError(CEcWrapper.ecwGetMasterParms2(m_dwMasterInstanceId, ref _pParms));
            // Convert from native to Dotnet structure
            pParms = (DN_EC_T_INIT_MASTER_PARMS)CEcWrapperTypes.Conv(_pParms);
            return eRes;
        }

        /// <summary>
        /// Set master properties
        /// </summary>
        /// <param name="pParms"></param>
        /// <returns></returns>
        public ECError SetMasterParms(DN_EC_T_INIT_MASTER_PARMS pParms)
        {
            // Convert from Dotnet to native structure
            SDN_EC_T_INIT_MASTER_PARMS _pParms = (SDN_EC_T_INIT_MASTER_PARMS)CEcWrapperTypes.Conv(pParms);
            return ConvResAsError(CEcWrapper.ecwSetMasterParms2(m_dwMasterInstanceId, ref _pParms));
        }

        /// <summary>
        /// Force the immediate reading of slave-to-slave statistics data by triggering one read cycle
        /// </summary>
        /// <returns></returns>
        public ECError ForceSlvStatCollection()
        {
            return ConvResAsError(CEcWrapper.ecwForceSlvStatCollection(m_dwMasterInstanceId));
        }

        /// <summary>
        /// Get a slave's statistics via IOCTL
        /// </summary>
        /// <param name="dwSlaveId"></param>
        /// <param name="oStatistics"></param>
        /// <returns></returns>
        public ECError GetSlvStatistics(UInt32 dwSlaveId, out DN_EC_T_SLVSTATISTICS_DESC oStatistics)
        {
            oStatistics = new DN_EC_T_SLVSTATISTICS_DESC();

            // Convert from Dotnet to native structure
            SDN_EC_T_SLVSTATISTICS_DESC _oStatistics = (SDN_EC_T_SLVSTATISTICS_DESC)CEcWrapperTypes.Conv(oStatistics);

            ECError eRes = ConvResAsError(CEcWrapper.ecwGetSlvStatistics(m_dwMasterInstanceId, dwSlaveId, ref _oStatistics));
            // Convert from native to Dotnet structure
            oStatistics = (DN_EC_T_SLVSTATISTICS_DESC)CEcWrapperTypes.Conv(_oStatistics);
            return eRes;
        }

        /// <summary>
        /// Retrieves detailed info about the configured cyclic frame layout
        /// </summary>
        /// <param name="oCyclicConfigInfo">cyclic config</param>
        /// <returns></returns>
        public ECError GetCyclicConfigInfo(out DN_EC_T_CYC_CONFIG_DESC[] oCyclicConfigInfo)
        {
            oCyclicConfigInfo = null;

            // eRes only leaves EC_INVALIDPARM through the loop, so a first call that fails with
            // anything but EC_INVALIDINDEX returns that error with oCyclicConfigInfo still null.
            ECError eRes = ECError.EC_INVALIDPARM;
            UInt32 dwIndex = 0;
            // Indices are queried from 0 upward until the native call reports EC_INVALIDINDEX,
            // which ends the walk as success. Any other error stops the loop and is returned with
            // the entries read so far.
            do
            {
                SDN_EC_T_CYC_CONFIG_DESC _oCyclicConfigInfo = new SDN_EC_T_CYC_CONFIG_DESC();
                eRes = ConvResAsError(CEcWrapper.ecwGetCyclicConfigInfo(m_dwMasterInstanceId, dwIndex, ref _oCyclicConfigInfo));

                if (eRes == ECError.EC_NOERROR)
                {
                    // The array is sized once from the first entry's dwNumCycEntries. If the
                    // native side returns more entries than that count, the store below throws
                    // IndexOutOfRangeException. If index 0 already gives EC_INVALIDINDEX, the
                    // method returns EC_NOERROR with a null array.
                    if (oCyclicConfigInfo == null)
                    {
                        oCyclicConfigInfo = new DN_EC_T_CYC_CONFIG_DESC[_oCyclicConfigInfo.dwNumCycEntries];
                    }
                    oCyclicConfigInfo[dwIndex] = (DN_EC_T_CYC_CONFIG_DESC)CEcWrapperTypes.Conv(_oCyclicConfigInfo);
                    ++dwIndex;
                }
                else if (eRes == ECError.EC_INVALIDINDEX)
                {
                    return ECError.EC_NOERROR;
                }
            }
            while (eRes == ECError.EC_NOERROR);

            return eRes;
        }

        /// <summary>
        /// Modify the feature "Slaves must reached OP state", The default setting is set to false (INRUN is allowed)
        /// </summary>
        /// <param name="bAllSlavesMustReachState">[in]  bAllSlavesMustReachState    ... false: allow INRUN, true: slaves must reach OP state outside of INRUN</param>
        /// <returns></returns>
        public ECError SetAllSlavesMustReachState(bool bAllSlavesMustReachState)
        {
            return ConvResAsError(CEcWrapper.ecwSetAllSlavesMustReachState(m_dwMasterInstanceId, bAllSlavesMustReachState));
        }

        /// <summary>
        /// Set Additional VariablesF orSpecificDataTypes
        /// </summary>
        /// <param name="bAdditionalVariablesForSpecificDataTypes"></param>
        /// <returns></returns>
        public ECError SetAdditionalVariablesForSpecificDataTypesEnabled(bool bAdditionalVariablesForSpecificDataTypes)
        {
            return ConvResAsError(CEcWrapper.ecwSetAdditionalVariablesForSpecificDataTypesEnabled(m_dwMasterInstanceId, bAdditionalVariablesForSpecificDataTypes));
        }

        /// <summary>
        /// Enable/disable notification
        /// </summary>
        /// <param name="dwClientId">Notification client id</param>
        /// <param name="tNotifyCode">Notification code</param>
        /// <param name="bEnable">Enable (true) / disable (false)</param>
        /// <returns></returns>
        public ECError EnableNotification(UInt32 dwClientId, DN_NotifyCode tNotifyCode, bool bEnable)
        {
            return ConvResAsError(CEcWrapper.ecwEnableNotification(m_dwMasterInstanceId, dwClientId, (UInt32)tNotifyCode, bEnable));
        }
        #region Throttle Notifications
        /// <summary>
        /// Used for Throttling Notifications
        /// Future notifications in timeout parameter will not reach application. This is especially useful for fieldbus notifications
        /// to throttle updates NOT every cycle (useful if cycle time is too high)
        /// </summary>
        /// <param name="tNotifyCode">notification code to throttle</param>
        /// <param name="dwTimeout">timeout to wait for second notification in ms</param>
        /// <returns></returns>
        public ECError ThrottleNotification(DN_NotifyCode tNotifyCode, UInt32 dwTimeout)
        {
            // A code keeps at most one throttle entry. An earlier one is removed before the new
            // one is added, so calling again replaces the timeout and restarts the window. The
            // loop breaks right after Remove because going on would enumerate a changed collection
            // and throw.
            foreach (ThrottleElem oElem in m_cThrottleQueue)
            {
                if (oElem.tNotifyCode == tNotifyCode)
                {
                    m_cThrottleQueue.Remove(oElem);
                    break;
                }
            }

            ThrottleElem oThrottle = new ThrottleElem();
            oThrottle.tNotifyCode = tNotifyCode;
            // nLastSeen starts at 0, so the first notification after the throttle is set always
            // passes and starts the window.
            oThrottle.nLastSeen = 0;
            oThrottle.dwTimeout = dwTimeout;
            m_cThrottleQueue.Add(oThrottle);

            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Returns true when a notification of this code falls inside the window of its last passed
        /// one. Only a notification that passes moves nLastSeen forward, so suppressed ones never
        /// stretch the window. Example: dwTimeout 500, last passed at 10000 ms; one at 10300 is
        /// dropped, one at 10600 passes and becomes the new start. Codes with no entry are never
        /// throttled.
        /// </summary>
        private bool IsThrottledNotification(DN_NotifyCode tNotifyCode)
        {
            foreach (ThrottleElem oElem in m_cThrottleQueue)
            {
                if (oElem.tNotifyCode == tNotifyCode)
                {
                    // Local wall-clock time in milliseconds since DATE_SINCE_1970. Setting the
                    // system clock back can hold notifications back until the clock catches up
                    // again.
                    long nCurTime = (long)(DateTime.Now - DATE_SINCE_1970).TotalMilliseconds;
                    if ((oElem.nLastSeen + oElem.dwTimeout) > nCurTime)
                    {
                        return true;
                    }
                    else
                    {
                        oElem.nLastSeen = nCurTime;
                    }
                    break;
                }
            }
            return false;
        }
        #endregion Throttle Notifications

        /// <summary>
        /// Send input/output control
        /// </summary>
        /// <param name="dwCode">[in]  dwCode = IOCTL_IO_CNTL_MASTER.111 for example : EC_IOCTL_SET_MASTERLPORTDETECTION_DYNAMIC</param>
        /// <param name="pbyInBuf">[in]  EC_T_VOID* pbyInBuf		... input buffer: "IntPtr" if 0, appHandle is passed</param>
        /// <param name="dwInBufSize">[in]	dwInBufSize	... input buffer size</param>
        /// <param name="pbyOutBuf">[in/out] pointer to allocated buffer</param>
        /// <param name="dwOutBufSize">[in]  dwOutBufSize ... size of allocated buffer</param>
        /// <param name="pdwNumOutData">[in/out] amount of data in the allocated buffer</param>
        /// <returns>ECError</returns>
        public ECError IoControl(UInt32 dwCode, byte[] pbyInBuf, UInt32 dwInBufSize, out byte[] pbyOutBuf, UInt32 dwOutBufSize, out UInt32 pdwNumOutData)
        {
            // The output buffer is always dwOutBufSize bytes. Only pdwNumOutData bytes are valid
            // on return.
            pbyOutBuf = new byte[dwOutBufSize];
            pdwNumOutData = 0;

            // pin the managed array so that the GC doesn't move it 
            // then opens the way to use it by passing its address to unmanaged code
            GCHandle pinnedPacketIn = GCHandle.Alloc(pbyInBuf, GCHandleType.Pinned);
            GCHandle pinnedPacketOut = GCHandle.Alloc(pbyOutBuf, GCHandleType.Pinned);

            // get the address of the pinned memory address
            IntPtr pbyInBuf2 = pinnedPacketIn.AddrOfPinnedObject();
            IntPtr pbyOutBuf2 = pinnedPacketOut.AddrOfPinnedObject();

            ECError eRes = ConvResAsError(CEcWrapper.ecwIoControl2(m_dwMasterInstanceId, dwCode, pbyInBuf2, dwInBufSize, pbyOutBuf2, dwOutBufSize, ref pdwNumOutData));

            // If the native call throws, these Free calls are skipped and both arrays stay pinned.
            pinnedPacketIn.Free();
            pinnedPacketOut.Free();

            return eRes;
        }

        /// <summary>
        /// Upload object from master object directory via SDO
        /// </summary>
        /// <param name="wObIndex">Object index</param>
        /// <param name="dwTimeout">Communication timeout in msec</param>
        /// <param name="pobjMasterOd">Datatype as by wObIndex, EC_T_CPUUSAGE_INFO or EC_T_PERF_MEAS_INFO</param>
        /// <returns></returns>
        public ECError SdoUploadMasterOd(UInt16 wObIndex, UInt32 dwTimeout, out object pobjMasterOd)
        {
            pobjMasterOd = null;

            // get the DotNet type of the object
            object a_pobjMasterOd = CEcWrapperTypes.ConvMasterOdData(wObIndex);
            if (a_pobjMasterOd == null)
            {
                return ECError.EC_INVALIDPARM;
            }

            // The buffer size equals the native structure size, so the upload fills exactly one
            // structure.
            uint dwSize = (uint)CEcWrapperTypes.GetSizeOfStructure(a_pobjMasterOd.GetType());
            byte[] pabyData = new byte[dwSize];
            ECError eRes = ConvResAsError(CEcWrapper.ecwSdoUploadMasterOd(m_dwMasterInstanceId, wObIndex, dwTimeout, pabyData, dwSize));

            // convert retrieved data
            // Declare a native structure and map it with the DotNET structure
            IntPtr intPtrNewStructure = Marshal.AllocHGlobal(pabyData.Length);
            Marshal.Copy(pabyData, 0, intPtrNewStructure, pabyData.Length);
            object objStructureReceived = Marshal
                .PtrToStructure(intPtrNewStructure, a_pobjMasterOd.GetType());

            // convert native structure into Dotnet structure
            pobjMasterOd = CEcWrapperTypes.Conv(objStructureReceived);

            // Free memory
            Marshal.FreeHGlobal(intPtrNewStructure);

            return eRes;
        }

        /// <summary>
        /// Create managed dot net object from bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ECError CreateObjectFromBytes(byte[] bytes, ref object obj)
        {
            // Only managed DN_-prefixed types have a native counterpart. Any other type is
            // refused. A null obj throws NullReferenceException here.
            if (!obj.GetType().Name.StartsWith("DN_")) return ECError.EC_INVALIDPARM;
            // get native type
            object native = CEcWrapperTypes.Conv(obj);
            if (native == null) return ECError.EC_NOTFOUND;

            // check dimension
            int size = CEcWrapperTypes.GetSizeOfStructure(native.GetType());
            // The buffer must hold at least one full native structure. Extra bytes are ignored.
            if (bytes.Length < size) return ECError.EC_NOMEMORY;

            // copy native structure from bytes
            object objStructureReceived = CEcWrapperTypes.ConvBytesToStructure(bytes, native.GetType());
            if (objStructureReceived == null) return ECError.EC_INVALIDPARM;

            // convert native structure into Dotnet structure
            object rc = CEcWrapperTypes.Conv(objStructureReceived);

            // check rv
            if (rc == null) return ECError.EC_NOTFOUND;
            // obj is replaced only on full success. On every error the caller's object is left
            // unchanged.
            obj = rc;
            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Retrieve size of managed dot net object
        /// </summary>
        /// <param name="obj">managed dot net object</param>
        /// <param name="size">size of object</param>
        /// <returns>ECError</returns>
        public static ECError GetSizeOfObject(object obj, out uint size)
        {
            size = 0;
            // Size is that of the native structure, not of the managed object.
            if (!obj.GetType().Name.StartsWith("DN_")) return ECError.EC_INVALIDPARM;
            // get native type
            object native = CEcWrapperTypes.Conv(obj);
            if (native == null) return ECError.EC_NOTFOUND;
            // retrieve size

            size = (uint)CEcWrapperTypes.GetSizeOfStructure(native.GetType());
            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Retrieve bit length of SDO dictionary data type
        /// </summary>
        /// <param name="type">data type</param>
        /// <returns>size of type</returns>
        public static uint GetBitLenOfDataType(DN_EC_T_DEFTYPE type)
        {
            if (type == DN_EC_T_DEFTYPE.BOOLEAN) return 1;

            // The raw DEFTYPE values 48..55 (BIT1..BIT8) take one byte, 8 bits, and 56..63
            // (BIT9..BIT16) take two, 16 bits. The result is storage width, not the declared bit
            // count.
            if (((uint)type >= DEFTYPE_BIT1) &&
                ((uint)type <= DEFTYPE_BIT8)) return 8;

            if (((uint)type >= DEFTYPE_BIT9) &&
                ((uint)type <= DEFTYPE_BIT16)) return 16;

            if (type == DN_EC_T_DEFTYPE.INTEGER8) return 8;
            if (type == DN_EC_T_DEFTYPE.INTEGER16) return 16;

            // 24-bit and the 40/48/56-bit integers are rounded up to the next power-of-two width,
            // 32 or 64, because they are held in that width.
            if ((type == DN_EC_T_DEFTYPE.INTEGER24) ||
                (type == DN_EC_T_DEFTYPE.INTEGER32)) return 32;

            if ((type == DN_EC_T_DEFTYPE.INTEGER40) ||
                (type == DN_EC_T_DEFTYPE.INTEGER48) ||
                (type == DN_EC_T_DEFTYPE.INTEGER56) ||
                (type == DN_EC_T_DEFTYPE.INTEGER64)) return 64;

            if ((type == DN_EC_T_DEFTYPE.UNSIGNED8) ||
                (type == DN_EC_T_DEFTYPE.BYTE) ||
                (type == DN_EC_T_DEFTYPE.BITARR8)) return 8;

            if ((type == DN_EC_T_DEFTYPE.UNSIGNED16) ||
                (type == DN_EC_T_DEFTYPE.WORD) ||
                (type == DN_EC_T_DEFTYPE.BITARR16)) return 16;

            if ((type == DN_EC_T_DEFTYPE.UNSIGNED24) ||
                (type == DN_EC_T_DEFTYPE.UNSIGNED32) ||
                (type == DN_EC_T_DEFTYPE.DWORD) ||
                (type == DN_EC_T_DEFTYPE.BITARR32)) return 32;

            if ((type == DN_EC_T_DEFTYPE.UNSIGNED40) ||
                (type == DN_EC_T_DEFTYPE.UNSIGNED48) ||
                (type == DN_EC_T_DEFTYPE.UNSIGNED56) ||
                (type == DN_EC_T_DEFTYPE.UNSIGNED64)) return 64;

            if (type == DN_EC_T_DEFTYPE.REAL32) return 32;
            if (type == DN_EC_T_DEFTYPE.REAL64) return 64;

            // Every type not listed above falls through to 128, including string and domain types
            // that have no fixed width.
            return 128; // must be INTEGER128 or UNSIGNED128
        }


        /// <summary>
        /// Is bit type ?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool IsBitDataType(DN_EC_T_DEFTYPE type)
        {
            if (type == DN_EC_T_DEFTYPE.BOOLEAN) return true;

            // Uses the same ranges as GetBitLenOfDataType. BOOLEAN and BIT1..BIT16 are bit-packed
            // types.
            if (((uint)type >= DEFTYPE_BIT1) &&
                ((uint)type <= DEFTYPE_BIT8)) return true;

            if (((uint)type >= DEFTYPE_BIT9) &&
                ((uint)type <= DEFTYPE_BIT16)) return true;

            return false;
        }

        /// <summary>
        /// Run unit test
        /// </summary>
        /// <param name="cmd">test command</param>
        /// <param name="data">test data</param>
        /// <returns>test data</returns>
        public static object RunUnitTest(string cmd, object data)
        {
            if (string.IsNullOrEmpty(cmd)) return null;
            if (data == null) return null;

            // create object    
            if (cmd.Equals("CreateObject"))
            {
                // The type name is normalized by stripping the namespace prefixes and then rebuilt
                // with CreateInstanceName. Input with or without a namespace resolves the same
                // way. Non-string data gives null to CreateInstanceName.
                string strType = CEcWrapperTypes.CreateInstanceName(data as string).Replace("EcWrapperDotNet.InternalTypes.", "").Replace("EcWrapperDotNet.", "");
                strType = CEcWrapperTypes.CreateInstanceName(strType);
                return CEcWrapperTypes.CreateInstance(strType);
            }

            // convert object 
            if (cmd.Equals("ConvertObject"))
            {
                return CEcWrapperTypes.Conv(data);
            }

            // set member value
            if (cmd.Equals("SetMemberValue"))
            {
                // For the member commands, data must be an object array: [target, member name] or
                // [target, member name, value]. A non-array or shorter array throws.
                object[] objArray = data as object[];
                object obj = objArray[0];
                string strMember = (string)objArray[1];
                object value = objArray[2];
                return CEcWrapperTypes.SetMemberValue(obj, strMember, value);
            }

            // get member value
            if (cmd.Equals("GetMemberValue"))
            {
                object[] objArray = data as object[];
                object obj = objArray[0];
                string strMember = (string)objArray[1];
                return CEcWrapperTypes.GetMemberValue(obj, strMember);
            }

            // Any unknown command returns null.
            return null;
        }
    }
}
