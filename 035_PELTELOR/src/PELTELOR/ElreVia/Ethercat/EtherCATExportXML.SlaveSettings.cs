/*
 * Builds the per-slave part of the EtherCAT configuration export. It lays out the slaves'
 * process-data bit offsets and creates CoE (SDO) and SoE (IDN) init commands with raw byte
 * payloads. GetAllSlaveSettings finds the master's host connector and collects the slaves into a
 * sorted map. It then makes layout passes, each starting with ResetSlaveData and calling
 * GetSlaveSettings per slave, until the auto-configured image start addresses stop moving;
 * afterwards it links each slave's data entry to the index of its last slave. GetValueAsByteArray
 * turns a value string into little-endian bytes, and GetTaskCycleTime reads a task's kind,
 * priority and interval.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.EthercatModularDevice;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.Serialization;

    public partial class EtherCATExportXML
    {
        #region " LRW-Flags "
        /// <summary>
        /// The ethercat master uses lrw. For offset calculation regarding the LRW addressing mode
        /// </summary>
        /// <param name="bUseLrdLrw"> </param>
        internal void CalcOffsetForLRW(bool bUseLrdLrw)
        {
            // if master uses LRW: put inputs and outputs in one memory area
            // probably for old firmware versions cause the LRW is deprecated
            if (_bMasterUseLRW && false == bUseLrdLrw)
            {
                // Only when the master uses LRW and the LRD/LRW flag is false: both offsets are
                // raised to the larger one, so inputs and outputs continue from a common point,
                // e.g. input 40 and output 24 both become 40.
                if (_iInputOffset > _iOutputOffset)
                {
                    _iOutputOffset = _iInputOffset;
                }
                else
                {
                    _iInputOffset = _iOutputOffset;
                }
            }
        }

        /// <summary>
        /// Add SDO command
        /// </summary>
        /// <param name="iIndex"> </param>
        /// <param name="iSubIndex"> </param>
        /// <param name="iSize"> </param>
        /// <param name="stName"> </param>
        /// <param name="stValue"> </param>
        /// <param name="stDataType"> </param>
        /// <param name="iTimeout"> </param>
        /// <param name="stTransition"> </param>
        /// <param name="bCompleteAccess"> </param>
        private EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxCoEInitCmd AddSDOCmd(int iIndex, int iSubIndex, int iSize, string stName, string stValue, string stDataType, int iTimeout, string stTransition, bool bCompleteAccess)
        {
            // Data and Transition are filled in below, after the value string has been converted.
            EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxCoEInitCmd newInitCmd = new EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxCoEInitCmd
            {
                Index = iIndex,
                SubIndex = iSubIndex,
                Comment = stName,
                Timeout = iTimeout,
                Ccs = 1
            };

            // set values
            uint uiByteAnz = (uint)iSize / 8;
            // The size is in bits and is divided down to whole bytes, so 12 bits gives 1 byte and
            // any size under 8 gives an empty buffer.
            byte[] byData = new byte[uiByteAnz];
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // The check ignores case, so any data type whose name contains "array" takes the
            // comma-list path even without complete access.
            var bIsArray = stDataType.ToLowerInvariant().Contains("array");
            if (bCompleteAccess || bIsArray)
            {
                // For an array type without complete access both flags stay false, and the XML
                // serializer then leaves CompleteAccess out of the output.
                newInitCmd.CompleteAccess = bCompleteAccess;
                newInitCmd.CompleteAccessSpecified = bCompleteAccess;

                char[] cDelimiter = { ',' };
                // Each comma-separated item becomes exactly one byte; items beyond the buffer are
                // dropped and missing ones leave zeros, e.g. "1,2,3" for 16 bits gives bytes 1 and
                // 2.
                string[] stValues = stValue.Split(cDelimiter);

                for (int i = 0; i < stValues.Length; i++)
                {
                    if (byData.Length > i)
                    {
                        ConvertHelper.ConvertToByte(conv, stValues[i], out byData[i]);
                    }
                }
            }
            else
            {
                // The returned array replaces the preallocated buffer, so its length is whatever
                // GetValueAsByteArray produces.
                byData = this.GetValueAsByteArray(stDataType, stValue, uiByteAnz);
            }

            newInitCmd.Data = byData;

            EtherCATConfigClass.TransitionType[] _transition = new EtherCATConfigClass.TransitionType[1];
            // Only "SO", "SP", "OP" and "OS" map directly; any other string, including null, falls
            // to PS.
            switch (stTransition)
            {
                case "SO":
                    _transition[0] = EtherCATConfigClass.TransitionType.SO;
                    break;

                case "SP":
                    _transition[0] = EtherCATConfigClass.TransitionType.SP;
                    break;

                case "OP":
                    _transition[0] = EtherCATConfigClass.TransitionType.OP;
                    break;

                case "OS":
                    _transition[0] = EtherCATConfigClass.TransitionType.OS;
                    break;

                default:
                    _transition[0] = EtherCATConfigClass.TransitionType.PS;
                    break;
            }
            newInitCmd.Transition = _transition;
            return newInitCmd;
        }

        /// <summary>
        /// Add IDN command.
        /// </summary>
        /// <param name="sdoItem"> </param>
        /// <param name="iTimeout"> </param>
        private EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmd AddIdnCmd(SDOITEM sdoItem, int iTimeout)
        {
            // IDN is taken from the item's index and DriveNo from its Sercos channel; the payload
            // and transition are set below exactly as for SDO commands.
            EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmd newInitCmd = new EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmd
            {
                IDN = (int)sdoItem.uiIndex,
                Comment = sdoItem.sName,
                Timeout = iTimeout,
                OpCode = 3, //Write Access with response
                DriveNo = sdoItem.iSercosChannel,   // set Sercos channel
                Elements = 64,    //0100 0000
                Attribute = 0 //0000 0000
            };

            // set values
            uint uiByteAnz = (uint)(sdoItem.uiSize / 8);
            // Same bit-to-byte rounding down as in AddSDOCmd, using the item's size.
            byte[] byData = new byte[uiByteAnz];
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Unlike AddSDOCmd, only the complete-access flag selects the comma-list path; an
            // array data type alone does not, and no complete-access flag is written to the SoE
            // command.
            if (sdoItem.bCompleteAccess)
            {
                char[] cDelimiter = { ',' };
                string[] stValues = sdoItem.sValue.Split(cDelimiter);

                for (int i = 0; i < stValues.Length; i++)
                {
                    if (byData.Length > i)
                    {
                        ConvertHelper.ConvertToByte(conv, stValues[i], out byData[i]);
                    }
                }
            }
            else
            {
                byData = this.GetValueAsByteArray(sdoItem.sDataType, sdoItem.sValue, uiByteAnz);
            }
            newInitCmd.Data = byData;

            // Mirrors the SDO transition mapping with the SoE-specific enum, again with PS as the
            // fallback.
            EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition[] _transition = new EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition[1];
            switch (sdoItem.sTransition)
            {
                case "SO":
                    _transition[0] = EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition.SO;
                    break;

                case "SP":
                    _transition[0] = EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition.SP;
                    break;

                case "OP":
                    _transition[0] = EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition.OP;
                    break;

                case "OS":
                    _transition[0] = EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition.OS;
                    break;

                default:
                    _transition[0] = EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxSoEInitCmdTransition.PS;
                    break;
            }

            newInitCmd.Transition = _transition;

            return newInitCmd;
        }
        #endregion

        #region "init/clear helper"
        /// <summary>
        /// Has two paths. With both a data type and a value, the value is parsed as an IEC literal
        /// and converted to raw little-endian bytes for the parsed type. Otherwise the value is
        /// read as an unsigned integer and split into uiNumberBytes bytes. On a conversion error
        /// the zero-filled buffer of uiNumberBytes is returned.
        /// </summary>
        internal byte[] GetValueAsByteArray(string stDataType, string stValue, uint uiNumberBytes)
        {
            byte[] byData = new byte[uiNumberBytes];
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            if (!string.IsNullOrEmpty(stDataType) && !string.IsNullOrEmpty(stValue))
            {
                try
                {
                    // A decimal comma is turned into a dot, so "1,5" parses as 1.5; a comma list
                    // therefore becomes one literal here.
                    if (stValue.Contains(","))
                    {
                        stValue = stValue.Replace(",", ".");
                    }
                    object objValue;
                    TypeClass typeClass;
                    conv.GetLiteralValue(stValue, out objValue, out typeClass);

                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                    ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                    // This result replaces the buffer, so its length follows the parsed type
                    // rather than uiNumberBytes.
                    byData = APEnvironment.LanguageModelMgr.ConvertToRaw(objValue, type, Guid.Empty, ByteOrder.LittleEndian);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
            else
            {
                // try to parse value as ulong
                ulong ul;
                // A failed parse, such as a null or non-numeric value, leaves ul at 0, which
                // yields an all-zero buffer.
                ulong.TryParse(stValue, out ul);
                for (uint i = 0; i < uiNumberBytes; i++)
                {
                    // Least significant byte first, e.g. "258" with 2 bytes gives 0x02, 0x01;
                    // bytes past the eighth are zero because ul has been shifted empty.
                    byData[i] = (byte)(ul & 0xff); // one byte from value
                    ul >>= 8; // delete one byte from value
                }
            }
            return byData;
        }

        /// <summary>
        /// Returns the shared layout state to its start values so that each pass in
        /// GetAllSlaveSettings begins fresh and does not add onto the previous pass; the EoE
        /// counter restarts at 1, not 0.
        /// </summary>
        internal void ResetSlaveData()
        {
            _arrSlaveData.Clear();

            _iInputOffset = 0;
            _iOutputOffset = 0;
            _iOutputOffsetForLrdLrw = 0;
            _bFirstInputSet = false;
            _bFirstOutputSet = false;

            _iMailboxOffset = 0;
            _iNumberMailboxFMMUSlaves = 0;

            _iInputStartOffset = 0;
            _iOutputStartOffset = 0;
            _uiEoeCount = 1;
            _bDCEnable = false;
        }
        #endregion
        #region "get slave settings"
        private void GetAllSlaveSettings(IDeviceObject master)
        {
            IConnector connParamConnector = null;
            // If several connectors have the host role, the last one found is used.
            foreach (IConnector connector in master.Connectors)
            {
                if (connector.ConnectorRole == ConnectorRole.Host)
                {
                    connParamConnector = connector;
                }
            }

            // Without a host connector the method returns before ResetSlaveData, so slave data
            // left from an earlier run stays as it was.
            if (connParamConnector == null)
            {
                return;
            }

            IParameter iSupportFixedAddresses = connParamConnector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SUPPORTFIXEDADDRESSES);
            bool bMasterSupportFixedAddresses;
            // A missing or unparsable parameter leaves the flag false.
            bool.TryParse(iSupportFixedAddresses == null ? null : iSupportFixedAddresses.Value, out bMasterSupportFixedAddresses);

            LSortedList<long, ETCHelper.SlaveInfo> slaveMapped = new LSortedList<long, ETCHelper.SlaveInfo>();
            try
            {
                // The fixed address starts at 0 and the index at 1001; both are passed by
                // reference into the recursive collection.
                int iFixAddress = 0;
                int iIndex = 1001;
                ETCHelper.CollectSlavesRecursively(slaveMapped, this._bUseSyncUnits, connParamConnector as IIoProvider, null, null, ref iFixAddress, ref iIndex, false, bMasterSupportFixedAddresses);

                bool bChanged;
                // Each pass recomputes all offsets from scratch, so only the last pass's slave
                // data and offsets remain when the loop ends.
                do
                {
                    int iLastSlave = 0;
                    bChanged = false;
                    this.ResetSlaveData();
                    foreach (KeyValuePair<long, ETCHelper.SlaveInfo> pair in slaveMapped)
                    {
                        // The upper 32 bits of the key are the position and the lower 32 bits are
                        // passed on separately, e.g. key 0x0000000300000005 gives position 3 and
                        // value 5.
                        int iPosition = (int)(pair.Key >> 32);

                        // addressing: move to start of byte
                        if (iLastSlave != iPosition)
                        {
                            // When the position changes, the bit offsets are rounded up to the
                            // next byte boundary, e.g. 13 becomes 16 and 16 stays 16.
                            this._iInputOffset = ((this._iInputOffset + 7) / 8) * 8;
                            this._iOutputOffset = ((this._iOutputOffset + 7) / 8) * 8;
                            this._iOutputOffsetForLrdLrw = ((this._iOutputOffsetForLrdLrw + 7) / 8) * 8;
                        }

                        int iPortNumber = -1;
                        IIoProvider pParent = pair.Value.Parent;
                        // For the first sub-device under a parent with type id 67, the port number
                        // is read from that parent's port parameter (reusing the parameter
                        // variable); in every other case it stays -1.
                        if (pParent != null && pParent.TypeId == 67 && pair.Value.FirstSubDevice)
                        {
                            iSupportFixedAddresses = pParent.ParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER);
                            if (iSupportFixedAddresses != null && !string.IsNullOrEmpty(iSupportFixedAddresses.Value))
                            {
                                int.TryParse(iSupportFixedAddresses.Value, out iPortNumber);
                            }
                        }

                        this.GetSlaveSettings(pair.Value.Device, (int)(pair.Key & 0xFFFFFFFF), iPosition, iPortNumber, pair.Value.PhysicalAddress);
                        iLastSlave = iPosition;
                    }

                    // Addresses are multiplied by 8 so they compare in bits with the offsets. The
                    // higher image start is moved up in steps of 2048 until the lower area,
                    // extended by its size, ends below it. Example: out 0, in 2048, output size
                    // 20000 bits; 20000 >= 16384 moves in to 4096, and 20000 < 32768 stops. Any
                    // move forces another full pass.
                    if (this._bAutoConfig)
                    {
                        if (this._uiImageInStartAddress > this._uiImageOutStartAddress)
                        {
                            // adjust image in start
                            if (this._bMasterUseLRW)
                            {
                                // With LRW, the output size measured for LRD/LRW layout is used
                                // instead of the normal output offset.
                                while (this._uiImageOutStartAddress * 8 + this._iOutputOffsetForLrdLrw >= this._uiImageInStartAddress * 8)
                                {
                                    this._uiImageInStartAddress += 2048;
                                    bChanged = true;
                                }
                            }
                            else
                            {
                                while (this._uiImageOutStartAddress * 8 + this._iOutputOffset >= this._uiImageInStartAddress * 8)
                                {
                                    this._uiImageInStartAddress += 2048;
                                    bChanged = true;
                                }
                            }
                        }
                        else
                        {
                            // adjust image out start
                            while (this._uiImageInStartAddress * 8 + this._iInputOffset >= this._uiImageOutStartAddress * 8)
                            {
                                // This branch also handles equal start addresses: then the input
                                // area always overlaps, so the output start moves up at least
                                // once.
                                this._uiImageOutStartAddress += 2048;
                                bChanged = true;
                            }
                        }
                    }
                } while (bChanged);

                // set last slave
                List<Guid> slaveGuidList = new List<Guid>();
                // Built in the same order as the slave data list, so a guid's index here is also
                // its index in that list.
                for (int i = 0; i < this._arrSlaveData.Count; i++)
                {
                    EthercatSlaveData data = (EthercatSlaveData)this._arrSlaveData[i];
                    slaveGuidList.Add(data.objectGuid);
                }
                foreach (KeyValuePair<long, ETCHelper.SlaveInfo> pair in slaveMapped)
                {
                    Guid guidLastSlave = Guid.Empty;
                    if (pair.Value.LastSlave != null)
                    {
                        IMetaObject metaObject = pair.Value.LastSlave.GetMetaObject();
                        if (metaObject != null)
                        {
                            guidLastSlave = metaObject.ObjectGuid;
                        }
                    }
                    // Slaves whose guid is not in the data list are skipped; iLastSlave becomes -1
                    // when the last-slave guid is not found in the list.
                    int iPosition = slaveGuidList.IndexOf(pair.Value.Device.MetaObject.ObjectGuid);
                    if (iPosition >= 0 && iPosition < this._arrSlaveData.Count)
                    {
                        ((EthercatSlaveData)this._arrSlaveData[iPosition]).iLastSlave = slaveGuidList.IndexOf(guidLastSlave);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller still receives it.
                Trace.TraceError(ex.Message);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Returns false with the defaults Cyclic, 0 and 0 when there is no primary project or the
        /// guid is not an existing task object. For other task kinds, eType and priority are set
        /// but false is returned. For External tasks the duration holds the priority number; for
        /// Cyclic tasks it holds the interval scaled per unit.
        /// </summary>
        private static bool GetTaskCycleTime(Guid taskGuid, out KindOfTask eType, out long lDuration, out uint uiPriority)
        {
            lDuration = 0;
            uiPriority = 0;
            eType = KindOfTask.Cyclic;

            // get taskobject from engine
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
            {
                return false;
            }

            int iProjHand = proj.Handle;
            if (!APEnvironment.ObjectMgr.ExistsObject(iProjHand, taskGuid))
            {
                return false;
            }

            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjHand, taskGuid);
            var obj = metaObject == null ? null : metaObject.Object;
            ITaskObject taskobj = obj as ITaskObject;
            if (taskobj == null)
            {
                return false;
            }

            eType = taskobj.KindOf;
            // An unparsable priority leaves 0.
            uint.TryParse(taskobj.Priority, out uiPriority);
            if (taskobj.KindOf == KindOfTask.External)
            {
                // priority is event id
                long.TryParse(taskobj.Priority, out lDuration);
                return true;
            }
            if (taskobj.KindOf == KindOfTask.Cyclic)
            {
                //Calculcate Duration //T#2ms or 12 
                IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                try
                {
                    // check whether it's a time literal or not
                    if (taskobj.Interval.ToLowerInvariant().StartsWith("t#"))
                    {
                        // The prefix check ignores case, so both "T#2ms" and "t#2ms" take this
                        // path.
                        lDuration = (conv.GetDuration(taskobj.Interval) * 1000); //Convert Duration to micro sec
                        return true;
                    }

                    object objInterval;
                    TypeClass intervalTypeClass;
                    // A plain number is scaled by its unit: "ms" multiplies by 1000, e.g. 4
                    // becomes 4000, while "µs" and any other unit keep the raw value.
                    conv.GetInteger(taskobj.Interval, out objInterval, out intervalTypeClass);
                    lDuration = Convert.ToInt64(objInterval);

                    if (taskobj.IntervalUnit == "µs")
                    {
                        lDuration = lDuration * 1;   //time in micro sec
                    }
                    if (taskobj.IntervalUnit == "ms")
                    {
                        lDuration = lDuration * 1000; //Convert Duration to micro secs
                    }
                }
                catch (Exception ex)
                {
                    // A conversion failure is logged but true is still returned, with the duration
                    // left at 0.
                    Trace.TraceError(ex.Message);
                }
                return true;
            }
            return false;
        }
    }
}
