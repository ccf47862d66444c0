using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Implementations.DeviceApplication.DeviceStrategies;
using Lanrovel.Implementations.DeviceApplication.Properties;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Implementations.DeviceApplication
{
	/// <summary>
	/// Provides information and data defined in a downloadable application file.
	/// </summary>
	[Component]
	internal class DeviceApplicationData : IDeviceApplicationData, IComponent
	{
		#region Construction and destruction

		public DeviceApplicationData()
		{
			tracing = SystemManager.GetTracing(this);
		}

		#endregion Construction and destruction

		#region Tracing

		private readonly ITracing tracing;

		#endregion Tracing

		#region Injected services

		[Dependency]
		public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }
		[Dependency]
		public IParameterManager ParameterManager { get; set; }

		#endregion Injected services

		#region IDeviceApplicationData members
		/// <summary>
		/// Returns null when no strategy exists for the device or the preview is not a
		/// DeviceApplicationPreview instance.
		/// </summary>
		public IApplicationDescription GetApplicationDescription(IDeviceApplicationPreview deviceApplicationPreview, IDevice device)
		{
			tracing.EnterService(deviceApplicationPreview, device);
			var result = LdaDeviceStrategyFactory.GetStrategy(device)?.GetApplicationDescription(deviceApplicationPreview as DeviceApplicationPreview);
			tracing.LeaveService(result);
			return result;
		}
		/// <summary>
		/// Returns an empty string rather than null when the device has no strategy.
		/// </summary>
		public string GetApplicationInformation(IDeviceApplicationPreview deviceApplicationPreview, IDevice device)
		{
			tracing.EnterService(deviceApplicationPreview, device);
			var strategy = LdaDeviceStrategyFactory.GetStrategy(device);
			var result = string.Empty;
			if (strategy != null)
				result = strategy.GetApplicationInformation(deviceApplicationPreview as DeviceApplicationPreview);
			tracing.LeaveService(result);
			return result;
		}
		public IEnumerable<IParameterValue> GetParameterValues(IDeviceApplication deviceApplication, IDevice device)
		{
			tracing.EnterService(deviceApplication, device);
			if (deviceApplication == null)
				throw new ArgumentNullException(nameof(deviceApplication));

			var values = this.GetFilteredParameterValues(deviceApplication, this.ParameterManager.GetParameters(device));

			tracing.LeaveService(values);
			return values;
		}
		/// <summary>
		/// Parameters are keyed by the same id the parameter set uses, built from code and subcode
		/// or index and subindex; parameters with any other id type are skipped.
		/// </summary>
		public IEnumerable<IParameterValue> GetFilteredParameterValues(IDeviceApplication deviceApplication, IEnumerable<IParameter> parameters)
		{
			tracing.EnterService(deviceApplication, parameters);
			if (deviceApplication == null)
				throw new ArgumentNullException(nameof(deviceApplication));

			var values = new List<IParameterValue>();

			var parameterDictionary = new Dictionary<string, IParameter>();

			foreach (var parameter in parameters)
			{
				int index, subIndex;
				var codeId = parameter.Id as CodeId;
				var indexId = parameter.Id as IndexId;

				if (codeId != null)
				{
					index = codeId.Code;
					subIndex = codeId.SubCode;
				}
				else if (indexId != null)
				{
					index = indexId.Index;
					subIndex = indexId.SubIndex;
				}
				else continue;
				var id = ParameterValue.CreateId(index, subIndex);
				// Dictionary.Add throws if two parameters map to the same code/index and sub
				// value.
				parameterDictionary.Add(id, parameter);
			}

			var parameterValues = this.DeviceApplicationBuilder.ParametersetBuilder.GetParameterValues(deviceApplication.Parameterset);
			foreach (var parameterValue in parameterValues)
			{
				// A project value is returned as the project value and an actual device value as
				// the device value; values with any other target or an unknown id are dropped.
				if (parameterDictionary.ContainsKey(parameterValue.Id) &&
					parameterValue.Target == ParameterValueTarget.Engineering)
				{
					values.Add(this.ParameterManager.CreateParameterValue(parameterDictionary[parameterValue.Id], parameterValue.Value, null));
				}
				if (parameterDictionary.ContainsKey(parameterValue.Id) &&
				    parameterValue.Target == ParameterValueTarget.Device)
				{
					values.Add(this.ParameterManager.CreateParameterValue(parameterDictionary[parameterValue.Id], null, parameterValue.Value));
				}
			}
			tracing.LeaveService(values);
			return values;
		}
		public void SetParameterValues(IDeviceApplication deviceApplication, IEnumerable<IParameterValue> parameterValues)
		{
			tracing.EnterService(deviceApplication, parameterValues);
			if (deviceApplication == null)
				throw new ArgumentNullException(nameof(deviceApplication));
			// deviceApplication is already declared as IDeviceApplication, so this check only
			// fails for null, which is caught above.
			var iDeviceApplication = deviceApplication as IDeviceApplication;
			if (iDeviceApplication == null)
				throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplication));

			// A null list leaves the parameter set untouched instead of filling it up with
			// nothing.
			if (parameterValues != null)
			{
				var deviceApplicationParameterValues = ConvertParameterValues(parameterValues);
				this.DeviceApplicationBuilder.ParametersetBuilder.SetAndFillUpParameterValues(iDeviceApplication.Parameterset, deviceApplicationParameterValues);
			}
			tracing.LeaveService();
		}

		public void SetSafetyParameterValues(IDeviceApplication deviceApplicationFile, ISafetyData safetyData)
		{
			tracing.EnterService(deviceApplicationFile, safetyData);
			if (deviceApplicationFile == null)
				throw new ArgumentNullException(nameof(deviceApplicationFile));
			// A null safety data object is not an error; nothing is added.
			if (safetyData == null)
				return;

			var safetyFileInformation = this.DeviceApplicationBuilder.AddFile(deviceApplicationFile, safetyData.ParameterSet, FileType.SafetyFile, deviceApplicationFile.SafetyParameterSetFileName);

			// Same eight-digit invariant hex CRC format as when the file is built from the
			// project.
			this.DeviceApplicationBuilder.SetSupplement(safetyFileInformation, "SafetyParameterCrc", safetyData.ParameterSetCrc.ToString("X8", CultureSettings.InvariantSettings));
			tracing.LeaveService();
		}

		/// <summary>
		/// Converts Parameter.Contracts.Model parameter values to DeviceApplication.Contracts.Model parameter values.
		/// Note that not all parameter values are tranferred: only valid values are taken.
		/// </summary>
		private IEnumerable<ParameterValue> ConvertParameterValues(IEnumerable<IParameterValue> parameterValues)
		{
			var paramValues = new List<ParameterValue>();

			if (parameterValues == null)
				return paramValues;

			foreach (var parametervalue in parameterValues)
			{
				if (parametervalue.IsVerified)
				{
					var codeParameter = parametervalue.Parameter as ICodeParameter;
					if (codeParameter != null)
						paramValues.Add(new ParameterValue(codeParameter.Code, codeParameter.SubCode, parametervalue.Value, codeParameter.ValueDataType));
					var indexParameter = parametervalue.Parameter as IIndexParameter;
					if (indexParameter != null)
						paramValues.Add(new ParameterValue(indexParameter.Index, indexParameter.SubIndex, parametervalue.Value, indexParameter.ValueDataType));
				}
			}

			return paramValues;
		}
		#endregion IDeviceApplicationData members

		#region IComponent members
		/// <summary>
		/// Is called when the component shall preprare for service (e.g. initialization of internal structures).
		/// </summary>
		public void StartUp()
		{
			if (SystemManager.IsInitialized)
				SystemManager.InjectServices(this); // inject services to be used by the assembly
		}
		#endregion IComponent members


		/// <summary>
		/// A binary parameter set file read by the device's function strategy takes precedence; if
		/// none exists or it yields null, values come from the parameter set filtered by the device
		/// parameters.
		/// </summary>
		public IEnumerable<IParameterValue> GetParameterValuesAsDownloadPreview(IDeviceApplication deviceApplication, IDevice device)
		{
			tracing.EnterService(deviceApplication, device);
			if (deviceApplication == null)
				throw new ArgumentNullException(nameof(deviceApplication));

			IEnumerable<IParameterValue> values = null;
			IDeviceApplicationParameterValues parameterValuesFunctionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationParameterValues>(device);
			if (parameterValuesFunctionStrategy != null && parameterValuesFunctionStrategy.BinaryParameterSetFileExists(deviceApplication))
				values = parameterValuesFunctionStrategy.GetParameterValuesFromBinaryParameterSetFile(deviceApplication);

			if (values == null)
				values = this.GetFilteredParameterValues(deviceApplication, this.ParameterManager.GetParameters(device));

			tracing.LeaveService(values);
			return values;
		}

		/// <summary>
		/// Categorizes the given parameter values whether they contains values for communication or motor parameters.
		/// Evaluates the device's function strategys config whether - if no communication or motor parameter group is defined - the values shall be handled
		/// as either communication or motor parameter values.
		/// If the function strategy is not present, no additional check is made regarding handling as communication or motor parameter values.
		/// </summary>
		public void ClassifyParameterValues(IDevice device, IEnumerable<IParameterValue> parameterValues, out bool valuesForCommunicationParametersContained, out bool valuesForMotorParametersContained)
		{
			// Both out flags are set on every path; a null value list only leaves the strategy
			// defaults to decide.
			tracing.EnterService(device, parameterValues);

            // Step 1: Determine contained parameter values (only in case if a parameter group is defined).
			valuesForCommunicationParametersContained = false;
			valuesForMotorParametersContained = false;

			bool communicationParametersDefined = this.ParameterManager.CommunicationParametersAreDefined(device);
			bool isCommunicationValueFound = false;
			bool motorParametersDefined = this.ParameterManager.MotorParametersAreDefined(device);
			bool isMotorValueFound = false;

            // Is parameter group defined?; if yes, check parameters in given param set
			if (parameterValues != null && (communicationParametersDefined || motorParametersDefined))
			{
				// Stops scanning once both kinds have been found, since neither flag can change
				// afterwards.
				foreach (var parameterValue in parameterValues)
				{
					if (!isCommunicationValueFound)
					{
						if (communicationParametersDefined && parameterValue.Parameter.Attributes.IsCommunicationParameter())
							isCommunicationValueFound = true;
					}
					if (!isMotorValueFound)
					{
						if (motorParametersDefined && parameterValue.Parameter.Attributes.IsMotorParameter())
							isMotorValueFound = true;
					}
					if (isCommunicationValueFound && isMotorValueFound)
						break;
				}
			}

            // Step 2: Determine whether to handle the data as communication or motor parameter value in case no parameter group is defined in the model.
			bool downloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined = false;
			bool downloadDataAffectsMotorEvenIfParameterGroupIsUndefined = false;

			var parameterValuesFunctionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationParameterValues>(device);
			if (parameterValuesFunctionStrategy != null)
			{
				downloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined = parameterValuesFunctionStrategy.DownloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined;
				downloadDataAffectsMotorEvenIfParameterGroupIsUndefined = parameterValuesFunctionStrategy.DownloadDataAffectsMotorEvenIfParameterGroupIsUndefined;
			}

			// A group that is defined is decided only by the values; the strategy setting counts
			// only for an undefined group. E.g. motor group undefined with the strategy flag set
			// reports motor values even for an empty list.
			valuesForCommunicationParametersContained = isCommunicationValueFound || (!communicationParametersDefined && downloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined);
			valuesForMotorParametersContained = isMotorValueFound || (!motorParametersDefined && downloadDataAffectsMotorEvenIfParameterGroupIsUndefined);

			tracing.LeaveService(valuesForCommunicationParametersContained, valuesForMotorParametersContained);
		}

		/// <summary>
		/// Excludes communication and/or motor parameter values from a collection of parameter values.
		/// If a parameter group is not defined in the device's model, a parameter value information in the parameter set will not cause it to exclude,
		/// because it's not possible to determine whether the parameter value refers to communication, motor or another parameter.
		/// </summary>
		/// <param name="device">The device to determine whether communication and/or motor parameter group is defined.</param>
		/// <param name="parameterValues">All parameter values (from e.g. a device application or field device) to be filtered.</param>
		/// <param name="excludeCommunicationParameters">Indicates whether communication parameter values shall be exceptuated</param>
		/// <param name="excludeMotorParameters">Indicates whether motor parameter values shall be exceptuated</param>
		public IEnumerable<IParameterValue> ClassifyParameterValues(IDevice device, IEnumerable<IParameterValue> parameterValues, bool excludeCommunicationParameters, bool excludeMotorParameters)
		{
			tracing.EnterService(device, parameterValues);

			// With nothing to exclude, or with no group defined on the device, the input sequence
			// itself is returned unfiltered, including null.
			if (!excludeCommunicationParameters && !excludeMotorParameters)
			{
				tracing.LeaveService(parameterValues);
				return parameterValues;
			}

			bool communicationParametersDefined = this.ParameterManager.CommunicationParametersAreDefined(device);
			bool motorParametersDefined = this.ParameterManager.MotorParametersAreDefined(device);

			if (!communicationParametersDefined && !motorParametersDefined)
			{
				tracing.LeaveService(parameterValues);
				return parameterValues;
			}

			var filteredParameterValues = new List<IParameterValue>();
			foreach (var parameterValue in parameterValues)
			{
				var parameterValueIsValid = true;
				// A value of an undefined group is kept, since it cannot be told apart from other
				// parameters.
				if (excludeCommunicationParameters && communicationParametersDefined && parameterValue.Parameter.Attributes.IsCommunicationParameter())
					parameterValueIsValid = false;

				if (excludeMotorParameters && motorParametersDefined && parameterValue.Parameter.Attributes.IsMotorParameter())
					parameterValueIsValid = false;

				if (parameterValueIsValid)
					filteredParameterValues.Add(parameterValue);
			}

			tracing.LeaveService(filteredParameterValues);
			return filteredParameterValues;
		}
	}
}
