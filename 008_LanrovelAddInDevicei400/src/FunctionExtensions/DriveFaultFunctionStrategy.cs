/*
 * Supplies the drive fault state for a single axis by reading one device parameter through the
 * parameter manager and testing one bit of its value. Context must hold the device, and
 * ReadDriveFaultState copies it into Device on each call, so a Device set beforehand is replaced.
 * A missing parameter or a failed read gives Unknown rather than an exception.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using System;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions
{
    internal class DriveFaultFunctionStrategy : IDriveFaultStrategy
    {
        public IDevice Device { get; set; }

        public object Context { get; set; }

        /// <summary>
        /// Always true, for every device this strategy is created for.
        /// </summary>
        public bool HasDriveFaultState
        {
            get
            {
                return true;
            }
        }

        public IDriveFaultResult ReadDriveFaultState()
        {
            Device = Context as IDevice;

            var parameterManager = SystemManager.GetService<IParameterManager>();
            var parameter = parameterManager.GetParameter(Device, new IndexId(0x6041, 0));

            var driveState = new Dictionary<AxisSpecifier, DriveFaultState>();

            // Without a parameter definition nothing can be read, so the first axis is reported as
            // Unknown.
            if (parameter == null)
            {
                driveState.Add(AxisSpecifier.First, DriveFaultState.Unknown);
                return new DriveFaultStateResult(driveState, null);
            }

            IParameterResult parameterResult = parameterManager.Read(parameter);

            if (parameterResult == null)
            {
                driveState.Add(AxisSpecifier.First, DriveFaultState.Unknown);
                return new DriveFaultStateResult(driveState, null);
            }

            // Only AxisSpecifier.First is ever filled, matching a single-axis device.
            driveState.Add(AxisSpecifier.First, this.GetDriveFaultState(parameterResult.ParameterValue.DeviceValue, parameterResult.ParameterValue.IsVerified));
            return new DriveFaultStateResult(driveState, null);
        }

        /// <summary>
        /// Converts the parameter value to the device drive fault state
        /// </summary>
        private DriveFaultState GetDriveFaultState( object parameterValue, bool isVerified)
        {
            // Bit 3 of the value decides: 0x0008 gives Fault and 0x0027 gives NoFault, while an
            // unverified value counts as Fault whatever its bits.
            if ((Convert.ToUInt16(parameterValue, Engineering.CultureSettings.RegionalSettings) & (1 << 3)) != 0 || !isVerified)
            {
                return DriveFaultState.Fault;
            }
            else
            {
                return DriveFaultState.NoFault;
            }
        }
    }
}
