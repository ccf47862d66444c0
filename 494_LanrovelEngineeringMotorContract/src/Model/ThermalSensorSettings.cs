using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Settings for thermal sensor of inverter.
    /// </summary>
    public class ThermalSensorSettings {
        /// <summary>
        /// Assigns the characteristic according to a text.
        /// </summary>
        /// <param name="characteristicText">Text containing the characteristic.</param>
        /// <returns>Characteristic assigned to text or 'ThermalSensorCharacteristic.DoNotChange' if text is unknown.</returns>
        public static ThermalSensorCharacteristic GetSensorCharacteristicFromText(string characteristicText) {
            // The case labels require the Definitions values to stay const. Matching is ordinal
            // and case-sensitive, so 'pt1000' gives DoNotChange; a null text matches no case and
            // also gives DoNotChange.
            switch (characteristicText) {
                case Definitions.ThermalSensorValueKty83110:
                    return ThermalSensorCharacteristic.Kty83110;
                case Definitions.ThermalSensorValueKty83And2XPtc:
                    return ThermalSensorCharacteristic.Kty83And2XPtc;
                case Definitions.ThermalSensorValueKty84130:
                    return ThermalSensorCharacteristic.Kty84130;
                case Definitions.ThermalSensorValuePt1000:
                    return ThermalSensorCharacteristic.Pt1000;
                case Definitions.ThermalSensorValuePt1000And2XPtc:
                    return ThermalSensorCharacteristic.Pt1000And2XPtc;
                default:
                    return ThermalSensorCharacteristic.DoNotChange;
            }
        }

        /// <summary>
        /// Gets the value of the inverter thermal sensor parameter for the given thermal sensor characteristic.
        /// </summary>
        /// <param name="thermalSensorCharacteristic">Thermal sensor characteristic.</param>
        /// <returns>Value of the inverter thermal sensor parameter.</returns>
        public static string GetSensorStringValueFromCharacteristic(ThermalSensorCharacteristic thermalSensorCharacteristic) {
            // DoNotChange and Specific have no text and give string.Empty, whereas
            // GetThermalSensorText returns null for sensors without text.
            switch (thermalSensorCharacteristic) {
                case ThermalSensorCharacteristic.Kty83110:
                    return Definitions.ThermalSensorValueKty83110;
                case ThermalSensorCharacteristic.Kty83And2XPtc:
                    return Definitions.ThermalSensorValueKty83And2XPtc;
                case ThermalSensorCharacteristic.Kty84130:
                    return Definitions.ThermalSensorValueKty84130;
                case ThermalSensorCharacteristic.Pt1000:
                    return Definitions.ThermalSensorValuePt1000;
                case ThermalSensorCharacteristic.Pt1000And2XPtc:
                    return Definitions.ThermalSensorValuePt1000And2XPtc;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Determines if the given string represents a known sensor.
        /// </summary>
        /// <param name="candidate">String to be evaluated</param>
        /// <returns>True if the given string represents a known sensor, otherwise false.</returns>
        public static bool IsKnownSensor(string candidate) {
            // Precondition: candidate must not be null, since Equals is called on it. The
            // comparison is ordinal and case-sensitive.
            if (candidate.Equals(Definitions.ThermalSensorValueKty83110) ||
                candidate.Equals(Definitions.ThermalSensorValueKty83And2XPtc) ||
                candidate.Equals(Definitions.ThermalSensorValueKty84130) ||
                candidate.Equals(Definitions.ThermalSensorValuePt1000) ||
                candidate.Equals(Definitions.ThermalSensorValuePt1000And2XPtc)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keys are fixed in the constructor; only their values change afterwards.
        /// </summary>
        private readonly SortedList<string, ThermalSensorCharacteristic> sensorCharacteristics;

        /// <summary>
        /// -1 for all four values marks a characteristic that was never set.
        /// </summary>
        private ApproximatedLinearCharacteristic specificCharacteristic = new ApproximatedLinearCharacteristic(-1, -1, -1, -1);

        /// <summary>
        /// Gets the thermal sensor characteristic that is assigned to the given sensor characteristic qualifier.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Sensor characteristic qualifier</param>
        /// <returns>Sensor characteristic or <see cref="ThermalSensorCharacteristic.DoNotChange"/> if no characteristic is assigned.</returns>
        public ThermalSensorCharacteristic GetSensorCharacteristic(string sensorCharacteristicQualifier) {
            // A null qualifier makes ContainsKey throw ArgumentNullException; an unknown one gives
            // DoNotChange.
            if (!this.sensorCharacteristics.ContainsKey(sensorCharacteristicQualifier)) {
                return ThermalSensorCharacteristic.DoNotChange;
            }

            return this.sensorCharacteristics[sensorCharacteristicQualifier];
        }

        /// <summary>
        /// Sets a thermal sensor characteristic for the given sensor characteristic qualifier.
        /// </summary>
        /// <param name="sensorCharacteristicQualifier">Sensor characteristic qualifier.</param>
        /// <param name="sensorCharacteristic">Sensor characteristic.</param>
        public void SetSensorCharacteristic(string sensorCharacteristicQualifier, ThermalSensorCharacteristic sensorCharacteristic) {
            // Unknown qualifiers throw, so the key set cannot grow after construction.
            if (!this.sensorCharacteristics.ContainsKey(sensorCharacteristicQualifier)) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicQualifier", "Sensor characteristic qualifier '" + sensorCharacteristicQualifier + "' is not supported.");
            }

            this.sensorCharacteristics[sensorCharacteristicQualifier] = sensorCharacteristic;
        }

        /// <summary>
        /// Sets a thermal sensor characteristic for all sensor characteristic qualifiers that are in the list <see cref="ThermalSensorSettings.sensorCharacteristics"/>.
        /// </summary>
        /// <param name="sensorCharacteristic">Sensor characteristic.</param>
        public void SetAllSensorCharacteristics(ThermalSensorCharacteristic sensorCharacteristic) {
            // Setting a value through the indexer changes the SortedList version, which would make
            // an enumerator over Keys throw InvalidOperationException; hence the copy of the keys.
            List<string> sensorCharacteristicQualifierList = new List<string>();

            // Catch the names into a seperate collection
            foreach (string qualifier in this.sensorCharacteristics.Keys) {
                sensorCharacteristicQualifierList.Add(qualifier);
            }

            // Modify the dictionary through the assignment based on keys
            foreach (string qualifier in sensorCharacteristicQualifierList) {
                this.sensorCharacteristics[qualifier] = sensorCharacteristic;
            }
        }

        /// <summary>
        /// Gets or sets the specific approximated linear characteristic. 
        /// </summary>
        public ApproximatedLinearCharacteristic SpecificCharacteristic {
            get {
                return this.specificCharacteristic;
            }

            set {
                // The reference is stored without a copy or null check, so later changes to its
                // interpolation points show here too.
                this.specificCharacteristic = value;
            }
        }

        /// <summary>
        /// Gets the thermal sensor scenario data.
        /// </summary>
        public ThermalSensorScenarioData ThermalSensorScenarioData { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalSensorSettings"/> class.
        /// </summary>
        public ThermalSensorSettings(IList<string> sensorCharacteristicsQualifierList) {
            if (sensorCharacteristicsQualifierList == null) {
                throw new ArgumentNullException("sensorCharacteristicsQualifierList");
            }

            // As in ThermalSensorScenarioData, empty lists are rejected; duplicate or null
            // qualifiers make SortedList.Add throw below.
            if (sensorCharacteristicsQualifierList.Count == 0) {
                throw new ArgumentOutOfRangeException("sensorCharacteristicsQualifierList", "Parameter sensorCharacteristicsQualifierList is empty");
            }

            this.sensorCharacteristics = new SortedList<string, ThermalSensorCharacteristic>();
            foreach (string sensorCharacteristicQualifier in sensorCharacteristicsQualifierList) {
                // Every qualifier starts as DoNotChange, so a new instance changes no inverter
                // setting.
                this.sensorCharacteristics.Add(sensorCharacteristicQualifier, ThermalSensorCharacteristic.DoNotChange);
            }
        }

        /// <summary>
        /// Creates an instance of thermal sensor settings based on most important thermal sensor scenario data.
        /// </summary>
        /// <param name="thermalSensorScenarioData">Most important thermal sensor scenario data.</param>
        /// <returns>Thermal sensor settings.</returns>
        public static ThermalSensorSettings CreateThermalSensorSettings(ThermalSensorScenarioData thermalSensorScenarioData) {
            // Null scenario data gives null settings, not an exception.
            if (thermalSensorScenarioData == null) {
                return null;
            }

            // Built from the scenario's own qualifier list, so both share one key set; this is why
            // SetSensorCharacteristic in the user-motor loop does not throw.
            ThermalSensorSettings thermalSensorSettings = new ThermalSensorSettings(
                thermalSensorScenarioData.SensorCharacteristicQualifierList) {
                ThermalSensorScenarioData = thermalSensorScenarioData
            };

            // For Lanrovel motors one characteristic is applied to every qualifier, picked from
            // ThermalSensor. Only InverterSupportsThermalSensor == True counts as support;
            // NotInitialized, False and Unknown all fall back.
            if (thermalSensorScenarioData.MotorClassification == MotorClassification.LanrovelMotor) {
                // If the motor is a Lanrovel motor, 
                // the motor description file (motor.idx) contains the relevant settings 
                // (thermal sensor data, inverter compatibility).
                if (thermalSensorScenarioData.ThermalSensor == ThermalSensor.Kty83110) {
                    // Example: ThermalSensor Kty83110 with support True sets every qualifier to
                    // Kty83110; with False, Unknown or NotInitialized every qualifier stays
                    // DoNotChange.
                    if (thermalSensorScenarioData.InverterSupportsThermalSensor ==
                        InverterFirmwareSupportsThermalSensor.True) {
                        // If inverter supports KTY83-110 only ThermalSensorCharacteristics.Kty83110 will be processed. 
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Kty83110);
                    }
                    else {
                        // If inverter does not support KTY83-110 (because of firmware version), 
                        // the parameter value of thermal sensor selection parameter is not changed.
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
                    }
                }
                else if (thermalSensorScenarioData.ThermalSensor == ThermalSensor.Kty83And2XPtc) {
                    // Same pattern as Kty83110: True selects the sensor, anything else leaves all
                    // qualifiers unchanged.
                    if (thermalSensorScenarioData.InverterSupportsThermalSensor ==
                        InverterFirmwareSupportsThermalSensor.True) {
                        // If inverter supports KTY83-110+2PTC only ThermalSensorCharacteristics.Kty83And2XPtc will be processed. 
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Kty83And2XPtc);
                    }
                    else {
                        // If inverter does not support KTY83-110+2PTC (because of firmware version), 
                        // the parameter value of thermal sensor selection parameter is not changed.
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
                    }
                }
                else if (thermalSensorScenarioData.ThermalSensor == ThermalSensor.Kty84130) {
                    // Same pattern as Kty83110: True selects the sensor, anything else leaves all
                    // qualifiers unchanged.
                    if (thermalSensorScenarioData.InverterSupportsThermalSensor ==
                        InverterFirmwareSupportsThermalSensor.True) {
                        // If inverter supports KTY84-130 only ThermalSensorCharacteristics.Kty84130 will be processed. 
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Kty84130);
                    }
                    else {
                        // If inverter does not support KTY84-130 (because of firmware version), 
                        // the parameter value of thermal sensor selection parameter is not changed.
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
                    }
                }
                else if (thermalSensorScenarioData.ThermalSensor == ThermalSensor.Pt1000) {
                    // Only the two PT1000 sensors have the Specific fallback. Without direct
                    // firmware support they use the approximated linear characteristic if the
                    // inverter provides one; KTY sensors have no such fallback.
                    if (thermalSensorScenarioData.InverterSupportsThermalSensor ==
                        InverterFirmwareSupportsThermalSensor.True) {
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Pt1000);
                    }
                    else if (thermalSensorScenarioData.InverterProvidesSpecificCharacteristic) {
                        // Only presets
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Specific);
                    }
                    else {
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
                    }
                }
                else if (thermalSensorScenarioData.ThermalSensor == ThermalSensor.Pt1000And2XPtc) {
                    // Same three-way choice as for PT1000: direct support first, then Specific,
                    // then DoNotChange.
                    if (thermalSensorScenarioData.InverterSupportsThermalSensor ==
                        InverterFirmwareSupportsThermalSensor.True) {
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Pt1000And2XPtc);
                    }
                    else if (thermalSensorScenarioData.InverterProvidesSpecificCharacteristic) {
                        // Only presets
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.Specific);
                    }
                    else {
                        thermalSensorSettings.SetAllSensorCharacteristics(
                            ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
                    }
                }
                else {
                    // NotInitialized, NoSensorExists and UnknownType change nothing.
                    thermalSensorSettings.SetAllSensorCharacteristics(
                        ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
                }
            }
            else if (thermalSensorScenarioData.MotorClassification == MotorClassification.UserMotor) {
                // If the motor is an external motor (user defined), 
                // user defined thermal sensor characteristics 
                // and inverter firmware version 
                // are needed to define the thermal sensor characteristic.

                thermalSensorSettings.SetAllSensorCharacteristics(
                    ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);

                // All or nothing: if any qualifier is unsupported, every qualifier stays
                // DoNotChange, including those the inverter does support. Example: Pt1000
                // supported but Pt1000And2XPtc not, so nothing is changed.
                if (thermalSensorScenarioData.InverterSupportsAllCharacteristicsDerivedFromUserMotor) {
                    foreach (string sensorCharacteristicQualifier in
                        thermalSensorScenarioData.SensorCharacteristicQualifierList) {
                        // Qualifiers never set by the caller still hold DoNotChange from the
                        // scenario constructor.
                        ThermalSensorSettings.ThermalSensorCharacteristic characteristicDerivedFromUserMotor =
                            thermalSensorScenarioData.GetCharacteristicDerivedFromUserMotor(
                                sensorCharacteristicQualifier);
                        thermalSensorSettings.SetSensorCharacteristic(sensorCharacteristicQualifier,
                            characteristicDerivedFromUserMotor);
                    }
                }
            }
            else {
                // A NotInitialized classification changes nothing.
                thermalSensorSettings.SetAllSensorCharacteristics(
                    ThermalSensorSettings.ThermalSensorCharacteristic.DoNotChange);
            }

            // Copied for every classification, even when no qualifier is Specific. It is the same
            // object as in the scenario data, so changes to its points show in both.
            thermalSensorSettings.SpecificCharacteristic = thermalSensorScenarioData.ApproximatedLinearCharacteristic;

            return thermalSensorSettings;
        }

        /// <summary>
        /// Represents an interpolation point of the resistance-temperature characteristic.
        /// </summary>
        public class InterpolationPoint {
            /// <summary>
            /// Gets or sets the temperature.
            /// </summary>
            public int Temperature { get; set; } = -1;

            /// <summary>
            /// Gets or sets the resistance.
            /// </summary>
            public int Resistance { get; set; } = -1;
        }

        /// <summary>
        /// Defines a linear resistance-temperature characteristic with interpolation points.
        /// </summary>
        public class ApproximatedLinearCharacteristic {
            /// <summary>
            /// Gets the interpolation point 1.
            /// </summary>
            public InterpolationPoint InterpolationPoint1 { get; }

            /// <summary>
            /// Gets the interpolation point 2.
            /// </summary>
            public InterpolationPoint InterpolationPoint2 { get; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ApproximatedLinearCharacteristic"/> class.
            /// </summary>
            /// <param name="interpolationPoint1Temperature">Temperature of interpolation point 1</param>
            /// <param name="interpolationPoint1Resistance">Resistance of interpolation point 1</param>
            /// <param name="interpolationPoint2Temperature">Temperature of interpolation point 2</param>
            /// <param name="interpolationPoint2Resistance">Resistance of interpolation point 2</param>
            public ApproximatedLinearCharacteristic(int interpolationPoint1Temperature, int interpolationPoint1Resistance, int interpolationPoint2Temperature, int interpolationPoint2Resistance) {
                // The values are not checked: equal temperatures or swapped points are kept as
                // given. InterpolationPoint has public setters, so the points can still change
                // after construction.
                this.InterpolationPoint1 = new InterpolationPoint();
                this.InterpolationPoint2 = new InterpolationPoint();

                this.InterpolationPoint1.Temperature = interpolationPoint1Temperature;
                this.InterpolationPoint1.Resistance = interpolationPoint1Resistance;

                this.InterpolationPoint2.Temperature = interpolationPoint2Temperature;
                this.InterpolationPoint2.Resistance = interpolationPoint2Resistance;
            }
        }

        /// <summary>
        /// Focus of thermal sensor settings.
        /// </summary>
        public enum ThermalSensorCharacteristic {
            /// <summary>
            /// The value of the inverter parameter is not changed.
            /// </summary>
            DoNotChange,

            /// <summary>
            /// The value of the inverter parameter is to be swichted to 'KTY83-110'.
            /// </summary>
            Kty83110,

            /// <summary>
            /// The value of the inverter parameter is to be swichted to 'KTY83-110:2xPTC'.
            /// </summary>
            Kty83And2XPtc,

            /// <summary>
            /// The value of the inverter parameter is to be swichted to 'KTY84-130'.
            /// </summary>
            Kty84130,

            /// <summary>
            /// The value of the inverter parameter is to be swichted to 'PT1000'.
            /// </summary>
            Pt1000,

            /// <summary>
            /// The value of the inverter parameter is to be swichted to 'PT1000:2xPTC'.
            /// </summary>
            Pt1000And2XPtc,

            /// <summary>
            /// The value of the inverter parameter is to be swichted to 'Specific'.
            /// </summary>
            Specific,

            /// <summary>
            /// The characteristic is approximated by a spline.
            /// </summary>
            SplineApproximation,

            /// <summary>
            /// The motor implementation's name for the approximated linear (specific) characteristic.
            /// </summary>
            LinearApproximation = Specific,

            // The sensor characteristics the 9400 sensor parameter (C1190) selects (362): no
            // sensor, the PTC and Pt1000 characteristics and the three NC sensors.
            NoSensor,
            Ptc3092,
            Pt3916,
            Ntc1,
            Ntc2,
            Ntc3,

            // The characteristics the I900 sensor parameter selects (327): none available, KTY,
            // 1.2 V plus two PTC, PTC and TKTY.
            NotAvailable,
            KTY,
            TwelveVplusTwoPTC,
            PTC,
            TKTY,

            // The two characteristics the motor wizard (443) offers for a Pt1000 plus two PTC sensor.
            Ptc1,
            Ptc2,

            // The characteristics the 8400 sensor parameter (C1190) selects (005): the default Pt1000 and the Pt1000 in
            // series with two PTC sensors (the Pt1000 sensors above), and the PTC characteristics after DIN 44081,
            // DIN 44082, UL and SEW.
            DefaultPT1000WithTwoInterpolationPoints = Pt1000,
            DefaultPT1000InSeriesWithTwoPTCSensors = Pt1000And2XPtc,
            PTCDIN44081With3InterpolationPoints = Ptc2 + 1,
            PTCDIN44082With3InterpolationPoints,
            PTCULWith4InterpolationPoints,
            PTCSEWWith6InterpolationPoints,
            // The i900 motor selection's (351) names: the specific characteristic curve and the curve approximated from
            // three key points.
            SpecificCharacteristicCurve = Specific,
            ApproximationToLinearCurveBasedOnThreeKey = SplineApproximation
        }
    }
}
