/*
 * Builds the EtherCAT startup configuration for a PROFINET device terminal from the project's
 * device tree. CreateProfile reads the head module and the other modules through LoadModule and
 * DeviceData, then turns their slots and submodules into CoE init SDOs and into output and input
 * PDOs whose entries follow each submodule's data lengths. The class returns itself as the
 * profile, so the results live in two lists that PDOList and SDOList expose. Every CreateProfile
 * call clears and refills those lists, so the properties reflect only the most recent call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Command;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO.EL6631
{
    [TypeGuid("{D63477D1-843E-40ED-B6F4-27A61BA49498}")]
    internal class EL6631_0010_Profinet_Device : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        #region members
        /// <summary>
        /// Upper limit of 48-byte submodule records packed into one 0x8002-series SDO; more
        /// submodules spill into further SDOs.
        /// </summary>
        private const uint maxConfigElementsPerCmd = 17;
        /// <summary>
        /// Filled by CreateProfile and handed out unchanged by PDOList, so callers see the lists
        /// owned by this instance.
        /// </summary>
        private readonly List<IPDO> _liPDOs = new List<IPDO>();
        private readonly List<ISDO> _liSDOs = new List<ISDO>();
        #endregion members

        /// <summary>
        /// Reads one module and its submodules from the connector's host parameters. The struct at
        /// 0x00011000 gives the module's SlotNumber and ModuleId. It also feeds the first
        /// submodule, because the loop reads submodule fields before fetching the next struct.
        /// Later structs sit 65536 apart: i = 1 reads 0x00021000 next, i = 2 reads 0x00031000. The
        /// loop ends at the first missing struct, or once i reaches 40960. Submodules with identNr
        /// 0 are read but not kept. The method always returns a module, even one with no
        /// submodules.
        /// </summary>
        internal DeviceModule LoadModule(IDeviceManagerInfo moduleInfo, IConnector moduleCon)
        {
            DeviceData deviceData = new DeviceData();

            DeviceModule module = new DeviceModule();
            module.projectHandle = moduleInfo.ProjectHandle;
            module.guid = moduleInfo.ObjectGuid;
            module.deviceName = moduleInfo.Object.MetaObject.Name;
            module.connectorID = moduleCon.ConnectorId;

            IParameterSet2 paSet = moduleCon.HostParameterSet as IParameterSet2;
            DeviceEditor.Util.ParameterSetAdapter parameterSet = new DeviceEditor.Util.ParameterSetAdapter(paSet);

            DeviceEditor.Util.StructParameter struc = parameterSet.ReadStruct(0x00011000);
            module.slotNumber = (ushort)struc.ReadNumber<ushort>("SlotNumber");
            module.identNr = (uint)struc.ReadNumber<uint>("ModuleId");

            for (int i = 1; (struc.Exists && i < 40960); i++)
            {
                DeviceSubmodule submodule = deviceData.LoadSubmodule(i, paSet);
                submodule.subslotNumber = (ushort)struc.ReadNumber<ushort>("SubslotNumber");
                submodule.identNr = (uint)struc.ReadNumber<uint>("SubmoduleId");

                // Each length is looked up under two parameter names. The long name wins when it
                // exists, and the short name is the fallback.
                DeviceEditor.Util.NumberParameter<uint> provDataLen = struc.ReadNumber<uint>("ProvidedDataLen");
                if (provDataLen.Exists)
                {
                    submodule.providedDataLen = (uint)provDataLen;
                }
                else
                {
                    submodule.providedDataLen = (uint)struc.ReadNumber<uint>("ProvDataLen");
                }

                DeviceEditor.Util.NumberParameter<uint> consDataLen = struc.ReadNumber<uint>("ConsumedDataLen");
                if (consDataLen.Exists)
                {
                    submodule.consumedDataLen = (uint)consDataLen;
                }
                else
                {
                    submodule.consumedDataLen = (uint)struc.ReadNumber<uint>("ConsDataLen");
                }
                submodule.api = (uint)struc.ReadNumber<uint>("API");

                if (submodule.identNr > 0)
                {
                    module.internalSubmodules.Add(submodule);
                }
                struc = parameterSet.ReadStruct(0x00011000 + i * 65536);
            }
            return module;
        }

        /// <summary>
        /// Rebuilds the PDO and SDO lists for the given device and returns this instance. Both
        /// lists stay empty when the device has no meta object, does not have exactly one
        /// sub-object, or when no further modules load. The SDOs come out in a fixed order: 0xF800,
        /// 0x8000, then 0x8002 onward. Their names carry a running counter, "CoE Init Cmd 0", "1",
        /// and so on.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            // Cleared first so repeated calls do not add to the previous result, including the
            // early returns below, which leave the lists empty.
            _liPDOs.Clear();
            _liSDOs.Clear();
            bool is6633 = false;
            if (device == null || device.MetaObject == null || device.MetaObject.SubObjectGuids.Length != 1)
            {
                return this;
            }
            IMetaObject subObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.SubObjectGuids[0]);
            IDeviceManagerInfo headInfo = APEnvironment.DeviceMgr.CreateInfo(subObject.ProjectHandle, subObject.ObjectGuid);
            DeviceData projData = new DeviceData();
            IConnector headCon = projData.GetDeviceConnector(headInfo);
            DeviceModule head = LoadModule(headInfo, headCon);

            List<DeviceModule> mods = projData.LoadModules(headInfo);

            if (head == null || mods == null || mods.Count == 0)
            {
                return this;
            }
            string deviceName;
            // The variant is taken from a parameter on the first connector. It counts as EL6633
            // only when the value parses as a uint whose upper 16 bits equal 6633 (for example
            // 6633 × 65536 = 434700288). Anything else, including a missing parameter, gives
            // EL6631.
            IParameter p0010 = device.Connectors[0].HostParameterSet.GetParameter(0x40101802);
            uint idNr;
            if (p0010 != null && uint.TryParse(p0010.Value, out idNr) && idNr >> 16 == 6633)
            {
                is6633 = true;
                deviceName = "EL6633";
            }
            else
            {
                deviceName = "EL6631";
            }

            // Counts the head module plus the loaded modules; three loaded modules give 4.
            int slotCount = mods.Count + 1;

            ConfigControls.DeviceModel model = new ConfigControls.DeviceModel();
            System.Collections.Generic.IList<IConnector> cons = headInfo.FindConnectors(83 /*Fieldbus*/, ConnectorRole.Parent);
            foreach (IConnector con in cons)
            {
                model.LoadData(con);
            }

            // The head module goes first, so its submodules get the lowest running numbers and PDO
            // entry numbers.
            List<DeviceModule> mods2 = new List<DeviceModule>();
            mods2.Add(head);
            mods2.AddRange(mods);

            ushort submoduleNum = 0;
            ushort slaveInitCmdCnt = 0;

            #region External init commands
            {
                SDO sdo = new SDO();
                sdo.Index = 0xF800;
                sdo.IsCompleteAccess = true;
                sdo.SubIndex = 0;
                sdo.Name = deviceName + " CoE Init Cmd " + slaveInitCmdCnt;
                ++slaveInitCmdCnt;
                sdo.Type = EthercatType.HEX_DATA;
                // 28-byte payload: four 16-bit words at offsets 0 to 6, then zeroed fields whose
                // names are given in the trailing comments.
                byte[] blob = new byte[28];
                ushort n = 0x09;
                byte[] num = BitConverter.GetBytes(n);
                num.CopyTo(blob, 0);
                BitConverter.GetBytes((ushort)2).CopyTo(blob, 2);
                BitConverter.GetBytes((ushort)1).CopyTo(blob, 4);
                BitConverter.GetBytes((ushort)2).CopyTo(blob, 6);
                BitConverter.GetBytes((ushort)0).CopyTo(blob, 8); // SlaveIndex
                BitConverter.GetBytes((ushort)0).CopyTo(blob, 10); // Reserved

                byte[] forceByte = new byte[6];
                forceByte.CopyTo(blob, 12); // force
                BitConverter.GetBytes((ushort)0).CopyTo(blob, 18); // ForceValueLength
                forceByte.CopyTo(blob, 20); // forceMask
                BitConverter.GetBytes((ushort)0).CopyTo(blob, 26); // ForceMaskLength

                sdo.Data = blob;
                sdo.BitSize = GetBitSize(sdo);
                _liSDOs.Add(sdo);
            }
            #endregion

            #region Configure Device
            {
                SDO sdo = new SDO();
                sdo.Index = 0x8000;
                sdo.IsCompleteAccess = true;
                sdo.SubIndex = 0;
                sdo.Name = deviceName + " CoE Init Cmd " + slaveInitCmdCnt;
                ++slaveInitCmdCnt;
                sdo.Type = EthercatType.HEX_DATA;
                // 324-byte payload. The lowercase station name sits from offset 2, the device
                // number at 242, and a parameter block starts at offset 246.
                byte[] blob = new byte[324];
                ushort n = 0x2E;
                byte[] num = BitConverter.GetBytes(n);
                num.CopyTo(blob, 0);

                String deviceNameLower = model.StationName.ToLowerInvariant();
                // Truncating to 240 characters keeps the ASCII name inside bytes 2..241, so it
                // cannot overrun the device number written at 242.
                if (deviceNameLower.Length > 240)
                {
                    deviceNameLower = deviceNameLower.Substring(0, 240);
                }

                byte[] bytes = Encoding.ASCII.GetBytes(deviceNameLower);
                bytes.CopyTo(blob, 2);
                if (is6633)
                {
                    BitConverter.GetBytes((ushort)6633).CopyTo(blob, 242);
                }
                else
                {
                    BitConverter.GetBytes((ushort)6631).CopyTo(blob, 242);
                }
                BitConverter.GetBytes((ushort)288).CopyTo(blob, 244);
                if (model.IPAddress != null)
                {
                    model.IPAddress.CopyTo(blob, 246 + 14);
                    model.IPAddress.CopyTo(blob, 246);
                    
                    blob[246 + 8] = 0x01;
                    blob[246 + 9] = 0x01;
                }
                
                if (model.SubnetMask != null)
                {
                    model.SubnetMask.CopyTo(blob, 246 + 18);
                }
                
                if (model.DefaultGateway != null)
                {
                    model.DefaultGateway.CopyTo(blob, 246 + 22);
                }

                // Bit 0x08 is set when a station name is present, and bit 0x10 only when IP
                // address, subnet mask and gateway are all present. Both together give 0x18.
                ushort flags = 0;
                if (!String.IsNullOrEmpty(model.StationName)) flags |= 0x08;
                if (model.IPAddress != null && model.SubnetMask != null && model.DefaultGateway != null) flags |= 0x10;

                BitConverter.GetBytes(flags).CopyTo(blob, 246 + 6); // Flags

                BitConverter.GetBytes((ushort)1).CopyTo(blob, 246 + 8); // ReportNameLLDPActive	
                BitConverter.GetBytes((ushort)0xc351).CopyTo(blob, 246 + 10);	// MicroTick_Timeout
                BitConverter.GetBytes((ushort)0xc350).CopyTo(blob, 246 + 12);	// MicroTickInterval_MAXEXP
                BitConverter.GetBytes((ushort)0xc000).CopyTo(blob, 246 + 26);	// Configuration_id

                // IO-Device: Slot Diag Adr Range
                BitConverter.GetBytes((ushort)1).CopyTo(blob, 246 + 30);
                BitConverter.GetBytes((ushort)slotCount).CopyTo(blob, 246 + 32);
                // IO-Device: Slot Param Adr Range
                BitConverter.GetBytes((ushort)1).CopyTo(blob, 246 + 34);
                BitConverter.GetBytes((ushort)slotCount).CopyTo(blob, 246 + 36);

                // Totals the submodules of the head and all modules; the same set becomes the
                // 48-byte records below.
                int submoduleCount = 0;
                foreach (DeviceModule module in mods2)
                {
                    submoduleCount += module.internalSubmodules.Count;
                }
                BitConverter.GetBytes((ushort)submoduleCount).CopyTo(blob, 246 + 38);
                BitConverter.GetBytes((ushort)(0xFFFF)).CopyTo(blob, 246 + 40);

                sdo.Data = blob;
                sdo.BitSize = GetBitSize(sdo);
                _liSDOs.Add(sdo);
            }
            #endregion

            #region Add Submodules
            LList<LList<byte>> submodules = new LList<LList<byte>>();
            foreach (DeviceModule module in mods2)
            {
                foreach (DeviceSubmodule submodule in module.internalSubmodules)
                {
                    LList<byte> lBytes = new LList<byte>();
                    ushort subslotNumber = submodule.subslotNumber;
                    UInt32 moduleId = module.identNr;
                    UInt32 subId = submodule.identNr;
                    UInt32 providedLength = submodule.providedDataLen;
                    UInt32 consumedLength = submodule.consumedDataLen;

                    // Each record is 48 bytes, but only the first 28 are written. These hold a
                    // zero dword, slot, subslot, module ID, submodule ID, provided and consumed
                    // lengths, the running submodule number and the iops value. The remaining
                    // bytes stay zero.
                    byte[] b = new byte[48];
                    BitConverter.GetBytes((uint)0).CopyTo(b, 0);
                    BitConverter.GetBytes((ushort)module.slotNumber).CopyTo(b, 4);
                    BitConverter.GetBytes((ushort)subslotNumber).CopyTo(b, 6);
                    BitConverter.GetBytes((uint)moduleId).CopyTo(b, 8);
                    BitConverter.GetBytes((uint)subId).CopyTo(b, 12);
                    BitConverter.GetBytes((uint)providedLength).CopyTo(b, 16);
                    BitConverter.GetBytes((uint)consumedLength).CopyTo(b, 20);
                    BitConverter.GetBytes(submoduleNum).CopyTo(b, 24);
                    // The value depends on the submodule ID: 8 below 32768, 2 at exactly 32768,
                    // and 4 above it. For example, 0x8001 gives 4.
                    ushort iops = 8;
                    if (subId == 32768)
                    {
                        iops = 2;
                    }
                    if (subId > 32768)
                    {
                        iops = 4;
                    }
                    BitConverter.GetBytes(iops).CopyTo(b, 26);
                    ++submoduleNum;

                    lBytes.AddRange(b);
                    submodules.Add(lBytes);
                }
            }

            UInt32 submoduleConfigOffset = 0;
            // Packs the records into SDOs of at most 17. Forty submodules give groups of 17, 17
            // and 6 at indices 0x8002, 0x8003 and 0x8004. No submodules means no such SDO.
            for (UInt32 i = 0; i < submodules.Count; i += maxConfigElementsPerCmd)
            {
                UInt32 end = (UInt32)Math.Min(submodules.Count, i + maxConfigElementsPerCmd);
                UInt32 sum = 0;
                for (UInt32 j = i; j < end; ++j)
                {
                    sum += (UInt32)(submodules[(int)j]).Count;
                }

                UInt32 cur = 2;
                // Payload length is a 2-byte header plus the group's records: 17 records give 2 +
                // 17 × 48 = 818 bytes.
                byte[] b = new byte[sum + 2];
                // The header holds the group's record count times 15, so 17 records give 255 and 6
                // give 90.
                UInt16 n = (UInt16)((end - i) * 15);
                byte[] num = BitConverter.GetBytes(n);
                num.CopyTo(b, 0);

                for (UInt32 j = i; j < end; ++j)
                {
                    (submodules[(int)j]).CopyTo(b, (int)cur);
                    cur += (UInt32)(submodules[(int)j]).Count;
                }

                SDO sdo = new SDO();
                sdo.Index = 0x8002 + submoduleConfigOffset;
                sdo.SubIndex = 0;
                sdo.IsCompleteAccess = true;
                sdo.Type = EthercatType.HEX_DATA;
                sdo.Name = deviceName + " CoE Init Cmd " + slaveInitCmdCnt;
                ++slaveInitCmdCnt;
                sdo.Data = b;
                sdo.BitSize = GetBitSize(sdo);
                _liSDOs.Add(sdo);
                ++submoduleConfigOffset;
            }
            #endregion

            #region Output-PDO
            PDO pdoOut = new PDO();
            pdoOut.IsMandatory = true; pdoOut.IsFixed = false;
            pdoOut.Index = 0x1600;
            pdoOut.SubIndex = 0;
            pdoOut.Name = deviceName + "-0010_Out";
            pdoOut.IOType = EthercatPDOType.RX_PDO;

            // The 16-bit control word at 0x7000:01 always comes first, ahead of any submodule
            // data.
            DictionaryObject entry = new DictionaryObject();
            entry.Index = 0x7000; entry.SubIndex = 0x01; entry.Name = deviceName + "_Ctrl";
            entry.BitSize = 16; entry.Type = EthercatType.WORD;
            pdoOut.Entries.Add(entry);

            // Numbers the output entries. It advances only for submodules with consumed data, so
            // subindices stay consecutive even when some submodules have none.
            int idx = 1;
            // Module wise output data size
            foreach (DeviceModule module in mods2)
            {
                foreach (DeviceSubmodule submod in module.internalSubmodules)
                {
                    UInt32 size = submod.consumedDataLen;
                    if (size > 0)
                    {
                        // Splits the data into pieces of at most 240 bits. 70 bytes = 560 bits
                        // become 240, 240 and 80. Only the first piece gets index 0x7001 with the
                        // submodule's subindex; the rest use index 0 and the name "---".
                        long bits = size * 8;
                        bool isArray = false;
                        while (bits > 0)
                        {
                            long m = Math.Min(bits, 240);
                            entry = new DictionaryObject();
                            if (!isArray)
                            {
                                entry.Index = 0x7001; entry.SubIndex = (ushort)idx; entry.Name = "Output Data Submodule " + idx;
                            }
                            else
                            {
                                entry.Index = 0; entry.SubIndex = 0; entry.Name = "---";
                            }
                            entry.BitSize = (uint)m;
                            entry.Type = EthercatType.BYTE;
                            pdoOut.Entries.Add(entry);
                            isArray = true;
                            bits -= m;
                        }
                        ++idx;
                    }
                }
            }
            _liPDOs.Add(pdoOut);
            #endregion

            #region Input-PDO
            PDO pdoIn = new PDO();
            pdoIn.IsMandatory = true; pdoIn.IsFixed = false;
            pdoIn.Index = 0x1A00;
            pdoIn.SubIndex = 0;
            pdoIn.Name = deviceName + "-0010_In";
            pdoIn.IOType = EthercatPDOType.TX_PDO;

            // Mirrors the output PDO, using the 16-bit state word at 0x6000:01 and the provided
            // data lengths.
            entry = new DictionaryObject();
            entry.Index = 0x6000; entry.SubIndex = 0x01; entry.Name = deviceName + "_State";
            entry.BitSize = 16; entry.Type = EthercatType.WORD;
            pdoIn.Entries.Add(entry);

            // Reset so that input entry numbers start at 1 independently of the output numbering.
            idx = 1;
            // Module wise input data size
            foreach (DeviceModule module in mods2)
            {
                foreach (DeviceSubmodule submod in module.internalSubmodules)
                {
                    UInt32 size = submod.providedDataLen;
                    if (size > 0)
                    {
                        // Same 240-bit split as the output side: a submodule providing 31 bytes =
                        // 248 bits gets a 240-bit entry at 0x6001 plus an 8-bit "---" entry.
                        long bits = size * 8;
                        bool isArray = false;
                        while (bits > 0)
                        {
                            long m = Math.Min(bits, 240);
                            entry = new DictionaryObject();
                            if (!isArray)
                            {
                                entry.Index = 0x6001; entry.SubIndex = (ushort)idx; entry.Name = "Input Data Submodule " + idx;
                            }
                            else
                            {
                                entry.Index = 0; entry.SubIndex = 0; entry.Name = "---";
                            }
                            entry.BitSize = (uint)m;
                            entry.Type = EthercatType.BYTE;
                            pdoIn.Entries.Add(entry);
                            isArray = true;
                            bits -= m;
                        }
                        ++idx;
                    }
                }
            }
            _liPDOs.Add(pdoIn);
            #endregion

            #region PDOs ECat
            // Fixed EtherCAT state (input) and control (output) words. These are added regardless
            // of the module layout and do not depend on the device variant.
            PDO pdoECatIn = new PDO();
            pdoECatIn.IsMandatory = true; pdoECatIn.IsFixed = false;
            pdoECatIn.Index = 0x1BFF;
            pdoECatIn.SubIndex = 0;
            pdoECatIn.Name = "ECatState";
            pdoECatIn.IOType = EthercatPDOType.TX_PDO;
            _liPDOs.Add(pdoECatIn);

            entry = new DictionaryObject();
            entry.Index = 0xF101; entry.SubIndex = 0x01; entry.Name = "ECatState";
            entry.BitSize = 16; entry.Type = EthercatType.WORD;
            pdoECatIn.Entries.Add(entry);

            PDO pdoECatOut = new PDO();
            pdoECatOut.IsMandatory = true; pdoECatOut.IsFixed = false;
            pdoECatOut.Index = 0x17FF;
            pdoECatOut.SubIndex = 0;
            pdoECatOut.Name = "ECatCtrl";
            pdoECatOut.IOType = EthercatPDOType.RX_PDO;
            _liPDOs.Add(pdoECatOut);

            entry = new DictionaryObject();
            entry.Index = 0xF201; entry.SubIndex = 0x01; entry.Name = "ECatCtrl";
            entry.BitSize = 16; entry.Type = EthercatType.WORD;
            pdoECatOut.Entries.Add(entry);
            #endregion

            return this;
        }

        #region helper
        /// <summary>
        /// Payloads of type HEX_DATA are sized from the actual byte array: the 324-byte
        /// configuration blob gives 2592 bits and the 28-byte one 224. Every other type uses the
        /// fixed table below.
        /// </summary>
        private uint GetBitSize(ISDO sdo)
        {
            if (sdo.Type == EthercatType.HEX_DATA)
            {
                return (uint)(((byte[])sdo.Data).Length * 8);
            }
            else
            {
                return GetBitSize(sdo.Type);
            }
        }

        /// <summary>
        /// Returns the width of a fixed-size type. Any type not listed throws, so an SDO of such a
        /// type cannot be sized.
        /// </summary>
        private uint GetBitSize(EthercatType ethercatType)
        {
            switch (ethercatType)
            {
                case EthercatType.BIT:
                    return 1;
                case EthercatType.BOOL:
                    return 1;
                case EthercatType.BYTE:
                    return 8;
                case EthercatType.WORD:
                    return 16;
                case EthercatType.DWORD:
                    return 32;
                default:
                    throw new Exception("Unkown datatype");
            }
        }
        #endregion helper

        #region IDeviceProfile
        /// <summary>
        /// Returns the live list filled by the last CreateProfile call. It is empty before the
        /// first call or after an early return.
        /// </summary>
        public List<IPDO> PDOList
        {
            get
            {
                return _liPDOs;
            }
        }

        /// <summary>
        /// Returns the SDOs in creation order, which is the order of the "CoE Init Cmd" counter in
        /// their names.
        /// </summary>
        public List<ISDO> SDOList
        {
            get
            {
                return _liSDOs;
            }
        }
        #endregion IDeviceProfile
    }
}
