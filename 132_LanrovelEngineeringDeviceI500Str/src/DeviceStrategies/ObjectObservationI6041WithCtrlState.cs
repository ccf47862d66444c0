#region Using Directives

using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

#endregion

namespace Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies
{
  /// <summary>
  /// Controller, STO and drive fault state notification for device type i500 based on object 0x6041.
  /// </summary>
  [StrategyComponentAttribute()]
  public class ObjectObservationI6041WithCtrlState : IParameterObservation
  {
    #region IParameterObservation Members

    /// <summary>
    /// Gets or sets the controller state notification service
    /// </summary>
    /// <value>
    /// The controller state notification service
    /// </value>
    [Dependency]
    public IControllerState ControllerStateNotification { get; set; }

    /// <summary>
    /// Gets or sets the STO state notification service
    /// </summary>
    /// <value>
    /// The STO state notification service
    /// </value>
    [Dependency]
    public ISTOState STOStateNotification { get; set; }

    /// <summary>
    /// Gets or sets the drive fault notification service
    /// </summary>
    /// <value>
    /// The drive fault notification service
    /// </value>
    [Dependency]
    public IDriveFaultState DriveFaultNotification { get; set; }

    /// <summary>
    /// Gets or sets the device the strategy is used for.
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public IDevice Device { get; set; }

    /// <summary>
    /// Provides the list of parameterIds that need to be observed
    /// </summary>
    /// <value>
    /// A collection of parameters to observe
    /// </value>
    public ICollection<ParameterId> ParametersToObserve
    {
      get
      {
        return new List<ParameterId>()
        {
          // Read Status pdo of 0x6041
          new IndexId(0x6041, 0)
        };
      }
    }

    /// <summary>
    /// Notification of a changed device value.
    /// </summary>
    /// <param name="parameterId">Identification of the parameter the device value belongs to.</param>
    /// <param name="parameterValue">New parameter value.</param>
    public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
    {
      // check the observed parameter Id...

      IndexId indexId = parameterId as IndexId;
      // The null test is done through the ParameterId type so any operator overloads on that type
      // apply.
      if ((ParameterId)null == indexId)
      {
        return;
      }

      // Other indices are ignored; all three notifications are sent together for each 0x6041
      // change.
      if (0x6041 == indexId.Index)
      {
        // today use the process status to determine the state and fault state (bit 2: operation enabled).
        ControllerState operatingState = 0 != (Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 0x0004) ? ControllerState.Online : ControllerState.Offline;
        // update strategies

        ControllerStateNotification.NotifyControllerStateChanged(Device, operatingState);
        STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState
        {
          State = GetSTOState(parameterValue),
          AxisSpecifier = AxisSpecifier.Undefined
        });
        DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState
        {
          State = GetDriveFaultState(parameterValue),
          AxisSpecifier = AxisSpecifier.Undefined
        });
      }
    }

    /// <summary>
    /// Gets the STO state from a parameter value of int16 status controlword.
    /// </summary>
    /// <param name="parameterValue">Parameter value holding status controlword.</param>
    /// <returns>Suitable STO notification state.</returns>
    private static STOState GetSTOState(IParameterValue parameterValue)
    {
      // The value is converted before the verification check, so an unconvertible value throws
      // even when unverified.
      ushort hardwareState = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
      // Unverified values always report Released rather than deriving a state from unconfirmed
      // data.
      if (!parameterValue.IsVerified)
      {
        return STOState.Released;
      }

      // bit 15
      bool isSTOActive = 0 == (hardwareState & 0x8000);
      if (isSTOActive)
      {
        return STOState.Activated;
      }
      return STOState.Released;
    }

    /// <summary>
    /// Gets the drive fault state from a parameter value of int16 status controlword.
    /// </summary>
    /// <param name="parameterValue">Parameter value holding status controlword.</param>
    /// <returns>Suitable Drive Fault notification state.</returns>
    private static DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
    {
      // note: in Setup mode, device does not show any fault if it has. Only after switch to Online mode a fault is shown.
      // If a fault is present, status controlword bit 3 is 0 (reverse logics).
      bool hasFault = 0 == (Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & 0x0008);
      return hasFault ? DriveFaultState.Yes : DriveFaultState.No;
    }

    #endregion
  }
}
