using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;

using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    /// <summary>
    /// Adapts the parameterization rules of the 9400 to the motor based commissioning.
    /// </summary>
    internal class MotorThermalSensorCommissioningExtension : IMotorThermalSensorCommissioningExtension, global::Engineering.ComponentModel.FunctionStrategies.IFunctionStrategy
    {
        /// <summary>
        /// Code 1190 subindex 0 holds the sensor characteristic; the dictionary keys below are the
        /// values written to it.
        /// </summary>
        private const int SensorCharacteristicParameterCode = 1190;
        private const int SensorCharacteristicParameterSubCode = 0;
        public const string SensorCharacteristicQualifier = "Standard";

        // Defined in the Online Help in the parameter 1190 -> user dependent generic temperature sensor
        private static readonly Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic> CharacteristicsSupportedByDeviceFamily = new Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic>
        {
            { 0, ThermalSensorSettings.ThermalSensorCharacteristic.Ptc3092 }, // = No/off
            { 1, ThermalSensorSettings.ThermalSensorCharacteristic.Pt3916 }, // = Pt1000
            { 2, ThermalSensorSettings.ThermalSensorCharacteristic.Ntc1 }, // = NC sensor
            { 5, ThermalSensorSettings.ThermalSensorCharacteristic.Ntc2 }, // = NC sensor (for AC/DC motors only)
            { 6, ThermalSensorSettings.ThermalSensorCharacteristic.Ntc3 } // NC sensor (Siemens, for K19 windings only)
        };

        // Defined in the Online Help in the parameter 1191 -> specific points of generic temperature sensor.
        private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic PredefinedSpecificCharacteristicForPt1000 = new ThermalSensorSettings.ApproximatedLinearCharacteristic(
            0,    // no temperature is defined but as we have two points we have to specify one. We 
            1000, // using 0 C as a reference point
            200,  // temp. point 2
            1790  // reasonable minimum that is safe to start the motor (originally 1000)
        );

        // Defined in the Online Help in the parameter 1191 -> specific points of generic temperature sensor.
        private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic PredefinedSpecificCharacteristicForPt1000And2Ptc = new ThermalSensorSettings.ApproximatedLinearCharacteristic(
            0,    // no temperature is defined but as we have two points we have to specify one. We 
            1143, // using 0 C as a reference point
            200,  // temp. point 2
            1865  // reasonable minimum that is safe to start the motor (originally 1050)
        );

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public object Context { get; set; }

        /// <summary>
        /// Returns the scenario data regarding the available, supported temperature sensors that are specific to the parameters of the device.
        /// </summary>
        /// <param name="device">The device identification and access information.</param>
        /// <param name="parameterOffset">The parameter offset (value system).</param>
        /// <param name="thermalSensorDescriptionData">The motor's thermal sensor description provided by the motor creator, usually from an edds.</param>
        /// <returns></returns>
        public ThermalSensorScenarioData GetThermalSensorScenarioData(IDevice device, int parameterOffset, MotorThermalSensorDescriptionData thermalSensorDescriptionData)
        {
            // Without a display name there is nothing to show as device name, so no scenario data
            // is produced.
            if (device == null || device.DisplayName == null)
                return null;

            string deviceName = device.DisplayName;

            // Try to retrieve real device description from the Lxd-file as the driver may use another name (e.g. "XYZ C engineering model")
            ILxdDescriptionManager lxDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            // The LXD lookup is optional; without the service or an identity the display name is
            // kept as it stands.
            if (lxDescriptionManager != null)
            {
                LXDDevice lxdDevice = lxDescriptionManager.GetLxd(device);
                if ((lxdDevice != null) && (lxdDevice.Identity != null))
                {
                    // The name becomes the localized product name plus " V" and the revision, for
                    // example "Drive V1.2".
                    deviceName = lxdDevice.Identity.ProductNameElement.GetLocalizedCDATA(CultureInfo.CurrentUICulture) + " V" + lxdDevice.Identity.ProductRevision;
                }
            }

            // Only the single "Standard" qualifier is offered, so all later lookups by qualifier
            // use this same key.
            ThermalSensorScenarioData Result = new ThermalSensorScenarioData(MotorClassification.ASynchronous, thermalSensorDescriptionData, new List<string> { SensorCharacteristicQualifier }, deviceName, true);
            Result.SetIndexIdTextForSensorCharacteristicParameter(SensorCharacteristicQualifier, "C1190");

            return Result;
        }

        /// <summary>
        /// Revises the parameter values for the parameterization of the temperature sensor according to the temperature sensor type retrievable via the specified device.
        /// </summary>
        /// <param name="device">The device identification and access information.</param>
        /// <param name="parameterOffset">The parameter offset (value system).</param>
        /// <param name="thermalSensorSettings">The complete thermal sensor settings that has to be parameterized in the device.</param>
        /// <param name="inputParameterValues">The input parameter values.</param>
        /// <returns></returns>
        public IDictionary<ParameterId, IResult<object, IParameterValue>> ReviseThermalSensorParameterization(IDevice device, int parameterOffset, ThermalSensorSettings thermalSensorSettings, IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues)
        {
            // With any argument missing the input is returned unchanged, which is the same
            // instance the caller passed in, not a copy.
            if (device == null || thermalSensorSettings == null || inputParameterValues == null)
            {
                return inputParameterValues;
            }

            // A new dictionary is built, so codes 1190, 1191 and 1192 from the input only reappear
            // if added back explicitly below.
            Dictionary<ParameterId, IResult<object, IParameterValue>> OutputParameterValues = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            IResult<object, IParameterValue> temperaturePointOneIResult = null, temperaturePointTwoIResult = null, resistivePointOneIResult = null, resitivePointTwoIResult = null;

            // First, add all parameters, except for the specific characteristic (if applicable) and the typical charateristic (if applicable) BUT remember its values
            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> kvp in inputParameterValues)
            {
                // Well, one never knows - the parameter's should be defined but you never know .. cough ..
                if (kvp.Value != null && kvp.Value.ResultObject != null && kvp.Value.ResultObject.Parameter != null)
                {
                    ICodeParameter parameter = kvp.Value.ResultObject.Parameter as ICodeParameter;
                    // Code 1190 is always dropped here; it is only written again below when a
                    // sensor is selected.
                    if (parameter != null && parameter.Code != SensorCharacteristicParameterCode)
                    {
                        // The four interpolation values are held back so they can be restored
                        // later if no specific points are given.
                        if (parameter.Code == 1191 && parameter.SubCode == 1)
                        {
                            temperaturePointOneIResult = kvp.Value;
                            continue;
                        }
                        if (parameter.Code == 1191 && parameter.SubCode == 2)
                        {
                            temperaturePointTwoIResult = kvp.Value;
                            continue;
                        }
                        if (parameter.Code == 1192 && parameter.SubCode == 1)
                        {
                            resistivePointOneIResult = kvp.Value;
                            continue;
                        }
                        if (parameter.Code == 1192 && parameter.SubCode == 2)
                        {
                            resitivePointTwoIResult = kvp.Value;
                            continue;
                        }

                        // Any 1191 or 1192 subcode other than 1 and 2 is dropped as well and never
                        // restored.
                        if (parameter.Code != SensorCharacteristicParameterCode && parameter.Code != 1191 && parameter.Code != 1192)
                        {
                            OutputParameterValues.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }

            bool userWantsToParameterizeSpecificPoints = false;

            // With NoSensor selected, every 1190, 1191 and 1192 value is left out of the result.
            if (thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicQualifier) != ThermalSensorSettings.ThermalSensorCharacteristic.NoSensor) // que? Parameterisierung gewuenscht => irgendeinen Sensor gewaehlt - muss dann ja nicht NoSensor sein
            {
                ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                // A characteristic not in the dictionary maps to -1, which is then passed to Parse
                // and may fail silently.
                int CharacteristicId = GetCharacteristicId(thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicQualifier));
                AddCodeParameterValue(device, SensorCharacteristicParameterCode, 0, CharacteristicId, OutputParameterValues, codeParameterManager);

                if (thermalSensorSettings.SpecificCharacteristic != null)
                {
                    ThermalSensorSettings.InterpolationPoint interpolationPoint1 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1;
                    ThermalSensorSettings.InterpolationPoint interpolationPoint2 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2;

                    // Negative temperatures or resistances mark a point as unset; only values of
                    // zero or more are written.
                    if (interpolationPoint1 != null && interpolationPoint1.Temperature >= 0)
                    {
                        AddCodeParameterValue(device, 1191, 1, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Temperature, OutputParameterValues, codeParameterManager);
                        // Setting any single point counts, so held-back device values are never
                        // mixed with user points.
                        userWantsToParameterizeSpecificPoints = true;
                    }

                    if (interpolationPoint2 != null && interpolationPoint2.Temperature >= 0)
                    {
                        AddCodeParameterValue(device, 1191, 2, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Temperature, OutputParameterValues, codeParameterManager);
                        userWantsToParameterizeSpecificPoints = true;
                    }

                    if (interpolationPoint1 != null && interpolationPoint1.Resistance >= 0)
                    {
                        AddCodeParameterValue(device, 1192, 1, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Resistance, OutputParameterValues, codeParameterManager);
                        userWantsToParameterizeSpecificPoints = true;
                    }

                    if (interpolationPoint2 != null && interpolationPoint2.Resistance >= 0)
                    {
                        AddCodeParameterValue(device, 1192, 2, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Resistance, OutputParameterValues, codeParameterManager);
                        userWantsToParameterizeSpecificPoints = true;
                    }
                }

                // Held-back values are only restored for excitedly synchronous motors or when the
                // user picked the default EDDS sensor.
                if (!userWantsToParameterizeSpecificPoints)
                {
                    // When the user opted in "Default sensor" it means that the he wants to apply the automatically found data from the edds
                    // In other words: We don't keep any parameters that we might have read from the device specifically (discarding any result results!)
                    if (thermalSensorSettings.ThermalSensorScenarioData.MotorClassification == MotorClassification.ExcitedSynchronous
                            || UserWantsToParameterizeDefaultSensor(thermalSensorSettings))
                    {
                        // In this situation we don't want to preserve any existing parameter values as we just don't know if they are from the 
                        // just selected motor - actually we know that they are NOT (!) the reason is that there is an EDDS motor descriptor with higher priority
                        // which gives us the answer: The user wants to parameterize the typecode specific (or default) characteristic etc
                        if (temperaturePointOneIResult != null)
                            OutputParameterValues.Add(temperaturePointOneIResult.ResultObject.Parameter.Id, temperaturePointOneIResult);

                        // Add throws on a duplicate key, but this cannot collide since these codes
                        // were skipped in the first loop.
                        if (temperaturePointTwoIResult != null)
                            OutputParameterValues.Add(temperaturePointTwoIResult.ResultObject.Parameter.Id, temperaturePointTwoIResult);

                        if (resistivePointOneIResult != null)
                            OutputParameterValues.Add(resistivePointOneIResult.ResultObject.Parameter.Id, resistivePointOneIResult);

                        if (resitivePointTwoIResult != null)
                            OutputParameterValues.Add(resitivePointTwoIResult.ResultObject.Parameter.Id, resitivePointTwoIResult);
                    }
                }
            }
            return OutputParameterValues;
        }

        private static bool UserWantsToParameterizeDefaultSensor(ThermalSensorSettings thermalSensorSettings)
        {
            // The user's sensor text is compared case-sensitively with the EDDS text; a null user
            // text throws here.
            string sensorTextFromUser = ThermalSensorScenarioData.GetThermalSensorText(thermalSensorSettings.ThermalSensorScenarioData.ThermalSensor);
            string defaultSensorTextFromEdds = thermalSensorSettings.ThermalSensorScenarioData.ThermalSensorDescriptionData.ThermalSensor;
            
            return sensorTextFromUser.Equals(defaultSensorTextFromEdds);
        }

        /// <summary>
        /// Failures are swallowed so that one bad value leaves the rest of the parameter set
        /// intact.
        /// </summary>
        private static void AddCodeParameterValue(IDevice device, int code, int subCode, object valueCandidate, Dictionary<ParameterId, IResult<object, IParameterValue>> listOfCodeParameterValues, ICodeParameterManager codeParameterManager)
        {
            if (codeParameterManager == null || device == null)
                return;

            ICodeParameter parameter = codeParameterManager.GetCodeParameter(device, code, subCode);

            if (parameter == null)
                return;

            try
            {
                // Only integer types are accepted; a float, decimal or string is ignored without a
                // trace.
                if ((valueCandidate is short) || (valueCandidate is int) || (valueCandidate is long)
                        || (valueCandidate is sbyte) || (valueCandidate is ushort) || (valueCandidate is uint)
                        || (valueCandidate is ulong) || (valueCandidate is byte))
                {
                    // The invariant culture keeps the integer text, for example "1790", free of
                    // locale group separators.
                    IParseResult parseResult = codeParameterManager.Parse(parameter, valueCandidate.ToString(), CultureInfo.InvariantCulture);
                    if (parseResult == null) return;
                    if (!parseResult.Successful) return; // if it didn't work - no value for it but no reason for a symphony (i.e. no exception etc)
                    if (!parseResult.Value.IsValid) return;   // if it isn't valid - no value for it

                    // no need to do all the stuff the interface wants us to do - silly hack
                    IParameterValue parameterValue = parseResult.Value;
                    IResult<string, IParameterValue> candidateResult = new Result<string, IParameterValue>(valueCandidate.ToString(), parameterValue, null);
                    // Add throws if the Id already exists; the empty catch turns that into a
                    // silent skip.
                    listOfCodeParameterValues.Add(parameter.Id, candidateResult);
               }
            }
            catch
            {
                // do not fail on non parsable stuff - just don't use it silently
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports parameterization of thermal sensor.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public bool DeviceSupportsThermalSensorParameterization(IDevice device)
        {
            if (device == null) return false;

            ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            if (codeParameterManager == null) return false;

            ICodeParameter parameter = codeParameterManager.GetCodeParameter(device, SensorCharacteristicParameterCode, SensorCharacteristicParameterSubCode);

            // Support is judged only by whether code 1190 exists on the device, not by its value
            // range.
            return (parameter != null); // The sensor characteristic parameter does exist for the selected device -> Yes, it's supported!
        }

        /// <summary>
        /// Returns a predefined approximation approach for  pt1000 temperature sensors.
        /// </summary>
        /// <value>
        /// The approximated linear characteristic.
        /// </value>
        public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000
        {
            get
            {
                return PredefinedSpecificCharacteristicForPt1000;
            }
        }

        /// <summary>
        /// Returns a predefined approximation approach for  pt1000 temperature sensors when used in series with a 2PTC-HTA-3 temperature switch.
        /// </summary>
        /// <value>
        /// The approximated linear characteristic.
        /// </value>
        public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000And2Ptc
        {
            get
            {
                return PredefinedSpecificCharacteristicForPt1000And2Ptc;
            }
        }

        /// <summary>
        /// Lookup by value; -1 is returned when the characteristic has no id for this device
        /// family.
        /// </summary>
        private static int GetCharacteristicId(ThermalSensorSettings.ThermalSensorCharacteristic sensorCharacteristic)
        {
            foreach (KeyValuePair<int, ThermalSensorSettings.ThermalSensorCharacteristic> kvp in CharacteristicsSupportedByDeviceFamily)
            {
                if (kvp.Value.Equals(sensorCharacteristic)) return kvp.Key;                
            }
            return -1;
        }

        /// <summary>
        /// Reads the actually allowed 1190 values per device type; an empty list means none could
        /// be found.
        /// </summary>
        private static List<int> GetCharacteristicIdsSupportedByDeviceInstance(IDevice device)
        {
            List<int> SupportedCharacteristicIds = new List<int>();

            if (device == null) return SupportedCharacteristicIds;

            // We get the available values for the sensor characteristics value via the parameter 1190's code - since it's
            // a mapped enum it has to! be code mapped and therefore it is possible to determine the actual (i.e. real) by drive type
            // supported range from the available code map values
            ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            if (codeParameterManager == null) return SupportedCharacteristicIds;

            ICodeParameter parameter = codeParameterManager.GetCodeParameter(device, SensorCharacteristicParameterCode, SensorCharacteristicParameterSubCode);
            if (parameter == null) return SupportedCharacteristicIds;

            IAllowedValueList allowedValueList = parameter.Option as IAllowedValueList;
            if (allowedValueList == null) return SupportedCharacteristicIds;

            try
            {
                foreach (IParameterValue value in allowedValueList.AllowedValues.Keys)
                {
                    // A value that cannot convert stops the loop, so the list keeps only the ids
                    // read up to that point.
                    int charId = Convert.ToInt32(value.DeviceValue);

                    SupportedCharacteristicIds.Add(charId);
                }
            }
            catch
            {
                // Do not fail to produce some list
            }
            return SupportedCharacteristicIds;
        }

        /// <summary>
        /// Determines whether the device supports the thermal sensor.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="thermalSensor">The thermal sensor.</param>
        /// <returns></returns>
        public bool DeviceSupportsThermalSensor(IDevice device, string thermalSensor)
        {
            if (device == null || string.IsNullOrEmpty(thermalSensor)) return false;

            List<int> CharacteristicIdsSupportedByDevice = GetCharacteristicIdsSupportedByDeviceInstance(device);
            int CharacteristicIdToBeChecked = GetCharacteristicId(ThermalSensorSettings.GetSensorCharacteristicFromText(thermalSensor));

            // An unknown sensor text gives -1, which the allowed list never holds, so the answer
            // is false.
            return CharacteristicIdsSupportedByDevice.Contains(CharacteristicIdToBeChecked);
        }
    }
}
