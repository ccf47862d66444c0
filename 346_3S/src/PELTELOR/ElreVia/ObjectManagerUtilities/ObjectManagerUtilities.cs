/*
 * Queries the project object tree of the object manager by type, name, dotted path and ancestry.
 * Most lookups fetch all object guids of a project, load each metadata stub, and filter by whether
 * the stub's object type implements or can be assigned to a given type. Ancestry is found by
 * following ParentObjectGuid stub by stub until an empty Guid marks a top-level object.
 * FindOwningObjects is the shared walk behind FindOwningObject and HaveSameParent, while
 * GetAllMetaObjectStubs serves GetAllObjects and the path lookup.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.ObjectManagerUtilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    [TypeGuid("{41892AE0-6612-4007-9931-DD544013765F}")]
    public class ObjectManagerUtilities 
        : IObjectManagerUtilities3
    {
        #region private types
        /// <summary>
        /// Orders objects by their meta object name with string.CompareTo, so GetAllObjects returns
        /// its results sorted by name.
        /// </summary>
        private class ObjectComparer
            : IComparer<IObject>
        {
            #region fields

            // lazy initialization
            private static ObjectComparer s_Instance;

            #endregion

            #region properties
            /// <summary>
            /// The single comparer is created on first access and reused after that.
            /// </summary>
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

            #region lifecycle
            private ObjectComparer()
            {
            }
            #endregion

            #region methods
            public int Compare(IObject x, IObject y)
            {
                return x.MetaObject.Name.CompareTo(y.MetaObject.Name);
            }
            #endregion
        }
        #endregion

        #region methods
        #region public methods
        /// <summary>
        /// Returns the nearest ancestor of the given type, because FindOwningObjects lists
        /// ancestors from the direct parent upward. Returns null if none matches.
        /// </summary>
        public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            List<IMetaObjectStub> stubs = FindOwningObjects(nProjectHandle, guidObjectChild, typeToFind);
            if (stubs.Count == 0)
                return null;
            return stubs[0];
        }

        public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind)
        {
            return GetAllObjects(nProjectHandle, typeToFind, Guid.Empty);
        }

        /// <summary>
        /// Stubs whose object cannot be loaded for reading are dropped. The rest are sorted by
        /// name.
        /// </summary>
        public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            List<IMetaObjectStub> stubs = GetAllMetaObjectStubs(nProjectHandle, typeToFind, guidObjectParent);
            List<IObject> objects = new List<IObject>();
            foreach (IMetaObjectStub stub in stubs)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                if (mo != null)
                    objects.Add(mo.Object);
            }
            objects.Sort(ObjectComparer.Instance);
            return objects;
        }

        public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind)
        {
            return GetAllMetaObjectStubs(nProjectHandle, typeToFind, Guid.Empty);
        }

        /// <summary>
        /// Keeps stubs whose type implements typeToFind, matched by full name. With an empty parent
        /// Guid, every match is kept. With any other Guid, only direct children of that parent are
        /// kept, because a mismatched parent always reaches the continue.
        /// </summary>
        public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            List<IMetaObjectStub> retVal = new List<IMetaObjectStub>();
            Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            if (null != objectGuids)
            {
                foreach (Guid objectGuid in objectGuids)
                {
                    IMetaObjectStub mosCurr = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if (ReflectionHelper.CheckImplementsInterface(mosCurr.ObjectType, typeToFind.FullName))
                    {
                        Guid nullGuid = Guid.Empty;
                        if (!nullGuid.Equals(guidObjectParent) &&
                            !mosCurr.ParentObjectGuid.Equals(guidObjectParent))
                        {
                            nullGuid = Guid.Empty;
                            if (!nullGuid.Equals(guidObjectParent))
                                continue;
                        }
                        retVal.Add(mosCurr);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Counts only direct sub-objects whose type implements childType. Deeper descendants are
        /// not counted.
        /// </summary>
        public int GetChildObjectCount(IObject parentObject, Type childType)
        {
            int childCount = 0;
            Guid[] subobjectGuids = parentObject.MetaObject.SubObjectGuids;
            if (null != subobjectGuids)
            {
                foreach (Guid subobjectGuid in subobjectGuids)
                {
                    if (ReflectionHelper.CheckImplementsInterface(APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subobjectGuid).ObjectType,childType.FullName))
                    {
                        childCount++;
                    }                
                }
            }
            return childCount;
        }

        /// <summary>
        /// Returns the first object in object-manager order whose type matches and whose name
        /// equals the given one, with a case-sensitive comparison. Returns null if there is none.
        /// </summary>
        public IMetaObject FindObject(int nProjectHandle, Type typeToFind, string stObjectName)
        {
            IMetaObjectStub mos = null;
            Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            if (null != objectGuids)
            {
                foreach (Guid objectGuid in objectGuids)
                {
                    IMetaObjectStub mosCurr = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if (ReflectionHelper.CheckImplementsInterface(mosCurr.ObjectType, typeToFind.FullName) && mosCurr.Name.Equals(stObjectName))
                    {
                        mos = mosCurr;
                        break;
                    }
                }
            }
            if (null == mos)
            {
                return null;
            }
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid);
            return mo;
        }

        /// <summary>
        /// Handles a direct parent and a top-level child without further lookups, then walks
        /// further ancestors through the private HasParent.
        /// </summary>
        public bool HasParent(IMetaObjectStub mosChild, IMetaObjectStub mosParent)
        {
            if (mosParent.ObjectGuid.Equals(mosChild.ParentObjectGuid))
                return true;
            Guid nullGuid = Guid.Empty;
            if (nullGuid.Equals(mosChild.ParentObjectGuid))
                return false;
            return HasParent(mosChild.ProjectHandle, mosChild.ObjectGuid, mosParent.ObjectGuid);
        }

        public bool HasParent(IMetaObject moChild, IMetaObjectStub mosParent)
        {
            if (mosParent.ObjectGuid.Equals(moChild.ParentObjectGuid))
                return true;
            Guid nullGuid = Guid.Empty;
            if (nullGuid.Equals(moChild.ParentObjectGuid))
                return false;
            return HasParent(moChild.ProjectHandle, moChild.ObjectGuid, mosParent.ObjectGuid);
        }

        /// <summary>
        /// Walks from the child's parent up to the top-level object and collects every ancestor
        /// whose type can be assigned to typeToFind, nearest first. The child itself is never
        /// included.
        /// </summary>
        public List<IMetaObjectStub> FindOwningObjects(int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            List<IMetaObjectStub> stubs = new List<IMetaObjectStub>();
            IMetaObjectStub mosParentCandidate = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObjectChild);
            while (mosParentCandidate.ParentObjectGuid != Guid.Empty)
            {
                mosParentCandidate = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosParentCandidate.ParentObjectGuid);
                if (typeToFind.IsAssignableFrom(mosParentCandidate.ObjectType))
                    stubs.Add(mosParentCandidate);            
            }
            return stubs;
        }

        /// <summary>
        /// Splits the path on dots and keeps the last stub of the type whose name chain matches the
        /// path. For example, "PLC.App" matches an object named App whose qualifying ancestor is
        /// named PLC and has no parent.
        /// </summary>
        public IMetaObjectStub FindObject(int nProjectHandle, Type typeToFind, string stQualifiedPath, ICollection<Type> typesInPath)
        {
            IMetaObjectStub mosRet = null;
            List<IMetaObjectStub> retVal = GetAllMetaObjectStubs(nProjectHandle, typeToFind);
            string[] stPath = stQualifiedPath.Split('.');
            foreach (IMetaObjectStub mos in retVal)
            {
                if(CheckParentNodes(stPath, stPath.Length - 1, mos, typesInPath))
                    mosRet = mos;
            }
            return mosRet;
        }

        /// <summary>
        /// Prefixes the application's name with the name of each device ancestor, nearest first,
        /// each followed by a dot. For example, App under device PLC under device Rack gives
        /// "Rack.PLC.App". Any stub that is not an application gives an empty string.
        /// </summary>
        public string GetFullApplicationName(IMetaObjectStub mosApp)
        {
            string stFullName = string.Empty;
            if (null != mosApp && typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
            {
                IMetaObjectStub mosParent = mosApp;
                stFullName = mosApp.Name;
                do
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType))
                    {
                        stFullName = string.Format("{0}.{1}", mosParent.Name, stFullName);
                    }
                    // The walk stops at a top-level object, which has an empty parent Guid.
                    if (Guid.Empty == mosParent.ParentObjectGuid)
                        break;
                    mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
                }
                while (mosParent != null);
            }
            return stFullName;
        }

        public bool HaveSameParent(IMetaObjectStub mos1, IMetaObjectStub mos2, Type parentType)
        {
            if (mos1 == null || mos2 == null)
                return false;
            return HaveSameParent(mos1.ProjectHandle, mos1.ObjectGuid, mos2.ProjectHandle, mos2.ObjectGuid, parentType);
        }

        public bool HaveSameParent(IMetaObject mo1, IMetaObject mo2, Type parentType)
        {
            if (mo1 == null || mo2 == null)
                return false;
            return HaveSameParent(mo1.ProjectHandle, mo1.ObjectGuid, mo2.ProjectHandle, mo2.ObjectGuid, parentType);
        }

        public bool HaveSameParent(IMetaObject mo, IMetaObjectStub mos, Type parentType)
        {
            if (mo == null || mos == null)
                return false;
            return HaveSameParent(mo.ProjectHandle, mo.ObjectGuid, mos.ProjectHandle, mos.ObjectGuid, parentType);
        }

        /// <summary>
        /// Objects in different projects never share a parent. Otherwise this returns true if any
        /// ancestor of the given type is common to both objects.
        /// </summary>
        private bool HaveSameParent(int iProjectHandle1, Guid guid1, int iProjectHandle2, Guid guid2, Type parentType)
        {
            bool bRet = false;
            if (iProjectHandle1 == iProjectHandle2)
            {
                List<IMetaObjectStub> listMos1 = FindOwningObjects(iProjectHandle1, guid1, parentType);
                List<IMetaObjectStub> listMos2 = FindOwningObjects(iProjectHandle2, guid2, parentType);
                Dictionary<Guid, object> dicMos1 = new Dictionary<Guid, object>();
                if (listMos1 != null)
                {
                    foreach (IMetaObjectStub mos in listMos1)
                    {
                        dicMos1.Add(mos.ObjectGuid, null);
                    }
                }
                if (listMos2 != null)
                {
                    foreach (IMetaObjectStub mos in listMos2)
                    {
                        if (dicMos1.ContainsKey(mos.ObjectGuid))
                        {
                            bRet = true;
                        }
                    }
                }
            }
            return bRet;
        }

        #endregion
        #region private methods
        /// <summary>
        /// Checks path segments from the last one toward the first. The stub's name must match the
        /// current segment; after that the walk goes up to the next ancestor that is top-level or
        /// whose type is in typesInPath, and that ancestor must match the previous segment. The
        /// first segment must land on a top-level object, so a match that reaches the top early, or
        /// runs out of segments before the top, fails.
        /// </summary>
        private bool CheckParentNodes(string[] stPath, int iIndexToCheck, IMetaObjectStub mos, ICollection<Type> typesInPath)
        {
            if (mos.Name.Equals(stPath[iIndexToCheck]))
            {
                Guid guid = Guid.Empty;
                if (guid.Equals(mos.ParentObjectGuid))
                    return (iIndexToCheck == 0);
                if (iIndexToCheck == 0)
                    return false;

                bool bRoot = false;
                do
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    guid = Guid.Empty;
                    bRoot = guid.Equals(mos.ParentObjectGuid);
                    // Without typesInPath, every intermediate level is skipped, so the next
                    // segment is compared only with the top-level ancestor.
                    if (typesInPath != null && !bRoot)
                    {
                        foreach (Type type in typesInPath)
                        {
                            if (type.IsAssignableFrom(mos.ObjectType))
                            {
                                bRoot = true;
                                break;
                            }
                        }
                    }
                } 
                while (!bRoot);

                return CheckParentNodes(stPath, iIndexToCheck - 1, mos, typesInPath);
            }
            return false;
        }

        /// <summary>
        /// Follows parent links up from the child until the parent Guid equals parentObjectGuid,
        /// which returns true, or until it is empty, which returns false.
        /// </summary>
        private bool HasParent(int iProjectHandle, Guid childObjectGuid, Guid parentObjectGuid)
        {
            bool foundParent = false;
            bool endReached = false;
            IMetaObjectStub mosChildObject = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, childObjectGuid);

            while (!foundParent && !endReached)
            {
                Guid nullGuid = Guid.Empty;
                if (nullGuid.Equals(mosChildObject.ParentObjectGuid))
                    endReached = true;
                else if (mosChildObject.ParentObjectGuid.Equals(parentObjectGuid))
                    foundParent = true;
                else
                    mosChildObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosChildObject.ProjectHandle, mosChildObject.ParentObjectGuid);
            }
            return foundParent;
        }

        #endregion
        #endregion
    }
}
