using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
    /// <summary>
    /// Implements a helper class regarding asset component objects
    /// </summary>
    internal abstract class AssetObjectHelper
    {
        /// <summary>
        /// Defines the GUID of the objectmanager 'utilities' 
        /// </summary>
        private static readonly Guid OBJECT_MANAGER_UTILITIES = new Guid("{41892AE0-6612-4007-9931-DD544013765F}");

        /// <summary>
        /// Defines the objectmanager 'utilities'
        /// </summary>
        private static IObjectManagerUtilities objectManagerUtilities = null;

        /// <summary>
        /// Returns if an asset component object is child of another object 
        /// </summary>
        /// <param name="guidObject">Object to search for</param>
        /// <param name="objMetaStub">Start object</param>
        /// <returns>'true' if found otherwise 'false'</returns>
        public static bool IsChildOfObject(Guid guidObject, IMetaObjectStub objMetaStub)
        {
            // Walks up the parent chain one level per call; an object with no parent ends the
            // search, so an object is never reported as its own child.
            if (objMetaStub.ParentObjectGuid == Guid.Empty)
                return false;

            if (objMetaStub.ParentObjectGuid == guidObject)
                return true;

            // Recursion depth equals the tree depth between the object and the match or the root.
            return IsChildOfObject(guidObject, APEnvironment.ObjectMgr.GetMetaObjectStub(objMetaStub.ProjectHandle, objMetaStub.ParentObjectGuid));
        }

        /// <summary>
        /// Returns the plc device object of an driver component
        /// </summary>
        /// <param name="projectHandle">Project handle</param>
        /// <param name="guidObject">Object GUID</param>
        /// <returns>Device object if found otherwise null</returns>
        public static IDeviceObject GetPlc(int projectHandle, Guid guidObject)
        {
            // Reached when the walk passes above the root, so an object with no controller
            // ancestor yields null.
            if (guidObject == Guid.Empty) return null;

            // read
            IMetaObjectStub objMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);

            // Objects that are not devices are skipped without being loaded, only their meta stub
            // is read.
            if (!typeof(IDeviceObject).IsAssignableFrom(objMetaStub.ObjectType))
                return AssetObjectHelper.GetPlc(projectHandle, objMetaStub.ParentObjectGuid);

            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject).Object as IDeviceObject;
            // Only a device of type 4096 counts as the controller; other devices such as slaves or
            // slices keep the walk going upward.
            if (device != null && device.DeviceIdentification.Type == 4096)
                return device;

            return AssetObjectHelper.GetPlc(projectHandle, objMetaStub.ParentObjectGuid);
        }

        /// <summary>
        /// Returns the application object of an asset component
        /// </summary>
        /// <param name="projectHandle">Project handle</param>
        /// <param name="guidObject">Component Object GUID</param>
        /// <returns>Application object if found otherwise null</returns>
        public static IMetaObjectStub GetApplication(int projectHandle, Guid guidObject)
        {
            if (guidObject == Guid.Empty) return null;

            // read
            IMetaObjectStub objMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
            // Climbs until a stub whose type implements IApplicationObject; returns the stub
            // itself, not a loaded object.
            if (!typeof(IApplicationObject).IsAssignableFrom(objMetaStub.ObjectType))
                return AssetObjectHelper.GetApplication(projectHandle, objMetaStub.ParentObjectGuid);

            return objMetaStub;
        }

        /// <summary>
        /// Checks if given device type is an component hw
        /// </summary>
        /// <param name="deviceType">Device identification of dev desc file</param>
        /// <returns>'true' if is component hw otherwise 'false'</returns>
        public static bool IsComponentHw(int deviceType)
        {
            // Same numbers as Helper.DeviceTypeEtcSlave, DeviceTypeController and
            // DeviceTypeEtcSlice; the master type 64 is not included.
            return (deviceType == 65 || deviceType == 4096 || deviceType == 68) ? true : false;
        }

        /// <summary>
        /// Object manager utilities object
        /// </summary>
        public static IObjectManagerUtilities ObjectManagerUtilities
        {
            get
            {
                // Created on first use and cached for the process; the check is not locked, so two
                // threads may each create an instance.
                if (objectManagerUtilities == null)
                    objectManagerUtilities = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IObjectManagerUtilities>(OBJECT_MANAGER_UTILITIES);

                return objectManagerUtilities;
            }
        }
    }
}
