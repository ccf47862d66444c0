using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Finds the text lists of a project and the application and device that hold an object.
    /// </summary>
    internal static class ObjectUtilities
    {
        /// <summary>
        /// The objects of the project that are text lists (ITextListObject).
        /// </summary>
        internal static IMetaObjectStub[] GetAllTextListStubs(int nProjectHandle)
        {
            return GetAllStubsOfType(nProjectHandle, typeof(ITextListObject));
        }

        /// <summary>
        /// The objects of the project that hold text lists (ITextListObjectContainer).
        /// </summary>
        internal static IMetaObjectStub[] GetAllTextListObjectContainerStubs(int nProjectHandle)
        {
            return GetAllStubsOfType(nProjectHandle, typeof(ITextListObjectContainer));
        }

        /// <summary>
        /// The text lists and text-list containers of the primary project.
        /// </summary>
        internal static IEnumerable<IMetaObjectStub> FindAllTextListObjects()
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            return GetAllTextListStubs(nProjectHandle).Concat(GetAllTextListObjectContainerStubs(nProjectHandle));
        }

        /// <summary>
        /// Where the object stands in its project: the dotted names of its parents ("App.GVL");
        /// empty at the top of the project.
        /// </summary>
        internal static string GetPath(IMetaObjectStub mos)
        {
            return mos.ParentObjectGuid == Guid.Empty ? string.Empty : Utilities.GetDottedQualifiedPath(mos.ProjectHandle, mos.ParentObjectGuid);
        }

        /// <summary>
        /// The nearest application above the object (not the object itself); Guid.Empty if there is none.
        /// </summary>
        internal static Guid GetApplicationGuidOfObject(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (mos != null && mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// The application the object is, or the nearest one above it; Guid.Empty if there is none.
        /// </summary>
        internal static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            return typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) ? objectGuid : GetApplicationGuidOfObject(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// The application above the object and the device of that application (directly above it
        /// or above its PLC logic); each Guid.Empty where there is none.
        /// </summary>
        internal static void GetDeviceAndAppGuid(int nProjectHandle, Guid objectGuid, out Guid appGuid, out Guid deviceGuid)
        {
            appGuid = objectGuid == Guid.Empty ? Guid.Empty : GetApplicationGuidOfObject(nProjectHandle, objectGuid);
            deviceGuid = Guid.Empty;
            if (appGuid == Guid.Empty)
                return;

            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid).ParentObjectGuid);
            if (typeof(IPlcLogicObject).IsAssignableFrom(mosParent.ObjectType) && mosParent.ParentObjectGuid != Guid.Empty)
                mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosParent.ParentObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType))
                deviceGuid = mosParent.ObjectGuid;
        }

        /// <summary>
        /// Copies the rest of the source stream to the destination; neither is closed or rewound.
        /// </summary>
        internal static void CopyStream(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }

        private static IMetaObjectStub[] GetAllStubsOfType(int nProjectHandle, Type type)
        {
            return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                .Select(objectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid))
                .Where(mos => type.IsAssignableFrom(mos.ObjectType))
                .ToArray();
        }
    }
}
