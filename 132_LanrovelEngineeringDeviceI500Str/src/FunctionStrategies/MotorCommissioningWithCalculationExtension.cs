using System;
using System.Collections.Generic;
using System.Globalization;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    // snippet-IMotorCommissioningWithCalculationExtension
    public class MotorCommissioningWithCalculationExtension : IMotorCommissioningWithCalculationExtension
    {
        /// <summary>
        /// Stays empty, so no parameter is exported without regard to its Verified flag.
        /// </summary>
        private static readonly IList<ParameterId> StaticAcceptRegardlessOfVerifiedFlag = new List<ParameterId>();

        /// <summary>
        /// The only entry is 10512.2, the same id that GetParameterValueWithPredefinedHandling
        /// checks for. Both places must be kept in step.
        /// </summary>
        private static readonly List<ParameterId> StaticParametersWithPredefinedValueHandling = new List<ParameterId>
        {
            new IndexId(10512, 2),
        };

        // inject the service manager to the strategy
        public object Context { get; set; }

        /// <summary>Gets the configurations which have to be made depending on the use case.</summary>
        public Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags GetInitializationFlags(IDevice device, int parameterOffset, Lanrovel.Engineering.Motor.Contracts.Services.ControllerInitializationUseCase useCase)
        {
            // The control mode sets the motor type flags first. The use case then only adds flags
            // and never removes them.
            var initializationFlags = GetInitializationFlagsDependingOnControlMode(device, parameterOffset);
            switch (useCase)
            {
                case Lanrovel.Engineering.Motor.Contracts.Services.ControllerInitializationUseCase.CoarseCommissioning:
                    initializationFlags |= Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.InvertercharacteristicFollowingSpeed;
                    break;

                case Lanrovel.Engineering.Motor.Contracts.Services.ControllerInitializationUseCase.FineCommissioning:
                    // Fine commissioning adds torque-control characteristic and brake resistor
                    // flags. Any other use case keeps only the control-mode flags.
                    initializationFlags = initializationFlags |
                                          Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.InverterCharacteristicTorqueControl |
                                          Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.BrakeResistorSwitchOn;
                    break;
            }

            return initializationFlags;
        }

        private static Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags GetInitializationFlagsDependingOnControlMode(IDevice device, int parameterOffset)
        {
            // This flag is always set, whatever motor type is found.
            var initializationFlags = Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.MfdOrSerialMotor;

            byte controlModeValue; // only numValue of Allowed Values
            try
            {
                var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                // The control mode is read from index 11264 plus the axis offset, subindex 0.
                // GetParameterOffset always returns 0, so this is 11264.
                var indexParameter = indexParameterManager.GetIndexParameter(device, 11264 + parameterOffset, 0);
                // Any failure in lookup, read or byte conversion (null service, missing parameter,
                // value out of byte range) goes to the catch.
                controlModeValue = Convert.ToByte(((IParameterManager)indexParameterManager).Read(indexParameter).ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                // On any failure the code falls back to mode 6, so the asynchronous motor flags
                // are set instead of an error being raised.
                controlModeValue = 6; // asynchronous frequency control with V/Hz characteristic
            }

            // asynchronous motors
            if ((2 == controlModeValue) ||   // Asynchronous speed control (with IxR compensation)
                (4 == controlModeValue) ||   // Dynamic flux vector control
                (6 == controlModeValue) ||   // Asynchronous frequency control (linear V/Hz characteristic)
                (7 == controlModeValue))     // Asynchronous frequency control
            {
                initializationFlags |= Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.AsynchronousMotor |
                                       Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.RatedSpeedAsynchronousMotor |
                                       Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.MagnetizationOrNominalMagnetizingCurrentAccordingToNmRatedSpeed |
                                       Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.RPMNominalMagnetizingCurrentUsedForAsynchronousFrequencyControl |
                                       Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.RPMNominalMagnetizingCurrentUsedForVectorControlOrMagnetizingCurrentUsedForAsynchronousFrequencyControl |
                                       Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.RPMNominalMagnetizingCurrentUsedForVectorControlOrNominalMagnetizingCurrentUsedForAsynchronousFrequencyControl;
            }

            // synchronous motors
            if ((3 == controlModeValue) ||   // Vector control
                (8 == controlModeValue))     // Encoderless frequency control with voltage boost
            {
                // Modes not listed in either group, such as 0, 1 or 5, get only MfdOrSerialMotor.
                initializationFlags |= Lanrovel.Engineering.Motor.Contracts.Services.InitializationFlags.SynchronousMotor;
            }

            return initializationFlags;
        }

        /// <summary>
        /// Gets a value that indicates whether the monitoring settings shall be initialized.
        /// Not supported!
        /// </summary>
        public bool InitializeMonitoringSettings => false;

        // snippet-acceptRegardlessOfVerifiedFlag
        // All parameters in this list will be exported regardless of their "Verified" flag.
        public IList<ParameterId> AcceptRegardlessOfVerifiedFlag => StaticAcceptRegardlessOfVerifiedFlag;

        /// <summary>Gets the parameter offset.</summary>
        /// <param name="axisSpecifier">The axis specifier.</param>
        public int GetParameterOffset(string axisSpecifier)
        {
            // The offset is always 0 whatever the axis specifier is, so parameter addresses never
            // shift.
            return 0;
        }

        /// <summary>
        /// Decision whether a parameter shall be handled with its ILinearValue low limit
        /// </summary>
        public IList<ParameterId> ParametersWithPredefinedValueHandling => StaticParametersWithPredefinedValueHandling;

        /// <summary>
        /// Returns a change to the parameter value if this instance has predefined rules on changing or -not yet done- the parameter value
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>New parameter value according to predefined rules - or null otherwise</returns>
        public IParameterValue GetParameterValueWithPredefinedHandling(IParameter parameter)
        {
            // Only parameters addressed by IndexId can get predefined handling. A null parameter
            // or any other id type gives null.
            var parameterId = parameter?.Id as IndexId;
            if (parameterId == null)
            {
                return null;
            }

            IParameterValue parameterValue = null;
            // Applies only to 10512.2 when the option is linear and has a valid low limit.
            // Otherwise null is returned and the value is not changed.
            if ((parameterId.Index == 10512) && (parameterId.SubIndex == 2) &&
                (parameter.Option is ILinearValue linearValue) &&
                (linearValue.LowLimit != null) && (linearValue.LowLimit.IsValid))
            {
                // If 0 is not a valid value for the parameter, its low limit is used instead.
                parameterValue = SystemManager.GetService<IParameterManager>().CreateParameterValue(parameter, 0d, null);
                // A value of 0 that fails validation is replaced by the low limit. For example,
                // with a low limit of 5, the result is 5 instead of 0.
                if (!parameterValue.IsValid)
                {
                    parameterValue = linearValue.LowLimit;
                }
            }

            return parameterValue;
        }

        public bool InitializeInverterCharacteristic(IDevice device)
        {
            return false;
        }

        public IParameterValue GetMethodOfSettingIsSelectFromCatalogValue(IDevice device, int parameterOffset)
        {
            return null;
        }

        public IParameterValue GetLoadMomentOfInertiaValue(IDevice device, int parameterOffset)
        {
            return null;
        }
    }
    // !snippet-IMotorCommissioningWithCalculationExtension
}
