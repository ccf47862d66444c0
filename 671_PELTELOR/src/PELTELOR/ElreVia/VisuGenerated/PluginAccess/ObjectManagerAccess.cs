using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.PluginAccess
{
	/// <summary>
	/// A class to access the OE::ObjectManager within the VisuGenerated Plugin.
	/// </summary>
	internal sealed class ObjectManagerAccess
	{
        /// <summary>
        /// Gets all guids of objects known to the object manager, i.e. contained in the project.
        /// </summary>
        /// <param name="iProjectHandle">The project handle.</param>
        /// <returns>Array of object guids.</returns>
        internal static Guid[] GetAllObjects(int iProjectHandle)
        {
            // Thin pass-through; the handle must denote an open project.
            return APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle);
        }

        /// <summary>
        /// Gets the meta object stub with the specified guid.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object guid.</param>
        internal static IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
		}

        /// <summary>
        /// Returns the object for read access only, with no separate check here.
        /// </summary>
        internal static IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
        }
		/// <summary>
		/// Empty private ctor to prevent instantiation.
		/// </summary>
		private ObjectManagerAccess()
		{}
	}
}
