/*
 * Finds EtherCAT slaves under one master that share a physical address and reports each of them as
 * an error. CheckPhysicalAdresses walks the device GUIDs in ETCNotification.SlaveBuffer and keeps
 * enabled, build-included devices whose master is hostGuid and that have no EL9010 connector. It
 * groups these devices by the address from GetPhysicalAddress, and CreateErrorMessages posts one
 * message per device in every group holding more than one. GetFixedPhysicalAdress is a separate
 * helper that overrides an address when fixed addressing is switched on.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Ethercat
{
    static class FixedPhysicalAddresses
    {
        /// <summary>
        /// The ref value stays unchanged unless the flag is set, the fixed-address parameter is
        /// present and parses as true, and the address parameter parses as an int; for example
        /// "True" with "1005" sets it to 1005.
        /// </summary>
        internal static void GetFixedPhysicalAdress(IIoProvider ioprovider, ref int iPhysicalAddress, bool bSupportFixedAddresses)
        {
            if (bSupportFixedAddresses && ioprovider.ParameterSet.Contains(ETCConstants.ETC_FIXEDPHYSADR))
            {
                string sFixedAddress = ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_FIXEDPHYSADR)?.Value;
                // A missing parameter gives null through ?., and TryParse then fails, so
                // iPhysicalAddress keeps its incoming value.
                string sFixedPhysAddr = ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR)?.Value;

                if (Boolean.TryParse(sFixedAddress, out bool isFixedAddres) && isFixedAddres && Int32.TryParse(sFixedPhysAddr, out int physicalAddress))
                {
                    iPhysicalAddress = physicalAddress;
                }
            }
        }

        internal static void CheckPhysicalAdresses(int nProjectHandle, Guid hostGuid, bool bAutoConfig, bool bSupportFixedAdresses)
        {
            // Nothing is checked when there are no slaves, when the host GUID is empty, or when
            // auto configuration is on without fixed-address support.
            if (ETCNotification.SlaveBuffer == null || ( bAutoConfig && !bSupportFixedAdresses) || hostGuid == Guid.Empty) { return; }
            var deviceGuids = ETCNotification.SlaveBuffer.DeviceGuids;
            var dictPhysAddresses = new LDictionary<int, LList<IDeviceObject>>();
            foreach (var slaveguid in deviceGuids)
            {
                var metaObjMaster = ETCNotification.GetMaster(nProjectHandle, slaveguid);
                // Keeps only slaves attached to this master; slaves of other masters and slaves
                // with no master are left out.
                if (metaObjMaster == null || metaObjMaster.ObjectGuid != hostGuid) { continue; }
                var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveguid);
                if (!(metaObj?.Object is IDeviceObject device)
                    || device.Disable
                    || ETCNotification.IsExcludedFromBuild(device.MetaObject)) { continue; }
                var containsEL9010 = false;
                // The loop only sets the flag when some connector is an EL9010, so such devices
                // are kept out of the address check.
                foreach (var _ in device.Connectors.Cast<IConnector>().Where(con => ETCHelper.IsEL9010(con)).Select(con => new { }))
                {
                    containsEL9010 = true;
                }
                if (containsEL9010) { continue; }
                var iPhysicalAddress = GetPhysicalAddress(nProjectHandle, bAutoConfig, slaveguid, device);
                // Groups devices by address; the first device seen at an address creates that
                // address's list.
                if (dictPhysAddresses.TryGetValue(iPhysicalAddress, out var lstDevices)) { }
                else
                {
                    lstDevices = new LList<IDeviceObject>();
                    dictPhysAddresses.Add(iPhysicalAddress, lstDevices);
                }
                lstDevices.Add(device);
            }
            CreateErrorMessages(hostGuid, dictPhysAddresses);
        }

        /// <summary>
        /// With auto configuration, ETCHelper computes the address; otherwise the last connector
        /// with a non-empty address parameter wins.
        /// </summary>
        private static int GetPhysicalAddress(int nProjectHandle, bool bAutoConfig, Guid slaveguid, IDeviceObject device)
        {
            var iPhysicalAddress = 0;
            if (bAutoConfig)
            {
                ETCHelper.CalculateAutoAddress(slaveguid, nProjectHandle, out iPhysicalAddress);
            }
            else
            {
                foreach (IConnector ioconnector in device.Connectors)
                {
                    var physAdress = (ioconnector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR) as IDataElement)?.Value;
                    if (!string.IsNullOrEmpty(physAdress))
                    {
                        // TryParse writes 0 on failure, so a non-numeric value gives 0 just as a
                        // missing parameter does, and such devices all share key 0.
                        Int32.TryParse(physAdress, out iPhysicalAddress);
                    }
                }
            }
            return iPhysicalAddress;
        }

        /// <summary>
        /// Only addresses held by two or more devices are reported; for example, three devices at
        /// 1001 give three error messages, each tied to one device's object GUID and formatted with
        /// 1001.
        /// </summary>
        private static void CreateErrorMessages(Guid hostGuid, LDictionary<int, LList<IDeviceObject>> dictPhysAddresses)
        {
            foreach (var kvp in dictPhysAddresses)
            {
                if (kvp.Value.Count > 1)
                {
                    foreach (var device in kvp.Value)
                    {
                        var errorMessage = new EtherCATMessage(string.Format(Strings.ErrorPhysicalAdressDouble, kvp.Key), Severity.Error, device.MetaObject.ObjectGuid, 0);
                        ETCNotification.AddMessage(hostGuid, errorMessage);
                    }
                }
            }
        }
    }
}
