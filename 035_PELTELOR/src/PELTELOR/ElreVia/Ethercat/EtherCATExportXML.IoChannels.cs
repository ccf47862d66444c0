/*
 * Builds the master section of an EtherCAT configuration export and lays out each slave's process
 * data as bit-addressed input and output variables. ExportMasterParameters fills the master info,
 * the optional mailbox-state and EoE blocks and a fixed list of init commands, using counters held
 * on the instance. CollectIoChannels reads mapping counts and task settings from a connector's
 * host parameters. It then walks the input and output parameters and the IO-Link channel groups,
 * threading a running bit size through CollectInput and CollectOutput, which store variables in
 * the slave's Inputs and Outputs dictionaries. Offsets come from the instance-wide image offsets
 * in auto-config mode, or otherwise from the slave's FMMU list plus per-FMMU fill counters that
 * live for one CollectIoChannels call.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using PELTELOR.ElreVia.Core.Application;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Engine;

    // serializing part of 'EtherCATExportXML'
    public partial class EtherCATExportXML
	{
        void ExportMasterParameters(IDeviceObject master, EtherCATConfigClass.EtherCATConfigConfig config)
        {
            // With no master, config.Master is left untouched and no init commands are produced.
            if (master == null)
                return;
            config.Master = new EtherCATConfigClass.EtherCATConfigConfigMaster()
            {
                Info = new EtherCATConfigClass.EtherCATConfigConfigMasterInfo()
                {
                    Name = master.MetaObject.Name,
                },
            };
            // The two-byte EtherType is written in the byte order given here, not through any
            // integer conversion.
            config.Master.Info.EtherType = new byte[2] { 0xa4, 0x88 };
            MacAddress sourceMac, destMac;
            // ReadMasterParameter supplies both addresses; each one that is not IsValid falls back
            // independently to six 0xff bytes, the broadcast address.
            ReadMasterParameter(master, out sourceMac, out destMac);
            if (sourceMac.IsValid)
                config.Master.Info.Source = sourceMac.GetMacAddressArray;
            else
                config.Master.Info.Source = new byte[6] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            if (destMac.IsValid)
                config.Master.Info.Destination = destMac.GetMacAddressArray;
            else
                config.Master.Info.Destination = new byte[6] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

            // MailboxStates is emitted only when at least one slave was counted with a mailbox
            // FMMU; otherwise it stays null and the start address counter is ignored.
            if (_iNumberMailboxFMMUSlaves > 0)
                config.Master.MailboxStates = new EtherCATConfigClass.EtherCATConfigConfigMasterMailboxStates()
                {
                    StartAddr = (int)_uiImageMailboxStartAddress,
                    Count = _iNumberMailboxFMMUSlaves,
                };

            // The EoE block needs a count above one, so a count of exactly one produces no EoE
            // element.
            if (_uiEoeCount > 1)
                config.Master.EoE = new EtherCATConfigClass.EtherCATConfigConfigMasterEoE()
                {
                    MaxMACs = 0,
                    MaxFrames = 120,
                    MaxPorts = (int)_uiEoeCount,
                };

            // Commands are emitted in list order, so the position of each FillEcatCmd call decides
            // its place in the exported init sequence.
            var liCmds = new List<EtherCATConfigClass.ECatCmdType>();
            var ip = new List<EtherCATConfigClass.TransitionType>() { EtherCATConfigClass.TransitionType.IP };
            byte[] data = new byte[2];
            // The same broadcast read is built and appended twice, giving two consecutive list
            // entries.
            EtherCATConfigClass.ECatCmdType cmd = FillEcatCmd(ip, ECatCommands.CMD_BRD, 0x0000, 0x0130, data, "read slave count", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 0);
            liCmds.Add(cmd);
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BRD, 0x0000, 0x0130, data, "read slave count", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 0);
            liCmds.Add(cmd);
            data = new byte[2] { 0x04, 0x00 };
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0200, data, "enable ECAT IRQ", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            data = new byte[2];
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0010, data, "clear configured addresses", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            data = new byte[8];
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0300, data, "clear crc register", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            // Unlike the other commands, which run only on the IP transition, the FMMU clear is
            // attached to five transitions.
            var ipiobsio = new List<EtherCATConfigClass.TransitionType>()
                { EtherCATConfigClass.TransitionType.IP, EtherCATConfigClass.TransitionType.PI, EtherCATConfigClass.TransitionType.BI, EtherCATConfigClass.TransitionType.SI, EtherCATConfigClass.TransitionType.OI };
            // This call passes a numeric argument where the others pass a byte array.
            cmd = FillEcatCmd(ipiobsio, ECatCommands.CMD_BWR, 0x0000, 0x0600, 0x0100, "clear fmmu", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0800, 0x0100, "clear sm", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0910, 0x0020, "clear dc system time", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            data = new byte[1];
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0981, data, "clear dc cycle cfg", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            data = new byte[2] { 0x00, 0x10 };
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0930, data, "reset dc speed", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            data = new byte[2] { 0x00, 0x0c };
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0934, data, "configure dc filter", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);
            data = new byte[1];
            cmd = FillEcatCmd(ip, ECatCommands.CMD_BWR, 0x0000, 0x0103, data, "disable second physical address", EtherCATConfigClass.ECatCmdTypeRequires.cycle, true, 3);
            liCmds.Add(cmd);

            // The array is sized to the list count, so InitCmds holds exactly the commands added
            // above.
            config.Master.InitCmds = new EtherCATConfigClass.ECatCmdType[liCmds.Count];
            liCmds.CopyTo(config.Master.InitCmds);
        }

        /// <summary>
        /// Converts an IEC direct address into a bit offset; 0 is returned both for address zero
        /// and for text that is not a usable direct variable, so callers cannot tell those apart.
        /// </summary>
        private int GetIecBitAdress(string stIecAddress)
        {
            int iIecOffset = 0;
            // A fresh scanner is created for each call, so the method keeps no parsing state
            // between addresses.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIecAddress, false, false, false, false);
            IToken t;
            if (scanner.Match(TokenType.DirectVariable, true, out t) > 0)
            {
                scanner.GetDirectVariable(t, out DirectVariableLocation _, out DirectVariableSize pnSize, out int[] components, out bool bIgnore);
                // An ignored direct variable keeps the offset at 0.
                if (!bIgnore)
                {
                    switch (pnSize)
                    {
                        case DirectVariableSize.BitSize:
                            // Bit addresses use the last two components as byte and bit; if they
                            // end in 2 and 3 the result is 2*8+3 = 19. This case needs at least
                            // two components.
                            iIecOffset = components[components.Length - 2] * 8 + components[components.Length - 1];
                            break;
                        case DirectVariableSize.ByteSize:
                            // For byte, word, double word and long word sizes the last component
                            // is an index counted in that unit, so a word index of 4 gives 4*16 =
                            // 64 bits.
                            iIecOffset = components[components.Length - 1] * 8;
                            break;
                        case DirectVariableSize.WordSize:
                            iIecOffset = components[components.Length - 1] * 16;
                            break;
                        case DirectVariableSize.DWordSize:
                            iIecOffset = components[components.Length - 1] * 32;
                            break;
                        case DirectVariableSize.LWordSize:
                            iIecOffset = components[components.Length - 1] * 64;
                            break;
                        default:
                            break;
                    }
                }
            }
            return iIecOffset;
        }

        /// <summary>
        /// Returns the first PDO that has any entry listing the given channel parameter id,
        /// scanning PDOs and entries in stored order; null when none matches.
        /// </summary>
        private static PDOITEM FindPdoItemForChannel(EthercatSlaveData slavedata, long lId)
        {
            foreach (PDOITEM pdoItem in slavedata.pdoitems)

                foreach (PDOITEMENTRY pdoentry in pdoItem.Entry)
                    if (pdoentry.liChannelParameterId.Contains(lId))
                        return pdoItem;
            return null;
        }

        /// <summary>
        /// Set to an IO-Link channel name only around a single CollectInput or CollectOutput call,
        /// then reset to null.
        /// </summary>
        string OverwriteParamName { get; set; }
        /// <summary>
        /// True only while an IO-Link array channel is collected; CollectInput and CollectOutput
        /// pass it to SetDataType.
        /// </summary>
        bool AsArray { get; set; }

        /// <summary>
        /// The two ref sizes are running bit positions for this slave; the method advances them
        /// past every input and output it lays out, and bHasOffset lets IO-Link groups restart at
        /// zero.
        /// </summary>
        internal void CollectIoChannels(IConnector con, EthercatSlaveData slavedata, bool bUseLrdLrw, ref int iInputBitSize, ref int iOutputBitSize, bool bHasOffset = false)
        {
            // The sizes on entry are kept as the slave's start offsets, which the FMMU-based
            // offset code adds into each variable offset.
            int iStartInputBitOffset = iInputBitSize;
            int iStartOutputBitOffset = iOutputBitSize;
            int iMapInput = 0;
            int iMapOutput = 0;

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
            {
                string strValue = con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value;
                // A missing or unparsable count leaves 0, so no numbered input or output parameter
                // of that kind is processed.
                int.TryParse(strValue, out iMapInput);
            }
            if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
            {
                string strValue = con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value;
                int.TryParse(strValue, out iMapOutput);
            }

            // Bus task and FMMU task settings are read only when cycle times are both used and
            // carried in the parameters.
            if (_bCycleTimesInParams && _bUseCycleTimes)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_BUSTASKGUID))
                {
                    string strValue = con.HostParameterSet.GetParameter(ETCConstants.ETC_BUSTASKGUID).Value;
                    try
                    {
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            // Quotes are stripped before parsing; a malformed GUID is traced and
                            // leaves the previous _guidBusTask value, and each connector that
                            // parses one overwrites the instance field.
                            _guidBusTask = new Guid(strValue.Replace("'", ""));
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUTASKLIST))
                {
                    string stringTaskList = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUTASKLIST).Value;
                    // Expected form is "guid,index;guid,index"; entries without exactly two parts
                    // are skipped, an unparsable index becomes 0, and the first index seen for a
                    // GUID is kept.
                    string[] strTaskEntrys = stringTaskList.Replace("'", "").Split(new char[] { ';' });
                    if (strTaskEntrys.Length != 0)
                    {
                        foreach (string sTaskEntry in strTaskEntrys)
                        {
                            string[] strList = sTaskEntry.Split(new char[] { ',' });
                            if (strList.Length == 2)
                            {
                                try
                                {
                                    var guid = new Guid(strList[0]);
                                    int.TryParse(strList[1], out var idx);
                                    if (!_dictTasks.ContainsKey(guid))
                                        _dictTasks.Add(guid, idx);
                                }
                                catch (Exception ex) { Trace.TraceError(ex.Message); }
                            }
                        }
                    }
                }
                if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUTASKUSAGE))
                {
                    // Each entry is "taskGuid,addr,addr,…"; every address is matched against the
                    // physical start of the slave's FMMUs, and each match is appended to that
                    // task's cyclic FMMU list.
                    string strTasks = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUTASKUSAGE).Value;
                    string[] strEntrys = strTasks.Replace("'", "").Split(new char[] { ';' });
                    if (strEntrys.Length != 0)
                    {
                        foreach (string sTasks in strEntrys)
                        {
                            string[] strList = sTasks.Split(new char[] { ',' });
                            if (strList.Length >= 2)
                            {
                                try
                                {
                                    var taskGuid = new Guid(strList[0]);
                                    for (int i = 1; i < strList.Length; i++)
                                    {
                                        uint startAdr;
                                        // An unparsable address becomes 0 and so matches an FMMU
                                        // whose physical start is 0; a repeated address appends
                                        // the same FMMU again.
                                        uint.TryParse(strList[i], out startAdr);
                                        foreach (ETCStructMMUChannel fmmu in slavedata.liFMMUS)
                                        {
                                            if (fmmu.uiPhysStartAdr == startAdr)
                                            {
                                                if (!slavedata.dictCyclicFmmu.ContainsKey(taskGuid))
                                                {
                                                    slavedata.dictCyclicFmmu.Add(taskGuid,
                                                        new List<ETCStructMMUChannel>());
                                                }
                                                slavedata?.dictCyclicFmmu[taskGuid]?.Add(fmmu);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A bad GUID abandons only the current entry; later entries
                                    // are still processed.
                                    Trace.TraceError(ex.Message);
                                }
                            }
                        }
                    }


                }
            }
            // Fallback for modular slaves with no mapping counts: when the first numbered input or
            // output parameter exists, every PDO entry becomes a variable directly.
            if (iMapInput == 0 && iMapOutput == 0 && slavedata.bIsModularSlave == true)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + 1) || con.HostParameterSet.Contains(ETCConstants.ETC_OUT + 1))
                {
                    foreach (PDOITEM pdoItem in slavedata.pdoitems)
                    {
                        // Only PDOs not overwritten by a module and assigned a sync manager (iSm
                        // >= 0) are used; RX entries become outputs and TX entries inputs.
                        if (!pdoItem.bOverwrittenByModule && pdoItem.iSm >= 0)
                        {
                            foreach (PDOITEMENTRY pdoentry in pdoItem.Entry)
                            {
                                switch (pdoItem.Type)
                                {
                                    case PDOTYPE.RX:
                                        {
                                            var newOutput = new EthercatInOutput();
                                            // Offsets here are image offset plus running size,
                                            // with no byte alignment, and names are the device
                                            // name and the entry name joined by a dot.
                                            newOutput.iBitOffs = _iOutputOffset + iOutputBitSize;
                                            newOutput.stName = con.GetDeviceObject().MetaObject.Name + "." + pdoentry.sName;
                                            newOutput.iBitSize = (int)pdoentry.uiSize;
                                            newOutput.stDataType = pdoentry.sDataType;
                                            // Entries are stored by Key, so a later entry with the
                                            // same key replaces an earlier one.
                                            slavedata.Outputs[newOutput.Key] = newOutput;
                                            iOutputBitSize = iOutputBitSize + newOutput.iBitSize;
                                        }
                                        break;
                                    case PDOTYPE.TX:
                                        {
                                            var newInput = new EthercatInOutput();
                                            newInput.iBitOffs = _iInputOffset + iInputBitSize;
                                            newInput.stName = con.GetDeviceObject().MetaObject.Name + "." + pdoentry.sName;
                                            newInput.iBitSize = (int)pdoentry.uiSize;
                                            newInput.stDataType = pdoentry.sDataType;
                                            slavedata.Inputs[newInput.Key] = newInput;
                                            iInputBitSize = iInputBitSize + newInput.iBitSize;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // Pre-pass: each byte-sized input parameter rounds the running size and the input
            // image offset up to a byte boundary, so 13 becomes 16 and 16 stays 16. The rounding
            // itself changes nothing once a value is aligned.
            for (int i = 0; i < iMapInput; i++)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1) && con.HostParameterSet.GetParameter(ETCConstants.ETC_INP + i + 1).GetBitSize() % 8 == 0)
                {
                    iInputBitSize = ((iInputBitSize + 7) / 8) * 8;
                    _iInputOffset = ((_iInputOffset + 7) / 8) * 8;
                    CalcOffsetForLRW(bUseLrdLrw);
                }
            }

            // Tracks how many bits are already used in each input FMMU; it is shared by all input
            // variables of this connector, IO-Link channels included.
            Dictionary<ETCStructMMUChannel, uint> liDictFMMUInputs = new Dictionary<ETCStructMMUChannel, uint>();
            for (int i = 0; i < iMapInput; i++)
            {
                IParameter param;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1))
                {
                    param = con.HostParameterSet.GetParameter(ETCConstants.ETC_INP + i + 1);
                    int iBitSize = (int)param.GetBitSize();
                    // Without master LRW and with auto config, a manual IEC address on the first
                    // mapped input replaces the input image offset, so an address ending in 2 and
                    // 3 sets it to bit 19.
                    if (!_bMasterUseLRW && _bAutoConfig && i == 0 && !param.IoMapping.AutomaticIecAddress && !_bIgnoreManualAdress)
                        _iInputOffset = GetIecBitAdress(param.IoMapping.IecAddress);

                    // The returned size feeds the next parameter, so parameters are laid out back
                    // to back in numbering order.
                    iInputBitSize = CollectInput(slavedata, liDictFMMUInputs, bUseLrdLrw, iInputBitSize, iStartInputBitOffset, param, iBitSize);
                }
            }

            #region IOLink
            if (slavedata.dictIoLinkChannels.Count > 0)
            {
                // congfigdata without offset when this IoLink Module is in first Postition
                if (bHasOffset && CheckIoLinkFirstModule(slavedata, PDOTYPE.TX) == 0)
                {
                    iInputBitSize = 0;
                    iStartInputBitOffset = 0;
                }

                // Start bit of the current IO-Link channel group; channel positions are measured
                // from it.
                int PosInpNext = iInputBitSize;  // reference to start offset, can not use iInputBitSize, because iInputBitSize added up over Channels 
                foreach (KeyValuePair<Guid, LDictionary<IoLinkProcessData, IParameter>> kvPair in slavedata.dictIoLinkChannels)
                {
                    int iBitSizeChannelPd = 0;
                    foreach (KeyValuePair<IoLinkProcessData, IParameter> itCh in kvPair.Value)
                    {
                        if (itCh.Value.ChannelType == ChannelType.INPUT)
                        {
                            // The group advance is the TotalLength of the last input entry seen in
                            // the group; a group with no input entries advances by 0.
                            iBitSizeChannelPd = itCh.Key.TotalLength;
                            // An array channel is collected once at the group start with the full
                            // TotalLength, and the remaining entries of that group are skipped by
                            // the break.
                            if (itCh.Key.AsArray)
                            {
                                AsArray = true;
                                iInputBitSize = PosInpNext;
                                CollectInput(slavedata, liDictFMMUInputs, bUseLrdLrw, iInputBitSize, iStartInputBitOffset, itCh.Value, iBitSizeChannelPd);
                                AsArray = false;
                                break;
                            }
                            // Each channel sits at group start plus its own EtherCAT bit offset:
                            // with a group at 32 and channels at offsets 0 (4 bits) and 8 (6
                            // bits), the variables cover bits 32–35 and 40–45.
                            iInputBitSize = PosInpNext + itCh.Key.BitOffsetEtherCAT;
                            OverwriteParamName = itCh.Key.Name;
                            CollectInput(slavedata, liDictFMMUInputs, bUseLrdLrw, iInputBitSize, iStartInputBitOffset, itCh.Value, itCh.Key.BitLength);//write all channel bits(not total because channels can be not adjusted; e.g 0..3; 8..13; fill not added)
                            OverwriteParamName = null;
                        }
                    }
                    PosInpNext += iBitSizeChannelPd;
                }
                // The running input size ends at the end of the last group, not at the end of the
                // last channel collected.
                iInputBitSize = PosInpNext;
            }
            #endregion

            for (int i = 0; i < iMapOutput; i++)
            {
                // Same byte-alignment pre-pass as for inputs, except that the LRD/LRW output
                // offset is aligned as well.
                if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1) && con.HostParameterSet.GetParameter(ETCConstants.ETC_OUT + i + 1).GetBitSize() % 8 == 0)
                {
                    iOutputBitSize = ((iOutputBitSize + 7) / 8) * 8;
                    _iOutputOffset = ((_iOutputOffset + 7) / 8) * 8;
                    _iOutputOffsetForLrdLrw = ((_iOutputOffsetForLrdLrw + 7) / 8) * 8;
                    CalcOffsetForLRW(bUseLrdLrw);
                }
            }

            // Per-FMMU used-bit counters for outputs, kept separate from the input counters.
            Dictionary<ETCStructMMUChannel, uint> liDictFMMUOutputs = new Dictionary<ETCStructMMUChannel, uint>();
            for (int i = 0; i < iMapOutput; i++)
            {
                IParameter param;
                if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1))
                {
                    param = con.HostParameterSet.GetParameter(ETCConstants.ETC_OUT + i + 1);
                    int iBitSize = (int)param.GetBitSize();
                    // As for inputs, a manual IEC address on the first mapped output replaces the
                    // output image offset when auto config is on and master LRW is off.
                    if (!_bMasterUseLRW && _bAutoConfig && i == 0 && !param.IoMapping.AutomaticIecAddress && !_bIgnoreManualAdress)
                        _iOutputOffset = GetIecBitAdress(param.IoMapping.IecAddress);

                    iOutputBitSize = CollectOutput(slavedata, liDictFMMUOutputs, bUseLrdLrw, iOutputBitSize, iStartOutputBitOffset, param, iBitSize);
                }
            }

            #region IOLink
            if (slavedata.dictIoLinkChannels.Count > 0)
            {
                // congfigdata without offset when this IoLink Module is in first Postition
                if (bHasOffset && CheckIoLinkFirstModule(slavedata, PDOTYPE.RX) == 0)
                {
                    iOutputBitSize = 0;
                    iStartOutputBitOffset = 0;   // Outputs
                }

                int PosOutNext = iOutputBitSize;  // reference to start offset, can not use iOutputBitSize, because iOutputBitSize added up over Channels 
                foreach (KeyValuePair<Guid, LDictionary<IoLinkProcessData, IParameter>> kvPair in slavedata.dictIoLinkChannels)
                {
                    int iBitSizeChannelPd = 0;
                    foreach (KeyValuePair<IoLinkProcessData, IParameter> itCh in kvPair.Value)
                    {
                        if (itCh.Value.ChannelType == ChannelType.OUTPUT)
                        {
                            // Output groups advance by the TotalLength of their last output entry;
                            // array channels and per-channel offsets behave as for inputs.
                            iBitSizeChannelPd = itCh.Key.TotalLength;
                            if (itCh.Key.AsArray)
                            {
                                AsArray = true;
                                iOutputBitSize = PosOutNext;
                                CollectOutput(slavedata, liDictFMMUOutputs, bUseLrdLrw, iOutputBitSize, iStartOutputBitOffset, itCh.Value, iBitSizeChannelPd);
                                AsArray = false;
                                break;
                            }
                            iOutputBitSize = PosOutNext + itCh.Key.BitOffsetEtherCAT;
                            OverwriteParamName = itCh.Key.Name;
                            CollectOutput(slavedata, liDictFMMUOutputs, bUseLrdLrw, iOutputBitSize, iStartOutputBitOffset, itCh.Value, itCh.Key.BitLength);//write all channel bits(not total because channels can be not adjusted; e.g 0..3; 8..13; fill not added)
                            OverwriteParamName = null;
                        }
                    }
                    PosOutNext += iBitSizeChannelPd;
                }
                // The caller's output size is left at the end of the last IO-Link output group.
                iOutputBitSize = PosOutNext;
            }
            #endregion
          }

        /// <summary>
        /// Returns the position, among PDOs of the given type, of the last one both defined and
        /// flagged as overwritten by a module, after ordering PDOs by sync manager and then index.
        /// With TX PDOs A, B (overwritten), C it returns 1; with none overwritten it returns 0.
        /// </summary>
        private static int CheckIoLinkFirstModule(EthercatSlaveData slavedata, PDOTYPE pdoTyp)
        {
            SortedList<uint, PDOITEM> _sort = new SortedList<uint, PDOITEM>();
            foreach (PDOITEM itPdo in slavedata.pdoitems)  // sorted by sm, index
                _sort.Add((uint)((itPdo.iSm & 0xff) << 16) | itPdo.uiIndex, itPdo);

            int iOffset = 0;
            int iIoCounter = 0;
            foreach (PDOITEM itPdo in _sort.Values)
            {
                if (itPdo.Type == pdoTyp)
                {
                    if (itPdo.bOverwrittenByModuleDefined && itPdo.bOverwrittenByModule)
                    {
                        iOffset = iIoCounter;
                    }
                    iIoCounter++;
                }
            }
            return iOffset;
        }

        /// <summary>
        /// Add Output to IMage 
        /// </summary>
        /// <param name="slavedata"></param>
        /// <param name="liDictFMMUOutputs"></param>
        /// <param name="bUseLrdLrw"></param>
        /// <param name="iOutputBitSize"></param>
        /// <param name="iStartOutputBitOffset"></param>
        /// <param name="param"></param>
        /// <param name="iBitSize"></param>
        /// <returns></returns>
        private int CollectOutput(EthercatSlaveData slavedata, Dictionary<ETCStructMMUChannel, uint> liDictFMMUOutputs, bool bUseLrdLrw, int iOutputBitSize, int iStartOutputBitOffset, IParameter param, int iBitSize)
        {
            // when the module is fixed by the task, cyclic the message per task must be calculated and in the init the calculated messages
            CollectMessagePerTaskOutout(slavedata, iOutputBitSize, param, iBitSize);

            // Without master LRW, the output image offset at the first output ever collected is
            // kept as the output start offset; later calls leave it unchanged.
            if (!_bFirstOutputSet && !_bMasterUseLRW)
            {
                _bFirstOutputSet = true;
                _iOutputStartOffset = _iOutputOffset;
            }

            // Byte-multiple sizes start on a byte boundary: with a running size of 5 and an 8-bit
            // parameter, the variable goes at bit 8 and 16 is returned.
            if ((iBitSize % 8) == 0)
            {
                iOutputBitSize = ((iOutputBitSize + 7) / 8) * 8;
                _iOutputOffset = ((_iOutputOffset + 7) / 8) * 8;
                _iOutputOffsetForLrdLrw = ((_iOutputOffsetForLrdLrw + 7) / 8) * 8;
                CalcOffsetForLRW(bUseLrdLrw);
            }

            // AccessRight == 0, then element has name=="XXXXXXXX" but not visible
            if (_bIncludeFillBitsInENI || !(param.VisibleName == "---" || param.VisibleName == "" || param.GetAccessRight(false) == AccessRight.None))
            {
                var newInOutput = new EthercatInOutput();
                newInOutput.iBitSize = iBitSize;

                SetVariableName(slavedata, param, newInOutput);
                SetDataType(slavedata, param, newInOutput, AsArray);

                if (!_bAutoConfig)
                {
                    SetVariableBitOffsetNoAutoConfigOutput(slavedata, iOutputBitSize, iStartOutputBitOffset, liDictFMMUOutputs, iBitSize, newInOutput);
                }
                else
                {
                    // In auto-config mode the offset is simply the current output image offset
                    // plus the slave-local running position.
                    newInOutput.iBitOffs = _iOutputOffset + iOutputBitSize;
                }

                iOutputBitSize = iOutputBitSize + iBitSize;
                // Stored by Key, so a repeated key replaces the earlier output.
                slavedata.Outputs[newInOutput.Key] = newInOutput;
            }
            else
            {
                iOutputBitSize = iOutputBitSize + iBitSize;
            }

            return iOutputBitSize;
        }

        /// <summary>
        /// Finds the write FMMU whose slave-local bit window holds the variable, converts it to an
        /// image offset and advances that FMMU's used-bit counter; if none fits, it uses the first
        /// write FMMU.
        /// </summary>
        private void SetVariableBitOffsetNoAutoConfigOutput(EthercatSlaveData slaveData, int iOutputBitSize, int iStartOutputBitOffset, Dictionary<ETCStructMMUChannel, uint> liDictFMMUOutputs, int iBitSize, EthercatInOutput newVariable)
        {
            uint uiBitOffset = 0;
            foreach (ETCStructMMUChannel itStruct in slaveData.liFMMUS)
            {
                if (itStruct.byAccess == (byte)EthercatAccess.Write && itStruct.uiLength > 0)
                {
                    // Windows are numbered cumulatively over write FMMUs with nonzero length; a
                    // 2-byte FMMU with start bit 0 and end bit 7 covers bits 0 up to 16, and the
                    // next one starts at 16.
                    uint uiStartBit = uiBitOffset + itStruct.byStartBit;
                    uint uiEndBit = uiStartBit + ((itStruct.uiLength - 1) * 8) + itStruct.byEndBit - itStruct.byStartBit + 1;
                    // The whole variable must fit inside one window; one that crosses a window
                    // boundary falls through to the fallback loop.
                    if (iOutputBitSize >= uiStartBit && iOutputBitSize + iBitSize <= uiEndBit)
                    {
                        uint iBitOffs;
                        liDictFMMUOutputs.TryGetValue(itStruct, out iBitOffs);
                        // Image offset = FMMU global start minus image output start in bits, plus
                        // the FMMU start bit, the bits already used in that FMMU, and the slave
                        // start offset less the window start.
                        newVariable.iBitOffs = (int)((itStruct.dwGlobStartAdr - _uiImageOutStartAddress) * 8 + itStruct.byStartBit + iBitOffs + (iStartOutputBitOffset - uiStartBit));
                        // The counter makes the next variable mapped to this FMMU follow directly
                        // after this one.
                        liDictFMMUOutputs[itStruct] = iBitOffs + (uint)iBitSize;
                        return;
                    }
                    uiBitOffset = uiEndBit;
                }
            }
            // Fallback takes the first write FMMU, even one of zero length; with no write FMMU at
            // all the variable's offset is not set here.
            foreach (ETCStructMMUChannel itStruct in slaveData.liFMMUS)
            {
                if (itStruct.byAccess == (byte)EthercatAccess.Write)
                {
                    uint iBitOffs;
                    liDictFMMUOutputs.TryGetValue(itStruct, out iBitOffs);
                    newVariable.iBitOffs = (int)((itStruct.dwGlobStartAdr - _uiImageOutStartAddress) * 8 + itStruct.byStartBit + iBitOffs + iStartOutputBitOffset);
                    liDictFMMUOutputs[itStruct] = iBitOffs + (uint)iBitSize;
                    return;
                }
            }
        }

        /// <summary>
        /// Add Input to IMage
        /// </summary>
        /// <param name="slavedata"></param>
        /// <param name="liDictFMMUInputs"></param>
        /// <param name="bUseLrdLrw"></param>
        /// <param name="iInputBitSize"></param>
        /// <param name="iStartInputBitOffset"></param>
        /// <param name="param"></param>
        /// <param name="iBitSize"></param>
        /// <returns></returns>
        private int CollectInput(EthercatSlaveData slavedata, Dictionary<ETCStructMMUChannel, uint> liDictFMMUInputs, bool bUseLrdLrw, int iInputBitSize, int iStartInputBitOffset, IParameter param, int iBitSize)
        {
            // when the module is fixed by the task, cyclic the message per task must be calculated and in the init the calculated messages
            CollectMessagePerTaskInput(slavedata, iInputBitSize, param, iBitSize);

            if (!_bFirstInputSet && !_bMasterUseLRW)
            {
                _bFirstInputSet = true;
                _iInputStartOffset = _iInputOffset;
            }

            if ((iBitSize % 8) == 0)
            {
                iInputBitSize = ((iInputBitSize + 7) / 8) * 8;
                _iInputOffset = ((_iInputOffset + 7) / 8) * 8;
                CalcOffsetForLRW(bUseLrdLrw);
            }

            // AccessRight == 0, then element has name=="-----" but not visible
            if (_bIncludeFillBitsInENI || !(param.VisibleName == "---" || param.VisibleName == "" || param.GetAccessRight(false) == AccessRight.None))
            {
                var newInput = new EthercatInOutput();
                newInput.iBitSize = iBitSize;

                SetVariableName(slavedata, param, newInput);
                SetDataType(slavedata, param, newInput, AsArray);

                if (!_bAutoConfig)
                {
                    SetVariableBitOffsetNoAutoConfigInput(slavedata, bUseLrdLrw, iInputBitSize, iStartInputBitOffset, liDictFMMUInputs, iBitSize, newInput);
                }
                else
                {
                    newInput.iBitOffs = _iInputOffset + iInputBitSize;
                }

                iInputBitSize += iBitSize;
                slavedata.Inputs[newInput.Key] = newInput;
            }
            else
            {
                iInputBitSize = iInputBitSize + iBitSize;
            }

            return iInputBitSize;
        }

        /// <summary>
        /// Input counterpart of the output search; it also skips FMMUs whose global start lies
        /// below the input image start.
        /// </summary>
        private void SetVariableBitOffsetNoAutoConfigInput(EthercatSlaveData slaveData, bool bUseLrdLrw, int iInputBitSize, int iStartInputBitOffset, Dictionary<ETCStructMMUChannel, uint> liDictFMMUInputs, int iBitSize, EthercatInOutput newVariable)
        {
            uint uiBitOffset = 0;
            foreach (ETCStructMMUChannel itStruct in slaveData.liFMMUS)
            {
                if (itStruct.byAccess == (byte)EthercatAccess.Read && itStruct.dwGlobStartAdr >= _uiImageInStartAddress && itStruct.uiLength > 0)
                {
                    uint uiStartBit = uiBitOffset + itStruct.byStartBit;
                    uint uiEndBit = uiStartBit + ((itStruct.uiLength - 1) * 8) + itStruct.byEndBit - itStruct.byStartBit + 1;
                    if (iInputBitSize >= uiStartBit && iInputBitSize + iBitSize <= uiEndBit)
                    {
                        uint iOffsetBit;
                        liDictFMMUInputs.TryGetValue(itStruct, out iOffsetBit);
                        // When the master uses LRW and LRD/LRW is not used for this slave, input
                        // offsets are measured from the output image start instead of the input
                        // image start.
                        if (!_bMasterUseLRW || bUseLrdLrw)
                        {
                            newVariable.iBitOffs = (int)((itStruct.dwGlobStartAdr - _uiImageInStartAddress) * 8 + itStruct.byStartBit + iOffsetBit + (iStartInputBitOffset - uiStartBit));
                        }
                        else
                        {
                            newVariable.iBitOffs = (int)((itStruct.dwGlobStartAdr - _uiImageOutStartAddress) * 8 + itStruct.byStartBit + iOffsetBit + (iStartInputBitOffset - uiStartBit));
                        }

                        // Advances the used-bit count of the chosen input FMMU so that the next
                        // input placed in it follows this one.
                        liDictFMMUInputs[itStruct] = iOffsetBit + (uint)iBitSize;
                        return;
                    }
                    // next search...
                    uiBitOffset = uiEndBit;
                }
            }

            // No input window held the whole variable, so the first qualifying read FMMU is used
            // instead.
            SetVariableBitOffsetNoAutoConfigInput2(slaveData, bUseLrdLrw, iStartInputBitOffset, liDictFMMUInputs, iBitSize, newVariable);
        }

        // unoptimized: use first input Struct, where (itStruct.dwGlobStartAdr >= _uiImageInStartAddress)
        private void SetVariableBitOffsetNoAutoConfigInput2(EthercatSlaveData slaveData, bool bUseLrdLrw, int iStartInputBitOffset, Dictionary<ETCStructMMUChannel, uint> liDictFMMUInputs, int iBitSize, EthercatInOutput newVariable)
        {
            // Takes the first read FMMU at or above the input image start, whatever its length; if
            // there is none, the variable's offset is left unset.
            foreach (ETCStructMMUChannel itStruct in slaveData.liFMMUS)
            {
                if (itStruct.byAccess == (byte)EthercatAccess.Read && itStruct.dwGlobStartAdr >= _uiImageInStartAddress)
                {
                    uint iBitOffs;
                    liDictFMMUInputs.TryGetValue(itStruct, out iBitOffs);
                    if (!_bMasterUseLRW || bUseLrdLrw)
                    {
                        newVariable.iBitOffs = (int)((itStruct.dwGlobStartAdr - _uiImageInStartAddress) * 8 + itStruct.byStartBit + iBitOffs + iStartInputBitOffset);
                    }
                    else
                    {
                        newVariable.iBitOffs = (int)((itStruct.dwGlobStartAdr - _uiImageOutStartAddress) * 8 + itStruct.byStartBit + iBitOffs + iStartInputBitOffset);
                    }
                    liDictFMMUInputs[itStruct] = iBitOffs + (uint)iBitSize;
                    return;
                }
            }
        }

        /// <summary>
        /// Runs only when messages per task are on, cycle times are used but not taken from
        /// parameters, and a task list exists.
        /// </summary>
        private void CollectMessagePerTaskOutout(EthercatSlaveData slavedata, int iBitOffset, IParameter param, int iBitSize)
        {
            if (!_bMessagesPerTask || !_bUseCycleTimes || _bCycleTimesInParams || _liTasks == null)
                return;

            List<IIOTaskUsage>.Enumerator enumerator = _liTasks.GetEnumerator();
            // Every task usage bound to this parameter is processed, and each one restarts the
            // start bit at 0.
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Parameter.Id == param.Id)
                {
                    uint _startBit = 0;
                    foreach (ETCStructMMUChannel itStruct in slavedata.liFMMUS)
                    {
                        if (itStruct.byAccess == (byte)EthercatAccess.Write && itStruct.uiLength > 0)
                        {
                            // The start bit is threaded through AddMessagePerTask across the
                            // slave's write FMMUs of nonzero length, in list order.
                            _startBit = AddMessagePerTask(slavedata, iBitOffset, iBitSize, enumerator.Current, _startBit, itStruct);
                        }
                    }
                }
            }
        }
    }
}
