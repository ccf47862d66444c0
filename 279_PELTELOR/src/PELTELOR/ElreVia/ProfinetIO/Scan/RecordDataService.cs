/*
 * Builds a record read request for a device found by a network scan and passes it to a read
 * service, reporting failure through the caller's callback when the scanned IP setup does not
 * match or slot data is missing. The request's slot, subslot and instance are taken from the most
 * specific scan level that is present. A static helper separately returns the UUID instance of a
 * description's first child connector of module type 81.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.ConfigDevice;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    class RecordDataService
    {
        /// <summary>
        /// Shared with recordDataReadService, which is built on the same instance, so state set
        /// here is seen by the reader.
        /// </summary>
        ProfinetServices _service;
        ScanData scanData;
        RecordDataReadService recordDataReadService;

        internal RecordDataService(ProfinetServices service, ScanData scanData)
        {
            _service = service;
            this.scanData = scanData;
            recordDataReadService = new RecordDataReadService(service);
        }

        /// <summary>
        /// If scanDevice or its slave's scanInfo is null, the method returns without invoking the
        /// callback, so callers get no result in that case.
        /// </summary>
        internal void ReadRecordData(IPNScanDevice scanDevice, UInt16 index, RecordDataReadCallback callback)
        {
            if (scanDevice != null)
            {
                PNScanSlave slave = scanDevice.GetSlave();
                PNScanModule module = scanDevice.GetModule();
                PNScanSubmodule submodule = scanDevice.GetSubmodule();

                PNScanInfo scaninfo = slave.scanInfo;
                if (scaninfo != null)
                {
                    if (scanData.CheckMatchIPConfig(scaninfo) && slave.slotIdent != null)
                    {
                        uint ip = IPTool.ConvertIPBytes(scaninfo.IPAddress);
                        RecordDataReadCommand cmd = new RecordDataReadCommand();
                        UInt16 slot=0, subslot=0;
                        // Picks the most specific address: submodule gives slot and subslot,
                        // module gives its slot and first subslot, otherwise the slave's slot and
                        // first subslot; subslot stays 0 when the list is empty.
                        if (submodule != null)
                        {
                            slot = module.slotIdent.slot;
                            subslot = submodule.subslotIdent.subslot;
                        }
                        else if (module != null)
                        {
                            slot = module.slotIdent.slot;
                            if (module.slotIdent.subslots.Count > 0)
                            {
                                subslot = module.slotIdent.subslots[0].subslot;
                            }
                        }
                        else
                        {
                            slot = slave.slotIdent.slot;
                            if (slave.slotIdent.subslots.Count > 0)
                            {
                                subslot = slave.slotIdent.subslots[0].subslot;
                            }
                        }
                        cmd.API = 0;
                        cmd.Slot = slot;
                        cmd.Subslot = subslot;
                        cmd.Index = index;

                        // The scanned IDs are narrowed to 16 bits for the request fields.
                        cmd.DeviceID = (UInt16)scaninfo.iProductID;
                        cmd.VendorID = (UInt16)scaninfo.iVendorId;
                        cmd.InstanceID = 1;
                        // Instance precedence: device description first, then the instance
                        // reported by the scan, else 1 with retry set on the command.
                        if (slave.devdesc != null)
                        {
                            cmd.InstanceID = slave.devdesc.instanceNr;
                        }
                        else if (scaninfo.hasDeviceInstance)
                        {
                            cmd.InstanceID = scaninfo.deviceInstance;
                        }
                        else
                        {
                            cmd.retry = true;
                        }


                        // The target address lives on the shared service, so it must be set before
                        // the read is issued.
                        _service.SlaveAddress = ip;
                        recordDataReadService.ReadRecordData(cmd, callback);

                    }
                    else
                    {
                        // The generic message remains when the IP check passes and the failure
                        // came from a null slotIdent.
                        String message="Unable to read data";
                        if (!scanData.CheckMatchIPConfig(slave.scanInfo))
                        {
                            message = Strings.ScanValidIPRequired;
                        }
                        RecordDataReadResult result = RecordDataReadResult.CreateFailed(message);
                        callback.Invoke(result);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the UUID instance of the first connector with module type 81 and the Child role;
        /// returns 0 when no connector matches, including when there are none.
        /// </summary>
        internal static UInt16 GetUUIDInstance(IDeviceDescription dev)
        {
            foreach (IConnector con in dev.Connectors)
            {
                if (con.ModuleType == 81
                    && con.ConnectorRole == ConnectorRole.Child)
                {
                    return SlaveData.GetUUIDInstance(con);
                }

            }
            return 0;
        }
    }
    
}
