/*
 * Writes an edited device object back into the project only when its host parameters differ from
 * the stored device. CommitOnChange calls the device-level CheckChanged, which pairs connectors by
 * position and passes each host parameter pair to the element-level CheckChanged, which recurses
 * into sub-elements. Only on a difference is the stored object opened for modification and
 * replaced, then handed to SetObject with a flag saying whether the replacement threw.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	internal static partial class DeviceObjectHelper
	{
		public static void CommitOnChange(IDeviceObject oldDevice, IDeviceObject newDevice)
		{
			bool bOk = true;
			IMetaObject metaObject = null;
			try
			{
				bool bChanged = CheckChanged(oldDevice, newDevice);
				if (bChanged)
				{
					// The stored object is found by the old device's project handle and GUID, so
					// newDevice is expected to be an edited copy of that same object.
					metaObject = APEnvironment.ObjectMgr.GetObjectToModify(oldDevice.MetaObject.ProjectHandle, oldDevice.MetaObject.ObjectGuid);
					if (metaObject != null)
						(metaObject as IMetaObject2).ReplaceObject(newDevice);
				}
			}
			catch
			{
				bOk = false;
			}
			finally
			{
				// Runs even when ReplaceObject threw, so an object still marked for modification
				// is handed back; bOk tells SetObject whether the replacement succeeded.
				if (metaObject != null && metaObject.IsToModify)
					APEnvironment.ObjectMgr.SetObject(metaObject, bOk, null);
			}
		}

		public static bool CheckChanged(IDeviceObject oldDevice, IDeviceObject newDevice)
		{
			bool bRet = false;
			try
			{
				// Connectors are matched by index and only their host parameters are compared; if
				// newDevice has fewer connectors, the indexer throws and the catch reports a
				// change.
				for (int i = 0; i < oldDevice.Connectors.Count; i++)
				{
					IConnector oldConn = oldDevice.Connectors[i];
					IConnector newConn = newDevice.Connectors[i];
					if (oldConn.HostParameterSet.Count == newConn.HostParameterSet.Count)
					{
						for (int iDe = 0; iDe < oldConn.HostParameterSet.Count; iDe++)
						{
							IDataElement deOld = oldConn.HostParameterSet[iDe];
							IDataElement deNew = newConn.HostParameterSet[iDe];
							if (CheckChanged(deOld, deNew))
							{
								bRet = true;
								// Leaves only the parameter loop; the connector loop goes on, but
								// the result stays true.
								break;
							}
						}
					}
					else
					{
						bRet = true;
						break;
					}
				}
			}
			catch
			{
				// Any failure while comparing counts as a change, so CommitOnChange then attempts
				// the write.
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// A parameter counts as changed when its value or any of its sub-elements' values differ.
		/// </summary>
		public static bool CheckChanged(IDataElement oldElement, IDataElement newElement)
		{
			if (oldElement.Value != newElement.Value || oldElement.HasSubElements != newElement.HasSubElements)
				return true;
			if (!oldElement.HasSubElements)
				return false;
			if (oldElement.SubElements.Count != newElement.SubElements.Count)
				return true;
			for (int i = 0; i < oldElement.SubElements.Count; i++)
			{
				if (CheckChanged(oldElement.SubElements[i], newElement.SubElements[i]))
					return true;
			}
			return false;
		}
	}
}
