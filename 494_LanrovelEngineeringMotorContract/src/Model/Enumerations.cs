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
        SupplyVoltage460V,

        /// <summary>The names the motor implementation uses for the values above.</summary>
        NotDetermined = NotInialized,
        Max400VAC = SupplyVoltage400V,
        Max230VAC = SupplyVoltage230V,
        Max460VAC = SupplyVoltage460V,
        // The LES adapter's (623) names.
        Voltage230 = SupplyVoltage230V,
        Voltage400 = SupplyVoltage400V,
        Voltage460 = SupplyVoltage460V,
        Unknown = NotInialized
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
        D,

        /// <summary>The names the motor implementation and the drive commissioning data use.</summary>
        None = NotInitialized,
        Star = Y,
        Delta = D
    }

    /// <summary>
    /// Category of severity, either request or information.
    /// </summary>
    public enum Category {
        /// <summary>Request.</summary>
        Request,

        /// <summary>Information.</summary>
        Information,

        /// <summary>The name the motor index uses for every category other than a request.</summary>
        SubsystemFunction = Information,

        /// <summary>The ixxx motor selection's names: an electrical incompatibility blocks the motor, a mechanical one is only shown.</summary>
        ConstructionElectrics = Request,
        ConstructionMechanics = Information,

        /// <summary>The i900 motor selection's (351) names: an incompatibility that blocks the motor, and one only shown.</summary>
        Abort = Request,
        Warning = Information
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
        UserMotor,

        /// <summary>The motor implementation's name for a Lanrovel motor.</summary>
        ProprietaryMotor = LanrovelMotor,

        /// <summary>Neither a Lanrovel motor nor a user motor.</summary>
        Otherwise = 3,

        /// <summary>The motor kinds the 9400 thermal sensor commissioning (362) tells apart.</summary>
        ASynchronous,
        ExcitedSynchronous,

        /// <summary>The I900 thermal sensor commissioning's (327) motor kind.</summary>
        StandardInductionMotor,

        /// <summary>A motor whose thermal sensor settings are only partly given (the motor wizard, 443).</summary>
        MotorWithPartiallyKnownSettings,

        /// <summary>The motor kinds the 8400 thermal sensor commissioning (005) tells apart.</summary>
        Synchronous,
        Asynchronous = ASynchronous,

        /// <summary>The i900 motor selection's (351) name for a catalogue motor, whose thermal sensor its description gives.</summary>
        YesThermalSensorPresent = LanrovelMotor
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
        Unknown,

        /// <summary>
        /// The firmware offers the Pt1000 plus two PTC sensor with a characteristic the user selects
        /// (the motor wizard, 443).
        /// </summary>
        FirmwareSupportsPt1000And2XPtcWithSelectableCharacteristic,

        /// <summary>The names the motor implementation uses for True and False.</summary>
        Yes = True,
        No = False,

        /// <summary>
        /// The motor wizard's (443) name for False: the inverter evaluates the sensor but has no
        /// predefined characteristic for it, so an approximated one is used.
        /// </summary>
        SupportsEvaluationButNoSpecificCharacteristics = False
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
        UnknownType,

        /// <summary>Motor uses two PTCs only.</summary>
        TwoPtc,

        /// <summary>The device does not parameterize a thermal sensor.</summary>
        NoThermalSensorParameterization,

        /// <summary>Thermal switch (e.g. a bimetal contact).</summary>
        Switch,

        /// <summary>Motor uses a PTC.</summary>
        PTC,

        /// <summary>Motor uses an NTC.</summary>
        NTC,

        /// <summary>Thermal monitoring in the system (inrush), no sensor in the motor.</summary>
        ThermalInSystemInrush,

        /// <summary>A thermal sensor the inverter knows by its own parameter value (the motor wizard, 443).</summary>
        KnownThermalSensor,

        /// <summary>The names the motor implementation and the drive commissioning data use.</summary>
        NoThermalSensorExists = NoSensorExists,
        None = NoSensorExists,
        Unknown = UnknownType,
        Kty83_110 = Kty83110,
        Kty83_Ptc = Kty83And2XPtc,
        Kty84_130 = Kty84130,
        KTTY = Kty84130,
        PT1000 = Pt1000,
        Pt1000_Ptc = Pt1000And2XPtc,

        /// <summary>The motor wizard's (443) names.</summary>
        Pt1000Sensor = Pt1000,
        Pt1000And2PtcSensor = Pt1000And2XPtc,
        UnknownSensor = UnknownType,

        /// <summary>The LES adapter's (623) names.</summary>
        KTY83110 = Kty83110,
        KTY832xPTC = Kty83And2XPtc,
        PT1000_2xPTC = Pt1000And2XPtc,
        /// <summary>The i900 motor selection's (351) name for the combination of three sensors, a Pt1000 and two PTC.</summary>
        Combi3 = Pt1000And2XPtc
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
        UserMotorDescription,

        /// <summary>The names the motor implementation uses.</summary>
        ManufacturerMotorDescription = LanrovelMotorDescription,
        StandardMotor = LanrovelMotorDescription,
        CustomerMotorDescription = UserMotorDescription,
        UserMotor = UserMotorDescription,
        /// <summary>The i900 motor selection's (351) name for a user's (custom) motor description.</summary>
        Custom = UserMotorDescription
    }
}
