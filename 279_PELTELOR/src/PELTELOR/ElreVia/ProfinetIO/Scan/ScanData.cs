using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>
    /// The configuration a PROFINET scan works against: the configuration of the scanning controller (reloaded from
    /// its connectors when the scan has changed it) and the comparisons of scanned devices with it. Written from its
    /// callers, the scan factory, the scan menu and the topology dialog; the matching, address and child rules are
    /// the ones they state.
    /// </summary>
    internal class ScanData
    {
        private readonly int projectHandle;
        private readonly Guid masterGuid;

        internal ScanData(int projectHandle, Guid masterGuid)
        {
            this.projectHandle = projectHandle;
            this.masterGuid = masterGuid;
        }

        /// <summary>The controller's configuration with its devices.</summary>
        internal PNIOConfig PNConfig { get; set; }

        internal MasterConfig MasterConfig
        {
            get { return PNConfig != null ? PNConfig.masterConfig : null; }
        }

        /// <summary>Reads the controller's configuration again from the device tree.</summary>
        internal void ReloadPNConfig()
        {
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, masterGuid);
            PNConfig = APEnvironment.ConfigController.ConfigManager.LoadUpdateConfig(info);
        }

        /// <summary>Two addresses (or other byte strings) are equal when both are missing or have the same bytes.</summary>
        internal static bool IsEqual(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        /// <summary>Whether the address lies in the controller's network (IPTool.CheckMatchIPConfig).</summary>
        internal bool CheckMatchIPConfig(SlaveIdentification ipConfig)
        {
            return MasterConfig != null && IPTool.CheckMatchIPConfig(MasterConfig, ipConfig);
        }

        /// <summary>The configured device with the station name of the scanned one (in any case), or null.</summary>
        internal SlaveConfig FindMatchingSlaveConfig(PNScanSlave scanSlave)
        {
            if (PNConfig == null || PNConfig.slaveDevices == null || scanSlave == null || string.IsNullOrEmpty(scanSlave.scanInfo.StationName))
                return null;
            return PNConfig.slaveDevices.Find(s => string.Equals(s.StationName, scanSlave.scanInfo.StationName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The zero-based position of a child among the children of its parent in the device tree; -1 if it is none.</summary>
        internal int GetChildIndex(Guid parentGuid, Guid childGuid)
        {
            Guid[] children = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentGuid).SubObjectGuids;
            return children != null ? Array.IndexOf(children, childGuid) : -1;
        }

        /// <summary>Fills an identification from a scanned device's additional parameters (station name and addresses).</summary>
        internal static void InitSlaveData(SlaveIdentification ipConfig, List<DeviceScanAdditionalParameters> parameters)
        {
            foreach (DeviceScanAdditionalParameters parameter in parameters)
            {
                switch (parameter.lParameterID)
                {
                    case ParamID.StationName:
                        ipConfig.StationName = parameter.stValue;
                        break;
                    case ParamID.IP:
                        ipConfig.IPAddress = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
                        break;
                    case ParamID.SubnetMask:
                        ipConfig.SubnetMask = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
                        break;
                    case ParamID.Gateway:
                        ipConfig.DefaultGateway = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
                        break;
                }
            }
        }

        /// <summary>Whether the scan reads the module ident numbers too (the controller supports it).</summary>
        internal bool IsIdentNrEnabled
        {
            get { return MasterConfig != null && MasterConfig.ScanModuleIdentNrSupported; }
        }

        /// <summary>
        /// The station name a device of that description gets by default: the description's name in lower case,
        /// each character a station name may not hold replaced by '-'; empty where that is no valid station name.
        /// </summary>
        internal static string GetDefaultStationname(IDeviceDescription devdesc)
        {
            if (devdesc == null || devdesc.DeviceInfo == null || string.IsNullOrEmpty(devdesc.DeviceInfo.Name))
                return string.Empty;
            System.Text.StringBuilder name = new System.Text.StringBuilder();
            foreach (char c in devdesc.DeviceInfo.Name.Trim().ToLowerInvariant())
                name.Append((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '.' ? c : '-');
            string stationName = name.ToString().Trim('-', '.');
            return StationNameValidator.CheckStationName(stationName) ? stationName : string.Empty;
        }

        /// <summary>Writes the scanned identification (station name and addresses) into the device's device connector.</summary>
        internal bool SaveData(List<DeviceScanAdditionalParameters> parameters, IDeviceObject device, IDeviceObject rootdevice)
        {
            foreach (IConnector con in device.Connectors)
            {
                if (con.ModuleType != ConfigManager.MODULETYPE_SLAVE || con.ConnectorRole != ConnectorRole.Child)
                    continue;
                SlaveIdentification identification = SlaveData.LoadSlaveIdentification(con) ?? new SlaveIdentification();
                InitSlaveData(identification, parameters);
                SlaveData.UpdateSlaveIdentification(con, identification);
                return true;
            }
            return false;
        }
    }
}
