/*
 * Static helpers for the settings UI and project lookups: port validation, design-mode detection
 * and walks over the project object tree through APEnvironment.ObjectMgr. The lookups read meta
 * object stubs by project handle and GUID. They go up through parent GUIDs to find an owning
 * device or application, or down one level through sub-object GUIDs to find PLC logic,
 * applications or symbol configurations. The list-returning methods sort their results by name,
 * putting null stubs first.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	static class Utilities
	{
		/// <summary>
		/// Walks up the parent chain, so a control counts as in design mode if any ancestor is
		/// sited in a designer.
		/// </summary>
		internal static bool IsInDesignMode(Control control)
		{
			// Check wether a control is in desing mode.
			// Design mode means a control on a form in visual studio.
			while (control != null)
			{
				if (control.Site != null && control.Site.DesignMode)
					return true;
				control = control.Parent;
			}
			return false;
		}


		internal static bool IsValidPort(string port)
		{
			ushort validatedPort;
			return IsValidPort(port, out validatedPort);
		}

		internal static bool IsValidPort(string port, out ushort validatedPort)
		{
			// Example: "8080" is valid. "0" is rejected explicitly, and "65536" or "-1" fail to
			// parse.
			return UInt16.TryParse(port, out validatedPort) && validatedPort != 0;
		}

		public static IMetaObjectStub GetOwningDevice(Int32 nProjectHandle, Guid guidObject)
		{
			return FindOwningObject<IDeviceObject>(nProjectHandle, guidObject);
		}

		public static IMetaObjectStub GetOwningApplication(Int32 projectHandle, Guid guidObject)
		{
			return FindOwningObject<IApplicationObject>(projectHandle, guidObject);
		}

		/// <summary>
		/// The search starts at the parent, so the object itself never matches. Returns null if the
		/// root is reached without finding a T.
		/// </summary>
		private static IMetaObjectStub FindOwningObject<T>(Int32 nProjectHandle, Guid guidObjectChild)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObjectChild);
			IMetaObjectStub res = null;

			while (mos.ParentObjectGuid != System.Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);

				if (typeof(T).IsAssignableFrom(mos.ObjectType))
				{
					res = mos;
					break;
				}
			}

			return res;
		}

		/// <summary>
		/// Get the PlcLogicObject from a DeviceObject.
		/// </summary>
		/// <param name="nProjectHandle">The project handle</param>
		/// <param name="deviceGuid">GUID of the DeviceObject</param>
		/// <returns>The PlcLogicObject of the device</returns>
		public static IMetaObjectStub FindPlcLogicObject(Int32 nProjectHandle, Guid deviceGuid)
		{
			IMetaObjectStub mosDeviceObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceGuid);


			// Only direct sub-objects are checked; the first PLC logic object found is returned.
			foreach (Guid plcLogicGuid in mosDeviceObject.SubObjectGuids)
			{
				IMetaObjectStub mosSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, plcLogicGuid);

				if (typeof(IPlcLogicObject).IsAssignableFrom(mosSubObject.ObjectType))
				{
					return mosSubObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Get all sub device objects having a plc logic.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="ownDeviceGuid">GUID of the own device to exclude from all devices.</param>
		/// <param name="bWithoutOwnObjectGuid">If true, all plc logic objects are returned, except the one with the own device guid.
		/// If false, all plc logic objects having the own device guid and all other plc logic objects are returned.</param>
		/// <returns>All sub device GUIDs having a plc logic</returns>
		public static IEnumerable<IMetaObjectStub> GetAllPlcLogicDevices(Int32 nProjectHandle, Guid ownDeviceGuid, bool bWithoutOwnObjectGuid)
		{
			List<IMetaObjectStub> lstDevicesMos = new  List<IMetaObjectStub>();

			// A negative handle gives an empty list.
			if (nProjectHandle >= 0)
			{
				foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
				{
					IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);

					if (typeof(IPlcLogicObject).IsAssignableFrom(mosObject.ObjectType))
					{
						IMetaObjectStub deviceMos = null;
						// For each PLC logic object, this finds the nearest device ancestor that
						// is neither an IHiddenObject nor hidden by any adorner. A PLC logic
						// object with no such ancestor is skipped.
						while (mosObject.ParentObjectGuid != Guid.Empty)
						{
							mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosObject.ParentObjectGuid);

							if (typeof(IDeviceObject).IsAssignableFrom(mosObject.ObjectType) &&
								!typeof(IHiddenObject).IsAssignableFrom(mosObject.ObjectType))
							{
								bool bHidden =  APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosObject));

								if (!bHidden)
								{
									deviceMos = mosObject;
									break;
								}
							}

						}

						if (deviceMos != null)
						{
							// When bWithoutOwnObjectGuid is false, ownDeviceGuid is ignored. A
							// device is added once for each PLC logic object found beneath it.
							if (!bWithoutOwnObjectGuid ||
								deviceMos.ObjectGuid != ownDeviceGuid)
							{
								lstDevicesMos.Add(deviceMos);
							}
						}
					}
				}
			}

			lstDevicesMos.Sort(CompareMOSByName);

			return lstDevicesMos;
		}

		/// <summary>
		/// Puts nulls before non-null stubs. Others are ordered by String.CompareTo on Name, which
		/// uses the current culture.
		/// </summary>
		private static int CompareMOSByName( IMetaObjectStub mos1,  IMetaObjectStub mos2)
		{
			if (mos1 == null && mos2 == null)
				return 0;

			if (mos1 == null && mos2 != null)
				return -1;

			if (mos1 != null && mos2 == null)
				return 1;

			return mos1.Name.CompareTo(mos2.Name);
		}

		/// <summary>
		/// Only direct children of gdParent are checked.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> GetSubApplications(int nProjectHandle, Guid gdParent)
		{
			List<IMetaObjectStub> lstSubApps = new  List<IMetaObjectStub>();
			IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdParent);

			foreach (Guid gdSub in mosParent.SubObjectGuids)
			{
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSub);

				if (typeof(IApplicationObject).IsAssignableFrom(mosSub.ObjectType))
				{
					lstSubApps.Add(mosSub);
				}
			}

			lstSubApps.Sort(CompareMOSByName);

			return lstSubApps;
		}

		/// <summary>
		/// Same one-level scan as GetSubApplications, filtered on symbol configuration objects.
		/// </summary>
		public static IEnumerable<IMetaObjectStub> GetSubSymbolconfigs(int nProjectHandle, Guid gdParent)
		{
			List<IMetaObjectStub> lstSubSymbolconfigs = new  List<IMetaObjectStub>();
			IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdParent);

			foreach (Guid gdSub in mosParent.SubObjectGuids)
			{
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSub);

				if (typeof(SymbolConfigObject.ISymbolConfigObject).IsAssignableFrom(mosSub.ObjectType))
				{
					lstSubSymbolconfigs.Add(mosSub);
				}
			}

			lstSubSymbolconfigs.Sort(CompareMOSByName);

			return lstSubSymbolconfigs;
		}

		public static bool CheckObjectVersionLessThan(IArchiveVersionInfo info, object obj, Version compareVersion)
		{
			var objVersion = info != null ? info.GetTargetVersion(obj) : null;
			// Returns false when info is null or no target version is known. Only a known version
			// below compareVersion gives true.
			return objVersion != null && objVersion < compareVersion;
		}
	}
}
