namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Available supply voltages for motor configuration.
    /// </summary>
    public enum SupplyVoltage {
        /// <summary>
        /// Supply voltage not configurable.
        /// </summary>
        NotInialized,

        /// <summary>
        /// Supply voltage 400V, corresponds to wire circuit Y.
        /// </summary>
        SupplyVoltage400V,

        /// <summary>
        /// Supply voltage 230V or 400Y, corresponds to wire circuit D.
        /// </summary>
        SupplyVoltage230V,

        /// <summary>
        /// Supply voltage 460V, only permitted configuration for Uss motors.
        /// </summary>
        SupplyVoltage460V
    }

    /// <summary>
    /// Mode of motor wiring, there are two universal ways to wire motors: Y-Verschaltung and D-Verschaltung
    /// </summary>
    public enum CircuitConfiguration {
        /// <summary>Not initialized.</summary>
        NotInitialized,

        /// <summary>
        /// Y-Verschaltung - series connection (mostly used for 230V).
        /// </summary>
        Y,

        /// <summary>
        /// D-Verschaltung - delta connection (mostly used for 400V).
        /// </summary>
        D
    }

    /// <summary>
    /// Category of severity, either request or information.
    /// </summary>
    public enum Category {
        /// <summary>Request.</summary>
        Request,

        /// <summary>Information.</summary>
        Information
    }

    /// <summary>
    /// Classification of the motor.
    /// </summary>
    public enum MotorClassification {
        /// <summary>Not initialized.</summary>
        NotInitialized,

        /// <summary>Lanrovel motor.</summary>
        LanrovelMotor,

        /// <summary>User motor.</summary>
        UserMotor
    }

    /// <summary>
    /// Flag that indicates that if the inverter firmware supports the thermal sensor. 
    /// Requires true, if there exists at least one inverter firmware version that supports the thermal sensor.
    /// </summary>
    public enum InverterFirmwareSupportsThermalSensor {
        /// <summary>
        /// The flag is not initialized. Input/output.
        /// </summary>
        NotInitialized,

        /// <summary>
        /// The flag is set. Ouput.
        /// </summary>
        True,
        
        /// <summary>
        /// The flag is not set. Output.
        /// </summary>
        False,

        /// <summary>
        /// The flag is irrelevant since the inverter firmware support was not requested. 
        /// The inverter defines the characteristic via its parameter value. Only a few device types require this evaluation.
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Thermal sensor. Corresponds to '/Mond_fa/TMOTOR/sensor/C46089'.
    /// </summary>
    public enum ThermalSensor {
        /// <summary>
        /// Not initialized, index entries are missing.
        /// </summary>
        NotInitialized,

        /// <summary>
        /// Motor contains no thermal sensor.
        /// </summary>
        NoSensorExists,

        /// <summary>
        /// Motor uses KTY83110.
        /// </summary>
        Kty83110,

        /// <summary>
        /// Motor uses KTY83110 and 2xPTC.
        /// </summary>
        Kty83And2XPtc,

        /// <summary>
        /// Motor uses KTY84130.
        /// </summary>
        Kty84130,

        /// <summary>
        /// Motor uses PT1000.
        /// </summary>
        Pt1000,

        /// <summary>
        /// Motor uses PT1000 and  2xPTC.
        /// </summary>
        Pt1000And2XPtc,

        /// <summary>
        /// Motor contains unknown type of thermal sensor, e.g. because of error detection.
        /// </summary>
        UnknownType
    }

    /// <summary>
    /// Kind of motor description file.
    /// </summary>
    public enum MotorDescriptionType {
        /// <summary>
        /// Motor description of Lanrovel motor.
        /// </summary>
        LanrovelMotorDescription,

        /// <summary>
        /// Motor description of user motor.
        /// </summary>
        UserMotorDescription
    }
}
