/*
 * Reports STO and drive fault states for two axes of one device. Changes of 0x6041 map to
 * NetworkCAN1Axis1 and changes of 0x6841 to NetworkCAN1Axis2, and both are decoded by the same two
 * helpers. The notification services are injected by Unity as properties, and only the STO and
 * drive fault services are called.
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
  public class ObjectObservationI6041I6841 : IParameterObservation, IDeviceStrategy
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
        // 0x6041:0 and 0x6841:0
        return new List<ParameterId>() { new IndexId(0x6041, 0), new IndexId(0x6841, 0) };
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

      // Only the index is compared, so any subindex of 0x6041 counts as the first axis.
      if (0x6041 == parameter.Index)
      {
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.NetworkCAN1Axis1 });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.NetworkCAN1Axis1 });
      }

      // A separate if rather than else-if; since an index can't equal both values, at most one
      // branch runs per call.
      if (0x6841 == parameter.Index)
      {
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.NetworkCAN1Axis2});
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.NetworkCAN1Axis2 });
      }
    }

    private STOState GetSTOState(IParameterValue parameterValue)
    {
      // Converting before the verification check means a value that can't become a UInt16 throws
      // even when it is unverified.
      var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

      // An unverified value gives NotTriggered for either axis.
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

    private DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
    {
      var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

      // Bit 3 (mask 0x8) clear gives FaultActive and set gives NoFault, e.g. 0x0027 gives
      // FaultActive and 0x0008 gives NoFault. A null device value converts to 0 and gives
      // FaultActive.
      if ((bytes & 0x8) == 0)
      {
        return DriveFaultState.FaultActive;
      }

      return DriveFaultState.NoFault;
    }
  }
}
