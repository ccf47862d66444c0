/*
 * Turns changes of three observed parameters into device notifications. Changes of 0x6041 give the
 * controller, STO and drive fault states of Axis0, changes of 0x1018:2 give the product code, and
 * changes of 0x5810:1 give the application state. The product code text is stored in
 * LastProductCode, so a later 0x5810:1 change can check it through the IProductCode service, and
 * the result depends on whether the product code arrived first. The notification services are
 * injected by Unity as properties, and all of them must be set before any change is delivered.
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
  /// This strategy observes object 0x1018:2 (product code), the device state word 0x6041
  /// and the application state object 0x5810:1.
  /// </summary>
  [StrategyComponent]
  public class ObjectObservationI1018Sub2I6041I5810Sub1 : IParameterObservation, IDeviceStrategy
  {
    [Dependency]
    public IControllerStateNotification ControllerStateNotification { get; set; }

    [Dependency]
    public IProductCodeNotification ProductCodeNotification { get; set; }

    [Dependency]
    public IApplicationStateNotification ApplicationStateNotification { get; set; }

    [Dependency]
    public ISTOStateNotification STOStateNotification { get; set; }

    [Dependency]
    public IDriveFaultNotification DriveFaultNotification { get; set; }

    /// <summary>
    /// Holds the product code text from the most recent 0x1018:2 change. It is null until such a
    /// change arrives, or when that change carried a null value, and UInt32.TryParse then fails, so
    /// the NoApplication check is skipped.
    /// </summary>
    private String LastProductCode { get; set; }

    public IDevice Device { get; set; }

    /// <summary>
    /// Virtual so a subclass can extend the list. A new list is built on each read, so callers may
    /// change it without affecting this class.
    /// </summary>
    public virtual ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        // 0x1018:2, 0x6041:0 and 0x5810:1
        return new List<ParameterId>() { new IndexId(0x1018, 2), new IndexId(0x6041, 0), new IndexId(0x5810, 1) };
      }
    }

    public virtual void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {
      // Only IndexId identifiers are handled, and any other ParameterId type returns without a
      // notification.
      var parameter = parameterId as IndexId;

      if (parameter == null)
      {
        return;
      }

      // Only the index is compared here, so any subindex of 0x6041 is treated as the state word,
      // unlike the two branches below, which also check the subindex.
      if (0x6041 == parameter.Index)
      {
        ControllerState controllerState;
        // Bit 2 (mask 0x4) selects the controller state, e.g. 0x0027 gives SwitchedOn and 0x0023
        // gives SwitchedOff. A null device value converts to 0 and so gives SwitchedOff.
        if ((Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 0x4) == 0x4)
        {
          controllerState = ControllerState.SwitchedOn;
        }
        else
        {
          controllerState = ControllerState.SwitchedOff;
        }

        ControllerStateNotification.NotifyControllerStateChanged(Device, controllerState);
        // The same raw value feeds both the STO and the drive fault helpers, and both results are
        // reported for Axis0 after the controller state.
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState() { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState() { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
      }
      else if (0x1018 == parameter.Index && 2 == parameter.SubIndex)
      {
        // A null device value leaves the product code null, and that null is both stored and
        // reported.
        String deviceTypeString = null;
        if (parameterValue.DeviceValue != null)
        {
          deviceTypeString = parameterValue.DeviceValue.ToString();
        }

        LastProductCode = deviceTypeString;
        ProductCodeNotification.NotifyProductCodeChanged(Device, deviceTypeString);
      }
      else if (0x5810 == parameter.Index && 1 == parameter.SubIndex)
      {
        ApplicationState newState;
        // Only the exact value 1 gives Running, and 0, 2 or any other value gives Stopped.
        if ((Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) == 1))
        {
          newState = ApplicationState.Running;
        }
        else
        {
          newState = ApplicationState.Stopped;
        }

        uint productCode;
        // Overrides either state with NoApplication when the stored product code parses as an
        // unsigned number and GetTANumberFromProductCode returns 0 for it. If no numeric code has
        // been stored, the state from above stands.
        if (true == UInt32.TryParse(LastProductCode, out productCode) && SystemManager.GetService<IProductCode>().GetTANumberFromProductCode(productCode) == 0)
        {
          newState = ApplicationState.NoApplication;
        }

        ApplicationStateNotification.NotifyApplicationStateChanged(Device, newState);
      }
    }

    private STOState GetSTOState(IParameterValue parameterValue)
    {
      // The conversion runs before the verification check, so a value that can't become a UInt16
      // throws here even when it is unverified.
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

    private DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
    {
      var bytes = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

      // Bit 3 (mask 0x8) set reports a fault and clear reports no fault, e.g. 0x0008 gives fault
      // active, 0x0027 gives no fault.
      if ((bytes & 0x8) != 0)
      {
        return DriveFaultState.FaultActive;
      }

      return DriveFaultState.NoFault;
    }
  }

}
