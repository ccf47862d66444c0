/*
 * Builds the EtherCAT PDO and SDO layout for a modular IO-Link master from the child devices
 * placed under it. CreateProfile clears both lists and adds four fixed PDOs first: digital inputs,
 * a new-message flag padded to one byte, one status byte per submodule, and digital outputs. Then
 * each existing child device gets its own input and output PDOs, made of one-byte entries, plus
 * port SDOs at object 0x8000 + 0x10 × its index. Per-port sizes, vendor ID, device ID and IO-Link
 * revision are collected from the child's connectors by CreatePdos and then turned into SDOs by
 * CreateSDOs and CalcLengths. CheckIoLinkScan is a separate static helper that forwards to Common.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;

// ReSharper disable once CheckNamespace
namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    [TypeGuidAttribute("{B8061AE7-5984-427F-AAD2-A9DE0FCCFA53}")]
    class Murr : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        /// <summary>
        /// These lists are created once per instance and refilled by every CreateProfile call, so
        /// they always reflect the latest device passed in.
        /// </summary>
        public List<IPDO> PDOList { get; } = new List<IPDO>();

        public List<ISDO> SDOList { get; } = new List<ISDO>();
                
        /// <summary>
        /// Returns this instance even for a null device, a device without a meta object or a caught
        /// exception. In the exception case the lists keep whatever entries were added before the
        /// failure.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            try
            {
                PDOList.Clear();
                SDOList.Clear();
        
                if (device?.MetaObject == null)
                {
                    return this;
                }

                var subGuids = Common.GetSubModules(device);
        
                // The fixed PDOs are added before any per-port PDOs, so they always come first in
                // PDOList.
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
        /// For each child GUID that exists and holds a device, this builds PDOs for each connector
        /// and then one set of SDOs. Missing or non-device children are skipped with no
        /// placeholder.
        /// </summary>
        private void CreateEntries(IDeviceObject device, Guid[] subGuids)
        {
            foreach ( var guid in subGuids )
            {
                if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, guid) == false)
                    continue;
                    
                IMetaObject childObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
                if(!(childObject?.Object is IDeviceObject childDevice))
                    continue;
                        
                // Numbering uses the child's own Index, not its position in subGuids. For example,
                // a child with Index 2 yields PDOs 0x1602 and 0x1A02 and SDO object 0x8020.
                int iIndex = childObject.Index;

                // Create PDOs for every i/o module
                UInt32 uiTransmitSize = 0;
                UInt32 uiReceiveSize = 0;
                
                // Vendor ID, device ID and revision start at 0 for each child and are passed by
                // ref. A value set by one connector stays set for the later connectors of the same
                // child.
                UInt32 uiVendor = 0;
                UInt32 uiDeviceId = 0;
                byte byIOLinkRevision = 0;

                foreach (IConnector con in childDevice.Connectors)
                {
                    // The transmit and receive sizes are out parameters and are overwritten by
                    // each connector. CreateSDOs receives the values from the last connector, or 0
                    // and 0 if the child has no connectors.
                    CreatePdos(iIndex, out uiTransmitSize, out uiReceiveSize, ref uiVendor, ref uiDeviceId, ref byIOLinkRevision,
                        con);
                }
                
                CreateSDOs(iIndex, uiTransmitSize, uiReceiveSize, uiVendor, uiDeviceId, byIOLinkRevision);
            }
        }

        /// <summary>
        /// Reads one connector's sizes and identity, then adds its PDOs. Parameter 1011 becomes the
        /// input (receive) bit length and parameter 1012 the output (transmit) bit length, with a
        /// missing or unparsable value giving 0.
        /// </summary>
        private void CreatePdos(int iIndex, out UInt32 uiTransmitSize, out UInt32 uiReceiveSize, ref UInt32 uiVendor, ref UInt32 uiDeviceId, ref byte byIOLinkRevision, IConnector con)
        {
            UInt32 uiBitLengthIn = 0;
            UInt32 uiBitLengthOut = 0;
            UInt32.TryParse(con.HostParameterSet.GetParameter(1011L)?.Value, out uiBitLengthIn);
            UInt32.TryParse(con.HostParameterSet.GetParameter(1012L)?.Value, out uiBitLengthOut);
            uiTransmitSize = uiBitLengthOut;
            uiReceiveSize = uiBitLengthIn;
            // The profile parameter is read only when present. Unparsable sub-elements set vendor
            // or device ID to 0.
            if (con.HostParameterSet.Contains(1003L))
            {
                IParameter par = con.HostParameterSet.GetParameter(1003L);
                UInt32.TryParse(par.SubElements[@"VendorID"]?.Value, out uiVendor);
                UInt32.TryParse(par.SubElements[@"DeviceID"]?.Value, out uiDeviceId);
            }
            // ModuleType 162 sets revision 0x10 and 163 sets 0x11. Any other type leaves the value
            // from an earlier connector, or 0 if none set it.
            if (con.ModuleType == 162)
            {
                byIOLinkRevision = 0x10;
            }
            if (con.ModuleType == 163)
            {
                byIOLinkRevision = 0x11;
            }

            // Common.CalcSizes may adjust both sizes before they are used, so the PDOs below are
            // built from the adjusted values.
            Common.CalcSizes(ref uiTransmitSize, ref uiReceiveSize, con);

            // Create PDOs
            CreateReceivePDOs(iIndex, uiReceiveSize);
            CreateTransmitPDOs(iIndex, uiTransmitSize);
        }

        /// <summary>
        /// Every SDO for a port goes to object 0x8000 + iIndex × 0x10. A non-zero revision adds
        /// device ID, vendor ID and revision at subindices 4, 5 and 0x20. A zero revision adds a
        /// cycle-time SDO of 0 at 0x22 instead. Input length, output length and master control at
        /// 0x24, 0x25 and 0x28 are always added.
        /// </summary>
        private void CreateSDOs(int iIndex, UInt32 uiTransmitSize, UInt32 uiReceiveSize, UInt32 uiVendor, UInt32 uiDeviceId, byte byIOLinkRevision)
        {
            // Create SDOs
            if (byIOLinkRevision > 0)
            {
                var o100 = new SDO
                {
                    Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                    SubIndex = 4,
                    Name = "Device ID",
                    BitSize = 32,
                    Type = EthercatType.Udint,
                    Data = uiDeviceId
                };
                SDOList.Add(o100);

                var o101 = new SDO
                {
                    Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                    SubIndex = 5,
                    Name = "Vendor ID",
                    BitSize = 32,
                    Type = EthercatType.Udint,
                    Data = uiVendor
                };
                SDOList.Add(o101);

                var o102 = new SDO
                {
                    Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                    SubIndex = 0x20,
                    Name = "IO-Link Revision",
                    BitSize = 8,
                    Type = EthercatType.DInt,
                    Data = byIOLinkRevision
                };
                SDOList.Add(o102);
            }

            // Must run before the three SDOs below, since they take its outputs.
            CalcLengths(uiTransmitSize, uiReceiveSize, byIOLinkRevision, out var uiMasterControl, out var byInputLength, out var byOutputLength);

            if (byIOLinkRevision == 0)
            {
                var o103 = new SDO
                {
                    Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                    SubIndex = 0x22,
                    Name = "Cycle Time",
                    BitSize = 8,
                    Type = EthercatType.DInt,
                    Data = 0
                };
                SDOList.Add(o103);
            }

            var o104 = new SDO
            {
                Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                SubIndex = 0x24,
                Name = "Process data in length",
                BitSize = 8,
                Type = EthercatType.DInt,
                Data = byInputLength
            };
            SDOList.Add(o104);

            var o105 = new SDO
            {
                Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                SubIndex = 0x25,
                Name = "Process data out length",
                BitSize = 8,
                Type = EthercatType.DInt,
                Data = byOutputLength
            };
            SDOList.Add(o105);

            var o106 = new SDO
            {
                Index = (UInt32)0x8000 + (UInt32)(iIndex * 0x10),
                SubIndex = 0x28,
                Name = "Master control",
                BitSize = 16,
                Type = EthercatType.Int,
                Data = uiMasterControl
            };
            SDOList.Add(o106);

        }

        /// <summary>
        /// With a non-zero revision the lengths come from Common.CalcIoLinkLengths. Otherwise,
        /// receive data alone gives input length 128 and control 0x01. Any transmit data gives
        /// output length 128 and control 0x02, overriding the receive case when both are present.
        /// With neither, all three stay 0.
        /// </summary>
        private static void CalcLengths(UInt32 uiTransmitSize, UInt32 uiReceiveSize, byte byIOLinkRevision, out ushort uiMasterControl, out byte byInputLength, out byte byOutputLength)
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
                byInputLength = 128;
                byOutputLength = 0;
                uiMasterControl = 0x01;
            }
            if (uiTransmitSize > 0)
            {
                byInputLength = 0;
                byOutputLength = 128;
                uiMasterControl = 0x02;
            }
        }

        /// <summary>
        /// Adds nothing for a zero size. Otherwise it adds an output PDO at 0x1600 + iIndex with
        /// one 8-bit entry per started byte, at object 0x7000 + iIndex × 0x10.
        /// </summary>
        private void CreateTransmitPDOs(int iIndex, UInt32 uiTransmitSize)
        {
            if (uiTransmitSize == 0)
            {
                return;
            }
            
            PDO pdoOut = new PDO
            {
                Index = 0x1600 + (UInt32)iIndex,
                SubIndex = 0,
                Name = @"RxPDO IO-Link Port X" + iIndex, 
                IOType = EthercatPDOType.Out,
                IsFixed = false,
                IsMandatory = false
            };
            PDOList.Add(pdoOut);

            int iRemain = (int)uiTransmitSize;
            ushort usSubIndex = 1;
            int iBitOffs = 0;

            // The remaining count drops by 8 per entry, so a partial byte still gets a full entry.
            // For example, 20 bits give three entries, "output byte 0" to "output byte 2", at
            // subindices 1 to 3.
            while (iRemain > 0)
            {
                DictionaryObject dictEntry = new DictionaryObject();
                {
                    dictEntry.Index = 0x7000 + (UInt32)(iIndex * 0x10);
                    dictEntry.SubIndex = usSubIndex;
                    dictEntry.Name = "output byte " + (usSubIndex - 1);
                }
                
                dictEntry.BitSize = 8;
                dictEntry.Type = EthercatType.DInt;

                pdoOut.Entries.Add(dictEntry);
                iBitOffs += 8;
                iRemain -= 8;
                usSubIndex++;
            }
        }

        /// <summary>
        /// Adds the input-side counterpart: PDO 0x1A00 + iIndex with byte entries at 0x6000 +
        /// iIndex × 0x10. Like the output side, it adds nothing when the size is 0.
        /// </summary>
        private void CreateReceivePDOs(int iIndex, UInt32 uiReceiveSize)
        {
            if (uiReceiveSize == 0)
            {
                return;
            }
            
            PDO pdoIn = new PDO
            {
                Index = 0x1A00 + (UInt32)iIndex,
                SubIndex = 0,
                Name = @"TxPDO IO-Link Port X" + iIndex, 
                IOType = EthercatPDOType.Input,
                IsFixed = false,
                IsMandatory = false
            };
            PDOList.Add(pdoIn);

            int iRemain = (int)uiReceiveSize;
            ushort usSubIndex = 1;
            int iBitOffs = 0;

            // Rounds up the same way as the output loop. 9 bits give two entries, "input byte 0"
            // and "input byte 1".
            while (iRemain > 0)
            {
                DictionaryObject dictEntry = new DictionaryObject();
                {
                    dictEntry.Index = 0x6000 + (UInt32)(iIndex * 0x10);
                    dictEntry.SubIndex = usSubIndex;
                    dictEntry.Name = "input byte " + (usSubIndex - 1);
                }
                
                dictEntry.BitSize = 8;
                dictEntry.Type = EthercatType.DInt;

                pdoIn.Entries.Add(dictEntry);
                iBitOffs += 8;
                iRemain -= 8;
                usSubIndex++;
            }
        }

        /// <summary>
        /// Adds four mandatory, fixed PDOs in a set order: two input PDOs, the status-data input
        /// PDO and one output PDO. Only the status PDO depends on the number of submodules.
        /// </summary>
        private void CreateFixedPDOs(Guid[] subGuids)
        {
            DictionaryObject dictEntry;
            
            // Create PDO 1 - D-Input
            PDO pdoFixedIn1 = new PDO
            {
                Index = 0x1A10,
                SubIndex = 0,
                Name = @"TxPDO mapping of Digital Inputs",
                IOType = EthercatPDOType.Input,
                IsMandatory = true,
                IsFixed = true,
                IsMappingVisible = true
            };
            
            dictEntry = new DictionaryObject
            {
                Index = 0x3000,
                SubIndex = 0x01,
                Name = @"PD (I/Q Pin2 + C/Q Pin4)",
                BitSize = 16,
                Type = EthercatType.Int
            };
            pdoFixedIn1.Entries.Add(dictEntry);

            PDOList.Add(pdoFixedIn1);
            
            // Create PDO 2 - D-Input status
            PDO pdoFixedIn2 = new PDO
            {
                Index = 0x1A11,
                SubIndex = 0,
                Name = @"TxPDO mapping of new Message Available",
                IOType = EthercatPDOType.Input,
                IsMandatory = true,
                IsFixed = true,
                IsMappingVisible = true
            };

            dictEntry = new DictionaryObject
            {
                Index = 0x10F3,
                SubIndex = 0x04,
                Name = @"New Message Available Flag",
                BitSize = 1,
                Type = EthercatType.Bool
            };
            pdoFixedIn2.Entries.Add(dictEntry);

            // The 7-bit entry with index 0 is a gap that fills the 1-bit flag out to a full byte.
            dictEntry = new DictionaryObject
            {
                Index = 0x0000,
                SubIndex = 0x0000,
                Name = @"---",
                BitSize = 7,
                Type = EthercatType.Bool
            };
            pdoFixedIn2.Entries.Add(dictEntry);
            
            PDOList.Add(pdoFixedIn2);

            // Create PDO 3
            PDO pdoFixedIn3 = new PDO
            {
                Index = 0x1A80,
                SubIndex = 0,
                Name = @"TxPDO mapping of Status Data",
                IOType = EthercatPDOType.Input,
                IsMandatory = true,
                IsFixed = true,
                IsMappingVisible = true
            };

            // The status PDO gets one byte per GUID position at 0xF100, subindex position + 1.
            // This counts positions in subGuids, including GUIDs that CreateEntries later skips.
            for ( int iIndex = 0; iIndex < subGuids.Length; iIndex++ )
            {
                dictEntry = new DictionaryObject
                {
                    Index = 0xF100,
                    SubIndex = (UInt16) (iIndex + 1),
                    Name = @"State of IO-Link port X" + iIndex,
                    BitSize = 8,
                    Type = EthercatType.DInt
                };
                pdoFixedIn3.Entries.Add(dictEntry);
            }

            PDOList.Add(pdoFixedIn3);

            // Create PDO 4 - D-Output
            PDO pdoFixedOut = new PDO
            {
                Index = 0x1610,
                SubIndex = 0,
                Name = @"RxPDO mapping of Digital Outputs",
                IOType = EthercatPDOType.Out,
                IsMandatory = true,
                IsFixed = true,
                IsMappingVisible = true
            };

            dictEntry = new DictionaryObject
            {
                Index = 0x3001,
                SubIndex = 0x01,
                Name = @"PD (I/Q Pin2 + C/Q Pin4)",
                BitSize = 16,
                Type = EthercatType.Int
            };
            pdoFixedOut.Entries.Add(dictEntry);

            PDOList.Add(pdoFixedOut);
        }

        /// <summary>
        /// Passes the device type and the "4F_" prefix to Common.CheckIoLinkScan and returns its
        /// result. bMatch is passed through by ref, so that call may update it.
        /// </summary>
        internal static bool CheckIoLinkScan(int iDeviceType, ref bool bMatch)
        {
            return Common.CheckIoLinkScan(iDeviceType, @"4F_", ref bMatch);
        }
    }
}
