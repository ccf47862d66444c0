/*
 * Builds the EtherCAT configuration objects for ENI export and reads the master's settings that
 * steer that build. GetMasterSettings and ReadMasterParameter copy connector host parameters into
 * instance fields, so they must run before any code that reads those fields. The FillEcatCmd
 * overloads form a chain in which each variant adds optional fields (Cnt, Requires, validation) on
 * top of one base builder. The FillCycleFrameCmd overloads build cyclic frame commands addressed
 * either by Adp/Ado or by one logical Addr. AddCyclicCmd then packs those commands into frames
 * under a size limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        /// <summary>
        /// Set from host parameters in GetMasterSettings. _bExternalSyncMode is only ever set to
        /// true there and never back to false, so it stays true for the life of this instance once
        /// a sync mode above 0 has been read.
        /// </summary>
        private bool _bUseSyncUnits = false;
        private bool _bMasterUseLRW = false;
        private bool _bExternalSyncMode = false;
        private int _iInputOffset = 0;
        private int _iOutputOffset = 0;
        private int _iOutputOffsetForLrdLrw;
        /// <summary>
        /// Filled by uint.TryParse in GetMasterSettings, which writes 0 if the parameter is present
        /// but not a valid unsigned number.
        /// </summary>
        private uint _uiSyncWindowMonitoring;
        private const int CYC_FRM_OFFSET = 0;
        /// <summary>
        /// Evaluates to 1486 and is the upper bound that AddCyclicCmd checks when it sums command
        /// sizes in a cyclic frame.
        /// </summary>
        private const int ECAT_MAX_PACKET_SIZE = 1500 - 14;
        private const int PROCESS_IMAGE_FIRST_BIT_OFFSET = 0;
        /// <summary>
        /// Unlike the other settings, this comes from EtherCATAdaption and is refreshed on every
        /// GetMasterSettings call, even when the master is null.
        /// </summary>
        private bool _bIncludeFillBitsInENI;
        private bool _bCustomENIExport;
        private bool _bIgnoreManualAdress;
        private bool _bNewMDPConfig;
        private bool _bNewNaming;
        private bool _bENIForSimulation;
        private bool _bIncludeIoLink;

        /// <summary>
        /// Both shifts are derived in GetMasterSettings from a cycle count times _lMasterCycleTime,
        /// so they depend on the cycle time having been read first.
        /// </summary>
        private long _lSync0ShiftOutputs;
        private long _lSync0ShiftInputBased;
        /// <summary>
        /// These three flags decide in CheckMenuEnable whether task mappings must exist before the
        /// menu is enabled.
        /// </summary>
        private bool _bMessagesPerTask;
        private bool _bUseCycleTimes;
        private bool _bCycleTimesInParams;
        private long _lMasterCycleTime;
        private bool _bFirstInputSet;
        private bool _bFirstOutputSet;
        private int _iMailboxOffset;
        private int _iNumberMailboxFMMUSlaves;

        private int _iInputStartOffset;
        private int _iOutputStartOffset;

        private bool _bDCEnable;

        #region static

        /// <summary>
        /// Returns a device only when exactly one node is selected in the primary project and that
        /// node is a device object; returns null for no project, no selection or several selected
        /// nodes.
        /// </summary>
        public static IDeviceObject GetMasterDevice()
        {
            ISVNode[] arrayNodes = APEnvironment.Engine.Projects.PrimaryProject?.SelectedSVNodes;
            if (arrayNodes == null || arrayNodes.Length == 0)
                return null;

            if (arrayNodes.Length > 1)
                return null;

            var objMSReadOnly = APEnvironment.ObjectMgr.GetMetaObjectStub(arrayNodes[0].ProjectHandle, arrayNodes[0].ObjectGuid);
            Debug.Assert(objMSReadOnly != null);
            if (typeof(IDeviceObject).IsAssignableFrom(objMSReadOnly.ObjectType))
            {
                IDeviceObject objDO = ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(arrayNodes[0].ProjectHandle, arrayNodes[0].ObjectGuid).Object);
                // A device counts as a master either by this identification type or, failing that,
                // by having a Host connector on the "Common.Ethercat" interface.
                if (objDO.DeviceIdentification.Type == 64)
                    return objDO;

                foreach (IConnector con in objDO.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.Host && con.Interface == "Common.Ethercat")
                        return objDO;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Overload that adds equality validation and always writes Cnt; it delegates to the
        /// overload that takes an explicit validation type.
        /// </summary>
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
            int iAdo, Object Data, byte[] byValidateData, byte[] byValidateMask, int iTimeout, string stComment, ECatCmdTypeRequires requires,bool bBeforeSlave, int iCnt, int iRetries)
        {
            return FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, byValidateData, byValidateMask, iTimeout, stComment, requires, bBeforeSlave, iCnt, iRetries, ECatCmdTypeValidateType.EQ);
        }
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
            int iAdo, Object Data, byte[] byValidateData, byte[] byValidateMask, int iTimeout, string stComment, ECatCmdTypeRequires requires, bool bBeforeSlave, int iCnt, int iRetries, ECatCmdTypeValidateType validatetype)
        {
            // Cnt is written after the validated command is built, and CntSpecified is set so that
            // XmlSerializer emits it even when iCnt is 0.
            ECatCmdType ecatCmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, byValidateData, byValidateMask, iTimeout, stComment, requires, bBeforeSlave, iRetries, validatetype);
            ecatCmd.Cnt = iCnt;
            ecatCmd.CntSpecified = true;
            return ecatCmd;
        }
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
            int iAdo, Object Data, byte[] byValidateData, byte[] byValidateMask, int iTimeout, string stComment, ECatCmdTypeRequires requires, bool bBeforeSlave, int iRetries)
        {
            return FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, byValidateData, byValidateMask, iTimeout, stComment, requires, bBeforeSlave, iRetries, ECatCmdTypeValidateType.EQ);
        }
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
            int iAdo, Object Data, byte[] byValidateData, byte[] byValidateMask, int iTimeout, string stComment, ECatCmdTypeRequires requires, bool bBeforeSlave, int iRetries, ECatCmdTypeValidateType validatetype)
        {
            // The validation object is attached as Item1. Data and DataMask are set only when
            // non-null, so they keep their defaults otherwise, while Timeout is always written.
            ECatCmdType ecatCmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo,Data, stComment, requires, bBeforeSlave, iRetries);
            ECatCmdTypeValidate ecatValidate = new ECatCmdTypeValidate();
            ecatValidate.Type = validatetype;
            ecatCmd.Item1 = ecatValidate;
            if (byValidateData != null)
                ecatValidate.Data = byValidateData;
            if (byValidateMask != null)
                ecatValidate.DataMask = byValidateMask;
            ecatValidate.Timeout = iTimeout;
            return ecatCmd;
        }
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
            int iAdo, Object Data, string stComment, ECatCmdTypeRequires requires, bool bBeforeSlave, int iCnt, int iRetries)
        {
            ECatCmdType ecatCmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, stComment, requires, bBeforeSlave, iRetries);
            // Unlike the Cnt-writing overloads above, this one writes Cnt only for positive
            // values, so 0 or negative leaves Cnt unspecified in the output.
            if(iCnt>0)
            {
                ecatCmd.Cnt = iCnt;
                ecatCmd.CntSpecified = true;
            }
            return ecatCmd;
        }

        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
            int iAdo, Object Data, string stComment, bool bBeforeSlave, int iCnt, int iRetries)
        {
            ECatCmdType ecatCmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo,Data, stComment, bBeforeSlave, iRetries);
            ecatCmd.Cnt = iCnt;
            ecatCmd.CntSpecified = true;
            return ecatCmd;
        }

        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp, int iAdo, Object Data, string stComment, ECatCmdTypeRequires requires, bool bBeforeSlave, int iRetries)
        {
            // Requires is always marked as specified here. Callers that want no Requires element
            // use the overloads without a requires parameter.
            ECatCmdType ecatCmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, stComment, bBeforeSlave, iRetries);
                ecatCmd.Requires = requires;
                ecatCmd.RequiresSpecified = true;
                return ecatCmd;
        }
        /// <summary>
        /// Base builder that every other FillEcatCmd overload reaches; transitions must not be null
        /// because its Count is read directly.
        /// </summary>
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<TransitionType> transitions, ECatCommands Cmd, int iAdp,
                     int iAdo, Object Data, string stComment, bool bBeforeSlave, int iRetries)
        {
            ECatCmdType ecatCmd = new ECatCmdType();

            ecatCmd.Cmd = (int)Cmd;
            // The transitions are copied into a new array, so later changes to the caller's list
            // do not affect this command.
            ecatCmd.Transition = new TransitionType[transitions.Count]; 
            for(int i = 0; i < transitions.Count; i++)
            ecatCmd.Transition[i] = transitions[i];
            ecatCmd.BeforeSlave = bBeforeSlave;
            // The Specified flag follows the value, so BeforeSlave is emitted only when it is
            // true.
            ecatCmd.BeforeSlaveSpecified = bBeforeSlave;
            ecatCmd.Comment = stComment;
            ecatCmd.Retries = iRetries;
            // -1 is the sentinel for no retry count. Any other value, including 0, is emitted.
            ecatCmd.RetriesSpecified = iRetries != -1;
            // Items and ItemsElementName are parallel arrays: index 0 holds Adp and index 1 holds
            // Ado, and both must stay the same length and order for XML choice serialization.
            ecatCmd.Items = new int[2];
            ecatCmd.Items[0] = iAdp;
            ecatCmd.Items[1] = iAdo;
            ecatCmd.ItemsElementName = new ItemsChoiceType[2];
            ecatCmd.ItemsElementName[0] = ItemsChoiceType.Adp;
            ecatCmd.ItemsElementName[1] = ItemsChoiceType.Ado;
            // Data is stored as an object, so whatever type the caller passes ends up as the
            // command's data element.
            ecatCmd.Item = Data;
            return ecatCmd;
        }
        /// <summary>
        /// Builds a cyclic command addressed by Adp/Ado. The data length is boxed into Item as an
        /// int, and AddCyclicCmd later relies on that when it casts Item back to int to size
        /// frames.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigConfigCyclicFrameCmdState> states, ECatCommands Cmd, int iAdp,
            int iAdo, int iDataLength, string stComment, int iInputOffs, int iOutputOffs)
        {
            EtherCATConfigConfigCyclicFrameCmd cycleFrameCmd = new EtherCATConfigConfigCyclicFrameCmd();
            cycleFrameCmd.Cmd = (int)Cmd;
            cycleFrameCmd.State = new EtherCATConfigConfigCyclicFrameCmdState[states.Count];
            for (int i = 0; i < states.Count; i++ )
                cycleFrameCmd.State[i] = states[i];

            cycleFrameCmd.Comment = stComment;

            cycleFrameCmd.InputOffs = iInputOffs;
            cycleFrameCmd.OutputOffs = iOutputOffs;

            cycleFrameCmd.Item = iDataLength;

            cycleFrameCmd.Items = new int[2];
            cycleFrameCmd.Items[0] = iAdp;
            cycleFrameCmd.Items[1] = iAdo;
            cycleFrameCmd.ItemsElementName = new ItemsChoiceType2[2];
            cycleFrameCmd.ItemsElementName[0] = ItemsChoiceType2.Adp;
            cycleFrameCmd.ItemsElementName[1] = ItemsChoiceType2.Ado;

            return cycleFrameCmd;
        }

        /// <summary>
        /// Same as the Adp/Ado builder above, plus a Cnt value that is always marked specified.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigConfigCyclicFrameCmdState> states, ECatCommands Cmd, int iAdp,
            int iAdo, int iDataLength, string stComment, int iCnt, int iInputsOffs, int iOutputOffs)
        {
            EtherCATConfigConfigCyclicFrameCmd cycleFrameCmd = FillCycleFrameCmd(states, Cmd, iAdp, iAdo, iDataLength, stComment, iInputsOffs, iOutputOffs);
            cycleFrameCmd.Cnt = iCnt;
            cycleFrameCmd.CntSpecified = true;

            return cycleFrameCmd;
        }

        /// <summary>
        /// Logical-address variant with one Addr element instead of Adp/Ado. The uint address is
        /// cast to int, which keeps the bit pattern, so addresses above int.MaxValue are stored as
        /// negative ints.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigConfigCyclicFrameCmdState> states, ECatCommands Cmd, uint uiAddr,
                                    int iDataLength, string stComment, int iInputsOffs, int iOutputOffs)
        {
            EtherCATConfigConfigCyclicFrameCmd cycleFrameCmd = new EtherCATConfigConfigCyclicFrameCmd();
            cycleFrameCmd.Cmd = (int)Cmd;
            cycleFrameCmd.State = new EtherCATConfigConfigCyclicFrameCmdState[states.Count];
            for (int i = 0; i < states.Count; i++)
                cycleFrameCmd.State[i] = states[i];
            cycleFrameCmd.Comment = stComment;
            cycleFrameCmd.Item = iDataLength;
            cycleFrameCmd.InputOffs = iInputsOffs;
            cycleFrameCmd.OutputOffs = iOutputOffs;
            cycleFrameCmd.Items = new int[1];
            cycleFrameCmd.Items[0] = (int)uiAddr;
            cycleFrameCmd.ItemsElementName = new ItemsChoiceType2[1];
            cycleFrameCmd.ItemsElementName[0] = ItemsChoiceType2.Addr;

            return cycleFrameCmd;
        }

        /// <summary>
        /// Adds Cnt and optional copy infos to the logical-address command; a null or empty list
        /// leaves CopyInfos unset.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigConfigCyclicFrameCmdState> states, ECatCommands Cmd, uint uiAddr,
                            int iDataLength, string stComment, int iCnt, int iInputsOffs, int iOutputOffs, List<EthercatCopyInfo> liCopyInfos)
        {
            EtherCATConfigConfigCyclicFrameCmd cycleFrameCmd = FillCycleFrameCmd(states, Cmd, uiAddr, iDataLength, stComment, iInputsOffs, iOutputOffs);
            cycleFrameCmd.Cnt = iCnt;
            cycleFrameCmd.CntSpecified = true;

            if (liCopyInfos != null && liCopyInfos.Count > 0)
            {
                cycleFrameCmd.CopyInfos = new CopyInfosTypeCopyInfo[liCopyInfos.Count];
                for (int i = 0; i < liCopyInfos.Count; i++)
                {
                    // Source and destination offsets arrive in bytes and are written as bit
                    // offsets, while BitSize is passed through unchanged. For example, uiSrcOffset
                    // 3 and uiDstOffset 5 become "24" and "40".
                    cycleFrameCmd.CopyInfos[i] = new CopyInfosTypeCopyInfo
                    {
                        BitSize = liCopyInfos[i].uiBitSize.ToString(),
                        DstBitOffs = (liCopyInfos[i].uiDstOffset * 8).ToString(),
                        SrcBitOffs = (liCopyInfos[i].uiSrcOffset * 8).ToString()
                    };
                }
            }

            return cycleFrameCmd;
        }
        /// <summary>
        /// First-fit packing: the command goes into the first frame with room, and a new frame is
        /// appended to frames only when none has room. frames is changed in place.
        /// </summary>
        private void AddCyclicCmd(EtherCATConfigConfigCyclicFrameCmd command, List<EtherCATConfigConfigCyclicFrame> frames)
        {
            // search in all cyclic frames wether there is space left for another command
            bool bAdded = false;
            EtherCATConfigConfigCyclicFrame existingFrame = null;

            foreach (EtherCATConfigConfigCyclicFrame existingFrame_loopVariable in frames)
            {
                existingFrame = existingFrame_loopVariable;
                int iSize = 0;
                foreach (EtherCATConfigConfigCyclicFrameCmd cmdExist in existingFrame.Cmd)
                {
                    // working counter is not described separately
                    iSize += (int)cmdExist.Item;
                    // Each existing command counts its data length plus a fixed 12 bytes.
                    iSize += 12;
                }
                // The check is strict. A frame holding commands of 100 and 200 bytes has iSize
                // 324, so a 1150-byte command gives 324 + 1150 + 12 = 1486, which is not below
                // 1486, and the command goes to another frame.
                if (iSize + (int)command.Item + 12 < ECAT_MAX_PACKET_SIZE)
                {
                    bAdded = true;
                    break;
                }
            }
            if (!bAdded)
            {
                existingFrame = new EtherCATConfigConfigCyclicFrame();
                frames.Add(existingFrame);
            }

            // The Cmd array is rebuilt with the new command appended last, so existing commands
            // keep their order. A fresh frame has a null Cmd and starts from an empty list.
            List<EtherCATConfigConfigCyclicFrameCmd> list = new List<EtherCATConfigConfigCyclicFrameCmd>();
            if (existingFrame.Cmd != null)
            {
                foreach (EtherCATConfigConfigCyclicFrameCmd cmdExist in existingFrame.Cmd)
                {
                    list.Add(cmdExist);
                }
            }
            list.Add(command);
            existingFrame.Cmd = new EtherCATConfigConfigCyclicFrameCmd[list.Count];
            int i = 0;
            foreach (EtherCATConfigConfigCyclicFrameCmd cmd in list)
            {
                existingFrame.Cmd[i++] = cmd;
            }
        }

        /// <summary>
        /// Resolves the master's host object and returns its task mappings for the driver's
        /// IoApplication. When there is no host, the driver info is not IDriverInfo2, or the
        /// application object does not exist, it returns a new empty list.
        /// </summary>
        internal List<IIOTaskUsage> GetTaskMappings(IDeviceObject master)
        {
            var hostStub = ETCNotification.GetHostStub(master.MetaObject.ProjectHandle, master.MetaObject.ObjectGuid);
            if (hostStub != null)
            {
                var objDO = APEnvironment.ObjectMgr.GetObjectToRead(hostStub.ProjectHandle, hostStub.ObjectGuid).Object as IDeviceObject10;
                if (objDO?.DriverInfo is IDriverInfo2 driverInfo && APEnvironment.ObjectMgr.ExistsObject(hostStub.ProjectHandle, driverInfo.IoApplication))
                {
                    return objDO.GetTaskMappings(driverInfo.IoApplication);
                }
            }
            return new List<IIOTaskUsage>();
        }

        internal bool CheckMenuEnable(IDeviceObject master)
        {
            // Settings are reloaded first because the flags tested next are instance fields that
            // may be stale or unset.
            GetMasterSettings(master);
            // The menu is disabled only in this one combination, when task mappings are also
            // missing. A null list compares as not greater than 0 and so yields false.
            if (_bUseCycleTimes && !_bCycleTimesInParams && _bMessagesPerTask)
            {
                List<IIOTaskUsage> lstTasks = GetTaskMappings(master);
                if (lstTasks?.Count > 0)
                    return true;
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Parameters missing on a connector keep the field's previous value, except _bNewMDPConfig
        /// and _bNewNaming, which are reset to false first. TryParse writes its out field directly,
        /// so a present but unparsable value sets the field to false or 0. With several connectors,
        /// later ones overwrite earlier ones.
        /// </summary>
        private void GetMasterSettings(IDeviceObject master)
        {
            _bIncludeFillBitsInENI = EtherCATAdaption.IncludeFillBitsInENI;

            if (master == null)
                return;

            _bNewMDPConfig = false;
            _bNewNaming = false;

            foreach (IConnector con in master.Connectors)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                {
                    // Any nonzero integer turns auto config on, and an unparsable value counts as
                    // 0.
                    int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value, out int iAutoConfig);
                    _bAutoConfig = (iAutoConfig != 0);
                }

                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USELRW).Value, out _bMasterUseLRW);
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENIIGNOREMANUALADDRESS))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENIIGNOREMANUALADDRESS).Value, out _bIgnoreManualAdress);
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE).Value, out _bMessagesPerTask);
                }
                // The cycle time must be read before the sync offsets below, because both shift
                // values are multiplied by it.
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
                    long.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value, out _lMasterCycleTime);
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCOFFSET))
                {
                    long.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCOFFSET).Value, out long lSync0ShiftOutputCycles); // number of cycles
                    // With 2 cycles and a cycle time of 1000, the shift is 2 × 1000 × -10 =
                    // -20000.
                    _lSync0ShiftOutputs = lSync0ShiftOutputCycles * _lMasterCycleTime * -10; // 100 ns steps
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCOFFSETINPUTS))
                {
                    long.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCOFFSETINPUTS).Value, out long lSync0ShiftInputCycles); // number of cycles
                    _lSync0ShiftInputBased = lSync0ShiftInputCycles * _lMasterCycleTime * -10; // 100 ns steps
                }
                else
                    _lSync0ShiftInputBased = -1 * 100 * _lMasterCycleTime;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENIEXPORTFORSIMULATION))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENIEXPORTFORSIMULATION).Value, out _bENIForSimulation);
                }
                // Simulation export forces manual addresses to be ignored, whatever the parameter
                // said.
                if (_bENIForSimulation)
                    _bIgnoreManualAdress = true;
                // Without auto config, the process image start addresses come from parameters.
                // With auto config they are replaced by fixed values only for simulation export;
                // otherwise they keep their previous values.
                if (!_bAutoConfig)
                {
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEOUTADR))
                        uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEOUTADR).Value, out _uiImageOutStartAddress);
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEINADR))
                        uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEINADR).Value, out _uiImageInStartAddress);
                }
                else
                    if (_bENIForSimulation)
                {
                    _uiImageInStartAddress = 0x2000000;
                    _uiImageOutStartAddress = 0x1000000;
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
                    uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING).Value, out _uiSyncWindowMonitoring);
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USECYCLETIMES))
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USECYCLETIMES).Value, out _bUseCycleTimes);
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIMESINPARAMETERS))
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIMESINPARAMETERS).Value, out _bCycleTimesInParams);
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLESYNCUNITS).Value, out _bUseSyncUnits);
                }

                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
                {
                    uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCMODE).Value, out uint uiSyncMode);
                    if (uiSyncMode > 0)
                    {
                        _bExternalSyncMode = true;
                    }
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CONFIGVERSION))
                {
                    if (uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CONFIGVERSION).Value, out uint uiConfigVersion))
                    {
                        // Only versions at or above this threshold switch on the new MDP
                        // configuration. Lower or unparsable values leave it false as reset above.
                        if (uiConfigVersion >= 0x03050B00)
                        {
                            _bNewMDPConfig = true;
                        }
                    }
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_NEWENINAMING))
                {
                    // Unlike the other flags, this is assigned only when parsing succeeds, so an
                    // invalid value keeps the false set at the start.
                    if (bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_NEWENINAMING).Value, out bool bNewNaming))
                    {
                        _bNewNaming = bNewNaming;
                    }
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENIEXPORTFORIOLINK))
                {
                    bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENIEXPORTFORIOLINK).Value, out _bIncludeIoLink);
                }
            }
        }

        /// <summary>
        /// Both MAC addresses start as new objects, and each double word is overwritten only by a
        /// non-empty parameter. With several connectors, the last non-empty value wins, and an
        /// unparsable value sets that word to 0.
        /// </summary>
        internal void ReadMasterParameter(IDeviceObject master, out MacAddress macSrc, out MacAddress macDest)
        {
            macSrc = new MacAddress();
            macDest = new MacAddress();

            foreach (IConnector con in master.Connectors)
            {
                string val;

                // GetParameter may return null here, and the null-conditional access turns that
                // into a null string, which the IsNullOrEmpty check skips.
                val = con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR1)?.Value;
                if (!string.IsNullOrEmpty(val))
                {
                    uint.TryParse(val, out uint dw);
                    macSrc.FirstDWord = dw;
                }

                val = con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR2)?.Value;
                if (!string.IsNullOrEmpty(val))
                {
                    uint.TryParse(val, out uint dw);
                    macSrc.SecondDWord = dw;
                }

                val = con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST1)?.Value;
                if (!string.IsNullOrEmpty(val))
                {
                    uint.TryParse(val, out uint dw);
                    macDest.FirstDWord = dw;
                }

                val = con.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST2)?.Value;
                if (!string.IsNullOrEmpty(val))
                {
                    uint.TryParse(val, out uint dw);
                    macDest.SecondDWord = dw;
                }
                // Auto config and custom export are also read here, so calling this method updates
                // _bAutoConfig just as GetMasterSettings does.
                if (con.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                {
                    val = con.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value;
                    int.TryParse(val, out int iImageAddressSimulation);
                    _bAutoConfig = (iImageAddressSimulation != 0);
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CUSTOMENIEXPORT))
                {
                    val = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CUSTOMENIEXPORT).Value;
                    bool.TryParse(val, out _bCustomENIExport);
                }
            }
        }
    }
}
