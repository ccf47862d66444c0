/*
 * Builds an EtherCAT configuration from the project's device tree and either writes it to a file
 * as XML or returns it as an object graph with per-slave data. Both Export overloads run the same
 * fixed sequence on shared instance state. They reset the slave data, resolve the master, and read
 * the master settings and then the slave settings into _arrSlaveData. They then add FSoE copy
 * entries to the slaves' cyclic commands, and only after that export the master and slaves, so the
 * copy entries are in place when ExportAllSlaves runs. The XML path uses one cached XmlSerializer
 * with overrides and a writer subclass that turns true/false text into 1/0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;
using PELTELOR.ElreVia.Ethercat.ModularDevice;
using PELTELOR.ElreVia.Ethercat.ManualConfigNameSpace;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.FoeNameSpace;


namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        /// <summary>
        /// Returns false only when the file cannot be opened. It also returns true when no master
        /// is found, and in that case nothing is serialized. An ApplicationException passes through
        /// unchanged. Any other exception is replaced by an ArgumentException that carries only
        /// Strings.ErrorExportingXML, not the original exception.
        /// </summary>
        public bool Export( string stFilePath, bool bCompressedFormat, int nProjectHandle, Guid masterGuid )
        {
            // Runs before anything else, even when the file then fails to open.
            ModularDeviceManager.Instance.RebuildProfiles();
            Stream xmlStream = AuthFile.Open( stFilePath, System.IO.FileMode.Create );
            if( xmlStream == null )
                return false;

            Encoding encoding = Encoding.GetEncoding("ISO8859-1");
            BoolXmlTextWriter xmlWriter = new BoolXmlTextWriter( xmlStream, encoding );
            // Indentation is switched on only for the uncompressed format; the compressed format
            // keeps the writer's default of no formatting.
            if( bCompressedFormat == false )
                xmlWriter.Formatting = Formatting.Indented;

            try
            {
                // The shared serializer is built on its first use by any instance.
                XmlSerializer serializer = S_EtherCatConfigSerializer.Value;
                EtherCATConfigClass.EtherCATConfig theConfig = new EtherCATConfigClass.EtherCATConfig();
                theConfig.Config = new EtherCATConfigClass.EtherCATConfigConfig();
                
                // Runs before anything is gathered, because every later step works on this
                // instance's fields, such as _arrSlaveData, which live across calls on the same
                // object.
                ResetSlaveData();

                IDeviceObject master = null;
                // An explicit master guid is used only if that object exists in the project; an
                // empty or unknown guid falls back to GetMasterDevice. The as cast gives null for
                // an object that is not a device, and that skips the whole export.
                if( masterGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject( nProjectHandle, masterGuid ) )
                    master = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, masterGuid ).Object as IDeviceObject;
                else
                    master = GetMasterDevice();

                if( master != null )
                {
                    GetMasterSettings(master);

                    // These flags are tested only after GetMasterSettings has run. The bus task
                    // and task mappings are collected only when cycle times are used, are not in
                    // the parameters, and messages are per task.
                    if ( _bUseCycleTimes == true && _bCycleTimesInParams == false && _bMessagesPerTask )
                    {
                        // root-device is first accessed so telegrams get inserted before acyclic commands
                        _guidBusTask = ETCGlobalVariable.GetBusTask( master as IDeviceObject2 );
                        // second call after cyclic telegram is used to get all tasks
                        _liTasks = GetTaskMappings( master );
                    }

                    // The two FSoE steps below read _arrSlaveData and each slave's cyclic
                    // commands, so they must follow this call.
                    GetAllSlaveSettings(master);

                    // foe connections
                    GenerateFSoEConnections( nProjectHandle );

                    // copy commands for singles slaves in EL6900
                    GenerateFSoECopyInfos( nProjectHandle, master.MetaObject.ObjectGuid );

                    // The master parameters and then all slaves are written into the same Config
                    // object.
                    ExportMasterParameters(master, theConfig.Config);

                    ExportAllSlaves(theConfig.Config);

                    // Serialization happens only inside the master branch; without a master
                    // nothing is written through the writer.
                    serializer.Serialize( xmlWriter, theConfig );
                }

            }
            catch (ApplicationException)
            {
                throw;
            }
            catch
            {
                throw new ArgumentException(Strings.ErrorExportingXML);
            }
            xmlStream.Close();
            return true;
        }

        /// <summary>
        /// Runs the same pipeline as the file export but hands back the object graph instead of
        /// serializing it, and it does not call RebuildProfiles. dictData receives whatever
        /// ExportAllSlaves returns. Without a master, both the result and dictData are null.
        /// Exceptions are handled as in the file overload.
        /// </summary>
        public EtherCATConfigClass.EtherCATConfig Export( int nProjectHandle, Guid masterGuid, out LDictionary< Guid, EtherCATConfigClass.EtherCATConfigConfigSlave > dictData )
        {
            try
            {
                EtherCATConfigClass.EtherCATConfig theConfig = new EtherCATConfigClass.EtherCATConfig();
                theConfig.Config = new EtherCATConfigClass.EtherCATConfigConfig();

                ResetSlaveData();

                IDeviceObject master = null;
                if (masterGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, masterGuid))
                    master = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, masterGuid).Object as IDeviceObject;
                else
                    master = GetMasterDevice();

                if (master != null)
                {
                    GetMasterSettings(master);

                    if( _bUseCycleTimes == true && _bCycleTimesInParams == false && _bMessagesPerTask )
                    {
                        // root-device is first accessed so telegrams get inserted before acyclic commands
                        _guidBusTask = ETCGlobalVariable.GetBusTask( master as IDeviceObject2 );
                        // second call after cyclic telegram is used to get all tasks
                        _liTasks = GetTaskMappings( master );
                    }

                    GetAllSlaveSettings(master);

                    // foe connections
                    GenerateFSoEConnections( nProjectHandle );

                    // copy commands for singles slaves in EL6900
                    GenerateFSoECopyInfos( nProjectHandle, master.MetaObject.ObjectGuid );

                    ExportMasterParameters(master, theConfig.Config);

                    dictData = ExportAllSlaves(theConfig.Config);

                    return theConfig;
                }
            }
            catch (ApplicationException)
            {
                throw;
            }
            catch
            {
                throw new ArgumentException(Strings.ErrorExportingXML);
            }

            // Reached only when no master was resolved; the out parameter must be assigned before
            // returning.
            dictData = null;
            return null;
        }

        /// <summary>
        /// Built once on first use and shared by all instances; Lazy's default thread-safety mode
        /// lets only one thread run the factory. Caching matters because an XmlSerializer
        /// constructed with XmlAttributeOverrides is not cached by the framework and generates a
        /// new serialization assembly each time.
        /// </summary>
        public static readonly Lazy<XmlSerializer> S_EtherCatConfigSerializer = new Lazy<XmlSerializer>(() =>
        {
            // make "BitLength" always an element and never an attribute
            XmlAttributes xmlAttributeOverrides1 = new XmlAttributes();
            // Forces BitLength to be serialized as an element typed int, replacing whatever
            // serialization attributes the member declares.
            XmlElementAttribute xmlElementOverrideAttribute = new XmlElementAttribute()
            {
                ElementName = "BitLength",
                DataType = "int",
                Type = typeof(int)
            };
            xmlAttributeOverrides1.XmlElements.Add(xmlElementOverrideAttribute);

            XmlAttributeOverrides xmlAttributeOverrides = new XmlAttributeOverrides();
            // The same XmlAttributes object is registered for both the Send and Recv types;
            // overrides are keyed by type and member name, so each type needs its own entry.
            xmlAttributeOverrides.Add(typeof(EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend),
                "BitLength", xmlAttributeOverrides1);
            xmlAttributeOverrides.Add(typeof(EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataRecv),
                "BitLength", xmlAttributeOverrides1);

            // force the ProfileType serialization to ignore AddInfo and ProfileNo
            XmlAttributes xmlAttributeIgnoreModes = new XmlAttributes() { XmlIgnore = true };
            // XmlIgnore drops AddInfo and ProfileNo from serialization of ProfileTypeChannelInfo.
            xmlAttributeOverrides.Add(typeof(EtherCATConfigClass.ProfileTypeChannelInfo), "AddInfo", xmlAttributeIgnoreModes);
            xmlAttributeOverrides.Add(typeof(EtherCATConfigClass.ProfileTypeChannelInfo), "ProfileNo", xmlAttributeIgnoreModes);

            return new XmlSerializer(typeof(EtherCATConfigClass.EtherCATConfig), xmlAttributeOverrides);
        });

        /// <summary>
        /// Writes any text that is exactly "true" or "false" as 1 or 0, which turns the
        /// serializer's boolean values into digits. The check applies to every string passing
        /// through WriteString or WriteRaw, not only booleans, and it is case-sensitive, so "True"
        /// is left as it is.
        /// </summary>
        public class BoolXmlTextWriter : XmlTextWriter
        {
            private delegate void WriterMethod(string text);

            public BoolXmlTextWriter(TextWriter textWriter)
                : base(textWriter)
            {
                // The delegates hold the base implementations, so the fallback path calls
                // XmlTextWriter directly instead of re-entering these overrides and recursing.
                _writeRaw = base.WriteRaw;
                _writeString = base.WriteString;
            }

            public BoolXmlTextWriter(Stream stream, Encoding encoding)
                : base(stream, encoding)
            {
                _writeRaw = base.WriteRaw;
                _writeString = base.WriteString;
            }

            private void Write(string text, WriterMethod funcWriter)
            {
                // Switching on length first lets almost all strings skip the comparisons: only
                // 4-character strings starting with 't' and 5-character strings starting with 'f'
                // are compared. For example, "tree" goes to funcWriter unchanged, while "true"
                // becomes a raw 1.
                switch (text.Length)
                {
                    case 4:
                        if (text[0] == 't')
                        {
                            // base.WriteRaw is a non-virtual call, so writing the digit does not
                            // come back into Write, and raw output skips escaping.
                            if (text == "true") base.WriteRaw("1");
                            else funcWriter(text);
                        }
                        else funcWriter(text);
                        break;

                    case 5:
                        if (text[0] == 'f')
                        {
                            if (text == "false") base.WriteRaw("0");
                            else funcWriter(text);
                        }
                        else funcWriter(text);
                        break;

                    default:
                        funcWriter(text);
                        break;
                }
            }

            /// <summary>
            /// Both overrides share Write, and each passes its own base method as the fallback, so
            /// unchanged text keeps its original escaped or raw handling.
            /// </summary>
            public override void WriteRaw(string data)
            {
                Write(data, _writeRaw);
            }

            public override void WriteString(string text)
            {
                Write(text, _writeString);
            }

            private WriterMethod _writeRaw = null;
            private WriterMethod _writeString = null;
        }

        #region LOCAL DATA
        bool _bAutoConfig = true;

        uint _uiImageInStartAddress = 0x10800;
        uint _uiImageOutStartAddress = 0x10000;
        uint _uiImageMailboxStartAddress = 0x80000;

        Guid _guidBusTask = Guid.Empty;
        /// <summary>
        /// Replaced, not appended to, when Export reads the task mappings.
        /// </summary>
        List<IIOTaskUsage> _liTasks = new List<IIOTaskUsage>();

        readonly Dictionary<Guid, int> _dictTasks = new Dictionary<Guid, int>();

        /// <summary>
        /// An untyped list of EthercatSlaveData; every foreach in this file declares
        /// EthercatSlaveData, so an element of any other type would throw InvalidCastException
        /// there.
        /// </summary>
        readonly ArrayList _arrSlaveData = new ArrayList();

        private uint _uiEoeCount = 1;

        readonly LDictionary<IDeviceIdentification, XMLFileHelper> _dictHelper = new LDictionary<IDeviceIdentification, XMLFileHelper>();
        #endregion

        /// <summary>
        /// Values count up implicitly from CMD_NOP = 0, so CMD_APRD is 1, CMD_LRW is 12 and
        /// CMD_ARMW is 13; inserting or reordering a member shifts every later code.
        /// </summary>
        enum ECatCommands
        {
            CMD_NOP = 0, CMD_APRD, CMD_APWR, CMD_APRW, CMD_NPRD, CMD_NPWR,
            CMD_NPRW, CMD_BRD, CMD_BWR, CMD_BRW, CMD_LRD, CMD_LWR, CMD_LRW, CMD_ARMW
        }

        /// <summary>
        /// For every cyclic command of slave that has inputs, appends a pair of copy entries. The
        /// first copies uiSizeIn bits from slave's read area (uiEL6900OffsetRead +
        /// uiSrcInputOffset) to the connected device's write area (uiSlaveOffsetWrite +
        /// uiDstOutputOffset). The second copies uiSizeOut bits from the connected device's read
        /// area (uiSlaveOffsetRead + uiSrcOutputOffset) back to slave's write area
        /// (uiEL6900OffsetWrite + uiDstInputOffset). Commands that only have outputs get nothing.
        /// </summary>
        internal void AddCopyInfo(EthercatSlaveData slave, uint uiSizeIn, uint uiSizeOut, ref uint uiEL6900OffsetRead, ref uint uiEL6900OffsetWrite, uint uiSlaveOffsetWrite, uint uiSlaveOffsetRead, uint uiSrcInputOffset, uint uiDstInputOffset, uint uiSrcOutputOffset, uint uiDstOutputOffset)
        {
            foreach (List<EthercatCyclicData> pdiTasks in slave.dictCyclicCmds.Values)
            {
                foreach (EthercatCyclicData cyclicData in pdiTasks)
                {
                    if (cyclicData.bHasInputs)
                    {
                        EthercatCopyInfo copyInfo = new EthercatCopyInfo();
                        copyInfo.uiBitSize = uiSizeIn;
                        copyInfo.uiSrcOffset = uiEL6900OffsetRead + uiSrcInputOffset;
                        copyInfo.uiDstOffset = uiSlaveOffsetWrite + uiDstOutputOffset;
                        cyclicData.liCopyInfos.Add(copyInfo);

                        copyInfo = new EthercatCopyInfo();
                        copyInfo.uiBitSize = uiSizeOut;
                        copyInfo.uiSrcOffset = uiSlaveOffsetRead + uiSrcOutputOffset;
                        copyInfo.uiDstOffset = uiEL6900OffsetWrite + uiDstInputOffset;
                        cyclicData.liCopyInfos.Add(copyInfo);

                        // Without explicit copy data, the running offsets move past the area just
                        // used, converted from bits to bytes, so the next connected device gets
                        // the following area. For example, 48 input bits and 16 output bits
                        // advance the read offset by 6 and the write offset by 2, and sizes not
                        // divisible by 8 round down. With copy data the offsets stay fixed.
                        if (slave.liCopyData.Count == 0)
                        {
                            uiEL6900OffsetRead += uiSizeIn / 8;
                            uiEL6900OffsetWrite += uiSizeOut / 8;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for a PDO of the other direction, so callers can pass every PDO once for each
        /// direction.
        /// </summary>
        private uint CalcPdoSize(PDOITEM item, PDOTYPE pdoType)
        {
            uint uiSize = 0;

            if (item.Type != pdoType)
                return uiSize;

            foreach (PDOITEMENTRY entry in item.Entry)
            {
                uiSize += entry.uiSize;
            }

            return uiSize;
        }

        /// <summary>
        /// Loads the connector's PDO configuration and sums the entry sizes into separate receive
        /// and transmit totals. Both start at 0, so a connector without PDOs yields 0 and 0.
        /// </summary>
        internal void CalcFSoESizes(IIoProvider ioprovider, out uint uiRxSize, out uint uiTxSize)
        {
            uiRxSize = 0;
            uiTxSize = 0;

            LoadSavePDOData pdoXml = new LoadSavePDOData();
            ArrayList pdoList = new ArrayList();

            pdoXml.LoadDataFromConfig(pdoList, ioprovider as IConnector);

            foreach (PDOITEM item in pdoList)
            {
                uiRxSize += CalcPdoSize(item, PDOTYPE.RX);
                uiTxSize += CalcPdoSize(item, PDOTYPE.TX);
            }
        }

        /// <summary>
        /// Falls back to 48 bits each way when the object is missing or is not a device. For a
        /// device, each connector overwrites both values, so the last connector decides; with no
        /// connectors the 48-bit defaults remain. uiSizeIn takes the receive total and uiSizeOut
        /// the transmit total.
        /// </summary>
        internal void CalcModuleSizes(int nProjectHandle, Guid objectGuid, out uint uiSizeIn, out uint uiSizeOut)
        {
            uiSizeIn = 48;
            uiSizeOut = 48;

            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                return;

            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid)?.Object as IDeviceObject;
            if (deviceObject == null)
                return;

            foreach (IIoProvider ioprovider in deviceObject.Connectors)
            {
                CalcFSoESizes(ioprovider, out uiSizeIn, out uiSizeOut);
            }
        }

        /// <summary>
        /// Uses uiStartOffset of the last enumerated cyclic command with inputs as the read base,
        /// and that of the last with outputs as the write base. Either value stays 0 when no such
        /// command exists, and one command with both flags sets both.
        /// </summary>
        internal void FindSlaveOffsets(EthercatSlaveData slave, out uint uiMDevOffsetRead, out uint uiMDevOffsetWrite)
        {
            uiMDevOffsetRead = 0;
            uiMDevOffsetWrite = 0;

            foreach (List<EthercatCyclicData> cyclicTask in slave.dictCyclicCmds.Values)
            {
                foreach (EthercatCyclicData cyclicData in cyclicTask)
                {
                    if (cyclicData.bHasInputs)
                        uiMDevOffsetRead = cyclicData.uiStartOffset;

                    if (cyclicData.bHasOutputs)
                        uiMDevOffsetWrite = cyclicData.uiStartOffset;
                }
            }
        }

        /// <summary>
        /// Each FSoE connection of a slave maps a device guid (key) to a sub-device guid (value).
        /// The sizes come from the key device's PDOs. The source offsets come from the slave's own
        /// dictOffsets entry for that device, with Item1 as the output offset and Item2 as the
        /// input offset. The destination offsets come from every slave that lists the sub-device in
        /// its dictOffsets.
        /// </summary>
        internal void GenerateFSoEConnections(int nProjectHandle)
        {
            uint uiMDevOffsetRead = 0;
            uint uiMDevOffsetWrite = 0;

            foreach (EthercatSlaveData slave in _arrSlaveData)
            {
                if (slave.dictFSoEConnections.Count == 0)
                    continue;

                foreach (KeyValuePair<Guid, Guid> foeentry in slave.dictFSoEConnections)
                {
                    Tuple<uint, uint> srcoffsets;

                    Guid deviceGuid = foeentry.Key;
                    Guid subDeviceGuid = foeentry.Value;

                    uint uiConnDevOffsetRead = 0;
                    uint uiConnDevOffsetWrite = 0;

                    uint uiSrcOutputOffset = 0;
                    uint uiSrcInputOffset = 0;
                    uint uiDstOutputOffset = 0;
                    uint uiDstInputOffset = 0;

                    CalcModuleSizes(nProjectHandle, deviceGuid, out uint uiSizeIn, out uint uiSizeOut);

                    // Recomputed for each connection, so the offsets advanced by AddCopyInfo carry
                    // over only between the destination slaves of one entry, not on to the next
                    // entry.
                    FindSlaveOffsets(slave, out uiMDevOffsetRead, out uiMDevOffsetWrite);

                    if (slave.dictOffsets.TryGetValue(deviceGuid, out srcoffsets))
                    {
                        uiSrcOutputOffset = srcoffsets.Item1;
                        uiSrcInputOffset = srcoffsets.Item2;
                    }

                    // The Where predicate writes the captured srcoffsets through its out argument.
                    // Because LINQ evaluates lazily, srcoffsets holds the tuple of the slave just
                    // yielded when the body runs. Materializing the query first, for example with
                    // ToList, would leave only the value from the last slave tested.
                    foreach (EthercatSlaveData connDevice in ((IEnumerable)_arrSlaveData).Cast<EthercatSlaveData>().Where(connDevice => connDevice.dictOffsets.TryGetValue(subDeviceGuid, out srcoffsets)))
                    {
                        FindSlaveOffsets(connDevice, out uiConnDevOffsetRead, out uiConnDevOffsetWrite);
                        uiDstOutputOffset = srcoffsets.Item1;
                        uiDstInputOffset = srcoffsets.Item2;

                        // Arguments are passed crosswise. The first entry moves the key device's
                        // transmit size from the slave's read base plus its output offset to the
                        // destination's write base plus the destination's input offset. The second
                        // moves the receive size from the destination's read base plus its output
                        // offset to the slave's write base plus the slave's input offset.
                        AddCopyInfo(slave, uiSizeOut, uiSizeIn, ref uiMDevOffsetRead, ref uiMDevOffsetWrite, uiConnDevOffsetWrite, uiConnDevOffsetRead, uiSrcOutputOffset, uiSrcInputOffset, uiDstOutputOffset, uiDstInputOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Links each EL6900 stub found for a logical device under this master to the slaves it
        /// serves, and adds copy entries to its cyclic commands. The first phase maps the stub's
        /// guid to the parent of the logical device. The second phase picks the served slaves
        /// either from the stub's explicit copy data or from the devices mapped by logical devices
        /// under that parent.
        /// </summary>
        internal void GenerateFSoECopyInfos(int nProjectHandle, Guid masterGuid)
        {
            if (ETCNotification.LogicalDevices == null || ETCNotification.LogicalDevices.DeviceGuids == null)
                return;

            Dictionary<Guid, Guid> dictMECs = new Dictionary<Guid, Guid>();

            foreach (Guid guidDevice in ETCNotification.LogicalDevices.DeviceGuids)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidDevice))
                    continue;

                IMetaObjectStub mos = ETCNotification.GetMosEL6900(nProjectHandle, guidDevice);
                if (mos == null)
                    continue;
                IMetaObjectStub parentMecOrTopmost;
                
                // Walks from the stub's parent toward the root. The loop stops at the stub whose
                // parent is empty without testing it, so masterGuid can only match a non-root
                // ancestor. A duplicate EL6900 guid keeps its first entry.
                for (parentMecOrTopmost = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                    parentMecOrTopmost.ParentObjectGuid != Guid.Empty;
                    parentMecOrTopmost = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentMecOrTopmost.ParentObjectGuid))
                {
                    if (parentMecOrTopmost.ObjectGuid == masterGuid)
                    {
                        // This stub is the logical device itself; its parent is what the second
                        // phase searches for mapped devices.
                        IMetaObjectStub parentSerialBus = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
                        if (!dictMECs.ContainsKey(mos.ObjectGuid))
                        {
                            dictMECs.Add(mos.ObjectGuid, parentSerialBus.ParentObjectGuid);
                        }
                    }
                }
            }

            foreach (KeyValuePair<Guid, Guid> keypair in dictMECs)
            {
                // Skipped when the EL6900 guid has no entry in _arrSlaveData.
                EthercatSlaveData deviceEl6900 = FindSlave(keypair.Key);

                if (deviceEl6900 == null)
                    continue;

                uint uiMDevOffsetRead = 0;
                uint uiMDevOffsetWrite = 0;
                // Uses the same last-match rule as FindSlaveOffsets to get the EL6900 read and
                // write bases.
                foreach (List<EthercatCyclicData> pdiTasks in deviceEl6900.dictCyclicCmds.Values)
                {
                    foreach (EthercatCyclicData cyclicData in pdiTasks)
                    {
                        if (cyclicData.bHasInputs)
                            uiMDevOffsetRead = cyclicData.uiStartOffset;

                        if (cyclicData.bHasOutputs)
                            uiMDevOffsetWrite = cyclicData.uiStartOffset;
                    }
                }

                List<EthercatSlaveData> lstSlaveData = new List<EthercatSlaveData>();
                // With explicit copy data, the served slaves are those whose instance number
                // equals some entry's destination instance, excluding the EL6900 slave itself and
                // without duplicates.
                if (deviceEl6900.liCopyData.Count > 0)
                {
                    foreach (CopyFSoEData copyData in deviceEl6900.liCopyData)
                    {
                        foreach (EthercatSlaveData device in _arrSlaveData)
                        {
                            if (device.uiInstance == copyData.uiDstInstance && !lstSlaveData.Contains(device) && (device != deviceEl6900))
                            {
                                lstSlaveData.Add(device);
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the served slaves are those mapped by logical devices among the
                    // sub-objects of the recorded parent. Unmapped entries (empty guid) and
                    // devices without slave data are skipped.
                    foreach (Guid subGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, keypair.Value).SubObjectGuids)
                    {
                        IMetaObject subSubObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, subGuid);
                        if (!(subSubObject.Object is ILogicalDevice))
                            continue;

                        var lds = (subSubObject.Object as ILogicalDevice);
                        foreach (IMappedDevice md in lds.MappedDevices)
                        {
                            Guid guidMappedDevice = md.GetMappedDevice;
                            if (Guid.Empty == guidMappedDevice)
                                continue;

                            EthercatSlaveData slaveData = FindSlave(guidMappedDevice);
                            if (slaveData == null)
                                continue;

                            if (!lstSlaveData.Contains(slaveData))
                            {
                                lstSlaveData.Add(slaveData);
                            }
                        }
                    }
                }

                foreach (EthercatSlaveData connDevice in lstSlaveData)
                {
                    uint uiConnMDevOffsetRead = 0;
                    uint uiConnMDevOffsetWrite = 0;
                    foreach (List<EthercatCyclicData> pdiTasks in connDevice.dictCyclicCmds.Values)
                    {
                        foreach (EthercatCyclicData cyclicData in pdiTasks)
                        {
                            if (cyclicData.bHasInputs)
                                uiConnMDevOffsetRead = cyclicData.uiStartOffset;

                            if (cyclicData.bHasOutputs)
                                uiConnMDevOffsetWrite = cyclicData.uiStartOffset;
                        }
                    }

                    uint uiSizeIn = 0;
                    uint uiSizeOut = 0;
                    uint uiSrcInputOffset = 0;
                    uint uiSrcOutputOffset = 0;
                    uint uiDstInputOffset = 0;
                    uint uiDstOutputOffset = 0;

                    // Implicit layout: the input size is the sum of the entries of PDO 0x1A00 and
                    // the output size that of PDO 0x1600. All relative offsets stay 0 and
                    // AddCopyInfo advances the EL6900 offsets, so the devices are packed one after
                    // another in list order. A device with null pdoitems falls to the else branch,
                    // which finds no copy data and adds nothing.
                    if (deviceEl6900.liCopyData.Count == 0 && connDevice.pdoitems != null)
                    {
                        foreach (PDOITEM pdoItems in connDevice.pdoitems)
                        {
                            if (pdoItems.uiIndex == 0x1a00)
                            {
                                foreach (PDOITEMENTRY pdoItemsEntry in pdoItems.Entry)
                                {
                                    uiSizeIn += pdoItemsEntry.uiSize;
                                }
                            }
                            if(pdoItems.uiIndex == 0x1600)
                            {
                                foreach (PDOITEMENTRY pdoItemsEntry in pdoItems.Entry)
                                {
                                    uiSizeOut += pdoItemsEntry.uiSize;
                                }
                            }
                        }
                        AddCopyInfo(deviceEl6900, uiSizeIn, uiSizeOut, ref uiMDevOffsetRead, ref uiMDevOffsetWrite, uiConnMDevOffsetWrite, uiConnMDevOffsetRead, uiSrcInputOffset, uiDstInputOffset, uiSrcOutputOffset, uiDstOutputOffset);
                    }
                    else
                    {
                        // Explicit layout: scans the copy entries for ones whose destination
                        // instance (device inputs) or source instance (device outputs) is this
                        // device, and turns byte lengths into bits, for example 6 bytes into 48.
                        // Each time both directions have been seen, one pair of copy entries is
                        // added and the flags reset; a lone half adds nothing.
                        int instance = (int)connDevice.uiInstance;
                        bool outputfound = false;
                        bool inputfound = false;
                        foreach (CopyFSoEData copyData in deviceEl6900.liCopyData)
                        {
                            if (copyData.uiDstInstance == instance)
                            {
                                uiSizeIn = (uint)copyData.uiByteLength * 8;
                                uiDstInputOffset = copyData.uiDstOffset;
                                uiSrcOutputOffset = copyData.uiSrcOffset;
                                inputfound = true;
                            }
                            if (copyData.uiSrcInstance == instance)
                            {
                                uiSizeOut = (uint)copyData.uiByteLength * 8;
                                uiSrcInputOffset = copyData.uiSrcOffset;
                                uiDstOutputOffset = copyData.uiDstOffset;
                                outputfound = true;
                            }

                            if(outputfound && inputfound)
                            {
                                outputfound = false;
                                inputfound = false;
                                // Through the crosswise arguments, the first copy goes from the
                                // EL6900 read base plus the source offset of the
                                // destination-instance entry to the device's write base plus that
                                // entry's destination offset. The second goes from the device's
                                // read base plus the source offset of the source-instance entry to
                                // the EL6900 write base plus that entry's destination offset.
                                AddCopyInfo(deviceEl6900, uiSizeIn, uiSizeOut, ref uiMDevOffsetRead, ref uiMDevOffsetWrite, uiConnMDevOffsetWrite, uiConnMDevOffsetRead, uiSrcOutputOffset, uiDstOutputOffset, uiSrcInputOffset, uiDstInputOffset);
                            }
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// A linear search that returns the first slave with this object guid, or null if there is
        /// none.
        /// </summary>
        internal EthercatSlaveData FindSlave(Guid objectGuid)
        {
            foreach (EthercatSlaveData slaveData in _arrSlaveData)
            {
                if (slaveData.objectGuid == objectGuid)
                    return slaveData;
            }
            return null;
        }
    }

    /// <summary>
    /// A mutable per-slave record held in _arrSlaveData. The FSoE steps in this file read its
    /// instance number, cyclic commands, offsets, copy data and PDO items, and append copy entries
    /// to its cyclic commands.
    /// </summary>
    internal class EthercatSlaveData
    {
        internal int nIndex;
        internal Guid objectGuid = Guid.Empty;
        internal uint uiInstance;
        internal bool bFixedPhysAddr;
        internal string stName = string.Empty;
        /// <summary>
        /// Fields with non-zero initial values are stPhysics "YY", iPhysAddr 1001, and -1 for
        /// iLastSlave and iLastSlavePort.
        /// </summary>
        internal string stPhysics = "YY";
        internal int iAutoIncAddr;
        internal int iPhysAddr = 1001;
        internal uint uiVendorID;
        internal uint uiProductCode;
        internal uint uiRevisionNo;
        internal uint uiSerialNo;
        internal int iInputBitSize;
        internal int iOutputBitSize;
        internal bool bDCEnable;
        internal bool bTimeLoopControlOnly;
        internal bool bSync0Enable;
        internal bool bSync1Enable;
        internal int iSync0CycleTime;
        internal int iSync1CycleTime;
        internal int iCalculatedSync1CycleTime;
        internal int iSync0ShiftTime;
        internal bool bSync0ShiftInputBased;
        internal int iSync1ShiftTime;
        internal byte byCyclicUnitControl;
        internal byte byLatch0Control;
        internal byte byLatch1Control;
        internal int iLastSlave = -1;
        internal int iLastSlavePort = -1;
        internal LList<int> liPorts = new LList<int>();
        internal byte[] byEEprom;
        internal List<EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxProtocol> liProtocols = new List<EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxProtocol>();
        internal LDictionary<long, EthercatInOutput> Inputs = new LDictionary<long, EthercatInOutput>();
        internal LDictionary<long, EthercatInOutput> Outputs = new LDictionary<long, EthercatInOutput>();
        internal List<EtherCATConfigClass.ECatCmdType> initcommands = new List<EtherCATConfigClass.ECatCmdType>();
        internal List<ETCStructMMUChannel> liFMMUS = new List<ETCStructMMUChannel>();

        internal bool bIsModularSlave;
        internal int iSyncUnit;

        /// <summary>
        /// Lists of cyclic commands grouped under a Guid key; the FSoE steps walk all groups and
        /// use uiStartOffset of the commands flagged with inputs or outputs.
        /// </summary>
        internal Dictionary<Guid, List<EthercatCyclicData>> dictCyclicCmds = new Dictionary<Guid, List<EthercatCyclicData>>();
        internal List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd> liAdditionalCyclicCmds = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd>();

        internal bool bIsOptional;

        internal ushort uiDeviceIdentication;
        internal ETCConstants.ETC_IDENTIFICATION IdentificationMode;
        internal ushort uiIdentifcationAdo;

        internal List<Guid> liCycleTimesMicroSecond = new List<Guid>();

        internal Dictionary<Guid, List<ETCStructMMUChannel>> dictCyclicFmmu = new Dictionary<Guid, List<ETCStructMMUChannel>>();

        /// <summary>
        /// When non-empty, supplies explicit copy entries with source and destination instance,
        /// offsets and byte length, and stops AddCopyInfo from advancing the offsets.
        /// </summary>
        internal List<CopyFSoEData> liCopyData = new List<CopyFSoEData>();

        internal bool bUseLrdLrw;

        /// <summary>
        /// Maps a device guid to a sub-device guid; GenerateFSoEConnections turns each entry into
        /// copy entries.
        /// </summary>
        internal LDictionary<Guid, Guid> dictFSoEConnections = new LDictionary<Guid, Guid>();

        /// <summary>
        /// Each value is read as a pair of an output offset (Item1) and an input offset (Item2).
        /// </summary>
        internal LDictionary<Guid, Tuple<uint, uint>> dictOffsets = new LDictionary<Guid, Tuple<uint, uint>>();

        internal EtherCATConfigClass.EtherCATConfigConfigSlaveProcessData processdata;
        internal EtherCATConfigClass.EtherCATConfigConfigSlaveMailbox mailbox;

        /// <summary>
        /// May stay null; only the PDOs with index 0x1A00 and 0x1600 are summed in
        /// GenerateFSoECopyInfos.
        /// </summary>
        internal LList<PDOITEM> pdoitems;

        internal LDictionary<Guid, LDictionary<IoLinkProcessData, IParameter>> dictIoLinkChannels = new LDictionary<Guid, LDictionary<IoLinkProcessData, IParameter>>();
    }

    internal class IoLinkProcessData
    {
        internal ushort BitOffset { get; set; }
        internal ushort BitLength { get; set; }
        internal ushort TotalLength { get; set; }
        internal byte ChannelType { get; set; }
        internal string Name { get; set; }
        internal string DataType { get; set; }
        internal bool FillData { get; set; }
        internal ushort BitOffsetEtherCAT { get; set; }
        internal bool AsArray { get; set; }
    }

    internal class EthercatInOutput
    {
        internal string stName;
        internal string stDataType;
        internal int iBitSize;
        internal int iBitOffs;
        internal string stComment;
        /// <summary>
        /// Packs the offset into the upper 32 bits and the size into the lower ones; for example,
        /// offset 16 and size 8 give (16 &lt;&lt; 32) | 8 = 68719476744. The int size is
        /// sign-extended, so the pair stays distinct only for non-negative sizes.
        /// </summary>
        internal long Key => ((long)iBitOffs << 32) | iBitSize;
    }

    /// <summary>
    /// As filled by AddCopyInfo, the offsets are a base plus a relative offset and the size is in
    /// bits.
    /// </summary>
    internal class EthercatCopyInfo
    {
        internal uint uiSrcOffset;
        internal uint uiDstOffset;
        internal uint uiBitSize;
    }

    /// <summary>
    /// uiStartOffset is the base for FSoE copy offsets. bHasInputs selects the commands that
    /// receive copy entries and give the read base, and bHasOutputs gives the write base.
    /// </summary>
    internal class EthercatCyclicData
    {
        internal CyclicDataCmdType cmdType;
        internal uint uiStartAddress;
        internal uint uiStartBit;
        internal uint uiOffset;
        internal uint uiStartOffset;
        internal bool bSendBitStartSet;
        internal ulong ulSendBitStartAddress;
        internal ulong ulSendBitLength;
        internal bool bRecvBitStartSet;
        internal ulong ulRecvBitStartAddress;
        internal ulong ulRecvBitLength;
        internal List<EthercatCopyInfo> liCopyInfos = new List<EthercatCopyInfo>();
        internal bool bHasInputs;
        internal bool bHasOutputs;
    }

    internal class EthercatCyclicFrame
    {
        internal CyclicDataCmdType cmdType;
        internal uint uiByteSize;
        internal uint uiStartAddress;
        internal uint uiExpectedWorkingCounter;
        internal uint uiOffset;
        internal int iLastSyncUnit;
        internal List<EthercatCopyInfo> liCopyInfos = new List<EthercatCopyInfo>();
    }
}
