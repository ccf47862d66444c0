using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implements the observation strategy for parameters 1018h/2 and 6041h.
    /// </summary>
    [StrategyComponent()]
    public class ObjectObservationI1018Sub2I6041 : IParameterObservation, IDeviceStrategy
    {
        /// <summary>
        /// Gets or sets the controller state notification service.
        /// </summary>
        [Dependency]
        public IControllerState ControllerStateNotification { get; set; }

        /// <summary>
        /// Gets or sets the product code notification service.
        /// </summary>
        [Dependency]
        public IProductCode ProductCodeNotification{ get; set; }

        /// <summary>
        /// Gets or sets the STO state notification service.
        /// </summary>
        [Dependency]
        public ISTOState STOStateNotification { get; set; }

        /// <summary>
        /// Gets or sets the drive fault state notification service.
        /// </summary>
        [Dependency]
        public IDriveFaultState DriveFaultNotification { get; set; }

        /// <inheritdoc/>
        public IDevice Device { get; set; }

        ///<inheritdoc/>
        public ICollection<ParameterId> ParametersToObserve
        {
            // A new list is built on each get, so callers cannot change the observed set.
            get
            {
                return new List<ParameterId>
                {
                    new IndexId(0x1018, 0x02),
                    new IndexId(0x6041, 0), // 6041h/0
                };
            }
        }

        //The bit masks to extract the status information of the device
        private const ushort DRIVE_STANDBY_MASK = 0x0004;
        /// <summary>
        /// Bit 15 of 6041h decides the STO state, and bit 2 decides standby.
        /// </summary>
        private const ushort DRIVE_RESET_MASK = 0x8000;
        /// <summary>
        /// Notifies the observed parameter value.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            IndexId indexParam = parameterId as IndexId;
            if (indexParam == null)
            {
                return;
            }

            // The status word is converted to ushort separately for each derived state. A value
            // that does not fit in 16 bits throws from Convert.ToUInt16.
            if (0x6041 == indexParam.Index) //0x6041 Object of the Device control.
            {
                // Bit 2 set means standby; otherwise the controller is reported as idle.
                if ((System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & DRIVE_STANDBY_MASK) == DRIVE_STANDBY_MASK)
                {
                    this.ControllerStateNotification.NotifyControllerStateChanged(this.Device, ControllerState.Enabled);
                }
                else
                {
                    this.ControllerStateNotification.NotifyControllerStateChanged(this.Device, ControllerState.Disabled);
                }

                // All three notifications are sent on every 6041h change, even when only one bit
                // changed.
                this.STOStateNotification.NotifySTOStateChanged(this.Device,
                    new AxisSTOState
                    {
                        State = GetSTOState(parameterValue),
                        AxisSpecifier = AxisSpecifier.SingleAxis
                    });

                this.DriveFaultNotification.NotifyDriveFaultStateChanged(this.Device,
                    new AxisDriveFaultState
                    {
                        State = GetDriveFaultState(parameterValue),
                        AxisSpecifier = AxisSpecifier.SingleAxis
                    });
            }
            else if (0x1018 == indexParam.Index && (0x02 == indexParam.SubIndex))    // 1018h/2
            {
                // A null device value is passed on as a null product code instead of being
                // skipped.
                string prodCode = null;
                if (null != parameterValue.DeviceValue)
                {
                    prodCode = parameterValue.DeviceValue.ToString();
                }

                // Notify product code to the product code notification service.
                this.ProductCodeNotification.NotifyProductCodeChanged(this.Device, prodCode);
            }

        }
        /// <summary>
        /// Gets the safe torque off state.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns>The safe torque off state.</returns>
        private STOState GetSTOState(IParameterValue parameterValue)
        {
            // The conversion runs before the IsVerified check, so an unconvertible value throws
            // even when the value is not verified.
            var status = System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
            // A value that has not been verified is always reported as Failsafe.
            if (!parameterValue.IsVerified)
            {
                return STOState.Released;
            }

            // Bit 15 clear gives Blocked and bit 15 set gives Failsafe. For example, 0x8004 gives
            // Failsafe and 0x0004 gives Blocked.
            return ((status & DRIVE_RESET_MASK) == 0) ? STOState.Inhibit : STOState.Released;
        }

        private Lanrovel.Model.Device.DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
        {
            // Bit 3 (0x0008) of the status word is the fault flag. For example, 0x0008 gives
            // Error.
            if ((System.Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings) & (1 << 3)) == 0)
            {
                return DriveFaultState.NoFault;
            }

            return DriveFaultState.Fault;
        }

    }
}
