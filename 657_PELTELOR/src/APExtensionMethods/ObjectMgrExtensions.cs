/*
 * Extension methods on the object manager that find project objects by type and by owning
 * application, walking the parent chain of meta object stubs. GetAllMetaObjectStubs scans every
 * object guid in the project and keeps the stubs whose type matches. The project and POU variants
 * then filter that list by the application that GetApplicationGuid finds, which in turn climbs the
 * parents with FindOwningObjects. ConvertObjectsToMetaObjects loads the matched stubs for reading
 * and sorts them by name. The task helpers build on this to take the first task configuration of
 * an application and derive its default task group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;



namespace APExtensionMethods
{
    internal static class ObjectMgrExtensions
    {
        /// <summary>
        /// Returns all objects of the given type in given application
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="typeToFind">Type of the objects to search</param>
        /// <param name="applicationGuid">if the application guid is empty, returns all objects that aren´t hosted in any application</param>
        /// <param name="includePOUS"></param>
        internal static List<IObject> GetAllObjectsOfApplication(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid applicationGuid, bool includePOUS = true)
        {
            // Stubs whose own application guid equals applicationGuid; with Guid.Empty these are
            // the objects that lie outside every application.
            List<IMetaObjectStub> stubs = GetAllMetaObjectStubsProject(objectManager, nProjectHandle, typeToFind, applicationGuid);
            if (includePOUS)
            {
                // ToList materializes the POU stubs before AddRange runs, so the duplicate check
                // by ObjectGuid compares only against the project stubs. With applicationGuid
                // empty the two sets overlap, and this check keeps each object once.
                stubs.AddRange(GetAllMetaObjectStubsPOUS(objectManager, nProjectHandle, typeToFind).Where(pou => !stubs.Any(s => s.ObjectGuid == pou.ObjectGuid)).ToList());
            }
            // The result is sorted by name, so callers that take element 0 get the alphabetically
            // first match.
            return ConvertObjectsToMetaObjects(objectManager, stubs);
        }

        
        /// <summary>
        /// Get all mostas of the type in this project
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="typeToFind"></param>
        /// <param name="guidObjectParent"></param>
        /// <returns></returns>
        internal static List<IMetaObjectStub> GetAllMetaObjectStubsProject(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            // Guid.Empty makes every object of the type a candidate; the object itself is then
            // tested: an application matches its own guid, any other object the guid of its
            // closest owning application.
            return GetAllMetaObjectStubs(objectManager, nProjectHandle, typeToFind, Guid.Empty).Where(mos => GetApplicationGuid(objectManager, nProjectHandle, mos.ObjectGuid).Equals(guidObjectParent)).ToList();
        }

        /// <summary>
        /// Get all mostas of the type in this project whose parent is not hosted in any application
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="typeToFind"></param>
        /// <returns></returns>
        internal static List<IMetaObjectStub> GetAllMetaObjectStubsPOUS(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind)
        {
            // Here the parent is tested, not the object: a stub is kept when its parent is
            // Guid.Empty or when the parent has no owning application.
            return GetAllMetaObjectStubs(objectManager, nProjectHandle, typeToFind, Guid.Empty).Where(mos => GetApplicationGuid(objectManager, nProjectHandle, mos.ParentObjectGuid).Equals(Guid.Empty)).ToList();
        }

        /// <summary>
        /// Returns all objects of the given type that aren´t hosted in any application
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="typeToFind">Type of the objects to search</param>
        /// <returns></returns>
        internal static List<IObject> GetAllObjectsOfPOUS(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind)
        {
            // Same POU filter as in GetAllObjectsOfApplication, without the application-specific
            // stubs.
            List<IMetaObjectStub> stubs = GetAllMetaObjectStubsPOUS(objectManager, nProjectHandle, typeToFind);
            return ConvertObjectsToMetaObjects(objectManager, stubs);
        }

        /// <summary>
        /// Scans the whole project. With guidObjectParent empty, every stub whose ObjectType is
        /// assignable to typeToFind is kept. With a non-empty guid only direct children are kept: a
        /// stub with parent P is added when P equals guidObjectParent and skipped otherwise.
        /// </summary>
        internal static List<IMetaObjectStub> GetAllMetaObjectStubs(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            List<IMetaObjectStub> listFound = new List<IMetaObjectStub>();

            // A null array from GetAllObjects yields an empty list.
            Guid[] objects = objectManager.GetAllObjects(nProjectHandle);

            if (objects != null)
            {
                //search in all objects for the given type
                foreach (Guid guid in objects)
                {
                    IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, guid);

                    // IsAssignableFrom also matches types that implement or derive from
                    // typeToFind, not only the exact type.
                    if (typeToFind.IsAssignableFrom(stub.ObjectType))
                    {
                        Guid guidParent = Guid.Empty;

                        // This branch reaches continue only when guidObjectParent is non-empty and
                        // differs from the stub's parent; in every other case the stub falls
                        // through to Add.
                        if (guidParent.Equals(guidObjectParent) || !stub.ParentObjectGuid.Equals(guidObjectParent))
                        {
                            guidParent = Guid.Empty;
                            if (!guidParent.Equals(guidObjectParent))
                            {
                                continue;
                            }
                        }

                        listFound.Add(stub);
                    }
                }
            }
            return listFound;
        }

        /// <summary>
        /// Guid.Empty in gives Guid.Empty out; an application object returns its own guid; any
        /// other object returns the guid of its closest ancestor implementing IApplicationObject,
        /// or Guid.Empty if there is none.
        /// </summary>
        internal static Guid GetApplicationGuid(this IObjectManager8 objectManager, int projectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                return objectGuid;
            }

            IMetaObjectStub mostatub = objectManager.GetMetaObjectStub(projectHandle, objectGuid);

            Guid guidApplication = Guid.Empty;

            // Sonderbehandlung ist nötig da die Applikation seine eigene parallele Hirarchie enthält
            if (typeof(IApplicationObject).IsAssignableFrom(mostatub.ObjectType))
            {
                guidApplication = objectGuid;
            }

            // Ist das Objekt selber keine Apllikation, dann prüfe den Vaterknoten
            if (guidApplication == Guid.Empty)
            {
                // FindOwningObject returns the first entry of a nearest-first list, so the closest
                // ancestor application is used.
                IMetaObjectStub mosFind = FindOwningObject(objectManager, projectHandle, objectGuid, typeof(IApplicationObject));
                if (mosFind != null)
                {
                    guidApplication = mosFind.ObjectGuid;
                }
            }

            return guidApplication;
        }

        /// <summary>
        /// Nearest ancestor of the given type, or null when the chain up to the root contains none.
        /// </summary>
        internal static IMetaObjectStub FindOwningObject(this IObjectManager8 objectManager, int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            List<IMetaObjectStub> list = FindOwningObjects(objectManager, nProjectHandle, guidObjectChild, typeToFind);

            if (list.Count == 0) return null;
            return list[0];
        }

        /// <summary>
        /// Walks from the child's parent up to the stub whose ParentObjectGuid is Guid.Empty,
        /// collecting matches nearest first; the child itself is never tested. E.g. for child C
        /// under B under A, with only A matching, the list is [A].
        /// </summary>
        internal static List<IMetaObjectStub> FindOwningObjects(this IObjectManager8 objectManager, int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            List<IMetaObjectStub> foundObjects = new List<IMetaObjectStub>();

            IMetaObjectStub moChild = objectManager.GetMetaObjectStub(nProjectHandle, guidObjectChild);
            while (moChild.ParentObjectGuid != Guid.Empty)
            {
                moChild = objectManager.GetMetaObjectStub(nProjectHandle, moChild.ParentObjectGuid);
                if (typeToFind.IsAssignableFrom(moChild.ObjectType))
                {
                    foundObjects.Add(moChild);
                }
            }

            return foundObjects;
        }

        // Loads the objects of the stubs and sorts them by name
        internal static List<IObject> ConvertObjectsToMetaObjects(this IObjectManager8 objectManager, List<IMetaObjectStub> metaObjectStubs)
        {
            List<IObject> objectsToReturn = new List<IObject>();
            foreach (IMetaObjectStub mos in metaObjectStubs)
            {
                // Each stub's own ProjectHandle is used, and stubs for which GetObjectToRead
                // returns null are dropped.
                IMetaObject metaObject = objectManager.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

                if (metaObject != null)
                {
                    objectsToReturn.Add(metaObject.Object);
                }
            }
            // string.CompareTo compares names using the current culture, not ordinally.
            objectsToReturn.Sort(ObjectComparer.Instance);

            return objectsToReturn;
        }

        /// <summary>
        /// Orders objects by their meta object name; one instance is created on first access to
        /// Instance and reused after that.
        /// </summary>
        class ObjectComparer : IComparer<IObject>
        {
            static ObjectComparer s_Instance;

            internal static ObjectComparer Instance
            {
                get
                {
                    if (s_Instance == null)
                        s_Instance = new ObjectComparer();
                    return s_Instance;
                }
            }

            private ObjectComparer()
            {
            }

            public int Compare(IObject x, IObject y)
            {
                return x.MetaObject.Name.CompareTo(y.MetaObject.Name);
            }
        }


        /// <summary>
        /// Takes the first task configuration of the application in name order, with POUs excluded.
        /// Returns its target task info when that implements ITargetTaskInfo3, and null when there
        /// is no task configuration or a cast fails.
        /// </summary>
        internal static ITargetTaskInfo3 GetTargetTaskInfo(this IObjectManager8 objectManager, int nProjectHandle, Guid guidApp)
        {
            List<IObject> objects = objectManager.GetAllObjectsOfApplication(nProjectHandle, typeof(ITaskConfigObject2), guidApp, false);
            if (objects.Count > 0)
            {
                ITaskConfigObject2 taskConfigObject = objects[0] as ITaskConfigObject2;
                if (taskConfigObject != null)
                {
                    return taskConfigObject.GetITargetTaskInfo() as ITargetTaskInfo3;
                }
            }
            return null;
        }

        /// <summary>
        /// Fallback used when neither the task configuration nor the target task info supplies a
        /// group name.
        /// </summary>
        private const string DEFAULT_TASKGROUP_NAME = "IEC-Tasks";
        /// <summary>
        /// The name is chosen in this order: a group flagged DefaultGroup in the first
        /// ITaskConfigObject3 object, if that object is an ITaskConfigObject7; then, with
        /// supportsMulticore, the first listed group; then the target task info's default group;
        /// finally IEC-Tasks. E.g. groups A and B with neither flagged give A when
        /// supportsMulticore is true, and otherwise the name comes from the target task info.
        /// </summary>
        internal static string GetDefaultTaskGroup(this IObjectManager8 objectManager, int nProjectHandle, Guid guidApp, bool supportsMulticore)
        {
            List<IObject> objects = objectManager.GetAllObjectsOfApplication(nProjectHandle, typeof(ITaskConfigObject3), guidApp, false);
            string candidateName = string.Empty;
            if (objects.Count > 0)
            {
                ITaskConfigObject7 taskConfig = objects[0] as ITaskConfigObject7;
                if (taskConfig != null)
                {
                    foreach (ITaskGroup gr in taskConfig.GetTaskGroups())
                    {
                        // Remembers the first non-empty group name; an empty name leaves the slot
                        // open for a later group.
                        if (string.IsNullOrEmpty(candidateName))
                        {
                            candidateName = gr.Groupname;
                        }
                        if (gr.DefaultGroup)
                            return gr.Groupname;
                    }
                }
            }
            if (!string.IsNullOrEmpty(candidateName) && supportsMulticore)
            {
                return candidateName;
            }

            // Also reached when groups exist but multicore is off, so the device's default group
            // takes precedence over the first listed group.
            ITargetTaskInfo10 targetTaskInfo = GetTargetTaskInfo(objectManager, nProjectHandle, guidApp) as ITargetTaskInfo10;
            if (targetTaskInfo != null)
            {
                return targetTaskInfo.DefaultTaskGroup.Groupname;
            }
            return DEFAULT_TASKGROUP_NAME;
        }
    }
}
