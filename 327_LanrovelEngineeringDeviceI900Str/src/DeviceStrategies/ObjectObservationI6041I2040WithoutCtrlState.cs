using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Services.ISTOState;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;

using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    /// <summary>
    /// Observes the following parameters:
    /// - Controller status word (Lanrovel 0x6041)
    /// - P_0x2040 (Lanrovel 0x8256)
    /// and prepares those notifications accordingly.
    /// </summary>
    public class ObjectObservationI6041I2040WithoutCtrlState : IDeviceStrategy, IParameterObservation
    {
        /// <summary>
        /// Gets or sets the notification STO state changes.
        /// </summary>
        [Dependency]
        public ISTOState STOStateNotification { get; set; }

        /// <summary>
        /// Gets or sets the write access protection API to notify write protection state changes.
        /// </summary>
        [Dependency]
        public IWriteAccessProtectionManager WriteAccessProtectionNotification { get; set; }

        /// <summary>
        /// Gets or sets the drive fault state change notification service.
        /// </summary>
        [Dependency]
        public IDriveFaultState DriveFaultNotification { get; set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets a collection with the parameters which will be observed.
        /// </summary>
        public ICollection<ParameterId> ParametersToObserve
        {
            get
            {
                return new List<ParameterId>
                {
                    // Controller status word (Lanrovel 0x6041)
                    new IndexId(0x6041, 0x0),

                    // P_0x2040 (Lanrovel 0x8256)
                    new IndexId(0x2040, 0x0)
                };
            }
        }

        /// <summary>
        /// Notifies that the observed parameter's value has changed.
        /// </summary>
        /// <param name="parameterId"> parameter Id.</param>
        /// <param name="parameterValue">Current parameter value.</param>
        public void NotifyObservedValueChanged(ParameterId parameterId, IParameterValue parameterValue)
        {
            // Parameters that are not addressed by index and subindex are ignored.
            var indexId = parameterId as IndexId;
            if (indexId == null)
            {
                return;
            }

            //// Controller status word (Lanrovel 0x6041)
            if (0x6041 == indexId.Index)
            {
                // Both states come from the same status word and are always reported for Axis0
                // only.
                STOStateNotification.NotifySTOStateChanged(Device, new AxisSTOState { State = GetSTOState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
                DriveFaultNotification.NotifyDriveFaultStateChanged(Device, new AxisDriveFaultState { State = GetDriveFaultState(parameterValue), AxisSpecifier = AxisSpecifier.Axis0 });
            }

            // P_0x2040 (Lanrovel 0x8256)
            if (0x2040 == indexId.Index)
            {
                // Same bit evaluation as the variant with the serial number. Bit 0 wins over bit
                // 1, and Off is sent when neither bit is set.
                var protectionState = WriteProtectionState.Off;

                ushort writeAccessProtectionBits = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

                if ((writeAccessProtectionBits & 0x01) == 0x01) // Device is write protected if Bit 0 set
                {
                    protectionState = WriteProtectionState.ProtectedByParameter;
                }
                else if ((writeAccessProtectionBits & 0x02) == 0x02) // Device is write protection authorized if Bit 1 set
                {
                    protectionState = WriteProtectionState.WriteAccessByPassword;
                }

                WriteAccessProtectionNotification.NotifyWriteProtectionStateChanged(Device, protectionState);
            }
        }

        /// <summary>
        /// Gets the STO-State.
        /// </summary>
        /// <param name="parameterValue">Parameter for obtaining the state.</param>
        /// <returns>The STO-State.</returns>
        private static STOState GetSTOState(IParameterValue parameterValue)
        {
            // The value is converted before the verification check, so an unconvertible value
            // throws even when it is unverified.
            ushort controllerStatus = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);
            // An unverified status word is reported as Out rather than In.
            if (!parameterValue.IsVerified)
            {
                return STOState.Out;
            }

            // Bit 15 indicates STO. It is inverted!
            bool safeTorqueOffIsActive = (controllerStatus & 0x8000) == 0;
            if (safeTorqueOffIsActive)
            {
                return STOState.In;
            }

            // If the verification was successful, we expect a valid state!!
            return STOState.Out;
        }

        /// <summary>
        /// Get the drive fault state.
        /// </summary>
        /// <param name="parameterValue">Paramter for reading the state.</param>
        /// <returns>Current state.</returns>
        private static DriveFaultState GetDriveFaultState(IParameterValue parameterValue)
        {
            ushort controllerStatus = Convert.ToUInt16(parameterValue.DeviceValue, CultureSettings.RegionalSettings);

            // Bit 3 indicates a drive fault
            bool driveFaultIsActive = (controllerStatus & 0x0008) != 0;
            return driveFaultIsActive ? DriveFaultState.Active : DriveFaultState.Inactive;
        }
    }
}
