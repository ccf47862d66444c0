/*
 * Reads recipe-related target settings for one device. Each constructor reduces its argument to an
 * IDeviceIdentification, preferring the identification without simulation when the device object
 * offers it. Initialize then fetches that device's ITargetSettings once, and the properties read
 * individual values from it through the LocalTargetSettings keys.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.RecipeManObject
{
	internal class Targetsettings
	{
		/// <summary>
		/// Initialize assigns this once during construction, and every property reads from it.
		/// </summary>
		private ITargetSettings _ts;
		public bool SupportedByPlc
		{
			get
			{
				return LocalTargetSettings.SupportedByPlc.GetBoolValue(_ts);
			}
		}
		public ICodegenerator Codegenerator
		{
			get
			{
				// Creates and sets up a new code generator on each access. Returns null when the
				// target names none.
				string stringValue = LocalTargetSettings.CodegeneratorGuid.GetStringValue(_ts);
				if (string.IsNullOrEmpty(stringValue))
				{
					return null;
				}
				ICodegenerator codegenerator = APEnvironment.CreateCodegenerator(new Guid(stringValue));
				codegenerator.Setup(_ts);
				return codegenerator;
			}
		}
		public bool CycleIndependentMonitoringSupported
		{
			get
			{
				return LocalTargetSettings.CycleIndependentMonitoringSupported.GetBoolValue(_ts);
			}
		}
		public Targetsettings(IDeviceIdentification devIdent)
		{
			if (devIdent == null)
			{
				throw new ArgumentNullException("devIdent");
			}
			Initialize(devIdent);
		}
		public Targetsettings(IDeviceObject devObject)
		{
			if (devObject == null)
			{
				throw new ArgumentNullException("devObject");
			}
			// IDeviceObject5 is asked for DeviceIdentificationNoSimulation first; other device
			// objects fall back to DeviceIdentification.
			IDeviceObject5 deviceObject = devObject as IDeviceObject5;
			if (deviceObject != null)
			{
				Initialize(deviceObject.DeviceIdentificationNoSimulation);
				return;
			}
			Initialize(devObject.DeviceIdentification);
		}
		public Targetsettings(IMetaObjectStub mosDevice)
		{
			if (mosDevice == null)
			{
				throw new ArgumentNullException("mosDevice");
			}
			if (!typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType))
			{
				throw new ArgumentException("No device object passed", "mosDevice");
			}
			Initialize(Targetsettings.GetDeviceIdentification(mosDevice));
		}
		private void Initialize(IDeviceIdentification devIdent)
		{
			Debug.Assert(devIdent != null, "devIdent != null");
			this._ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
		}
		private static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mosDevice)
		{
			Debug.Assert(mosDevice != null, "mosDevice != null");
			Debug.Assert(typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType), "typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType)");
			// The first property that implements IDeviceProperty supplies the identification
			// without loading the object. Only when none is found is the device object read from
			// the object manager.
			foreach (IObjectProperty current in mosDevice.Properties)
			{
				IDeviceProperty deviceProperty = current as IDeviceProperty;
				if (deviceProperty != null)
				{
					return deviceProperty.DeviceIdentification;
				}
			}
			IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
			Debug.Assert(deviceObject != null);
			IDeviceObject5 deviceObject2 = deviceObject as IDeviceObject5;
			if (deviceObject2 != null)
			{
				return deviceObject2.DeviceIdentificationNoSimulation;
			}
			return deviceObject.DeviceIdentification;
		}
	}
}
