/*
 * Reads the drive fault state of a device from object 0x6041/0. The result always holds a single
 * entry keyed AxisSpecifier.NotSpecified with a null second argument. If the parameter is missing
 * or cannot be read, the state is Unknown. Otherwise bit 0x8 of the read value decides, and an
 * unverified value counts as a fault.
 */
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    internal class DriveFaultFunctionStrategy : IDriveFaultStrategy
    {
        #region Public Properties

        public IDevice Device { get; set; }

        public bool HasDriveFaultState
        {
            get { return true; }
        }

        public object Context { get; set; }
        #endregion

        #region Public Methods

        public IDriveFaultResult ReadDriveFaultState()
        {
            // Overwrites Device from Context on every call, so Context must be set before the
            // call. A context that is not an IDevice leaves Device null for the lookup.
            Device = Context as IDevice;

            var parameterManager = SystemManager.GetService<IParameterManager>();
            var parameter = parameterManager.GetParameter(Device, new IndexId(0x6041, 0));

            var deviceDriveFaultState = new Dictionary<AxisSpecifier, DriveFaultState>();

            // No node interface
            if (parameter == null)
            {
                deviceDriveFaultState.Add(AxisSpecifier.NotSpecified, DriveFaultState.Unknown);
                return new DriveFaultStateResult(deviceDriveFaultState, null);
            }
            // Read returning null is treated as a device that is not ready, not as a fault.
            var parameterResult = parameterManager.Read(parameter); 

            // Node interface is present but its response could not be validated. Device is not ready.
            if (parameterResult == null)
            {
                deviceDriveFaultState.Add(AxisSpecifier.NotSpecified, DriveFaultState.Unknown);
                return new DriveFaultStateResult(deviceDriveFaultState, null);
            }

            // Response was validated
            deviceDriveFaultState.Add(AxisSpecifier.NotSpecified, GetDriveFaultState(
                parameterResult.ParameterValue.DeviceValue, parameterResult.ParameterValue.IsVerified));
            return new DriveFaultStateResult(deviceDriveFaultState, null);
        }

        #endregion
        #region Non-Public Methods
        /// <summary>
        /// Tests bit 3 of the value. For example, 0x0008 gives FaultActive, while 0x0237 (0x237
        /// &amp; 0x8 = 0) gives NoFaultActive if it is verified. An unverified value gives
        /// FaultActive whatever its bits. Convert.ToUInt16 throws for values outside 0 to 65535,
        /// and nothing here catches that.
        /// </summary>
        private DriveFaultState GetDriveFaultState(object parameterValue, bool isVerified)
        {
            if ((Convert.ToUInt16(parameterValue, CultureSettings.RegionalSettings) & 0x8) != 0 || !isVerified)
            {
                return DriveFaultState.FaultActive;
            }

            return DriveFaultState.NoFaultActive;
        }

        #endregion
    }
}
