/*
 * Extension helpers on IObjectManager8 find project objects by type and by where they sit in the
 * object tree. GetAllMetaObjectStubs scans every object of a project and filters the stubs by type
 * and, optionally, by direct parent. The Project and POUS variants narrow that list by owning
 * application, which GetApplicationGuid finds by walking up the parent chain through
 * FindOwningObjects. ConvertObjectsToMetaObjects then reads the objects and sorts them by name, so
 * callers that take the first entry, like the task configuration lookups at the end, get the
 * alphabetically first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace APExtensionMethods
{
    internal static class ObjectMgrExtensions
    {
        #region methods

        /// <summary>
        /// Collects stubs of the given type whose own application is applicationGuid. Unless
        /// includePOUS is false, it then appends those whose parent lies outside any application.
        /// All of them are read as objects and sorted by name.
        /// </summary>
        internal static List<IObject> GetAllObjectsOfApplication(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid applicationGuid, bool includePOUS = true)
        {
            List<IMetaObjectStub> allMetaStubs = objectManager.GetAllMetaObjectStubsProject(nProjectHandle, typeToFind, applicationGuid);
            if (includePOUS)
                allMetaStubs.AddRange(objectManager.GetAllMetaObjectStubsPOUS(nProjectHandle, typeToFind));

            return objectManager.ConvertObjectsToMetaObjects(allMetaStubs);
        }

        internal static List<IMetaObjectStub> GetAllMetaObjectStubsProject(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            // Uses the object's own guid, so an application object counts as belonging to itself.
            // With guidObjectParent set to Guid.Empty, this keeps only objects that no application
            // owns.
            return objectManager.GetAllMetaObjectStubs(nProjectHandle, typeToFind, Guid.Empty).Where(mos => objectManager.GetApplicationGuid(nProjectHandle, mos.ObjectGuid).Equals(guidObjectParent)).ToList();
        }

        internal static List<IMetaObjectStub> GetAllMetaObjectStubsPOUS(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind)
        {
            // Tests the parent rather than the object. A top-level object has parent Guid.Empty,
            // which GetApplicationGuid returns unchanged, so such an object always passes.
            return objectManager.GetAllMetaObjectStubs(nProjectHandle, typeToFind, Guid.Empty).Where(mos => objectManager.GetApplicationGuid(nProjectHandle, mos.ParentObjectGuid).Equals(Guid.Empty)).ToList();
        }

        internal static List<IObject> GetAllObjectsOfPOUS(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind)
        {
            List<IMetaObjectStub> allMetaStubs = objectManager.GetAllMetaObjectStubsPOUS(nProjectHandle, typeToFind);
            return objectManager.ConvertObjectsToMetaObjects(allMetaStubs);
        }

        /// <summary>
        /// Returns all Objects of the specified object
        /// </summary>
        /// <param name="nProjectHandle">Project, objectGuid beloges to</param>
        /// <param name="guidObjectParent">Guid of the object the search should be focused on</param>
        /// <param name="typeToFind">Type of the object to search</param>
        /// <returns>List of IObjects</returns>
        internal static List<IMetaObjectStub> GetAllMetaObjectStubs(this IObjectManager8 objectManager, int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            List<IMetaObjectStub> result = new List<IMetaObjectStub>();

            // A null result from GetAllObjects yields an empty list.
            var guids = objectManager.GetAllObjects(nProjectHandle);
            if (guids != null)
            {
                foreach (var genericObjectGuid in guids)
                {
                    var objectStub = objectManager.GetMetaObjectStub(nProjectHandle, genericObjectGuid);
                    // IsAssignableFrom lets an interface or base type match every object type
                    // derived from it.
                    if (typeToFind.IsAssignableFrom(objectStub.ObjectType))
                    {
                        var searchRoot = Guid.Empty;
                        // With guidObjectParent Guid.Empty the inner check never reaches continue,
                        // so every stub of the type is kept. Otherwise a stub is kept only when
                        // its ParentObjectGuid equals guidObjectParent. For example, with
                        // guidObjectParent P, a stub whose parent is P skips this block and is
                        // added, while one whose parent is Q hits continue.
                        if (searchRoot.Equals(guidObjectParent) || !objectStub.ParentObjectGuid.Equals(guidObjectParent))
                        {

                            searchRoot = Guid.Empty;
                            if (!searchRoot.Equals(guidObjectParent))
                            {
                                continue;
                            }
                        }


                        result.Add(objectStub);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the guid of the application the specified object belongs to, else Guid.Empty
        /// </summary>
        internal static Guid GetApplicationGuid(this IObjectManager8 objectManager, int projectHandle, Guid objectGuid)
        {
            // Guid.Empty is returned without a lookup, which is what lets top-level objects pass
            // the parent test in GetAllMetaObjectStubsPOUS.
            if (objectGuid == Guid.Empty)
                return objectGuid;

            var objectStub = objectManager.GetMetaObjectStub(projectHandle, objectGuid);
            Guid applicationGuid = Guid.Empty;
            // An application object is its own application; only other objects fall through to the
            // search up the tree.
            if (typeof(IApplicationObject).IsAssignableFrom(objectStub.ObjectType))
                applicationGuid = objectGuid;

            if (applicationGuid == Guid.Empty)
            {
                // When applications are nested, the nearest ancestor implementing
                // IApplicationObject wins, because FindOwningObjects lists ancestors nearest
                // first.
                var owningApplication = objectManager.FindOwningObject(projectHandle, objectGuid, typeof(IApplicationObject));
                if (owningApplication != null)
                    applicationGuid = owningApplication.ObjectGuid;
            }

            return applicationGuid;
        }

        /// <summary>
        /// Returns the nearest parent of the specified type, else null
        /// </summary>
        internal static IMetaObjectStub FindOwningObject(this IObjectManager8 objectManager, int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            List<IMetaObjectStub> owningObjects = objectManager.FindOwningObjects(nProjectHandle, guidObjectChild, typeToFind);
            if (owningObjects.Count == 0)
                return null;

            return owningObjects[0];
        }

        /// <summary>
        /// Returns all parents of the specified type, the nearest first
        /// </summary>
        internal static List<IMetaObjectStub> FindOwningObjects(this IObjectManager8 objectManager, int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            var owningObjects = new List<IMetaObjectStub>();

            var objectStub = objectManager.GetMetaObjectStub(nProjectHandle, guidObjectChild);
            // Starts at the child's parent, so the child itself is never included. The walk stops
            // at the top-level object, whose ParentObjectGuid is Guid.Empty, and matches are added
            // nearest ancestor first.
            while (objectStub.ParentObjectGuid != Guid.Empty)
            {
                objectStub = objectManager.GetMetaObjectStub(nProjectHandle, objectStub.ParentObjectGuid);
                if (typeToFind.IsAssignableFrom(objectStub.ObjectType))
                    owningObjects.Add(objectStub);
            }

            return owningObjects;
        }

        /// <summary>
        /// Returns all Objects (including MetaObject and MetaDiff etc.) of the specified objectStubList
        /// </summary>
        /// <param name="objectManager">this</param>
        /// <param name="metaObjectStubs">List of MetaObjectStubs</param>
        /// <returns>List of IObjects</returns>
        internal static List<IObject> ConvertObjectsToMetaObjects(this IObjectManager8 objectManager, List<IMetaObjectStub> metaObjectStubs)
        {
            var foundObjects = new List<IObject>();

            foreach (var objectStub in metaObjectStubs)
            {
                // Objects for which GetObjectToRead returns null are dropped, so the result may be
                // shorter than the input list.
                var metaObject = objectManager.GetObjectToRead(objectStub.ProjectHandle, objectStub.ObjectGuid);

                if (metaObject != null)
                    foundObjects.Add(metaObject.Object);
            }
            // Sorting by name makes index 0 the alphabetically first object, which
            // GetTargetTaskInfo and GetDefaultTaskGroup rely on when several task configurations
            // exist.
            foundObjects.Sort(ObjectComparer.Instance);

            return foundObjects;
        }

        /// <summary>
        /// Returns the found task configuration of the spefified application, else null
        /// </summary>
        /// <param name="objectManager">this</param>
        /// <param name="nProjectHandle">Project, objectGuid beloges to</param>
        /// <param name="guidApp">Guid of the object the search should be focused on</param>
        /// <returns>Found task configuration</returns>
        internal static ITargetTaskInfo3 GetTargetTaskInfo(this IObjectManager8 objectManager, int nProjectHandle, Guid guidApp)
        {
            // POU-level objects are excluded, so only task configurations under the application
            // itself are found. Null comes back when there is none, or when its task info does not
            // implement ITargetTaskInfo3.
            List<IObject> foundObjects = objectManager.GetAllObjectsOfApplication(nProjectHandle, typeof(ITaskConfigObject2), guidApp, false);

            if (foundObjects.Count > 0)
            {
                ITaskConfigObject2 taskConfigObj = foundObjects[0] as ITaskConfigObject2;

                if (taskConfigObj != null)
                    return taskConfigObj.GetITargetTaskInfo() as ITargetTaskInfo3;
            }
            
            return null;
        }

        /// <summary>
        /// Resolves the name in this order: the group flagged DefaultGroup, then the first group if
        /// multicore is supported, then the target's default task group, then
        /// DEFAULT_TASKGROUP_NAME. For groups A and B with only B flagged, B is returned. For A and
        /// C with neither flagged, A is returned when supportsMulticore is true; otherwise the
        /// target info decides. This is not an extension method, so the object manager is passed as
        /// an ordinary argument.
        /// </summary>
        internal static string GetDefaultTaskGroup(IObjectManager8 objectManager, int nProjectHandle, Guid guidApp, bool supportsMulticore)
        {
            //Get the default task group of the task configuration
            List<IObject> foundObjects = objectManager.GetAllObjectsOfApplication(nProjectHandle, typeof(ITaskConfigObject3), guidApp, false);
            string firstTaskGroupName = string.Empty;
            if (foundObjects.Count > 0)
            {
                // The search is for ITaskConfigObject3, but groups are read only if the first
                // object also implements ITaskConfigObject7; otherwise the fallbacks below apply.
                var taskConfigObj = foundObjects[0] as ITaskConfigObject7;

                if (taskConfigObj != null)
                {
                    var taskGroups = taskConfigObj.GetTaskGroups();
                    foreach (var taskGroup in taskGroups)
                    {
                        // Records the first group's name while the loop keeps looking for a
                        // flagged default further on.
                        if (string.IsNullOrEmpty(firstTaskGroupName))
                            firstTaskGroupName = taskGroup.Groupname;

                        if (taskGroup.DefaultGroup)
                            return taskGroup.Groupname;
                    }
                }
            }

            // When multicore task configuration is not activated in the target settings, a default task group will be generated
            if (!string.IsNullOrEmpty(firstTaskGroupName) & supportsMulticore)
                return firstTaskGroupName;

            ITargetTaskInfo10 taskInfo = objectManager.GetTargetTaskInfo(nProjectHandle, guidApp) as ITargetTaskInfo10;

            if (taskInfo != null)
                return taskInfo.DefaultTaskGroup.Groupname;

            // Reached when no task configuration yields an ITargetTaskInfo10.
            return DEFAULT_TASKGROUP_NAME;
        }
        #endregion

        #region attributes
        private const string DEFAULT_TASKGROUP_NAME = "IEC-Tasks";

        private class ObjectComparer : IComparer<IObject>
        {
            #region attributes

            /// <summary>
            /// Created lazily on first access to Instance and then reused; the private constructor
            /// keeps callers on Instance.
            /// </summary>
            private static ObjectComparer s_Instance;

            #endregion

            #region properties

            internal static ObjectComparer Instance
            {
                get
                {
                    if (s_Instance == null)
                        s_Instance = new ObjectComparer();

                    return s_Instance;
                }
            }

            #endregion

            #region constructor

            private ObjectComparer()
            {
            }

            #endregion

            #region methods

            public int Compare(IObject x, IObject y)
            {
                // Orders by MetaObject.Name using string.CompareTo, which compares
                // culture-sensitively.
                return x.MetaObject.Name.CompareTo(y.MetaObject.Name);
            }

            #endregion
        }
        #endregion
    }
}
