/*
 * Finds the target settings of a device object and answers from them whether the device supports
 * data sources. The constructor accepts only a stub of a device object, takes its identification
 * from a device property when the stub has one, else from the device object loaded through the
 * object manager, and resolves the target settings once.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>The target settings of a device, as far as the symbolic provider asks them.</summary>
	internal class Targetsettings
	{
		private readonly ITargetSettings _ts;

		public Targetsettings(IMetaObjectStub mosDevice)
		{
			if (mosDevice == null)
				throw new ArgumentNullException("mosDevice");
			if (!typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType))
				throw new ArgumentException("No device object passed", "mosDevice");
			_ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(GetDeviceIdentification(mosDevice));
		}

		/// <summary>The device takes data sources, so its variables can be read symbolically.</summary>
		public bool SupportsSymbolicDriver
		{
			get
			{
				IRegisteredTargetSetting setting = APEnvironment.TargetSettingsProvider.GetSetting("datasources\\supportedbydevice");
				return setting != null && setting.GetBoolValue(_ts);
			}
		}

		private static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mosDevice)
		{
			foreach (IObjectProperty prop in mosDevice.Properties)
			{
				IDeviceProperty devprop = prop as IDeviceProperty;
				if (devprop != null)
					return devprop.DeviceIdentification;
			}
			// Reached only when no property of the stub is a device property; the cast relies on
			// the type check the constructor makes before calling this method.
			return ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object).DeviceIdentification;
		}
	}
}
