/*
 * Builds the EtherCAT process-data and startup-data description for a modular device and its
 * plugged sub-modules, and returns itself as the resulting profile. CreateProfile clears the two
 * shared lists and adds the device-level state PDOs. Then, for each sub-module object found in the
 * project, it adds an input/output PDO pair sized from connector parameters, one 20-byte
 * octet-string SDO built from those sizes, and padding entries that round each PDO up to whole
 * bytes and words. PDOList and SDOList expose the same lists, so their contents are only valid
 * until the next CreateProfile call.
 */
namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Ethercat.EL6224;
    using PELTELOR.ElreVia.EthercatModularDevice;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    [TypeGuid("{C8D66277-913C-4fb3-BF6F-C5B6516ED982}")]
    public class EL6224Provider : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        /// <summary>
        /// Always returns this instance; callers read the result through PDOList and SDOList rather
        /// than through a separate object.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            #region try
            try
            {
                // Clearing before the null check means a null device or metadata yields empty
                // lists instead of entries left over from an earlier call.
                _liPDOs.Clear();
                _liSDOs.Clear();
                if (device == null || device.MetaObject == null)   
					return this;
                // The channel count decides how many port-state entries are created and which PDO
                // indices the device-state PDOs get.
                int iNrChannel = GetChannels(device);

                bool bIsEP6224_0042 = device.DeviceInfo.OrderNumber == "EP6224-0042";
                // DeviceState PDOs
                CreateDevicePdos(iNrChannel, bIsEP6224_0042);
                foreach (Guid subGuidd in GetSubGuids(device))
                {
                    // Module GUIDs that no longer resolve to an object in the project are skipped
                    // silently.
                    if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, subGuidd))
                    {
                        IMetaObject slotMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, subGuidd);
                        if (slotMetaObject != null && slotMetaObject.Object is IDeviceObject)
                        {
                            // The slot's index in the project drives every per-slot object index,
                            // e.g. slot 2 gives PDOs 0x1A02/0x1602, entries 0x6020/0x7020 and SDO
                            // 0x8020.
                            int slotIndex = slotMetaObject.Index;
                            PDO receivePdo = null;
                            PDO transmitPdo = null;
                            uint uiTransmitSize = 0;
                            uint uiReceiveSize = 0;

                            IDeviceObject slotDevice = slotMetaObject.Object as IDeviceObject;
                            // Sizes are filled in here, so this call must come before DoSdos,
                            // which encodes them into the SDO data.
                            CreatePdos(slotIndex, ref receivePdo, ref transmitPdo, ref uiTransmitSize, ref uiReceiveSize, slotDevice);
                            DoSdos(slotIndex, uiTransmitSize, uiReceiveSize, slotDevice);
                            // Padding runs after DoSdos, so the SDO encodes the raw bit counts,
                            // not the padded ones.
                            DoAlignment(receivePdo, transmitPdo, ref uiTransmitSize, ref uiReceiveSize);
                        }
                    }
                }
            }
            #region catch (Exception ex)
            catch (Exception ex)
            {
                // Only the message is logged; any PDOs and SDOs added before the failure stay in
                // the lists and the method still returns this.
                Trace.TraceError(ex.Message);
            }
            #endregion
            #endregion
            return this;
        }

        /// <summary>
        /// Each connector adds its own receive/transmit PDO pair to _liPDOs, and the ref PDOs end
        /// up holding the pair from the last connector. The sizes are not reset between connectors,
        /// so a later connector without parameters 1011/1012 keeps the earlier values.
        /// </summary>
        private void CreatePdos(int iIndex, ref PDO receivepdo, ref PDO transmitpdo, ref uint uiTransmitSize, ref uint uiReceiveSize, IDeviceObject slotDevice)
        {
            foreach (IConnector con in slotDevice.Connectors)
            {
                // Parameter 1011 holds the receive (input) bit size and 1012 the transmit (output)
                // bit size; uint.TryParse sets the size to 0 when the text cannot be parsed.
                if (con.HostParameterSet.Contains(1011))    
                    uint.TryParse(con.HostParameterSet.GetParameter(1011).Value, out uiReceiveSize);
                if (con.HostParameterSet.Contains(1012))    
                    uint.TryParse(con.HostParameterSet.GetParameter(1012).Value, out uiTransmitSize);

                CalcSizes(ref uiTransmitSize, ref uiReceiveSize, con);

                receivepdo = DoReveivePdo(iIndex, uiReceiveSize);

                transmitpdo = DoTransmitPdo(iIndex, uiTransmitSize);
            }
        }

        private static void CalcSizes(ref uint uiTransmitSize, ref uint uiReceiveSize, IConnector con)
        {
            // Explicit sizes win: the per-channel sum is only computed when both sizes are still
            // zero.
            if (uiTransmitSize != 0 || uiReceiveSize != 0)  return;

            foreach (IParameter p in con.HostParameterSet)
            {
                if (p.ChannelType != ChannelType.Undefined)
                {
                    uint uiIolBitLength = 0;
                    uint uiIolBitOffset = 0;
                    // The bit layout of a channel parameter is read from the parameter whose Id is
                    // one higher, from its "bitLength" and "bitOffset" sub-elements.
                    IParameter pBitLength = con.HostParameterSet.GetParameter(p.Id + 1);

                    if (pBitLength != null)
                    {
                        IDataElement dataBitLength = pBitLength.SubElements["bitLength"];
                        if (dataBitLength != null)  
                            uint.TryParse(dataBitLength.Value, out uiIolBitLength);
                        IDataElement dataBitOffset = pBitLength.SubElements["bitOffset"];
                        if (dataBitOffset != null)  
                            uint.TryParse(dataBitOffset.Value, out uiIolBitOffset);

                        // Lengths accumulate per direction, e.g. one input channel of 16 bits and
                        // one output channel of 8 bits give receive 16 and transmit 8.
                        if (p.ChannelType == ChannelType.FromEndDevice)   
                            uiReceiveSize += uiIolBitLength;
                        if (p.ChannelType == ChannelType.ToEndDevice)     
                            uiTransmitSize += uiIolBitLength;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the input PDO for a slot at 0x1A00 plus the slot index, named with the slot
        /// index plus one (index 0 gives "IO-Link Port1"). The bit size is split into entries of at
        /// most 240 bits; only the first entry maps to object 0x6000 + index*0x10, subindex 1.
        /// Example: 300 bits gives a 240-bit "Process data" entry followed by a 60-bit "---" entry
        /// with index 0. A size of 0 gives a PDO with no entries.
        /// </summary>
        private PDO DoReveivePdo(int iIndex, uint uiReceiveSize)
        {
            PDO receivePdo = new PDO
            {
                Index = (uint)(0x1A00 + iIndex),
                SubIndex = 0,
                Name = "IO-Link Port" + (iIndex + 1).ToString(),
                IOType = EthercatPDOType.INPUT_PDO,
                IsFixed = false,
                IsMandatory = true,
            };
            _liPDOs.Add(receivePdo);

            if (uiReceiveSize > 0)
            {
                uint uiRemainBitSize = uiReceiveSize;
                // bIsFirst stays false until the first entry has been added, so the mapped entry
                // is the one created while it is false.
                bool bIsFirst = false;
                // maximum 240 bit per mapping entry
                while (uiRemainBitSize > 0)
                {
                    uint uiCurBitSize = Math.Min(uiRemainBitSize, 240);    
                    DictionaryObject item = new DictionaryObject();
                    if (!bIsFirst)
                    {
                        item.Index = (uint)(0x6000 + iIndex * 0x10);
                        item.SubIndex = 1;
                        item.Name = "Process data";
                    }
                    else
                    {
                        // Gap
                        item.Index = 0;
                        item.SubIndex = 0;
                        item.Name = "---";
                    }
                    item.BitSize = uiCurBitSize;
                    item.Type = EthercatType.BOOLEAN;
                    receivePdo.Entries.Add(item);
                    bIsFirst = true;
                    uiRemainBitSize = uiRemainBitSize - uiCurBitSize;
                }
            }
            return receivePdo;
        }
        /// <summary>
        /// Mirror of DoReveivePdo for outputs: PDO index 0x1600 plus slot index, first entry mapped
        /// to 0x7000 + index*0x10, subindex 1, remaining bits in 240-bit unmapped entries.
        /// </summary>
        private PDO DoTransmitPdo(int iIndex, uint uiTransmitSize)
        {
            PDO transmitPdo = new PDO
            {
                Index = (uint)(0x1600 + iIndex),
                SubIndex = 0,
                Name = "IO-Link Port" + (iIndex + 1).ToString(),
                IOType = EthercatPDOType.OUTPUT_PDO,
                IsFixed = false,
                IsMandatory = true,
            };
            _liPDOs.Add(transmitPdo);

            if (uiTransmitSize > 0)
            {
                uint uiRemainBitSize = uiTransmitSize;
                bool bIsFirst = false;
                while (uiRemainBitSize > 0)
                {
                    uint uiCurBitSize = Math.Min(uiRemainBitSize, 240);
                    DictionaryObject item = new DictionaryObject();
                    if (!bIsFirst)
                    {
                        item.Index = (uint)(0x7000 + iIndex * 0x10);
                        item.SubIndex = 1;
                        item.Name = "Process data";
                    }
                    else
                    {
                        // Gap
                        item.Index = 0;
                        item.SubIndex = 0;
                        item.Name = "---";
                    }
                    item.BitSize = uiCurBitSize;
                    item.Type = EthercatType.BOOLEAN;
                    transmitPdo.Entries.Add(item);
                    bIsFirst = true;
                    uiRemainBitSize = uiRemainBitSize - uiCurBitSize;
                }
            }
            return transmitPdo;
        }
        
        /// <summary>
        /// Builds one 20-byte SDO at 0x8000 + index*0x10, subindex 1, written with complete access.
        /// When both sizes are zero, all 20 bytes stay zero. A non-zero IO-Link revision selects
        /// the detailed layout; otherwise only the size bytes and byte 18 are set by DoSdoStandard.
        /// </summary>
        private void DoSdos(int iIndex, uint uiTransmitSize, uint uiReceiveSize, IDeviceObject slotDevice)
        {
            SDO sdo = new SDO();
            sdo.Index = (uint)(0x8000 + iIndex * 0x10);
            sdo.SubIndex = 1;
            // Hex formatting gives names such as "Object 8010" for slot 1.
            sdo.Name = "Object " + sdo.Index.ToString("X");
            sdo.Type = EthercatType.OCTET_STRING;
            byte[] sdoContent = new byte[20];
            if (uiTransmitSize > 0 || uiReceiveSize > 0)
            {
                uint uiVendor = 0;
                uint uiDeviceId = 0;
                // Defaults that GetParameter keeps when the connector has no usable CycleTime or
                // Physics values.
                uint uiMinCycleTime = 2300;
                uint uiPhysics = 2;
                bool bSioSupported = false;
                byte byIOLinkRevision = 0;
                GetParameter(slotDevice, ref uiVendor, ref uiDeviceId, ref uiMinCycleTime, ref uiPhysics, ref bSioSupported, ref byIOLinkRevision);
                if (byIOLinkRevision > 0)
                {
                    // BitConverter writes in the machine's byte order; the device id fills bytes
                    // 0..3 and the vendor id bytes 4..7.
                    byte[] byVendor = BitConverter.GetBytes(uiVendor);
                    byte[] byDeviceId = BitConverter.GetBytes(uiDeviceId);
                    byDeviceId.CopyTo(sdoContent, 0);
                    byVendor.CopyTo(sdoContent, 4);
                    sdoContent[8] = byIOLinkRevision;
                    if (bSioSupported)
                    {
                        // Byte 9 is a flag byte: bit 0 set for SIO support, bit 7 set when physics
                        // equals 1.
                        sdoContent[9] |= 1;
                    }
                    if (uiPhysics == 1)
                    {
                        sdoContent[9] |= 0x80;  
                    }

                    // Decimal division keeps the fraction, so the default 2300 becomes 2.3 before
                    // conversion to a single byte.
                    Decimal dMinCycleTime = (decimal)uiMinCycleTime / 1000;
                    sdoContent[10] = EL6224Helper.ConvertCycleTimeToByte(dMinCycleTime);
                    sdoContent[11] = 0;     // reserved

                    // Bytes 12 and 13 receive the encoded input and output sizes; bytes 14..17 and
                    // 19 stay zero.
                    DoReceiveSize(uiReceiveSize, sdoContent, bSioSupported);

                    DoTransmitSize(uiTransmitSize, sdoContent, bSioSupported);

                    //ETG.6500 use additional field
                    sdoContent[18] = 3;     
                }
                else 
                {
                    // Without a revision, the size bytes are written in their short form only and
                    // byte 18 records which directions are in use.
                    DoSdoStandard(uiTransmitSize, uiReceiveSize, sdoContent);
                }
            }
            sdo.Data = sdoContent;
            // For the 20-byte octet string this gives 160 bits.
            sdo.BitSize = GetBitSize(sdo);
            sdo.IsCompleteAccess = true;
            _liSDOs.Add(sdo);
        }

        /// <summary>
        /// Reads the device identification from parameter 1003 of each connector. uint.TryParse and
        /// bool.TryParse set vendor, device id and the SIO flag to 0 or false when a sub-element is
        /// missing or unparsable. The revision is only set for module types 0xA2 (0x10) and 0xA3
        /// (0x11); any other type leaves it at 0, which sends DoSdos down the standard path.
        /// </summary>
        private static void GetParameter(IDeviceObject slotDevice, ref uint uiVendor, ref uint uiDeviceId, 
                     ref uint uiMinCycleTime, ref uint uiPhysics, ref bool bSioSupported, ref byte byIOLinkRevision)
        {
            foreach (IConnector con in slotDevice.Connectors)
            {
                IParameter param = con.HostParameterSet.GetParameter(1003);
                if (param != null)
                {
                    uint.TryParse(param.SubElements["VendorID"]?.Value, out uiVendor);
                    uint.TryParse(param.SubElements["DeviceID"]?.Value, out uiDeviceId);
                    // The cycle time and physics keep the defaults set by the caller (2300 and 2)
                    // when they are missing or cannot be parsed. When several
                    // connectors carry parameter 1003, the last one wins.
                    uint uiParsed;
                    if (uint.TryParse(param.SubElements["CycleTime"]?.Value, out uiParsed))
                        uiMinCycleTime = uiParsed;
                    if (uint.TryParse(param.SubElements["Physics"]?.Value, out uiParsed))
                        uiPhysics = uiParsed;
                    bool.TryParse(param.SubElements["SioSupported"]?.Value, out bSioSupported);
                    
                    if (con.ModuleType == 0xA2) 
                        byIOLinkRevision = 0x10;
                    if (con.ModuleType == 0xA3) 
                        byIOLinkRevision = 0x11;
                }
            }
        }
        /// <summary>
        /// Encodes the output bit size into byte 13. Sizes above 31 bits, or whole-byte sizes above
        /// 16 bits, use the extended form: bit 7 set plus the byte count minus one in the low five
        /// bits. Examples: 40 bits gives (47/8)-1 = 4, so 0x84; 24 bits gives 0x82; 12 bits gives
        /// 0x0C. Only the low five bits of the count are kept.
        /// </summary>
        private static void DoTransmitSize(uint uiTransmitSize, byte[] byData, bool bSioSupported)
        {
            if (uiTransmitSize > 0)
            {
                // ETG.6500:0010 - last 2 bit only
                if (uiTransmitSize > 31 || (uiTransmitSize % 8 == 0 && uiTransmitSize > 16))
                    // extended
                    byData[13] = (byte)(0x80 + (((uiTransmitSize + 7) / 8 - 1) & 0x1F));
                else
                    byData[13] = (byte)(uiTransmitSize & 0x1F);

                // Bit 6 marks SIO support, on top of either size form.
                if (bSioSupported)
                {
                    // SIO
                    byData[13] |= 0x40;
                }
            }
        }
        /// <summary>
        /// Same encoding as DoTransmitSize, written into byte 12 for the input size; e.g. 17 bits
        /// is neither above 31 nor a whole byte, so it stays short as 0x11.
        /// </summary>
        private static void DoReceiveSize(uint uiReceiveSize, byte[] byData, bool bSioSupported)
        {
            if (uiReceiveSize > 0)
            {
                // ETG.6500:0010 - last 2 bit only
                if (uiReceiveSize > 31 || (uiReceiveSize % 8 == 0 && uiReceiveSize > 16))
                    // extended
                    byData[12] = (byte)(0x80 + (((uiReceiveSize + 7) / 8 - 1) & 0x1F));
                else
                    byData[12] = (byte)(uiReceiveSize & 0x1F);

                if (bSioSupported)
                {
                    // SIO
                    byData[12] |= 0x40;
                }
            }
        }
        /// <summary>
        /// Writes only the short size form, masked to five bits. Byte 18 becomes 1 for input only
        /// and 2 whenever there are outputs, so with both directions the later assignment leaves 2.
        /// </summary>
        private static void DoSdoStandard(uint uiTransmitSize, uint uiReceiveSize, byte[] byData)
        {
            if (uiReceiveSize > 0)
            {
                byData[12] = (byte)(uiReceiveSize & 0x1F);      
                byData[18] = 1;
            }
            if (uiTransmitSize > 0)
            {
                byData[13] = (byte)(uiTransmitSize & 0x1F);     
                byData[18] = 2;
            }

        }

        // translate SM to byte Alignment
        private static void DoAlignment(PDO receivepdo, PDO transmitpdo, ref uint uiTransmitSize, ref uint uiReceiveSize)
        {
            // Receive
            if (uiReceiveSize > 0)
            {
                // The loop runs for i = 1 and i = 2 only (doubling to 4 ends it), so the size is
                // padded first to a multiple of 8 and then to a multiple of 16. Example: 20 bits
                // gets a 4-bit gap (24), then an 8-bit gap (32); 12 bits gets a 4-bit gap and is
                // then already 16.
                for (int i = 1; i <= 2; i *= 2)
                {
                    uint uiModuloSize = (uint)(i * 8);
                    if (uiReceiveSize % uiModuloSize != 0)
                    {
                        // gap
                        DictionaryObject item = new DictionaryObject
                        {
                            Index = 0,
                            SubIndex = 0,
                            Name = String.Empty,
                            BitSize = uiModuloSize - uiReceiveSize % uiModuloSize
                        };
                        // Updating the size before the second pass makes the 16-bit check see the
                        // already byte-aligned value.
                        uiReceiveSize += item.BitSize;
                        receivepdo.Entries.Add(item);
                    }
                }
            }
            // Transmit
            if (uiTransmitSize > 0)
            {
                // Same two-step padding for the output PDO.
                for (int i = 1; i <= 2; i *= 2)
                {
                    uint uiModuloSize = (uint)(i * 8);
                    if (uiTransmitSize % uiModuloSize != 0)
                    {
                        // gap
                        DictionaryObject item = new DictionaryObject
                        {
                            Index = 0,
                            SubIndex = 0,
                            Name = String.Empty,
                            BitSize = uiModuloSize - uiTransmitSize % uiModuloSize
                        };
                        uiTransmitSize += item.BitSize;
                        transmitpdo.Entries.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 4 unless a connector's mailbox-capabilities parameter has an "NbrChannels"
        /// sub-element; the last such connector wins. int.TryParse sets the count to 0 for
        /// unparsable text, which leaves the port-state PDO without entries.
        /// </summary>
        private static int GetChannels(IDeviceObject device)
        {
            int iChannels = 4;      // default

            foreach (IConnector con in device.Connectors)
            {
                IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_MAILBOXCAPABILITIES);
                if (param != null)
                {
                    if (param.SubElements.Contains("NbrChannels"))
                        int.TryParse(param.SubElements["NbrChannels"].Value, out iChannels);
                }
            }
            return iChannels;
        }

        /// <summary>
        /// Returns the Modules array of the last adapter on the last non-PC_SIDE connector, or an
        /// empty array when there is none, so CreateProfile's loop then does nothing.
        /// </summary>
        private static Guid[] GetSubGuids(IDeviceObject device)
        {
            Guid[] subguids = new Guid[0];
            foreach (IConnector con in device.Connectors)
            {
                // Connectors with the PC_SIDE role are skipped.
                if (con.ConnectorRole != ConnectorRole.PC_SIDE)
                {
                    foreach (IAdapter adapter in con.Adapters)
                    {
                        subguids = adapter.Modules;
                    }
                }
            }
            return subguids;
        }

        /// <summary>
        /// Adds the device-state PDO and the port-state PDO, plus the extra digital-input PDO for
        /// the EP6224-0042 variant. Four channels on other variants use indices 0x1A05/0x1A04;
        /// every other case uses 0x1A81/0x1A80.
        /// </summary>
        private void CreateDevicePdos(int nMaxChannels, bool bEP6224_0042)
        {
            PDO devStatePdo = new PDO();
            if (nMaxChannels == 4 && !bEP6224_0042)
                devStatePdo.Index = 0x1A05;
            else
                devStatePdo.Index = 0x1A81;
            devStatePdo.SubIndex = 0;
            devStatePdo.Name = "DeviceState Inputs Device";
            devStatePdo.IOType = EthercatPDOType.INPUT_PDO;
            devStatePdo.IsMandatory = true;
            devStatePdo.IsMappingVisible = true;

            // The device-state PDO is 16 bits: 12 gap bits, "Device Diag" at bit 12 (0xF101:13), 2
            // gap bits and "Device State" at bit 15 (0xF101:16), so each subindex equals bit
            // position plus one.
            DictionaryObject ECatPDOEntry;
            ECatPDOEntry = new DictionaryObject
            {
                Index = 0,
                SubIndex = 0,
                Name = String.Empty,
                BitSize = 8
            };
            devStatePdo.Entries.Add(ECatPDOEntry);

            ECatPDOEntry = new DictionaryObject
            {
                Index = 0,
                SubIndex = 0,
                Name = String.Empty,
                BitSize = 4
            };
            devStatePdo.Entries.Add(ECatPDOEntry);

            ECatPDOEntry = new DictionaryObject
            {
                Index = 0xF101,
                SubIndex = 13,
                Name = "Device Diag",
                BitSize = 1,
                Type = EthercatType.BOOLEAN,
            };
            devStatePdo.Entries.Add(ECatPDOEntry);

            ECatPDOEntry = new DictionaryObject
            {
                Index = 0,
                SubIndex = 0,
                Name = String.Empty,
                BitSize = 2
            };
            devStatePdo.Entries.Add(ECatPDOEntry);

            ECatPDOEntry = new DictionaryObject
            {
                Index = 0xF101,
                SubIndex = 16,
                Name = "Device State",
                BitSize = 1,
                Type = EthercatType.BOOLEAN,
            };
            devStatePdo.Entries.Add(ECatPDOEntry);

            _liPDOs.Add(devStatePdo);

            // one PDO for portstates
            PDO portstatePdo = new PDO();
            if (nMaxChannels == 4 && !bEP6224_0042)
                portstatePdo.Index = 0x1A04;
            else
                portstatePdo.Index = 0x1A80;
            portstatePdo.SubIndex = 0;
            portstatePdo.Name = "DeviceState Inputs";
            portstatePdo.IOType = EthercatPDOType.INPUT_PDO;
            portstatePdo.IsMandatory = true;
            portstatePdo.IsMappingVisible = true;

            // One signed 8-bit entry per channel at 0xF100, subindex 1 upward, named "State Ch1",
            // "State Ch2" and so on.
            for (int i = 0; i < nMaxChannels; i++)
            {
                ECatPDOEntry = new DictionaryObject
                {
                    Index = 0xF100,
                    SubIndex = (ushort)(i + 1),
                };
                ECatPDOEntry.Name = "State Ch" + ECatPDOEntry.SubIndex.ToString();
                ECatPDOEntry.BitSize = 8;
                ECatPDOEntry.Type = EthercatType.INTEGER8;

                portstatePdo.Entries.Add(ECatPDOEntry);
            }
            // This PDO is added before DoEP6224_0042 reassigns portstatePdo, so replacing the
            // local through ref does not affect the list entry.
            _liPDOs.Add(portstatePdo);

            // EP6224-0042 additional input PDO
            DoEP6224_0042(bEP6224_0042, ref portstatePdo, ref ECatPDOEntry);
        }

        /// <summary>
        /// For the EP6224-0042 variant only, adds a fixed 16-bit input PDO at 0x1A20: an 8-bit gap,
        /// then eight 1-bit inputs at 0xF102 subindex 9..16, again subindex equals bit position
        /// plus one. The ref parameters overwrite the caller's locals with the new PDO and the last
        /// entry.
        /// </summary>
        private void DoEP6224_0042(bool bEP6224_0042, ref PDO pdo, ref DictionaryObject ECatPDOEntry)
        {
            if (bEP6224_0042)
            {
                pdo = new PDO()
                {
                    Index = 0x1A20,
                    SubIndex = 0,
                    Name = "Digital Inputs",
                    IOType = EthercatPDOType.INPUT_PDO,
                    IsFixed = true,
                    IsMappingVisible = true,
                };
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0,
                    SubIndex = 0,
                    Name = String.Empty,
                    BitSize = 8,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 9,
                    Name = "DI X01 Pin2",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 10,
                    Name = "DI X01 Pin4",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 11,
                    Name = "DI X02 Pin2",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 12,
                    Name = "DI X02 Pin4",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 13,
                    Name = "DI X05 Pin2",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 14,
                    Name = "DI X05 Pin4",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 15,
                    Name = "DI X06 Pin2",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);
                ECatPDOEntry = new DictionaryObject()
                {
                    Index = 0xF102,
                    SubIndex = 16,
                    Name = "DI X06 Pin4",
                    BitSize = 1,
                    Type = EthercatType.BOOLEAN
                };
                pdo.Entries.Add(ECatPDOEntry);

                _liPDOs.Add(pdo);
            }
        }

        /// <summary>
        /// Octet strings are sized from their byte array; every other type falls through to the
        /// fixed-size lookup.
        /// </summary>
        private uint GetBitSize(ISDO sdo)
        {
            if (sdo.Type == EthercatType.OCTET_STRING)
                return (uint)(((byte[])sdo.Data).Length * 8);

            return GetBitSize(sdo.Type);
        }

        private uint GetBitSize(EthercatType ethercatType)
        {
            switch (ethercatType)
            {
                case EthercatType.BIT:
                    return 1;
                case EthercatType.BOOLEAN:
                    return 1;
                case EthercatType.INTEGER8:
                    return 8;
                case EthercatType.INTEGER16:
                    return 16;
                case EthercatType.INTEGER32:
                    return 32;
                default:
                    // Any type not listed above, including OCTET_STRING, throws here.
                    throw new ArgumentException("Unkown datatype");
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so the next CreateProfile call clears what a caller
        /// already holds.
        /// </summary>
        public List<IPDO> PDOList
        {
            get { return _liPDOs;}
        }
        public List<ISDO> SDOList
        {
            get { return _liSDOs;}
        }
        /// <summary>
        /// Both lists are created once per provider and reused across CreateProfile calls, which
        /// clear them at the start.
        /// </summary>
        readonly List<IPDO> _liPDOs = new List<IPDO>();
        readonly List<ISDO> _liSDOs = new List<ISDO>();
    }
}
