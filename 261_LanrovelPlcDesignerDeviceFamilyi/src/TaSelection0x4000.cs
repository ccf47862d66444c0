using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.DeviceObject;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Plugin
{
  /// <summary>
  /// Written from its callers (the plug-in's compile, login, object-added and LXD default handlers; no part holds it): the
  /// technology application (TA) selection of an i9xx soft PLC, its object 0x4000 in the PLC's engineering (LES) device.
  /// A selection at or above the LES adapter's first PTA number selects a programmable TA (PTA).
  /// </summary>
  internal static class TaSelection0x4000
  {
    internal const ushort TaSelectionIndex = 0x4000;
    internal const byte TaSelectionSubIndex = 0;

    internal enum ResultIsPTA
    {
      /// <summary>The PLC, its LES device or its 0x4000 value is not to be had.</summary>
      NotAvailable,
      NoPTA,
      PTA
    }

    internal static uint GetTASelectionFrom0x4000(Guid applicationGuid)
    {
      return ReadSelection(GetLesDevice(APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid))) ?? 0;
    }

    internal static ResultIsPTA CheckIfPTA(Guid applicationGuid)
    {
      uint? selection = ReadSelection(GetLesDevice(APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid)));
      if (selection == null)
      {
        return ResultIsPTA.NotAvailable;
      }

      return selection.Value >= APEnvironment.LanrovelLesAdapter.TaIdentification.TaFirstPtaNumber ? ResultIsPTA.PTA : ResultIsPTA.NoPTA;
    }

    /// <summary>A PLC that supports the TA selection must use a PTA to be compiled: otherwise the compile is told so.</summary>
    internal static void OnCompile_CheckIfPTA(Guid applicationGuid)
    {
      IDeviceObject deviceObjectPlc = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationGuid);
      if (deviceObjectPlc == null
          || !APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObjectPlc.MetaObject.ObjectGuid).SupportOfTaSelection)
      {
        return;
      }

      if (CheckIfPTA(applicationGuid) == ResultIsPTA.NoPTA)
      {
        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.NoPTA, deviceObjectPlc.MetaObject.Name));
      }
    }

    /// <summary>An i9xx soft PLC added to the project that supports the TA selection is set to the first PTA.</summary>
    internal static void TryToSetToPTA(IDeviceObject deviceObject)
    {
      if (deviceObject == null
          || !APEnvironment.LanrovelI9xx.IsI9xxProgrammableDevice(deviceObject)
          || !APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObject.MetaObject.ObjectGuid).SupportOfTaSelection)
      {
        return;
      }

      ILesDevice lesDevice = GetLesDevice(deviceObject);
      IParameter parameter = GetParameter(lesDevice);
      uint firstPta = APEnvironment.LanrovelLesAdapter.TaIdentification.TaFirstPtaNumber;
      if (parameter != null && (ReadSelection(lesDevice) ?? 0) < firstPta)
      {
        lesDevice.SetNewParameterValue(parameter, firstPta, lesDevice.ActiveSelectableParameterSet);
      }
    }

    private static ILesDevice GetLesDevice(IDeviceObject deviceObjectPlc)
    {
      return deviceObjectPlc == null ? null : APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceObjectPlc.MetaObject.ObjectGuid);
    }

    private static IParameter GetParameter(ILesDevice lesDevice)
    {
      IDevice device = lesDevice?.GetDeviceFromLes();
      IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
      return device == null || parameterManager == null ? null : parameterManager.GetParameter(device, new IndexId(TaSelectionIndex, TaSelectionSubIndex));
    }

    private static uint? ReadSelection(ILesDevice lesDevice)
    {
      IParameter parameter = GetParameter(lesDevice);
      if (parameter == null)
      {
        return null;
      }

      IParameterResult result = SystemManager.GetService<IParameterManager>().Read(parameter, ParameterValueDataSource.Offline);
      if (result == null || result.HasError || result.ParameterValue?.Value == null)
      {
        return null;
      }

      return Convert.ToUInt32(result.ParameterValue.Value, CultureInfo.InvariantCulture);
    }
  }
}
