namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// All definitions related to motor data.
    /// </summary>
    public static class Definitions {
        /// <summary>
        /// Thermal sensor access key.
        /// </summary>
        public const string ThermalSensorAccessKey = "ThermalSensor";

        /// <summary>
        /// The key text equals the name of the matching MotorThermalSensorDescriptionData property,
        /// as with ThermalSensorAccessKey.
        /// </summary>
        public const string ThermalSensorOldAccessKey = "ThermalSensorOld";

        /// <summary>
        /// A fixed German text that is a value rather than an access key; unlike the keys, it
        /// matches no property name.
        /// </summary>
        public const string ThermalSensorOldWillNotBeReplaced = "wird nicht umgestellt";

        /// <summary>
        /// The key text equals the property name AvailableWithoutThermalSensor.
        /// </summary>
        public const string AvailableWithoutThermalSensorAccessKey = "AvailableWithoutThermalSensor";

        /// <summary>
        /// Thermal sensor value 'PT1000'.
        /// </summary>
        public const string ThermalSensorValuePt1000 = "PT1000";

        /// <summary>
        /// Thermal sensor value 'PT1000+2xPTC'.
        /// </summary>
        public const string ThermalSensorValuePt1000And2XPtc = "PT1000+2xPTC";

        /// <summary>
        /// Thermal sensor value 'KTY83-110'.
        /// </summary>
        public const string ThermalSensorValueKty83110 = "KTY83-110";

        /// <summary>
        /// Thermal sensor value 'KTY83+2xPTC'.
        /// </summary>
        public const string ThermalSensorValueKty83And2XPtc = "KTY83+2xPTC";

        /// <summary>
        /// Thermal sensor value 'KTY84-130'.
        /// </summary>
        public const string ThermalSensorValueKty84130 = "KTY84-130";

        /// <summary>
        /// The key text equals the property name Kennung.
        /// </summary>
        public const string KennungAccessKey = "Kennung";

        /// <summary>
        /// No thermal sensor exists
        /// </summary>
        public const string NoSensorExists = "No thermal sensor exists";

        /// <summary>
        /// No thermal sensor parameterization
        /// </summary>
        public const string NoThermalSensorParameterization = "No thermal sensor parameterization";
    }
}
