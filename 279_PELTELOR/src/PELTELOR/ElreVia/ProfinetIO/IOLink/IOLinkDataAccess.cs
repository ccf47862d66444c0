using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    /// <summary>
    /// The IO-Link data of the device tree: the IO-Link configuration of a port submodule (download of the IO data,
    /// adjusting the port's IDs to the device's IODD), the IO-Link device plugged into the port submodule and its
    /// IODD data, and the port configuration record among the submodule's record data.
    /// </summary>
    internal static partial class IOLinkData
    {
        private static readonly int ParamIdDownloadIO = ParamIDFactory.CreateProfileConfigID(1, 1);
        private static readonly int ParamIdAdjustID = ParamIDFactory.CreateProfileConfigID(1, 2);

        /// <summary>The IO-Link configuration kept on the port submodule's connector; the defaults where it holds none.</summary>
        internal static IOLinkConfig ReadIOLinkConfig(IConnector con)
        {
            IOLinkConfig config = new IOLinkConfig();
            IParameterSet2 parameterSet = con != null ? con.HostParameterSet as IParameterSet2 : null;
            if (parameterSet == null)
                return config;
            ParameterSetAdapter adapter = new ParameterSetAdapter(parameterSet);
            BooleanParameter download = adapter.ReadBool(ParamIdDownloadIO);
            if (download.Exists)
                config.DownloadIO = download.BooleanValue;
            BooleanParameter adjust = adapter.ReadBool(ParamIdAdjustID);
            if (adjust.Exists)
                config.AdjustID = adjust.BooleanValue;
            return config;
        }

        internal static void WriteIOLinkConfig(IConnector con, IOLinkConfig config)
        {
            IParameterSet2 parameterSet = con != null ? con.HostParameterSet as IParameterSet2 : null;
            if (parameterSet == null)
                return;
            ParameterSetAdapter adapter = new ParameterSetAdapter(parameterSet);
            adapter.Write(ParamIdDownloadIO, config.DownloadIO);
            adapter.Write(ParamIdAdjustID, config.AdjustID);
        }

        /// <summary>The IO-Link device plugged into the port of that submodule device (its child with an IO-Link device connector); null if none.</summary>
        internal static IDeviceManagerInfo GetIOLinkDevice(IDeviceManagerInfo submoduleInfo)
        {
            if (submoduleInfo == null)
                return null;
            Guid[] children = APEnvironment.ObjectMgr.GetMetaObjectStub(submoduleInfo.ProjectHandle, submoduleInfo.ObjectGuid).SubObjectGuids;
            if (children == null)
                return null;
            foreach (Guid child in children)
            {
                IDeviceManagerInfo childInfo = APEnvironment.DeviceMgr.CreateInfo(submoduleInfo.ProjectHandle, child);
                if (FindIOLinkConnector(childInfo) != null)
                    return childInfo;
            }
            return null;
        }

        /// <summary>The device connector of an IO-Link device (IO-Link 1.0.1, 1.1 or SIO); null if it has none.</summary>
        internal static IConnector FindIOLinkConnector(IDeviceManagerInfo ioLinkDevice)
        {
            if (ioLinkDevice == null)
                return null;
            foreach (int moduleType in new[] { IOLinkConstants.CT_IOLINK_DEVICE_101, IOLinkConstants.CT_IOLINK_DEVICE_11, IOLinkConstants.CT_IOLINK_SIO })
            {
                IList<IConnector> connectors = ioLinkDevice.FindConnectors(moduleType, ConnectorRole.Child);
                if (connectors != null && connectors.Count > 0)
                    return connectors[0];
            }
            return null;
        }

        /// <summary>
        /// The IODD data of an IO-Link device: its identification (the device info structure: vendor and device ID,
        /// cycle time, physics, SIO support) and process data lengths; null when the device has no device info.
        /// </summary>
        internal static IODD_DeviceData ReadIODDData(IConnector con)
        {
            IParameterSet2 parameterSet = con != null ? con.HostParameterSet as IParameterSet2 : null;
            if (parameterSet == null)
                return null;
            ParameterSetAdapter adapter = new ParameterSetAdapter(parameterSet);
            StructParameter deviceInfo = adapter.ReadStruct(IOLinkConstants.DEVICEINFO);
            if (!deviceInfo.Exists)
                return null;
            IODD_DeviceData iodd = new IODD_DeviceData();
            iodd.VendorID = deviceInfo.ReadNumber<uint>("VendorID").NumericValue;
            iodd.DeviceID = deviceInfo.ReadNumber<uint>("DeviceID").NumericValue;
            iodd.CycleTime = deviceInfo.ReadNumber<uint>("CycleTime").NumericValue;
            iodd.Physics = deviceInfo.ReadNumber<uint>("Physics").NumericValue;
            iodd.SioSupported = deviceInfo.ReadBool("SioSupported").BooleanValue;
            iodd.ProcessDataInLength = adapter.ReadNumber<ushort>(IOLinkConstants.PROCESSDATAINLENGTH).NumericValue;
            iodd.ProcessDataOutLength = adapter.ReadNumber<ushort>(IOLinkConstants.PROCESSDATAOUTLENGTH).NumericValue;
            return iodd;
        }

        /// <summary>Sets whether the IO data of the IO-Link device are downloaded (its NoIoDownload attribute).</summary>
        internal static void UpdateIOLinkDevice(int projectHandle, Guid deviceGuid, bool downloadIO)
        {
            IMetaObject mo = null;
            bool commit = false;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, deviceGuid);
                IDeviceObject device = mo.Object as IDeviceObject;
                if (device != null)
                {
                    device.Attributes[IOLinkConstants.ATTRIBUTE_NOIODOWNLOAD] = downloadIO ? "FALSE" : "TRUE";
                    commit = true;
                }
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, commit, null);
            }
        }

        /// <summary>The port configuration of an IO-Link port submodule: its record data's first record; null if it has none.</summary>
        internal static IOLinkPortConfigRecord GetPortConfigRecord(Submodule submodule)
        {
            if (submodule == null || submodule.recordData.Count == 0)
                return null;
            return ReadPortConfigRecord(submodule.recordData[0].data);
        }

        /// <summary>The record's data with the port configuration written into it.</summary>
        internal static byte[] AdjustPortConfigRecord(RecordData recordData, IOLinkPortConfigRecord record)
        {
            return WritePortConfigRecord(recordData.data, record);
        }

        /// <summary>Writes the port configuration into the port submodule's record in the device tree (its first record's RecordData).</summary>
        internal static void AdjustPortConfigRecord(int projectHandle, Guid submoduleGuid, Submodule submodule, IOLinkPortConfigRecord record)
        {
            if (submodule == null || submodule.recordData.Count == 0)
                return;
            IMetaObject mo = null;
            bool commit = false;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, submoduleGuid);
                IConnector con = new Config.ConfigManager().GetSubmoduleChildConnector(APEnvironment.DeviceMgr.CreateInfo(mo.Object));
                IParameterSet2 parameterSet = con != null ? con.HostParameterSet as IParameterSet2 : null;
                if (parameterSet != null)
                {
                    RecordData recordData = submodule.recordData[0];
                    recordData.data = AdjustPortConfigRecord(recordData, record);
                    StructParameter recordStruct = new ParameterSetAdapter(parameterSet).ReadStruct(ParamIDFactory.CreateRecordDataID(submodule.submoduleNr, 0));
                    if (recordStruct.Exists)
                    {
                        recordStruct.Write("RecordData", FormatUtil.CreateIECArrayHex(recordData.data));
                        commit = true;
                    }
                }
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, commit, null);
            }
        }
    }
}
