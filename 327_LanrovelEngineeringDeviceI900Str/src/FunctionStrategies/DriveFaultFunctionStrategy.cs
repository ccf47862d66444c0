using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    /// <summary>
    /// Provides i900 specific functionality for drive fault strategy.
    /// </summary>
    public class DriveFaultFunctionStrategy : IDriveFaultStrategy
    {
        /// <summary>
        /// Determines whether the device supports drive fault detection.
        /// </summary>
        public bool HasDriveFaultState
        {
            get { return true; }
        }

        /// <summary>
        /// Get or sets the current device.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the function strategy context.
        /// This is typically the instance given by the function extension (function property extension).
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Reads the drive fault of the device.
        /// </summary>
        /// <returns>
        /// Returns a IDriveFaultResult.
        /// </returns>
        public IDriveFaultResult ReadDriveFaultState()
        {
            // Device is overwritten from Context on every read, so a value set through the Device
            // property is ignored; a Context that is not an IDevice yields null here.
            Device = Context as IDevice;

            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            // Index 0x6041 subindex 0 is read from the device; a null parameter or a null read
            // result reports Undefined instead of a fault.
            IParameter parameter = parameterManager.GetParameter(Device, new IndexId(0x6041, 0));
            Dictionary<AxisSpecifier, DriveFaultState> driveFaultStates = new Dictionary<AxisSpecifier, DriveFaultState>();
            if (parameter == null)
            {
                driveFaultStates.Add(AxisSpecifier.SingleAxis, DriveFaultState.Undefined);
                return new DriveFaultStateResult(driveFaultStates);
            }

            IParameterResult parameterResult = parameterManager.Read(parameter);
            if (parameterResult == null)
            {
                driveFaultStates.Add(AxisSpecifier.SingleAxis, DriveFaultState.Undefined);
                return new DriveFaultStateResult(driveFaultStates);
            }

            // Only one entry, keyed SingleAxis, is ever returned.
            driveFaultStates.Add(AxisSpecifier.SingleAxis, GetDriveFaultState(parameterResult.ParameterValue.DeviceValue, parameterResult.ParameterValue.IsVerified));
            return new DriveFaultStateResult(driveFaultStates);
        }

        private DriveFaultState GetDriveFaultState(object parameterValue, bool isVerified)
        {
            // Bit 3 (mask 0x0008) of the word marks a fault; for example 0x0218 gives Error and
            // 0x0210 gives NoError, if verified.
            bool hasDriveFault = (Convert.ToUInt16(parameterValue, CultureSettings.RegionalSettings) & 0x0008) != 0;

            // An unverified value is reported as Error even when the fault bit is clear, so a
            // doubtful read is never shown as healthy.
            return (hasDriveFault || !isVerified) ? DriveFaultState.Error : DriveFaultState.NoError;
        }
    }
}
