/*
 * Turns changes of object 0x6041 into STO-state and drive-fault notifications for the first axis
 * of Device. ParametersToObserve announces that single object, and when NotifyObservedValueChanged
 * receives it, the value is decoded by two static helpers and each result is passed to its
 * injected notification service.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
  public class ObjectObservationI6041 : IParameterObservation
  {
    [Dependency]
    public ISTOState STOStateNotification { get; set; }

    [Dependency]
    public IDriveFaultState DriveFaultNotification { get; set; }

    public IDevice Device { get; set; }

    public ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        // A new list is built on every read, so a caller changing it does not affect later reads.
        return new List<ParameterId> { new IndexId(0x6041, 0) { } };
      }
    }

    public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {

      var id = parameterId as IndexId;

      // Identifiers that are not IndexId are ignored, and IndexId values with another index fall
      // through without any notification; the subindex is never checked.
      if (null == id)
      {
        return;
      }

      if (0x6041 == id.Index)
      {
        //24641

        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.First });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.First });
      }
    }

    private static STOState GetSTOState(IParameterValue parameterValue)
    {
      var deviceValue = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
      // An unverified value reports Released whatever its bits, but the conversion above runs
      // first, so a value that cannot become a ushort throws even then.
      if (!parameterValue.IsVerified)
      {
        return STOState.Released;
      }

      // Bit 15 (mask 0x8000) clear gives Inhibit and set gives Released; e.g. 0x8000 gives
      // Released and 0x7FFF gives Inhibit.
      return ((deviceValue & 32768) == 0) ? STOState.Inhibit : STOState.Released;
    }

    private static DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
    {
      var deviceValue = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
      // Bit 3 (mask 8) set gives Active, e.g. 0x0008 gives Active and 0x0007 gives Inactive;
      // unlike the STO decoding, IsVerified is not consulted here.
      return ((deviceValue & 8) == 0) ? DriveFaultState.Inactive : DriveFaultState.Active;
    }
  }
}
