/*
 * Extension methods on IObjectManager8 that find project objects by type and by the application
 * they sit under, then read task settings from them. Every stub query starts from
 * GetAllMetaObjectStubs, which scans each object Guid of the project. Filters then walk parent
 * chains through FindOwningObjects to find the nearest IApplicationObject.
 * ConvertObjectsToMetaObjects loads the chosen stubs as readable objects sorted by name. The task
 * helpers take the first of these to read target task info or to pick a default task group.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using System.Linq;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.APExtensionMethods {
    static class ObjectMgrExtensions {
        #region Members

        /// <summary>
        /// Last fallback of GetDefaultTaskGroup, returned when neither the task configuration nor
        /// the target task info yields a group name.
        /// </summary>
        private const string DEFAULT_TASKGROUP_NAME = "IEC-Tasks";

        /// <summary>
        /// Orders objects by meta object name with string.CompareTo, which compares by the current
        /// culture; one instance is created on first access and reused for every sort.
        /// </summary>
        private class ObjectComparer : IComparer<IObject> {
            private static ObjectComparer s_Instance;

            internal static ObjectComparer Instance {
                get {
                    if (s_Instance == null) {
                        s_Instance = new ObjectComparer();
                    }
                    return s_Instance;
                }
            }

            private ObjectComparer() {
            }

            public int Compare(IObject x, IObject y) {
                return x.MetaObject.Name.CompareTo(y.MetaObject.Name);
            }
        }
        #endregion


        #region Internal Methods

        /// <summary>
        /// Joins two lists: stubs whose nearest application is applicationGuid and, when
        /// includePOUS is true, stubs whose parent has no application above it. No duplicates are
        /// removed before loading and sorting.
        /// </summary>
        internal static List<IObject> GetAllObjectsOfApplication(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid applicationGuid, bool includePOUS = true) {
            List<IMetaObjectStub> listMetaObjectStubs = GetAllMetaObjectStubsProject(objectManager, nProjectHandle, typeToFind, applicationGuid);
            if (includePOUS) {
                listMetaObjectStubs.AddRange(GetAllMetaObjectStubsPOUS(objectManager, nProjectHandle, typeToFind));
            }

            return ConvertObjectsToMetaObjects(objectManager, listMetaObjectStubs);
        }


        /// <summary>
        /// Returns all meta object stubs of one project that implement the given type 
        /// and which have the wished parent.
        /// </summary>
        /// <param name="objectManager">The object manager</param>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="typeToFind">The type to find</param>
        /// <param name="guidObjectParent">Guid of the wished parent</param>
        /// <returns>A list of meta object stubs</returns>
        internal static List<IMetaObjectStub> GetAllMetaObjectStubsProject(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid guidObjectParent) {
            // The test uses each stub's own Guid, so an application object matches itself. Passing
            // Guid.Empty keeps objects with no application above them. GetAllMetaObjectStubs gets
            // Guid.Empty, so it filters by type only.
            var aReturnValue =
                GetAllMetaObjectStubs(objectManager, nProjectHandle, typeToFind, Guid.Empty)
                    .Where(
                        mos =>
                            GetApplicationGuid(objectManager, nProjectHandle, mos.ObjectGuid).Equals(guidObjectParent)).ToList();

            return aReturnValue;
        }


        internal static List<IMetaObjectStub> GetAllMetaObjectStubsPOUS(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind) {
            // The test uses the parent's Guid, not the object's own, so top-level objects (empty
            // parent) are kept, as are objects whose parent chain holds no IApplicationObject.
            var aReturnValue =
                GetAllMetaObjectStubs(objectManager, nProjectHandle, typeToFind, Guid.Empty)
                    .Where(
                        mos =>
                            GetApplicationGuid(objectManager, nProjectHandle, mos.ParentObjectGuid).Equals(Guid.Empty))
                    .ToList();

            return aReturnValue;
        }

        internal static List<IObject> GetAllObjectsOfPOUS(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind) {
            List<IMetaObjectStub> listMetaObjectStubs = GetAllMetaObjectStubsPOUS(objectManager, nProjectHandle, typeToFind);
            return ConvertObjectsToMetaObjects(objectManager, listMetaObjectStubs);
        }

        internal static List<IMetaObjectStub> GetAllMetaObjectStubs(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid guidObjectParent) {
            List<IMetaObjectStub> aReturnValue = new List<IMetaObjectStub>();
            // A null result gives an empty list rather than an exception.
            Guid[] guidsAll = objectManager.GetAllObjects(nProjectHandle);

            if (guidsAll != null) {
                foreach (var guidCurrentObject in guidsAll) {
                    IMetaObjectStub metaObjectStub = objectManager.GetMetaObjectStub(nProjectHandle, guidCurrentObject);

                    // IsAssignableFrom also accepts subtypes, so passing an interface finds every
                    // object type that implements it.
                    if (typeToFind.IsAssignableFrom(metaObjectStub.ObjectType)) {
                        Guid guidCurrentParent = metaObjectStub.ParentObjectGuid;

                        Guid guidEmpty = Guid.Empty;
                        // Net effect: with an empty guidObjectParent every stub of the type is
                        // kept; otherwise only stubs whose direct parent is guidObjectParent are
                        // kept, and the rest reach continue.
                        if ((guidEmpty.Equals(guidObjectParent)) || (!(guidCurrentParent.Equals(guidObjectParent)))) {
                            guidEmpty = Guid.Empty;
                            if (!(guidEmpty.Equals(guidObjectParent))) {
                                continue;
                            }
                        }

                        aReturnValue.Add(metaObjectStub);
                    }
                }
            }

            return aReturnValue;
        }

        /// <summary>
        /// Gets the Guid of the application the object with the given guid belongs to.
        /// </summary>
        /// <param name="objectManager">The object manager</param>
        /// <param name="projectHandle">Current project handle</param>
        /// <param name="objectGuid">The guid of the object</param>
        /// <returns>Guid of the application the object with the given guid belongs to or empty
        /// guid</returns>
        internal static Guid GetApplicationGuid(this IObjectManager8 objectManager, int projectHandle, Guid objectGuid) {
            // An empty Guid comes back unchanged, which ends the lookup for root objects whose
            // parent Guid is empty.
            if (objectGuid == Guid.Empty) {
                return objectGuid;
            }

            IMetaObjectStub objectStub = objectManager.GetMetaObjectStub(projectHandle, objectGuid);
            Guid resultGuid = Guid.Empty;

            if (typeof(IApplicationObject).IsAssignableFrom(objectStub.ObjectType)) {
                resultGuid = objectGuid;
            }

            // A non-application object takes its nearest application ancestor, or Guid.Empty if
            // there is none. Example: a task under application A under device D gives A's Guid.
            if (resultGuid == Guid.Empty) {
                IMetaObjectStub owner = FindOwningObject(objectManager, projectHandle, objectGuid, typeof(IApplicationObject));
                if (owner != null) {
                    resultGuid = owner.ObjectGuid;
                }
            }

            return resultGuid;
        }


        internal static IMetaObjectStub FindOwningObject(this IObjectManager8 objectManager, int nProjectHandle, Guid guidObjectChild, Type typeToFind) {
            List<IMetaObjectStub> owners = FindOwningObjects(objectManager, nProjectHandle, guidObjectChild, typeToFind);

            if (owners.Count == 0) {
                return null;
            }
            // The list runs from the nearest ancestor to the farthest, so index 0 is the closest
            // owner of that type.
            return owners[0];
        }

        internal static List<IMetaObjectStub> FindOwningObjects(this IObjectManager8 objectManager, int nProjectHandle, Guid guidObjectChild, Type typeToFind) {
            List<IMetaObjectStub> aReturnValue = new List<IMetaObjectStub>();
            IMetaObjectStub parentObjectStub = objectManager.GetMetaObjectStub(nProjectHandle, guidObjectChild);

            // The walk starts at the child's parent, so the child itself is never included, and it
            // stops after the root, whose parent Guid is empty.
            while (parentObjectStub.ParentObjectGuid != Guid.Empty) {
                parentObjectStub = objectManager.GetMetaObjectStub(nProjectHandle, parentObjectStub.ParentObjectGuid);

                if (typeToFind.IsAssignableFrom(parentObjectStub.ObjectType)) {
                    aReturnValue.Add(parentObjectStub);
                }
            }

            return aReturnValue;
        }

        internal static List<IObject> ConvertObjectsToMetaObjects(this IObjectManager8 objectManager, List<IMetaObjectStub> metaObjectStubs) {
            List<IObject> caaOptions = new List<IObject>();

            foreach (IMetaObjectStub currentMetaObjectStub in metaObjectStubs) {
                // Each stub is read through its own project handle, and stubs that read as null
                // are left out.
                IMetaObject currentMetaObject = objectManager.GetObjectToRead(currentMetaObjectStub.ProjectHandle, currentMetaObjectStub.ObjectGuid);

                if (currentMetaObject != null) {
                    caaOptions.Add(currentMetaObject.Object);
                }
            }

            // Because of the name sort, the element the task helpers take first is the
            // alphabetically first object, not the first one found.
            caaOptions.Sort(ObjectComparer.Instance);
            return caaOptions;
        }

        internal static ITargetTaskInfo3 GetTargetTaskInfo(this IObjectManager8 objectManager, int nProjectHandle, Guid guidApp) {
            // includePOUS is false, so only task configuration objects whose nearest application
            // is guidApp count. The result is null if there is none or its info is not an
            // ITargetTaskInfo3.
            var task = GetAllObjectsOfApplication(objectManager, nProjectHandle, typeof(ITaskConfigObject2), guidApp, false);

            if (task.Count > 0) {
                var taskObj = task[0] as ITaskConfigObject2;
                if (taskObj != null) {
                    return taskObj.GetITargetTaskInfo() as ITargetTaskInfo3;
                }
            }

            return null;
        }

        internal static string GetDefaultTaskGroup(IObjectManager8 objectManager, int nProjectHandle, Guid guidApp, bool supportsMulticore) {
            // Order of choice: a group flagged DefaultGroup; else, with supportsMulticore, the
            // first listed group; else the target task info's default group; else
            // DEFAULT_TASKGROUP_NAME.
            var task = GetAllObjectsOfApplication(objectManager, nProjectHandle, typeof(ITaskConfigObject3), guidApp, false);
            string firstGroup = string.Empty;
            if (task.Count > 0) {
                // Objects are found as ITaskConfigObject3 but need ITaskConfigObject7 for task
                // groups; if the cast fails, the group scan is skipped.
                var taskObj = task[0] as ITaskConfigObject7;
                if (taskObj != null) {
                    foreach (ITaskGroup taskGroup in taskObj.GetTaskGroups()) {
                        if (string.IsNullOrEmpty(firstGroup)) {
                            firstGroup = taskGroup.Groupname;
                        }
                        if (taskGroup.DefaultGroup) {
                            return taskGroup.Groupname;
                        }
                    }
                }
            }

            // Example: groups A and B with neither flagged give A when supportsMulticore is true;
            // when it is false, the lookup goes on to the target task info.
            if (!string.IsNullOrEmpty(firstGroup) & supportsMulticore) {
                return firstGroup;
            }

            var ttkInfo = GetTargetTaskInfo(objectManager, nProjectHandle, guidApp) as ITargetTaskInfo10;
            if (ttkInfo != null) {
                return ttkInfo.DefaultTaskGroup.Groupname;
            }
            return DEFAULT_TASKGROUP_NAME;
        }

        #endregion
    }
}
