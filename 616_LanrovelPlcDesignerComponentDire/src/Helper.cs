using System;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
	/// <summary>
	/// Implements a helper class
	/// </summary>
	internal class Helper
	{
		/// <summary>
		/// Enum for PDVM asset parameter list columns.
		/// </summary>
		internal enum AssetParameterListColumn { Name, Value };

		/// <summary>
		/// Device type generic slave
		/// </summary>
		public const Int32 DeviceTypeEtcSlave = 65;

		/// <summary>
		/// Device type generic slice
		/// </summary>
		public const Int32 DeviceTypeEtcSlice = 68;

		/// <summary>
		/// Device type generic master
		/// </summary>
		public const Int32 DeviceTypeEtcMaster = 64;

		/// <summary>
		/// Device type controller
		/// </summary>
		public const Int32 DeviceTypeController = 4096;

		/// <summary>
		/// Unregistered component id for inverter
		/// </summary>
		public const Int32 ComponentIdInverter = 1501;

		/// <summary>
		/// Returns the application object identifier (GUID)
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The GUID of the object within the object tree.</param>
		/// <returns>The application object guid (GUID)</returns>
		public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
		{
			// Returns Guid.Empty when no application lies above the object.
			return GetParentObjectOfType(nProjectHandle, guidObject, typeof(IApplicationObject));
		}

		/// <summary>
		/// Returns whether the plc has a component directory (always the case)
		/// </summary>
		/// <param name="guidPlc">GUID of the plc being checked</param>
		/// <returns>Always true</returns>
		public static Boolean HasDeviceComponentDirectory(Guid guidPlc)
		{
			return true;
		}

		/// <summary>
		/// Get the parent object of a type
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="guidObject">GUID of object</param>
		/// <param name="t">t Type of object looking for</param>
		/// <returns>GUID of the object</returns>
		public static Guid GetParentObjectOfType(int nProjectHandle, Guid guidObject, Type t)
		{
			// An empty GUID stops the search right away, so callers get Guid.Empty rather than a
			// failed lookup.
			if (guidObject == Guid.Empty) return Guid.Empty;

			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
			// Checks the start object too, so an application GUID passed in is returned unchanged.
			while (!t.IsAssignableFrom(metaObject.ObjectType))
			{
				// try parent
				if (metaObject.ParentObjectGuid == Guid.Empty) return Guid.Empty;
				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
			}

			return metaObject.ObjectGuid;
		}

		/// <summary>
		/// Checks if all plug-ins required by Asset Management are available.
		/// </summary>
		/// <returns>True, if all required plug-ins are present; False, otherwise.</returns>
		internal static bool AreAllReferencedPlugInsAvailable()
		{
			// The utilities dependency is injected as optional, so its provider may be absent; the
			// docs on LanrovelUtilities say reading it without a value throws
			// InvalidOperationException.
			return APEnvironment.LanrovelUtilities != null;
		}
	}
}
