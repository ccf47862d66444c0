/*
 * Looks up the target settings of a device and reads from them whether text lists are supported by
 * that device. Each constructor turns its argument into a device identification: one takes it
 * directly, while the device-object and stub constructors prefer the non-simulation identification
 * when the device implements IDeviceObject5. Initialize then fetches the settings once into _ts,
 * and SupportedByPlc reads a boolean from them through the setting registered in
 * LocalTargetSettings.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.TextList
{
  class Targetsettings
  {
    private ITargetSettings _ts;

    public Targetsettings(IDeviceIdentification devIdent)
    {
      if (devIdent == null)
        throw new ArgumentNullException("devIdent");

      Initialize(devIdent);
    }

    public Targetsettings (IDeviceObject devObject)
    {
      if (devObject == null)
        throw new ArgumentNullException("devObject");

      // Devices implementing IDeviceObject5 supply DeviceIdentificationNoSimulation; any other
      // device falls back to its plain DeviceIdentification.
      IDeviceObject5 devObj5 = devObject as IDeviceObject5;
      if (devObj5 != null)
        Initialize(devObj5.DeviceIdentificationNoSimulation);
      else
        Initialize(devObject.DeviceIdentification);
    }

    public Targetsettings(IMetaObjectStub mosDevice)
    {
      if (mosDevice == null)
        throw new ArgumentNullException("mosDevice");
      // Stubs of a non-device type are rejected here, so the asserts in GetDeviceIdentification
      // hold on this path.
      if (false == typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType))
        throw new ArgumentException("No device object passed", "mosDevice");

      Initialize(GetDeviceIdentification(mosDevice));
    }

    public bool
      SupportedByPlc
    {
      // Reads the "textlist\supportedbydevice" setting from the settings resolved by whichever
      // constructor ran.
      get { return LocalTargetSettings.SupportedByDevice.GetBoolValue(_ts); }
    }

    private void Initialize (IDeviceIdentification devIdent)
    {
      Debug.Assert(null != devIdent, "devIdent != null");

      _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
    }

    private static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mosDevice)
    {
      Debug.Assert(null != mosDevice, "mosDevice != null");
      Debug.Assert(typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType), "typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType)");

      IDeviceProperty property;

      // The first IDeviceProperty among the stub's properties supplies the identification without
      // loading the object; the device object is read only when no such property exists.
      foreach (IObjectProperty objectProperty in mosDevice.Properties)
      {
        if (null == (property = objectProperty as IDeviceProperty))
          continue;

        return property.DeviceIdentification;
      }

      IDeviceObject device = (IDeviceObject)(APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid)).Object;
      Debug.Assert(null != device);

      IDeviceObject5 device5 = device as IDeviceObject5;
      if (null != device5)
        return device5.DeviceIdentificationNoSimulation;

      return device.DeviceIdentification;
    }
  } // class Targetsettings

  [TypeGuid("{58711543-F0E2-47CD-9C8E-BB46EE154C6D}")]
  internal class LocalTargetSettings : ITargetSettingsUser
  {
    /// <summary>
    /// Each access asks the provider for the setting again by its path; nothing is cached here.
    /// </summary>
    internal static IRegisteredTargetSetting SupportedByDevice
    {
      get { return APEnvironment.TargetSettingsProvider.GetSetting("textlist\\supportedbydevice"); }
    }

    internal static IRegisteredTargetSetting RuntimeVersion
    {
      get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
    }
  } // class LocalTargetSettings
}
