/*
 * Builds request telegrams for an online safety application device and parses the device's
 * replies. The requests cover login and logout, status, run, stop, cold reset, entering debug
 * mode, chunked download with a chained CRC, writing or forcing variables, monitoring reads and
 * flow reads. Each request method gets an active service from ServiceNew or StatusServiceNew in
 * the base class, serializes a body with SafetyServiceWriter and attaches it with SetData. The
 * matching Parse method reads the reply through SafetyServiceReader. Variable paths and values are
 * written as tagged blobs whose sizes are computed in advance, so a request can stop before it
 * reaches MaxTelegramDataSize. Monitoring results land on each MonSVar's monitoring expression as
 * tags, raw values and states, and FlowedNetwork and FlowedVariable carry the decoded flow reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Safety;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;


using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.ObjectsWin;


namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    /// <summary>
    /// Request and reply handling for one safety online device; the base gets that device's wrapped
    /// online device, connect id and telegram size, and this class keeps the device itself.
    /// </summary>
    class ApplicationMonitoringService : SafetyServiceCall
    {

        /// <summary>
        /// Constructor
        /// </summary>
        internal ApplicationMonitoringService(SafetyOnlineDevice dev)
            : base(dev.WrappedIOnlineDevice, dev.ConnectId, dev.MaxTelegramSize)
        {
            // Kept for its DeviceObjectGuid, which keys both the monitoring registration in
            // MonitoringVariablesReadRequest and the reply parsing in ParseVariableValues.
            _sonldev = dev;

        }


        /// <summary>
        /// Request application login
        /// </summary>
        internal void LoginRequest(bool bTeleAccess)
        {
            // Only the first service code depends on bTeleAccess; both branches share the second
            // code, and no body is attached.
            if (!bTeleAccess)
                ServiceNew(0x00AA, 0x0102);
            else
                ServiceNew(0x00A0, 0x0102);
        }

        
        /// <summary>
        /// Request application logout
        /// </summary>
        internal void LogoutRequest(bool bTeleAccess)
        {
            // Same pattern as LoginRequest: bTeleAccess picks the first code, the second is
            // shared, and the request has no body.
            if (!bTeleAccess)
                ServiceNew(0x00AA, 0x0202);
            else
                ServiceNew(0x00A0, 0x0202);
        }


        /// <summary>
        /// Request application status
        /// </summary>
        internal void StatusRequest()
        {
            // Goes through StatusServiceNew instead of ServiceNew, like the monitoring and flow
            // read requests below; it carries no body.
            StatusServiceNew(0x00A0, 0x0502);
        }


        /// <summary>
        /// Request RUN mode
        /// </summary>
        internal void StartRequest()
        {
            // Header only, with no body.
            ServiceNew(0xAA, 0x1002);
        }


        /// <summary>
        /// Request STOP mode
        /// </summary>
        internal void StopRequest()
        {
            // Header only, with no body.
            ServiceNew(0xAA, 0x1102);
        }


        /// <summary>
        /// Request cold reset
        /// </summary>
        internal void ResetColdRequest()
        {
            // Header only, with no body.
            ServiceNew(0xAA, 0x1202);
        }


        /// <summary>
        /// Request enter opdebug mode
        /// </summary>
        /// <param name="abyPw">Encrypted password</param>
        /// <param name="stUser">Username</param>
        internal void EnterOpDebugRequest(byte[] abyPw, string stUser)
        {
            // create service header
            SosActiveService service = ServiceNew(0xAA, 0x2002);
            // The body is two blobs in this order: the encrypted password under tag 0x9051, then
            // the user name under tag 0x9050.
            SafetyServiceWriter writer = new SafetyServiceWriter();

            writer.WriteMemBlob((ushort)0x9051, abyPw);
            writer.WriteStrBlob(0x9050, stUser);

            // create service data body
            service.SetData(writer.GetBuffer());
        }


        /// <summary>
        /// Request download data
        /// If AbortedBError bit is set in SR/TS flags, an AbortError must be send by the caller.
        /// </summary>
        /// <param name="abyData">Data to download</param>
        /// <param name="uiSendDataOffset">Current download offset</param>
        /// <param name="uiSendDataCRC32">CRC of all bytes written before</param>
        /// <param name="usBlockLen">Returns byte size of current download block</param>
        internal void WriteDownload(byte[] abyData,                                    
                                    uint uiSendDataOffset,
                                    uint uiSendDataCRC32,
                                    out ushort usBlockLen,
                                    out uint uiDataCRC32)
        {
            // create service header
            SosActiveService service = ServiceNew(0xAA, 0x3002);
            SafetyServiceWriter writer = new SafetyServiceWriter();

            // Payload per block is the telegram data size minus 12, which equals the 12 bytes
            // written ahead of the block (two 4-byte CRCs, two flag bytes, a 2-byte length); e.g.
            // a data size of 1024 gives 1012-byte blocks.
            ushort usMaxTelegramPayloadLen = (ushort)(service.MaxTelegramDataSize - MIN_VARPATHBLOB_LENGTH);
            bool bIsFirstBlock = (uiSendDataOffset == 0);
            // A block is last when what remains fits in one payload; e.g. 2500 bytes with
            // 1012-byte blocks go out at offsets 0, 1012 and 2024, the final block holding 476
            // bytes with both flags checked per call.
            bool bIsLastBlock = ((abyData.Length - uiSendDataOffset) <= usMaxTelegramPayloadLen);

            // The caller advances uiSendDataOffset by usBlockLen for the next call, so the last
            // block's length is exactly the remainder.
            if (bIsLastBlock)
                usBlockLen = (ushort)(abyData.Length - uiSendDataOffset);
            else
                usBlockLen = usMaxTelegramPayloadLen;

            byte[] abyDataBlock = new byte[usBlockLen];
            Array.ConstrainedCopy(abyData, (int)uiSendDataOffset, abyDataBlock, 0, usBlockLen);

            // The CRC continues from the CRC of everything sent before; passing uiDataCRC32 back
            // as the next call's uiSendDataCRC32 chains it over the whole download.
            uiDataCRC32 = SosHelper.CrcCalculator.CalculateEther32Crc(uiSendDataCRC32, abyDataBlock);


            // Both the CRC before this block and the CRC including it go into the body, ahead of
            // the flags.
            writer.Write(uiSendDataCRC32);
            writer.Write(uiDataCRC32);

            // First and last flags are single bytes, 1 or 0; a download small enough for one block
            // sets both.
            writer.Write(bIsFirstBlock ? (byte)1 : (byte)0);
            writer.Write(bIsLastBlock ? (byte)1 : (byte)0);
            writer.Write(usBlockLen);
            
            writer.Write(abyDataBlock);
   
            // create service data body
            service.SetData(writer.GetBuffer());

        }

        /// <summary>
        /// Sends only the service header; no variable list is attached.
        /// </summary>
        internal void MonitoringUnforceAllRequest()
        {
            // create service header
            SosActiveService service = ServiceNew(0xAA, 0x0303);                 
        }

        /// <summary>
        /// Request forcing/unforcing multiple variables
        /// </summary>
        /// <param name="listWriteForceVars">Variables to write or force</param>
        /// <param name="bForce">TRUE: Force, false: Unforce</param>
        internal bool MonitoringWriteForceListRequest(bool bForce, List<MonSVar> listWriteForceVars)
        {

            // create service header
            SosActiveService service = ServiceNew(0xAA, 0x0203);
            // The body starts with the full list count; if the loop stops early, that leading
            // value is rewritten further down with the number actually written.
            SafetyServiceWriter writer = new SafetyServiceWriter();

            writer.Write((uint)listWriteForceVars.Count);

            int i = 0;
            for (; i < listWriteForceVars.Count; i++)
            {
                IMonitoringExpression monexpr = listWriteForceVars[i].MonitoringExpression;
                VarAccessType atAccessType = VarAccessType.UNDEFINED;

                byte[] abyForceVal = monexpr.PreparedRawValue;
                // A null prepared value counts as zero bytes, so a non-bool variable then gets 0
                // bits.
                int nNumVarElems = (abyForceVal == null) ? 0 : (int)abyForceVal.Length;
                // Bool variables always send 1 bit; other types send 8 bits per raw byte, e.g. a
                // 4-byte value gives 32.
                int nNumBits = (monexpr.VarRef.WatchExpression.Type.Class == TypeClass.Bool) ? 1 : (nNumVarElems * 8);

                // In write mode every entry is a plain WRITE; in force mode the prepared value
                // picks unforce or unforce-and-restore, otherwise the current Forced state picks
                // re-force over a first force.
                if (!bForce)
                {
                    atAccessType = VarAccessType.WRITE;
                }
                else
                {          
                    if (monexpr.PreparedValue == PreparedValues.Unforce)
                        atAccessType = VarAccessType.UNFORCE;
                    else if (monexpr.PreparedValue == PreparedValues.UnforceAndRestore)
                        atAccessType = VarAccessType.UNFORCE_RESTORE;
                    else if (monexpr.Forced)
                        atAccessType = VarAccessType.REFORCE_VALUE;
                    else
                        atAccessType = VarAccessType.FORCE_VALUE;
                }

                // break here if request will become too large
                if (service.MaxTelegramDataSize <= (writer.Length
                                                + GetSizeOfVariablePathBlob(listWriteForceVars[i].GetVariablePath())
                                                + GetSizeOfBinaryValueBlob(abyForceVal)))
                    break;

                // A path shorter than MIN_VARPATH_LENGTH yields no blob and also ends the loop, so
                // that variable and all after it are left out.
                if (!WriteVariablePathBlob(writer, i, listWriteForceVars[i].GetVariablePath()))
                    break;

                // The loop index is written into both the path and the value blob; ParseWriteForce
                // uses the index in the reply to find the variable again.
                WriteBinaryValueBlob(writer, i, atAccessType, abyForceVal, nNumBits);
            }

            // The loop stops early either from the size check, where equality with
            // MaxTelegramDataSize also counts as too large, or from a path that cannot be written.
            if (i != listWriteForceVars.Count)
            {
                // Rewrites the leading count with i, the number of path/value pairs really in the
                // body, and returns true to report that some variables were not sent.
                writer.Write(0u, (uint)i);
                service.SetData(writer.GetBuffer());
                return true;
            }
            else
            {
                // All variables fit, so the leading count written before the loop is already
                // correct and false is returned.
                service.SetData(writer.GetBuffer());
                return false;
            }

        }


        /// <summary>
        /// Request all watched variables to monitor
        /// </summary>
        internal uint MonitoringVariablesReadRequest(List<MonSVar> listMonSVars, string stDeviceName)
        {

            // create service header
            SosActiveService service = StatusServiceNew(0x00A0, 0x0103);
            // The body is a variable count, the connect id from registration, then one path blob
            // per requested variable.
            SafetyServiceWriter writer = new SafetyServiceWriter();

            bool inResponseSize = true;
            uint uiNumVarsWritten = 0;
            // Written as 0 first and rewritten at the end with the real count.
            writer.Write(uiNumVarsWritten);

            uint iConnectID = 0;

            List<int[]> listvarpath = null;
            List<uint> listdatatype = null;

            // Paths are derived for the whole list, so listvarpath[i] belongs to listMonSVars[i]
            // and i is the index written into each blob.
            Helper.GetVarPathsAndDataTypes(listMonSVars, out listvarpath, out listdatatype);

            // Register up at SRTS SrtsMonitoringHandler, get ProxyID
            SosSrtsMonitoringHandler.RegisterMonitoringRequest(_sonldev.DeviceObjectGuid, stDeviceName, listvarpath, out iConnectID);
            // The connect id returned by the monitoring handler registration goes right after the
            // count.
            writer.Write(iConnectID);


            for (int i = 0; i < listMonSVars.Count; i++)
            {
                IMonitoringExpression3 monexpr3 = listMonSVars[i].MonitoringExpression;
                // Once one variable no longer fits, inResponseSize stays false, and every later
                // variable is cleared and marked Warning instead of being tried.
                if (inResponseSize)
                {
                    // Suspended variables and those in Unknown or ReadWrite state are not
                    // requested; their value tag is cleared, and suspended ones drop to Unknown if
                    // they are not there already.
                    if (monexpr3.MonitoringSuspended
                        || monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.Unknown
                        || monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.ReadWrite)
                    {
                        // suspended or now writing means no monitoring request here
                        ResetMonitoringVariable(monexpr3);
                        if (monexpr3.MonitoringSuspended
                            && !(monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.Unknown))
                        {
                            monexpr3.State = VarRefState.Unknown;
                        }
                    }
                    else
                    {
                        // break here if request will become too large
                        if (service.MaxTelegramDataSize <= (writer.Length + GetSizeOfVariablePathBlob(listvarpath[i])))
                        {
                            // The size check counts only the path blob against the telegram data
                            // size; a path that would reach the limit starts the Warning sequence
                            // at this variable.
                            inResponseSize = false;
                            ResetMonitoringVariable(monexpr3);
                            monexpr3.State = VarRefState.Warning; // At least one variable of telegram request was too large for the response telegram
                        }
                        else if (WriteVariablePathBlob(writer, i, listvarpath[i]))
                        {
                            // Only variables whose path blob was really written are counted; a
                            // path that is too short is skipped without any state change.
                            uiNumVarsWritten++;
                        }
                    }
                }
                else
                {
                    ResetMonitoringVariable(monexpr3);
                    monexpr3.State = VarRefState.Warning; // At least one variable of telegram request was too large for the response telegram
                }
            }
            // Rewrites the leading count written before the loop; the same count is returned.
            writer.Write(0u, uiNumVarsWritten);
            service.SetData(writer.GetBuffer());

       
            return uiNumVarsWritten;
        }


        /// <summary>
        /// Reset monitoring variable when not being monitored
        /// </summary>
        private void ResetMonitoringVariable(IMonitoringExpression3 monexpr3)
        {
            // Delete MONITORINGVALUETAG
            monexpr3.SetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG, null);

        }

               
        /// <summary>
        /// Request all variables with forcing state
        /// </summary>
        internal void FlowVariablesReadRequest(int[] aiPath, int iStartNetworknumber, int iEndNetworknumber)
        {
            // create service header
            SosActiveService service = StatusServiceNew(0x00A0, 0x1003);
            // The body is one path blob with index 0, followed by the start and end network
            // numbers as 16-bit values.
            SafetyServiceWriter writer = new SafetyServiceWriter();
            // create service data body
            WriteVariablePathBlob(writer, 0, aiPath);
            writer.Write((ushort)iStartNetworknumber);
            writer.Write((ushort)iEndNetworknumber);

            service.SetData(writer.GetBuffer());
        }


        /// <summary>
        /// 4 block header + (2 byte index + varpathelem) * num varpathelements
        /// </summary>
        private static uint GetSizeOfVariablePathBlob(int[] aiVarPath)
        {
            // Paths with fewer than 2 elements give size 0, which WriteVariablePathBlob and the
            // size checks treat as unwritable.
            if (aiVarPath.Length < MIN_VARPATH_LENGTH)
                return 0;

            // Counts 4 bytes plus 2 per path element; e.g. a 3-element path gives 10, which
            // GetBlobSize turns into the stored blob size, asserted to be at least
            // MIN_VARPATHBLOB_LENGTH.
            int iSize = 4 + aiVarPath.Length * 2;
            Debug.Assert(SafetyServiceWriter.GetBlobSize(iSize) >= MIN_VARPATHBLOB_LENGTH);

            return SafetyServiceWriter.GetBlobSize(iSize);
        }

        /// <summary>
        /// Write variablepath without datatype
        /// 
        /// Size:= Header + iIndex + iNumPathelements + Pathelements 
        ///     := 4 + 2 + 2 + (2 * iNumPathelements)
        /// 
        /// </summary>
        private bool WriteVariablePathBlob(SafetyServiceWriter writer, int iIx, int[] aiVarPath)
        {
            // Returns false without writing anything for a path that is too short, so callers can
            // skip or stop.
            if (GetSizeOfVariablePathBlob(aiVarPath) == 0)
                return false;

            // Tag 0xB000 marks a path blob; its length field is the same value the size checks
            // use, so the budget and the written size agree.
            writer.Write((ushort)0xB000);
            writer.Write((ushort)GetSizeOfVariablePathBlob(aiVarPath));

            // The index and every path element are written as 16-bit values.
            writer.Write((ushort)iIx);
            writer.Write((ushort)aiVarPath.Length);
            for (int j = 0; j < aiVarPath.Length; j++)
                writer.Write((ushort)aiVarPath[j]);

            // Padding closes the blob so that the next blob follows the writer's alignment.
            writer.WriteAlign40();             
            return true;

        }


        /// <summary>
        /// 4 block header + 2 byte num bits in value + rawvalue
        /// </summary>
        private static uint GetSizeOfBinaryValueBlob(byte[] raw)
        {
            // Six bytes plus the raw length; a null value adds nothing, so e.g. a 4-byte value
            // gives 10 before GetBlobSize.
            int iSize = 6;
            if (raw != null)
                iSize += raw.Length;

            return SafetyServiceWriter.GetBlobSize(iSize);
        }


        /// <summary>
        /// Write binary value without datatype
        /// 
        /// size: header + iElemID + Access flag + iNumBits + rawvalue
        ///     := 4 + 2 + 2 + 2 + rawvalue.length
        /// </summary>
        private void WriteBinaryValueBlob(SafetyServiceWriter writer, int iElemID, VarAccessType vaForceFlag, byte[] raw, int nNumBits)
        {
            // Tag 0xB002 marks a value blob; the element id written next matches the index of the
            // path blob just before it.
            writer.Write((ushort)0xB002);
            writer.Write((ushort)GetSizeOfBinaryValueBlob(raw));
            
            writer.Write((ushort)iElemID);
            // write force flag
            writer.Write((ushort)vaForceFlag);

            // A null value is sent with a bit count of 0 and no bytes; the assert expects this
            // only for the two unforce access types.
            if (raw == null)
            {
                writer.Write((ushort)0);
                // Only the following conditions make sense in case of raw == null: 
                Debug.Assert(vaForceFlag == VarAccessType.UNFORCE || vaForceFlag == VarAccessType.UNFORCE_RESTORE);
            }
            else
            {
                // For non-null values the bit count comes from the caller, 1 for bool and 8 per
                // byte otherwise.
                writer.Write((ushort)nNumBits);
                writer.Write(raw);
            }

            writer.WriteAlign40();   
        }


        /// <summary>
        /// Process application login
        /// </summary>
        internal bool ParseAppLoginReply(SosSrtsReply srReply, out bool bSystemError)
        {
            // Only reply code 0 counts as success; bSystemError is set only for code 0x800C and is
            // false for every other code.
            bSystemError = (0x800C == srReply.ReplyCode);
            return (srReply.ReplyCode == 0);

        }
    
        /// <summary>
        /// Process application download reply
        /// </summary>
        internal bool ParseAppDownloadReply(SosSrtsReply srReply,                                            
                                            out uint uiRecCRC32,
                                            out bool bLoadError)
        {
            // Both outputs are reset first, so every non-throwing path returns defined values.
            uiRecCRC32 = 0;
            bLoadError = false;

            SafetyServiceReader reader = new SafetyServiceReader(srReply.GetData());

            // Code 1 is success and carries the device's CRC; 0xA001 returns false alone, 0xA002
            // returns false with bLoadError set, and any other code throws.
            if (1 == srReply.ReplyCode)
            {
                uiRecCRC32 = reader.ReadUInt32();
                return true;
            }
            else if (0xA001 == srReply.ReplyCode)
            {
                return false;
            }
            else if (0xA002 == srReply.ReplyCode)
            {
                bLoadError = true;
                return false;
            }
            else
                throw new SrtsServiceFailedException(srReply.ReplyCode);
        }
        

        /// <summary>
        /// Stores one monitoring reply on the variables and pushes it to the safety application
        /// object; a null reply or a code other than 1 leaves the parsed lists empty, so every
        /// variable then goes through the no-value path.
        /// </summary>
        internal void ParseVariableValues(SosSrtsReply srReply, Guid guidSafetyAppObj, string stOnlDevice, List<MonSVar> listMonSVars)
        {
            uint uiContextID = 0;
            List<int[]> listvarpath = null;
            List<uint> listdatatype = null;

            List<byte[]> listArrRawValues = new List<byte[]>();
            List<ISafetyMonitoringTag> listSafetyMonTags = new List<ISafetyMonitoringTag>();

            // The paths are derived again from the same list, so positions line up with the order
            // the read request used.
            Helper.GetVarPathsAndDataTypes(listMonSVars, out listvarpath, out listdatatype);

            // we don't expect samples for all variables here, this is checked below.
            if (null != srReply && 1 == srReply.ReplyCode)
                SosSrtsMonitoringHandler.ParseMonitoringReply(srReply, _sonldev.DeviceObjectGuid, stOnlDevice, listvarpath, listdatatype, out listSafetyMonTags, out listArrRawValues, out uiContextID);

            /* check received tags */
            // store each received value as exchange tag in monitoring expression
            for (int j = 0; j < listvarpath.Count; j++)
            {
                // Tags are assigned by position: the first listSafetyMonTags.Count variables get
                // their tag, and the rest have both value and flow tags cleared.
                IMonitoringExpression3 monexpr3 = listMonSVars[j].MonitoringExpression;

                if (j < listSafetyMonTags.Count)
                {
                    monexpr3.SetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG, listSafetyMonTags[j]);
                    monexpr3.SetMonitoringExpressionTag(AppCommon.FLOWVALUETAG, null);

                    // When a test data manipulation manager is set, the expression used for the
                    // rest of this iteration may be replaced by its result.
                    if (SrtsTestHelper.DataManipulationManager != null)
                        monexpr3 = (IMonitoringExpression3)SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(monexpr3, "GFA110f-ManipulateMonExTags");
                }
                else
                {
                    monexpr3.SetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG, null);
                    monexpr3.SetMonitoringExpressionTag(AppCommon.FLOWVALUETAG, null);
                }
            }

            /* check received values */
            // Change state of all variables
            for (int i = 0; i < listMonSVars.Count; i++)
            {
                IMonitoringExpression3 monexpr3 = listMonSVars[i].MonitoringExpression;
                // Variables with no returned sample keep an empty array and fall to the else
                // branch.
                byte[] abyValue = new byte[0];
                if (i < listArrRawValues.Count)
                    abyValue = listArrRawValues[i];

                // A sample is accepted only if it is non-empty and its length equals the
                // variable's address size; e.g. 2 bytes for a 4-byte variable is not stored.
                if (abyValue.Length != 0
                    && listMonSVars[i].MonitoringExpression.VarRef.AddressInfo != null
                    && listMonSVars[i].MonitoringExpression.VarRef.AddressInfo.Size == abyValue.Length)
                {
                    listMonSVars[i].MonitoringExpression.RawValue = abyValue;
                    listMonSVars[i].MonitoringExpression.State = VarRefState.OK;
                }
                else
                {
                    // Variables that were suspended, being written, Unknown, or marked Warning by
                    // the read request keep their state, except that suspended ones drop to
                    // Unknown; any other variable without a valid sample becomes NetworkError.
                    if (monexpr3.MonitoringSuspended
                        || monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.ReadWrite
                        || monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.Unknown
                        || monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.Warning)
                    {
                        // well, nothing to do here everything is done.
                        if (monexpr3.MonitoringSuspended
                            && !(monexpr3.State == PELTELOR.ElreVia.Core.Online.VarRefState.Unknown))
                        {
                            listMonSVars[i].MonitoringExpression.State = VarRefState.Unknown;
                        }
                    }
                    else
                    {
                        monexpr3.State = VarRefState.NetworkError;
                    }

                }
            }

            /* push monitoring callback */
            // find safetyappobj which was monitored...
            ISafetyApplicationObject safetyappobj = CommHelper.GetSafetyAppObject(guidSafetyAppObj);

            // A test manager can return true under this key to skip pushing the values to the
            // application object.
            if (SrtsTestHelper.DataManipulationManager != null)
            {
                object SkipUpdateMonitoredValues = false;
                SkipUpdateMonitoredValues = SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(SkipUpdateMonitoredValues, "SkipUpdateMonitoredValues");

                if ((bool)SkipUpdateMonitoredValues)
                    return;
            }

            // let update this application device... this is pushing the monitored values to the watch window
            safetyappobj.UpdateMonitoredValues(uiContextID);
        }

       /// <summary>
        /// Process write forcing list reply received from the SK1 app device
        /// </summary>
        /// <param name="srReply">Reply header</param>
        /// <param name="bForce">TRUE: Force, FALSE: Unforce</param>
        /// <param name="listWriteForceVars">Variables which should be updated in the majority of cases</param>
        /// <returns>TRUE: One doesn't look like the others and thus deserves an error message.</returns>
        internal bool ParseWriteForce(SosSrtsReply srReply, 
                                      bool bForce,
                                      List<MonSVar> listWriteForceVars)
        {
            // Any reply code other than 1 throws before the body is read.
            if (1 != srReply.ReplyCode)
                throw new SrtsServiceFailedException(srReply.ReplyCode);

            SafetyServiceReader reader = new SafetyServiceReader(srReply.GetData());
            bool ret = false;

            // number of following index-result pairs
            uint uiNumElems = reader.ReadUInt32();

            // The body is a count followed by that many index/result pairs, each 4 bytes.
            for (uint ui = 0; ui < uiNumElems; ui++)
            {
                uint uiIx = reader.ReadUInt32();
                SafetyResult eResult = (SafetyResult)reader.ReadUInt32();


                // check index
                if (uiIx < listWriteForceVars.Count)
                {
                    // The index is the one written by MonitoringWriteForceListRequest, so it maps
                    // straight back to the request list.
                    IMonitoringExpression3 monexpr3 = listWriteForceVars[(int)uiIx].MonitoringExpression;
                    if (eResult == SafetyResult.OK)
                    {
                        // In force mode Forced becomes true unless the prepared value was an
                        // unforce request; in write mode Forced is unchanged, and the prepared
                        // value is cleared in both modes.
                        if (bForce)
                            monexpr3.Forced = monexpr3.PreparedValue != PreparedValues.Unforce && monexpr3.PreparedValue != PreparedValues.UnforceAndRestore;

                        monexpr3.PreparedValue = null;
                    }
                    else // unequal results
                    {
                        // Any non-OK result or out-of-range index makes the method return true,
                        // but the remaining pairs are still processed.
                        ret = true;

                    }
                }
                else // index invalid
                    ret = true;
            }
            return ret;
        }


        /// <summary>
        /// Decodes a flow reply into networks in reply order, each holding its flowed variables; a
        /// null reply or a code other than 1 returns an empty list.
        /// </summary>
        internal void ParseFlowValues(SosSrtsReply srReply, out List<FlowedNetwork> listFlowedNetworks)
        {

            listFlowedNetworks = new List<FlowedNetwork>();

            // Both network and variable blobs must carry exactly 8 bytes of data.
            const uint MIN_FLOWEDVAR_DATALEN = 8;
            if (srReply != null && 1 == srReply.ReplyCode)
            {
                SafetyServiceReader reader = new SafetyServiceReader(srReply.GetData());
                ushort usBlockLen;

                /* handle VAR_FLOW_HEAD_SECTION */
                usBlockLen = reader.ReadBlobHead((ushort)0xB100);
                                
                uint uiNumNetworks = reader.ReadUInt16();

                uint uiuNumFlowedVars = reader.ReadUInt16();                


                /* handle VAR_FLOW_NETWORK sections */
                for (int j = 0; j < uiNumNetworks; j++)
                {
                    // A network blob holds index, variable count, executed and complete bytes, and
                    // 2 alignment bytes: 2+2+1+1+2 = 8.
                    usBlockLen = reader.ReadBlobHead((ushort)0xB101);
                    // Check size
                    if (usBlockLen != MIN_FLOWEDVAR_DATALEN)
                        throw new SrtsCommunicationException("Srts reply with invalid blob data length for TAGFLOW_NETWORK");

                    uint uiNwIx = reader.ReadUInt16();
                    uint uiNumVars = reader.ReadUInt16();
                    
                    bool bNwExecuted = (reader.ReadByte() != 0);
                    bool bNwIsComplete = (reader.ReadByte() != 0);
                    reader.ReadAlign40(2);

                    FlowedNetwork flowednw = new FlowedNetwork((int)uiNwIx, uiNumVars, bNwExecuted, bNwIsComplete);
                    
                    // Network indices must rise strictly; a repeated or lower index throws.
                    if (listFlowedNetworks.Count > 0)
                    {
                        if (flowednw.FlowedNetworkIndex <= listFlowedNetworks[listFlowedNetworks.Count - 1].FlowedNetworkIndex)
                            throw new SrtsCommunicationException("Srts reply with invalid sequence of flowed network indices");
                    }
                    listFlowedNetworks.Add(flowednw);
                }

                /* handle each VAR_FLOW section */
                foreach (FlowedNetwork flowednw in listFlowedNetworks)
                {
                    uint uiNumFlowedVars = 0;
                    // Reads exactly the announced number of variable blobs for each network, so
                    // the blob order must follow the network order.
                    while (uiNumFlowedVars < flowednw.NumFlowedVars)
                    {
                        usBlockLen = reader.ReadBlobHead((ushort)0xB102);
                        // Check size
                        if (usBlockLen != MIN_FLOWEDVAR_DATALEN)
                            throw new SrtsCommunicationException("Srts reply with invalid blob data length for TAGFLOW_VAR");

                        uint uiIx = reader.ReadUInt16();
                        uint uiDatatype = reader.ReadUInt16();

                        // Each variable blob holds two 16-bit fields and a fixed 4-byte raw value,
                        // 8 bytes in total.
                        byte[] atTmp = reader.ReadBytes(4u);

                        FlowedVariable flowedvar = new FlowedVariable((int)uiDatatype, atTmp);
                        flowednw.FlowedVars.Add(flowedvar);

                        uiNumFlowedVars++;
                    }
                }

            }
        }


        private SafetyOnlineDevice _sonldev;
               
        /// <summary>
        /// Application variable path min length...
        /// includes index, variable length and one variable path element)
        /// </summary>
        const uint MIN_VARPATH_LENGTH = 2;
        
        /// <summary>
        /// Application min varpath blob length...
        /// includes blob tag, blob length, index, variable length and one variable path element)
        /// </summary>
        internal const uint MINIMUM_VARPATH_LENGTH = 2;
        /// <summary>
        /// Lower bound asserted for a path blob, and the per-block overhead subtracted in
        /// WriteDownload.
        /// </summary>
        const uint MIN_VARPATHBLOB_LENGTH = 12;
        
        internal const uint MAXIMUM_VARPATH_LENGTH = 256;
    }


    /// <summary>
    /// One network decoded from a flow reply; NumFlowedVars is the count announced in the reply,
    /// and ParseFlowValues reads exactly that many variables into FlowedVars.
    /// </summary>
    class FlowedNetwork
    {
        internal FlowedNetwork(int iNwIx, uint uiNumVars, bool bExecuted, bool bComplete)
        {
            _iFlowedNetworkIndex = iNwIx;
            _uiNumFlowedVars = uiNumVars;
            _bNetworkExceuted = bExecuted;
            _bComplete = bComplete;
            _listFlowedVars = new List<FlowedVariable>();
        }

        internal int FlowedNetworkIndex { get { return _iFlowedNetworkIndex; } }
        internal bool NetworkExecuted { get { return _bNetworkExceuted; } }
        internal uint NumFlowedVars { get { return _uiNumFlowedVars; } }
        internal List<FlowedVariable> FlowedVars { get { return _listFlowedVars; } }

        int _iFlowedNetworkIndex = -1;
        uint _uiNumFlowedVars = 0;
        bool _bNetworkExceuted = false;
        bool _bComplete = false;        

        List<FlowedVariable> _listFlowedVars = new List<FlowedVariable>();
    }

    /// <summary>
    /// One flowed variable decoded from a flow reply, holding a 4-byte raw value as read.
    /// </summary>
    class FlowedVariable
    {

        internal FlowedVariable(int ix, byte[] rawvalue)
        {
            _iIx = ix;
            _abyRawValue = rawvalue;
        }

        /// <summary>
        /// Returns a copy of the first typesize bytes; typesize 0 or any value above 4 gives an
        /// empty array, and e.g. 2 gives raw bytes 0 and 1.
        /// </summary>
        internal byte[] GetRawValue(uint typesize)
        {
            if (typesize > 4)
                return new byte[0];

            byte[] abyValue = new byte[typesize];

            for (int j = 0; j < typesize; j++)
                abyValue[j] = _abyRawValue[j];

            return abyValue;
        }

        int _iIx = -1;
        byte[] _abyRawValue = new byte[4];
    }
}
