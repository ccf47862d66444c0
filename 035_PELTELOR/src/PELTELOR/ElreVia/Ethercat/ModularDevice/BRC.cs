/*
 * Builds the EtherCAT process-data (PDO) and service-data (SDO) description for a modular IO-Link
 * master device from the sub-modules configured under it. CreateProfile clears the two shared
 * lists and finds the sub-module GUIDs through Common.GetSubModules. It then adds fixed status
 * PDOs sized by the sub-module count, and reads each sub-module's connector parameters to add
 * per-port PDOs and configuration SDOs. The class is both the factory and the profile it returns,
 * so every CreateProfile call rewrites the lists of the same instance. Common holds the shared
 * helpers for summing sizes, encoding lengths and deciding whether an IO-Link scan applies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.EL6224;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.LinqAdditionals;
using PELTELOR.ElreVia.LinqAdditionals.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    /// <summary>
    /// CreateProfile returns this instance, so any caller holding an earlier result sees its lists
    /// change on the next call.
    /// </summary>
    [TypeGuid("{7A2F0269-123C-4600-B37B-F60CD4C851B3}")]
    internal class BRC : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        /// <summary>
        /// Filled in a fixed order: the five fixed status PDOs first, then one RxPDO/TxPDO pair per
        /// connector as sub-modules are walked.
        /// </summary>
        public List<IPDO> PDOList { get; } = new List<IPDO>();

        public List<ISDO> SDOList { get; } = new List<ISDO>();

        /// <summary>
        /// Exceptions are traced and swallowed, so a failure partway through still returns this,
        /// with whatever PDOs and SDOs were added before the throw. A null device or a null
        /// MetaObject yields empty lists.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            try
            {
                // Clearing first keeps repeated calls from appending a second copy of every entry.
                PDOList.Clear();
                SDOList.Clear();

                if (device?.MetaObject == null)
                {
                    return this;
                }

                // The fixed PDOs depend only on how many sub-modules there are; the per-port
                // entries need the device to resolve each GUID.
                Guid[] subGuids = Common.GetSubModules(device);

                CreateFixedPDOs(subGuids);
                CreateEntries(device, subGuids);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }

            return this;
        }

        /// <summary>
        /// Adds five TxPDOs, all fixed. Status and port qualifier get one 8-bit entry per
        /// sub-module. New-message and device-state are padded to 16 bits with an index-0 "---"
        /// entry. Timestamp is one 64-bit entry.
        /// </summary>
        private void CreateFixedPDOs(Guid[] subGuids)
        {
            // Device Status
            PDO pdo = new PDO
            {
                Index = 0x1A80, SubIndex = 0,
                Name = "IO-Link Device status",
                IOType = EthercatPDOType.TxPDO, IsMandatory = false, IsFixed = true, IsMappingVisible = true
            };
            DictionaryObject dictionaryObject;
            // Subindexes are 1-based, so three sub-modules give entries 0xF100:1 to 0xF100:3. With
            // no sub-modules the PDO is still added, but with no entries.
            for (int i = 1; i <= subGuids.Length; i++)
            {
                dictionaryObject = new DictionaryObject
                {
                    Index = 0xF100, SubIndex = (ushort) i,
                    Name = $"Ch. {i} status",
                    BitSize = 8, Type = EthercatType.USINT
                };
                pdo.Entries.Add(dictionaryObject);
            }
            PDOList.Add(pdo);

            // Port qualifier
            pdo = new PDO
            {
                Index = 0x1A81, SubIndex = 0,
                Name = "IO-Link port qualifier",
                IOType = EthercatPDOType.TxPDO, IsMandatory = false, IsFixed = true, IsMappingVisible = true
            };
            for (int i = 1; i <= subGuids.Length; i++)
            {
                dictionaryObject = new DictionaryObject
                {
                    Index = 0xF101, SubIndex = (ushort) i,
                    Name = $"Ch. {i} port qualifier",
                    BitSize = 8, Type = EthercatType.USINT
                };
                pdo.Entries.Add(dictionaryObject);
            }
            PDOList.Add(pdo);

            // New message
            pdo = new PDO
            {
                Index = 0x1A91, SubIndex = 0,
                Name = "New Message Available",
                IOType = EthercatPDOType.TxPDO, IsMandatory = false, IsFixed = true, IsMappingVisible = true
            };
            dictionaryObject = new DictionaryObject
            {
                Index = 0x10F3, SubIndex = 4,
                Name = "New Message Available",
                BitSize = 1, Type = EthercatType.BIT
            };
            pdo.Entries.Add(dictionaryObject);
            // The 1-bit flag plus this 15-bit gap fills the PDO to 16 bits.
            dictionaryObject = new DictionaryObject
            {
                Index = 0x0000, SubIndex = 0,
                Name = "---",
                BitSize = 15, Type = EthercatType.BIT
            };
            pdo.Entries.Add(dictionaryObject);
            PDOList.Add(pdo);

            // Timestamp
            pdo = new PDO
            {
                Index = 0x1A92, SubIndex = 0,
                Name = "Timestamp",
                IOType = EthercatPDOType.TxPDO, IsMandatory = false, IsFixed = true, IsMappingVisible = true
            };
            dictionaryObject = new DictionaryObject
            {
                Index = 0x10F8, SubIndex = 4,
                Name = "Timestamp Object",
                BitSize = 64, Type = EthercatType.UINT
            };
            pdo.Entries.Add(dictionaryObject);
            PDOList.Add(pdo);

            // Device State
            pdo = new PDO
            {
                Index = 0x1AA0, SubIndex = 0,
                Name = "Device state",
                IOType = EthercatPDOType.TxPDO, IsMandatory = false, IsFixed = true, IsMappingVisible = true
            };

            dictionaryObject = new DictionaryObject
            {
                Index = 0xF105, SubIndex = 1,
                Name = "Periphery voltage ok",
                BitSize = 1, Type = EthercatType.BIT
            };
            pdo.Entries.Add(dictionaryObject);
            dictionaryObject = new DictionaryObject
            {
                Index = 0xF105, SubIndex = 2,
                Name = "Error",
                BitSize = 1, Type = EthercatType.BIT
            };
            pdo.Entries.Add(dictionaryObject);
            // Two 1-bit flags plus 14 padding bits make 16 bits.
            dictionaryObject = new DictionaryObject
            {
                Index = 0x0000, SubIndex = 0,
                Name = "---",
                BitSize = 14, Type = EthercatType.BIT
            };
            pdo.Entries.Add(dictionaryObject);

            PDOList.Add(pdo);
        }

        /// <summary>
        /// Resolves each GUID in the project; GUIDs that do not resolve to a device object are
        /// skipped and add nothing.
        /// </summary>
        private void CreateEntries(IDeviceObject device, Guid[] subGuids)
        {
            foreach (Guid guid in subGuids)
            {
                var obj = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
                var ioL = obj?.Object as IDeviceObject;
                if (ioL == null)
                {
                    continue;
                }

                // The object's index is the port offset for every address below. For example,
                // index 2 gives RxPDO 0x1602, TxPDO 0x1A02, entries at 0x7020/0x6020 and SDOs at
                // 0x8020.
                int index = obj.Index;

                // Reset per sub-module. These are reassigned inside the connector loop, so
                // CreateSDOs receives the values from the last connector.
                uint uiTransmitSize = 0;
                uint uiReceiveSize = 0;
                uint uiVendor = 0;
                uint uiDeviceId = 0;
                byte byIOLinkRevision = 0;
                uint uiMinCycleTime = 0;

                foreach (IConnector con in ioL.Connectors)
                {
                    // TryParse sets the output to 0 when the value is null or not a number, so a
                    // missing parameter leaves the size at 0 for CalcSizes to compute.
                    UInt32.TryParse(con.HostParameterSet.GetParameter(1011)?.Value, out uiReceiveSize);
                    UInt32.TryParse(con.HostParameterSet.GetParameter(1012)?.Value, out uiTransmitSize);
                    if (con.HostParameterSet.Contains(1003))
                    {
                        var verParam = con.HostParameterSet.GetParameter(1003);
                        // A missing sub-element becomes an empty string, which fails to parse and
                        // yields 0.
                        UInt32.TryParse(verParam.SubElements["VendorID"]?.Value ?? string.Empty, out uiVendor);
                        UInt32.TryParse(verParam.SubElements["DeviceID"]?.Value ?? string.Empty, out uiDeviceId);
                        UInt32.TryParse(verParam.SubElements["CycleTime"]?.Value ?? string.Empty, out uiMinCycleTime);
                    }
                    // Module type 0xA2 gives revision 0x10 and 0xA3 gives 0x11. Any other type
                    // keeps the earlier value, initially 0, which later selects the non-IO-Link
                    // branch in CreateSDOs.
                    if (con.ModuleType == 0xA2)
                    {
                        byIOLinkRevision = 0x10;
                    }
                    if (con.ModuleType == 0xA3)
                    {
                        byIOLinkRevision = 0x11;
                    }

                    // Sizes are only derived from channel parameters when both parsed sizes are 0.
                    Common.CalcSizes(ref uiTransmitSize, ref uiReceiveSize, con);

                    // Rounds each bit size up to a multiple of 16: 20 becomes 32, 16 stays 16 and
                    // 0 stays 0.
                    uiTransmitSize = (uiTransmitSize + 0xf) / 0x10 * 0x10;
                    uiReceiveSize = (uiReceiveSize + 0xf) / 0x10 * 0x10;

                    // Each connector adds its own pair of PDOs; a zero size skips that direction.
                    CreateReceivePDOs(index, uiReceiveSize);
                    CreateTransmitPDOs(index, uiTransmitSize);
                }

                // One set of SDOs per sub-module, built after all of its connectors using the last
                // connector's values.
                CreateSDOs(index, uiTransmitSize, uiReceiveSize, uiVendor, uiDeviceId, byIOLinkRevision, uiMinCycleTime);
            }
        }

        /// <summary>
        /// The master's output data is mapped as an RxPDO at 0x1600 + port, with entries under
        /// 0x7000 (CreatePdo with false).
        /// </summary>
        private void CreateTransmitPDOs(int iIndex, uint uiTransmitSize)
        {
            if (uiTransmitSize == 0)
            {
                return;
            }

            PDO pdo = new PDO
            {
                Index = (uint) (0x1600 + iIndex), SubIndex = 0,
                Name = $"IO-Link Port {iIndex + 1}",
                IOType = EthercatPDOType.RxPDO, IsFixed = false, IsMandatory = false
            };
            PDOList.Add(pdo);

            CreatePdo(pdo, iIndex, uiTransmitSize, false);
        }

        /// <summary>
        /// The master's input data is mapped as a TxPDO at 0x1A00 + port, with entries under 0x6000
        /// (CreatePdo with true).
        /// </summary>
        private void CreateReceivePDOs(int iIndex, uint uiReceiveSize)
        {
            if (uiReceiveSize == 0)
            {
                return;
            }

            PDO pdo = new PDO
            {
                Index = (uint) (0x1A00 + iIndex), SubIndex = 0,
                Name = $"IO-Link Port {iIndex + 1}",
                IOType = EthercatPDOType.TxPDO, IsFixed = false, IsMandatory = false
            };
            PDOList.Add(pdo);

            CreatePdo(pdo, iIndex, uiReceiveSize, true);
        }

        /// <summary>
        /// Splits the size into chunks of at most 240 bits. Only the first chunk carries the real
        /// address (base + port * 0x10, subindex 1); later chunks are index-0 "---" entries. For
        /// example, 512 bits gives entries of 240, 240 and 32 bits.
        /// </summary>
        private void CreatePdo(PDO pdo, int iIndex, uint uiSize, bool bTransmit)
        {
            uint uiLeft = uiSize;
            var bFilled = false;

            uint uiEntryStart = (uint) ((bTransmit ? 0x6000 : 0x7000) + iIndex * 0x10);
            while (uiLeft > 0)
            {
                DictionaryObject dictionaryObject = new DictionaryObject();
                var length = Math.Min(uiLeft, 240u);

                //Write the Index and Name for the first object
                if (!bFilled)
                {
                    dictionaryObject.Index = uiEntryStart;
                    dictionaryObject.SubIndex = 0x01;
                    dictionaryObject.Name = $"Process data Port {iIndex}";
                }
                else
                {
                    dictionaryObject.Index = 0;
                    dictionaryObject.SubIndex = 0;
                    dictionaryObject.Name = "---";
                }

                // Rounds the chunk up to whole bytes, so 20 bits would become 24. Sizes already
                // rounded to 16 in CreateEntries pass through unchanged.
                dictionaryObject.BitSize = (length + 7) / 8 * 8;
                dictionaryObject.Type = EthercatType.OCTET_STRING;

                pdo.Entries.Add(dictionaryObject);
                bFilled = true;
                uiLeft -= length;
            }
        }

        /// <summary>
        /// All SDOs sit at 0x8000 + port * 0x10. A nonzero revision adds device ID, vendor ID,
        /// revision and cycle time; revision 0 adds only a zero cycle time. Both paths then add the
        /// in/out lengths and master control from CalcLengths.
        /// </summary>
        private void CreateSDOs(int iIndex, uint uiTransmitSize, uint uiReceiveSize, uint uiVendor, uint uiDeviceId, byte byIOLinkRevision, uint uiMinCycleTime)
        {
            SDO sdo;
            if (byIOLinkRevision > 0)
            {
                sdo = new SDO
                {
                    Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x04,
                    Name = "Device ID",
                    BitSize = 32, Type = EthercatType.UDINT,
                    Data = uiDeviceId
                };
                SDOList.Add(sdo);
                sdo = new SDO
                {
                    Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x05,
                    Name = "Vendor ID",
                    BitSize = 32, Type = EthercatType.UDINT,
                    Data = uiVendor,
                };
                SDOList.Add(sdo);
                sdo = new SDO
                {
                    Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x20,
                    Name = "IO-Link Revision",
                    BitSize = 8, Type = EthercatType.USINT,
                    Data = byIOLinkRevision
                };
                SDOList.Add(sdo);

                // Cycle Time
                var cycleTime = EL6224Helper.ConvertCycleTimeToByte((decimal) uiMinCycleTime / 1000);
                sdo = new SDO
                {
                    Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x22,
                    Name = "Cycle time",
                    BitSize = 8, Type = EthercatType.USINT,
                    Data = cycleTime
                };
                SDOList.Add(sdo);
            }

            // Receives the 16-bit-rounded sizes, so the IO-Link encoding only ever sees 0, 16 or
            // at least 32 bits.
            Common.CalcLengths(uiTransmitSize, uiReceiveSize, byIOLinkRevision, out var uiMasterControl, out var byInputLength, out var byOutputLength);

            if (byIOLinkRevision == 0)
            {
                // Cycle Time
                sdo = new SDO
                {
                    Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x22,
                    Name = "Cycle Time",
                    BitSize = 8, Type = EthercatType.USINT,
                    Data = 0
                };
                SDOList.Add(sdo);
            }

            // ProcessData In
            sdo = new SDO
            {
                Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x24,
                Name = "Process data in length",
                BitSize = 8, Type = EthercatType.USINT,
                Data = byInputLength
            };
            SDOList.Add(sdo);

            // ProcessData Out
            sdo = new SDO
            {
                Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x25,
                Name = "Process data out length",
                BitSize = 8, Type = EthercatType.USINT,
                Data = byOutputLength
            };
            SDOList.Add(sdo);

            // Master control
            sdo = new SDO
            {
                Index = (uint) (0x8000 + iIndex * 0x10), SubIndex = 0x28,
                Changeable = uiMasterControl == 3,
                ResetValue = 0,
                Name = "Master control",
                BitSize = 16, Type = EthercatType.WORD,
                Data = uiMasterControl,
                Comment = (uiMasterControl == 3) ? "0x0003 = No Data Storage, 0x0023 = Data storage enable, 0x0043 = Data storage disable" : string.Empty
            };
            SDOList.Add(sdo);
        }

        /// <summary>
        /// Check defined devices for IO-Link scan
        /// </summary>
        /// <param name="iDeviceType">Current device type</param>
        /// <returns>true if device type is valid</returns>
        internal static bool CheckIoLinkScan(int iDeviceType, ref bool bMatch)
        {
            // Delegates to Common with a fixed identification prefix; bMatch is only ever set to
            // true there, never reset.
            return Common.CheckIoLinkScan(iDeviceType, "24_", ref bMatch);
        }
    }

    internal static class Common
    {
        /// <summary>
        /// Returns the Modules array of the last adapter on the last non-child connector; earlier
        /// arrays are replaced, not merged. It is an empty array when no such adapter exists.
        /// </summary>
        internal static Guid[] GetSubModules(IDeviceObject device)
        {
            Guid[] subGuids = new Guid[0];
            foreach (IConnector con in device.Connectors)
            {
                if (con.ConnectorRole != ConnectorRole.Child)
                {
                    foreach (IAdapter adapter in con.Adapters)
                    {
                        subGuids = adapter.Modules;
                    }
                }
            }

            return subGuids;
        }

        /// <summary>
        /// Returns early if either size is already known. Otherwise, for each channel parameter, it
        /// reads the parameter with the next Id and adds its bitLength: inputs to the receive size,
        /// outputs to the transmit size. For example, inputs of 8 and 12 bits give 20, rounded
        /// later to 32.
        /// </summary>
        internal static void CalcSizes(ref uint uiTransmitSize, ref uint uiReceiveSize, IConnector con)
        {
            if (uiTransmitSize != 0 || uiReceiveSize != 0)
            {
                return;
            }
            foreach (IParameter par in con.HostParameterSet)
            {
                if (par.ChannelType != ChannelType.None)
                {
                    IParameter parLen = con.HostParameterSet.GetParameter(par.Id + 1);
                    UInt32.TryParse(parLen?.SubElements["bitLength"]?.Value, out var uiBitLength);
                    UInt32.TryParse(parLen?.SubElements["bitOffset"]?.Value, out var uiBitOffset);
                    if (par.ChannelType == ChannelType.Input)
                    {
                        uiReceiveSize += uiBitLength;
                    }
                    if (par.ChannelType == ChannelType.Output)
                    {
                        uiTransmitSize += uiBitLength;
                    }
                }
            }
        }

        /// <summary>
        /// A nonzero revision uses the IO-Link encoding. Otherwise the lengths are one-byte flags.
        /// Receive-only gives input 1 and master control 1. Transmit-only gives output 1 and master
        /// control 2. When both are present, the transmit branch runs last and wins. Neither leaves
        /// all three at 0.
        /// </summary>
        internal static void CalcLengths(uint uiTransmitSize, uint uiReceiveSize, byte byIOLinkRevision, out ushort uiMasterControl, out byte byInputLength, out byte byOutputLength)
        {
            uiMasterControl = 0;
            byInputLength = 0;
            byOutputLength = 0;

            if (byIOLinkRevision > 0)
            {
                Common.CalcIoLinkLengths(uiTransmitSize, uiReceiveSize, out uiMasterControl, out byInputLength, out byOutputLength);
                return;
            }

            if (uiReceiveSize > 0)
            {
                byInputLength = 1;
                byOutputLength = 0;
                uiMasterControl = 1;
            }
            if (uiTransmitSize > 0)
            {
                byInputLength = 0;
                byOutputLength = 1;
                uiMasterControl = 2;
            }
        }

        /// <summary>
        /// Sizes above 31 bits, or byte multiples above 16, are encoded as 0x80 plus (bytes - 1) in
        /// the low 5 bits: 32 bits is 4 bytes, giving 0x83, and 320 bits is 40 bytes, giving 39
        /// &amp; 0x1f, or 0x87. Smaller sizes are stored as the bit count rounded to bytes, so 16
        /// stays 16. Master control is always 3 here.
        /// </summary>
        internal static void CalcIoLinkLengths(uint uiTransmitSize, uint uiReceiveSize, out ushort uiMasterControl, out byte byInputLength, out byte byOutputLength)
        {
            byInputLength = 0;
            byOutputLength = 0;

            if (uiReceiveSize > 0)
            {
                if ((uiReceiveSize > 31) || (((uiReceiveSize % 8 == 0) && (uiReceiveSize > 16))))
                {
                    byInputLength = (byte) (0x80 | (((uiReceiveSize + 7) / 8 - 1) & 0x1f));
                }
                else
                {
                    byInputLength = (byte) ((uiReceiveSize + 7) / 8 * 8);
                }
            }
            if (uiTransmitSize > 0)
            {
                if ((uiTransmitSize > 31) || (((uiTransmitSize % 8 == 0) && (uiTransmitSize > 16))))
                {
                    byOutputLength = (byte) (0x80 | (((uiTransmitSize + 7) / 8 - 1) & 0x1f));
                }
                else
                {
                    byOutputLength = (byte) ((uiTransmitSize + 7) / 8 * 8);
                }
            }

            uiMasterControl = 3;
        }

        /// <summary>
        /// Only device types 0x41 and 0xA0 can match. The check needs exactly one selected node
        /// that is a device whose identification Id starts with the prefix and whose type is 0x41.
        /// That device must also have connectors of module types 0x41 and 0xA0.
        /// </summary>
        internal static bool CheckIoLinkScan(int iDeviceType, string stVendor, ref bool bMatch)
        {
            if (iDeviceType == 0x41 || iDeviceType == 0xA0)
            {
                var selected = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (selected?.Length != 1)
                {
                    return false;
                }

                var ioL = selected[0].GetObjectToRead()?.Object as IDeviceObject;
                if (ioL == null)
                {
                    return false;
                }

                var vendorId = ioL.DeviceIdentification.Id;

                if (!vendorId.StartsWith(stVendor) || ioL.DeviceIdentification.Type != 0x41)
                {
                    return false;
                }

                var hasIoLink = false;
                var hasIoLinkMaster = false;

                foreach (IConnector con in ioL.Connectors)
                {
                    hasIoLink |= con.ModuleType == 0x41;
                    hasIoLinkMaster |= con.ModuleType == 0xA0;
                }

                // Must have a connector of modular device and of IO-Link device
                if (hasIoLink && hasIoLinkMaster)
                {
                    // ElreVia doesn't set a sorted scan, so don't start on selection scan
                    var bExecuteBatch = new StackTrace().GetFrames().Any(f => f.GetMethod().Name.Equals("ExecuteBatch", StringComparison.InvariantCultureIgnoreCase));
                    // && binds tighter than ||: inside ExecuteBatch only type 0xA0 matches, and
                    // outside it either type does.
                    if (bExecuteBatch && iDeviceType == 0xA0 || !bExecuteBatch)
                    {
                        bMatch = true;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
