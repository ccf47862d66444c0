/*
 * Builds a device profile for a PNIO configuration: a list of SDO init commands and a list of PDO
 * mappings, both exposed through PDOList and SDOList. CreateProfile finds the configuration
 * through the device's single sub-object and writes one master SDO. For every slave whose project
 * object exists, it then adds an output PDO, an input PDO, one slave SDO and one or more SDOs that
 * carry per-submodule config blocks, and finally appends four fixed status and control PDOs.
 * CreateModuleConfig builds each config block and picks the interface, port or virtual writer by
 * subslot number. Both lists are instance state that every CreateProfile call clears and refills.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.EL6631
{
	/// <summary>
	/// This one object is both the factory and the profile it creates. CreateProfile refills this
	/// instance's lists and returns the instance itself, so each call replaces the result of the
	/// previous call.
	/// </summary>
	[TypeGuid("{B09389A5-592C-4C2A-82B3-AE0EF19FDBE6}")]
	internal class EL6631Profinet : IModularDeviceProfileFactory, IModularDeviceProfile
	{
        /// <summary>
        /// CreateProfile fills this in order: for each processed slave an output PDO then an input
        /// PDO, followed by the four fixed PDOs.
        /// </summary>
        private readonly List<IPDO> _liPDOs = new List<IPDO>();
        /// <summary>
        /// CreateProfile fills this in order: the master command first, then for each processed
        /// slave its slave command followed by its config chunks. The "Init Cmd" numbers in the
        /// names run in the same order.
        /// </summary>
        private readonly List<ISDO> _liSDOs = new List<ISDO>();

        ///<summary>  
        ///Calculates the size of the SDO in bits, depending on its type and set value
        ///</summary>  
        private UInt32 GetBitSize(ISDO sdo)
        {
             // Octet strings have no fixed size, so the size comes from the byte array itself. For
             // example, the 368-byte master command gives 2944 bits. Data must be a byte[] here or
             // the cast throws.
             if (sdo.Type == EthercatType.OctetString)
            {
                return (UInt32)(((byte[])sdo.Data).Length * 8);
            }
            else
                return GetBitSize(sdo.Type);
        }

        ///<summary>  
        ///Calculates the size of the SDO in bits, depending on its type
        ///</summary>  
        private UInt32 GetBitSize(EthercatType ethercatType)
        {
            // Only these five types have a fixed size. Any other type, including OctetString when
            // passed directly, throws.
            switch (ethercatType)
            {

                case EthercatType.Bit: return 1;
                case EthercatType.Boolean: return 1;
                case EthercatType.Integer8:  return 8;
                case EthercatType.Integer16: return 16;
                case EthercatType.Integer32: return 32;
                default:
                    throw new Exception("Unkown datatype");
            }
        }

        /// <summary>
        /// Appends a record-data block: a record count in the first bytes, then for each record an
        /// 8-byte header (index, length, transfer sequence, pad count) and its data padded to a
        /// multiple of 4. The buffer is sized as 30 bytes plus 8 plus the padded length per record,
        /// and any bytes not written stay zero. Example: records of length 5 and 8 both pad to 8,
        /// so uiLength = 30 + 16 + 16 = 62, while the writes end at offset 2 + 16 + 16 = 34.
        /// </summary>
        internal void CreateVirtualSubmodule(LList<byte> liConfigdata, Data.Submodule subModule)
        {
            UInt32 uiLength = 30;
            foreach (Data.RecordData data in subModule.recordData)
            {
                uiLength = uiLength + 8;
                // Rounds the length up to a multiple of 4: (5 + 3) / 4 * 4 = 8, and a length of 8
                // stays 8.
                uiLength = uiLength + (((data.length + 3) / 4) * 4);
            }
            byte[] bData = new byte[uiLength];
            BitConverter.GetBytes(subModule.recordDataCount).CopyTo(bData, 0);
            // Record headers start right after the two-byte count field.
            UInt32 uiOffset = 2;
            foreach (Data.RecordData data in subModule.recordData)
            {
                BitConverter.GetBytes(data.index).CopyTo(bData, uiOffset);
                uiOffset = uiOffset + 2;
                BitConverter.GetBytes((UInt16)data.length).CopyTo(bData, uiOffset);
                uiOffset = uiOffset + 2;
                BitConverter.GetBytes(data.transferSequence).CopyTo(bData, uiOffset);
                uiOffset = uiOffset + 2;
                // Number of pad bytes after the data, for example 8 - 5 = 3. It is stored so the
                // reader can skip them.
                UInt16 uiDummyBytes = (UInt16)((((data.length + 3) / 4) * 4) - data.length);
                BitConverter.GetBytes(uiDummyBytes).CopyTo(bData, uiOffset);
                uiOffset = uiOffset + 2;
                data.data.CopyTo(bData, uiOffset);
                // Skips the data and its padding, so each record takes 8 bytes plus a multiple of
                // 4.
                uiOffset = uiOffset + data.length + uiDummyBytes;
            }
            liConfigdata.AddRange(bData);
        }

        /// <summary>
        /// Appends a fixed 28-byte port block: rx delay at 0, tx delay at 2, flag word at 4, MAU
        /// type at 6, peer word at 10 and cable delay at 14. A section stays zero when portInfo or
        /// peerPort is absent, and the block is appended even when subModule is null.
        /// </summary>
        internal void CreatePortSubmodule(LDictionary<string, int> dictStationNames, LList<byte> liConfigdata, Data.Submodule subModule)
        {
            byte[] bData = new byte[28];
            if (subModule?.port?.portInfo != null)
            {
                BitConverter.GetBytes(subModule.port.portInfo.MaxPortRxDelay).CopyTo(bData, 0);
                BitConverter.GetBytes(subModule.port.portInfo.MaxPortTxDelay).CopyTo(bData, 2);
                // Flag bits: 1 port deactivation, 2 power budget control, 4 ring port config, 8
                // default ring port. For example, deactivation plus default ring port gives 9.
                UInt16 uiTemp = 0;
                if (subModule.port.portInfo.PortDeactivationSupported)
                {
                    uiTemp = (UInt16)(uiTemp | 1);
                }
                if (subModule.port.portInfo.PowerBudgetControlSupported)
                {
                    uiTemp = (UInt16)(uiTemp | 2);
                }
                if (subModule.port.portInfo.SupportsRingportConfig)
                {
                    uiTemp = (UInt16)(uiTemp | 4);
                }
                if (subModule.port.portInfo.IsDefaultRingport)
                {
                    uiTemp = (UInt16)(uiTemp | 8);
                }
                BitConverter.GetBytes(uiTemp).CopyTo(bData, 4);
            }
            if (subModule?.port?.peerPort != null)
            {
                BitConverter.GetBytes(subModule.port.peerPort.MAUType).CopyTo(bData, 6);
                // The peer word is written only for a positive peer port number; otherwise bytes
                // 10 to 13 stay zero.
                if (subModule.port.PeerPortNr > 0)
                {
                    // The low 16 bits hold the peer port number. The high 16 bits hold the peer
                    // station's deviceIndex plus one, taken from dictStationNames, so port 2 on
                    // the station with index 0 gives 0x00010002. An unknown station name leaves
                    // the high half zero.
                    UInt32 uiTemp = (UInt32)(subModule.port.PeerPortNr & 0xffff);
                    if (dictStationNames.TryGetValue(subModule.port.PeerStationName, out int iStationIndex))
                    {
                        uiTemp = (UInt32)((uiTemp) | (((iStationIndex + 1) & 0xffff) << 16));
                    }
                    BitConverter.GetBytes(uiTemp).CopyTo(bData, 10);
                }
                // The delay is truncated to an int, then divided by 6 with integer division, for
                // example 100 gives 16. The result is narrowed to 16 bits.
                int iCableDelay = (int)subModule.port.peerPort.CableDelay / 6;
                BitConverter.GetBytes((UInt16)iCableDelay).CopyTo(bData, 14);
            }
            liConfigdata.AddRange(bData);
        }

        /// <summary>
        /// Appends a 32-byte interface block. Only the RT class in the first two bytes is set;
        /// subModule is not read and the rest is zero.
        /// </summary>
        internal void CreateInterfaceSubmodule(LList<byte> liConfigdata, Data.Submodule subModule, UInt16 uiRtClass)
        {
            byte[] bData = new byte[32];
            BitConverter.GetBytes(uiRtClass).CopyTo(bData, 0);
            liConfigdata.AddRange(bData);
        }


        /// <summary>
        /// Returns false without appending anything when the interface info or the port info
        /// disallows parameterization. uiReference is then not advanced, and the caller drops the
        /// empty list and does not count it. Otherwise it appends the block and returns true.
        /// </summary>
        internal bool CreateModuleConfig(LDictionary<string, int> dictStationNames, LList<byte> liConfigdata, Config.ConfigManager configManager, Data.Submodule subModule, Data.Module module, UInt16 uiRtClass, ref UInt16 uiReference)
        {
            if ((subModule.pdev != null && subModule.pdev.interfaceInfo != null && subModule.pdev.interfaceInfo.ParameterizationDisallowed)
                || (subModule.port != null && subModule.port.portInfo != null && subModule.port.portInfo.ParameterizationDisallowed))
            {
                return false;
            }
            CreateModuleConfigInner(dictStationNames, liConfigdata, configManager, subModule, module, uiRtClass, ref uiReference);
            return true;
        }

        /// <summary>
        /// Writes a 28-byte submodule header followed by a type-specific block. Each appended
        /// config is therefore 28 + 32 bytes for the interface subslot, 28 + 28 for higher
        /// subslots, or 28 plus the virtual record block for all others.
        /// </summary>
        internal void CreateModuleConfigInner(LDictionary<string, int> dictStationNames, LList<byte> liConfigdata, Config.ConfigManager configManager, Data.Submodule subModule, Data.Module module, UInt16 uiRtClass, ref UInt16 uiReference)
        {
            byte[] bData = new byte[28];
            // Header offsets: api 0, slot 4, subslot 6, module ident 8, submodule ident 12, input
            // size 16, output size 20, reference 24, properties 26.
            BitConverter.GetBytes(subModule.api).CopyTo(bData, 0);
            BitConverter.GetBytes((UInt32)module.slotNumber).CopyTo(bData, 4);
            BitConverter.GetBytes(subModule.subslotNumber).CopyTo(bData, 6);
            BitConverter.GetBytes(module.identNr).CopyTo(bData, 8);
            BitConverter.GetBytes(subModule.identNr).CopyTo(bData, 12);
            // These are the same GetIOLength values that CreateProfile multiplies by 8 to get PDO
            // bit lengths.
            UInt32 uiInputSize = (UInt32)configManager.GetIOLength(subModule.inputInfos);
            UInt32 uiOutputSize = (UInt32)configManager.GetIOLength(subModule.outputInfos);
            BitConverter.GetBytes(uiInputSize).CopyTo(bData, 16);
            BitConverter.GetBytes(uiOutputSize).CopyTo(bData, 20);
            BitConverter.GetBytes(uiReference).CopyTo(bData, 24);
            // The counter is shared by reference across all submodules of one slave and starts at
            // 0 per slave. Each accepted submodule gets the next number: 0, 1, 2 and so on.
            uiReference++;
            // The initial 1 is always overwritten. The result is 2 for the interface subslot, 4
            // above it, 8 below it with no I/O, and 16 below it with I/O.
            UInt16 uiSubmoduleProperties = 1;
            if (subModule.subslotNumber == Config.Constants.IOD_INTERFACE_SUBSLOT)
            {
                uiSubmoduleProperties = 2;
            }
            else if (subModule.subslotNumber > Config.Constants.IOD_INTERFACE_SUBSLOT)
            {
                uiSubmoduleProperties = 4;
            }
            else if (uiInputSize == 0 && uiOutputSize == 0)
            {
                uiSubmoduleProperties = 8;
            }
            else
            {
                uiSubmoduleProperties = 16;
            }
            BitConverter.GetBytes(uiSubmoduleProperties).CopyTo(bData, 26);
            liConfigdata.AddRange(bData);

            // Uses the same subslot tests as the properties value, so the appended block always
            // matches the type written at offset 26.
            if (subModule.subslotNumber == Config.Constants.IOD_INTERFACE_SUBSLOT)
            {
                CreateInterfaceSubmodule(liConfigdata, subModule, uiRtClass);
                return;
            }
            if (subModule.subslotNumber > Config.Constants.IOD_INTERFACE_SUBSLOT)
            {
                CreatePortSubmodule(dictStationNames, liConfigdata, subModule);
                return;
            }
            CreateVirtualSubmodule(liConfigdata, subModule);
        }

        /// <summary>
        /// Adds entries for one submodule's input bits to pdo, in chunks of at most 240 bits. Only
        /// the first chunk carries an index, a subindex and a name; later chunks are "---"
        /// placeholders with index 0. With inputPS present, one extra bit is added per subchannel
        /// and the base index changes from 0x6001 to 0x6003. iSubModule advances only when at least
        /// one entry was added, so a submodule without inputs does not use a number.
        /// </summary>
        internal void AddInputs(PDO pdo, Data.Submodule submodule, long lInLength, uint uiSlaveIndex, ref int iSubModule)
        {
            bool bBoxState = false;
            if (submodule.inputPS != null)
            {
                lInLength = lInLength + submodule.inputPS.subChannels.Count;
                bBoxState = true;
            }
            if (lInLength > 0)
            {
                bool bSep = false;
                while (lInLength > 0)
                {
                    // Example: 520 bits give entries of 240, 240 and 40 bits. The first is named,
                    // the other two are "---".
                    long lLength = Math.Min(lInLength, 240);
                    var dicData = new DictionaryObject();
                    if (!bSep)
                    {
                        if (bBoxState)
                        {
                            // Each slave's indices are spaced 16 apart, so slave offset 2 gets
                            // 0x6023 here or 0x6021 below.
                            dicData.Index = (UInt32)(0x6003 + (uiSlaveIndex * 16));
                        }
                        else
                        {
                            dicData.Index = (UInt32)(0x6001 + (uiSlaveIndex * 16));
                        }
                        dicData.SubIndex = (ushort)iSubModule;
                        dicData.Name = "Input Data Submodule " + iSubModule;
                    }
                    else
                    {
                        dicData.Index = 0;
                        dicData.SubIndex = 0;
                        dicData.Name = "---";
                    }
                    dicData.BitSize =(UInt32)lLength;
                    dicData.Type = EthercatType.Integer8;
                    pdo.Entries.Add(dicData);
                    bSep = true;
                    lInLength -= lLength;
                }
                iSubModule++;
            }
        }
        /// <summary>
        /// Same chunking as AddInputs, but for output bits, with outputPS and base indices 0x7001
        /// and 0x7003. CreateProfile resets iSubModule between outputs and inputs, so the two
        /// number independently.
        /// </summary>
        internal void AddOutputs(PDO pdo, Data.Submodule submodule, long lOutLength, uint uiSlaveIndex, ref int iSubModule)
        {
            bool bBoxState = false;
            if (submodule.outputPS != null)
            {
                lOutLength = lOutLength + submodule.outputPS.subChannels.Count;
                bBoxState = true;
            }
            if (lOutLength > 0)
            {
                bool bSep = false;
                while (lOutLength > 0)
                {
                    long lLength = Math.Min(lOutLength, 240);
                    var dicData = new DictionaryObject();
                    if (!bSep)
                    {
                        if (bBoxState)
                        {
                            dicData.Index = (UInt32)(0x7003 + (uiSlaveIndex * 16));
                        }
                        else
                        {
                            dicData.Index = (UInt32)(0x7001 + (uiSlaveIndex * 16));
                        }
                        dicData.SubIndex = (ushort)iSubModule;
                        dicData.Name = "Output Data Submodule " + iSubModule;
                    }
                    else
                    {
                        dicData.Index = 0;
                        dicData.SubIndex = 0;
                        dicData.Name = "---";
                    }
                    dicData.BitSize = (UInt32)lLength;
                    dicData.Type = EthercatType.Integer8;
                    pdo.Entries.Add(dicData);
                    bSep = true;
                    lOutLength -= lLength;
                }
                iSubModule++;
            }
        }
        /// <summary>
        /// Always returns this. If the device, its meta object or the PNIO config or master config
        /// is missing, or there is not exactly one sub-object guid, both lists are left empty.
        /// </summary>
        public IModularDeviceProfile CreateProfile(PELTELOR.ElreVia.DeviceObject.IDeviceObject device)
        {
            _liPDOs.Clear();
            _liSDOs.Clear();
            if ((device == null) || (device.MetaObject == null) || (device.MetaObject.SubObjectGuids.Length != 1))
            {
                return this;
            }
            // The single sub-object is read as the parent device, and its guid locates the PNIO
            // config.
            IMetaObject iParentDevice = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.SubObjectGuids[0]);

            PNIOConfig pnIOConfig = APEnvironment.ConfigController.FindPNConfigByDevice(device.MetaObject.ProjectHandle, iParentDevice.ObjectGuid);
            if ((pnIOConfig == null) || (pnIOConfig.masterConfig == null))
            {
                return this;
            }
            // Numbers the SDO names across the whole profile, so they count up from 0 in list
            // order.
            UInt32 uiCommand = 0;
            SDO sdo;
            PDO pdo;
            DictionaryObject dicObject;
            byte[] bBaudrate;
            UInt16 uiPort;
            byte[] bPort;
            byte[] bSlaves;

            sdo = new SDO();
            sdo.Index = 0xF800;
            sdo.IsCompleteAccess = true;
            sdo.SubIndex = 0;
            sdo.Name = "EL6631 CoE Init Cmd " + uiCommand;
            uiCommand++;
            sdo.Type = EthercatType.OctetString;
            // Master command layout (368 bytes): 15 at 0, transfer sequence 1 at 2, station name
            // at 4, parameter 129 at 244, parameter 128 at 246, 60000 and 61000 at 248 and 250, IP
            // 252, subnet 256, gateway 260, fixed bytes 264 to 271, slave count 276.
            byte[] bData = new byte[256 + 112];
            UInt16 uiNumBytes = 15; // CMD_PN_READ
            UInt16 uiTransferSeq = 1;
            byte[] bNumBytes = BitConverter.GetBytes(uiNumBytes);
            byte[] bTransferSeq = BitConverter.GetBytes(uiTransferSeq);
            bNumBytes.CopyTo(bData, 0);
            bTransferSeq.CopyTo(bData, 2);
            if (!string.IsNullOrEmpty(pnIOConfig.masterConfig.StationName))
            {
                // The name is lowercased and cut to 240 characters, so it ends by offset 244.
                // ASCII encoding replaces non-ASCII characters with '?'.
                string stationName = pnIOConfig.masterConfig.StationName.ToLowerInvariant();
                if (stationName.Length > 240)
                {
                    stationName = stationName.Substring(0, 240);
                }
                byte[] bstationName = System.Text.ASCIIEncoding.ASCII.GetBytes(stationName);
                bstationName.CopyTo(bData, 4);
            }
            // Each connector overwrites offsets 244 and 246. The last connector with a parsable
            // 16-bit value wins; empty, non-numeric or out-of-range values leave the previous
            // bytes.
            foreach (IConnector connector in (iParentDevice.Object as IDeviceObject).Connectors)
            {
                IParameter pSetting = connector.HostParameterSet.GetParameter(129);
                if (pSetting != null && !string.IsNullOrEmpty(pSetting.Value))
                {
                    UInt16 tmp;
                    if (UInt16.TryParse(pSetting.Value, out tmp))
                    {
                        bBaudrate = BitConverter.GetBytes(tmp);
                        bBaudrate.CopyTo(bData, 244);
                    }
                }
                pSetting = connector.HostParameterSet.GetParameter(128);
                if (pSetting != null && !string.IsNullOrEmpty(pSetting.Value))
                {
                    UInt16 tmp;
                    if (UInt16.TryParse(pSetting.Value, out tmp))
                    {
                        bPort = BitConverter.GetBytes(tmp);
                        bPort.CopyTo(bData, 246);
                    }
                }
            }
            uiPort = 60000;
            bPort = BitConverter.GetBytes(uiPort);
            bPort.CopyTo(bData, 248);
            uiPort = 61000;
            bPort = BitConverter.GetBytes(uiPort);
            bPort.CopyTo(bData, 250);
            if (pnIOConfig.masterConfig.IPAddress != null)
            {
                // Each address array is copied whole at its offset, so a 4-byte array fills
                // exactly its slot before the next one.
                pnIOConfig.masterConfig.IPAddress.CopyTo(bData, 252);
            }
            if (pnIOConfig.masterConfig.SubnetMask != null)
            {
                pnIOConfig.masterConfig.SubnetMask.CopyTo(bData, 256);
            }
            if (pnIOConfig.masterConfig.DefaultGateway != null)
            {
                pnIOConfig.masterConfig.DefaultGateway.CopyTo(bData, 260);
            }
            // Stays 0 unless an interface connector returns an address. Exceptions from any
            // connector are swallowed so that the profile is still built, and the last matching
            // connector wins.
            UInt32 uiMacLast = 0;
            IDeviceObject iDevice = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid).Object as IDeviceObject;
            if (iDevice != null)
            {
                foreach (IConnector connector in iDevice.Connectors)
                {
                    try
                    {
                        if (connector.ModuleType == 0x41) // MODULETYPE_INTERFACE
                        {
                            UInt32 uiMacFirst;
                            (connector as IIoProvider).GetModuleAddress(out uiMacFirst, out uiMacLast);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            bData[264] = 0xC0;
            bData[265] = 0xA8;
            // Takes the low 16 bits of uiMacLast, high byte first: 0x1234 gives 0x12 then 0x34.
            bData[266] = (byte)((uiMacLast >> 8) & 0xff);
            bData[267] = (byte)(uiMacLast & 0xff);
            bData[268] = 1;
            bData[269] = 1;
            bData[270] = 0xFF;
            bData[271] = 0xFF;
            // Counts every configured slave, including those skipped below because their object
            // does not exist. The count is narrowed to 16 bits.
            bSlaves = BitConverter.GetBytes((UInt16)pnIOConfig.slaveDevices.Count);
            bSlaves.CopyTo(bData, 276);
            sdo.Data = bData;
            sdo.BitSize = GetBitSize(sdo);
            _liSDOs.Add(sdo);
            //Create PDO for each Slave
            UInt32 uiIndexOffset = 0;
            // Maps station names to deviceIndex for the peer lookups in CreatePortSubmodule. The
            // map is built before any slave is processed, so a port can refer to a later slave.
            // With duplicate names, the last slave's index wins.
            LDictionary<string, int> dictStationNames = new LDictionary<string, int>();
            foreach (SlaveConfig slave in pnIOConfig.slaveDevices)
            {
                dictStationNames[slave.StationName] = slave.deviceIndex;
            }
            foreach (SlaveConfig slave in pnIOConfig.slaveDevices)
            {
                // A slave without a project object adds nothing and does not use an index offset,
                // so offsets stay consecutive among the slaves that are processed.
                if (APEnvironment.ObjectMgr.ExistsObject(slave.projectHandle, slave.guid))
                {
                    pdo = new PDO();
                    string sSlaveAddress = slave.deviceName;

                    pdo.IsMandatory = true;
                    pdo.IsFixed = false;
                    // Offset 0 gives 0x1600, offset 1 gives 0x1601. Its box control entry goes at
                    // 0x7000 + 16 × offset.
                    pdo.Index = (UInt16)(0x1600 + uiIndexOffset);
                    pdo.SubIndex = 0;
                    pdo.Name = sSlaveAddress + "_Out";
                    pdo.IOType = EthercatPDOType.Inputs;
                    _liPDOs.Add(pdo);

                    dicObject = new DictionaryObject();
                    dicObject.Index = (UInt32)(0x7000 + (uiIndexOffset * 16));
                    dicObject.SubIndex = 1;// 0x01;
                    dicObject.Name = sSlaveAddress + "_BoxCtrl";
                    dicObject.BitSize = 16;
                    dicObject.Type = EthercatType.Integer16;
                    pdo.Entries.Add(dicObject);

                    // Output numbering starts at 1 and goes through the submodules in order: slave
                    // internal, slave submodules, then for each module its internal submodules and
                    // its submodule devices. Only submodules with output bits take a number.
                    int iSubModule = 1;
                    Config.ConfigManager configManager = APEnvironment.ConfigController.ConfigManager;
                    foreach (Data.Submodule submodule in slave.internalSubmodules)
                    {
                        // GetIOLength times 8 gives the length in bits that AddOutputs splits into
                        // chunks.
                        long lOutLength = configManager.GetIOLength(submodule.outputInfos) * 8;
                        AddOutputs(pdo, submodule, lOutLength, uiIndexOffset, ref iSubModule);
                    }
                    foreach (SubmoduleConfig submoduleConfig in slave.submoduleDevices)
                    {
                        long lOutLength = configManager.GetIOLength(submoduleConfig.submodule.outputInfos) * 8;
                        AddOutputs(pdo, submoduleConfig.submodule, lOutLength, uiIndexOffset, ref iSubModule);
                    }
                    foreach (ModuleConfig moduleConfig in slave.moduleDevices)
                    {
                        foreach (Data.Submodule submodule in moduleConfig.internalSubmodules)
                        {
                            long lOutLength = configManager.GetIOLength(submodule.outputInfos) * 8;
                            AddOutputs(pdo, submodule, lOutLength, uiIndexOffset, ref iSubModule);
                        }
                        foreach (SubmoduleConfig submoduleConfig in moduleConfig.submoduleDevices)
                        {
                            long lOutLength = configManager.GetIOLength(submoduleConfig.submodule.outputInfos) * 8;
                            AddOutputs(pdo, submoduleConfig.submodule, lOutLength, uiIndexOffset, ref iSubModule);
                        }
                    }

                    pdo = new PDO();
                    // The input PDO uses 0x1A00 + offset, with box state and box diag at 0x6000 +
                    // 16 × offset, subindices 1 and 2.
                    pdo.Index = (UInt16)(0x1A00 + uiIndexOffset);
                    pdo.IsMandatory = true;
                    pdo.IsFixed = false;
                    pdo.SubIndex = 0;
                    pdo.Name = sSlaveAddress + "_In";
                    pdo.IOType = EthercatPDOType.Outputs;
                    _liPDOs.Add(pdo);

                    dicObject = new DictionaryObject();
                    dicObject.Index = (UInt32)(0x6000 + (uiIndexOffset * 16));
                    dicObject.SubIndex = 1;// 0x01;
                    dicObject.Name = sSlaveAddress + "_BoxState";
                    dicObject.BitSize = 16;
                    dicObject.Type = EthercatType.Integer16;
                    pdo.Entries.Add(dicObject);

                    dicObject = new DictionaryObject();
                    dicObject.Index = (UInt32)(0x6000 + (uiIndexOffset * 16));
                    dicObject.SubIndex = 2;// 0x02;
                    dicObject.Name = sSlaveAddress + "_BoxDiag";
                    dicObject.BitSize = 16;
                    dicObject.Type = EthercatType.Integer16;
                    pdo.Entries.Add(dicObject);

                    // Input numbering restarts at 1, so it does not depend on how many output
                    // submodules were numbered.
                    iSubModule = 1;
                    foreach (Data.Submodule submodule in slave.internalSubmodules)
                    {
                        long lInLength = configManager.GetIOLength(submodule.inputInfos) * 8;
                        AddInputs(pdo, submodule, lInLength, uiIndexOffset, ref iSubModule);
                    }
                    foreach (SubmoduleConfig submoduleConfig in slave.submoduleDevices)
                    {
                        long lInLength = configManager.GetIOLength(submoduleConfig.submodule.inputInfos) * 8;
                        AddInputs(pdo, submoduleConfig.submodule, lInLength, uiIndexOffset, ref iSubModule);
                    }
                    foreach (ModuleConfig moduleConfig in slave.moduleDevices)
                    {
                        foreach (Data.Submodule submodule in moduleConfig.internalSubmodules)
                        {
                            long lInLength = configManager.GetIOLength(submodule.inputInfos) * 8;
                            AddInputs(pdo, submodule, lInLength, uiIndexOffset, ref iSubModule);
                        }
                        foreach (SubmoduleConfig submoduleConfig in moduleConfig.submoduleDevices)
                        {
                            long lInLength = configManager.GetIOLength(submoduleConfig.submodule.inputInfos) * 8;
                            AddInputs(pdo, submoduleConfig.submodule, lInLength, uiIndexOffset, ref iSubModule);
                        }
                    }

                    // Holds one byte list per accepted submodule for this slave. These lists are
                    // later packed into config SDOs, and the reference counter restarts at 0 for
                    // each slave.
                    LList<LList<byte>> liConfigData = new LList<LList<byte>>();
                    UInt16 uiReference = 0;
                    UInt16 uiNumInternalSubmodules = 0;
                    UInt16 uiNumFailingSubmodules = 0;
                    foreach (Data.Submodule submodule in slave.internalSubmodules)
                    {
                        // Counts slave-level submodules above the interface subslot, whether or
                        // not CreateModuleConfig accepts them. Module-level submodules are not
                        // counted here.
                        if (submodule.subslotNumber > Config.Constants.IOD_INTERFACE_SUBSLOT)
                        {
                            ++uiNumFailingSubmodules;
                        }
                        LList<byte> liConfig = new LList<byte>();
                        if (CreateModuleConfig(dictStationNames, liConfig, configManager, submodule, slave.module, slave.slaveParams.RTClass, ref uiReference))
                        {
                            liConfigData.Add(liConfig);
                            ++uiNumInternalSubmodules;
                        }
                    }
                    foreach (SubmoduleConfig submoduleConfig in slave.submoduleDevices)
                    {
                        // The null check applies only to the counting. CreateModuleConfig is still
                        // called with the same submodule.
                        if (submoduleConfig.submodule != null && submoduleConfig.submodule.subslotNumber > Config.Constants.IOD_INTERFACE_SUBSLOT)
                        {
                            ++uiNumFailingSubmodules;
                        }
                        LList<byte> liConfig = new LList<byte>();
                        if (CreateModuleConfig(dictStationNames, liConfig, configManager, submoduleConfig.submodule, slave.module, slave.slaveParams.RTClass, ref uiReference))
                        {
                            liConfigData.Add(liConfig);
                            ++uiNumInternalSubmodules;
                        }
                    }

                    foreach (ModuleConfig moduleConfig in slave.moduleDevices)
                    {
                        foreach (Data.Submodule submodule in moduleConfig.internalSubmodules)
                        {
                            LList<byte> liConfig = new LList<byte>();
                            if (CreateModuleConfig(dictStationNames, liConfig, configManager, submodule, moduleConfig.module, slave.slaveParams.RTClass, ref uiReference))
                            {
                                liConfigData.Add(liConfig);
                                ++uiNumInternalSubmodules;
                            }
                        }
                        foreach (SubmoduleConfig submoduleConfig in moduleConfig.submoduleDevices)
                        {
                            LList<byte> liConfig = new LList<byte>();
                            if (CreateModuleConfig(dictStationNames, liConfig, configManager, submoduleConfig.submodule, moduleConfig.module, slave.slaveParams.RTClass, ref uiReference))
                            {
                                liConfigData.Add(liConfig);
                                ++uiNumInternalSubmodules;
                            }
                        }
                    }

                    sdo = new SDO();
                    // The slave command goes at 0x8000 + 16 × offset, and its config chunks follow
                    // from 0x8002 upward.
                    sdo.Index = (UInt32)(0x8000 + (uiIndexOffset * 16));
                    sdo.IsCompleteAccess = true;
                    sdo.SubIndex = 0;
                    sdo.Name = "EL6631 CoE Init Cmd " + uiCommand;
                    uiCommand++;
                    sdo.Type = EthercatType.OctetString;
                    // Slave command layout (356 bytes): 58 at 0, name 2, device ID 242, vendor ID
                    // 244, port 248, IP 250, bytes 254–255, flags 256, relation kind 258, IP 260,
                    // subnet 264, gateway 268, timeout 272, UUID index 274, alarm reference 276,
                    // API counts 278–282, module count 284, submodule counts 286 and 288, send
                    // clock 308, reduction ratio 310, watchdog 312 and 314.
                    bData = new byte[112 + 4 + 240];
                    uiNumBytes = 58; // CMD_PN_SLAVE
                    bNumBytes = BitConverter.GetBytes(uiNumBytes);
                    bNumBytes.CopyTo(bData, 0);
                    if (slave.slaveCom != null)
                    {
                        string stationName = slave.slaveCom.StationName.ToLowerInvariant();
                        if (stationName.Length > 240)
                        {
                            stationName = stationName.Substring(0, 240);
                        }
                        byte[] bstationName = System.Text.ASCIIEncoding.ASCII.GetBytes(stationName);
                        bstationName.CopyTo(bData, 2);
                        // The IP is written at both 250 and 260. The port at 248 and the bytes at
                        // 254–255 are set only when an IP exists.
                        if (slave.slaveCom.IPAddress != null)
                        {
                            slave.slaveCom.IPAddress.CopyTo(bData, 260);
                            UInt16 uiVirtualPort = 0x100A;
                            byte[] bVirtualPort = BitConverter.GetBytes(uiVirtualPort);
                            bVirtualPort.CopyTo(bData, 248);
                            slave.slaveCom.IPAddress.CopyTo(bData, 250);
                            bData[254] = 1;
                            bData[255] = 1;
                        }
                        if (slave.slaveCom.SubnetMask != null)
                        {
                            slave.slaveCom.SubnetMask.CopyTo(bData, 264);
                        }
                        if (slave.slaveCom.DefaultGateway != null)
                        {
                            slave.slaveCom.DefaultGateway.CopyTo(bData, 268);
                        }
                    }
                    if (slave.slaveParams != null)
                    {
                        byte[] bDevID = BitConverter.GetBytes(slave.slaveParams.deviceID);
                        bDevID.CopyTo(bData, 242);
                        byte[] bVendorID = BitConverter.GetBytes(slave.slaveParams.vendorID);
                        bVendorID.CopyTo(bData, 244);
                        bool bMultipleWrite = false;
                        if (slave.slaveParams.MultipleWriteSupported)
                        {
                            bMultipleWrite = true;
                        }
                        if (bMultipleWrite)
                        {
                            // Set only when multiple write is supported; otherwise the flag word
                            // at 256 stays zero.
                            UInt16 uiFlags = 0x020;
                            byte[] bFlags = BitConverter.GetBytes(uiFlags);
                            bFlags.CopyTo(bData, 256);
                        }
                        UInt16 uiApplicationRelationKind = 0x0001;
                        byte[] bApplicationRelationKind = BitConverter.GetBytes(uiApplicationRelationKind);
                        bApplicationRelationKind.CopyTo(bData, 258);
                        UInt16 uiRelationTimeout = 0xC000;
                        byte[] bRelationTimeout = BitConverter.GetBytes(uiRelationTimeout);
                        bRelationTimeout.CopyTo(bData, 272);
                        byte[] bUUIDIndex = BitConverter.GetBytes(slave.slaveParams.ObjectUUID_LocalIndex);
                        bUUIDIndex.CopyTo(bData, 274);
                        UInt16 uiLocalAlarmReference = 0;
                        byte[] bLocalAlarmReference = BitConverter.GetBytes(uiLocalAlarmReference);
                        bLocalAlarmReference.CopyTo(bData, 276);
                        UInt16 uiNumHardwareConfigApis = 1;
                        byte[] bNumHardwareConfigApis = BitConverter.GetBytes(uiNumHardwareConfigApis);
                        bNumHardwareConfigApis.CopyTo(bData, 278);
                        UInt16 uiAPI = 1;
                        byte[] bAPI = BitConverter.GetBytes(uiAPI);
                        bAPI.CopyTo(bData, 280);
                        UInt16 uiNumHardwareConfigModules = 1;
                        byte[] bNumIOPNModules = BitConverter.GetBytes(uiNumHardwareConfigModules);
                        bNumIOPNModules.CopyTo(bData, 282);
                        // One more than the number of module devices, so 3 modules give 4.
                        UInt16 uiNumberHardwareConfigModules = (UInt16)(slave.moduleDevices.Count + 1);
                        byte[] bNumberIOPNModules = BitConverter.GetBytes(uiNumberHardwareConfigModules);
                        bNumberIOPNModules.CopyTo(bData, 284);
                        byte[] bNumberInternalSubmodules = BitConverter.GetBytes(uiNumInternalSubmodules);
                        bNumberInternalSubmodules.CopyTo(bData, 286);
                        byte[] bNumberFailingSubmodules = BitConverter.GetBytes(uiNumFailingSubmodules);
                        bNumberFailingSubmodules.CopyTo(bData, 288);
                        byte[] bSendClock = BitConverter.GetBytes(slave.slaveParams.SendClock);
                        bSendClock.CopyTo(bData, 308);
                        byte[] bReductionRatio = BitConverter.GetBytes(slave.slaveParams.ReductionRatio);
                        bReductionRatio.CopyTo(bData, 310);
                        UInt16 uiWatchdogFactor = 1;
                        byte[] bWatchdogFactor = BitConverter.GetBytes(uiWatchdogFactor);
                        bWatchdogFactor.CopyTo(bData, 312);
                        UInt16 uiWatchdogInterval = slave.slaveParams.WatchdogInterval;
                        // When the watchdog is disabled, the interval is forced to 3; otherwise
                        // the configured interval is used.
                        if (!slave.slaveParams.WatchdogEnabled)
                        {
                            uiWatchdogInterval = 3;
                        }
                        byte[] bWatchdogInterval = BitConverter.GetBytes(uiWatchdogInterval);
                        bWatchdogInterval.CopyTo(bData, 314);
                    }
                    sdo.Data = bData;
                    sdo.BitSize = GetBitSize(sdo);
                    _liSDOs.Add(sdo);

                    // Packs the config blocks into SDOs of up to 17 blocks each, at 0x8002 + 16 ×
                    // offset + position. For example, 40 blocks give chunks of 17, 17 and 6 at
                    // 0x8002, 0x8003 and 0x8004 for offset 0. With no blocks, no config SDO is
                    // added.
                    UInt32 uiPosition = 0;
                    // The step is limited to Count, so the last short chunk ends exactly at Count
                    // and the loop stops.
                    for (uint i = 0; i < liConfigData.Count; i = (UInt32)Math.Min(liConfigData.Count, i+17))
                    {
                        UInt32 uiMax = (UInt32)Math.Min(liConfigData.Count, i + 17);
                        UInt32 uiLength = 0;
                        for (uint y = i; y < uiMax; ++y)
                        {
                            uiLength = uiLength + (UInt32)liConfigData[(int)y].Count;
                        }
                        // The buffer is the blocks' total size plus 2 for the leading word.
                        bData = new byte[uiLength+2];
                        // The leading word is the chunk's block count times 15: 17 blocks give
                        // 255, and 6 blocks give 90.
                        uiNumBytes = (UInt16)((uiMax-i) * 15);
                        bNumBytes = BitConverter.GetBytes(uiNumBytes);
                        bNumBytes.CopyTo(bData, 0);
                        UInt32 uiOffset = 2;
                        for (uint y = i; y < uiMax; ++y)
                        {
                            liConfigData[(int)y].CopyTo(bData, (int)uiOffset);
                            uiOffset = uiOffset + (UInt32)liConfigData[(int)y].Count;
                        }
                        sdo = new SDO();
                        sdo.Index = (UInt32)(0x8002 + (uiIndexOffset * 16) + uiPosition);
                        sdo.SubIndex = 0;
                        sdo.IsCompleteAccess = true;
                        sdo.Type = EthercatType.OctetString;
                        sdo.Name = "EL6631 CoE Init Cmd " + uiCommand;
                        uiCommand++;
                        sdo.Data = bData;
                        sdo.BitSize = GetBitSize(sdo);
                        _liSDOs.Add(sdo);
                        ++uiPosition;
                    }

                    // Advanced only for slaves that were processed, which keeps the PDO and SDO
                    // index ranges consecutive.
                    ++uiIndexOffset;
                }
            }

            // These four PDOs are always appended after the slaves, even when there are none. This
            // one holds three 16-bit words at 0xF100, subindices 1 to 3.
            pdo = new PDO();
            pdo.IsMandatory = true;
            pdo.IsFixed = false;
            pdo.Index = 0x1BFE;
            pdo.SubIndex = 0;
            pdo.Name = "PnIoProtocolState";
            pdo.IOType = EthercatPDOType.Outputs;
            _liPDOs.Add(pdo);

            dicObject = new DictionaryObject();
            dicObject.Index = (UInt32)0xF100;
            dicObject.SubIndex = 1;// 0x01;
            dicObject.Name = "DevState";
            dicObject.BitSize = 16;
            dicObject.Type = EthercatType.Integer16;
            pdo.Entries.Add(dicObject);

            dicObject = new DictionaryObject();
            dicObject.Index = (UInt32)0xF100;
            dicObject.SubIndex = 2;// 0x02;
            dicObject.Name = "PnIoError";
            dicObject.BitSize = 16;
            dicObject.Type = EthercatType.Integer16;
            pdo.Entries.Add(dicObject);

            dicObject = new DictionaryObject();
            dicObject.Index = (UInt32)0xF100;
            dicObject.SubIndex = 3;// 0x03;
            dicObject.Name = "PnIoDiag";
            dicObject.BitSize = 16;
            dicObject.Type = EthercatType.Integer16;
            pdo.Entries.Add(dicObject);

            // A single 16-bit word at 0xF101.
            pdo = new PDO();
            pdo.IsMandatory = true;
            pdo.IsFixed = false;
            pdo.Index = 0x1BFF;
            pdo.SubIndex = 0;
            pdo.Name = "ECatState";
            pdo.IOType = EthercatPDOType.Outputs;
            _liPDOs.Add(pdo);

            dicObject = new DictionaryObject();
            dicObject.Index = (UInt32)0xF101;
            dicObject.SubIndex = 1;// 0x01;
            dicObject.Name = "ECatState";
            dicObject.BitSize = 16;
            dicObject.Type = EthercatType.Integer16;
            pdo.Entries.Add(dicObject);

            // A single 16-bit word at 0xF200.
            pdo = new PDO();
            pdo.IsMandatory = true;
            pdo.IsFixed = false;
            pdo.Index = 0x17FE;
            pdo.SubIndex = 0;
            pdo.Name = "PnIoProtocolCtrl";
            pdo.IOType = EthercatPDOType.Inputs;
            _liPDOs.Add(pdo);

            dicObject = new DictionaryObject();
            dicObject.Index = (UInt32)0xF200;
            dicObject.SubIndex = 1;// 0x01;
            dicObject.Name = "DevCtrl";
            dicObject.BitSize = 16;
            dicObject.Type = EthercatType.Integer16;
            pdo.Entries.Add(dicObject);

            // A single 16-bit word at 0xF201.
            pdo = new PDO();
            pdo.IsMandatory = true;
            pdo.IsFixed = false;
            pdo.Index = 0x17FF;
            pdo.SubIndex = 0;
            pdo.Name = "ECatCtrl";
            pdo.IOType = EthercatPDOType.Inputs;
            _liPDOs.Add(pdo);

            dicObject = new DictionaryObject();
            dicObject.Index = (UInt32)0xF201;
            dicObject.SubIndex = 1;// 0x01;
            dicObject.Name = "ECatCtrl";
            dicObject.BitSize = 16;
            dicObject.Type = EthercatType.Integer16;
            pdo.Entries.Add(dicObject);

            return this;
        }

        /// <summary>
        /// Returns the field itself, so a later CreateProfile call clears and refills a list the
        /// caller already holds.
        /// </summary>
        public List<IPDO> PDOList
        {
            get { return _liPDOs; }
        }

        /// <summary>
        /// Returns the live field as well, which changes on every CreateProfile call.
        /// </summary>
        public List<ISDO> SDOList
        {
            get { return _liSDOs; }
        }
    }
}
