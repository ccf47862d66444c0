/*
 * Decodes two device objects into state notifications for Device: changes of index 0x6041 yield
 * controller-state, STO-state and drive-fault notifications for the first axis, and changes of
 * index 0x2040 yield a write-protection notification. ParametersToObserve lists both objects at
 * subindex 0, while NotifyObservedValueChanged dispatches on the index alone. Each result goes to
 * its own injected service, so a service left null throws a NullReferenceException when its
 * notification is sent.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
  public class ObjectObservationI6041I2040 : IParameterObservation
  {
    [Dependency]
    public IControllerState ControllerStateNotification { get; set; }

    [Dependency]
    public ISTOState STOStateNotification { get; set; }

    [Dependency]
    public IWriteAccessProtectionManager WriteAccessProtectionNotification { get; set; }

    [Dependency]
    public IDriveFaultState DriveFaultNotification { get; set; }

    public IDevice Device { get; set; }

    public ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        return new List<ParameterId> { new IndexId(0x6041, 0) { },
                                       new IndexId(0x2040, 0) { } };
      }
    }

    public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {

      var id = parameterId as IndexId;

      // Identifiers that are not IndexId, or whose index matches neither branch, produce no
      // notification.
      if (null == id)
      {
        return;
      }

      if (0x6041 == id.Index)
      {
        // 24641
        var controllerState = ((System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 4) == 4) ? ControllerState.Inhibit : ControllerState.Enabled;
        // The controller state computed above uses bit 2 (mask 4): set gives Inhibit and clear
        // gives Enabled, e.g. 0x0004 gives Inhibit and 0x0000 gives Enabled; IsVerified plays no
        // part in it.
        ControllerStateNotification.NotifyControllerStateChanged(Device, controllerState);

        // The same value is decoded again by the STO and drive-fault helpers, each of which
        // converts it separately.
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.First });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.First });
      }
      else if (0x2040 == id.Index)
      {
        // 8256

        WriteProtectionState prots = WriteProtectionState.Unlocked;
        var deviceValue = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

        // Bit 0 takes precedence over bit 1: 0x1 and 0x3 give PermanentlyLocked, 0x2 gives Locked,
        // and 0x0 or a value with only higher bits set stays Unlocked.
        if ((deviceValue & 0x1) == 0x1)
        {
          prots = WriteProtectionState.PermanentlyLocked;
        }
        else if ((deviceValue & 0x2) == 0x2)
        {
          prots = WriteProtectionState.Locked;
        }
        // The notification is sent on every 0x2040 change, Unlocked included.
        WriteAccessProtectionNotification.NotifyWriteProtectionStateChanged(Device, prots);
      }
    }

    private static STOState GetSTOState(IParameterValue parameterValue)
    {
      var deviceValue = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
      // An unverified value reports Released whatever its bits; an unconvertible value has already
      // thrown on the line above.
      if (!parameterValue.IsVerified)
      {
        return STOState.Released;
      }

      // Bit 15 (mask 0x8000) clear gives Inhibit, set gives Released.
      return ((deviceValue & 32768) == 0) ? STOState.Inhibit : STOState.Released;
    }

    private static DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
    {
      var deviceValue = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
      // Bit 3 (mask 8) set gives Active, clear gives Inactive, regardless of IsVerified.
      return ((deviceValue & 8) == 0) ? DriveFaultState.Inactive : DriveFaultState.Active;
    }
  }
}
