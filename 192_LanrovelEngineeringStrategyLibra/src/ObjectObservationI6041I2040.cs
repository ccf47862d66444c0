/*
 * Handles two observed parameters on one device. Changes of 0x6041 are decoded into the
 * controller, STO and drive fault states of Axis0, and changes of 0x2040 into a write protection
 * state. Each change is decoded once and reported straight to the matching Unity-injected
 * notification services. Between calls the class keeps no state except its injected properties and
 * Device.
 */
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.StrategyLibrary
{
  [StrategyComponent]
  public class ObjectObservationI6041I2040 : IParameterObservation, IDeviceStrategy
  {
    [Dependency]
    public IControllerStateNotification ControllerStateNotification { get; set; }

    [Dependency]
    public ISTOStateNotification STOStateNotification { get; set; }

    [Dependency]
    public IWriteAccessProtectionNotification WriteAccessProtectionNotification { get; set; }

    [Dependency]
    public IDriveFaultNotification DriveFaultNotification { get; set; }

    public IDevice Device { get; set; }

    public ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        // 0x6041:0 and 0x2040
        return new List<ParameterId>() { new IndexId(0x6041, 0), new IndexId(0x2040, 0) };
      }
    }

    public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {
      // Non-IndexId identifiers return without a notification.
      var parameter = parameterId as IndexId;

      if (parameter == null)
      {
        return;
      }

      // Only the index is compared, so any subindex of 0x6041 or 0x2040 reaches its branch.
      if (0x6041 == parameter.Index)
      {
        ControllerState controllerState;
        // Bit 2 (mask 0x4) selects the controller state, e.g. 0x0027 gives SwitchedOn and 0x0023
        // gives SwitchedOff. A null device value converts to 0 and gives SwitchedOff.
        if ((Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 0x4) == 0x4)
        {
          controllerState = ControllerState.SwitchedOn;
        }
        else
        {
          controllerState = ControllerState.SwitchedOff;
        }

        ControllerStateNotification.NotifyControllerStateChanged(Device, controllerState);
        // The controller state is reported first, then STO and drive fault, all from the same raw
        // value and for Axis0.
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
      }
      else if (0x2040 == parameter.Index)
      {
        // Stays None unless one of the two low bits is set.
        var protectionState = WriteProtectionState.None;
        var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
        // Bit 0 is tested first, so it wins over bit 1: 0x3 gives administrator protection, 0x2
        // gives customer protection, and 0x4 gives None.
        if ((bytes & 0x1) == 0x1)
        {
          protectionState = WriteProtectionState.ProtectedViaAdministratorPassword;
        }
        else if ((bytes & 0x2) == 0x2)
        {
          protectionState = WriteProtectionState.ProtectedViaCustomerPassword;
        }
        
        WriteAccessProtectionNotification.NotifyWriteProtectionStateChanged(Device, protectionState);
      }
    }

    private static STOState GetSTOState(IParameterValue parameterValue)
    {
      // Converting before the verification check means an unconvertible value throws even when it
      // is unverified.
      var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

      // An unverified value always gives NotTriggered.
      if (!parameterValue.IsVerified)
      {
        return STOState.NotTriggered;
      }

      // Bit 15 (mask 0x8000) clear gives ForceTriggered, e.g. a verified 0x0027 gives
      // ForceTriggered and 0x8027 gives NotTriggered.
      if ((bytes & 0x8000) == 0)
      {
        return STOState.ForceTriggered;
      }
        
      return STOState.NotTriggered;
    }

    private static DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
    {
      var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

      // Bit 3 (mask 0x8) clear gives FaultActive, e.g. 0x0027 gives FaultActive and 0x0008 gives
      // NoFault.
      if ((bytes & 0x8) == 0)
      {
        return DriveFaultState.FaultActive;
      }

      return DriveFaultState.NoFault;
    }
  }
}
