using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor {
    /// <summary>
    /// Access to the meta object.
    /// </summary>
    internal class ObjectAccess {
        /// <summary>
        /// The handle and GUID are fixed at construction; only the cached meta object changes.
        /// </summary>
        private readonly int projectHandle;
        private readonly Guid objectGuid;
        private IMetaObject metaObject;

        public ObjectAccess(int projectHandle, Guid objectGuid) {
            this.projectHandle = projectHandle;
            this.objectGuid = objectGuid;
        }

        /// <summary>
        /// Saves the changed meta object
        /// </summary>
        /// <param name="bCommit">Not used</param>
        public void Save(bool bCommit) {
            // Only a writable copy is handed back to the object manager. Clearing the cache
            // afterwards makes the next access fetch the stored state again.
            if (metaObject != null && metaObject.IsToModify) {
                ObjectManager.SetObject(metaObject, true, this);
                metaObject = null;
            }
        }


        /// <summary>
        /// Retrieves the current meta object for read access.
        /// </summary>
        /// <returns>The current meta object</returns>
        public IMetaObject GetObjectToRead() {
            // A cached object is returned as is, even if it is the writable copy from
            // GetObjectToModify.
            if (metaObject == null) {
                metaObject = ObjectManager.GetObjectToRead(projectHandle, objectGuid);
            }

            return metaObject;
        }

        /// <summary>
        /// Retrieves the current meta object for write access.
        /// </summary>
        /// <returns>The current meta object</returns>
        public IMetaObject GetObjectToModify() {
            // An existing writable copy is reused so that changes made between calls are not lost.
            // A read-only cached object is replaced by a writable one.
            if (metaObject != null && metaObject.IsToModify) {
                return metaObject;
            }

            metaObject = ObjectManager.GetObjectToModify(projectHandle, objectGuid);

            return metaObject;
        }

        private IObjectManager ObjectManager {
            // Resolved on every access rather than held in a field.
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>(); }
        }
    }

}
