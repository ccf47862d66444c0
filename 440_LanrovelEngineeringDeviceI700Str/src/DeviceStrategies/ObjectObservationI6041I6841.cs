using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    /// <summary>
    /// This strategy monitors the status change of the devices controller and writes it to the broker.
    /// </summary>
    [StrategyComponent]
    public class ObjectObservationI6041I6841 : IParameterObservation
    {
        /// <summary>
        /// Gets or sets the controller state Notification service
        /// </summary>
        [Dependency]
        public IControllerState ControllerStateNotification { get; set; }

        /// <summary>
        /// Gets or sets the STO state Notification service
        /// </summary>
        [Dependency]
        public ISTOState STOStateNotification { get; set; }

        /// <summary>
        /// Gets or sets the write access protection Notification service
        /// </summary>
        [Dependency]
        public IWriteAccessProtectionManager WriteAccessProtectionNotification { get; set; }

        /// <summary>
        /// Gets or sets the drive fault state Notification service
        /// </summary>
        [Dependency]
        public IDriveFaultState DriveFaultNotification { get; set; }

        /// <summary>
        /// Gets or sets the device for this strategy.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Returns a list of parameter ids, which are observed from this strategy.
        /// Note: If there are more parameters to observe than the service designer configured, 
        /// than the broker ignores this.
        /// </summary>
        public ICollection<ParameterId> ParametersToObserve
        {
            get
            {
                // A new list on every get, so callers may modify it without affecting later calls.
                return new List<ParameterId>
                {
                    new IndexId(24641, 0), // Axis one, controller status 
                    new IndexId(26689, 0), // Axis two, controller status 
                };
            }
        }

        /// <summary>
        /// notifies the changed controller status.
        /// </summary>
        /// <param name="parameterId">changed parameter id</param>
        /// <param name="parameterValue">changed parameter value</param>
        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            // index only parameters supported
            var indexParameter = parameterId as IndexId;
            // Other parameter id kinds are ignored without notification.
            if (indexParameter == null)
            {
                return;
            }

            // The two index checks are independent; each matching index sends one STO and one
            // drive-fault notification for its axis.
            if (24641 == indexParameter.Index) // Observation of Axis1 values
            {
                STOStateNotification.NotifySTOStateChanged(
                    this.Device,
                    new AxisSTOState
                    {
                        State = GetSTOState(parameterValue),
                        AxisSpecifier = AxisSpecifier.Axis1,
                    });

                DriveFaultNotification.NotifyDriveFaultStateChanged(
                    this.Device,
                    new AxisDriveFaultState
                    {
                        State = GetDriveFaultState(parameterValue),
                        AxisSpecifier = AxisSpecifier.Axis1,
                    });
            }
            if (26689 == indexParameter.Index) // Observation of Axis2 values
            {
                STOStateNotification.NotifySTOStateChanged(
                    this.Device,
                    new AxisSTOState
                    {
                        State = GetSTOState(parameterValue),
                        AxisSpecifier = AxisSpecifier.Axis2,
                    });

                DriveFaultNotification.NotifyDriveFaultStateChanged(
                    this.Device,
                    new AxisDriveFaultState
                    {
                        State = GetDriveFaultState(parameterValue),
                        AxisSpecifier = AxisSpecifier.Axis2,
                    });
            }
        }

        /// <summary>
        /// Collects the current STO state
        /// </summary>
        /// <param name="parameterValue">The value object of the controller status parameter.</param>
        /// <returns>The STO state derived from the controller status.</returns>
        private STOState GetSTOState(IParameterValue parameterValue)
        {
            // convert the device value into current control word
            var controlWord = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

            // The conversion above runs first, so a value that cannot become a ushort throws even
            // when it is unverified.
            if (!parameterValue.IsVerified)
            {
                return STOState.Undefined;
            }

            // Bit 15 clear gives Inactive; with bit 15 set the method returns Active.
            if ((controlWord & 0x8000) == 0)
            {
                return STOState.Inactive;
            }

            return STOState.Active;
        }

        /// <summary>
        /// Collects the current drive fault state
        /// </summary>
        /// <param name="parameterValue">The value object of the controller status parameter.</param>
        /// <returns>The drive fault state derived from the controller status.</returns>
        private DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
        {
            // Unlike GetSTOState there is no IsVerified check, so an unverified value is still
            // evaluated.
            var controlWord = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

            // Bit 3 alone decides, e.g. a status word 0x0008 or 0x000F reports DriveFault, 0x0007
            // reports NoDriveFault.
            if ((controlWord & 0x0008) != 0)
            {
                return DriveFaultState.DriveFault;
            }

            return DriveFaultState.NoDriveFault;
        }
    }
}
