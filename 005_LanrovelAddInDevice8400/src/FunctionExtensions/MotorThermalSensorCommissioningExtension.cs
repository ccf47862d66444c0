/*
 * Adapts the generic motor thermal sensor commissioning flow to the 8400 inverter. The sensor
 * characteristic is stored in code parameter 1190, with subcode 1 for the resolver input and
 * subcode 2 for the multi-encoder input. Custom interpolation points are stored in 1191
 * (temperatures) and 1192 (resistances). GetThermalSensorScenarioData describes the qualifiers and
 * parameter index texts the device offers, and ReviseThermalSensorParameterization rewrites a set
 * of parameter values from the chosen ThermalSensorSettings. Characteristic selections become
 * device values through a fixed id table, and the support checks read parameter 1190/1 and its
 * allowed values from the code parameter manager service.
 */
namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using global::Engineering.ComponentModel.FunctionStrategies;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using DorsaVo;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Motor.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Motor thermal sensor commissioning implementation of Lanrovel device 8400 based on its abstraction of motor thermal sensor commissioning.
    /// </summary>
    public class MotorThermalSensorCommissioningExtension : IMotorThermalSensorCommissioningExtension, IFunctionStrategy
    {
        #region Members

        /// <summary>
        /// Code parameter holding the sensor characteristic selection; subcode 1 is written for the
        /// resolver qualifier and subcode 2 for the multi-encoder qualifier.
        /// </summary>
        private const int SensorCharacteristicParameterCode = 1190;

        /// <summary>
        /// Subcode used by the support checks: a device counts as supporting thermal sensor
        /// parameterization when 1190/1 exists, and the allowed values of 1190/1 define the
        /// supported characteristic ids.
        /// </summary>
        private const int SensorCharacteristicParameterSubCode = 1;

        /// <summary>
        /// for resolver as motor's thermal sensor 
        /// </summary>
        public const string SensorCharacteristicResolverQualifier = "Resolver";

        /// <summary>
        /// for multiple encoder as motor's thermal sensor 
        /// </summary>
        public const string SensorCharacteristicMultipleEncoderQualifier = "MultiEncoder";

        #endregion

        #region Public Properties

        /// <summary>
        /// The context in which the FunctionStrategy has been found. Optional.
        /// </summary>
        public object Context { get; set; }

        #endregion

        ///<inheritdoc/>
        public ThermalSensorScenarioData GetThermalSensorScenarioData(
          IDevice device,
          int parameterOffset, 
          MotorThermalSensorDescriptionData thermalSensorDescriptionData)
        {
            // Without a display name there is no fallback text for the inverter, so no scenario
            // data is produced.
            if (device == null || device.DisplayName == null)
            {
                return null;
            }

            // Fallback name, replaced below only when the LXD description provides an identity.
            string displayName = device.DisplayName;
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            if (lxdDescriptionManager != null)
            {
                LXDDevice lxdDevice = lxdDescriptionManager.GetLxd(device);
                if (lxdDevice != null)
                {
                    if (lxdDevice.Identity != null)
                    {
                        // Built from the localized product name, " V" and the product revision,
                        // using the current UI culture.
                        displayName = lxdDevice.Identity.ProductNameElement.GetLocalizedCDATA(CultureInfo.CurrentUICulture)
                                      + " V" + lxdDevice.Identity.ProductRevision;
                    }
                }
            }

            // Both qualifiers are offered; each is mapped just below to the 1190 subcode that
            // ReviseThermalSensorParameterization writes for it.
            var thermalSensorScenarioData = new ThermalSensorScenarioData(
              motorClassification: MotorClassification.Synchronous, /* Only applicable in case of device's classification "Synchronous" */
              thermalSensorDescriptionData: thermalSensorDescriptionData,
              sensorCharacteristicsQualifierList: new List<String> { SensorCharacteristicResolverQualifier, SensorCharacteristicMultipleEncoderQualifier },
              inverterNameAndVersion: displayName,
              inverterProvidesSpecificCharacteristic: true);

            thermalSensorScenarioData.SetIndexIdTextForSensorCharacteristicParameter(SensorCharacteristicResolverQualifier, "C1190/1");
            thermalSensorScenarioData.SetIndexIdTextForSensorCharacteristicParameter(SensorCharacteristicMultipleEncoderQualifier, "C1190/2");
            return thermalSensorScenarioData;
        }

        ///<inheritdoc/>
        public IDictionary<ParameterId, IResult<object, IParameterValue>> ReviseThermalSensorParameterization(
          IDevice device,
          int parameterOffset,
          ThermalSensorSettings thermalSensorSettings,
          IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues)
        {
            // Nothing to revise, so the caller gets its own dictionary back rather than a new one.
            if (device == null || thermalSensorSettings == null || inputParameterValues == null)
            {
                return inputParameterValues; 
            }

            // A new dictionary is returned to the caller; the input dictionary is only read.
            var outputParameterValues = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
            IResult<object, IParameterValue> cpvSensorCharacteristic1 = null;
            IResult<object, IParameterValue> cpvSensorCharacteristic2 = null;
            IResult<object, IParameterValue> cpvInterpolationPointTemperature1 = null;
            IResult<object, IParameterValue> cpvInterpolationPointTemperature2 = null;

            // Copy all other parameters through, and separate the code parameters relevant for specific thermal sensor parameterization:
            foreach (KeyValuePair<ParameterId, IResult<object, IParameterValue>> kvp in inputParameterValues)
            {
                // Entries failing these checks, entries whose parameter is not a code parameter,
                // and every entry for code 1190 are left out of the output; 1190 values are
                // produced only from the settings below.
                if (kvp.Value != null && kvp.Value.ResultObject != null && kvp.Value.ResultObject.Parameter != null)
                {
                    var codeParameter = kvp.Value.ResultObject.Parameter as ICodeParameter;
                    if (codeParameter != null && codeParameter.Code != SensorCharacteristicParameterCode)
                    {
                        // Held back instead of copied: 1191/1 and 1191/2 are the temperatures and
                        // 1192/1 and 1192/2 the resistances of the two interpolation points. They
                        // are restored only if no custom value replaces them, and 1191 or 1192
                        // entries with any other subcode are dropped.
                        if (codeParameter.Code == 1191 && codeParameter.SubCode == 1)
                        {
                            cpvInterpolationPointTemperature1 = kvp.Value;
                        }
                        else if (codeParameter.Code == 1191 && codeParameter.SubCode == 2)
                        {
                            cpvInterpolationPointTemperature2 = kvp.Value;
                        }
                        else if (codeParameter.Code == 1192 && codeParameter.SubCode == 1)
                        {
                            cpvSensorCharacteristic1 = kvp.Value;
                        }
                        else if (codeParameter.Code == 1192 && codeParameter.SubCode == 2)
                        {
                            cpvSensorCharacteristic2 = kvp.Value;
                        }
                        else if (codeParameter.Code != SensorCharacteristicParameterCode 
                            && codeParameter.Code != 1191 && codeParameter.Code != 1192)
                        {
                            // Keeps the key from the input, unlike the held-back values, which are
                            // re-added under their parameter Id.
                            outputParameterValues.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }

            // For multiple encoder as motor's thermal sensor the sensor characteristic is always predefined, so it should read from scheme
            // For resolver as motor's thermal sensor the sensor characteristic could be 6 possible candidates, some of them should read from scheme, 
            // but some should be self-defined. So if characteristic is specific, now get it from resource:
            var sensorCharacteristicResolver = thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicResolverQualifier);
            var sensorCharacteristicMultiEncoder = thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicMultipleEncoderQualifier);
            bool sensorCharacteristicSpecificValueWasParameterizedOfAnyMotor = false;
            // If neither qualifier yields a non-default characteristic, this whole block is
            // skipped and the held-back 1191/1192 values are not returned at all.
            if (sensorCharacteristicResolver != default(ThermalSensorSettings.ThermalSensorCharacteristic)
                || sensorCharacteristicMultiEncoder != default(ThermalSensorSettings.ThermalSensorCharacteristic))
            {
                // Fetched once and shared by every AddCodeParameterValue call below; if it is null
                // those calls add nothing.
                var codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                if (thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicResolverQualifier) != default(ThermalSensorSettings.ThermalSensorCharacteristic))
                {
                    int idResolver = GetCharacteristicId(thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicResolverQualifier));
                    // Example: a resolver characteristic of DefaultPT1000InSeriesWithTwoPTCSensors
                    // maps to id 1, so 1190/1 receives "1". An unmapped characteristic gives -1,
                    // which is added only if the device parameter accepts it as valid.
                    AddCodeParameterValue(device, SensorCharacteristicParameterCode, 1, idResolver, outputParameterValues, codeParameterManager);
                }

                if (thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicMultipleEncoderQualifier) != default(ThermalSensorSettings.ThermalSensorCharacteristic))
                {
                    int idMultiEncoder = GetCharacteristicId(thermalSensorSettings.GetSensorCharacteristic(SensorCharacteristicMultipleEncoderQualifier));
                    AddCodeParameterValue(device, SensorCharacteristicParameterCode, 2, idMultiEncoder, outputParameterValues, codeParameterManager);
                }

                // Each of the four values is written separately, and only when its point exists
                // and the value is not negative, so a negative temperature or resistance leaves
                // that value unwritten.
                if (thermalSensorSettings.SpecificCharacteristic != null)
                {
                    // For thermal sensor resolver with specific sensor characteristic has been set, then interpolation points also should be set from resource

                    ThermalSensorSettings.InterpolationPoint interpolationPoint1 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1;
                    ThermalSensorSettings.InterpolationPoint interpolationPoint2 = thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2;
                    if (interpolationPoint1 != null && 0 <= interpolationPoint1.Temperature)
                    {
                        AddCodeParameterValue(device, 1191, 1, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Temperature, outputParameterValues, codeParameterManager);
                        // Any single written value counts as a custom characteristic and stops all
                        // four held-back input values from being restored below.
                        sensorCharacteristicSpecificValueWasParameterizedOfAnyMotor = true;
                    }

                    if (interpolationPoint2 != null && 0 <= interpolationPoint2.Temperature)
                    {
                        AddCodeParameterValue(device, 1191, 2, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Temperature, outputParameterValues, codeParameterManager);
                        sensorCharacteristicSpecificValueWasParameterizedOfAnyMotor = true;
                    }

                    if (interpolationPoint1 != null && 0 <= interpolationPoint1.Resistance)
                    {
                        AddCodeParameterValue(device, 1192, 1, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint1.Resistance, outputParameterValues, codeParameterManager);
                        sensorCharacteristicSpecificValueWasParameterizedOfAnyMotor = true;
                    }

                    if (interpolationPoint2 != null && 0 <= interpolationPoint2.Resistance)
                    {
                        AddCodeParameterValue(device, 1192, 2, thermalSensorSettings.SpecificCharacteristic.InterpolationPoint2.Resistance, outputParameterValues, codeParameterManager);
                        sensorCharacteristicSpecificValueWasParameterizedOfAnyMotor = true;
                    }
                }

                // Reached when no custom value was written, which includes the case where
                // SpecificCharacteristic is null.
                if (!sensorCharacteristicSpecificValueWasParameterizedOfAnyMotor)
                {
                    // none of the encoder-motor's characteristic was set, there are two possible case:
                    // case 1: motor is not synchronous at all (Asynchronous), thermal sensor is always defined by scheme, so parameterization could be done directly
                    // case 2: Synchronous motor, in this case the scheme would be used as preset by default, so if customer doesn't explicitly want to predefined value, 
                    //         the code-parameterization should be skipped
                    if (thermalSensorSettings.ThermalSensorScenarioData.MotorClassification == MotorClassification.Asynchronous 
                        || UserWantsToParameterizeDefaultSensor(thermalSensorSettings))
                    { 
                        // Re-added under the parameter's own Id. No key clash with values written
                        // above is possible on this path, because nothing was written for 1191 or
                        // 1192 and the loop never copied them.
                        if (cpvInterpolationPointTemperature1 != null)
                        {
                            outputParameterValues.Add(cpvInterpolationPointTemperature1.ResultObject.Parameter.Id, cpvInterpolationPointTemperature1);
                        }

                        if (cpvInterpolationPointTemperature2 != null)
                        {
                            outputParameterValues.Add(cpvInterpolationPointTemperature2.ResultObject.Parameter.Id, cpvInterpolationPointTemperature2);
                        }

                        if (cpvSensorCharacteristic1 != null)
                        {
                            outputParameterValues.Add(cpvSensorCharacteristic1.ResultObject.Parameter.Id, cpvSensorCharacteristic1);
                        }

                        if (cpvSensorCharacteristic2 != null)
                        {
                            outputParameterValues.Add(cpvSensorCharacteristic2.ResultObject.Parameter.Id, cpvSensorCharacteristic2);
                        }
                    }
                }
            } 

            // Holds the passed-through entries plus the 1190 values, followed by either the custom
            // interpolation values or the restored input ones.
            return outputParameterValues;
        }

        /// <summary>
        /// True when the sensor text of the selected scenario equals the thermal sensor string of
        /// the motor description, compared ordinally and case-sensitively by string.Equals.
        /// </summary>
        private static bool UserWantsToParameterizeDefaultSensor(ThermalSensorSettings thermalSensorSettings)
        {
            string stringPt1000 = ThermalSensorScenarioData.GetThermalSensorText(
                thermalSensorSettings.ThermalSensorScenarioData.ThermalSensor);
            string stringDefault = thermalSensorSettings.ThermalSensorScenarioData.ThermalSensorDescriptionData.ThermalSensor;
            return stringPt1000.Equals(stringDefault);
        }

        /// <summary>
        /// Adds one validated code parameter value or adds nothing. A missing manager or device, a
        /// parameter absent on the device, a non-integral value, a failed or invalid parse, or an
        /// exception all return silently.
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

            ICodeParameter codeParameter = codeParameterManager.GetCodeParameter(device, code, subCode);
            if (codeParameter == null)
            {
                return;
            }

            try
            {
                // Only boxed integral types are accepted; any other type, such as a floating-point
                // temperature, is ignored.
                if (valueCandidate is Int16 || valueCandidate is Int32 || valueCandidate is Int64 || valueCandidate is sbyte || valueCandidate is UInt16 || valueCandidate is UInt32
                  || valueCandidate is UInt64 || valueCandidate is byte)
                {
                    // The decimal text is parsed by the manager with the invariant culture, so the
                    // device parameter's own type and range rules decide validity.
                    IParseResult parsedParameterValue = codeParameterManager.Parse(codeParameter, valueCandidate.ToString(), CultureInfo.InvariantCulture);
                    if (parsedParameterValue == null || !parsedParameterValue.Successful || !parsedParameterValue.Value.IsValid)
                    {
                        return;
                    }

                    // Stores the text and the parsed value. Dictionary.Add throws on a duplicate
                    // Id, the empty catch below swallows that, and the first value is kept.
                    listOfCodeParameterValues.Add(
                        codeParameter.Id, new Result<string, IParameterValue>(valueCandidate.ToString(), parsedParameterValue.Value));
                }
            }
            catch
            {
            }
        }

        ///<inheritdoc/>
        public bool DeviceSupportsThermalSensorParameterization(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            // Support depends only on whether 1190/1 is present on this device; a missing service
            // counts as unsupported.
            ICodeParameterManager codeParameterManagerForTargetDevice = SystemManager.GetService<ICodeParameterManager>();
            if (codeParameterManagerForTargetDevice == null)
            {
                return false;
            }
          
            ICodeParameter codeForSensorCharacteristicParameter = codeParameterManagerForTargetDevice.GetCodeParameter(device, SensorCharacteristicParameterCode, SensorCharacteristicParameterSubCode);
            return codeForSensorCharacteristicParameter != null;
        }

        ///<inheritdoc/>
        public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000
        {
            // Returns the predefined two-point approximation through 0 °C/1000 Ω and 200 °C/1790 Ω
            // declared below.
            get { return PredefinedSpecificCharacteristicForPt1000; }
        }

        ///<inheritdoc/>
        public ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000And2Ptc
        {
            // Returns the predefined two-point approximation through 0 °C/1143 Ω and 200 °C/1865 Ω
            // declared below.
            get { return PredefinedSpecificCharacteristicForPt1000And2Ptc; }
        }

        /// <summary>
        /// Maps device values of parameter 1190 to characteristics. There is no entry for 3, so a
        /// device value of 3 matches no characteristic; GetCharacteristicId searches this table by
        /// value.
        /// </summary>
        private static readonly Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic> CharacteristicsSupportedByDeviceFamily = new Dictionary<int, ThermalSensorSettings.ThermalSensorCharacteristic>
        {
          // Default PT1000 with two interpolation points
          { 0, ThermalSensorSettings.ThermalSensorCharacteristic.DefaultPT1000WithTwoInterpolationPoints },

          // Default PT1000 in series with two PTC sensors each having two interpolation points
          { 1, ThermalSensorSettings.ThermalSensorCharacteristic.DefaultPT1000InSeriesWithTwoPTCSensors },

          // PTC as per DIN 44081 with 3 Interpolation points
          { 2, ThermalSensorSettings.ThermalSensorCharacteristic.PTCDIN44081With3InterpolationPoints },

          // PTC as per DIN 44082 with 3 Interpolation points
          { 4, ThermalSensorSettings.ThermalSensorCharacteristic.PTCDIN44082With3InterpolationPoints },

          // PTC as per UL with 4 Interpolation points
          { 5, ThermalSensorSettings.ThermalSensorCharacteristic.PTCULWith4InterpolationPoints },

          // PTC as per SEW with 6 Interpolation points
          { 6, ThermalSensorSettings.ThermalSensorCharacteristic.PTCSEWWith6InterpolationPoints }
        };

        /// <summary>
        /// A straight line through two points with slope (1790 − 1000) / 200 = 3.95 Ω per °C, so
        /// 100 °C approximates to 1395 Ω.
        /// </summary>
        private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic PredefinedSpecificCharacteristicForPt1000 = new ThermalSensorSettings.ApproximatedLinearCharacteristic(
          interpolationPoint1Temperature: 0, // 0 °C
          interpolationPoint1Resistance: 1000, // 1000 ohms
          interpolationPoint2Temperature: 200, // 200 °C
          interpolationPoint2Resistance: 1790); // 1790 ohms

        /// <summary>
        /// Same form with a higher base resistance: (1865 − 1143) / 200 = 3.61 Ω per °C, giving
        /// 1504 Ω at 100 °C.
        /// </summary>
        private static readonly ThermalSensorSettings.ApproximatedLinearCharacteristic PredefinedSpecificCharacteristicForPt1000And2Ptc = new ThermalSensorSettings.ApproximatedLinearCharacteristic(
          interpolationPoint1Temperature: 0, // 0 °C
          interpolationPoint1Resistance: 1143, // 1143 ohms
          interpolationPoint2Temperature: 200, // 200 °C
          interpolationPoint2Resistance: 1865); // 1865 ohms

        /// <summary>
        /// Reverse lookup by linear scan; each characteristic appears once in the table, so the
        /// first match is the only one.
        /// </summary>
        private static int GetCharacteristicId(ThermalSensorSettings.ThermalSensorCharacteristic sensorCharacteristic)
        {
            foreach (var kvp in CharacteristicsSupportedByDeviceFamily)
            {
                if (kvp.Value.Equals(sensorCharacteristic))
                {
                    return kvp.Key;
                }
            }

            // -1 marks a characteristic the table does not know. Callers do not test for it: one
            // passes it on to parsing and the other to a Contains check.
            return -1;
        }

        /// <summary>
        /// Returns the device values allowed for 1190/1 on this device, or an empty list when the
        /// device, service, parameter or allowed-value option is missing.
        /// </summary>
        private static List<int> GetCharacteristicIdsSupportedByDeviceInstance(IDevice device)
        {
            var result = new List<int>(); // return empty List<int> in case any error

            if (device == null)
            {
                return result;
            }

            ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
            if (codeParameterManager == null)
            {
                return result;
            }

            ICodeParameter sensorCharacteristicParameter = codeParameterManager.GetCodeParameter(device, SensorCharacteristicParameterCode, SensorCharacteristicParameterSubCode);
            if (sensorCharacteristicParameter == null)
            {
                return result;
            }

            var allowedValuesOption = sensorCharacteristicParameter.Option as IAllowedValueList;
            if (allowedValuesOption == null)
            {
                return result;
            }

            try
            {
                // Each allowed value's DeviceValue is converted with Convert.ToInt32. If a
                // conversion throws, the ids collected before the failure stay in the list and the
                // rest are dropped.
                foreach (IParameterValue parameterValue in allowedValuesOption.AllowedValues.Keys)
                {
                    int id = Convert.ToInt32(parameterValue.DeviceValue);
                    result.Add(id);
                }
            }
            catch
            {
            }

            return result;
        }

        ///<inheritdoc/>
        public bool DeviceSupportsThermalSensor(IDevice device, string thermalSensor)
        {
            // A null device or empty sensor text is treated as unsupported.
            if (device == null || string.IsNullOrEmpty(thermalSensor))
            {
                return false;
            }

            // Turns the text into a characteristic and the characteristic into its table id, then
            // checks that id against the device's allowed values. Example: a text mapping to
            // PTCDIN44082With3InterpolationPoints gives id 4, which yields false when the device
            // allows only 0, 1 and 2.
            List<Int32> characteristicIdsSupportedByDevice = GetCharacteristicIdsSupportedByDeviceInstance(device);
            int idToBeVerified = GetCharacteristicId(ThermalSensorSettings.GetSensorCharacteristicFromText(thermalSensor));
            return characteristicIdsSupportedByDevice.Contains(idToBeVerified);
        }
    }
}
