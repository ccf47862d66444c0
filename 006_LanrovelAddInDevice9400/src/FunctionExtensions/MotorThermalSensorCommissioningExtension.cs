/*
 * Supplies the device-specific part of motor thermal sensor commissioning. Code parameter 1190
 * selects the sensor characteristic. Codes 1191 and 1192, at subcodes 1 and 2, hold the
 * temperatures and resistances of two interpolation points. GetThermalSensorScenarioData builds a
 * scenario with the single "Standard" qualifier, and ReviseThermalSensorParameterization later
 * reads settings carrying that scenario. It rebuilds a parameter set so these codes come from the
 * settings, or keeps the incoming values when no new points are given. The support checks read
 * parameter 1190 and its allowed values from the device. Services are fetched from SystemManager
 * on each call, and no shared state is kept besides Context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    public class MotorThermalSensorCommissioningExtension : IMotorThermalSensorCommissioningExtension, IFunctionStrategy
    {
        /// <summary>
        /// Maps each device value of parameter 1190 to a characteristic. GetCharacteristicId does
        /// the reverse lookup. Device values 3 and 4 have no entry, so they never match a
        /// characteristic here.
        /// </summary>
        private static readonly Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic> CharacteristicsSupportedByDeviceFamily = new Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic>
        {
            {0, ThermalSensorSettings.ThermalSensorCharacteristic.Pt1000},
            {1, ThermalSensorSettings.ThermalSensorCharacteristic.Ptc2},
            {2, ThermalSensorSettings.ThermalSensorCharacteristic.KTypeThermocouple},
            {5, ThermalSensorSettings.ThermalSensorCharacteristic.SpecificApproximatedLinearCharacteristic},
            {6, ThermalSensorSettings.ThermalSensorCharacteristic.SpecificApproximatedLinearCharacteristicPlusPt1000}
        };

        /// <summary>
        /// Code and subcode of the characteristic parameter. The presence of this parameter on a
        /// device is also the test for whether it can be configured.
        /// </summary>
        private const int SensorCharacteristicParameterCode = 1190;
        private const int SensorCharacteristicParameterSubCode = 0;

        /// <summary>
        /// The only qualifier this class uses, both when building the scenario and when reading the
        /// chosen characteristic back from the settings.
        /// </summary>
        public const string SensorCharacteristicQualifier = "Standard";

        /// <summary>
        /// Fixed characteristics exposed through the two properties further down. Every caller
        /// receives these same shared instances.
        /// </summary>
        private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic PredefinedSpecificCharacteristicForPt1000 = new ThermalSensorSettings.ApproximatedLinearCharacteristic(0, 1000, 200, 1790);
        private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic PredefinedSpecificCharacteristicForPt1000And2Ptc = new ThermalSensorSettings.ApproximatedLinearCharacteristic(0, 1143, 200, 1865);

        // ReSharper disable once MemberCanBeProtected.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public object Context { get; set; }

        /// <summary>
        /// Returns null when the device or its display name is null. Otherwise it builds the
        /// scenario used by the commissioning dialog. The shown name defaults to the display name.
        /// When description data with an identity is available, it is replaced by the product name,
        /// localized for the current UI culture, plus " V" and the revision; for example, "Drive"
        /// and revision "2.1" give "Drive V2.1".
        /// </summary>
        public ThermalSensorScenarioData GetThermalSensorScenarioData(
            IDevice device,
            int parameterOffset,
            MotorThermalSensorDescriptionData thermalSensorDescriptionData)
        {
            if (device == null || device.DisplayName == null)
            {
                return null;
            }

            string motorThermalProtectionDeviceName = device.DisplayName;
            var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            if (lxdDescriptionManager != null)
            {
                LXDDevice lxdDevice = lxdDescriptionManager.GetLxd(device);
                if (lxdDevice != null && (lxdDevice.Identity != null))
                {
                    motorThermalProtectionDeviceName = lxdDevice.Identity.ProductNameElement.GetLocalizedCDATA(CultureInfo.CurrentUICulture)
                                       + " V" + lxdDevice.Identity.ProductRevision;
                }
            }

            var thermalSensorScenarioData = new ThermalSensorScenarioData(
                MotorClassification.DeviceSupport,
                thermalSensorDescriptionData,
                new List<string> { SensorCharacteristicQualifier },
                motorThermalProtectionDeviceName,
                true);

            // Links the qualifier to the index text of the same parameter code, 1190.
            thermalSensorScenarioData.SetIndexIdTextForSensorCharacteristicParameter(SensorCharacteristicQualifier, "C1190");
            return thermalSensorScenarioData;
        }

        /// <summary>
        /// Returns the input dictionary itself when any argument is null. Otherwise it returns a
        /// new dictionary. That dictionary drops entries without a result or parameter, entries
        /// that are not code parameters, and all 1190 entries. The four interpolation values
        /// (1191/1192, subcodes 1 and 2) are held back, and any other subcodes of 1191 and 1192 are
        /// dropped. Everything else is copied. The sensor codes are then written from the settings,
        /// and the held-back values are restored only in the case described below.
        /// </summary>
        public IDictionary<ParameterId, IResult<object, IParameterValue>> ReviseThermalSensorParameterization(IDevice device, int parameterOffset, ThermalSensorSettings thermalSensorSettings, IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues)
        {
            if (device == null || thermalSensorSettings == null || inputParameterValues == null)
            {
                return inputParameterValues;
            }
            var outputParameterValues = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            IResult<object, IParameterValue> pro5ParameterResultObject = null;
            IResult<object, IParameterValue> pro6ParameterResultObject = null;
            IResult<object, IParameterValue> pro7ParameterResultObject = null;
            IResult<object, IParameterValue> pro8ParameterResultObject = null;
            foreach (var inputParameterValue in inputParameterValues)
            {

                if (inputParameterValue.Value == null || inputParameterValue.Value.ResultObject == null ||
                    inputParameterValue.Value.ResultObject.Parameter == null)
                {
                    continue;
                }

                var codeParameter = inputParameterValue.Value.ResultObject.Parameter as ICodeParameter;
                // The old characteristic value is never passed through; it is rebuilt from the
                // settings below, or left out when no sensor is chosen.
                if (codeParameter == null ||
                    codeParameter.Code == SensorCharacteristicParameterCode)
                {
                    continue;
                }

                // The held-back values are restored only if the settings give no interpolation
                // point of their own.
                if (codeParameter.Code == 1191 && codeParameter.SubCode == 1)
                {
                    pro5ParameterResultObject = inputParameterValue.Value;
                    continue;
                }

                if (codeParameter.Code == 1191 && codeParameter.SubCode == 2)
                {
                    pro6ParameterResultObject = inputParameterValue.Value;
                    continue;
                }

                if (codeParameter.Code == 1192 && codeParameter.SubCode == 1)
                {
                    pro7ParameterResultObject = inputParameterValue.Value;
                    continue;
                }

                if (codeParameter.Code == 1192 && codeParameter.SubCode == 2)
                {
                    pro8ParameterResultObject = inputParameterValue.Value;
                    continue;
                }

                // Since 1190 and the four handled subcodes were already taken out, this removes
                // only the other subcodes of 1191 and 1192.
                if (codeParameter.Code != SensorCharacteristicParameterCode && codeParameter.Code != 1191 && codeParameter.Code != 1192)
                {
                    outputParameterValues.Add(inputParameterValue.Key, inputParameterValue.Value);
                }
            }

            bool specificCharacteristicParameterized = false;
            // With NoThermalSensor, the output contains no 1190, 1191 or 1192 entries at all.
            if (thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicQualifier) != ThermalSensorSettings.ThermalSensorCharacteristic.NoThermalSensor)
            {
                var codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                // A characteristic missing from the table gives -1. It is then added only if the
                // device parameter accepts "-1" as a valid value.
                var characteristicId = GetCharacteristicId(thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicQualifier));
                AddCodeParameterValue(device, SensorCharacteristicParameterCode, 0, characteristicId, outputParameterValues, codeParameterManager);

                // Each non-negative temperature and resistance is written on its own, and negative
                // ones are skipped. The flag is set even if AddCodeParameterValue then rejects the
                // value, for example when it is not an integral type.
                if (thermalSensorSettings.SpecificCharacteristic != null)
                {
                    var interpolationPoint1 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1;
                    var interpolationPoint2 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2;

                    if (interpolationPoint1 != null && (0 <= interpolationPoint1.Temperature))
                    {
                        AddCodeParameterValue(device, 1191, 1, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Temperature, outputParameterValues, codeParameterManager);
                        specificCharacteristicParameterized = true;
                    }

                    if (interpolationPoint2 != null && (0 <= interpolationPoint2.Temperature))
                    {
                        AddCodeParameterValue(device, 1191, 2, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Temperature, outputParameterValues, codeParameterManager);
                        specificCharacteristicParameterized = true;
                    }

                    if (interpolationPoint1 != null && (0 <= interpolationPoint1.Resistance))
                    {
                        AddCodeParameterValue(device, 1192, 1, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Resistance, outputParameterValues, codeParameterManager);
                        specificCharacteristicParameterized = true;
                    }

                    if (interpolationPoint2 != null && (0 <= interpolationPoint2.Resistance))
                    {
                        AddCodeParameterValue(device, 1192, 2, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Resistance, outputParameterValues, codeParameterManager);
                        specificCharacteristicParameterized = true;
                    }
                }

                // For example, if the settings have no specific characteristic and the motor is a
                // SpecificMotor, the four incoming 1191/1192 values are copied back under their
                // parameter ids.
                if (!specificCharacteristicParameterized &&
                    (
                        thermalSensorSettings.ThermalSensorScenarioData.MotorClassification == MotorClassification.SpecificMotor ||
                        UserWantsToParameterizeDefaultSensor(thermalSensorSettings)
                    )
                )
                {


                    if (pro5ParameterResultObject != null)
                    {
                        outputParameterValues.Add(pro5ParameterResultObject.ResultObject.Parameter.Id, pro5ParameterResultObject);
                    }

                    if (pro6ParameterResultObject != null)
                    {
                        outputParameterValues.Add(pro6ParameterResultObject.ResultObject.Parameter.Id, pro6ParameterResultObject);
                    }

                    if (pro7ParameterResultObject != null)
                    {
                        outputParameterValues.Add(pro7ParameterResultObject.ResultObject.Parameter.Id, pro7ParameterResultObject);
                    }

                    if (pro8ParameterResultObject != null)
                    {
                        outputParameterValues.Add(pro8ParameterResultObject.ResultObject.Parameter.Id, pro8ParameterResultObject);
                    }
                }
            }

            return outputParameterValues;
        }

        /// <summary>
        /// True when the text for the sensor chosen in the scenario equals the sensor value in the
        /// scenario's description data.
        /// </summary>
        private static bool UserWantsToParameterizeDefaultSensor(ThermalSensorSettings thermalSensorSettings)
        {
            var userSelectedSensorOption = ThermalSensorScenarioData.GetThermalSensorText(thermalSensorSettings.ThermalSensorScenarioData.ThermalSensor);
            var sensorOptionFromDeviceControl = thermalSensorSettings.ThermalSensorScenarioData.ThermalSensorDescriptionData.ThermalSensor;
            return userSelectedSensorOption.Equals(sensorOptionFromDeviceControl);
        }


        /// <summary>
        /// Adds a validated value for the given code and subcode to the output dictionary. Nothing
        /// is added, and no error is shown, when the manager or device is null, the parameter is
        /// unknown, the value is not integral, parsing fails or gives an invalid value, or any
        /// exception occurs, including a duplicate key in Add. For example, int 120 is parsed from
        /// "120" with the invariant culture and stored as Result("120", parsed value).
        /// </summary>
        private static void AddCodeParameterValue(
            IDevice device,
            int code,
            int subCode,
            object valueCandidate,
            Dictionary<ParameterId, IResult<object, IParameterValue>> listOfCodeParameterValues,
            ICodeParameterManager codeParameterManager)
        {
            if (codeParameterManager == null || device == null)
            {
                return;
            }

            var codeParameter = codeParameterManager.GetCodeParameter(device, code, subCode);
            if (codeParameter == null)
            {
                return;
            }

            try
            {
                // Only boxed integral types are accepted. A double, decimal, float or string value
                // is silently ignored.
                if (valueCandidate is short || valueCandidate is int || valueCandidate is long || valueCandidate is sbyte ||
                    valueCandidate is ushort || valueCandidate is uint || valueCandidate is ulong || valueCandidate is byte)
                {
                    IParseResult result = codeParameterManager.Parse(codeParameter, valueCandidate.ToString(), CultureInfo.InvariantCulture);
                    if (result == null || !result.Successful || !result.Value.IsValid)
                    {
                        return;
                    }

                    listOfCodeParameterValues.Add(codeParameter.Id, new Result<string, IParameterValue>(valueCandidate.ToString(), result.Value));
                }
            }
            catch
            {
                // Ignore any failures and do not add the code parameter value.
            }
        }

        /// <summary>
        /// A device counts as configurable exactly when the parameter manager can resolve parameter
        /// 1190, subcode 0, for it.
        /// </summary>
        public bool DeviceSupportsThermalSensorParameterization(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            var codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            if (codeParameterManager == null)
            {
                return false;
            }

            var sensorType = codeParameterManager.GetCodeParameter(device, SensorCharacteristicParameterCode, SensorCharacteristicParameterSubCode);
            return sensorType != null;
        }

        public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000 { get { return PredefinedSpecificCharacteristicForPt1000; }}

        public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000And2Ptc { get { return PredefinedSpecificCharacteristicForPt1000And2Ptc; } }


        /// <summary>
        /// Scans the table and returns the first key whose value matches. It returns -1 for
        /// characteristics with no entry, such as NoThermalSensor.
        /// </summary>
        private static int GetCharacteristicId(ThermalSensorSettings.ThermalSensorCharacteristic sensorCharacteristic)
        {
            foreach (var entry in CharacteristicsSupportedByDeviceFamily)
            {
                if (entry.Value.Equals(sensorCharacteristic))
                {
                    return entry.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the device values from parameter 1190's allowed-value list, converted with
        /// Convert.ToInt32. The list is empty when the device, manager, parameter or list is
        /// missing. A failed conversion stops the loop but keeps the ids read before it.
        /// </summary>
        private static List<int> GetCharacteristicIdsSupportedByDeviceInstance(IDevice device)
        {
            var filteredSensorIds = new List<int>();
            if (device == null)
            {
                return filteredSensorIds;
            }

            var codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            if (codeParameterManager == null)
            {
                return filteredSensorIds;
            }

            var sensorCharacteristicParameter = codeParameterManager.GetCodeParameter(device, SensorCharacteristicParameterCode, SensorCharacteristicParameterSubCode);
            if (sensorCharacteristicParameter == null)
            {
                return filteredSensorIds;
            }
            var allowedValueList = sensorCharacteristicParameter.Option as IAllowedValueList;
            if (allowedValueList == null)
            {
                return filteredSensorIds;
            }

            try
            {
                foreach (var supportedSensorId in allowedValueList.AllowedValues.Keys)
                {
                    int sensorId = Convert.ToInt32(supportedSensorId.DeviceValue);
                    filteredSensorIds.Add(sensorId);
                }
            }
            catch
            {
                // Ignore any failures and keep the characteristics read so far.
            }

            return filteredSensorIds;
        }

        /// <summary>
        /// Turns the sensor text into a characteristic and then into a table id, and checks that id
        /// against the device's allowed values. For example, Pt1000 maps to 0 and is supported only
        /// if the device lists 0. An unmapped characteristic gives -1, which matches only if the
        /// device lists -1.
        /// </summary>
        public bool DeviceSupportsThermalSensor(IDevice device, string thermalSensor)
        {
            if (device == null || string.IsNullOrEmpty(thermalSensor))
            {
                return false;
            }

            var instanceSupportedSensorIds = GetCharacteristicIdsSupportedByDeviceInstance(device);
            var thermalSensorCharacteristicId = GetCharacteristicId(ThermalSensorSettings.GetSensorCharacteristicFromText(thermalSensor));
            return instanceSupportedSensorIds.Contains(thermalSensorCharacteristicId);
        }

    }

}
