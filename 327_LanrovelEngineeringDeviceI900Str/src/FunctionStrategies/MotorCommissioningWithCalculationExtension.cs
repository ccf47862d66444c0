namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using Lanrovel.Engineering.Motor.Contracts.Services;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Services;
	using Lanrovel.Model.Device;

	using global::Engineering.ComponentModel.FunctionStrategies;
	using Task = System.Threading.Tasks.Task;

	/// <summary>
	/// Implements a <see cref="IMotorCommissioningWithCalculationExtension"/>.
	/// </summary>
	internal class MotorCommissioningWithCalculationExtension : IMotorCommissioningWithCalculationExtension, IFunctionStrategy
	{
		/// <summary>
		/// The accept regardless of verified flag
		/// </summary>
		private static readonly IList<ParameterId> StaticAcceptRegardlessOfVerifiedFlag = new List<ParameterId>
		{
			new IndexId(11743, 2),
			new IndexId(11743, 5)
		};

		/// <summary>
		/// Gets the context.
		/// </summary>
		/// <value>
		/// The context.
		/// </value>
		public object Context { get; set; }

		/// <summary>
		/// Gets the initialization flags that need to be applied when an motor is selected or the motor catalog data is requested for a specified parameter offset of the given device and usecase.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="parameterOffset">The parameter offset.</param>
		/// <param name="useCase">The use case.</param>
		/// <returns>
		/// The applicable initialization flags.
		/// </returns>
		public InitializationFlags GetInitializationFlags(IDevice device, int parameterOffset, ControllerInitializationUseCase useCase)
		{
			// The control-mode flags are computed first so the use-case flags below are OR-ed on
			// top of them and never replace them.
			InitializationFlags returnValue = GetInitializationFlagsDependingOnControlMode(device, parameterOffset);	
			
			// Any use case not listed here adds nothing, so the result is then just the
			// control-mode flags.
			switch (useCase)
			{
				// Only a selected project device also gets phase imbalance monitoring
				// initialization; a connected device does not.
				case ControllerInitializationUseCase.SelectedProjectDevice:
					returnValue |= InitializationFlags.EvaluateOutputCurrentLimitation | InitializationFlags.InitializeOtIfParameter | InitializationFlags.InitializePhaseImbalanceMonitoringIfParameter;
					break;
				case ControllerInitializationUseCase.ConnectedDevice:
					returnValue |= InitializationFlags.EvaluateOutputCurrentLimitation | InitializationFlags.InitializeOtIfParameter;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Gets the initialization flags that need to be applied when an motor is selected or the motor catalog data is requested for a specified parameter offset of the given device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="parameterOffset">The parameter offset.</param>
		/// <returns>
		/// The applicable initialization flags depending on control mode.
		/// </returns>
		private static InitializationFlags GetInitializationFlagsDependingOnControlMode(IDevice device, int parameterOffset)
		{
			// These two flags are set for every control mode, including modes the switch below
			// does not list.
			InitializationFlags returnValue = InitializationFlags.SetParameterUsedForNamePlateSettings | InitializationFlags.SetMonitoredInverter;
			byte controlMode;

			// Any failure while getting the manager, the parameter or its value falls back to
			// control mode 1, so this method never throws.
			try
			{
				var parameterManager = SystemManager.GetService<IParameterManager>();
				// The control mode parameter lives at index 11264 shifted by the axis offset, sub
				// index 0; with offset 0 that is 11264/0.
				IParameter controlModeParameter = parameterManager.GetParameter(device, new IndexId(11264 + parameterOffset, 0));
				var action = parameterManager.Read(controlModeParameter);
				// Convert.ToByte throws on values outside 0 to 255 or on non-numeric text, which
				// also lands in the catch below.
				controlMode = Convert.ToByte(action.ParameterValue.Value, CultureInfo.InvariantCulture);
			}
			catch
			{
				// In device test mode the parameter read action can not be completed.
				controlMode = 1;
			}
			
			// Modes 1, 3 and 8 share one flag set and modes 2, 4, 6 and 7 share another; any other
			// value, such as 5, adds no control-mode flags.
			switch (controlMode)
			{
				case 1:
					returnValue |= InitializationFlags.SensorlessOperationOngoing;
					break;
				case 2:
					// This speed regulator flag set must stay identical to the ones for modes 4, 6
					// and 7 when any of them changes.
					returnValue |= InitializationFlags.SpeedRegulatorUsedForApplication | InitializationFlags.SensorlessVectorControlUsedForApplication | InitializationFlags.EvaluateMotorParameterSetIndex | InitializationFlags.EvaluateMppuSupplyPhaseMonitoring;
					break;
				case 3:
					returnValue |= InitializationFlags.SensorlessOperationOngoing;
					break;
				case 4:
					returnValue |= InitializationFlags.SpeedRegulatorUsedForApplication | InitializationFlags.SensorlessVectorControlUsedForApplication | InitializationFlags.EvaluateMotorParameterSetIndex | InitializationFlags.EvaluateMppuSupplyPhaseMonitoring;
					break;
				case 6:
					returnValue |= InitializationFlags.SpeedRegulatorUsedForApplication | InitializationFlags.SensorlessVectorControlUsedForApplication | InitializationFlags.EvaluateMotorParameterSetIndex | InitializationFlags.EvaluateMppuSupplyPhaseMonitoring;
					break;
				case 7:
					returnValue |= InitializationFlags.SpeedRegulatorUsedForApplication | InitializationFlags.SensorlessVectorControlUsedForApplication | InitializationFlags.EvaluateMotorParameterSetIndex | InitializationFlags.EvaluateMppuSupplyPhaseMonitoring;
					break;
				case 8:
					returnValue |= InitializationFlags.SensorlessOperationOngoing;
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Gets a value indicating whether custom initialization of the controller motor monitoring settings shall be performed.
		/// Such custom initialization uses the motor RS and LS parameters
		/// instead of the ND parameters for certain parameter calculations.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if custom initialization of the controller motor monitoring settings shall be performed;
		/// otherwise, <see langword="false" />.
		/// </value>
		public bool InitializeMonitoringSettings
		{
			get
			{
				// Always true for this device, so monitoring settings are always
				// custom-initialized.
				return true;
			}
		}

		/// <summary>
		/// Gets a list of parameter ids which values are used to initialize the controller parameter values even if the verified flag is false.
		/// </summary>
		/// <value>
		/// A list of parameter ids which values are used to initialize the controller parameter values even if the verified flag is false.
		/// </value>
		public IList<ParameterId> AcceptRegardlessOfVerifiedFlag
		{
			get
			{
				// Returns the shared static list, so any change a caller makes to it affects every
				// instance.
				return StaticAcceptRegardlessOfVerifiedFlag;
			}
		}

		/// <summary>
		/// Gets the parameter offset for the given axis.
		/// </summary>
		/// <param name="axisSpecifier">The axis specifier.</param>
		/// <returns>
		/// The parameter offset.
		/// </returns>
		public int GetParameterOffset(string axisSpecifier)
		{
			// This device is single axis, so the offset is always 0 whatever axis specifier is
			// given.
			return 0;
		}

		/// <summary>
		/// Gets a collection of parameter ids that require predefined handling. 
		/// Predefined handling may be applied instead of the use of the predefined phm parameterization settings.
		/// </summary>
		/// <value>
		/// A collection of parameter ids that require predefined handling.
		/// </value>
		public IList<ParameterId> ParametersWithPredefinedValueHandling
		{
			get
			{
				// Null here means no parameters need predefined value handling.
				return null;
			}
		}

		/// <summary>
		/// Gets a parameter values with predefined values if such exists for the given parameter.
		/// </summary>
		/// <param name="parameter">The parameter for which to get the parameter value with predefined values; otherwise, <see langword="null"/>.</param>
		/// <returns>
		/// A parameter values with predefined values if such exists for the given parameter; otherwise, <see langword="null"/>.
		/// </returns>
		public IParameterValue GetParameterValueWithPredefinedHandling(IParameter parameter)
		{
			// No predefined values exist for any parameter on this device.
			return null;
		}
		
		/// <summary>
		/// Gets a value indicating whether the given device may be initialized according to the inverter baseline characteristic.
		/// i.e. whether the inverter baseline characteristic is applicable to the given device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <value>
		/// <see langword="true" /> if the the given device may be initialized according to the inverter baseline characteristic; otherwise, <see langword="false" />.
		/// </value>
		public bool InitializeInverterCharacteristic(IDevice device)
		{
			return true;
		}

		/// <summary>
		/// Gets the parameter needed to be set from catalog value or <see langword="null"/> if this parameter is not needed.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="parameterOffset">The parameter offset.</param>
		/// <returns>
		/// The parameter needed to be set from catalog value or <see langword="null"/> if this parameter is not needed.
		/// </returns>
		public IParameterValue GetMethodOfSettingIsSelectFromCatalogValue(IDevice device, int parameterOffset)
		{
			// Returns null when the manager or the parameter at 11272 plus offset, sub index 0, is
			// missing, so callers must accept null.
			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
			var motorParameterSetSelection = indexParameterManager?.GetIndexParameter(device, 11272 + parameterOffset, 0);
			if (motorParameterSetSelection == null) return null;

			// The cast assumes the index parameter manager also implements IParameterManager; the
			// text "1" is parsed with invariant culture so it does not depend on the user's
			// locale.
			var parseResult = ((IParameterManager)indexParameterManager).Parse(motorParameterSetSelection, "1", CultureInfo.InvariantCulture) as IParseResult;
			// A failed parse yields null instead of an invalid value.
			return parseResult.Successful ? parseResult.Value : null;
		}
		
		/// <summary>
		/// Gets the parameter needed to be set load moment of inertia value or <see langword="null"/> if this parameter is not needed.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="parameterOffset">The parameter offset.</param>
		/// <returns>
		/// The parameter needed to be set from catalog value or <see langword="null"/> if this parameter is not needed.
		/// </returns>
		public IParameterValue GetLoadMomentOfInertiaValue(IDevice device, int parameterOffset)
		{
			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
			// Sub index 2 of 10512 plus offset holds the load moment of inertia, which is set to
			// "0" below.
			var loadMomentOfInertiaParameter = indexParameterManager?.GetIndexParameter(device, 10512 + parameterOffset, 2);
			if (loadMomentOfInertiaParameter == null) return null;

			var parseResult = ((IParameterManager)indexParameterManager).Parse(loadMomentOfInertiaParameter, "0", CultureInfo.InvariantCulture) as IParseResult;
			return parseResult.Successful ? parseResult.Value : null;
		}
	}
}
