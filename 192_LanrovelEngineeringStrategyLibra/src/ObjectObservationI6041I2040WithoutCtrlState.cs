/*
 * Decodes changes of state word 0x6041 into the STO and drive fault states of Axis0, and changes
 * of 0x2040 into a write protection state, reporting each through Unity-injected notification
 * services. No controller state is derived from 0x6041 here. Non-IndexId identifiers and other
 * indexes produce no notification.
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
  public class ObjectObservationI6041I2040WithoutCtrlState : IParameterObservation, IDeviceStrategy
  {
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
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
      }
      else if (0x2040 == parameter.Index)
      {
        var protectionState = WriteProtectionState.None;
        var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
        // Bit 0 is tested first and wins over bit 1: 0x3 gives administrator protection, 0x2 gives
        // customer protection, and 0 gives None. A null device value converts to 0 and gives None.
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
      // Converting before the verification check means a value that can't become a UInt16 throws
      // even when it is unverified.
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
      // FaultActive and 0x0008 gives NoFault.
      if ((bytes & 0x8) == 0)
      {
        return DriveFaultState.FaultActive;
      }

      return DriveFaultState.NoFault;
    }
  }
}
