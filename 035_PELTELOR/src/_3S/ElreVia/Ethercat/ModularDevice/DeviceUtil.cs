/*
 * Turns a device's sub-object GUIDs into readable device objects. Any GUID that is not a device,
 * fails the property check, or cannot be read is dropped, so the list can be shorter than the GUID
 * list or empty. The GUID overload runs the check and then calls the stub overload.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	internal static class DeviceUtil
	{
		internal static List<IDeviceObject> FindChildDevices(IDeviceObject device)
		{
			List<IDeviceObject> res = new List<IDeviceObject>();
			foreach (Guid subObjectGuid in device.MetaObject.SubObjectGuids)
			{
				IDeviceObject slave = GetDevice(device.MetaObject.ProjectHandle, subObjectGuid);
				if (slave != null)
				{
					res.Add(slave);
				}
			}
			return res;
		}

		public static IDeviceObject GetDevice(int projectHandle, Guid guid)
		{
			IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
			if (typeof(IDeviceObject).IsAssignableFrom(meta.ObjectType))
			{
				bool blnRet = true;
				// blnRet starts as true and is passed by reference, and the device is loaded only
				// if CheckDeviceProperties leaves it true.
				ETCHelper.CheckDeviceProperties(meta, ref blnRet, 65);
				if (blnRet)
				{
					return GetDevice(meta);
				}
			}
			return null;
		}

		public static IDeviceObject GetDevice(IMetaObjectStub mos)
		{
			if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				if (mo != null && mo.Object is IDeviceObject)
				{
					return mo.Object as IDeviceObject;
				}
			}
			return null;
		}
	}
}
