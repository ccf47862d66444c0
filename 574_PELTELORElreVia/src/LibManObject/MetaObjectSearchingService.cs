using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Lookups of library managers and PLC-hosting devices, done by scanning all objects of a
    /// project.
    /// </summary>
    internal static class MetaObjectSearchingService
    {
        /// <summary>
        /// Returns every library manager of the project, but in a library project only those
        /// without a parent. An unknown handle gives a null project, which is treated as a
        /// non-library project.
        /// </summary>
        internal static IList<Guid> GetAllLibManObjects(int nProjectHandle)
        {
            //find all "standard" LibMans 
            LList<Guid> libraryGuids = new LList<Guid>();
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            Debug.Assert(guids != null);
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            var isLibraryProject = project != null && project.HasAttribute(ProjectAttributes.Library);
            foreach (Guid g in guids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
                Debug.Assert(stub != null);
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    if (!isLibraryProject || stub.ParentObjectGuid == Guid.Empty) //in library projects only top-level library managers are used
                        libraryGuids.Add(g);
                }
            }
            return libraryGuids;
        }

        /// <summary>
        /// Returns the GUIDs of those LibMans that are located in the device object hierarchy of the 
        /// device object with the specified GUID, which hosts a PLC logic. 
        /// </summary>
        /// <remarks>
        /// The device hierarchy is searched "from bottom to top". This means, that ALL library managers down to the
        /// device that contains the PLC logic are returned - regardless whether there are other library managers 
        /// above the device in the project tree.
        /// </remarks>
        /// <param name="nProjectHandle">The project handle of the project that contains the PLC logic.</param>
        /// <param name="topLevelDeviceObject">The GUID of the device object hosting the PLC logic.</param>
        /// <returns>A list of the GUIDs of all library managers.</returns>
        internal static IEnumerable<Guid> GetAllLibMansOfDevice(int nProjectHandle, Guid topLevelDeviceObject)
        {
            // Each manager is walked up to its nearest PLC device, so the cost grows with the
            // number of managers times the tree depth. Managers below no PLC device map to
            // Guid.Empty, so passing Guid.Empty returns exactly those.
            IEnumerable<Guid> guids = GetAllObjectGuids<ILibManObject>(nProjectHandle);
            foreach (Guid g in guids)
                if (GetParentPlcGuid(nProjectHandle, g) == topLevelDeviceObject)
                    yield return g;
        }

        /// <summary>
        /// Returns the GUID of the top-level device object the specified object stub is located at. 
        /// </summary>
        /// <remarks>
        /// The device hierarchy is searched "from bottom to top". This means, that the device 
        /// that contains the PLC logic closest to the specified object stub is returned - regardless whether there 
        /// are other device objects containing PLC logic above the device in the project tree. 
        /// If the object stub is not located at a device that contains PLC logic, 
        /// Guid.Empty will be returned.
        /// </remarks>
        /// <param name="nProjectHandle">The project handle of the project that contains the PLC logic.</param>
        /// <param name="objectGuidToSearchFrom">The GUID of the object to start the search from.</param>
        /// <returns>The GUID of the device object hosting the PLC logic, or Guid.Empty.</returns>
        internal static Guid GetParentPlcGuid(int nProjectHandle, Guid objectGuidToSearchFrom)
        {
            Guid topLevelDeviceObject = Guid.Empty;

            Guid currentGuid = objectGuidToSearchFrom;
            // The start object is tested first, so a device that hosts PLC logic itself returns
            // its own GUID.
            while (currentGuid != Guid.Empty)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, currentGuid);
                Debug.Assert(stub != null);

                // A device counts only if one of its direct children is a PLC logic object; deeper
                // descendants are not examined.
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) &&
                    stub.SubObjectGuids.Any(
                        p =>
                        typeof (IPlcLogicObject).IsAssignableFrom(
                            APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, p).ObjectType)))
                {
                    topLevelDeviceObject = currentGuid;
                    break;
                }

                // The root's parent is Guid.Empty, which ends the loop with Guid.Empty as the
                // result.
                currentGuid = stub.ParentObjectGuid;
            }

            return topLevelDeviceObject;
        }

        /// <summary>
        /// Returns the GUIDs of the meta project objects of the specified project of the type T and 
        /// all its subtypes.
        /// </summary>
        /// <typeparam name="T">The generic type T.</typeparam> 
        /// <param name="nProjectHandle">The project handle of the project the project object belong to.</param>
        /// <returns>A list of the GUIDs of all meta object of type T.</returns>
        internal static IEnumerable<Guid> GetAllObjectGuids<T>(int nProjectHandle) 
            where T : IObject
        {
            // The method is lazy, so the object list is fetched on first enumeration, not at call
            // time.
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);

            for (int i = 0; i < guids.Length; i++)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guids[i]);
                if (typeof(T).IsAssignableFrom(stub.ObjectType))
                    yield return guids[i];
            }
        }
    }
}
