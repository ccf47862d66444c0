/*
 * Decodes each change of state word 0x6041 into the controller, STO and drive fault states of
 * Axis0 and reports them, in that order, through three Unity-injected notification services. Other
 * indexes and non-IndexId identifiers produce no notification. Beyond its injected properties and
 * Device, the class keeps no state between calls.
 */
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.StrategyLibrary
{
  [StrategyComponent]
  public class ObjectObservationI6041WithCtrlState : IParameterObservation, IDeviceStrategy
  {
    [Dependency]
    public IControllerStateNotification ControllerStateNotification { get; set; }

    [Dependency]
    public ISTOStateNotification STOStateNotification { get; set; }

    [Dependency]
    public IDriveFaultNotification DriveFaultNotification { get; set; }

    public IDevice Device { get; set; }

    public ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        // 0x6041:0
        return new List<ParameterId>() { new IndexId(0x6041, 0) };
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

      // Only the index is compared, so any subindex of 0x6041 is handled.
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
        // Both helpers decode the same raw value again, and their results are reported for Axis0.
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
      }
    }

    private static STOState GetSTOState(IParameterValue parameterValue)
    {
      // Converting before the verification check means a value that can't become a UInt16 throws
      // even when it is unverified.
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

      // Bit 3 (mask 0x8) clear gives FaultActive and set gives NoFault, e.g. 0x0027 gives
      // FaultActive and 0x0008 gives NoFault.
      if ((bytes & 0x8) == 0)
      {
        return DriveFaultState.FaultActive;
      }

      return DriveFaultState.NoFault;
    }
  }
}
