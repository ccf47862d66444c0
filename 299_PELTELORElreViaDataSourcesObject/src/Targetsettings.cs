/*
 * Finds the target settings for one device when constructed, and answers from them whether the
 * device supports data sources. The constructor checks that the stub is a device, works out its
 * device identification, and caches the settings found for it, so SupportedByDevice reads only the
 * cache.
 */
using System;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Caches TargetSettings for a Device
	/// </summary>
	internal class Targetsettings
	{
		#region Fields

		ITargetSettings _ts = null;

		#endregion

		public Targetsettings(IMetaObjectStub mosDevice)
		{
			if (mosDevice == null)
				throw new System.ArgumentNullException("mosDevice");
			if(!(typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType)))
				throw new ArgumentException("No device object passed", "mosDevice");
			Initialize(GetDeviceIdentification(mosDevice));
		}

		#region Methods
		private void Initialize(IDeviceIdentification devIdent)
		{
			_ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
		}
		#endregion

		public bool SupportedByDevice
		{
		    get
		    {
			    bool bSupported = LocalTargetSettings.DatasourcesSupportedByDevice.GetBoolValue(_ts);
			    if (bSupported)
				    return true;

			    // An explicit datasources setting that is false wins over the dataserver fallbacks
			    // below, which apply only when the setting is absent.
			    bool bHasSup = false;
			    ITargetSettings2 ts2 = _ts as ITargetSettings2;
			    if (ts2 != null)
				    bHasSup = ts2.HasSetting("datasources\\supportedbydevice");

			    if (bHasSup)
				    return false;

			    if (LocalTargetSettings.DataserverSupportedByDevice.GetBoolValue(_ts))
				    return true;

			    IRegisteredTargetSetting dsp = LocalTargetSettings.DataserverProtocolSupportedByDevice;
			    if (dsp != null)
				    if (!string.IsNullOrEmpty(dsp.GetStringValue(_ts)))
					    return true;
				return false;
		    }
		}

		private static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mosDevice)
		{
			// A device property on the stub gives the identification without reading the whole
			// object.
			foreach (IObjectProperty prop in mosDevice.Properties)
			{
				IDeviceProperty devprop = prop as IDeviceProperty;
				if (devprop != null)
					return devprop.DeviceIdentification;
			}

			IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
			IDeviceObject5 device5 = device as IDeviceObject5;
			// Prefers the identification without simulation when the device offers it.
			if (device5 != null)
				return device5.DeviceIdentificationNoSimulation;

			return device.DeviceIdentification;
		}
	}
}
