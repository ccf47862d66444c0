/*
 * Detects and applies configuration version updates for a device reached through ConfigManager's
 * slave child connector. CheckUpdateConfigVersion reads the version stored in a device
 * description's type 81 child connector and reports a newer one through newVersion.
 * UpdateConfigVersion replaces the device with a batch replace command. For type 81 IDs starting
 * with "0x" and a new version of at least 4.7, it first switches to the matching extended device
 * description. Both methods swallow every exception.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{5B876C33-B1C7-4A6F-868F-7CFA4F996C08}")]
    internal class UpdateConfigVersionCheck : PELTELOR.ElreVia.DeviceObject.IConfigVersionUpdateEnvironmentFactory
    {
        /// <summary>
        /// compares the configuration version of the device description with the actual version
        /// </summary>
        public uint CheckUpdateConfigVersion(IMetaObject metaObject, Version actualVersion, out Version newVersion)
        {
            // The method returns 1 on every path, and the finding is carried only in newVersion,
            // which stays null when nothing newer is found.
            newVersion = null;

            try
            {
                // With no master device GUIDs, no check runs and newVersion stays null.
                if (APEnvironment.ConfigController.MasterGuids.DeviceGuids.Count > 0) // I/O mapping
                {
                    PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(metaObject.Object);
                    var manager = new PELTELOR.ElreVia.ProfinetIO.Config.ConfigManager();
                    var connector = manager.GetSlaveChildConnector(info);

                    if (connector != null)
                    {
                        var device = connector.GetDeviceObject();
                        if (device != null)
                        {
                            if (device.DeviceIdentification.Type == 81 && device.DeviceIdentification.Id.StartsWith("0x"))
                            {
                                IDeviceDescription desc = FindMatchingExtDevdesc(device.DeviceIdentification);
                                if (desc != null)
                                {
                                    var extDevDescVersion = GetDevdescConfigVersion(desc);

                                    // A null version makes the lifted comparison null, which is
                                    // not greater than 0, so it counts as not newer.
                                    if (extDevDescVersion?.CompareTo(actualVersion) > 0)
                                    {
                                        newVersion = extDevDescVersion;
                                        return 1;
                                    }
                                }
                            }

                            // Reached when the extended description is missing or not newer; the
                            // repository description for the device's own identification is then
                            // compared.
                            var devdesc = APEnvironment.DeviceRepository.GetDevice(device.DeviceIdentification);
                            if (devdesc != null)
                            {
                                var devdescVersion = this.GetDevdescConfigVersion(devdesc);

                                if (devdescVersion?.CompareTo(actualVersion) > 0)
                                {
                                    newVersion = devdescVersion;
                                }

                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }

            return 1;
        }

        /// <summary>
        /// The batch arguments are, in order, project handle, type, ID, version and object GUID.
        /// The type and ID come from the device's own identification unless an extended description
        /// replaces it.
        /// </summary>
        public void UpdateConfigVersion(IMetaObject metaObject, Version actualVersion, Version newVersion)
        {
            try
            {
                int projectHandle = metaObject.ProjectHandle;
                var objectGuid = metaObject.ObjectGuid;

                PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(metaObject.Object);
                var manager = new PELTELOR.ElreVia.ProfinetIO.Config.ConfigManager();
                var connector = manager.GetSlaveChildConnector(info);

                if (connector != null)
                {
                    var device = connector.GetDeviceObject();
                    if (device != null)
                    {
                        IDeviceIdentification deviceId = device.DeviceIdentification;

                        // When no replace command can be created, nothing is changed.
                        var cmd = APEnvironment.TryCreateReplaceDeviceCmd();
                        if (cmd != null)
                        {
                            if (deviceId.Type == 81 && deviceId.Id.StartsWith("0x"))
                            {
                                // use ExtModuleIdent to find Ext_DevDesc
                                if (newVersion >= new Version(4, 7, 0, 0)) // ExtDevDesc since V4.7. Remove compability for old project.
                                {
                                    IDeviceDescription desc = FindMatchingExtDevdesc(deviceId);
                                    if (desc != null)
                                        deviceId = desc.DeviceIdentification;
                                }
                            }

                            cmd.ExecuteBatch(new string[] { projectHandle.ToString(),
                                             deviceId.Type.ToString(),
                                             deviceId.Id,
                                             deviceId.Version,
                                             objectGuid.ToString() });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Splits the ID into master module, master submodule and extended module parts, parses the
        /// first two as 16-bit hex, and looks up the extended description. Returns null when the ID
        /// does not split.
        /// </summary>
        private static IDeviceDescription FindMatchingExtDevdesc(IDeviceIdentification deviceID)
        {
            string masterModuleIdent = string.Empty;
            string masterSubModuleIdent = string.Empty;
            string extModuleIdent = string.Empty;

            if (DevdescUtil.SplitDevdescID(deviceID.Id, ref masterModuleIdent, ref masterSubModuleIdent, ref extModuleIdent))
            {
                ushort moduleId = Import.Primitives.ReadUInt16Hex(masterModuleIdent);
                ushort subModuleId = Import.Primitives.ReadUInt16Hex(masterSubModuleIdent);

                var desc = DevdescUtil.GetMatchingExtDevdesc(moduleId, subModuleId, extModuleIdent);

                return desc;
            }

            return null;
        }

        /// <summary>
        /// Uses the first child connector of module type 81 and reads one number from its host
        /// parameters. The version is packed one byte per field, top byte first, e.g. 0x04070000
        /// gives 4.7.0.0. Returns null when no such connector exists.
        /// </summary>
        private Version GetDevdescConfigVersion(IDeviceDescription devdesc)
        {
            if (devdesc != null)
            {
                foreach (IConnector connector in devdesc.Connectors)
                {
                    if (connector.ModuleType == 81 && connector.ConnectorRole == ConnectorRole.Child)
                    {
                        PELTELOR.ElreVia.DeviceObject.IParameterSet ps = connector.HostParameterSet;
                        ParameterSetAdapter adapter = new ParameterSetAdapter(ps as IParameterSet2);

                        const long VERSION_PARAM_ID = 0x70001000;
                        uint version = (uint)adapter.ReadNumber<uint>(VERSION_PARAM_ID);
                        Version fwVersion = new Version((int)(version >> 24), (int)((version >> 16) & 0xFF), (int)((version >> 8) & 0xFF), (int)(version & 0xFF));

                        return fwVersion;
                    }
                }

            }

            return null;
        }
    }
}
