/*
 * Filters the device catalogue: returning true means this factory decided, and bDoNotShowDevice
 * says whether to hide the entry; false leaves the description to other factories.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	[TypeGuid("{7FB31D74-8A17-418b-AC95-31C260F03044}")]
	public class EL6900LogicalDeviceFactory : IDeviceCatalogueFactory
	{
		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
		{
			bDoNotShowDevice = false;

			// Exclude EtherCAT slaves that were filtered out of the slave list
			if (devdesc.DeviceIdentification.Type == 65
				&& !DevDescFilter.EthercatSlavesHashes.Contains(devdesc.GetHashCode()))
			{
				// Type 65 descriptions removed by DevDescFilter, such as short-revision
				// duplicates, are hidden.
				bDoNotShowDevice = true;
				return true;
			}

			// Show only TwinSAFE devices
			if (mos != null && typeof(ILogicalObject).IsAssignableFrom(mos.ObjectType))
			{
				IMetaObjectStub mosContainer = ETCNotification.GetMosEL6900(mos.ProjectHandle, mos.ObjectGuid);
				if (mosContainer != null)
				{
					IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mosContainer.ObjectGuid).Object as IDeviceObject;

					// For a logical object, the container device's connectors are checked, and the
					// first connector of module type 1067 decides the result.
					foreach (IConnector con in devObj.Connectors)
					{
						if (con.ModuleType == 1067)
						{
							// Ids are lowercased first, so twinsafe or fsoe matches in any letter
							// case.
							if (devdesc.DeviceIdentification.Id.ToLowerInvariant().Contains("twinsafe") || devdesc.DeviceIdentification.Id.ToLowerInvariant().Contains("fsoe"))
							{
								return true;
							}
							else
							{
								bDoNotShowDevice = true;
								return true;
							}
						}
					}
				}
			}
			return false;
		}
	}
}
