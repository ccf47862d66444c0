/*
 * Decides, for a device and a catalogue motor, whether a thermal sensor must be chosen or
 * configured during motor commissioning, and builds the data for that step. Catalogue values are
 * read from a motor description entry through GetMotorItem under four keys, either once into a
 * SelectableMotor by CreateSelectableMotor or on demand by the private Get helpers. Three private
 * predicates over those values drive both the sensor option list and the yes/no selection
 * question. Device-specific work goes to an IMotorThermalSensorCommissioningExtension looked up
 * anew in each method that takes a device. When no extension is found, methods fall back to false,
 * null or an empty dictionary. Sensor names are compared as exact, case-sensitive strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Motor
{
	/// <summary>
	/// Holds no state besides the tracing handle, so the same instance can serve any number of
	/// devices and motors.
	/// </summary>
	[Component]
	internal class MotorThermalSensorCommissioningService : IMotorThermalSensorCommissioningService
	{
		private readonly ITracing tracing; 

		public MotorThermalSensorCommissioningService()
		{
			// The tracing handle is obtained once per instance and used to log entry and exit of
			// the device-related service methods.
			tracing = SystemManager.GetTracing(this);
		}


		public bool ShowThermalSensorPage(IDevice device, ISelectableMotor selectableMotor)
		{
			tracing.EnterService(device, selectableMotor);

			bool showPage = false;

			// A null device or motor, a missing extension, or a device without sensor
			// parameterization all leave the result false, so no page is shown.
			if (device != null && selectableMotor != null)
			{
				IMotorThermalSensorCommissioningExtension strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(device);
				if (strategy != null)
				{
					if (strategy.DeviceSupportsThermalSensorParameterization(device))
					{
						// An empty sensor name or the literal "No thermal sensor exists" means
						// there is nothing to configure.
						if (!string.IsNullOrEmpty(selectableMotor.SensorToBeUsed) && !selectableMotor.SensorToBeUsed.Equals("No thermal sensor exists"))
						{
							// This page shall be displayed only if the selected sensor type is not known by the device firmware 
							// (because if the firmware knows this sensor type, then this firmware knows must handle the sensor...)
							if (!ThermalSensorSettings.IsKnownSensor(selectableMotor.SensorToBeUsed) || !strategy.DeviceSupportsThermalSensor(device, selectableMotor.SensorToBeUsed))
							{
								showPage = true;
							}
						}
					}
				}
			}

			tracing.LeaveService(showPage);
			return showPage;
		}




		public ThermalSensorScenarioData GetThermalSensorScenarioData(IDevice device, int parameterOffset, ISelectableMotor selectableMotor)
		{
			tracing.EnterService(device, selectableMotor);

			// Stays null when no extension exists or the extension returns null; callers must
			// handle a null result.
			ThermalSensorScenarioData result = null;

			IMotorThermalSensorCommissioningExtension strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(device);
			if (strategy != null)
			{
				result = strategy.GetThermalSensorScenarioData(device, parameterOffset, selectableMotor.ThermalSensorDescriptionData);

				// Without a selected sensor name, the extension's data is returned untouched: no
				// motor name, sensor or text is filled in.
				if (result != null && !string.IsNullOrEmpty(selectableMotor.SensorToBeUsed))
				{
					string motorContext = string.Empty;
					string motorNameFirstTranslation = string.Empty;
					string motorNameAmericanTranslation = string.Empty;
					// One pass over the translations collects three candidates. The first is the
					// first non-empty name in key order; the others are the names for the current
					// UI culture and for LXD.CiEnUs.
					foreach (CultureInfo cultureInfo in selectableMotor.MotorDescriptionIndexEntry.MotorNameList.Keys)
					{
						if (string.IsNullOrEmpty(motorNameFirstTranslation))
						{
							motorNameFirstTranslation = selectableMotor.MotorDescriptionIndexEntry.MotorNameList[cultureInfo];
						}

						if (cultureInfo.Equals(CultureInfo.CurrentUICulture))
						{
							motorContext = selectableMotor.MotorDescriptionIndexEntry.MotorNameList[cultureInfo];
						}

						if (cultureInfo.Equals(LXD.CiEnUs))
						{
							motorNameAmericanTranslation = selectableMotor.MotorDescriptionIndexEntry.MotorNameList[cultureInfo];
						}
					}

					// Fallback order is current UI culture, then LXD.CiEnUs, then the first
					// translation. For example, with only German and LXD.CiEnUs names and a French
					// UI, the LXD.CiEnUs name is used.
					if (string.IsNullOrEmpty(motorContext))
					{
						motorContext = motorNameAmericanTranslation;
					}

					if (string.IsNullOrEmpty(motorContext))
					{
						motorContext = motorNameFirstTranslation;
					}

					result.MotorContext = motorContext;

					// The two "No thermal sensor ..." markers and unknown names are classified
					// first. In those three cases InverterSupportsThermalSensor and
					// ApproximatedLinearCharacteristic keep whatever the extension returned.
					if (selectableMotor.SensorToBeUsed.Equals("No thermal sensor exists"))
					{
						result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.NoThermalSensorExists;
					}
					else if (selectableMotor.SensorToBeUsed.Equals("No thermal sensor parameterization"))
					{
						result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.NoThermalSensorParameterization;
					}
					else if (!ThermalSensorSettings.IsKnownSensor(selectableMotor.SensorToBeUsed))
					{
						result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Unknown;
					}
					else
					{
						// A name that IsKnownSensor accepts but that matches none of the five
						// strings below leaves ThermalSensor as the extension set it.
						if (selectableMotor.SensorToBeUsed.Equals("KTY83-110"))
						{
							result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Kty83_110;
						}

						if (selectableMotor.SensorToBeUsed.Equals("KTY83+2xPTC"))
						{
							result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Kty83_Ptc;
						}

						if (selectableMotor.SensorToBeUsed.Equals("KTY84-130"))
						{
							result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Kty84_130;
						}

						if (selectableMotor.SensorToBeUsed.Equals("PT1000"))
						{
							result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Pt1000;
						}

						if (selectableMotor.SensorToBeUsed.Equals("PT1000+2xPTC"))
						{
							result.ThermalSensor = Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Pt1000_Ptc;
						}

						// Firmware support is asked with the raw name, not with the mapped enum
						// value.
						if (strategy.DeviceSupportsThermalSensor(device, selectableMotor.SensorToBeUsed))
						{
							// The firmware support the selected thermal sensor.
							// No approzimation with two StrAdd(i) contacts required.
							result.InverterSupportsThermalSensor = InverterFirmwareSupportsThermalSensor.Yes;
						}
						else
						{
							// The firmware doesn't support the selected thermal sensor.
							// Probably an approximation with two StrAdd(i) contacts required.
							result.InverterSupportsThermalSensor = InverterFirmwareSupportsThermalSensor.No;

							// Only the two PT1000 variants get a replacement characteristic from
							// the extension. KTY variants without firmware support are marked No
							// but get no characteristic here.
							if (result.ThermalSensor == Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Pt1000)
							{
								result.ApproximatedLinearCharacteristic = strategy.SpecificCharacteristicForPt1000;
							}

							if (result.ThermalSensor == Lanrovel.Engineering.Motor.Contracts.Model.ThermalSensor.Pt1000_Ptc)
							{
								result.ApproximatedLinearCharacteristic = strategy.SpecificCharacteristicForPt1000And2Ptc;
							}
						}
					}

					// Text is taken from the enum value first, then from the raw sensor name, and
					// is never left null.
					result.ThermalSensorText = ThermalSensorScenarioData.GetThermalSensorText(result.ThermalSensor);
					if (result.ThermalSensorText == null)
					{
						result.ThermalSensorText = selectableMotor.SensorToBeUsed;
					}

					if (result.ThermalSensorText == null)
					{
						result.ThermalSensorText = string.Empty;
					}
				}
			}

			tracing.LeaveService(result);
			return result;
		}



		public SortedDictionary<ParameterId, IResult<string, IParameterValue>> ReviseThermalSensorParameterization(IDevice device, int parameterOffset, ThermalSensorSettings thermalSensorSettings, SortedDictionary<ParameterId, IResult<string, IParameterValue>> inputParameterValues)
		{
			tracing.EnterService(device, thermalSensorSettings, inputParameterValues);

			// Returned empty, never null, when the device has no extension.
			SortedDictionary<ParameterId, IResult<string, IParameterValue>> result = new SortedDictionary<ParameterId, IResult<string, IParameterValue>>();

			IMotorThermalSensorCommissioningExtension strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(device);
			if (strategy != null)
			{
				SortedDictionary<ParameterId, IResult<object, IParameterValue>> resultPreliminary = new SortedDictionary<ParameterId, IResult<object, IParameterValue>>();

				// The extension works on object-typed results, so each entry is copied into a
				// dictionary of that type. Keys and values are carried over unchanged.
				foreach (KeyValuePair<ParameterId, IResult<string, IParameterValue>> item in inputParameterValues)
				{
					resultPreliminary.Add(item.Key, item.Value);
				}

				// The input collection and the output collection are dictionaries with different value TYPE (string/object)

				foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> item in strategy.ReviseThermalSensorParameterization(device, parameterOffset, thermalSensorSettings, resultPreliminary))
				{
					// Each context is turned back into a string with ToString. Result and error
					// objects are passed through as they are.
					result.Add(item.Key, new Result<string, IParameterValue>(item.Value.ContextObject.ToString(), item.Value.ResultObject, item.Value.ErrorObject));
				}
			}

			tracing.LeaveService(result);
			return result;
		}



		public IDictionary<ParameterId, IResult<object, IParameterValue>> ReviseThermalSensorParameterization(IDevice device, int parameterOffset, ThermalSensorSettings thermalSensorSettings, IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues)
		{
			tracing.EnterService(device, thermalSensorSettings, inputParameterValues);

			Dictionary<ParameterId, IResult<object, IParameterValue>> result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

			IMotorThermalSensorCommissioningExtension strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(device);
			if (strategy != null)
			{
				// The extension's output is copied into a new Dictionary, so later changes by the
				// caller do not reach the extension's collection.
				result = new Dictionary<ParameterId, IResult<object, IParameterValue>>(strategy.ReviseThermalSensorParameterization(device, parameterOffset, thermalSensorSettings, inputParameterValues));
			}
			
			tracing.LeaveService(result);
			return result;
		}



		/// <summary>
		/// Reads the four catalogue values through the Get helpers and applies the same rules as
		/// the data-based overload below. A null entry gives false.
		/// </summary>
		public bool UserHasToSelectThermalSensor(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				return false;
			}

			MotorThermalSensorDescriptionData motorThermalSensorDescriptionData = new MotorThermalSensorDescriptionData()
			{
				ThermalSensor = GetSensor(motorDescriptionIndexEntry),
				ThermalSensorOld = GetSensorOld(motorDescriptionIndexEntry),
				Kennung = GetKennung(motorDescriptionIndexEntry),
				AvailableWithoutThermalSensor = GetAvailableWithoutSensor(motorDescriptionIndexEntry)
			};

			return UserHasToSelectThermalSensor(motorThermalSensorDescriptionData);
		}



		/// <summary>
		/// Returns true exactly when ThermalSensorOptions for the same data would list more than
		/// one name. Each of the three conditions checked here adds one entry there. With no
		/// catalogue sensor, the answer is false and no option list exists.
		/// </summary>
		public bool UserHasToSelectThermalSensor(MotorThermalSensorDescriptionData motorThermalSensorDescriptionData)
		{
			if (motorThermalSensorDescriptionData == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(motorThermalSensorDescriptionData.ThermalSensor))
			{
				return false;
			}

			if (SensorIsKtyAndSensorOldIsEmpty(motorThermalSensorDescriptionData.ThermalSensor, motorThermalSensorDescriptionData.ThermalSensorOld))
			{
				return true;
			}

			if (SensorIsPt1000AndSensorOldIsKty(motorThermalSensorDescriptionData.ThermalSensor, motorThermalSensorDescriptionData.ThermalSensorOld))
			{
				return true;
			}

			if (MotorCouldBeWithoutSensor(motorThermalSensorDescriptionData.Kennung, motorThermalSensorDescriptionData.AvailableWithoutThermalSensor))
			{
				return true;
			}

			return false;
		}



		/// <summary>
		/// Mirrors UserHasToSelectThermalSensor: a null entry yields null rather than an empty
		/// list.
		/// </summary>
		public IList<string> ThermalSensorOptions(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				return null;
			}

			MotorThermalSensorDescriptionData motorThermalSensorDescriptionData = new MotorThermalSensorDescriptionData()
			{
				ThermalSensor = GetSensor(motorDescriptionIndexEntry),
				ThermalSensorOld = GetSensorOld(motorDescriptionIndexEntry),
				Kennung = GetKennung(motorDescriptionIndexEntry),
				AvailableWithoutThermalSensor = GetAvailableWithoutSensor(motorDescriptionIndexEntry)
			};

			return ThermalSensorOptions(motorThermalSensorDescriptionData);
		}




		/// <summary>
		/// The catalogue sensor always comes first, so index 0 is the default choice. For example,
		/// ThermalSensor "PT1000", ThermalSensorOld "KTY83-110", Kennung "N5" and
		/// AvailableWithoutThermalSensor "1" give ["PT1000", "KTY83-110", "No thermal sensor
		/// exists"].
		/// </summary>
		public IList<string> ThermalSensorOptions(MotorThermalSensorDescriptionData motorThermalSensorDescriptionData)
		{
			if (motorThermalSensorDescriptionData == null)
			{
				return null;
			}

			if (string.IsNullOrEmpty(motorThermalSensorDescriptionData.ThermalSensor))
			{
				return null;
			}

			List<string> result = new List<string>() { motorThermalSensorDescriptionData.ThermalSensor };

			// A KTY sensor with no old sensor gets its PT1000 counterpart. For example,
			// "KTY83-110" with Kennung "S1" gives ["KTY83-110", "PT1000"]; no "No thermal sensor
			// exists" entry is added because the Kennung starts with "S".
			if (SensorIsKtyAndSensorOldIsEmpty(motorThermalSensorDescriptionData.ThermalSensor, motorThermalSensorDescriptionData.ThermalSensorOld))
			{
				if (motorThermalSensorDescriptionData.ThermalSensor.Equals("KTY83-110"))
				{
					result.Add("PT1000");
				}

				if (motorThermalSensorDescriptionData.ThermalSensor.Equals("KTY83+2xPTC"))
				{
					result.Add("PT1000+2xPTC");
				}
			}

			if (SensorIsPt1000AndSensorOldIsKty(motorThermalSensorDescriptionData.ThermalSensor, motorThermalSensorDescriptionData.ThermalSensorOld))
			{
				result.Add(motorThermalSensorDescriptionData.ThermalSensorOld);
			}

			if (MotorCouldBeWithoutSensor(motorThermalSensorDescriptionData.Kennung, motorThermalSensorDescriptionData.AvailableWithoutThermalSensor))
			{
				result.Add("No thermal sensor exists");
			}

			return result;
		}



		/// <summary>
		/// Unlike the other entry-based methods, a null entry throws here instead of returning null
		/// or false.
		/// </summary>
		public ISelectableMotor CreateSelectableMotor(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				throw new ArgumentNullException(nameof(motorDescriptionIndexEntry));
			}

			SelectableMotor result = new SelectableMotor()
			{
				MotorDescriptionIndexEntry = motorDescriptionIndexEntry,
				ThermalSensorDescriptionData = new MotorThermalSensorDescriptionData()
			};

			// Each of the four items is stored as null when it is missing or reports an error, so
			// callers cannot tell those two cases apart.
			IResult<IMotorItem> itemThermalSensor = motorDescriptionIndexEntry.GetMotorItem("ThermalSensor");
			if (itemThermalSensor != null && !itemThermalSensor.HasError)
			{
				result.ThermalSensorDescriptionData.ThermalSensor = itemThermalSensor.ResultObject.Value;
			}
			else
			{
				result.ThermalSensorDescriptionData.ThermalSensor = null;
			}

			// The sensor to be used starts as the catalogue sensor and may be null. It is later
			// replaced by the user's choice from ThermalSensorOptions.
			result.SensorToBeUsed = result.ThermalSensorDescriptionData.ThermalSensor;

			IResult<IMotorItem> itemThermalSensorOld = motorDescriptionIndexEntry.GetMotorItem("ThermalSensorOld");
			if (itemThermalSensorOld != null && !itemThermalSensorOld.HasError)
			{
				result.ThermalSensorDescriptionData.ThermalSensorOld = itemThermalSensorOld.ResultObject.Value;
			}
			else
			{
				result.ThermalSensorDescriptionData.ThermalSensorOld = null;
			}

			IResult<IMotorItem> itemAvailableWithoutThermalSensor = motorDescriptionIndexEntry.GetMotorItem("AvailableWithoutThermalSensor");
			if (itemAvailableWithoutThermalSensor != null && !itemAvailableWithoutThermalSensor.HasError)
			{
				result.ThermalSensorDescriptionData.AvailableWithoutThermalSensor = itemAvailableWithoutThermalSensor.ResultObject.Value;
			}
			else
			{
				result.ThermalSensorDescriptionData.AvailableWithoutThermalSensor = null;
			}

			IResult<IMotorItem> itemKennung = motorDescriptionIndexEntry.GetMotorItem("Kennung");
			if (itemKennung != null && !itemKennung.HasError)
			{
				result.ThermalSensorDescriptionData.Kennung = itemKennung.ResultObject.Value;
			}
			else
			{
				result.ThermalSensorDescriptionData.Kennung = null;
			}

			return result;
		}



		/// <summary>
		/// Returns false when no extension is registered for the device; otherwise the extension
		/// decides.
		/// </summary>
		public bool DeviceSupportsThermalSensorParameterization(Lanrovel.Model.Device.IDevice device)
		{
			IMotorThermalSensorCommissioningExtension strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorThermalSensorCommissioningExtension>(device);
			if (strategy == null)
			{
				return false;
			}

			return strategy.DeviceSupportsThermalSensorParameterization(device);
		}



		/// <summary>
		/// True only for the two KTY83 names when no old sensor is recorded. Null and empty old
		/// values count as empty.
		/// </summary>
		private static bool SensorIsKtyAndSensorOldIsEmpty(string sensor, string sensorOld)
		{
			bool sensorIsKty =
				sensor != null &&
				(sensor.Equals("KTY83-110") || sensor.Equals("KTY83+2xPTC"));

			bool sensorOldIsEmpty = string.IsNullOrEmpty(sensorOld);

			return sensorIsKty && sensorOldIsEmpty;
		}



		/// <summary>
		/// True when the current sensor is a PT1000 variant and the old one is either KTY83
		/// variant; the two need not be a matching pair.
		/// </summary>
		private static bool SensorIsPt1000AndSensorOldIsKty(string sensor, string sensorOld)
		{
			bool sensorIsKpt1000 =
				sensor != null &&
				(sensor.Equals("PT1000") || sensor.Equals("PT1000+2xPTC"));

			bool sensorOldIsKty =
				sensorOld != null &&
				(sensorOld.Equals("KTY83-110") || sensorOld.Equals("KTY83+2xPTC"));

			return sensorIsKpt1000 && sensorOldIsKty;
		}



		private static bool MotorCouldBeWithoutSensor(string kennung, string availableWithoutSensor)
		{
			// Evaluates to true for a null Kennung and for any value not starting with "S". An
			// empty string also gives true; "S..." gives false.
			bool kennungIsFittingForMotorWithoutSensor =
				kennung == null || !kennung.StartsWith("S") && !kennung.StartsWith("N") || kennung.StartsWith("N");

			// A missing or empty value allows the no-sensor option; any value other than "1", such
			// as "0", blocks it.
			bool availableWithoutSensorIsFittingForMotorWithoutSensor =
				string.IsNullOrEmpty(availableWithoutSensor) || availableWithoutSensor.Equals("1");

			return kennungIsFittingForMotorWithoutSensor && availableWithoutSensorIsFittingForMotorWithoutSensor;
		}




		/// <summary>
		/// Same lookup as in CreateSelectableMotor for the ThermalSensor key. It returns null on a
		/// null entry, a missing item or an item with an error.
		/// </summary>
		private static string GetSensor(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				return null;
			}

			IResult<IMotorItem> item = motorDescriptionIndexEntry.GetMotorItem("ThermalSensor");
			if (item != null && !item.HasError)
			{
				return item.ResultObject.Value;
			}

			return null;
		}




		/// <summary>
		/// Reads the ThermalSensorOld key with the same null-on-missing-or-error rule as GetSensor.
		/// </summary>
		private static string GetSensorOld(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				return null;
			}

			IResult<IMotorItem> item = motorDescriptionIndexEntry.GetMotorItem("ThermalSensorOld");
			if (item != null && !item.HasError)
			{
				return item.ResultObject.Value;
			}

			return null;
		}




		/// <summary>
		/// Reads the AvailableWithoutThermalSensor key with the same null-on-missing-or-error rule.
		/// Its null result later allows the no-sensor option in MotorCouldBeWithoutSensor.
		/// </summary>
		private static string GetAvailableWithoutSensor(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				return null;
			}

			IResult<IMotorItem> item = motorDescriptionIndexEntry.GetMotorItem("AvailableWithoutThermalSensor");
			if (item != null && !item.HasError)
			{
				return item.ResultObject.Value;
			}

			return null;
		}




		/// <summary>
		/// Reads the Kennung key with the same null-on-missing-or-error rule. A null Kennung counts
		/// as fitting a motor without a sensor.
		/// </summary>
		private static string GetKennung(IMotorDescriptionIndexEntry motorDescriptionIndexEntry)
		{
			if (motorDescriptionIndexEntry == null)
			{
				return null;
			}

			IResult<IMotorItem> item = motorDescriptionIndexEntry.GetMotorItem("Kennung");
			if (item != null && !item.HasError)
			{
				return item.ResultObject.Value;
			}

			return null;
		}
	}
}
