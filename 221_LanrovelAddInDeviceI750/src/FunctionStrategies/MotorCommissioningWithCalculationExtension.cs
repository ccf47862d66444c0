using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI750.FunctionStrategies
{
    internal class MotorCommissioningWithCalculationExtension : IMotorCommissioningWithCalculationExtension
    {
        public object Context { get; set; }

        /// <summary>
        /// These parameters are accepted even when their verified flag isn't set. The list is
        /// static and shared by every instance, so a caller that changes it changes it for all.
        /// </summary>
        static readonly IList<ParameterId> StaticAcceptRegardlessOfVerifiedFlag = new List<ParameterId>
        {
            new IndexId(11743, 2),
            new IndexId(11743, 5)
        };

        /// <summary>
        /// Getting InitializationFlags value to check the control mode is vector closed loop or sync vector
        /// For Motor_Controlmode at index 0x2C00, subindex 0x00; possible value 6 is vector closed loop,value 2 is sync vector
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="parameterOffset">parameterOffset</param>
        /// <returns>InitializationFlags value</returns>
        private static InitializationFlags GetInitializationFlagsDependingOnControlMode(IDevice device, int parameterOffset)
        {
            // ControlSectionParameters is always set, whatever the control mode.
            var ifs = InitializationFlags.ControlSectionParameters;
            int ctrlMode;
            try
            {
                var parameterManager = SystemManager.GetService<IParameterManager>();
                // 11264 is 0x2C00, so with a zero offset this reads index 0x2C00, subindex 0.
                var param = parameterManager.GetParameter(device, new IndexId(11264 + parameterOffset, 0));
                // A value that doesn't fit in a byte throws here and ends up as the sensorless
                // default.
                ctrlMode = Convert.ToByte(parameterManager.Read(param).ParameterValue.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                ctrlMode = 1; //Sensorless is default controlmode
            }

            // Modes 2 (sync vector) and 6 (vector closed loop) also get ranges, monitoring,
            // speed-range and control-loop settings.
            if (2 == ctrlMode || 6 == ctrlMode)
            {
                ifs = ifs | InitializationFlags.RangesAndErrorLimits | InitializationFlags.MonitoringParameters |
                      InitializationFlags.GlobalSpeedRanges | InitializationFlags.ControlLoopParameters;
            }

            // Mode 1 is the same sensorless mode used as the fallback above. Any mode other than
            // 1, 2 or 6 keeps only ControlSectionParameters.
            if (1 == ctrlMode)
            {
                ifs |= InitializationFlags.NoSpeedRangeOnly;
            }

            return ifs;
        }

        /// <summary>
        /// Getting InitializationFlags value
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="parameterOffset">parameterOffset</param>
        /// <param name="useCase">useCase</param>
        /// <returns>InitializationFlags value</returns>
        public InitializationFlags GetInitializationFlags(IDevice device, int parameterOffset, ControllerInitializationUseCase useCase)
        {
            var initializationFlags = GetInitializationFlagsDependingOnControlMode(device, parameterOffset);
            // Commissioning adds field-weakening limits on top of what MotorChange adds. Any other
            // use case only gets the flags that depend on the control mode.
            switch (useCase)//Including initialization flags values depending on initialization use cases
            {
                case ControllerInitializationUseCase.Commissioning:
                initializationFlags |= InitializationFlags.CurrentLimits |
                                       InitializationFlags.AllVoltageValuesExceptMains |
                                       InitializationFlags.FieldWeakeningLimits;
                    break;
                case ControllerInitializationUseCase.MotorChange:
                initializationFlags |= InitializationFlags.CurrentLimits |
                                            InitializationFlags.AllVoltageValuesExceptMains;
                    break;
            }
            return initializationFlags;
        }

        public bool InitializeMonitoringSettings
        {
            get { return true; }
        }

        /// <summary>
        /// Getting AcceptRegardlessOfVerifiedFlag list
        /// </summary>
        public IList<ParameterId> AcceptRegardlessOfVerifiedFlag
        {
            get { return StaticAcceptRegardlessOfVerifiedFlag; }
        }

        /// <summary>
        /// Getting the Parameter offset
        /// </summary>
        /// <param name="axisSpecifier">axis specifier</param>
        /// <returns>Parameter offset</returns>
        public int GetParameterOffset(string axisSpecifier)
        {
            // Always 0, whatever axis is given, so the control-mode read always uses index 0x2C00.
            return 0;
        }

        /// <summary>
        /// Getting ParametersWithPredefinedValueHandling
        /// </summary>
        public IList<ParameterId> ParametersWithPredefinedValueHandling
        {
            // Null means no parameter here gets predefined-value handling.
            // GetParameterValueWithPredefinedHandling returns null for the same reason.
            get { return null; }
        }

        /// <summary>
        /// Getting ParametersWithPredefinedValueHandling value
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>ParametersWithPredefinedValueHandling value</returns>
        public IParameterValue GetParameterValueWithPredefinedHandling(IParameter parameter)
        {
            return null;
        }
    }
}
