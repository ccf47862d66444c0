/*
 * Builds the EtherCAT process-data (PDO) and startup-parameter (SDO) layout for a modular device
 * from the child devices placed under it, and writes back to the device a module type that depends
 * on the largest slot size it finds. CreateProfile drives everything. It clears both lists, then
 * CreatePDOs adds two fixed PDOs, sizes every existing child with CalcPDOSize, calls
 * ChangeModuleType and appends one process-data block per slot plus one PQI entry per slot.
 * CreateSDOs then adds per-port configuration SDOs through FillConfigData. The class is both
 * factory and profile, so the lists always hold the result of the latest CreateProfile call.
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
    [TypeGuidAttribute("{BD4371FE-7BE6-428A-87DF-F03413E6BFB8}")]
    class FestoCPX : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        /// <summary>
        /// Returns this instance in every case, including a null device, a device without a meta
        /// object and a caught exception. Callers therefore always receive the lists as they stood
        /// when the call ended.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            try
            {
                // Both lists are cleared first, so repeated calls on the same instance rebuild the
                // layout instead of appending to the previous one.
                _liPDOs.Clear();
                _liSDOs.Clear();
        
                if (device?.MetaObject == null)
                {
                    return this;
                }

                // The order number is read without a null check. If it is missing, the exception
                // lands in the catch below and the lists stay empty or partly filled.
                bool bIsAModule = device.DeviceInfo.OrderNumber.Contains("AP-A");

                var subGuids = Common.GetSubModules(device);
        
                // CreatePDOs runs first because it also modifies the device's module
                // identification parameter. CreateSDOs only reads the child devices.
                CreatePDOs(device, bIsAModule, subGuids);

                CreateSDOs(device, subGuids);
            }
            catch (Exception e)
            {
                // Only the message is traced. Any PDOs or SDOs added before the failure remain in
                // the lists.
                Trace.TraceError(e.Message);
            }

            return this;
        }

        /// <summary>
        /// Child GUIDs that no longer exist in the project, or whose object is not a device, are
        /// skipped. The remaining slots each add their port SDOs in subGuids order.
        /// </summary>
        private void CreateSDOs(IDeviceObject device, Guid[] subGuids)
        {
            foreach (var guid in subGuids)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, guid) == false)
                    continue;
                    
                var childObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
                var childDevice = childObject?.Object as IDeviceObject;

                if(childDevice == null)
                    continue;
                        
                FillConfigData(childDevice);
            }
        }

        /// <summary>
        /// Works in three passes. It first finds the largest slot size across all existing
        /// children, starting from 16 bits. It then updates the device's module type for that size.
        /// Finally it gives every slot position the same block size in both the output and the
        /// input PDO.
        /// </summary>
        private void CreatePDOs(IDeviceObject device, bool bIsAModule, Guid[] subGuids)
        {
            PDO pdoOut = new PDO
            {
                Index = 0x1600,
                SubIndex = 0,
                Name = @"RxPDO IO-Link", 
                IOType = EthercatPDOType.Out,
                IsFixed = true,
                IsMandatory = false,
                DependOnSlot = true,
                IsMappingVisible = true
            };
            _liPDOs.Add(pdoOut);
            
            PDO pdoIn = new PDO
            {
                Index = 0x1A00,
                SubIndex = 0,
                Name = @"TxPDO IO-Link", 
                IOType = EthercatPDOType.Input,
                IsFixed = true,
                IsMandatory = false,
                DependOnSlot = true,
                IsMappingVisible = true
            };
            _liPDOs.Add(pdoIn);

            // 16 is the floor. With no children, or only small ones, every slot still gets a
            // 16-bit block and GetModuleType picks its 16-bit type.
            UInt32 uiMaxSize = 16;
            
            foreach (var guid in subGuids)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(device.MetaObject.ProjectHandle, guid) == false)
                    continue;
                    
                IMetaObject childObject = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, guid);
                IDeviceObject childDevice = childObject?.Object as IDeviceObject;
                if(childDevice == null)
                    continue;
                
                uiMaxSize = Math.Max(uiMaxSize, CalcPDOSize(childDevice));
            }
            
            ChangeModuleType(device, bIsAModule, uiMaxSize);
            
            // Iterates over positions in subGuids, not over existing children. A GUID that was
            // skipped above still gets process-data entries at its position.
            for ( int i = 0; i < subGuids.Length; i++ )
            {
                CreatePdo(pdoOut, i, uiMaxSize, false);
                CreatePdo(pdoIn, i, uiMaxSize, true);
            }

            // The PQI entries are added in a separate loop, so they follow all process-data
            // entries in the input PDO instead of being interleaved with them.
            for ( int i = 0; i < subGuids.Length; i++ )
            {
                CreateEntryPQI(pdoIn, i);
            }
        }

        /// <summary>
        /// Adds up to four SDOs per connector of one slot, all at object 0x2000, with subindices
        /// offset by the slot's own Index. For Index 2 the subindices are 12, 16, 20 and 24.
        /// </summary>
        private void FillConfigData(IDeviceObject slotDevice)
        {
            int iIndex = slotDevice.MetaObject.Index;
            string strPortName = "Port " + iIndex;
            
            foreach (IConnector con in slotDevice.Connectors)
            {
                Byte bType = 0;
                Byte bVal = 0;
                // ModuleType 0 leaves bType at 0, 162 or 163 gives 1, and any other positive value
                // gives 3. bVal is 1 for 162, 2 for 163 and otherwise 0.
                if (con.ModuleType > 0)
                {
                    bType = con.ModuleType == 162 || con.ModuleType == 163 ? (Byte)1 : (Byte)3;
                }
                if (con.ModuleType == 162)
                {
                    bVal = 1;
                }
                if (con.ModuleType == 163)
                {
                    bVal = 2;
                }

                var o111 = new SDO
                {
                    Index = 0x2000,
                    SubIndex = (UInt16)(10 + iIndex),
                    Name = "PortMode of " + strPortName,
                    BitSize = 8,
                    Type = EthercatType.DInt,
                    Data = bType,
                    DependOnSlot = true
                };
                
                _liSDOs.Add(o111);
                
                // The validation SDO is marked changeable only when bVal is 2, that is, for
                // ModuleType 163.
                var o112 = new SDO
                {
                    Index = 0x2000,
                    SubIndex = (UInt16)(14 + iIndex),
                    Name = "Validation of " + strPortName,
                    BitSize = 8,
                    Type = EthercatType.DInt,
                    Data = bVal,
                    Changeable = bVal == 2,
                    ResetValue = 0,
                    DependOnSlot = true
                };
                _liSDOs.Add(o112);
                
                var par = con.HostParameterSet.GetParameter(1003L);  // //Manufacturer Specific Profile
                if (par != null)
                {
                    // A missing sub-element or text that does not parse leaves the vendor ID at 0,
                    // and that 0 is still written. The device ID below behaves the same way.
                    UInt16.TryParse(par.SubElements[@"VendorID"]?.Value, out UInt16 uiVendorId);

                    var o113 = new SDO
                    {
                        Index = 0x2000,
                        SubIndex = (UInt16)(18 + iIndex),
                        Name = "VendorID of " + strPortName,
                        BitSize = 16,
                        Type = EthercatType.Int,
                        Data = uiVendorId,
                        DependOnSlot = true

                    };
                    _liSDOs.Add(o113);

                    UInt32.TryParse(par.SubElements[@"DeviceID"]?.Value, out UInt32 uiDeviceId);

                    var o114 = new SDO
                    {
                        Index = 0x2000,
                        SubIndex = (UInt16)(22 + iIndex),
                        Name = "DeviceID of " + strPortName,
                        BitSize = 32,
                        Type = EthercatType.Udint,
                        Data = uiDeviceId,
                        DependOnSlot = true

                    };
                    _liSDOs.Add(o114);
                }
            }
        }

        /// <summary>
        /// Opens the parent device for modification and rewrites each connector's module
        /// identification parameter whose value differs from the computed type. It records in bDone
        /// whether anything changed.
        /// </summary>
        private void ChangeModuleType(IDeviceObject device, bool bIsAModule, UInt32 uiSize)
        {
            UInt32 uiModuleType = GetModuleType(bIsAModule, uiSize);

            IMetaObject objToModify = null;
            bool bDone = false;
            try
            {
                objToModify = APEnvironment.ObjectMgr.GetObjectToModify(
                    device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                // Returning here still runs the finally block, which hands the object back if it
                // was opened for modification.
                if (!(objToModify?.Object is IDeviceObject o))
                {
                    return;
                }
                foreach (IConnector con in o.Connectors)
                {
                    IParameter deviceParam = con.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEIDENT);
                    if (deviceParam != null)
                    {
                        UInt32 uiType = (UInt32)ConvertHelper.GetLongValue(deviceParam.Value);
                        if (uiModuleType != uiType)
                        {
                            // The new value is formatted as a hexadecimal DWORD literal by the
                            // language model's IEC converter, not assigned as a plain number.
                            IConverterToIEC convVisu =
                                (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                            deviceParam.Value = convVisu.GetInteger(uiModuleType,
                                TypeClass.DWord);
                            bDone = true;
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Runs even after an exception, which the empty catch swallows. The object is
                // handed back with bDone, so any edits made before a failure are passed along too.
                if (objToModify?.IsToModify == true)
                {
                    APEnvironment.ObjectMgr.SetObject(objToModify, bDone, null);
                }
            }
        }

        /// <summary>
        /// Maps a slot size in bits to a module type. Sizes other than 16, 32, 64 and 128 fall to
        /// the 256 value. For example, size 32 on a module whose order number contains "AP-A" gives
        /// 0x2010 | 0x1000 = 0x3010. For size 64 both branches yield 0x300C once the OR is applied.
        /// </summary>
        private UInt32 GetModuleType(bool bIsAModule, UInt32 uiSize)
        {
            UInt32 ret;

            switch (uiSize)
            {
                case 16:
                    ret = 0x200E;
                    break;
                case 32:
                    ret = 0x2010;
                    break;
                case 64:
                    if (bIsAModule)
                    {
                        ret = 0x300C;
                    }
                    else
                    {
                        ret = 0x2009;
                    }
                    break;
                case 128:
                    ret = 0x2012;
                    break;
                case 256:
                default:
                    ret = 0x2014;
                    break;
            }

            if (bIsAModule)
            {
                ret |= 0x1000;
            }

            return ret;
        }

        /// <summary>
        /// Returns the largest receive or transmit bit length across the slot's connectors, never
        /// below 16, rounded up to 32, 64, 128 or 256. Sizes above 256 are returned unchanged.
        /// </summary>
        private UInt32 CalcPDOSize(IDeviceObject slotDevice)
        {
            UInt32 uiPDOSize = 16;
            foreach (IConnector con in slotDevice.Connectors)
            {
                UInt32 uiRxMaxBitLength = 0;
                // Parameters 1011 and 1012 are read as receive and transmit maximum bit lengths. A
                // missing or unparsable value yields 0.
                UInt32.TryParse(con.HostParameterSet.GetParameter(1011L)?.Value, out uiRxMaxBitLength);
                UInt32 uiTxMaxBitLength = 0;
                UInt32.TryParse(con.HostParameterSet.GetParameter(1012L)?.Value, out uiTxMaxBitLength);
                // Channel bit lengths are summed only when both lengths read above are 0.
                CountIoChannels(con, ref uiTxMaxBitLength, ref uiRxMaxBitLength);
                uiPDOSize = Math.Max(uiPDOSize, uiRxMaxBitLength);
                uiPDOSize = Math.Max(uiPDOSize, uiTxMaxBitLength);
            }
            
            // The chained checks round up step by step. A value of 40 passes the first check and
            // stays 40, then becomes 64, and the later checks leave it alone. A value of 16 stays
            // 16.
            if(uiPDOSize > 16)
                uiPDOSize = Math.Max(uiPDOSize, 32);
            if(uiPDOSize > 32)
                uiPDOSize = Math.Max(uiPDOSize, 64);
            if(uiPDOSize > 64)
                uiPDOSize = Math.Max(uiPDOSize, 128);
            if(uiPDOSize > 128)
                uiPDOSize = Math.Max(uiPDOSize, 256);

            return uiPDOSize;
        }

        /// <summary>
        /// Appends entries totalling uiSize bits to the PDO, in chunks of at most 240 bits. Only
        /// the first chunk carries a real object address: 0x6000 for the input PDO (bTransmit true)
        /// or 0x7000 for the output PDO, at subindex position + 1. Later chunks are unnamed gaps
        /// with index 0. For example, 256 bits give a 240-bit entry followed by a 16-bit gap.
        /// </summary>
        private void CreatePdo(PDO pdo, int iIndex, UInt32 uiSize, bool bTransmit)
        {
            UInt16 usSubIndex = (UInt16)(1 + iIndex);
            UInt32 uiLength = uiSize;
            bool bFirst = false;
            UInt32 uiStartIndex = (UInt32) (bTransmit ? 0x6000 : 0x7000);
            while (uiLength > 0)
            {
                DictionaryObject dictEntry = new DictionaryObject();
                UInt32 uiStepLength = Math.Min(uiLength, 16 * 15);
                if (bFirst == false)
                {
                    dictEntry.Index = uiStartIndex;
                    dictEntry.SubIndex = usSubIndex;
                    dictEntry.Name = "Process data Port " + iIndex;

                }
                else
                {
                    dictEntry.Index = 0;
                    dictEntry.SubIndex = 0;
                    dictEntry.Name = "---";
                }

                // Rounds each chunk up to whole bytes. A 20-bit chunk becomes 24 bits.
                dictEntry.BitSize = ((uiStepLength + 7) / 8) * 8;
                dictEntry.Type = EthercatType.Byte;
                pdo.Entries.Add(dictEntry);
                bFirst = true;

                uiLength -= uiStepLength;
            }
        }
        
        /// <summary>
        /// Adds one 8-bit entry at 0x6000 for a slot position. For position 0 the subindex is 5 and
        /// the name reads "Port 4 - PQI".
        /// </summary>
        private static void CreateEntryPQI(PDO pdo, int iIndex)
        {
            ushort usSubIndex = (UInt16)(1 + iIndex);
            
            // Port X PQI
            var dictEntry = new DictionaryObject
            {
                Index = 0x6000,
                SubIndex = (UInt16)(usSubIndex + 4),
                Name = @"Port " + (iIndex + 4) + " - PQI",
                BitSize = 8,
                Type = EthercatType.DInt
            };
            pdo.Entries.Add(dictEntry);
        }

        /// <summary>
        /// Fills in sizes only when both incoming sizes are 0. It then adds, for every parameter
        /// with a receive or transmit channel type, the bitLength of the parameter whose Id is one
        /// higher.
        /// </summary>
        private static void CountIoChannels(IConnector con, ref UInt32 uiTransmitSize, ref UInt32 uiReceiveSize)
        {
            if (uiTransmitSize != 0 || uiReceiveSize != 0)
                return;                        

            foreach (IParameter param in con.HostParameterSet)
            {
                if (param.ChannelType == ChannelType.None)
                    continue;

                UInt32 uiAmount = 0;
                UInt32.TryParse(con.HostParameterSet.GetParameter(param.Id + 1)?.SubElements[@"bitLength"]?.Value, out uiAmount);

                if (param.ChannelType == ChannelType.Receive)
                {
                    uiReceiveSize += uiAmount;
                }

                if (param.ChannelType == ChannelType.Transmit)
                {
                    uiTransmitSize += uiAmount;
                }
            }
        }

        /// <summary>
        /// Both properties expose the same list instances that CreateProfile clears and refills. A
        /// caller holding a list sees the next rebuild.
        /// </summary>
        public List<IPDO> PDOList => _liPDOs;

        public List<ISDO> SDOList => _liSDOs;

        private readonly List<IPDO> _liPDOs = new List<IPDO>();
        private readonly List<ISDO> _liSDOs = new List<ISDO>();
    }
}
