/*
 * Helpers over the environment's object manager and engine for finding object stubs by type,
 * either across a project or among an object's ancestors, for finding a project by id and for
 * opening a typed sub-object. Type filters use IsAssignableFrom, so T may be a base class or
 * interface of the stored object type.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    static class ObjectManagerUtilities
    {
        /// <summary>Gives all meta data stubs of the same type</summary>
        /// <typeparam name="T">Type of database object that should be found</typeparam>
        public static IEnumerable<IMetaObjectStub> GetAllStubsOfType<T>(int nProjectHandle)
        {
            // The enumeration is lazy: each stub is fetched only as the caller iterates.
            var allGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (var guid in allGuids)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                {
                    yield return mos;
                }
            }
        }

        public static IEnumerable<IMetaObjectStub> GetAllParentStubsOfType<T>(IMetaObjectStub mos)
        {
            // Walks from the direct parent upward until a parent guid is empty, yielding matches
            // nearest first; the given stub itself is never yielded.
            var objid = mos.ParentObjectGuid;
            while (objid != Guid.Empty)
            {
                IMetaObjectStub parentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, objid);
                if (typeof(T).IsAssignableFrom(parentMos.ObjectType))
                {
                    yield return parentMos;
                }
                objid = parentMos.ParentObjectGuid;
            }
        }

        /// <summary>
        /// Gives the project per ID. Available when you have multiple projects.
        /// </summary>
        /// <param name="stId">The ID of project. Refer to IProject.Id</param>
        /// <returns>The wanted project. Null if none found.</returns>
        public static IProject GetProjectById(string stId)
        {
            // A null or empty id selects the primary project; otherwise ids compare ordinally
            // ignoring case, and null is returned when none matches.
            if (string.IsNullOrEmpty(stId))
                return APEnvironment.Engine.Projects.PrimaryProject;
            else
            {
                foreach (var project in APEnvironment.Engine.Projects.Projects)
                {
                    if (string.Compare(stId, project.Id, StringComparison.OrdinalIgnoreCase) == 0)
                        return project;
                }
            }
            return null;
        }

        public static T GetSubObjectOfTypeToRead<T>(IMetaObjectStub mos, out IMetaObject resultMo) where T: class, IObject
        {
            // Only the first matching sub-object is opened; resultMo is null when none matches,
            // and the result is null as well if the opened object is not a T.
            foreach (var subobjid in mos.SubObjectGuids)
            {
                IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, subobjid);
                if (typeof(T).IsAssignableFrom(subMos.ObjectType))
                {
                    resultMo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, subobjid);
                    return resultMo.Object as T;
                }
            }
            resultMo = null;
            return null;
        }
    }
}
