namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Thermal sensor decision support with input and output.
    /// </summary>
    public class ThermalSensorScenarioData {
        /// <summary>
        /// The four tables below are seeded with exactly the same keys in the constructor. Setters
        /// reject any other qualifier; getters return a default for it instead.
        /// </summary>
        private readonly Dictionary<string, ThermalSensorSettings.ThermalSensorCharacteristic> characteristicsDerivedFromUserMotor;
        /// <summary>
        /// Key order in this SortedList plays no part in the lookups; it shares the same key set as
        /// the other tables.
        /// </summary>
        private readonly SortedList<string, string> userMotorCharacteristicTextList;
        private readonly Dictionary<string, bool> inverterSupportsCharacteristicsDerivedFromUserMotor;
        private readonly Dictionary<string, string> parametersWithSensorCharacteristicSelection;

        /// <summary>
        /// Motor classification: Lanrovel motor or user motor.
        /// </summary>
        public MotorClassification MotorClassification { get; }

        /// <summary>
        /// The thermal sensor to be activated. Input.
        /// </summary>
        public ThermalSensor ThermalSensor { get; set; }

        /// <summary>
        /// Flag whether the inverter firmware supports the thermal sensor. Input. Output.
        /// </summary>
        public InverterFirmwareSupportsThermalSensor InverterSupportsThermalSensor { get; set; }

        /// <summary>
        /// Flag whether the inverter firmware supports a specific approximated linear characteristic based on user data. Input.
        /// </summary>
        public bool InverterProvidesSpecificCharacteristic { get; }

        /// <summary>
        /// Data of the approximated linear characteristic. Input.
        /// </summary>
        public ThermalSensorSettings.ApproximatedLinearCharacteristic ApproximatedLinearCharacteristic { get; set; }

        /// <summary>
        /// Flag whether inverter supports all derived from user motor defined characteristics. Output.
        /// </summary>
        public bool InverterSupportsAllCharacteristicsDerivedFromUserMotor {
            // Starts true and turns false at the first unsupported entry. The constructor rejects
            // an empty list, so this never holds for nothing, and since every entry starts false
            // the result stays false until each qualifier is set to true. Example: qualifiers
            // Pt1000 and Pt1000And2XPtc, with only Pt1000 set to true, gives false.
            get {
                bool allSupported = true;

                foreach (bool inverterSupportsCharacteristicDerivedFromUserMotor in this.inverterSupportsCharacteristicsDerivedFromUserMotor.Values) {
                    if (!inverterSupportsCharacteristicDerivedFromUserMotor) {
                        allSupported = false;
                        break;
                    }
                }

                return allSupported;
            }
        }

        /// <summary>
        /// Something like name of the motor. Input.
        /// </summary>
        public string MotorContext { get; set; }

        /// <summary>
        /// Name and version of the inverter firmware. Input.
        /// </summary>
        public string InverterNameAndVersion { get; }

        /// <summary>
        /// Text version of the thermal sensor to display. Input. Output.
        /// </summary>
        public string ThermalSensorText { get; set; }

        /// <summary>
        /// List of combinations of symbolic qualifier and values.
        /// Qualifier 'Pt1000' ans value 'Pt1000AndGft1' means: If the thermal sensor has to be changed to 'PT1000' and if the GFT attribute in the motor nameplate (lanrovel file) is set to 'GFT1', then the resulting parameter modification shall set the inverter thermal sensor attribute to 'Pt1000AndGft1'.
        /// </summary>
        public IList<string> SensorCharacteristicQualifierList { get; }

        /// <summary>
        /// Description data for thermal sensor. Input.
        /// </summary>
        public MotorThermalSensorDescriptionData ThermalSensorDescriptionData { get; }

        /// <summary>
        /// Sets the thermal sensor characteristic for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <param name="sensorCharacteristic">Thermal sensor characteristic to be set. E.g. ThermalSensorCharacteristic.Pt1000.</param>
        public void SetCharacteristicDerivedFromUserMotor(string sensorCharacteristicQualifier, ThermalSensorSettings.ThermalSensorCharacteristic sensorCharacteristic) {
            // A null qualifier is rejected here, before the lookup, which would otherwise throw
            // ArgumentNullException from the dictionary itself.
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // Only qualifiers passed to the constructor are accepted; no new qualifier can be
            // added later.
            if (!this.characteristicsDerivedFromUserMotor.ContainsKey(sensorCharacteristicQualifier)) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicQualifier", "Unknown parameter value");
            }

            // Overwrites any earlier value; the last call for a qualifier wins.
            this.characteristicsDerivedFromUserMotor[sensorCharacteristicQualifier] = sensorCharacteristic;
        }

        /// <summary>
        /// Gets the thermal sensor characteristic for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <returns>The thermal sensor characteristic. E.g. ThermalSensorCharacteristic.Pt1000.</returns>
        public ThermalSensorSettings.ThermalSensorCharacteristic GetCharacteristicDerivedFromUserMotor(string sensorCharacteristicQualifier) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // An unknown qualifier yields DoNotChange instead of throwing, unlike the setter, so a
            // misspelt qualifier silently means no change.
            if (!this.characteristicsDerivedFromUserMotor.ContainsKey(sensorCharacteristicQualifier)) {
                return ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange;
            }

            return this.characteristicsDerivedFromUserMotor[sensorCharacteristicQualifier];
        }

        /// <summary>
        /// Sets the text for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// In case of 'Pt1000': The text would be 'Parameter 172/40 of motor e.g. LSH21-X30' and in case of 'Pt1000+2xPTC' 'Parameter 172/39 of motor e.g. LSH21-X30'.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <param name="text">Text to be set.</param>
        /// <remarks>The text is used for the RTF report to provide more detailed information.</remarks>
        public void SetUserMotorCharacteristicText(string sensorCharacteristicQualifier, string text) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // Keys come only from the constructor; setting text for any other qualifier throws.
            if (!this.userMotorCharacteristicTextList.ContainsKey(sensorCharacteristicQualifier)) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicQualifier", "Unknown parameter value");
            }

            this.userMotorCharacteristicTextList[sensorCharacteristicQualifier] = text;
        }

        /// <summary>
        /// Gets the thermal sensor characteristic text for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <returns>The thermal sensor characteristic text. In case of 'Pt1000': The text would be 'Parameter 172/40 of motor e.g. LSH21-X30' and in case of 'Pt1000+2xPTC' 'Parameter 172/39 of motor e.g. LSH21-X30'.</returns>
        public string GetUserMotorCharacteristicText(string sensorCharacteristicQualifier) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // Unknown qualifiers give null, while known ones never set give string.Empty, so
            // callers can tell the two apart.
            if (!this.userMotorCharacteristicTextList.ContainsKey(sensorCharacteristicQualifier)) {
                return null;
            }

            return this.userMotorCharacteristicTextList[sensorCharacteristicQualifier];
        }

        /// <summary>
        /// Sets the inverter support for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// E.g. SensorCharacteristicQualifierPt1000 = true
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <param name="supported">Value to be set. E.g. true.</param>
        public void SetInverterSupportForCharacteristicFromUserMotor(string sensorCharacteristicQualifier, bool supported) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // An unknown qualifier throws here, so support can only be recorded for qualifiers
            // from the constructor.
            if (!this.inverterSupportsCharacteristicsDerivedFromUserMotor.ContainsKey(sensorCharacteristicQualifier)) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicQualifier", "Unknown parameter value");
            }

            this.inverterSupportsCharacteristicsDerivedFromUserMotor[sensorCharacteristicQualifier] = supported;
        }

        /// <summary>
        /// Gets more or less a flag if inverter supports the characteristic that can be derived from user motor for concrete sensor type. If the motor is a user motor.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <returns>The inverter support. E.g. true</returns>
        public bool InverterSupportsCharacteristicFromUserMotor(string sensorCharacteristicQualifier) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // Unknown qualifiers count as unsupported. They do not affect
            // InverterSupportsAllCharacteristicsDerivedFromUserMotor, which only looks at known
            // ones.
            if (!this.inverterSupportsCharacteristicsDerivedFromUserMotor.ContainsKey(sensorCharacteristicQualifier)) {
                return false;
            }

            return this.inverterSupportsCharacteristicsDerivedFromUserMotor[sensorCharacteristicQualifier];
        }

        /// <summary>
        /// Sets the index id text for sensor characteristic parameter for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// E.g. SensorCharacteristicQualifierPt1000, Pt1000AndGft1 => Parameter 172/57, index id Pt1000AndGft1.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <param name="text">Text to be set. E.g. 'Parameter 172/57, index id Pt1000AndGft1'.</param>
        /// <remarks>The text is used for the RTF report to provide more detailed information.</remarks>
        public void SetIndexIdTextForSensorCharacteristicParameter(string sensorCharacteristicQualifier, string text) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // Same key rule as the other setters: only constructor qualifiers are accepted.
            if (!this.parametersWithSensorCharacteristicSelection.ContainsKey(sensorCharacteristicQualifier)) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicQualifier", "Unknown parameter value");
            }

            this.parametersWithSensorCharacteristicSelection[sensorCharacteristicQualifier] = text;
        }

        /// <summary>
        /// Gets the text of index id parameter for one of the characteristics that can be derived from user motor. If the motor is a user motor.
        /// E.g. SensorCharacteristicQualifierPt1000, Pt1000AndGft1 => Parameter 172/57, index id Pt1000AndGft1.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Qualifier for one of the characteristics. E.g. SensorCharacteristicQualifierPt1000.</param>
        /// <returns>The text of the index id parameter. E.g. 'Parameter 172/57, index id Pt1000AndGft1'.</returns>
        public string GetIndexIdTextForSensorCharacteristicParameter(string sensorCharacteristicQualifier) {
            if (sensorCharacteristicQualifier == null) {
                throw new ArgumentNullException("sensorCharacteristicQualifier");
            }

            // Null for an unknown qualifier, string.Empty for a known one whose text was never
            // set.
            if (!this.parametersWithSensorCharacteristicSelection.ContainsKey(sensorCharacteristicQualifier)) {
                return null;
            }

            return this.parametersWithSensorCharacteristicSelection[sensorCharacteristicQualifier];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalSensorScenarioData"/> class.
        /// </summary>
        /// <param name="motorClassification">Motor classification. Lanrovel motor or user motor.</param>
        /// <param name="thermalSensorDescriptionData">Description data for thermal sensor. Input.</param>
        /// <param name="sensorCharacteristicsQualifierList">List of combinations of symbolic qualifier and values.
        /// Qualifier 'Pt1000' and value 'Pt1000AndGft1' means: If the thermal sensor has to be changed to 'PT1000' and if the GFT attribute in the motor nameplate (lanrovel file) is set to 'GFT1', then the resulting parameter modification shall set the inverter thermal sensor attribute to 'Pt1000AndGft1'.</param>
        /// <param name="inverterNameAndVersion">Name and version of the inverter firmware. Input.</param>
        /// <param name="inverterProvidesSpecificCharacteristic">Flag whether the inverter firmware supports a specific approximated linear characteristic based on user data. Input.</param>
        /// <exception cref="ArgumentNullException">Parameter sensorCharacteristicsQualifierList is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Parameter sensorCharacteristicsQualifierList is empty.</exception>
        public ThermalSensorScenarioData(MotorClassification motorClassification, MotorThermalSensorDescriptionData thermalSensorDescriptionData, IList<string> sensorCharacteristicsQualifierList, string inverterNameAndVersion, bool inverterProvidesSpecificCharacteristic) {
            if (sensorCharacteristicsQualifierList == null) {
                throw new ArgumentNullException("sensorCharacteristicsQualifierList");
            }

            // An empty list is rejected. With no qualifiers the tables would be empty, and
            // InverterSupportsAllCharacteristicsDerivedFromUserMotor would report true for
            // nothing.
            if (sensorCharacteristicsQualifierList.Count == 0) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicsQualifierList", "Parameter sensorCharacteristicsQualifierList is empty");
            }

            this.MotorClassification = motorClassification;

            this.ThermalSensorDescriptionData = thermalSensorDescriptionData;

            // Starts as NotInitialized; CreateThermalSensorSettings treats every value other than
            // True as no support.
            this.InverterSupportsThermalSensor = InverterFirmwareSupportsThermalSensor.NotInitialized;

            this.InverterProvidesSpecificCharacteristic = inverterProvidesSpecificCharacteristic;
            // -1 for all four values is the unset placeholder, matching the InterpolationPoint
            // defaults.
            this.ApproximatedLinearCharacteristic = new ThermalSensorSettings.ApproximatedLinearCharacteristic(-1, -1, -1, -1);

            this.InverterNameAndVersion = inverterNameAndVersion;

            // The list is stored by reference, not copied. The tables are built from it now, so
            // entries added to it later appear in this property but are rejected by the setters.
            this.SensorCharacteristicQualifierList = sensorCharacteristicsQualifierList;

            this.characteristicsDerivedFromUserMotor = new Dictionary<string, ThermalSensorSettings.ThermalSensorCharacteristic>();
            // Dictionary.Add throws ArgumentException on a duplicate qualifier and
            // ArgumentNullException on a null one, so the list must hold distinct, non-null names.
            foreach (string sensorCharacteristicQualifier in sensorCharacteristicsQualifierList) {
                this.characteristicsDerivedFromUserMotor.Add(sensorCharacteristicQualifier, ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
            }

            // SortedList.Add applies the same duplicate and null rules.
            this.userMotorCharacteristicTextList = new SortedList<string, string>();
            foreach (string sensorCharacteristicQualifier in sensorCharacteristicsQualifierList) {
                this.userMotorCharacteristicTextList.Add(sensorCharacteristicQualifier, string.Empty);
            }

            this.inverterSupportsCharacteristicsDerivedFromUserMotor = new Dictionary<string, bool>();
            foreach (string sensorCharacteristicQualifier in sensorCharacteristicsQualifierList) {
                // Each entry starts false, so the all-supported check fails until every qualifier
                // is marked as supported.
                this.inverterSupportsCharacteristicsDerivedFromUserMotor.Add(sensorCharacteristicQualifier, false);
            }

            this.parametersWithSensorCharacteristicSelection = new Dictionary<string, string>();
            foreach (string sensorCharacteristicQualifier in sensorCharacteristicsQualifierList) {
                this.parametersWithSensorCharacteristicSelection.Add(sensorCharacteristicQualifier, string.Empty);
            }
        }

        /// <summary>
        /// Converts the thermal sensor into its text representation.
        /// </summary>
        /// <param name="thermalSensor">The thermal sensor to be converted.</param>
        /// <returns>Text version of the thermal sensor.</returns>
        public static string GetThermalSensorText(ThermalSensor thermalSensor) {
            // The five values are the same strings that GetSensorCharacteristicFromText maps back,
            // so text and characteristic round-trip for these sensors. NotInitialized,
            // NoSensorExists and UnknownType give null, not string.Empty.
            if (thermalSensor == ThermalSensor.Kty83110) {
                return Definitions.ThermalSensorValueKty83110;
            }
            else if (thermalSensor == ThermalSensor.Kty83And2XPtc) {
                return Definitions.ThermalSensorValueKty83And2XPtc;
            }
            else if (thermalSensor == ThermalSensor.Kty84130) {
                return Definitions.ThermalSensorValueKty84130;
            }
            else if (thermalSensor == ThermalSensor.Pt1000) {
                return Definitions.ThermalSensorValuePt1000;
            }
            else if (thermalSensor == ThermalSensor.Pt1000And2XPtc) {
                return Definitions.ThermalSensorValuePt1000And2XPtc;
            }
            else {
                return null;
            }
        }
    }
}
