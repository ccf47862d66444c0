/*
 * Wraps CoE, FoE, SoE, AoE and VoE calls, process-data access, connected-slave counts and an
 * EEPROM read as instance methods over the native CEcWrapper entry points. The ECError-returning
 * methods all follow one path. Each argument is run through CEcWrapperTypes.Conv and cast to the
 * native parameter type, and the matching ecw function is called with m_dwMasterInstanceId first.
 * Its uint status then goes through ConvResAsError. Out parameters get a default (zero or a new
 * object) so they can be converted and passed by ref, and the locals are copied back after the
 * call. The Req variants pass a caller-owned pMbxTfer handle and return only a status, while the
 * three slave-count methods return a converted count instead of an ECError.
 */
using System;

using EcWrapperDotNet.InternalTypes;



namespace EcWrapperDotNet
{
    public partial class CEcWrapperDotNet : IDisposable
    {
        // CANopen
        public ECError CoeGetObjectDescReq(IntPtr pMbxTfer, uint dwSlaveId, UInt16 wObIndex, uint dwTimeout)
        {
            // Each argument is converted and cast back to the exact type the native entry point
            // takes; every method below repeats this, so adding a parameter means a new Conv line
            // plus its matching position in the native call.
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16             iObIndex            = (UInt16)CEcWrapperTypes.Conv(wObIndex);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// m_dwMasterInstanceId always leads, so the call acts on the master instance this
			// object is bound to; pMbxTfer is passed along without being read here.
			uint retVal = CEcWrapper.ecwCoeGetObjectDescReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iObIndex, iTimeout);
			// The raw uint status becomes an ECError, and that value is the method's only result;
			// nothing else is returned to the caller.
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Same flow as CoeGetObjectDescReq with a subindex and a value-info flag added; both are
        /// single bytes, so each ranges from 0 to 255.
        /// </summary>
        public ECError CoeGetEntryDescReq(IntPtr pMbxTfer, uint dwSlaveId, UInt16 wObIndex, Byte byObSubIndex, Byte byValueInfo, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt16             iObIndex            = (UInt16)CEcWrapperTypes.Conv(wObIndex);
            Byte               iObSubIndex         = (Byte)CEcWrapperTypes.Conv(byObSubIndex);
            Byte               iValueInfo          = (Byte)CEcWrapperTypes.Conv(byValueInfo);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// Argument order in the native call is instance id, handle, slave id, index, subindex,
			// value info, timeout; it must stay aligned with the ecw declaration.
			uint retVal = CEcWrapper.ecwCoeGetEntryDescReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iObIndex, iObSubIndex, iValueInfo, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// dwNumber gets the same Conv step and sits between the slave id and the timeout; only a
        /// status comes back.
        /// </summary>
        public ECError CoeRxPdoTfer(IntPtr pMbxTfer, uint dwSlaveId, uint dwNumber, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt32             iNumber             = (UInt32)CEcWrapperTypes.Conv(dwNumber);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwCoeRxPdoTfer(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iNumber, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// pInfo is converted into the internal struct and passed by ref, and the native result is
        /// copied back into pInfo afterwards.
        /// </summary>
        public ECError CoeProfileGetChannelInfo(Boolean bStationAddress, UInt16 wSlaveAddress, uint dwChannel, DN_EC_T_PROFILE_CHANNEL_INFO pInfo)
        {
            Boolean            iStationAddress     = (Boolean)CEcWrapperTypes.Conv(bStationAddress);
            UInt16             iSlaveAddress       = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
            UInt32             iChannel            = (UInt32)CEcWrapperTypes.Conv(dwChannel);
            SDN_EC_T_PROFILE_CHANNEL_INFO             iInfo               = (SDN_EC_T_PROFILE_CHANNEL_INFO            )CEcWrapperTypes.Conv( pInfo             );
			
			// iInfo is passed by ref, so native code fills the local struct rather than pInfo
			// itself.
			uint retVal = CEcWrapper.ecwCoeProfileGetChannelInfo(m_dwMasterInstanceId, iStationAddress, iSlaveAddress, iChannel, ref iInfo);
			// Only wProfileNo, wAddInfo and szDisplayName are copied back, and this happens before
			// the status is examined, so pInfo is overwritten even when retVal reports a failure.
			pInfo.wProfileNo = iInfo.wProfileNo;
			pInfo.wAddInfo = iInfo.wAddInfo;
			pInfo.szDisplayName = iInfo.szDisplayName;
			return ConvResAsError(retVal);

        }
		

        // FoE
        public ECError FoeFileUpload(uint dwSlaveId, string achFileName, uint dwFileNameLen, Byte[] pbyData, uint dwDataLen, out uint pdwOutDataLen, uint dwPassword, uint dwTimeout)
        {
            // The file name and its length travel separately; dwFileNameLen is not derived from
            // achFileName here, so the caller has to keep the two consistent.
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            string             iFileName           = (string)CEcWrapperTypes.Conv(achFileName);
            UInt32             iFileNameLen        = (UInt32)CEcWrapperTypes.Conv(dwFileNameLen);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            // An out parameter can't be read before it is assigned, so it is zeroed first and then
            // converted into the local that goes to native code by ref.
            pdwOutDataLen = 0;
            UInt32             iOutDataLen         = (UInt32)CEcWrapperTypes.Conv(pdwOutDataLen);
            UInt32             iPassword           = (UInt32)CEcWrapperTypes.Conv(dwPassword);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// dwDataLen is passed as the size of pbyData; the wrapper never compares it with
			// pbyData.Length.
			uint retVal = CEcWrapper.ecwFoeFileUpload(m_dwMasterInstanceId, iSlaveId, iFileName, iFileNameLen, iData, iDataLen, ref iOutDataLen, iPassword, iTimeout);
			// Copied back whatever retVal holds, so after a failed call the caller sees whatever
			// the native side left in iOutDataLen.
			pdwOutDataLen = iOutDataLen;
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Unlike FoeFileUpload there is no output length, so the status is the only result.
        /// </summary>
        public ECError FoeFileDownload(uint dwSlaveId, string achFileName, uint dwFileNameLen, Byte[] pbyData, uint dwDataLen, uint dwPassword, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            string             iFileName           = (string)CEcWrapperTypes.Conv(achFileName);
            UInt32             iFileNameLen        = (UInt32)CEcWrapperTypes.Conv(dwFileNameLen);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            UInt32             iPassword           = (UInt32)CEcWrapperTypes.Conv(dwPassword);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwFoeFileDownload(m_dwMasterInstanceId, iSlaveId, iFileName, iFileNameLen, iData, iDataLen, iPassword, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Request form of the upload, with no data buffer or length. The caller-owned pMbxTfer is
        /// the only link to the transfer, and just a status is returned.
        /// </summary>
        public ECError FoeUploadReq(IntPtr pMbxTfer, uint dwSlaveId, string achFileName, uint dwFileNameLen, uint dwPassword, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            string             iFileName           = (string)CEcWrapperTypes.Conv(achFileName);
            UInt32             iFileNameLen        = (UInt32)CEcWrapperTypes.Conv(dwFileNameLen);
            UInt32             iPassword           = (UInt32)CEcWrapperTypes.Conv(dwPassword);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwFoeUploadReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iFileName, iFileNameLen, iPassword, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Adds dwFileSize, placed between the name length and the password; otherwise identical to
        /// FoeUploadReq.
        /// </summary>
        public ECError FoeSegmentedUploadReq(IntPtr pMbxTfer, uint dwSlaveId, string szFileName, uint dwFileNameLen, uint dwFileSize, uint dwPassword, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            string             iFileName           = (string)CEcWrapperTypes.Conv(szFileName);
            UInt32             iFileNameLen        = (UInt32)CEcWrapperTypes.Conv(dwFileNameLen);
            UInt32             iFileSize           = (UInt32)CEcWrapperTypes.Conv(dwFileSize);
            UInt32             iPassword           = (UInt32)CEcWrapperTypes.Conv(dwPassword);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwFoeSegmentedUploadReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iFileName, iFileNameLen, iFileSize, iPassword, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Request form of FoeFileDownload, with the same argument set as FoeUploadReq, routed to
        /// ecwFoeDownloadReq.
        /// </summary>
        public ECError FoeDownloadReq(IntPtr pMbxTfer, uint dwSlaveId, string achFileName, uint dwFileNameLen, uint dwPassword, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            string             iFileName           = (string)CEcWrapperTypes.Conv(achFileName);
            UInt32             iFileNameLen        = (UInt32)CEcWrapperTypes.Conv(dwFileNameLen);
            UInt32             iPassword           = (UInt32)CEcWrapperTypes.Conv(dwPassword);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwFoeDownloadReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iFileName, iFileNameLen, iPassword, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Differs from FoeDownloadReq only by dwFileSize, which sits in the same position as in
        /// FoeSegmentedUploadReq.
        /// </summary>
        public ECError FoeSegmentedDownloadReq(IntPtr pMbxTfer, uint dwSlaveId, string szFileName, uint dwFileNameLen, uint dwFileSize, uint dwPassword, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            string             iFileName           = (string)CEcWrapperTypes.Conv(szFileName);
            UInt32             iFileNameLen        = (UInt32)CEcWrapperTypes.Conv(dwFileNameLen);
            UInt32             iFileSize           = (UInt32)CEcWrapperTypes.Conv(dwFileSize);
            UInt32             iPassword           = (UInt32)CEcWrapperTypes.Conv(dwPassword);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwFoeSegmentedDownloadReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iFileName, iFileNameLen, iFileSize, iPassword, iTimeout);
			return ConvResAsError(retVal);

        }
		

        // SoE
        public ECError SoeWrite(uint dwSlaveId, Byte byDriveNo, Byte[] pbyElementFlags, UInt16 wIDN, Byte[] pbyData, uint dwDataLen, uint dwTimeout)
        {
            // byDriveNo is one byte and wIDN is 16 bits, so values above 255 or 65535 can't be
            // expressed; pbyElementFlags goes to native code as an array.
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte               iDriveNo            = (Byte)CEcWrapperTypes.Conv(byDriveNo);
            Byte[]             iElementFlags       = (Byte[])CEcWrapperTypes.Conv(pbyElementFlags);
            UInt16             iIDN                = (UInt16)CEcWrapperTypes.Conv(wIDN);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// dwDataLen is passed as pbyData's length and is not checked against the array here.
			uint retVal = CEcWrapper.ecwSoeWrite(m_dwMasterInstanceId, iSlaveId, iDriveNo, iElementFlags, iIDN, iData, iDataLen, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// pbyData is passed with dwDataLen as its length, and pdwOutDataLen returns the count
        /// reported by native code.
        /// </summary>
        public ECError SoeRead(uint dwSlaveId, Byte byDriveNo, Byte[] pbyElementFlags, UInt16 wIDN, Byte[] pbyData, uint dwDataLen, out uint pdwOutDataLen, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte               iDriveNo            = (Byte)CEcWrapperTypes.Conv(byDriveNo);
            Byte[]             iElementFlags       = (Byte[])CEcWrapperTypes.Conv(pbyElementFlags);
            UInt16             iIDN                = (UInt16)CEcWrapperTypes.Conv(wIDN);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            pdwOutDataLen = 0;
            UInt32             iOutDataLen         = (UInt32)CEcWrapperTypes.Conv(pdwOutDataLen);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwSoeRead(m_dwMasterInstanceId, iSlaveId, iDriveNo, iElementFlags, iIDN, iData, iDataLen, ref iOutDataLen, iTimeout);
			// Set before the status is converted, so it carries the native value even when the
			// read fails.
			pdwOutDataLen = iOutDataLen;
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Takes the same drive, element-flag and IDN arguments as SoeWrite but no data; only the
        /// status comes back.
        /// </summary>
        public ECError SoeAbortProcCmd(uint dwSlaveId, Byte byDriveNo, Byte[] pbyElementFlags, UInt16 wIDN, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte               iDriveNo            = (Byte)CEcWrapperTypes.Conv(byDriveNo);
            Byte[]             iElementFlags       = (Byte[])CEcWrapperTypes.Conv(pbyElementFlags);
            UInt16             iIDN                = (UInt16)CEcWrapperTypes.Conv(wIDN);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwSoeAbortProcCmd(m_dwMasterInstanceId, iSlaveId, iDriveNo, iElementFlags, iIDN, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Request form in which SoeWrite's data buffer and length are absent and the caller-owned
        /// pMbxTfer takes their place.
        /// </summary>
        public ECError SoeWriteReq(IntPtr pMbxTfer, uint dwSlaveId, Byte byDriveNo, Byte[] pbyElementFlags, UInt16 wIDN, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte               iDriveNo            = (Byte)CEcWrapperTypes.Conv(byDriveNo);
            Byte[]             iElementFlags       = (Byte[])CEcWrapperTypes.Conv(pbyElementFlags);
            UInt16             iIDN                = (UInt16)CEcWrapperTypes.Conv(wIDN);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwSoeWriteReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iDriveNo, iElementFlags, iIDN, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Same arguments as SoeWriteReq, routed to ecwSoeReadReq.
        /// </summary>
        public ECError SoeReadReq(IntPtr pMbxTfer, uint dwSlaveId, Byte byDriveNo, Byte[] pbyElementFlags, UInt16 wIDN, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte               iDriveNo            = (Byte)CEcWrapperTypes.Conv(byDriveNo);
            Byte[]             iElementFlags       = (Byte[])CEcWrapperTypes.Conv(pbyElementFlags);
            UInt16             iIDN                = (UInt16)CEcWrapperTypes.Conv(wIDN);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwSoeReadReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iDriveNo, iElementFlags, iIDN, iTimeout);
			return ConvResAsError(retVal);

        }
		

        // AoE
        public ECError AoeGetSlaveNetId(uint dwSlaveId, out DN_EC_T_AOE_NETID poAoeNetId)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            // A fresh object gives Conv something to turn into the internal struct, which the
            // native call then fills by ref.
            poAoeNetId = new DN_EC_T_AOE_NETID();
            SDN_EC_T_AOE_NETID             iAoeNetId           = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poAoeNetId           );
			
			uint retVal = CEcWrapper.ecwAoeGetSlaveNetId(m_dwMasterInstanceId, iSlaveId, ref iAoeNetId);
			// The filled struct is converted back into a new DN_EC_T_AOE_NETID that replaces the
			// one created above, regardless of retVal.
			poAoeNetId = (DN_EC_T_AOE_NETID )CEcWrapperTypes.Conv( iAoeNetId );
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Apart from the status, three results come back: the number of bytes read, an error code
        /// and a command result.
        /// </summary>
        public ECError AoeRead(uint dwSlaveId, ref DN_EC_T_AOE_NETID poTargetNetId, UInt16 wTargetPort, uint dwIndexGroup, uint dwIndexOffset, uint dwDataLen, Byte[] pbyData, out uint pdwDataOutLen, out uint pdwErrorCode, out uint pdwCmdResult, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            SDN_EC_T_AOE_NETID             iTargetNetId        = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poTargetNetId        );
            UInt16             iTargetPort         = (UInt16)CEcWrapperTypes.Conv(wTargetPort);
            UInt32             iIndexGroup         = (UInt32)CEcWrapperTypes.Conv(dwIndexGroup);
            UInt32             iIndexOffset        = (UInt32)CEcWrapperTypes.Conv(dwIndexOffset);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            // Each out value is zeroed first because C# forbids reading an out parameter before
            // assignment; the zero is then converted and passed by ref.
            pdwDataOutLen = 0;
            UInt32             iDataOutLen         = (UInt32)CEcWrapperTypes.Conv(pdwDataOutLen);
            pdwErrorCode = 0;
            UInt32             iErrorCode          = (UInt32)CEcWrapperTypes.Conv(pdwErrorCode);
            pdwCmdResult = 0;
            UInt32             iCmdResult          = (UInt32)CEcWrapperTypes.Conv(pdwCmdResult);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// The net id goes by ref here, while AoeReadReq passes it by value; dwDataLen is
			// handed over as pbyData's size.
			uint retVal = CEcWrapper.ecwAoeRead(m_dwMasterInstanceId, iSlaveId, ref iTargetNetId, iTargetPort, iIndexGroup, iIndexOffset, iDataLen, iData, ref iDataOutLen, ref iErrorCode, ref iCmdResult, iTimeout);
			// The three copies don't depend on each other, and all of them are written whatever
			// retVal holds.
			pdwCmdResult = iCmdResult;
			pdwErrorCode = iErrorCode;
			pdwDataOutLen = iDataOutLen;
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Request form of AoeRead: poTargetNetId is a plain value parameter, the converted net id
        /// goes by value, and no buffer or out values are involved.
        /// </summary>
        public ECError AoeReadReq(IntPtr pMbxTfer, uint dwSlaveId, DN_EC_T_AOE_NETID poTargetNetId, UInt16 wTargetPort, uint dwIndexGroup, uint dwIndexOffset, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            SDN_EC_T_AOE_NETID             iTargetNetId        = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poTargetNetId        );
            UInt16             iTargetPort         = (UInt16)CEcWrapperTypes.Conv(wTargetPort);
            UInt32             iIndexGroup         = (UInt32)CEcWrapperTypes.Conv(dwIndexGroup);
            UInt32             iIndexOffset        = (UInt32)CEcWrapperTypes.Conv(dwIndexOffset);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// Argument order is instance id, handle, slave id, net id, port, index group, index
			// offset, timeout.
			uint retVal = CEcWrapper.ecwAoeReadReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iTargetNetId, iTargetPort, iIndexGroup, iIndexOffset, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Same shape as AoeRead without the output length. Data goes in through pbyData, and only
        /// the error code and command result return.
        /// </summary>
        public ECError AoeWrite(uint dwSlaveId, ref DN_EC_T_AOE_NETID poTargetNetId, UInt16 wTargetPort, uint dwIndexGroup, uint dwIndexOffset, uint dwDataLen, Byte[] pbyData, out uint pdwErrorCode, out uint pdwCmdResult, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            SDN_EC_T_AOE_NETID             iTargetNetId        = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poTargetNetId        );
            UInt16             iTargetPort         = (UInt16)CEcWrapperTypes.Conv(wTargetPort);
            UInt32             iIndexGroup         = (UInt32)CEcWrapperTypes.Conv(dwIndexGroup);
            UInt32             iIndexOffset        = (UInt32)CEcWrapperTypes.Conv(dwIndexOffset);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            pdwErrorCode = 0;
            UInt32             iErrorCode          = (UInt32)CEcWrapperTypes.Conv(pdwErrorCode);
            pdwCmdResult = 0;
            UInt32             iCmdResult          = (UInt32)CEcWrapperTypes.Conv(pdwCmdResult);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwAoeWrite(m_dwMasterInstanceId, iSlaveId, ref iTargetNetId, iTargetPort, iIndexGroup, iIndexOffset, iDataLen, iData, ref iErrorCode, ref iCmdResult, iTimeout);
			// Both out values are written back before the status is converted, so they are set on
			// failure too.
			pdwCmdResult = iCmdResult;
			pdwErrorCode = iErrorCode;
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Mirrors AoeReadReq through ecwAoeWriteReq; no data buffer travels with this request.
        /// </summary>
        public ECError AoeWriteReq(IntPtr pMbxTfer, uint dwSlaveId, DN_EC_T_AOE_NETID poTargetNetId, UInt16 wTargetPort, uint dwIndexGroup, uint dwIndexOffset, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            SDN_EC_T_AOE_NETID             iTargetNetId        = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poTargetNetId        );
            UInt16             iTargetPort         = (UInt16)CEcWrapperTypes.Conv(wTargetPort);
            UInt32             iIndexGroup         = (UInt32)CEcWrapperTypes.Conv(dwIndexGroup);
            UInt32             iIndexOffset        = (UInt32)CEcWrapperTypes.Conv(dwIndexOffset);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwAoeWriteReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iTargetNetId, iTargetPort, iIndexGroup, iIndexOffset, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// A single buffer pbyData is passed with two sizes, dwReadDataLen and dwWriteDataLen,
        /// which reach native code in that order; pdwDataOutLen returns the count reported back.
        /// </summary>
        public ECError AoeReadWrite(uint dwSlaveId, ref DN_EC_T_AOE_NETID poTargetNetId, UInt16 wTargetPort, uint dwIndexGroup, uint dwIndexOffset, uint dwReadDataLen, uint dwWriteDataLen, Byte[] pbyData, out uint pdwDataOutLen, out uint pdwErrorCode, out uint pdwCmdResult, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            SDN_EC_T_AOE_NETID             iTargetNetId        = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poTargetNetId        );
            UInt16             iTargetPort         = (UInt16)CEcWrapperTypes.Conv(wTargetPort);
            UInt32             iIndexGroup         = (UInt32)CEcWrapperTypes.Conv(dwIndexGroup);
            UInt32             iIndexOffset        = (UInt32)CEcWrapperTypes.Conv(dwIndexOffset);
            UInt32             iReadDataLen        = (UInt32)CEcWrapperTypes.Conv(dwReadDataLen);
            UInt32             iWriteDataLen       = (UInt32)CEcWrapperTypes.Conv(dwWriteDataLen);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            pdwDataOutLen = 0;
            UInt32             iDataOutLen         = (UInt32)CEcWrapperTypes.Conv(pdwDataOutLen);
            pdwErrorCode = 0;
            UInt32             iErrorCode          = (UInt32)CEcWrapperTypes.Conv(pdwErrorCode);
            pdwCmdResult = 0;
            UInt32             iCmdResult          = (UInt32)CEcWrapperTypes.Conv(pdwCmdResult);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// Here too iTargetNetId goes by ref, while the read and write lengths go by value.
			uint retVal = CEcWrapper.ecwAoeReadWrite(m_dwMasterInstanceId, iSlaveId, ref iTargetNetId, iTargetPort, iIndexGroup, iIndexOffset, iReadDataLen, iWriteDataLen, iData, ref iDataOutLen, ref iErrorCode, ref iCmdResult, iTimeout);
			pdwCmdResult = iCmdResult;
			pdwErrorCode = iErrorCode;
			pdwDataOutLen = iDataOutLen;
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// wAoEState and wDeviceState are 16-bit values passed through after Conv; the target net
        /// id goes by value here, unlike AoeWrite.
        /// </summary>
        public ECError AoeWriteControl(uint dwSlaveId, DN_EC_T_AOE_NETID poTargetNetId, UInt16 wTargetPort, UInt16 wAoEState, UInt16 wDeviceState, uint dwDataLen, Byte[] pbyData, ref uint pdwErrorCode, ref uint pdwCmdResult, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            SDN_EC_T_AOE_NETID             iTargetNetId        = (SDN_EC_T_AOE_NETID            )CEcWrapperTypes.Conv( poTargetNetId        );
            UInt16             iTargetPort         = (UInt16)CEcWrapperTypes.Conv(wTargetPort);
            UInt16             iAoEState           = (UInt16)CEcWrapperTypes.Conv(wAoEState);
            UInt16             iDeviceState        = (UInt16)CEcWrapperTypes.Conv(wDeviceState);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            // pdwErrorCode and pdwCmdResult are ref rather than out, so their incoming values are
            // converted and handed to native code instead of being zeroed as in AoeWrite.
            UInt32             iErrorCode          = (UInt32)CEcWrapperTypes.Conv(pdwErrorCode);
            UInt32             iCmdResult          = (UInt32)CEcWrapperTypes.Conv(pdwCmdResult);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwAoeWriteControl(m_dwMasterInstanceId, iSlaveId, iTargetNetId, iTargetPort, iAoEState, iDeviceState, iDataLen, iData, ref iErrorCode, ref iCmdResult, iTimeout);
			// The native results replace the caller's values whatever the status.
			pdwCmdResult = iCmdResult;
			pdwErrorCode = iErrorCode;
			return ConvResAsError(retVal);

        }
		

        // VoE
        public ECError VoeRead(uint dwSlaveId, Byte[] pbyData, uint dwDataLen, out uint pdwOutDataLen, uint dwTimeout)
        {
            // pbyData is passed with dwDataLen as its length, and pdwOutDataLen, zeroed on entry,
            // returns the count native code reports.
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            pdwOutDataLen = 0;
            UInt32             iOutDataLen         = (UInt32)CEcWrapperTypes.Conv(pdwOutDataLen);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwVoeRead(m_dwMasterInstanceId, iSlaveId, iData, iDataLen, ref iOutDataLen, iTimeout);
			// Written back before the status conversion, so it holds the native value even on
			// failure.
			pdwOutDataLen = iOutDataLen;
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// pbyData goes to native code with dwDataLen as its length; the two are not compared here.
        /// </summary>
        public ECError VoeWrite(uint dwSlaveId, Byte[] pbyData, uint dwDataLen, uint dwTimeout)
        {
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iDataLen            = (UInt32)CEcWrapperTypes.Conv(dwDataLen);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwVoeWrite(m_dwMasterInstanceId, iSlaveId, iData, iDataLen, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Only the transfer handle, slave id and timeout are passed; no buffer is involved in this
        /// request form.
        /// </summary>
        public ECError VoeWriteReq(IntPtr pMbxTfer, uint dwSlaveId, uint dwTimeout)
        {
            IntPtr             iMbxTfer            = (IntPtr)CEcWrapperTypes.Conv(pMbxTfer);
            UInt32             iSlaveId            = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwVoeWriteReq(m_dwMasterInstanceId, iMbxTfer, iSlaveId, iTimeout);
			return ConvResAsError(retVal);

        }
		

        // process data
        public ECError GetProcessData(Boolean bOutputData, uint dwOffset, Byte[] pbyData, uint dwLength, uint dwTimeout)
        {
            // bOutputData is passed as a flag, and dwOffset and dwLength are plain counts, unlike
            // the bit offsets and lengths of the Bits methods below.
            Boolean            iOutputData         = (Boolean)CEcWrapperTypes.Conv(bOutputData);
            UInt32             iOffset             = (UInt32)CEcWrapperTypes.Conv(dwOffset);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iLength             = (UInt32)CEcWrapperTypes.Conv(dwLength);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// dwLength is not checked against pbyData.Length before the native call.
			uint retVal = CEcWrapper.ecwGetProcessData(m_dwMasterInstanceId, iOutputData, iOffset, iData, iLength, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Same arguments as GetProcessData, routed to ecwSetProcessData.
        /// </summary>
        public ECError SetProcessData(Boolean bOutputData, uint dwOffset, Byte[] pbyData, uint dwLength, uint dwTimeout)
        {
            Boolean            iOutputData         = (Boolean)CEcWrapperTypes.Conv(bOutputData);
            UInt32             iOffset             = (UInt32)CEcWrapperTypes.Conv(dwOffset);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iLength             = (UInt32)CEcWrapperTypes.Conv(dwLength);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwSetProcessData(m_dwMasterInstanceId, iOutputData, iOffset, iData, iLength, iTimeout);
			return ConvResAsError(retVal);

        }

        public ECError SetProcessDataBits(Boolean bOutputData, uint dwBitOffsetPd, Byte[] pbyDataSrc, uint dwBitLengthSrc, uint dwTimeout)
        {
            Boolean            iOutputData         = (Boolean)CEcWrapperTypes.Conv(bOutputData);
            // Offsets and lengths here count bits: dwBitOffsetPd 10 with dwBitLengthSrc 3 covers
            // bits 10, 11 and 12, which are bits 2 to 4 of byte 1.
            UInt32             iBitOffsetPd        = (UInt32)CEcWrapperTypes.Conv(dwBitOffsetPd);
            Byte[]             iDataSrc            = (Byte[])CEcWrapperTypes.Conv(pbyDataSrc);
            UInt32             iBitLengthSrc       = (UInt32)CEcWrapperTypes.Conv(dwBitLengthSrc);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// dwBitLengthSrc is passed as is; pbyDataSrc must span enough bytes for that many
			// bits, e.g. 12 bits need 2 bytes.
			uint retVal = CEcWrapper.ecwSetProcessDataBits(m_dwMasterInstanceId, iOutputData, iBitOffsetPd, iDataSrc, iBitLengthSrc, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Bit-level read counterpart of SetProcessDataBits, taking the same flag, bit offset,
        /// buffer and bit length.
        /// </summary>
        public ECError GetProcessDataBits(Boolean bOutputData, uint dwBitOffsetPd, Byte[] pbyDataDst, uint dwBitLengthDst, uint dwTimeout)
        {
            Boolean            iOutputData         = (Boolean)CEcWrapperTypes.Conv(bOutputData);
            UInt32             iBitOffsetPd        = (UInt32)CEcWrapperTypes.Conv(dwBitOffsetPd);
            Byte[]             iDataDst            = (Byte[])CEcWrapperTypes.Conv(pbyDataDst);
            UInt32             iBitLengthDst       = (UInt32)CEcWrapperTypes.Conv(dwBitLengthDst);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwGetProcessDataBits(m_dwMasterInstanceId, iOutputData, iBitOffsetPd, iDataDst, iBitLengthDst, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// The bit length is a UInt16 here, so one call covers at most 65535 bits, while
        /// Get/SetProcessDataBits take a uint bit length.
        /// </summary>
        public ECError ForceProcessDataBits(uint dwClientId, Boolean bOutputData, uint dwBitOffsetPd, UInt16 wBitLength, Byte[] pbyData, uint dwTimeout)
        {
            UInt32             iClientId           = (UInt32)CEcWrapperTypes.Conv(dwClientId);
            Boolean            iOutputData         = (Boolean)CEcWrapperTypes.Conv(bOutputData);
            UInt32             iBitOffsetPd        = (UInt32)CEcWrapperTypes.Conv(dwBitOffsetPd);
            UInt16             iBitLength          = (UInt16)CEcWrapperTypes.Conv(wBitLength);
            Byte[]             iData               = (Byte[])CEcWrapperTypes.Conv(pbyData);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			// dwClientId follows the instance id directly, before the flag and the bit range.
			uint retVal = CEcWrapper.ecwForceProcessDataBits(m_dwMasterInstanceId, iClientId, iOutputData, iBitOffsetPd, iBitLength, iData, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Takes the same client, flag, bit offset and bit length as ForceProcessDataBits, without
        /// data.
        /// </summary>
        public ECError ReleaseProcessDataBits(uint dwClientId, Boolean bOutputData, uint dwBitOffsetPd, UInt16 wBitLength, uint dwTimeout)
        {
            UInt32             iClientId           = (UInt32)CEcWrapperTypes.Conv(dwClientId);
            Boolean            iOutputData         = (Boolean)CEcWrapperTypes.Conv(bOutputData);
            UInt32             iBitOffsetPd        = (UInt32)CEcWrapperTypes.Conv(dwBitOffsetPd);
            UInt16             iBitLength          = (UInt16)CEcWrapperTypes.Conv(wBitLength);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwReleaseProcessDataBits(m_dwMasterInstanceId, iClientId, iOutputData, iBitOffsetPd, iBitLength, iTimeout);
			return ConvResAsError(retVal);

        }

        /// <summary>
        /// Takes only the client id and timeout, with no bit range.
        /// </summary>
        public ECError ReleaseAllProcessDataBits(uint dwClientId, uint dwTimeout)
        {
            UInt32             iClientId           = (UInt32)CEcWrapperTypes.Conv(dwClientId);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwReleaseAllProcessDataBits(m_dwMasterInstanceId, iClientId, iTimeout);
			return ConvResAsError(retVal);

        }
		

        // Redundancy
        public UInt32 GetNumConnectedSlaves()
        {
            // The native result is a count, not a status, so it goes through ConvRes instead of
            // ConvResAsError and is returned as a UInt32.
            UInt32             retVal              = (UInt32)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetNumConnectedSlaves(m_dwMasterInstanceId));
            return retVal;
        }

        public UInt32 GetNumConnectedSlavesMain()
        {
            // Same conversion as GetNumConnectedSlaves, but calls ecwGetNumConnectedSlavesMain.
            UInt32             retVal              = (UInt32)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetNumConnectedSlavesMain(m_dwMasterInstanceId));
            return retVal;
        }
		
        public UInt32 GetNumConnectedSlavesRed()
        {
            // Same conversion again, calling ecwGetNumConnectedSlavesRed.
            UInt32             retVal              = (UInt32)CEcWrapperTypes.ConvRes(CEcWrapper.ecwGetNumConnectedSlavesRed(m_dwMasterInstanceId));
            return retVal;
        }

        // other functions
        public ECError ReadSlaveEEPRomReq(uint dwClientId, uint dwTferId, Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wEEPRomStartOffset, out UInt16 pwReadData, uint dwReadLen, ref uint pdwNumOutData, uint dwTimeout)
        {
            // dwClientId and dwTferId are passed through after Conv, ahead of the addressing flag,
            // slave address and EEPROM start offset.
            UInt32             iClientId           = (UInt32)CEcWrapperTypes.Conv(dwClientId);
            UInt32             iTferId             = (UInt32)CEcWrapperTypes.Conv(dwTferId);
            Boolean            iFixedAddressing    = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
            UInt16             iSlaveAddress       = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
            UInt16             iEEPRomStartOffset  = (UInt16)CEcWrapperTypes.Conv(wEEPRomStartOffset);
            // pwReadData is a single UInt16, so only one word can come back through it.
            pwReadData = 0;
            UInt16             iReadData           = (UInt16)CEcWrapperTypes.Conv(pwReadData);
            // The requested length is capped to that single word: dwReadLen 8 becomes 1, 1 stays 1
            // and 0 stays 0, so the length given to native code never exceeds the one UInt16
            // passed by ref.
            UInt32             iReadLen            = (UInt32)CEcWrapperTypes.Conv(Math.Min(dwReadLen, 1u));
            // pdwNumOutData is ref, so its incoming value is converted and passed in rather than
            // zeroed.
            UInt32             iNumOutData         = (UInt32)CEcWrapperTypes.Conv(pdwNumOutData);
            UInt32             iTimeout            = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			
			uint retVal = CEcWrapper.ecwReadSlaveEEPRomReq(m_dwMasterInstanceId, iClientId, iTferId, iFixedAddressing, iSlaveAddress, iEEPRomStartOffset, ref iReadData, iReadLen, ref iNumOutData, iTimeout);
			// Both results are copied back before the status is converted, so they hold the native
			// output even on failure.
			pwReadData = iReadData;
			pdwNumOutData = iNumOutData;
			return ConvResAsError(retVal);

        }

    }
}
