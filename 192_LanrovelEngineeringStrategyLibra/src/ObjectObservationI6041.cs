/*
 * Reports the STO and drive fault states of Axis0 from each change of the state word 0x6041, using
 * two static helpers that decode the raw value. Other indexes and non-IndexId identifiers are
 * ignored. The two notification services are injected by Unity as properties and must be set
 * before a change arrives.
 */
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.StrategyLibrary
{
  /// <summary>
  /// This strategy observes the device state word 0x6041 and notifies the STO and
  ///  drive fault states.
  /// </summary>
  [StrategyComponent]
  public class ObjectObservationI6041 : IParameterObservation, IDeviceStrategy
  {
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
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState(){ State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
      }
    }

    private static STOState GetSTOState(IParameterValue parameterValue)
    {
      // Converting first means a value that can't become a UInt16 throws even if it is unverified.
      var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

      // An unverified value always gives NotTriggered, whatever its bits.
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
      // FaultActive and 0x0008 gives NoFault. A null device value converts to 0 and so gives
      // FaultActive.
      if ((bytes & 0x8) == 0)
      {
        return DriveFaultState.FaultActive;
      }

      return DriveFaultState.NoFault;
    }
  }
}
