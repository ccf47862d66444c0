/*
 * Extends the 0x1018:2, 0x6041 and 0x5810:1 observation strategy with parameter 0x2040, whose
 * value is decoded into a write protection state and reported through the injected
 * IWriteAccessProtectionNotification. The base class processes each change first and has no branch
 * for 0x2040, so this class acts only on 0x2040.
 */
using Lanrovel.Engineering.Device.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.StrategyLibrary
{
  [StrategyComponent]
  public class ObjectObservationI1018Sub2I6041I5810Sub1I2040 : ObjectObservationI1018Sub2I6041I5810Sub1
  {
    [Dependency]
    public IWriteAccessProtectionNotification WriteAccessProtectionNotification { get; set; }

    public override ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        // 0x1018:2, 0x6041:0, 0x5810:1 and 0x2040
        var paramsToObserve = new List<ParameterId>(base.ParametersToObserve);
        // Appended to a copy of the base list, so the three base entries keep their order and come
        // first.
        paramsToObserve.Add(new IndexId(0x2040, 0));
        return paramsToObserve;
      }
    }

    public override void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {
      // Runs first for every change, including 0x2040, which the base ignores.
      base.NotifyObservedValueChanged(parameterId, parameterValue);

      var parameter = parameterId as IndexId;

      if (parameter == null)
      {
        return;
      }

      if (0x2040 == parameter.Index)
      {
        var protectionState = WriteProtectionState.None;
        var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
        // Bit 0 takes precedence over bit 1: 0x3 gives administrator protection, 0x2 gives
        // customer protection, and 0 gives None.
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
  }
}
