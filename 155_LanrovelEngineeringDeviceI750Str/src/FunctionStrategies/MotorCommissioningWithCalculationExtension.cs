/*
 * Supplies the i750 answers used during motor commissioning: initialization flags, parameters
 * accepted regardless of their verified flag, and preset values for catalog selection and load
 * inertia. The flags combine a base set, extras chosen by the control mode read from parameter
 * 11264 plus the offset, and extras for the servo-drive and motion-pack use cases.
 * GetParameterOffset returns 0 for every axis specifier, and several members return fixed values
 * such as true or null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI750.Strategies.FunctionStrategies
{
    internal class MotorCommissioningWithCalculationExtension : IMotorCommissioningWithCalculationExtension
    {
        /// <summary>
        /// The same static list instance is returned to every caller through
        /// AcceptRegardlessOfVerifiedFlag, so any change made to it would affect all extension
        /// objects.
        /// </summary>
        private static readonly IList<ParameterId> StaticAcceptRegardlessOfVerifiedFlag = new List<ParameterId>
        {
            new IndexId(11743, 2),
            new IndexId(11743, 5)
        };

        public object Context { get; set; }

        public InitializationFlags GetInitializationFlags(IDevice device, int parameterOffset, ControllerInitializationUseCase useCase)
        {
            // Control-mode flags come first, and the use-case flags are ORed on top of them.
            var result = GetInitializationFlagsDependingOnControlMode(device, parameterOffset);

            // ServoDriveInit and MotionpackInit both add the master type and first-init compaction
            // flags, but only ServoDriveInit adds the axis resolution extension flag. Any other
            // use case adds nothing.
            switch (useCase)
            {
                case ControllerInitializationUseCase.ServoDriveInit:
                    result |= InitializationFlags.InitializeMasterType
                              | InitializationFlags.CompactSpeedPresetsOnFirstInit
                              | InitializationFlags.CompactSpeedPresetsOnAxisResolutionExtensionInit;
                    break;
                case ControllerInitializationUseCase.MotionpackInit:
                    result |= InitializationFlags.InitializeMasterType
                              | InitializationFlags.CompactSpeedPresetsOnFirstInit;
                    break;
            }

            return result;
        }

        private static InitializationFlags GetInitializationFlagsDependingOnControlMode(IDevice device, int parameterOffset)
        {
            // These three calculation flags are set whatever the control mode turns out to be.
            var result = InitializationFlags.F0nCalculation_Common
                         | InitializationFlags.F0nCalculation_Up_Down_Ini90xx
                         | InitializationFlags.F0nCalculation_Init11272;
            byte controlMode;
            // Any exception falls back to control mode 1, the vector branch. This includes a
            // missing service or parameter, a failed read, or a value that doesn't convert to a
            // byte, such as 300, which overflows. With offset 0, the parameter read is 11264
            // subindex 0.
            try
            {
                var parameterManager = SystemManager.GetService<IParameterManager>();
                var controlModeParameter = parameterManager.GetParameter(device, new IndexId(11264 + parameterOffset, 0));
                controlMode = Convert.ToByte(parameterManager.Read(controlModeParameter).ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                controlMode = 1;
            }

            // Modes 2 and 6 add the four CommonOnly flags, and mode 1 adds Vector_Ini1101. Any
            // other mode, for example 0 or 3, leaves only the three base flags.
            if (2 == controlMode || 6 == controlMode)
            {
                result |= InitializationFlags.F0nCalculation_CommonOnly_n_f_U_Calculation
                          | InitializationFlags.F0nCalculation_CommonOnly_U_Calculation
                          | InitializationFlags.F0nCalculation_CommonOnly_UxF_Calculation
                          | InitializationFlags.F0nCalculation_CommonOnly_Ini90xx;
            }

            if (1 == controlMode)
            {
                result |= InitializationFlags.F0nCalculation_Vector_Ini1101;
            }

            return result;
        }

        public bool InitializeMonitoringSettings => true;

        public IList<ParameterId> AcceptRegardlessOfVerifiedFlag => StaticAcceptRegardlessOfVerifiedFlag;

        /// <summary>
        /// The axis specifier is ignored, so parameter indices stay at their base values such as
        /// 11264, 11272 and 10512.
        /// </summary>
        public int GetParameterOffset(string axisSpecifier)
        {
            return 0;
        }

        /// <summary>
        /// No predefined-value list is provided; callers receive null here, not an empty list.
        /// </summary>
        public IList<ParameterId> ParametersWithPredefinedValueHandling => null;

        public IParameterValue GetParameterValueWithPredefinedHandling(IParameter parameter)
        {
            return null;
        }

        public bool InitializeInverterCharacteristic(IDevice device)
        {
            return true;
        }

        /// <summary>
        /// Produces the value "1" for parameter 11272 plus the offset, subindex 0, by parsing the
        /// text with that parameter's own definition, so the value has the parameter's type. The
        /// result is null when the service or parameter is missing or the parse fails.
        /// </summary>
        public IParameterValue GetMethodOfSettingIsSelectFromCatalogValue(IDevice device, int parameterOffset)
        {
            var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            var parameter = indexParameterManager?.GetIndexParameter(device, 11272 + parameterOffset, 0);
            if (parameter == null)
            {
                return null;
            }

            // The invariant culture keeps parsing independent of the user's locale.
            var parseResult = indexParameterManager.Parse(parameter, "1", CultureInfo.InvariantCulture);
            if (!parseResult.Successful)
            {
                return null;
            }

            return parseResult.Value;
        }

        /// <summary>
        /// Follows the same pattern as the catalog value, but parses "0" for parameter 10512 plus
        /// the offset, subindex 2, and returns null on any failure.
        /// </summary>
        public IParameterValue GetLoadMomentOfInertiaValue(IDevice device, int parameterOffset)
        {
            var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            var parameter = indexParameterManager?.GetIndexParameter(device, 10512 + parameterOffset, 2);
            if (parameter == null)
            {
                return null;
            }

            var parseResult = indexParameterManager.Parse(parameter, "0", CultureInfo.InvariantCulture);
            if (!parseResult.Successful)
            {
                return null;
            }

            return parseResult.Value;
        }
    }
}
