/*
 * Holds the values gathered during a motor selection, from the description entry and description
 * to the thermal sensor, encoder, gearbox and brake settings. Gearbox and Brake are small holders
 * whose nullable fields let "not given" differ from zero.
 */
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class SelectionData
    {
        internal IMotorDescriptionIndexEntry MotorDescriptionIndexEntry { get; set; }
        internal IMotorDescription MotorDescription { get; set; }
        internal ThermalSensorSettings ThermalSensorSettings { get; set; }
        internal IParameterValue UserSelectionI2XtMonitoring { get; set; }
        internal bool IgnoreLoadMomentOfInertiaForSpeedController { get; set; }
        internal IEncoderDescription EncoderDescription { get; set; }
        internal Gearbox Gearbox { get; set; }
        internal Brake Brake { get; set; }
    }

    internal class Gearbox
    {
        internal string Type { get; set; }
        /// <summary>
        /// Numerator and denominator are kept apart and stay null when unset, rather than being
        /// reduced to one ratio value.
        /// </summary>
        internal int? RatioNumerator { get; set; }
        internal int? RatioDenominator { get; set; }
    }

    internal class Brake
    {
        internal string Type { get; set; }
        /// <summary>
        /// Null means no inertia was given, which is not the same as 0.
        /// </summary>
        internal double? Inertia { get; set; }
    }
}
