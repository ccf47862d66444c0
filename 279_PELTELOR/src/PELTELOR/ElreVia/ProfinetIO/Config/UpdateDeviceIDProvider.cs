/*
 * Maps a type 81 device ID to the identification of a matching extended device description. For an
 * ID that is not a module identification and starts with "0x", it splits the ID and looks it up
 * through DevdescUtil. For a module identification starting with "GSDML-", it searches the
 * repository for a module with the same ID and the same ModuleId as the module plugged in the
 * object's slot. Returns null when nothing matches or any exception is thrown.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [TypeGuid("{18C14C07-04A3-46A1-A913-56E9F031C66E}")]
    class UpdateDeviceIDProvider : PELTELOR.ElreVia.DeviceObject.IUpdateDeviceIDProvider
    {
        public IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultDeviceID)
        {
            try
            {
                // Any other type falls straight through to the null result.
                if (defaultDeviceID.Type == 81)
                {
                    if ((defaultDeviceID is IModuleIdentification) == false &&
                        defaultDeviceID.Id.StartsWith("0x") == true)
                    {
                        // find matching ExtDevdes for generic devs (gsdml V2.3 and higher)
                        string masterModuleIdent = string.Empty;
                        string masterSubModuleIdent = string.Empty;
                        string extModuleIdent = string.Empty;

                        if (DevdescUtil.SplitDevdescID(defaultDeviceID.Id, ref masterModuleIdent, ref masterSubModuleIdent, ref extModuleIdent))
                        {
                            ushort moduleId = Import.Primitives.ReadUInt16Hex(masterModuleIdent);
                            ushort subModuleId = Import.Primitives.ReadUInt16Hex(masterSubModuleIdent);

                            IDeviceDescription desc = DevdescUtil.GetMatchingExtDevdesc(moduleId, subModuleId, extModuleIdent);

                            // A null description from the lookup throws here, and the catch below
                            // turns that into a null result.
                            return desc.DeviceIdentification;
                        }
                    }
                    else if (defaultDeviceID.Type == 81 &&
                             (defaultDeviceID is IModuleIdentification) == true &&
                              defaultDeviceID.Id.StartsWith("GSDML-") == true)
                    {
                        // find matching ExtDevdes for specific modules (eg. RFID)
                        IModuleIdentification moduleIdent = GetPluggedModule(projectHandle, objectGuid);

                        // The plugged module must exist and its ID must start with "0x".
                        if (moduleIdent != null &&
                            moduleIdent.Id.StartsWith("0x") == true)
                        {
                            ushort moduleID, subModuleID;
                            string masterSubModuleIdent, extModuleIdent;
                            // Proceeds only when the ID splits as an extended description ID.
                            if (DevdescUtil.TrySplitExtDevdescID(defaultDeviceID.Id, out moduleID, out subModuleID, out masterSubModuleIdent, out extModuleIdent))
                            {
                                IDeviceCollection availableDevices = APEnvironment.DeviceRepository.GetAllDevices(defaultDeviceID);
                                foreach (IDeviceDescription deviceDescr in availableDevices)
                                {
                                    // The candidate must share the plugged module's type and the
                                    // default ID string and be a module identification. The first
                                    // one whose ModuleId equals the plugged module's is returned.
                                    if (deviceDescr.DeviceIdentification.Type == moduleIdent.Type &&
                                        deviceDescr.DeviceIdentification.Id == defaultDeviceID.Id &&
                                        (deviceDescr.DeviceIdentification is IModuleIdentification) == true)
                                    {
                                        IModuleIdentification extModuleIdent2 = (deviceDescr.DeviceIdentification as IModuleIdentification);
                                        if (extModuleIdent2.ModuleId == moduleIdent.ModuleId)
                                        {
                                            return extModuleIdent2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Returns null when the object does not exist, is not a slot device object, or has nothing
        /// plugged. Otherwise it returns the plugged device's identification as a module
        /// identification, which is null if it is not one.
        /// </summary>
        private IModuleIdentification GetPluggedModule(int projectHandle, Guid objectGuid)
        {
            if (APEnvironment.ObjectMgr.ExistsObject((int)projectHandle, objectGuid) == false)
                return null;

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub((int)projectHandle, objectGuid);

            if (typeof(ISlotDeviceObject2).IsAssignableFrom(stub.ObjectType) == true)
            {
                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(stub.ProjectHandle, stub.ObjectGuid);
                IObject obj = info.Object;
                ISlotDeviceObject2 slotDeviceObject = (obj as ISlotDeviceObject2);
                if (slotDeviceObject != null && slotDeviceObject.HasDevice == true)
                {
                    IDeviceObject deviceObject = slotDeviceObject.GetDeviceObject();
                    IModuleIdentification moduleIdentification = deviceObject.DeviceIdentification as IModuleIdentification;
                    return moduleIdentification;
                }
            }
            return null;
        }



    }
}
