namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
	using global::Engineering.ComponentModel.FunctionStrategies;

	using DorsaVo;
	using Lanrovel.Engineering.Motor.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Services;

	using Model.Device;

	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using Task = System.Threading.Tasks.Task;
	using Lanrovel.Engineering.Device.Contracts.Services;
	using Lanrovel.Engineering.Motor.Contracts.Services;
	using Lanrovel.Engineering.Device.Contracts;

	/// <summary>
	/// Maps thermal sensor choices from motor commissioning onto the sensor characteristic
	/// parameter 11593 and its interpolation point sub indices 6 to 9.
	/// </summary>
	public class MotorThermalSensorCommissioningExtension : IMotorThermalSensorCommissioningExtension, IFunctionStrategy
	{
		#region Sensor characteristic

		/// <summary>
		/// The thermal sensor characteristic value used for Thermal Supervision I (TMS).
		/// </summary>
		private const int SensorCharacteristicParameterIndex = 11593;

		/// <summary>
		/// The sub index of the thermal sensor characteristic parameter.
		/// </summary>
		private const int SensorCharacteristicParameterSubIndex = 1;

		/// <summary>
		/// This is the only qualifier used for this device; every scenario and revision in this
		/// class is keyed by it.
		/// </summary>
		internal const string SensorCharacteristicQualifier = "Standard";

		/// <summary>
		/// The characteristics supported by the device's family.
		/// Use the IIndexParameter to get all the available SensorCharacteristicQualifier values for a specific device instance.
		/// </summary>
		private static readonly Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic> CharacteristicsSupportedByDeviceFamily = new Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic>
		{
			{ 0, ThermalSensorSettings.ThermalSensorCharacteristic.KTY }, // KTY
			{ 1, ThermalSensorSettings.ThermalSensorCharacteristic.Pt1000 }, // Pt1000
			{ 2, ThermalSensorSettings.ThermalSensorCharacteristic.TwelveVplusTwoPTC }, // 1.2 V + 2 PTC
			{ 3, ThermalSensorSettings.ThermalSensorCharacteristic.Specific }, // specific
			{ 5, ThermalSensorSettings.ThermalSensorCharacteristic.PTC }, // PTC
			{ 6, ThermalSensorSettings.ThermalSensorCharacteristic.TKTY } // TKTY
		};

		/// <summary>
		/// Both points give temperature then resistance: 0 with 1000 and 200 with 1790, offered as
		/// a preset for a specific characteristic.
		/// </summary>
		private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic
			PredefinedSpecificCharacteristicForPt1000 = new ThermalSensorSettings.ApproximatedLinearCharacteristic(
				0, 1000, 200, 1790);

		private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic
			PredefinedSpecificCharacteristicForPt1000And2Ptc = new ThermalSensorSettings.ApproximatedLinearCharacteristic(
				0, 1143, 200, 1865);
		#endregion

		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>
		/// The context.
		/// </value>
		public object Context { get; set; }

		/// <summary>
		/// Gets the thermal sensor scenario data.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="parameterOffset">The parameter offset.</param>
		/// <param name="thermalSensorDescriptionData">The thermal sensor description data.</param>
		/// <returns>
		/// The thermal sensor scenario data.
		/// </returns>
		public ThermalSensorScenarioData GetThermalSensorScenarioData(IDevice device, int parameterOffset, MotorThermalSensorDescriptionData thermalSensorDescriptionData)
		{
			// Without a display name there is no product text to show, so no scenario is produced.
			if (device?.DisplayName == null)
				return null;

			// Get the product name and version
			string productNameAndVersion = device.DisplayName;

			var lxdManager = SystemManager.GetService<ILxdDescriptionManager>();
			if (lxdManager != null)
			{
				// When the device description has an identity, its localized product name plus "
				// V" and the revision replaces the display name.
				LXDDevice lxdDevice = lxdManager.GetLxd(device);

				if ((lxdDevice != null) && (lxdDevice.Identity != null))
				{
					productNameAndVersion = lxdDevice.Identity.ProductNameElement.GetLocalizedCDATA(CultureInfo.CurrentUICulture) + " V" + lxdDevice.Identity.ProductRevision;
				}
			}

			var returnValue = new ThermalSensorScenarioData(
				MotorClassification.StandardInductionMotor,
				thermalSensorDescriptionData,
				new List<string> { SensorCharacteristicQualifier },
				productNameAndVersion,
				SpecificCharacteristicAvailable(device));


			// The index is written in decimal after a "0x" prefix; with offset 0 the text is
			// "0x11593/1".
			returnValue.SetIndexIdTextForSensorCharacteristicParameter(
				SensorCharacteristicQualifier, "0x" + Convert.ToString(
					SensorCharacteristicParameterIndex + parameterOffset, 
					CultureInfo.InvariantCulture) + "/1");

			return returnValue;
		}

		/// <summary>
		/// Revises the thermal sensor parameterization.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="parameterOffset">The parameter offset.</param>
		/// <param name="thermalSensorSettings">The thermal sensor settings.</param>
		/// <param name="inputParameterValues">The input parameter values.</param>
		/// <returns>
		/// The revised parameterization.
		/// </returns>
		public IDictionary<ParameterId, IResult<object, IParameterValue>> ReviseThermalSensorParameterization(IDevice device, int parameterOffset, ThermalSensorSettings thermalSensorSettings, IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues)
		{
			// With any missing input the input dictionary is handed back unchanged, possibly as
			// null.
			if (device == null || thermalSensorSettings == null || inputParameterValues == null)
			{
				return inputParameterValues;
			}

			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

			if (indexParameterManager == null)
			{
				return inputParameterValues;
			}

			// For each relevant parameter, create a parameter value
			IResult<object, IParameterValue> sensorCharacteristicValue = null;
			IResult<object, IParameterValue> interpolationPoint1TemperatureValue = null;
			IResult<object, IParameterValue> interpolationPoint2TemperatureValue = null;
			IResult<object, IParameterValue> interpolationPoint1ResistanceValue = null;
			IResult<object, IParameterValue> interpolationPoint2ResistanceValue = null;

			// The candidate values stay null unless a characteristic is chosen, and each
			// interpolation point is only taken when its value is 0 or more.
			if (thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicQualifier) != ThermalSensorSettings.ThermalSensorCharacteristic.NotAvailable)
			{
				int characteristic = GetCharacteristicId(thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicQualifier));
				sensorCharacteristicValue = GetRevisedValue(device, SensorCharacteristicParameterIndex + parameterOffset, SensorCharacteristicParameterSubIndex, characteristic, indexParameterManager);

				if (thermalSensorSettings.SpecificCharacteristic != null)
				{
					var specificCharacteristicCandidate1 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1;
					var specificCharacteristicCandidate2 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2;

					if (specificCharacteristicCandidate1 != null && 0 <= specificCharacteristicCandidate1.Temperature)
						interpolationPoint1TemperatureValue = GetRevisedValue(device, SensorCharacteristicParameterIndex + parameterOffset, 6, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Temperature, indexParameterManager);
					if (specificCharacteristicCandidate2 != null && 0 <= specificCharacteristicCandidate2.Temperature)
						interpolationPoint2TemperatureValue = GetRevisedValue(device, SensorCharacteristicParameterIndex + parameterOffset, 7, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Temperature, indexParameterManager);

					if (specificCharacteristicCandidate1 != null && 0 <= specificCharacteristicCandidate1.Resistance)
						interpolationPoint1ResistanceValue = GetRevisedValue(device, SensorCharacteristicParameterIndex + parameterOffset,8, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Resistance, indexParameterManager);
					if (specificCharacteristicCandidate2 != null && 0 <= specificCharacteristicCandidate2.Resistance)
						interpolationPoint2ResistanceValue = GetRevisedValue(device, SensorCharacteristicParameterIndex + parameterOffset,9, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Resistance, indexParameterManager);
				}
			}

			// Records whether the characteristic parameter was in the input, so the new values are
			// added after the loop only if it was not.
			bool updated = false;

			var result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
			foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> item in inputParameterValues)
			{
				// Entries without a parameter, or whose parameter is not an index parameter, are
				// dropped from the result.
				if (item.Value?.ResultObject?.Parameter == null)
				{
					continue;
				}

				var item2 = item.Value.ResultObject.Parameter as IIndexParameter;

				if (item2 == null)
				{
					continue;
				}

				// Replace everything that is not a standard characteristic parameter, according to the thermalSensorSettings parameter.
				if (!((item2.Index == SensorCharacteristicParameterIndex + parameterOffset &&
				     (item2.SubIndex == SensorCharacteristicParameterSubIndex || item2.SubIndex == 6 || item2.SubIndex == 7 || item2.SubIndex == 8 || item2.SubIndex == 9))))
				{
					result.Add(item.Key, item.Value);
					continue;
				}

				// Replace standard characteristic parameters:
				if (item2.Index == SensorCharacteristicParameterIndex + parameterOffset && item2.SubIndex == SensorCharacteristicParameterSubIndex)
				{
					if (sensorCharacteristicValue != null)
					{
						// Keyed by the input parameter's own id so the revised value takes its
						// place.
						result.Add(item2.Id, sensorCharacteristicValue);
					}
					updated = true;
					if (interpolationPoint1TemperatureValue != null)
						result.Add(interpolationPoint1TemperatureValue.ResultObject.Parameter.Id, interpolationPoint1TemperatureValue);
					if (interpolationPoint2TemperatureValue != null)
						result.Add(interpolationPoint2TemperatureValue.ResultObject.Parameter.Id, interpolationPoint2TemperatureValue);
					if (interpolationPoint1ResistanceValue != null)
						result.Add(interpolationPoint1ResistanceValue.ResultObject.Parameter.Id, interpolationPoint1ResistanceValue);
					if (interpolationPoint2ResistanceValue != null)
						result.Add(interpolationPoint2ResistanceValue.ResultObject.Parameter.Id, interpolationPoint2ResistanceValue);
				}
			}

			if (!updated)
			{
				if (sensorCharacteristicValue != null)
				{
					result.Add(sensorCharacteristicValue.ResultObject.Parameter.Id, sensorCharacteristicValue);
				}

				if (interpolationPoint1TemperatureValue != null)
					result.Add(interpolationPoint1TemperatureValue.ResultObject.Parameter.Id, interpolationPoint1TemperatureValue);
				if (interpolationPoint2TemperatureValue != null)
					result.Add(interpolationPoint2TemperatureValue.ResultObject.Parameter.Id, interpolationPoint2TemperatureValue);
				if (interpolationPoint1ResistanceValue != null)
					result.Add(interpolationPoint1ResistanceValue.ResultObject.Parameter.Id, interpolationPoint1ResistanceValue);
				if (interpolationPoint2ResistanceValue != null)
					result.Add(interpolationPoint2ResistanceValue.ResultObject.Parameter.Id, interpolationPoint2ResistanceValue);
			}

			return result;
		}

		/// <summary>
		/// Gets the revised value.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="index">The index.</param>
		/// <param name="subIndex">The sub index.</param>
		/// <param name="valueCandidate">The value candidate.</param>
		/// <param name="indexParameterManager">The index parameter manager.</param>
		/// <returns>
		/// The revised value.
		/// </returns>
		private static IResult<object, IParameterValue> GetRevisedValue(IDevice device, int index, int subIndex, object valueCandidate, IIndexParameterManager indexParameterManager)
		{
			if (device == null || valueCandidate == null || indexParameterManager == null)
			{
				return null;
			}

			// Returns null when the device has no parameter at this index and sub index.
			IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(device, index, subIndex);
			if (indexParameter == null)
			{
				return null;
			}

			IResult<object, IParameterValue> result = null;

			try
			{
				// Only integer types are parsed; any other value, such as a floating point, yields
				// null.
				if (valueCandidate is short || valueCandidate is int || valueCandidate is long || valueCandidate is sbyte || valueCandidate is ushort || valueCandidate is uint || valueCandidate is ulong || valueCandidate is byte)
				{
					var parseResult = indexParameterManager.Parse(indexParameter, valueCandidate.ToString(), CultureInfo.InvariantCulture) as IParseResult;

					// Values the parameter rejects or marks invalid are dropped instead of being
					// written.
					if (parseResult == null || !parseResult.Successful || !parseResult.Value.IsValid)
					{
						return null;
					}

					// The result keeps the candidate text beside the parsed value.
					result = new Result<string, IParameterValue>(valueCandidate.ToString(), parseResult.Value);
				}
			}
			catch (Exception)
			{
				// Return null
			}

			return result;
		}

		/// <summary>
		/// Specifics the characteristic available.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>
		///   <c>true</c> if <see cref="ThermalSensorSettings.ThermalSensorCharacteristic.Specific"/> is available; otherwise, <c>false</c>.
		/// </returns>
		private static bool SpecificCharacteristicAvailable(IDevice device)
		{
			if (device == null) return false;

			List<int> characteristicIds = GetCharacteristicIdsSupportedByDeviceInstance(device);

			if (characteristicIds == null || characteristicIds.Count == 0)
			{
				return false;
			}

			// Device value 3 is the specific characteristic in the device family table.
			return characteristicIds.Contains(3);
		}

		/// <summary>
		/// Devices the supports thermal sensor parameterization.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>
		///   <c>true</c> if thermal sensor parameterization is supported; otherwise, <c>false</c>.
		/// </returns>
		public bool DeviceSupportsThermalSensorParameterization(IDevice device)
		{
			if (device == null) 
				return false;

			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
			if (indexParameterManager == null)
			{
				return false;
			}

			// Checks the base index without any axis offset.
			IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(device, SensorCharacteristicParameterIndex, SensorCharacteristicParameterSubIndex);

			return indexParameter != null;
		}

		/// <summary>
		/// Gets the specific characteristic (dependent of <see cref="DeviceSupportsThermalSensorParameterization"/>) for Pt1000
		/// needs to be set up manually.
		/// </summary>
		/// <value>
		/// The preset for Pt1000.
		/// </value>
		public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000
		{
			get
			{
				return PredefinedSpecificCharacteristicForPt1000;
			}
		}

		/// <summary>
		/// Gets the specific characteristic for Pt1000 and 2 PTC which needs to be set up manually.
		/// </summary>
		/// <value>
		/// The preset for Pt1000 and 2 PTC.
		/// </value>
		public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000And2Ptc
		{
			get
			{
				return PredefinedSpecificCharacteristicForPt1000And2Ptc;
			}
		}

		/// <summary>
		/// Gets the characteristic id by sensor characteristic.
		/// </summary>
		/// <param name="sensorCharacteristic">The sensor characteristic.</param>
		/// <returns>
		/// The char id or -1 if not found.
		/// </returns>
		private static int GetCharacteristicId(ThermalSensorSettings.ThermalSensorCharacteristic sensorCharacteristic)
		{
			// Linear search over the table; an enum value not in it yields -1, which no device
			// lists, so it counts as unsupported.
			foreach (KeyValuePair<int, ThermalSensorSettings.ThermalSensorCharacteristic> item in CharacteristicsSupportedByDeviceFamily)
			{
				if (item.Value.Equals(sensorCharacteristic))
				{
					return item.Key;
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets ids from index parameter allowed values.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>
		/// The list of all allowed enum values from index parameter.
		/// </returns>
		private static List<int> GetCharacteristicIdsSupportedByDeviceInstance(IDevice device)
		{
			List<int> returnValue = new List<int>();

			if (device == null)
				return returnValue;

			var indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
			if (indexParameterManager == null)
			{
				return returnValue;
			}

			// Reads the allowed values of the base index without an axis offset.
			IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(device, SensorCharacteristicParameterIndex, SensorCharacteristicParameterSubIndex);

			if (indexParameter == null)
			{
				return returnValue;
			}

			var allowedValueList = indexParameter.Option as IAllowedValueList;
			if (allowedValueList == null)
			{
				return returnValue;
			}

			// A value that cannot convert to int stops the loop, and only the ids read before it
			// are returned.
			try
			{
				foreach (var value in allowedValueList.AllowedValues.Keys)
				{
					var deviceValue = Convert.ToInt32(value.DeviceValue);

					returnValue.Add(deviceValue);
				}
			}
			catch (Exception)
			{
			}

			return returnValue;
		}

		/// <summary>
		/// Determines whether [is supported] [the specified sensor characteristic].
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="thermalSensor">The thermal sensor.</param>
		/// <returns>
		///   <c>true</c> if [is supported] [the specified sensor characteristic]; otherwise, <c>false</c>.
		/// </returns>
		public bool DeviceSupportsThermalSensor(IDevice device, string thermalSensor)
		{
			if (device == null || string.IsNullOrEmpty(thermalSensor)) return false;

			var ids = GetCharacteristicIdsSupportedByDeviceInstance(device);

			var index = GetCharacteristicId(ThermalSensorSettings.GetSensorCharacteristicFromText(thermalSensor));

			// Text that maps to no table entry gives -1 and so false.
			return ids.Contains(index);
		}
	}
}
