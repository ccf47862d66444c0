/*
 * Exposes the slave, EEPROM, hot-connect, port, mailbox-ordering, distributed-clock and
 * process-variable operations of one native master instance as .NET methods that return ECError.
 * Every method follows the same path: each argument goes through CEcWrapperTypes.Conv and is cast
 * to the type the native CEcWrapper call takes. The native call always receives
 * this.m_dwMasterInstanceId first, so the object's instance id is the only state the methods
 * share. Results come back through ref locals that are copied into the caller's out parameters,
 * and the native return code is mapped through ConvResAsError. The variable-info readers also
 * marshal whole struct arrays through a byte buffer.
 */
using EcWrapperDotNet;
using EcWrapperDotNet.InternalTypes;
using System;
namespace EcWrapperDotNet
{
	public partial class CEcWrapperDotNet : IDisposable
	{
		/// <summary>
		/// Queues an EEPROM write for the slave chosen by wSlaveAddress, read under fixed or other
		/// addressing as bFixedAddressing says, starting at wEEPRomStartOffset. It sends only the
		/// single UInt16 in pwWriteData, by reference, and the Req form also carries dwClientId and
		/// dwTferId to the native side. The caller's pwWriteData is never updated, because the
		/// native call works on the converted copy t_pwWriteData.
		/// </summary>
		public ECError WriteSlaveEEPRomReq(UInt32 dwClientId, UInt32 dwTferId, Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wEEPRomStartOffset, ref UInt16 pwWriteData, UInt32 dwWriteLen, UInt32 dwTimeout)
		{
			UInt32 t_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
			UInt32 t_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wEEPRomStartOffset = (UInt16)CEcWrapperTypes.Conv(wEEPRomStartOffset);
			UInt16 t_pwWriteData = (UInt16)CEcWrapperTypes.Conv(pwWriteData);
			// The length is capped at 1 to match the single word passed by reference. For example,
			// dwWriteLen 8 becomes 1 and 0 stays 0, so the native side is never told to read past
			// that one UInt16.
			UInt32 t_dwWriteLen = (UInt32)CEcWrapperTypes.Conv(Math.Min(dwWriteLen, 1u));
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwWriteSlaveEEPRomReq(this.m_dwMasterInstanceId, t_dwClientId, t_dwTferId, t_bFixedAddressing, t_wSlaveAddress, t_wEEPRomStartOffset, ref t_pwWriteData, t_dwWriteLen, t_dwTimeout));
		}
		/// <summary>
		/// Blocking form that takes no client or transfer ids and returns only once dwTimeout has
		/// been spent or the native call has completed.
		/// </summary>
		public ECError ReloadSlaveEEPRom(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt32 dwTimeout)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwReloadSlaveEEPRom(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_dwTimeout));
		}
		/// <summary>
		/// Same reload as ReloadSlaveEEPRom, with dwClientId and dwTferId passed through to the
		/// native Req entry point.
		/// </summary>
		public ECError ReloadSlaveEEPRomReq(UInt32 dwClientId, UInt32 dwTferId, Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt32 dwTimeout)
		{
			UInt32 t_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
			UInt32 t_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwReloadSlaveEEPRomReq(this.m_dwMasterInstanceId, t_dwClientId, t_dwTferId, t_bFixedAddressing, t_wSlaveAddress, t_dwTimeout));
		}
		/// <summary>
		/// Forwards the addressing mode, slave address and timeout. Nothing comes back except the
		/// mapped result code.
		/// </summary>
		public ECError ResetSlaveController(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt32 dwTimeout)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwResetSlaveController(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_dwTimeout));
		}
		/// <summary>
		/// The two flags bSlavePDIAccessEnable and bForceAssign are passed through unchanged after
		/// conversion. Their combined meaning is decided on the native side.
		/// </summary>
		public ECError AssignSlaveEEPRom(Boolean bFixedAddressing, UInt16 wSlaveAddress, Boolean bSlavePDIAccessEnable, Boolean bForceAssign, UInt32 dwTimeout)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			Boolean t_bSlavePDIAccessEnable = (Boolean)CEcWrapperTypes.Conv(bSlavePDIAccessEnable);
			Boolean t_bForceAssign = (Boolean)CEcWrapperTypes.Conv(bForceAssign);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwAssignSlaveEEPRom(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_bSlavePDIAccessEnable, t_bForceAssign, t_dwTimeout));
		}
		/// <summary>
		/// Req counterpart of AssignSlaveEEPRom, adding dwClientId and dwTferId in front of the
		/// addressing arguments.
		/// </summary>
		public ECError AssignSlaveEEPRomReq(UInt32 dwClientId, UInt32 dwTferId, Boolean bFixedAddressing, UInt16 wSlaveAddress, Boolean bSlavePDIAccessEnable, Boolean bForceAssign, UInt32 dwTimeout)
		{
			UInt32 t_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
			UInt32 t_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			Boolean t_bSlavePDIAccessEnable = (Boolean)CEcWrapperTypes.Conv(bSlavePDIAccessEnable);
			Boolean t_bForceAssign = (Boolean)CEcWrapperTypes.Conv(bForceAssign);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwAssignSlaveEEPRomReq(this.m_dwMasterInstanceId, t_dwClientId, t_dwTferId, t_bFixedAddressing, t_wSlaveAddress, t_bSlavePDIAccessEnable, t_bForceAssign, t_dwTimeout));
		}
		/// <summary>
		/// Reads the PDI-access state of the slave's EEPROM into pbSlavePDIAccessActive and returns
		/// the mapped status.
		/// </summary>
		public ECError ActiveSlaveEEPRom(Boolean bFixedAddressing, UInt16 wSlaveAddress, out Boolean pbSlavePDIAccessActive, UInt32 dwTimeout)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			// An out parameter must be assigned before it is read, so it is set to false first.
			// That value seeds the ref local handed to the native call.
			pbSlavePDIAccessActive = false;
			Boolean t_pbSlavePDIAccessActive = (Boolean)CEcWrapperTypes.Conv(pbSlavePDIAccessActive);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			ECError err_return = ConvResAsError(CEcWrapper.ecwActiveSlaveEEPRom(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, ref t_pbSlavePDIAccessActive, t_dwTimeout));
			// Copied back whatever the error code is. On failure the caller sees either false or
			// whatever the native side left in the local.
			pbSlavePDIAccessActive = t_pbSlavePDIAccessActive;
			return err_return;
		}
		/// <summary>
		/// Req form of ActiveSlaveEEPRom, with the same false seed and the same unconditional
		/// copy-back of the ref local.
		/// </summary>
		public ECError ActiveSlaveEEPRomReq(UInt32 dwClientId, UInt32 dwTferId, Boolean bFixedAddressing, UInt16 wSlaveAddress, out Boolean pbSlavePDIAccessActive, UInt32 dwTimeout)
		{
			UInt32 t_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
			UInt32 t_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			pbSlavePDIAccessActive = false;
			Boolean t_pbSlavePDIAccessActive = (Boolean)CEcWrapperTypes.Conv(pbSlavePDIAccessActive);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			ECError err_return = ConvResAsError(CEcWrapper.ecwActiveSlaveEEPRomReq(this.m_dwMasterInstanceId, t_dwClientId, t_dwTferId, t_bFixedAddressing, t_wSlaveAddress, ref t_pbSlavePDIAccessActive, t_dwTimeout));
			pbSlavePDIAccessActive = t_pbSlavePDIAccessActive;
			return err_return;
		}
		/// <summary>
		/// Takes no arguments beyond the master instance id, and its only output is the mapped
		/// status.
		/// </summary>
		public ECError HCAcceptTopoChange()
		{
			return ConvResAsError(CEcWrapper.ecwHCAcceptTopoChange(this.m_dwMasterInstanceId));
		}
		/// <summary>
		/// Only the group index is sent. Any member count can reach the caller only through the
		/// ECError value that ConvResAsError produces, because no out parameter exists.
		/// </summary>
		public ECError HCGetNumGroupMembers(UInt32 dwGroupIndex)
		{
			UInt32 t_dwGroupIndex = (UInt32)CEcWrapperTypes.Conv(dwGroupIndex);
			return ConvResAsError(CEcWrapper.ecwHCGetNumGroupMembers(this.m_dwMasterInstanceId, t_dwGroupIndex));
		}
		/// <summary>
		/// Fills adwSlaveId with one slave id of group dwGroupIndex. The id is received in a ref
		/// local that starts at 0.
		/// </summary>
		public ECError HCGetSlaveIdsOfGroup(UInt32 dwGroupIndex, out UInt32 adwSlaveId, UInt32 dwMaxNumSlaveIds)
		{
			UInt32 t_dwGroupIndex = (UInt32)CEcWrapperTypes.Conv(dwGroupIndex);
			adwSlaveId = 0;
			UInt32 t_adwSlaveId = (UInt32)CEcWrapperTypes.Conv(adwSlaveId);
			// As with the EEPROM write length, the maximum count is capped at 1, since adwSlaveId
			// is a single UInt32. For example, 16 becomes 1 and 0 stays 0.
			UInt32 t_dwMaxNumSlaveIds = (UInt32)CEcWrapperTypes.Conv(Math.Min(dwMaxNumSlaveIds, 1u));
			ECError err_return = ConvResAsError(CEcWrapper.ecwHCGetSlaveIdsOfGroup(this.m_dwMasterInstanceId, t_dwGroupIndex, ref t_adwSlaveId, t_dwMaxNumSlaveIds));
			// Assigned even when the native call fails, so the caller may see the 0 seed.
			adwSlaveId = t_adwSlaveId;
			return err_return;
		}
		/// <summary>
		/// Sends the slave id, the port number and the close and force flags. The bClose/bForce
		/// pair travels as two separate Booleans and is not merged.
		/// </summary>
		public ECError SetSlavePortState(UInt32 dwSlaveId, UInt16 wPort, Boolean bClose, Boolean bForce, UInt32 dwTimeout)
		{
			UInt32 t_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
			UInt16 t_wPort = (UInt16)CEcWrapperTypes.Conv(wPort);
			Boolean t_bClose = (Boolean)CEcWrapperTypes.Conv(bClose);
			Boolean t_bForce = (Boolean)CEcWrapperTypes.Conv(bForce);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwSetSlavePortState(this.m_dwMasterInstanceId, t_dwSlaveId, t_wPort, t_bClose, t_bForce, t_dwTimeout));
		}
		/// <summary>
		/// Req form of SetSlavePortState, prefixed with dwClientId and dwTferId.
		/// </summary>
		public ECError SetSlavePortStateReq(UInt32 dwClientId, UInt32 dwTferId, UInt32 dwSlaveId, UInt16 wPort, Boolean bClose, Boolean bForce, UInt32 dwTimeout)
		{
			UInt32 t_dwClientId = (UInt32)CEcWrapperTypes.Conv(dwClientId);
			UInt32 t_dwTferId = (UInt32)CEcWrapperTypes.Conv(dwTferId);
			UInt32 t_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
			UInt16 t_wPort = (UInt16)CEcWrapperTypes.Conv(wPort);
			Boolean t_bClose = (Boolean)CEcWrapperTypes.Conv(bClose);
			Boolean t_bForce = (Boolean)CEcWrapperTypes.Conv(bForce);
			UInt32 t_dwTimeout = (UInt32)CEcWrapperTypes.Conv(dwTimeout);
			return ConvResAsError(CEcWrapper.ecwSetSlavePortStateReq(this.m_dwMasterInstanceId, t_dwClientId, t_dwTferId, t_dwSlaveId, t_wPort, t_bClose, t_bForce, t_dwTimeout));
		}
		/// <summary>
		/// SlaveSerializeMbxTfers and SlaveParallelMbxTfers form a pair that differ only in which
		/// native entry point receives the converted slave id. Neither returns anything but the
		/// status.
		/// </summary>
		public ECError SlaveSerializeMbxTfers(UInt32 dwSlaveId)
		{
			UInt32 t_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
			return ConvResAsError(CEcWrapper.ecwSlaveSerializeMbxTfers(this.m_dwMasterInstanceId, t_dwSlaveId));
		}
		public ECError SlaveParallelMbxTfers(UInt32 dwSlaveId)
		{
			UInt32 t_dwSlaveId = (UInt32)CEcWrapperTypes.Conv(dwSlaveId);
			return ConvResAsError(CEcWrapper.ecwSlaveParallelMbxTfers(this.m_dwMasterInstanceId, t_dwSlaveId));
		}
		/// <summary>
		/// DcEnable and DcDisable form an argument-free pair. DcIsEnabled below reads back the
		/// resulting state.
		/// </summary>
		public ECError DcEnable()
		{
			return ConvResAsError(CEcWrapper.ecwDcEnable(this.m_dwMasterInstanceId));
		}
		public ECError DcDisable()
		{
			return ConvResAsError(CEcWrapper.ecwDcDisable(this.m_dwMasterInstanceId));
		}
		/// <summary>
		/// Follows the usual out pattern: seed false, pass by ref to the native side, then copy
		/// back unconditionally.
		/// </summary>
		public ECError DcIsEnabled(out Boolean pbDcIsEnabled)
		{
			pbDcIsEnabled = false;
			Boolean t_pbDcIsEnabled = (Boolean)CEcWrapperTypes.Conv(pbDcIsEnabled);
			ECError err_return = ConvResAsError(CEcWrapper.ecwDcIsEnabled(this.m_dwMasterInstanceId, ref t_pbDcIsEnabled));
			pbDcIsEnabled = t_pbDcIsEnabled;
			return err_return;
		}
		/// <summary>
		/// The DN_ configuration is converted to its SDN_ native layout, and the native call gets
		/// it by reference. The caller's pDcConfigure is passed by value and so is never modified.
		/// </summary>
		public ECError DcConfigure(DN_EC_T_DC_CONFIGURE pDcConfigure)
		{
			SDN_EC_T_DC_CONFIGURE t_pDcConfigure = (SDN_EC_T_DC_CONFIGURE)CEcWrapperTypes.Conv(pDcConfigure);
			return ConvResAsError(CEcWrapper.ecwDcConfigure(this.m_dwMasterInstanceId, ref t_pDcConfigure));
		}
		/// <summary>
		/// Argument-free enable/disable pair that forwards only the master instance id.
		/// </summary>
		public ECError DcContDelayCompEnable()
		{
			return ConvResAsError(CEcWrapper.ecwDcContDelayCompEnable(this.m_dwMasterInstanceId));
		}
		public ECError DcContDelayCompDisable()
		{
			return ConvResAsError(CEcWrapper.ecwDcContDelayCompDisable(this.m_dwMasterInstanceId));
		}
		/// <summary>
		/// The converted SDN_ copy goes to the native side by reference, together with
		/// dwInSyncTimeout. Only t_pDcmConfig is handed over, and the caller's pDcmConfig is not
		/// reassigned afterwards.
		/// </summary>
		public ECError DcmConfigure(ref DN_EC_T_DCM_CONFIG pDcmConfig, UInt32 dwInSyncTimeout)
		{
			SDN_EC_T_DCM_CONFIG t_pDcmConfig = (SDN_EC_T_DCM_CONFIG)CEcWrapperTypes.Conv(pDcmConfig);
			UInt32 t_dwInSyncTimeout = (UInt32)CEcWrapperTypes.Conv(dwInSyncTimeout);
			return ConvResAsError(CEcWrapper.ecwDcmConfigure(this.m_dwMasterInstanceId, ref t_pDcmConfig, t_dwInSyncTimeout));
		}
		/// <summary>
		/// Reads four status values in one native call: an error code plus current, average and
		/// maximum differences as signed 32-bit values. Each is seeded with 0 so the out rule is
		/// met before the ref locals are built.
		/// </summary>
		public ECError DcmGetStatus(out UInt32 pdwErrorCode, out Int32 pnDiffCur, out Int32 pnDiffAvg, out Int32 pnDiffMax)
		{
			pdwErrorCode = 0;
			UInt32 t_pdwErrorCode = (UInt32)CEcWrapperTypes.Conv(pdwErrorCode);
			pnDiffCur = 0;
			Int32 t_pnDiffCur = (Int32)CEcWrapperTypes.Conv(pnDiffCur);
			pnDiffAvg = 0;
			Int32 t_pnDiffAvg = (Int32)CEcWrapperTypes.Conv(pnDiffAvg);
			pnDiffMax = 0;
			Int32 t_pnDiffMax = (Int32)CEcWrapperTypes.Conv(pnDiffMax);
			// The copy-back order below is the reverse of the seeding order. Each assignment is
			// independent, so the order has no effect.
			ECError err_return = ConvResAsError(CEcWrapper.ecwDcmGetStatus(this.m_dwMasterInstanceId, ref t_pdwErrorCode, ref t_pnDiffCur, ref t_pnDiffAvg, ref t_pnDiffMax));
			pnDiffMax = t_pnDiffMax;
			pnDiffAvg = t_pnDiffAvg;
			pnDiffCur = t_pnDiffCur;
			pdwErrorCode = t_pdwErrorCode;
			return err_return;
		}
		/// <summary>
		/// Same as DcmGetStatus with a fifth, 64-bit signed timestamp difference added. All five
		/// locals are seeded with 0 and copied back whatever the error code is.
		/// </summary>
		public ECError DcxGetStatus(out UInt32 pdwErrorCode, out Int32 pnDiffCur, out Int32 pnDiffAvg, out Int32 pnDiffMax, out Int64 pnTimeStampDiff)
		{
			pdwErrorCode = 0;
			UInt32 t_pdwErrorCode = (UInt32)CEcWrapperTypes.Conv(pdwErrorCode);
			pnDiffCur = 0;
			Int32 t_pnDiffCur = (Int32)CEcWrapperTypes.Conv(pnDiffCur);
			pnDiffAvg = 0;
			Int32 t_pnDiffAvg = (Int32)CEcWrapperTypes.Conv(pnDiffAvg);
			pnDiffMax = 0;
			Int32 t_pnDiffMax = (Int32)CEcWrapperTypes.Conv(pnDiffMax);
			pnTimeStampDiff = 0;
			Int64 t_pnTimeStampDiff = (Int64)CEcWrapperTypes.Conv(pnTimeStampDiff);
			ECError err_return = ConvResAsError(CEcWrapper.ecwDcxGetStatus(this.m_dwMasterInstanceId, ref t_pdwErrorCode, ref t_pnDiffCur, ref t_pnDiffAvg, ref t_pnDiffMax, ref t_pnTimeStampDiff));
			pnTimeStampDiff = t_pnTimeStampDiff;
			pnDiffMax = t_pnDiffMax;
			pnDiffAvg = t_pnDiffAvg;
			pnDiffCur = t_pnDiffCur;
			pdwErrorCode = t_pdwErrorCode;
			return err_return;
		}
		public ECError DcmResetStatus()
		{
			return ConvResAsError(CEcWrapper.ecwDcmResetStatus(this.m_dwMasterInstanceId));
		}
		/// <summary>
		/// Boolean out read in the same seed, pass-by-ref and copy-back pattern.
		/// </summary>
		public ECError DcmGetBusShiftConfigured(out Boolean pbBusShiftConfigured)
		{
			pbBusShiftConfigured = false;
			Boolean t_pbBusShiftConfigured = (Boolean)CEcWrapperTypes.Conv(pbBusShiftConfigured);
			ECError err_return = ConvResAsError(CEcWrapper.ecwDcmGetBusShiftConfigured(this.m_dwMasterInstanceId, ref t_pbBusShiftConfigured));
			pbBusShiftConfigured = t_pbBusShiftConfigured;
			return err_return;
		}
		/// <summary>
		/// Argument-free. Its only observable result here is the mapped status code.
		/// </summary>
		public ECError DcmShowStatus()
		{
			return ConvResAsError(CEcWrapper.ecwDcmShowStatus(this.m_dwMasterInstanceId));
		}
		/// <summary>
		/// The adjustment value comes back as a signed 32-bit integer through the usual seeded ref
		/// local.
		/// </summary>
		public ECError DcmGetAdjust(out Int32 pnAdjustPermil)
		{
			pnAdjustPermil = 0;
			Int32 t_pnAdjustPermil = (Int32)CEcWrapperTypes.Conv(pnAdjustPermil);
			ECError err_return = ConvResAsError(CEcWrapper.ecwDcmGetAdjust(this.m_dwMasterInstanceId, ref t_pnAdjustPermil));
			pnAdjustPermil = t_pnAdjustPermil;
			return err_return;
		}
		/// <summary>
		/// Struct out pattern used by the slave-info readers below: a fresh DN_ struct is created,
		/// converted to its SDN_ native form, filled by reference, then converted back to DN_ for
		/// the caller.
		/// </summary>
		public ECError GetSlaveInfo(Boolean bFixedAddressing, UInt16 wSlaveAddress, out DN_EC_T_GET_SLAVE_INFO pGetSlaveInfo)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			// A default struct is required both to satisfy the out rule and to give Conv something
			// to translate into the native layout.
			pGetSlaveInfo = new DN_EC_T_GET_SLAVE_INFO();
			SDN_EC_T_GET_SLAVE_INFO t_pGetSlaveInfo = (SDN_EC_T_GET_SLAVE_INFO)CEcWrapperTypes.Conv(pGetSlaveInfo);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveInfo(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, ref t_pGetSlaveInfo));
			// Replaces the out value with the converted result even on error, so a failed call can
			// still hand back a partly filled or default struct.
			pGetSlaveInfo = (DN_EC_T_GET_SLAVE_INFO)CEcWrapperTypes.Conv(t_pGetSlaveInfo);
			return err_return;
		}
		/// <summary>
		/// This reader takes bStationAddress where the other readers take bFixedAddressing.
		/// Otherwise it follows the same convert, fill-by-ref and convert-back steps as
		/// GetSlaveInfo.
		/// </summary>
		public ECError GetCfgSlaveInfo(Boolean bStationAddress, UInt16 wSlaveAddress, out DN_EC_T_CFG_SLAVE_INFO pSlaveInfo)
		{
			Boolean t_bStationAddress = (Boolean)CEcWrapperTypes.Conv(bStationAddress);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			pSlaveInfo = new DN_EC_T_CFG_SLAVE_INFO();
			SDN_EC_T_CFG_SLAVE_INFO t_pSlaveInfo = (SDN_EC_T_CFG_SLAVE_INFO)CEcWrapperTypes.Conv(pSlaveInfo);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetCfgSlaveInfo(this.m_dwMasterInstanceId, t_bStationAddress, t_wSlaveAddress, ref t_pSlaveInfo));
			pSlaveInfo = (DN_EC_T_CFG_SLAVE_INFO)CEcWrapperTypes.Conv(t_pSlaveInfo);
			return err_return;
		}
		/// <summary>
		/// Same three-step struct path as GetCfgSlaveInfo, applied to the EoE info struct type.
		/// </summary>
		public ECError GetCfgSlaveEoeInfo(Boolean bStationAddress, UInt16 wSlaveAddress, out DN_EC_T_CFG_SLAVE_EOE_INFO pSlaveEoeInfo)
		{
			Boolean t_bStationAddress = (Boolean)CEcWrapperTypes.Conv(bStationAddress);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			pSlaveEoeInfo = new DN_EC_T_CFG_SLAVE_EOE_INFO();
			SDN_EC_T_CFG_SLAVE_EOE_INFO t_pSlaveEoeInfo = (SDN_EC_T_CFG_SLAVE_EOE_INFO)CEcWrapperTypes.Conv(pSlaveEoeInfo);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetCfgSlaveEoeInfo(this.m_dwMasterInstanceId, t_bStationAddress, t_wSlaveAddress, ref t_pSlaveEoeInfo));
			pSlaveEoeInfo = (DN_EC_T_CFG_SLAVE_EOE_INFO)CEcWrapperTypes.Conv(t_pSlaveEoeInfo);
			return err_return;
		}
		/// <summary>
		/// Converts the caller's struct and passes the SDN_ value to the native call without ref,
		/// then returns the mapped status.
		/// </summary>
		public ECError GetCfgSlaveSmInfo(Boolean bStationAddress, UInt16 wSlaveAddress, DN_EC_T_CFG_SLAVE_SM_INFO pSlaveSmInfo)
		{
			Boolean t_bStationAddress = (Boolean)CEcWrapperTypes.Conv(bStationAddress);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			SDN_EC_T_CFG_SLAVE_SM_INFO t_pSlaveSmInfo = (SDN_EC_T_CFG_SLAVE_SM_INFO)CEcWrapperTypes.Conv(pSlaveSmInfo);
			return ConvResAsError(CEcWrapper.ecwGetCfgSlaveSmInfo(this.m_dwMasterInstanceId, t_bStationAddress, t_wSlaveAddress, t_pSlaveSmInfo));
		}
		/// <summary>
		/// Same struct out path as GetCfgSlaveInfo, using the bus slave-info DN_/SDN_ pair.
		/// </summary>
		public ECError GetBusSlaveInfo(Boolean bStationAddress, UInt16 wSlaveAddress, out DN_EC_T_BUS_SLAVE_INFO pSlaveInfo)
		{
			Boolean t_bStationAddress = (Boolean)CEcWrapperTypes.Conv(bStationAddress);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			pSlaveInfo = new DN_EC_T_BUS_SLAVE_INFO();
			SDN_EC_T_BUS_SLAVE_INFO t_pSlaveInfo = (SDN_EC_T_BUS_SLAVE_INFO)CEcWrapperTypes.Conv(pSlaveInfo);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetBusSlaveInfo(this.m_dwMasterInstanceId, t_bStationAddress, t_wSlaveAddress, ref t_pSlaveInfo));
			pSlaveInfo = (DN_EC_T_BUS_SLAVE_INFO)CEcWrapperTypes.Conv(t_pSlaveInfo);
			return err_return;
		}
		/// <summary>
		/// The count read here is the natural value to pass as wNumOfVarsToRead to
		/// GetSlaveInpVarInfo or GetSlaveInpVarInfoEx.
		/// </summary>
		public ECError GetSlaveInpVarInfoNumOf(Boolean bFixedAddressing, UInt16 wSlaveAddress, out UInt16 pwSlaveInpVarInfoNumOf)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			pwSlaveInpVarInfoNumOf = 0;
			UInt16 t_pwSlaveInpVarInfoNumOf = (UInt16)CEcWrapperTypes.Conv(pwSlaveInpVarInfoNumOf);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveInpVarInfoNumOf(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, ref t_pwSlaveInpVarInfoNumOf));
			pwSlaveInpVarInfoNumOf = t_pwSlaveInpVarInfoNumOf;
			return err_return;
		}
		/// <summary>
		/// Output-side counterpart of GetSlaveInpVarInfoNumOf, pairing with the GetSlaveOutpVarInfo
		/// readers.
		/// </summary>
		public ECError GetSlaveOutpVarInfoNumOf(Boolean bFixedAddressing, UInt16 wSlaveAddress, out UInt16 pwSlaveOutpVarInfoNumOf)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			pwSlaveOutpVarInfoNumOf = 0;
			UInt16 t_pwSlaveOutpVarInfoNumOf = (UInt16)CEcWrapperTypes.Conv(pwSlaveOutpVarInfoNumOf);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveOutpVarInfoNumOf(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, ref t_pwSlaveOutpVarInfoNumOf));
			pwSlaveOutpVarInfoNumOf = t_pwSlaveOutpVarInfoNumOf;
			return err_return;
		}
		/// <summary>
		/// Reads up to wNumOfVarsToRead input-variable entries. A DN_ array of that size is
		/// converted to SDN_ structs and flattened into a byte buffer, which the native call fills.
		/// The buffer is then rebuilt into SDN_ structs, using the SDN_ array as the template, and
		/// converted back to DN_. pwReadEntries, not the array length, carries the count the native
		/// call reports.
		/// </summary>
		public ECError GetSlaveInpVarInfo(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wNumOfVarsToRead, out DN_EC_T_PROCESS_VAR_INFO[] pSlaveProcVarInfoEntries, out UInt16 pwReadEntries)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wNumOfVarsToRead = (UInt16)CEcWrapperTypes.Conv(wNumOfVarsToRead);
			// The array is sized from the requested count, so a request of 4 yields a 4-element
			// array even if fewer entries are read.
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.CreateStructArray(new DN_EC_T_PROCESS_VAR_INFO(), wNumOfVarsToRead);
			SDN_EC_T_PROCESS_VAR_INFO[] t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.Conv(pSlaveProcVarInfoEntries);
			// The native side receives this flat byte buffer rather than the struct array. Its
			// size therefore sets how much the native call can write.
			Byte[] t_pSlaveProcVarInfoEntriesReceiver = CEcWrapperTypes.ConvStructArrayToBytes(t_pSlaveProcVarInfoEntries);
			// Both out parameters are assigned before the zero check, because C# requires every
			// out parameter to be set on every return path.
			pwReadEntries = 0;
			UInt16 t_pwReadEntries = (UInt16)CEcWrapperTypes.Conv(pwReadEntries);
			// With a zero count the native call is skipped and EC_NOERROR is returned. The caller
			// gets the array built for zero entries and pwReadEntries of 0.
			if (wNumOfVarsToRead == 0)
			{
				return ECError.EC_NOERROR;
			}
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveInpVarInfo(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_wNumOfVarsToRead, t_pSlaveProcVarInfoEntriesReceiver, ref t_pwReadEntries));
			pwReadEntries = t_pwReadEntries;
			// The SDN_ array is passed in as the template, so the structs can be rebuilt from the
			// bytes the native call wrote.
			t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.ConvStructArrayFromBytes(t_pSlaveProcVarInfoEntriesReceiver, t_pSlaveProcVarInfoEntries);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.Conv(t_pSlaveProcVarInfoEntries);
			return err_return;
		}
		/// <summary>
		/// Same array path as GetSlaveInpVarInfo, using the extended _EX entry types and the native
		/// Ex entry point.
		/// </summary>
		public ECError GetSlaveInpVarInfoEx(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wNumOfVarsToRead, out DN_EC_T_PROCESS_VAR_INFO_EX[] pSlaveProcVarInfoEntries, out UInt16 pwReadEntries)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wNumOfVarsToRead = (UInt16)CEcWrapperTypes.Conv(wNumOfVarsToRead);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.CreateStructArray(new DN_EC_T_PROCESS_VAR_INFO_EX(), wNumOfVarsToRead);
			SDN_EC_T_PROCESS_VAR_INFO_EX[] t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.Conv(pSlaveProcVarInfoEntries);
			Byte[] t_pSlaveProcVarInfoEntriesReceiver = CEcWrapperTypes.ConvStructArrayToBytes(t_pSlaveProcVarInfoEntries);
			pwReadEntries = 0;
			UInt16 t_pwReadEntries = (UInt16)CEcWrapperTypes.Conv(pwReadEntries);
			if (wNumOfVarsToRead == 0)
			{
				return ECError.EC_NOERROR;
			}
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveInpVarInfoEx(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_wNumOfVarsToRead, t_pSlaveProcVarInfoEntriesReceiver, ref t_pwReadEntries));
			pwReadEntries = t_pwReadEntries;
			t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.ConvStructArrayFromBytes(t_pSlaveProcVarInfoEntriesReceiver, t_pSlaveProcVarInfoEntries);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.Conv(t_pSlaveProcVarInfoEntries);
			return err_return;
		}
		/// <summary>
		/// Output-variable counterpart of GetSlaveInpVarInfo, with identical buffering and the same
		/// zero-count shortcut.
		/// </summary>
		public ECError GetSlaveOutpVarInfo(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wNumOfVarsToRead, out DN_EC_T_PROCESS_VAR_INFO[] pSlaveProcVarInfoEntries, out UInt16 pwReadEntries)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wNumOfVarsToRead = (UInt16)CEcWrapperTypes.Conv(wNumOfVarsToRead);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.CreateStructArray(new DN_EC_T_PROCESS_VAR_INFO(), wNumOfVarsToRead);
			SDN_EC_T_PROCESS_VAR_INFO[] t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.Conv(pSlaveProcVarInfoEntries);
			Byte[] t_pSlaveProcVarInfoEntriesReceiver = CEcWrapperTypes.ConvStructArrayToBytes(t_pSlaveProcVarInfoEntries);
			pwReadEntries = 0;
			UInt16 t_pwReadEntries = (UInt16)CEcWrapperTypes.Conv(pwReadEntries);
			if (wNumOfVarsToRead == 0)
			{
				return ECError.EC_NOERROR;
			}
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveOutpVarInfo(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_wNumOfVarsToRead, t_pSlaveProcVarInfoEntriesReceiver, ref t_pwReadEntries));
			pwReadEntries = t_pwReadEntries;
			t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.ConvStructArrayFromBytes(t_pSlaveProcVarInfoEntriesReceiver, t_pSlaveProcVarInfoEntries);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO[])CEcWrapperTypes.Conv(t_pSlaveProcVarInfoEntries);
			return err_return;
		}
		/// <summary>
		/// Output-variable counterpart of GetSlaveInpVarInfoEx, using the same _EX byte-buffer
		/// round trip.
		/// </summary>
		public ECError GetSlaveOutpVarInfoEx(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wNumOfVarsToRead, out DN_EC_T_PROCESS_VAR_INFO_EX[] pSlaveProcVarInfoEntries, out UInt16 pwReadEntries)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wNumOfVarsToRead = (UInt16)CEcWrapperTypes.Conv(wNumOfVarsToRead);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.CreateStructArray(new DN_EC_T_PROCESS_VAR_INFO_EX(), wNumOfVarsToRead);
			SDN_EC_T_PROCESS_VAR_INFO_EX[] t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.Conv(pSlaveProcVarInfoEntries);
			Byte[] t_pSlaveProcVarInfoEntriesReceiver = CEcWrapperTypes.ConvStructArrayToBytes(t_pSlaveProcVarInfoEntries);
			pwReadEntries = 0;
			UInt16 t_pwReadEntries = (UInt16)CEcWrapperTypes.Conv(pwReadEntries);
			if (wNumOfVarsToRead == 0)
			{
				return ECError.EC_NOERROR;
			}
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveOutpVarInfoEx(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_wNumOfVarsToRead, t_pSlaveProcVarInfoEntriesReceiver, ref t_pwReadEntries));
			pwReadEntries = t_pwReadEntries;
			t_pSlaveProcVarInfoEntries = (SDN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.ConvStructArrayFromBytes(t_pSlaveProcVarInfoEntriesReceiver, t_pSlaveProcVarInfoEntries);
			pSlaveProcVarInfoEntries = (DN_EC_T_PROCESS_VAR_INFO_EX[])CEcWrapperTypes.Conv(t_pSlaveProcVarInfoEntries);
			return err_return;
		}
		/// <summary>
		/// Looks up the single extended output-variable entry selected by wIndex and wSubIndex. It
		/// uses the single-struct out path (default DN_, SDN_ by ref, convert back) rather than a
		/// byte buffer.
		/// </summary>
		public ECError GetSlaveOutpVarByObjectEx(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wIndex, UInt16 wSubIndex, out DN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wIndex = (UInt16)CEcWrapperTypes.Conv(wIndex);
			UInt16 t_wSubIndex = (UInt16)CEcWrapperTypes.Conv(wSubIndex);
			pProcessVarInfoEntry = new DN_EC_T_PROCESS_VAR_INFO_EX();
			SDN_EC_T_PROCESS_VAR_INFO_EX t_pProcessVarInfoEntry = (SDN_EC_T_PROCESS_VAR_INFO_EX)CEcWrapperTypes.Conv(pProcessVarInfoEntry);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveOutpVarByObjectEx(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_wIndex, t_wSubIndex, ref t_pProcessVarInfoEntry));
			pProcessVarInfoEntry = (DN_EC_T_PROCESS_VAR_INFO_EX)CEcWrapperTypes.Conv(t_pProcessVarInfoEntry);
			return err_return;
		}
		/// <summary>
		/// Input-side twin of GetSlaveOutpVarByObjectEx. Its steps are the same, and only the
		/// native entry point differs.
		/// </summary>
		public ECError GetSlaveInpVarByObjectEx(Boolean bFixedAddressing, UInt16 wSlaveAddress, UInt16 wIndex, UInt16 wSubIndex, out DN_EC_T_PROCESS_VAR_INFO_EX pProcessVarInfoEntry)
		{
			Boolean t_bFixedAddressing = (Boolean)CEcWrapperTypes.Conv(bFixedAddressing);
			UInt16 t_wSlaveAddress = (UInt16)CEcWrapperTypes.Conv(wSlaveAddress);
			UInt16 t_wIndex = (UInt16)CEcWrapperTypes.Conv(wIndex);
			UInt16 t_wSubIndex = (UInt16)CEcWrapperTypes.Conv(wSubIndex);
			pProcessVarInfoEntry = new DN_EC_T_PROCESS_VAR_INFO_EX();
			SDN_EC_T_PROCESS_VAR_INFO_EX t_pProcessVarInfoEntry = (SDN_EC_T_PROCESS_VAR_INFO_EX)CEcWrapperTypes.Conv(pProcessVarInfoEntry);
			ECError err_return = ConvResAsError(CEcWrapper.ecwGetSlaveInpVarByObjectEx(this.m_dwMasterInstanceId, t_bFixedAddressing, t_wSlaveAddress, t_wIndex, t_wSubIndex, ref t_pProcessVarInfoEntry));
			pProcessVarInfoEntry = (DN_EC_T_PROCESS_VAR_INFO_EX)CEcWrapperTypes.Conv(t_pProcessVarInfoEntry);
			return err_return;
		}
	}
}
