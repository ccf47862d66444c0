/*
 * Holds the fixed strings for a motor data exchange format: the schema file name, the names of its
 * top-level and entry elements, the property-group and property names, and a few literal values
 * such as motor types. Everything is a compile-time constant on one internal class, so other code
 * shares the same spellings and nothing here holds state or needs calls in any order. One static
 * helper builds text from a format string and arguments.
 */
using DorsaVo;

namespace SelleVik.Mdxf
{
    /// <summary>
    /// Has only constants and a static method, so it is never instantiated for any state it would
    /// hold.
    /// </summary>
    internal class Definitions
    {
        /// <summary>
        /// A file name only, with no directory; callers must resolve where the schema file lives.
        /// </summary>
        internal const string MdxfSchemaFileName = @"MotorDataExchangeFormat.xsd";

        /// <summary>
        /// Names for the outer structure of a document, as opposed to the per-property names below.
        /// </summary>
        internal const string MdxfMotorDataExchangeFormat = @"MotorDataExchangeFormat";
        internal const string MdxfMotor = @"Motor";
        internal const string MdxfCompatibility = @"Compatibility";
        internal const string MdxfEntry = @"Entry";
        internal const string MdxfCategory = @"Category";
        internal const string MdxfName = @"Name";
        internal const string UserPackageId = @"UserPackageId";

        // Mdxf elements
        internal const string MdxfMotorIdentity = @"MotorIdentity";
        internal const string MdxfMotorName = @"MotorName";
        internal const string MdxfMotorFamily = @"MotorFamily";
        internal const string MdxfManufacturer = @"Manufacturer";
        internal const string MdxfPropertyGroupCommonData = @"PropertyGroup_CommonData";
        internal const string MdxfMotorType = @"MotorType";
        /// <summary>
        /// Unlike the names around them, these three contain spaces, so they cannot be XML element
        /// names and can only appear as content, such as a value of MotorType.
        /// </summary>
        internal const string MdxfMotorTypeSynchronousServoMotor = @"Synchronous servo motor";
        internal const string MdxfMotorTypeAsynchronousServoMotor = @"Asynchronous servo motor";
        internal const string MdxfMotorTypeThreePhaseAcMotor = @"Three-phase AC motor";
        internal const string MdxfRatedPower = @"RatedPower";
        internal const string MdxfRatedSpeed = @"RatedSpeed";
        internal const string MdxfRatedCurrent = @"RatedCurrent";
        internal const string MdxfRatedFrequency = @"RatedFrequency";
        internal const string MdxfRatedVoltage = @"RatedVoltage";
        internal const string MdxfRatedCosinePhi = @"RatedCosinePhi";
        internal const string MdxfRatedTorque = @"RatedTorque";
        internal const string MdxfMomentOfInertia = @"MomentOfInertia";
        internal const string MdxfUltimateMotorCurrent = @"UltimateMotorCurrent";
        internal const string MdxfUltimateMotorSpeed = @"UltimateMotorSpeed";
        internal const string MdxfInsulationClass = @"InsulationClass";
        internal const string MdxfPropertyGroupEquivalentCircuit = @"PropertyGroup_EquivalentCircuit";
        internal const string MdxfCircuit = @"Circuit";
        internal const string MdxfCircuitStar = @"Star";
        internal const string MdxfStatorResistance = @"StatorResistance";
        internal const string MdxfStatorLeakageInductance = @"StatorLeakageInductance";
        internal const string MdxfMutualInductance = @"MutualInductance";
        internal const string MdxfRotorResistance = @"RotorResistance";
        internal const string MdxfMagnetisingCurrent = @"MagnetisingCurrent";
        internal const string MdxfEmfConstant = @"EmfConstant";
        internal const string MdxfLdAbsolut = @"LdAbsolut";
        internal const string MdxfLqAbsolut = @"LqAbsolut";
        internal const string MdxfPropertyGroupSaturationLss = @"PropertyGroup_Saturation_Lss";
        internal const string MdxfPropertyGroupSaturationLh = @"PropertyGroup_Saturation_Lh";
        internal const string MdxfPropertyGroupMotorUtilization = @"PropertyGroup_MotorUtilization";
        internal const string MdxfI2TInfluenceOfWinding = @"I2t_InfluenceOfWinding";
        internal const string MdxfI2TThermalTimeConstantWinding = @"I2t_ThermalTimeConstantWinding";
        internal const string MdxfI2TThermalTimeConstantLaminations = @"I2t_ThermalTimeConstantLaminations";
        internal const string MdxfPropertyGroupMotorTemperatureMonitoring = @"PropertyGroup_MotorTemperatureMonitoring";
        internal const string MdxfTemperatureSensorType = @"TemperatureSensorType";
        internal const string MdxfPropertyGroupBehaviorOfMagnets = @"PropertyGroup_BehaviorOfMagnets";
        internal const string MdxfMagnetsTemperatureCoefficient = @"Magnets_TemperatureCoefficient";

        /// <summary>
        /// Passes straight to string.Format, so "{0}: {1}" with "RatedPower" and 5 gives
        /// "RatedPower: 5"; a placeholder index beyond the arguments throws FormatException.
        /// </summary>
        internal static string GetFormattedString(string formatString, params object[] args) =>
            string.Format(formatString, args);
    }
}
