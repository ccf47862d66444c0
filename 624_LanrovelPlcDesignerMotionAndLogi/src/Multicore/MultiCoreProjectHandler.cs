/*
 * Maintains multicore data in the project: a boolean property on the PLC device saying whether
 * multicore is available, and a settings object named FAST_Multicore_Settings under each task
 * configuration. SetMulticorePlcProperty writes the flag, and IsPlcMulticoreCapable reads it,
 * treating a null device or a missing property as false. Both initialisers, one after a PLC update
 * and one after a new project, add the settings object where a task configuration lacks it and
 * then call MultiCoreTaskUtilities.UpdateTaskObjects. RemoveMulticoreSettingsObject deletes the
 * settings objects that belong to a given PLC device.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DevDescCustomItems;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    internal class MultiCoreProjectHandler
    {
        /// <summary>
        /// Updates the existing property in place; only when none is found does it attach a new
        /// property carrying the flag.
        /// </summary>
        internal static void SetMulticorePlcProperty(IDeviceObject plcDevObj, bool isMulticoreAvailable)
        {
            IObjectProperty multicoreProperty = APEnvironment.LanrovelUtilities.Properties.GetProperty(plcDevObj.MetaObject, typeof(MulticorePlcDeviceObjectProperties));

            if (multicoreProperty != null)
            {
                ((IArchivable)multicoreProperty).SetSerializableValue("isMulticoreAvailable", isMulticoreAvailable);
            }
            else
            {
                MulticorePlcDeviceObjectProperties multicoreNewProperty = new MulticorePlcDeviceObjectProperties();
                multicoreNewProperty.isMulticoreAvailable = isMulticoreAvailable;
                APEnvironment.LanrovelUtilities.Properties.AddProperty(plcDevObj.MetaObject, multicoreNewProperty);
            }

        }
        internal static void ReadAndApplyMulticoreDevDescCustomItems(IDeviceObject plcDevObject)
        {
            // Only devices whose type equals the SoftPlcLogic number have their motion and logic
            // settings read and applied; any other device is left unchanged.
            if (plcDevObject.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic)
            {
                DevDescCustomItemsLanrovelMotion customItems = new DevDescCustomItemsLanrovelMotion(null);
                customItems.ReadAndApplyMotionAndLogicSettings(plcDevObject);
            }
        }
        /// <summary>
        /// Scans every object in the project. For each task configuration whose parent is one of
        /// this device's applications, it makes sure a settings object exists and refreshes that
        /// application's task objects.
        /// </summary>
        internal static void InitializeMulticoreObjectsAfterPlcUpdated(int projectHandle, IDeviceObject plcDeviceObject)
        {
            List<IApplicationObject> applications = APEnvironment.LanrovelUtilities.Application.GetApplications(plcDeviceObject.MetaObject.ObjectGuid);
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ObjectType))
                {

                    foreach (IApplicationObject application in applications)
                    {
                        if (APEnvironment.LanrovelUtilities.Application.IsApplicationParent(application.ApplicationGuid, metaObject))
                        {
                            // The flag becomes true once any sub-object has the settings type; the
                            // remaining sub-objects do not change the result.
                            bool hasSettingObjectInitialized = false;
                            foreach (Guid guidSubObj in metaObject.SubObjectGuids)
                            {
                                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidSubObj);
                                if (typeof(MulticoreSettingsObject).IsAssignableFrom(metaObjectStub.ObjectType))
                                {
                                    hasSettingObjectInitialized = true;
                                }
                            }

                            if (!hasSettingObjectInitialized)
                            {
                                // AddMulticoreSettingsObject repeats this search itself, so it
                                // adds nothing when a settings object already exists.
                                AddMulticoreSettingsObject(projectHandle, metaObject.ObjectGuid);

                            }
                            MultiCoreTaskUtilities.UpdateTaskObjects(projectHandle, application.ApplicationGuid);
                            // Stops at the first matching application, so each task configuration
                            // is handled at most once.
                            break;
                        }
                    }
                }
            }
        }
        internal static void InitializeMulticoreObjectsAfterNewProjectCreated(ITaskConfigObject taskConfigObject)
        {
            // add only if there is no object from type multicoreSettingsObject
            bool hasSettingObjectInitialized = false;
            foreach (Guid guidSubObj in taskConfigObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(taskConfigObject.MetaObject.ProjectHandle, guidSubObj);
                if (typeof(MulticoreSettingsObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    hasSettingObjectInitialized = true;
                }
            }

            if(!hasSettingObjectInitialized)
            {
                AddMulticoreSettingsObject(taskConfigObject.MetaObject.ProjectHandle, taskConfigObject.MetaObject.ObjectGuid);
            }

            // Passes the task configuration's parent object guid where the other initialiser
            // passes an application guid.
            MultiCoreTaskUtilities.UpdateTaskObjects(taskConfigObject.MetaObject.ProjectHandle, taskConfigObject.MetaObject.ParentObjectGuid);

        }

        internal static void AddMulticoreSettingsObject(int projectHandle,Guid taskConfigGuid)
        {
            // An empty guid returns without changes.
            if (taskConfigGuid == Guid.Empty) return;

            Guid metaObjGuid = Guid.Empty;
            // Takes the first sub-object of the settings type. A new object is created only when
            // none exists, so repeated calls add at most one.
            foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, taskConfigGuid).SubObjectGuids)
            {
                if (typeof(MulticoreSettingsObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ObjectType))
                {
                    metaObjGuid = guid;
                    break;
                }
            }

            if (metaObjGuid == Guid.Empty)
            {
                // The object is created from a fixed component type guid.
                IObject obj = ComponentManager.Singleton.CreateInstance<IObject>(new Guid("{6337CCC2-112E-4E56-BFAE-8EF18108FD3A}"));
                // The object is added under the task configuration with a fresh guid and the name
                // FAST_Multicore_Settings, the name MultiCoreCompileChecker searches for. It is
                // added to the primary project's handle.
                APEnvironment.ObjectMgr.AddObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskConfigGuid, Guid.NewGuid(), obj, "FAST_Multicore_Settings", -1);
            }
        }

        internal static bool IsPlcMulticoreCapable(IDeviceObject plcDevObj)
        {
            if (plcDevObj == null)
                return false;

            IObjectProperty multicoreProperty = APEnvironment.LanrovelUtilities.Properties.GetProperty(plcDevObj.MetaObject, typeof(MulticorePlcDeviceObjectProperties));

            if (multicoreProperty != null)
            {
                // Returns the stored flag cast to bool; a missing property gives false.
                bool isMulticoreAvailable = (bool)((IArchivable)multicoreProperty).GetSerializableValue("isMulticoreAvailable");
                return isMulticoreAvailable;
            }
            return false;
        }
        internal static void RemoveMulticoreSettingsObject(IDeviceObject plcDeviceObject)
        {
            // Walks every object in the device's project. Each settings object whose owning PLC
            // device, as given by DeviceMgr.GetPlcDevice, is this device gets removed.
            foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(plcDeviceObject.MetaObject.ProjectHandle))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(plcDeviceObject.MetaObject.ProjectHandle, guidObject);

                if (typeof(MulticoreSettingsObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    var contDeviceObject = APEnvironment.DeviceMgr.GetPlcDevice(plcDeviceObject.MetaObject.ProjectHandle, metaObjectStub.ObjectGuid);
                    if (contDeviceObject.ObjectGuid == plcDeviceObject.MetaObject.ObjectGuid)
                    {
                        APEnvironment.ObjectMgr.RemoveObject(plcDeviceObject.MetaObject.ProjectHandle, metaObjectStub.ObjectGuid);
                    }
                }
            }
        }
    }
}
