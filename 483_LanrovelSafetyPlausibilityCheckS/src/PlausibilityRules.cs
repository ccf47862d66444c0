/*
 * Runs a set of independent plausibility checks over one snapshot of safety parameter values; each
 * public CheckRuleN method returns a PlausibilityError describing a conflicting combination of
 * settings, or null when its rule holds. The constructor indexes the supplied values by parameter
 * id into a dictionary that every check reads and none modifies, so the rules can be called in any
 * order and any number of times. Almost every test goes through CompareValue, which converts both
 * sides to the parameter's declared data type before comparing. GetParameterValue fetches raw
 * values that serve as the right-hand side of such comparisons or are converted directly. Private
 * helpers build comma-separated lists of the affected safe inputs, SLP slots or SCA slots for the
 * error details, and any parameter id a rule reads must be in the snapshot, otherwise the rule
 * throws PlausibilityException instead of returning a result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.PlausibilityCheckBase;

namespace Lanrovel.Safety.PlausibilityCheckSM302
{
    /// <summary>
    /// Class for all plausibility rules
    /// </summary>
    internal class PlausibilityRules
    {
        #region Private fields

        /// <summary>
        /// Numerator for the speed ceiling in CheckRule12, which divides it by the resolver pole
        /// pair count with integer division, so 4 pole pairs give 2500 and 3 pole pairs give 3333,
        /// the remainder being dropped.
        /// </summary>
        private const int Rpm = 10000;
        /// <summary>
        /// The four sensor function ids share one prefix and differ only in the segment after the
        /// dot, which the label code splits off to name the input. The rules compare them against 1
        /// (CheckRule11), 2 (CheckRule4), 3 (CheckRule5), 4 (CheckRule27, CheckRule36), 6
        /// (CheckRule28, CheckRule35, SensorFunctionValidation) and 7 (CheckRule53).
        /// </summary>
        private const string SdIn1Sensorfunction = "C15031.1";
        private const string SdIn2Sensorfunction = "C15031.2";
        private const string SdIn3Sensorfunction = "C15031.3";
        private const string SdIn4Sensorfunction = "C15031.4";
        /// <summary>
        /// Every filter control entry shares the prefix "C15113.0." and differs in the last
        /// segment. Each read of such an entry in this class happens only after SbusConfiguration
        /// has been found nonzero, either through an early return, an enclosing condition or a
        /// short-circuiting &amp;&amp; ahead of it.
        /// </summary>
        private const string SbusFilterControlDataRms = "C15113.0.19";
        private const string SbusFilterControlDataEs = "C15113.0.9";
        private const string Slp1LowerPosition = "C15360.1";
        private const string Slp2LowerPosition = "C15360.2";
        private const string Slp3LowerPosition = "C15360.3";
        private const string Slp4LowerPosition = "C15360.4";
        private const string Slp1UpperPosition = "C15361.1";
        private const string Slp2UpperPosition = "C15361.2";
        private const string Slp3UpperPosition = "C15361.3";
        private const string Slp4UpperPosition = "C15361.4";
        /// <summary>
        /// Throughout the rules a value of zero means no safety bus is configured and any nonzero
        /// value means one is; CheckRule7 and CheckRule8 split on exactly this test.
        /// </summary>
        private const string SbusConfiguration = "C15100";
        /// <summary>
        /// Motor encoder value 0 enables the checks in CheckRule7, CheckRule8 and CheckRule18,
        /// value 1 is tested in CheckRule20 together with the position encoder, and value 2 enables
        /// CheckRule12 and CheckRule26.
        /// </summary>
        private const string MotorEncoderSystem = "C15400";
        private const string Ss1TimeLagSto = "C15307";
        private const string PositionEncoderSystem = "C15500";
        private const string SBusFilterControlSto = "C15113.0.0";
        private const string SBusFilterControlSs1 = "C15113.0.1";
        private const string SBusFilterControlSs2 = "C15113.0.2";
        private const string SBusFilterControlSls1 = "C15113.0.3";
        private const string SBusFilterControlSls2 = "C15113.0.4";
        private const string SBusFilterControlSls3 = "C15113.0.5";
        private const string SBusFilterControlSls4 = "C15113.0.6";
        private const string SBusFilterControlSdiPos = "C15113.0.7";
        private const string SBusFilterControlSdineg = "C15113.0.8";
        private const string SBusFilterControlSli = "C15113.0.10";
        private const string SBusFilterControlOms = "C15113.0.11";
        private const string SBusFilterControlSlp1 = "C15113.0.12";
        private const string SBusFilterControlSlp2 = "C15113.0.13";
        private const string SBusFilterControlSlp3 = "C15113.0.14";
        private const string SBusFilterControlSlp4 = "C15113.0.15";
        private const string SBusFilterControlSrefStart = "C15113.0.20";
        private const string SBusFilterControlSrefLoad = "C15113.0.21";
        private const string SBusFilterControlPdss = "C15113.0.22";
        private const string SBusFilterControlSse = "C15113.0.23";
        /// <summary>
        /// Zero turns the diagnostics position checks of CheckRule38 and CheckRule39 off; the
        /// values 1 and 2 each require a matching safe input sensor function in CheckRule35 and
        /// CheckRule36.
        /// </summary>
        private const string PdssDiagPosition = "C15379";
        private const string PdssLowerDiagPosition = "C15381";
        private const string PdssUpperDiagPosition = "C15382";
        private const string PdssLowerPositionLimit = "C15370";
        private const string PdssLowerScsLimit = "C15372";
        private const string PdssUpperPositionLimit = "C15371";
        private const string PdssUpperScsLimit = "C15373";
        private const string MaximallyCompensatedSlip = "C15540";
        private const string PositionComparisonTolerance = "C15412";
        /// <summary>
        /// The rules hold different value sets for the free assignments: with motor encoder 0,
        /// CheckRule7 and CheckRule8 accept only 0, 1 and 9, while FreeAssignmentValidation reports
        /// every input set to 12 through 16.
        /// </summary>
        private const string SdIn1FreeAssignment = "C15032.1";
        private const string SdIn2FreeAssignment = "C15032.2";
        private const string SdIn3FreeAssignment = "C15032.3";
        private const string SdIn4FreeAssignment = "C15032.4";
        /// <summary>
        /// Holds the same id as SmsMaximuSpeedNmaxId further down; CheckRule7, CheckRule8 and
        /// CheckRule12 read the value through this name.
        /// </summary>
        private const string SMSMaximumSpeedNMax = "C15320";
        private const string OmsStopFunction = "C15200";
        private const string OmsMotionFunction = "C15201";
        private const string Sca1LowerPositionLimit = "C15365.1";
        private const string Sca2LowerPositionLimit = "C15365.2";
        private const string Sca3LowerPositionLimit = "C15365.3";
        private const string Sca4LowerPositionLimit = "C15365.4";
        private const string Sca1UpperPositionLimit = "C15366.1";
        private const string Sca2UpperPositionLimit = "C15366.2";
        private const string Sca3UpperPositionLimit = "C15366.3";
        private const string Sca4UpperPositionLimit = "C15366.4";
        private const string PdssScsAtLowerLimit = "C15374";
        private const string PdssScsAtUpperLimit = "C15375";
        private const string PdssMaxDecelerationLowerLimit = "C15377";
        private const string PdssMaxDecelerationUpperLimit = "C15378";
        private const string OmsFunctionAtLowLevel = "C15202";
        /// <summary>
        /// CheckRule11 applies its input 4 requirements only while this parameter equals 4.
        /// </summary>
        private const string CascadingFunction = "C15035";
        private const string SensorType4 = "C15030.4";
        private const string EmergencyStopFunction = "C15205";
        private const string InputDelay4 = "C15034.4";
        private const string RestartStoSs1 = "C15300.1";
        private const string FilterControl = "C15113.0.24";
        private const string Ss1Mode = "C15306";
        private const string SToStopTime = "C15305";
        /// <summary>
        /// CheckRule26 requires at least 10 here when the motor encoder is 2 and no position
        /// encoder is selected.
        /// </summary>
        private const string SpeedAquisition = "C15410";
        /// <summary>
        /// Divisor for the speed ceiling in CheckRule12; the rule reads it with a direct byte cast,
        /// so the stored value must be a boxed byte.
        /// </summary>
        private const string NumberOfResolverPolePairsId = "C15430";
        /// <summary>
        /// This id and the speed ids after it are the values CheckRule12 holds against the pole
        /// pair ceiling, each read with a direct ushort cast.
        /// </summary>
        private const string SpeedWindowId = "C15310";
        private const string SmsMaximuSpeedNmaxId = "C15320";
        private const string Sls1LimitedSpeeNlim1Id = "C15330.1";
        private const string Sls2LimitedSpeeNlim2Id = "C15330.2";
        private const string Sls3LimitedSpeeNlim3Id = "C15330.3";
        private const string Sls4LimitedSpeeNlim4Id = "C15330.4";
        private const string SpeedComparisonToleranceId = "C15411";
        private const string Ss1Ss2StartOffsetRampAbsId = "C15318";
        private const string PdssMaxSpeedId = "C15376";
        private const string SrefStart = "C15550";
        private const string SrefLoad = "C15552";
        /// <summary>
        /// Paired by index with SlpUpperPositions: element i of both lists belongs to slot i+1,
        /// which CheckRule32 relies on when it walks both lists with one counter.
        /// </summary>
        private static readonly List<string> SlpLowerPositions = new List<string>
            {
                Slp1LowerPosition,
                Slp2LowerPosition,
                Slp3LowerPosition,
                Slp4LowerPosition
            };

        private static readonly List<string> SlpUpperPositions = new List<string>
            {
                Slp1UpperPosition,
                Slp2UpperPosition,
                Slp3UpperPosition,
                Slp4UpperPosition
            };

        /// <summary>
        /// The iteration order of this list fixes the order in which inputs appear in the detail
        /// texts, SD-IN1 first.
        /// </summary>
        private static readonly List<string> SdInSensorFunctions = new List<string>
            {
                SdIn1Sensorfunction,
                SdIn2Sensorfunction,
                SdIn3Sensorfunction,
                SdIn4Sensorfunction
            };

        /// <summary>
        /// Walked by CheckRule7 through a LINQ filter and by FreeAssignmentValidation, each reading
        /// the values through its own conversion.
        /// </summary>
        private static readonly List<string> SdInFreeAssignments = new List<string>
            {
                SdIn1FreeAssignment,
                SdIn2FreeAssignment,
                SdIn3FreeAssignment,
                SdIn4FreeAssignment
            };

        /// <summary>
        /// Filled once by the constructor and only read afterwards; every lookup helper checks for
        /// the key first and throws PlausibilityException when the id is absent.
        /// </summary>
        private readonly Dictionary<string, IParameterValue> parameterValues = new Dictionary<string, IParameterValue>();

        /// <summary>
        /// Paired by index with ScaXUpperLimitIds; the two CheckRule33 helpers pass indexes between
        /// them and read both lists with the same index, so their lengths and order must match.
        /// </summary>
        internal static readonly IList<string> ScaXLowerLimitIds = new List<string>
            {
                Sca1LowerPositionLimit,
                Sca2LowerPositionLimit,
                Sca3LowerPositionLimit,
                Sca4LowerPositionLimit
            };

        internal static readonly IList<string> ScaXUpperLimitIds = new List<string>
            {
                Sca1UpperPositionLimit,
                Sca2UpperPositionLimit,
                Sca3UpperPositionLimit,
                Sca4UpperPositionLimit
            };

        /// <summary>
        /// Groups the five PDSS ids on the lower side in a fixed order; the field is internal, so
        /// other classes in the assembly can read it.
        /// </summary>
        internal static readonly string[] PdssLowerLimitIds = new string[]
            {
                PdssLowerPositionLimit,
                PdssLowerScsLimit,
                PdssScsAtLowerLimit,
                PdssMaxDecelerationLowerLimit,
                PdssLowerDiagPosition
            };

        /// <summary>
        /// Upper side counterparts of PdssLowerLimitIds, in the same order, so index n names the
        /// matching limit on both sides.
        /// </summary>
        internal static readonly string[] PdssUpperLimitIds = new string[]
            {
                PdssUpperPositionLimit,
                PdssUpperScsLimit,
                PdssScsAtUpperLimit,
                PdssMaxDecelerationUpperLimit,
                PdssUpperDiagPosition
            };

        /// <summary>
        /// Holds the same ids as ScaXLowerLimitIds and is walked by ScaLowerPositionValidation to
        /// list every nonzero lower SCA limit.
        /// </summary>
        private static readonly List<string> ScaLowerPositionList = new List<string>
            {
                Sca1LowerPositionLimit,
                Sca2LowerPositionLimit,
                Sca3LowerPositionLimit,
                Sca4LowerPositionLimit
            };

        /// <summary>
        /// Holds the same ids as ScaXUpperLimitIds and is walked by ScaUpperPositionvalidation.
        /// </summary>
        private static readonly List<string> ScaUpperPositionList = new List<string>
            {
                Sca1UpperPositionLimit,
                Sca2UpperPositionLimit,
                Sca3UpperPositionLimit,
                Sca4UpperPositionLimit
            };
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PlausibilityRules"/> class.
        /// </summary>
        /// <param name="values">Ordered values for rule processing.</param>
        public PlausibilityRules(IEnumerable<IParameterValue> values)
        {
            // A null sequence is refused at once, so every rule can assume the dictionary exists,
            // though it may be empty.
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // The order of the sequence does not matter for the rules, since every lookup goes by
            // id.
            foreach (IParameterValue val in values)
            {
                // Dictionary.Add throws ArgumentException on a second value with the same
                // parameter id, so the sequence must hold each id at most once.
                parameterValues.Add(val.Parameter.Id, val);
            }
        }

        /// <summary>
        /// Checks whether the OMS sensor function is selected at more than one safe input
        /// or additionally via the safety bus.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule4()
        {
            // Stays null unless a conflict is found, so callers get null when OMS is selected at
            // no more than one input and not also on the bus.
            PlausibilityError plausibilityError = null;
            var sdInWithOms = new List<string>();
            // Collects every safe input whose sensor function equals 2, in SD-IN1 to SD-IN4 order.
            foreach (string sdInSensorFunction in SdInSensorFunctions)
            {
                if (CompareValue(sdInSensorFunction, 2) == 0)
                {
                    sdInWithOms.Add(sdInSensorFunction);
                }
            }

            // Without any input selecting the value 2 the rule passes, even if the bus OMS filter
            // flag is set.
            if (sdInWithOms.Count > 0)
            {
                // Fails when two or more inputs select the value, or when one input does and the
                // bus is configured with the OMS filter flag equal to exactly 1. The && tests the
                // bus configuration first, so the filter entry is only read with a configured bus.
                if ((sdInWithOms.Count > 1)
                    || ((CompareValue(SbusConfiguration, 0) != 0)
                    && (CompareValue(SBusFilterControlOms, 1) == 0)))
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_OMS);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_OMS_REASON);
                    var builder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                    var first = true;
                    foreach (string item in sdInWithOms)
                    {
                        // Splitting "C15031.3" gives "C15031" and "3", so the label is the
                        // SAFEINPUT text followed by 3; the "x" branch covers an id without a dot.
                        string[] parts = item.Split('.');
                        string safeInput;
                        if (parts.Length > 1)
                        {
                            safeInput = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}{1}",
                                PlausibilityCheck_V14.SAFEINPUT,
                                parts[1]);
                        }
                        else
                        {
                            safeInput = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}x",
                                PlausibilityCheck_V14.SAFEINPUT);
                        }

                        // The first label is appended bare and later ones are prefixed with ", ",
                        // so inputs 1 and 3 give the helper text followed by the SAFEINPUT1 label,
                        // a comma and the SAFEINPUT3 label.
                        if (first)
                        {
                            builder.Append(safeInput);
                            first = false;
                        }
                        else
                        {
                            builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                        }
                    }

                    // The bus label is added whenever a bus is configured, also when the error
                    // came only from several inputs and the OMS filter flag is not set.
                    if (CompareValue(SbusConfiguration, 0) != 0)
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", PlausibilityCheck_V14.SAFETYBUS);
                    }

                    // The whole input list becomes one detail entry, placed after the reason
                    // detail added above.
                    plausibilityError.Details.Add(builder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the ES sensor function is selected at more than one safe input
        /// or additionally via the safety bus.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule5()
        {
            PlausibilityError plausibilityError = null;
            // Same collection as in CheckRule4, here for inputs whose sensor function equals 3.
            var sdInWithEs = SdInSensorFunctions.Where(
                sdInSensorFunction =>
                CompareValue(sdInSensorFunction, 3) == 0).ToList();
            if (sdInWithEs.Count > 0)
            {
                // Unlike CheckRule4, the bus branch fires for any nonzero ES filter entry, not
                // only for the value 1.
                if ((sdInWithEs.Count > 1)
                    || ((CompareValue(SbusConfiguration, 0) != 0)
                    && (CompareValue(SbusFilterControlDataEs, 0) != 0)))
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_ES);
                    var builder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                    var first = true;
                    foreach (string item in sdInWithEs)
                    {
                        string[] parts = item.Split('.');
                        // The label starts empty and is filled only when the id has a segment
                        // after the dot.
                        var safeInput = string.Empty;
                        if (parts.Length > 1)
                        {
                            safeInput = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}{1}",
                                PlausibilityCheck_V14.SAFEINPUT,
                                parts[1]);
                        }

                        // The first matching input also adds a reason detail that carries its
                        // input number through the format string, so the details read reason
                        // first, then the input list.
                        if (first)
                        {
                            plausibilityError.AddDetail(
                                string.Format(
                                CultureInfo.InvariantCulture,
                                PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_ES_REASON_1,
                                parts[1]));
                            builder.Append(safeInput);
                            first = false;
                        }
                        else
                        {
                            builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                        }
                    }

                    // As in CheckRule4, a configured bus is listed as an additional source of the
                    // function.
                    if (CompareValue(SbusConfiguration, 0) != 0)
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", PlausibilityCheck_V14.SAFETYBUS);
                    }

                    plausibilityError.Details.Add(builder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the RMS sensor function is selected at more than one safe input
        /// or additionally via the safety bus.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule53()
        {
            PlausibilityError plausibilityError = null;
            // Same scheme as CheckRule5, here for inputs whose sensor function equals 7.
            var sdInWithRms = SdInSensorFunctions.Where(
                sdInSensorFunction =>
                CompareValue(sdInSensorFunction, 7) == 0).ToList();
            if (sdInWithRms.Count > 0)
            {
                // A single input fails only together with a configured bus and a nonzero RMS
                // filter entry; two or more inputs fail on their own.
                if ((sdInWithRms.Count > 1)
                    || ((CompareValue(SbusConfiguration, 0) != 0)
                    && (CompareValue(SbusFilterControlDataRms, 0) != 0)))
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_RMS);
                    var builder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                    var first = true;
                    foreach (string item in sdInWithRms)
                    {
                        string[] parts = item.Split('.');
                        var safeInput = string.Empty;
                        if (parts.Length > 1)
                        {
                            safeInput = string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}{1}",
                                PlausibilityCheck_V14.SAFEINPUT,
                                parts[1]);
                        }

                        // The first listed input number is formatted into the RMS reason detail
                        // before the full list is built.
                        if (first)
                        {
                            plausibilityError.AddDetail(
                                string.Format(
                                CultureInfo.InvariantCulture,
                                PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_RMS_REASON,
                                parts[1]));
                            builder.Append(safeInput);
                            first = false;
                        }
                        else
                        {
                            builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                        }
                    }

                    // A configured bus adds the SAFETYBUS label even when the error came only from
                    // several inputs.
                    if (CompareValue(SbusConfiguration, 0) != 0)
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", PlausibilityCheck_V14.SAFETYBUS);
                    }

                    plausibilityError.Details.Add(builder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks the settings allowed when the motor encoder system is parameterized to 0
        /// and the safety bus is configured.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule7()
        {
            PlausibilityError plausibilityError = null;
            // Runs only with motor encoder 0 and a configured bus; CheckRule8 covers motor encoder
            // 0 without a bus, so for one snapshot at most one of the two performs its checks.
            if (CompareValue(MotorEncoderSystem, 0) == 0 && CompareValue(SbusConfiguration, 0) != 0)
            {
                var containsError = false;
                StringBuilder stringBuilder = new StringBuilder();
                // Keeps the inputs whose free assignment is none of 0, 1 or 9: a value of 5 is
                // kept and reported, a value of 9 passes.
                var sdInWithFreeAssignment = SdInFreeAssignments.Where(
                    sdInFreeAssignment =>
                    CompareValue(sdInFreeAssignment, 0) != 0 &&
                    CompareValue(sdInFreeAssignment, 1) != 0 &&
                    CompareValue(sdInFreeAssignment, 9) != 0).ToList();
                // With this encoder setting the maximum speed must stay zero; any other value adds
                // a reason line.
                if (CompareValue(SMSMaximumSpeedNMax, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15320_REASON);
                }

                if (sdInWithFreeAssignment.Count > 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_FREE_ASSIGNMENT_REASON);
                }

                // The filter flags for SS2, SLS1 to SLS4, SDI in both directions, SLI, SLP1 to
                // SLP4, SREF start and load and PDSS must all be zero; each nonzero flag adds its
                // own reason line, so several failures are reported together.
                if (CompareValue(SBusFilterControlSs2, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_2_REASON);
                }

                if (CompareValue(SBusFilterControlSls1, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_3_REASON);
                }

                if (CompareValue(SBusFilterControlSls2, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_4_REASON);
                }

                if (CompareValue(SBusFilterControlSls3, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_5_REASON);
                }

                if (CompareValue(SBusFilterControlSls4, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_6_REASON);
                }

                if (CompareValue(SBusFilterControlSdiPos, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_7_REASON);
                }

                if (CompareValue(SBusFilterControlSdineg, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_8_REASON);
                }

                if (CompareValue(SBusFilterControlSli, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SLI_REASON);
                }

                if (CompareValue(SBusFilterControlSlp1, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SLP1_REASON);
                }

                if (CompareValue(SBusFilterControlSlp2, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SLP2_REASON);
                }

                if (CompareValue(SBusFilterControlSlp3, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SLP3_REASON);
                }

                if (CompareValue(SBusFilterControlSlp4, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SLP4_REASON);
                }

                if (CompareValue(SBusFilterControlSrefStart, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SREFSTART_REASON);
                }

                if (CompareValue(SBusFilterControlSrefLoad, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_SREFLOAD_REASON);
                }

                if (CompareValue(SBusFilterControlPdss, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SBUS_PDSS_REASON);
                }

                // Only the stop function values 0 and 1 pass; 2 or more adds a reason line.
                if (CompareValue(OmsStopFunction, 0) != 0 && CompareValue(OmsStopFunction, 1) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_OMS_STOP_FUNCTION_REASON);
                }

                // The motion function must equal exactly 11; any other value, lower or higher, is
                // reported.
                if (CompareValue(OmsMotionFunction, 11) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15201_REASON);
                }

                // All reasons go into a single detail, one per line through AppendLine, so the
                // text ends with a line break, and the error is titled by the same resource
                // CheckRule8 and CheckRule12 use.
                if (containsError)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400_2);
                    plausibilityError.Details.Add(stringBuilder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks the settings allowed when the motor encoder system is parameterized to 0
        /// and no safety bus is configured.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule8()
        {
            PlausibilityError plausibilityError = null;
            // Counterpart of CheckRule7 for a snapshot without a bus, so the bus filter flags are
            // not examined here.
            if (CompareValue(MotorEncoderSystem, 0) == 0 && CompareValue(SbusConfiguration, 0) == 0)
            {
                var containsError = false;
                StringBuilder stringBuilder = new StringBuilder();

                // Raw values are fetched first and converted below, each free assignment with
                // Convert.ToByte and the motion function with Convert.ToInt32.
                var sd1FreeAssignment = GetParameterValue(SdIn1FreeAssignment);
                var sd2FreeAssignment = GetParameterValue(SdIn2FreeAssignment);
                var sd3FreeAssignment = GetParameterValue(SdIn3FreeAssignment);
                var sd4FreeAssignment = GetParameterValue(SdIn4FreeAssignment);
                var omsMotionFunction = GetParameterValue(OmsMotionFunction);
                var omsStopFunction = GetParameterValue(OmsStopFunction);

                // Convert.ToByte with the current culture accepts any numeric type or numeric
                // string, and throws OverflowException for a value outside 0 to 255 rather than
                // reporting it.
                var sd1FreeAssignmentValue = Convert.ToByte(sd1FreeAssignment, CultureInfo.CurrentCulture);
                // The condition fails exactly the values other than 0, 1 and 9: 2 to 8 and 10 to
                // 255 add the reason line for this input, the same set as in CheckRule7.
                if ((sd1FreeAssignmentValue > 1 && sd1FreeAssignmentValue < 9) || sd1FreeAssignmentValue > 9)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_1_REASON);
                }

                var sd2FreeAssignmentValue = Convert.ToByte(sd2FreeAssignment, CultureInfo.CurrentCulture);
                if ((sd2FreeAssignmentValue > 1 && sd2FreeAssignmentValue < 9) || sd2FreeAssignmentValue > 9)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_2_REASON);
                }

                var sd3FreeAssignmentValue = Convert.ToByte(sd3FreeAssignment, CultureInfo.CurrentCulture);
                if ((sd3FreeAssignmentValue > 1 && sd3FreeAssignmentValue < 9) || sd3FreeAssignmentValue > 9)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_3_REASON);
                }

                var sd4FreeAssignmentValue = Convert.ToByte(sd4FreeAssignment, CultureInfo.CurrentCulture);
                if ((sd4FreeAssignmentValue > 1 && sd4FreeAssignmentValue < 9) || sd4FreeAssignmentValue > 9)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_4_REASON);
                }

                // Stop function values above 1 fail, the same set of allowed values (0 and 1) as
                // in CheckRule7.
                if (Convert.ToByte(omsStopFunction, CultureInfo.CurrentCulture) > 1)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15200_REASON);
                }

                // The motion function is converted to Int32 and must equal 11, matching the
                // CompareValue test in CheckRule7.
                if (Convert.ToInt32(omsMotionFunction, CultureInfo.CurrentCulture) != 11)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15201_REASON);
                }

                if (CompareValue(SMSMaximumSpeedNMax, 0) != 0)
                {
                    containsError = true;
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15320_REASON);
                }

                // Reasons are joined into one multi-line detail under the motor encoder title, as
                // in CheckRule7.
                if (containsError)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400_2);
                    plausibilityError.Details.Add(stringBuilder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the speed acquisition is parameterized high enough when the motor encoder
        /// system is parameterized to 2 and no position encoder system is used.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule26()
        {
            PlausibilityError plausibilityError = null;
            // All three conditions must hold: motor encoder 2, position encoder 0 and a speed
            // acquisition below 10 in its own data type, so 9 fails and 10 passes.
            if (CompareValue(MotorEncoderSystem, 2) == 0 && CompareValue(PositionEncoderSystem, 0) == 0 && CompareValue(SpeedAquisition, 10) < 0)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15410_SPEEDAQUISITION);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15410_SPEEDAQUISITION_REASON);
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether REFIN function is selected multiple time.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule27()
        {
            PlausibilityError plausibilityError = null;

            // Collects inputs whose sensor function equals 4; one such input is allowed, only a
            // second makes the rule fail.
            var sdInWithRefin = new List<string>();

            foreach (string sdInSensorFunction in SdInSensorFunctions)
            {
                if (CompareValue(sdInSensorFunction, 4) == 0)
                {
                    sdInWithRefin.Add(sdInSensorFunction);
                }
            }

            // With exactly one matching input the rule passes, so the list is only formatted when
            // there are at least two.
            if (sdInWithRefin.Count > 1)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15031_REFIN);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15031_REFIN_REASON);
                var builder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                var first = true;
                // Same label scheme as CheckRule4: two inputs, 2 and 4, give the helper text
                // followed by the SAFEINPUT2 label, a comma and the SAFEINPUT4 label.
                foreach (string item in sdInWithRefin)
                {
                    string[] parts = item.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SAFEINPUT,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SAFEINPUT);
                    }

                    if (first)
                    {
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }

                plausibilityError.Details.Add(builder.ToString());
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether PDSS function is selected multiple time.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule28()
        {
            PlausibilityError plausibilityError = null;

            // Collects inputs whose sensor function equals 6; as in CheckRule27 only a second
            // matching input fails the rule.
            var sdInWithPdss = new List<string>();

            foreach (string sdInSensorFunction in SdInSensorFunctions)
            {
                if (CompareValue(sdInSensorFunction, 6) == 0)
                {
                    sdInWithPdss.Add(sdInSensorFunction);
                }
            }

            // Both the error title and the input list are created only for two or more matching
            // inputs.
            if (sdInWithPdss.Count > 1)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15031_PDSS);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15031_PDSS_REASON);
                var builder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                var first = true;
                foreach (string item in sdInWithPdss)
                {
                    string[] parts = item.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SAFEINPUT,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SAFEINPUT);
                    }

                            // The first label goes in bare, later ones with a ", " prefix, giving
                            // a single comma-separated list.
                            if (first)
                            {
                                builder.Append(safeInput);
                                first = false;
                            }
                            else
                            {
                                builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                            }
                }

                plausibilityError.Details.Add(builder.ToString());
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks if the lower switching position is smaller than the upper compared to the limit
        /// switching positions C15360.x or C15361.x.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule32()
        {
            PlausibilityError plausibilityError = null;
            // The builder doubles as the marker that an error exists: the first failing slot
            // creates both the error and the builder, later slots only append.
            StringBuilder stringBuilder = null;
            // Walks both SLP lists with one index, which holds because both have four entries in
            // slot order.
            for (int i = 0; i < SlpLowerPositions.Count; i++)
            {
                // A slot whose lower and upper positions are both zero counts as not parameterized
                // and is skipped.
                if (!(CompareValue(SlpLowerPositions[i], 0) == 0 && CompareValue(SlpUpperPositions[i], 0) == 0))
                {
                    // The upper value is converted to the lower position's data type by
                    // CompareValue; a lower position greater than or equal to the upper fails, so
                    // 200 and 150 fail, 100 and 100 fail too, and 100 and 150 pass.
                    if (CompareValue(SlpLowerPositions[i], GetParameterValue(SlpUpperPositions[i])) >= 0)
                    {
                        if (stringBuilder == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15360);
                            plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15360_REASON);
                            // The list starts with the SLP text and slot number i+1, so index 1 is
                            // shown as slot 2.
                            stringBuilder = new StringBuilder(
                                string.Format(
                                CultureInfo.InvariantCulture,
                                "{0}{1}",
                                PlausibilityCheck_V14.SLP,
                                i + 1));
                        }
                        else
                        {
                            // Later failing slots are appended with a leading ", ".
                            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ", {0}{1}", PlausibilityCheck_V14.SLP, i + 1);
                        }
                    }
                }
            }

            // The slot list is added after the reason detail that was set when the error was
            // created.
            if (stringBuilder != null)
            {
                plausibilityError.Details.Add(stringBuilder.ToString());
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the upper switching position is greater than the lower compared to the switching position C15365.x or C15366.x
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule33()
        {
            PlausibilityError plausibilityError = null;
            // Only slots with at least one nonzero SCA limit are examined; slots with both limits
            // zero can never fail.
            var indexesWhereUpperOrLowerLimitIsParameterized = GetIndexesWhereUpperOrLowerLimitIsParameterized();

            if (indexesWhereUpperOrLowerLimitIsParameterized.Length != 0)
            {
                var indexesWhereLowerLimitIsGreaterThanHigherLimit = GetIndexesWhereLowerLimitIsGreaterThanHigherLimit(indexesWhereUpperOrLowerLimitIsParameterized);
                if (indexesWhereLowerLimitIsGreaterThanHigherLimit.Length != 0)
                {
                    // The helper text opens the list of failing slots.
                    StringBuilder stringBuilder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15365_SCA_HELPER);

                    for (int i = 0; i < indexesWhereLowerLimitIsGreaterThanHigherLimit.Length; i++)
                    {
                        var errorId = indexesWhereLowerLimitIsGreaterThanHigherLimit[i];
                        // Each failing index is appended as "SCA", the slot number and " ,", so
                        // indexes 0 and 2 give "SCA1 ,SCA3 ,"; TrimEnd(',') strips only the final
                        // comma and leaves "SCA1 ,SCA3 ".
                        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "SCA{0} ,", errorId + 1));
                    }

                    // The error has only the slot list as detail, without a separate reason entry.
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15365_SCA);
                    plausibilityError.Details.Add(stringBuilder.ToString().TrimEnd(','));
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Returns the indexes, in ascending order, of slots where the lower or the upper SCA limit
        /// is nonzero.
        /// </summary>
        private int[] GetIndexesWhereUpperOrLowerLimitIsParameterized()
        {
            List<int> indexes = new List<int>();

            for (int i = 0; i < ScaXLowerLimitIds.Count; i++)
            {
                bool isParameterizedLowerSCA = CompareValue(ScaXLowerLimitIds[i], 0) != 0;
                bool isParameterizedUpperSCA = CompareValue(ScaXUpperLimitIds[i], 0) != 0;

                if (isParameterizedLowerSCA || isParameterizedUpperSCA)
                {
                    indexes.Add(i);
                }
            }

            return indexes.ToArray();
        }

        /// <summary>
        /// Returns the subset of the given indexes whose lower limit is not strictly below the
        /// upper limit, keeping the input order.
        /// </summary>
        private int[] GetIndexesWhereLowerLimitIsGreaterThanHigherLimit(int[] indexMatchingIfCondition)
        {
            List<int> indexes = new List<int>();

            for (int i = 0; i < indexMatchingIfCondition.Length; i++)
            {
                int index = indexMatchingIfCondition[i];
                var lowerScaLimit = ScaXLowerLimitIds[index];
                // The upper id was already looked up through CompareValue in
                // GetIndexesWhereUpperOrLowerLimitIsParameterized, so this direct dictionary read
                // finds it.
                var upperScaLimit = parameterValues[ScaXUpperLimitIds[index]].Value;

                // The upper value is converted to the lower limit's data type; equal limits fail,
                // so lower 300 and upper 300 are reported, as is lower 300 with upper 0.
                if (!(CompareValue(lowerScaLimit, upperScaLimit) < 0))
                {
                    indexes.Add(index);
                }
            }

            return indexes.ToArray();
        }

        /// <summary>
        /// Checks whether the PDSS limits are correct.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule34()
        {
            PlausibilityError plausibilityError = null;

            // Both limits are converted with Convert.ToUInt32 whatever their declared data type,
            // so a negative or too large value throws OverflowException.
            uint lowerLimit = Convert.ToUInt32(GetParameterValue(PdssLowerPositionLimit));
            uint upperLimit = Convert.ToUInt32(GetParameterValue(PdssUpperPositionLimit));

            // Both limits zero means the PDSS range is not set and passes; lower 0 and upper 800
            // pass, 800 and 800 fail, as does 900 with 800.
            if (!(lowerLimit == 0 && upperLimit == 0))
            {
                if (lowerLimit >= upperLimit)
                {
                    // This error carries no detail entries, only its title.
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_PDSS);
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks if the safe position diagnostics has diagnostics, but no SD is parameterized as bus input
        /// with PDSS.
        /// </summary>
        /// <returns>An error if the check fails.</returns>
        public PlausibilityError CheckRule35()
        {
            PlausibilityError plausibilityError = null;

            // Fails when the diagnostics position parameter is 1 and none of the four inputs has
            // sensor function 6; a single input with 6 satisfies the rule.
            if (CompareValue(PdssDiagPosition, 1) == 0 &&
                 CompareValue(SdIn1Sensorfunction, 6) != 0 &&
                 CompareValue(SdIn2Sensorfunction, 6) != 0 &&
                 CompareValue(SdIn3Sensorfunction, 6) != 0 &&
                 CompareValue(SdIn4Sensorfunction, 6) != 0)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_REASON);
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks if the safe position diagnostics has diagnostics, but no SD is parameterized as bus input
        /// with REF.
        /// </summary>
        /// <returns>An error if the check fails.</returns>
        public PlausibilityError CheckRule36()
        {
            PlausibilityError plausibilityError = null;

            // Same pattern as CheckRule35 for diagnostics position 2, which needs at least one
            // input with sensor function 4.
            if (CompareValue(PdssDiagPosition, 2) == 0 &&
                 CompareValue(SdIn1Sensorfunction, 4) != 0 &&
                 CompareValue(SdIn2Sensorfunction, 4) != 0 &&
                 CompareValue(SdIn3Sensorfunction, 4) != 0 &&
                 CompareValue(SdIn4Sensorfunction, 4) != 0)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_REF);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_REF_REASON);
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks if the diagnostics position is lower or equal to a lower positioning limit or an SCS limit.
        /// </summary>
        /// <returns>An error if the check fails.</returns>
        public PlausibilityError CheckRule38()
        {
            PlausibilityError plausibilityError = null;

            // A diagnostics position of zero switches the check off, so none of the position
            // values below are read.
            if (CompareValue(PdssDiagPosition, 0) != 0)
            {
                // The three tests below can each fail independently, and every failure adds one
                // line to a shared detail under the same title.
                StringBuilder stringBuilder = new StringBuilder();
                // The upper diagnostics position is converted to the lower one's type; a lower
                // position strictly above the upper fails, equal positions pass.
                if (CompareValue(PdssLowerDiagPosition, GetParameterValue(PdssUpperDiagPosition)) > 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_LOWER_PDSS);
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_UPPER_DIAG_REASON);
                }

                // The lower diagnostics position must lie strictly above the lower position limit:
                // with limit 100, a position of 100 fails and 101 passes.
                if (CompareValue(PdssLowerDiagPosition, GetParameterValue(PdssLowerPositionLimit)) <= 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_LOWER_PDSS);
                    }

                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_LOWER_POS_REASON);
                }

                // The SCS limit is only tested when nonzero; the lower diagnostics position must
                // then also lie strictly above it.
                if (CompareValue(PdssLowerScsLimit, 0) != 0 &&
                    CompareValue(PdssLowerDiagPosition, GetParameterValue(PdssLowerScsLimit)) <= 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_LOWER_PDSS);
                    }

                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_LOWER_SCS_REASON);
                }

                // Only when at least one test failed is the collected multi-line text attached as
                // a single detail.
                if (plausibilityError != null)
                {
                    plausibilityError.Details.Add(stringBuilder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks if the diagnostics position is higher or equal to an upper positioning limit
        /// or an SCS limit.
        /// </summary>
        /// <returns>An error if the check fails.</returns>
        public PlausibilityError CheckRule39()
        {
            PlausibilityError plausibilityError = null;

            // Mirror of CheckRule38 for the upper side, also switched off by a diagnostics
            // position of zero.
            if (CompareValue(PdssDiagPosition, 0) != 0)
            {
                StringBuilder stringBuilder = new StringBuilder();
                // An upper diagnostics position strictly below the lower one fails; equal
                // positions pass, matching the first test in CheckRule38.
                if (CompareValue(PdssUpperDiagPosition, GetParameterValue(PdssLowerDiagPosition)) < 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_UPPER_PDSS);
                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_LOWER_DIAG_REASON);
                }

                // The upper diagnostics position must lie strictly below the upper position limit:
                // with limit 900, 900 fails and 899 passes.
                if (CompareValue(PdssUpperDiagPosition, GetParameterValue(PdssUpperPositionLimit)) >= 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_UPPER_PDSS);
                    }

                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_UPPER_POS_REASON);
                }

                // A nonzero upper SCS limit must also lie strictly above the upper diagnostics
                // position.
                if (CompareValue(PdssUpperScsLimit, 0) != 0 &&
                    CompareValue(PdssUpperDiagPosition, GetParameterValue(PdssUpperScsLimit)) >= 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_UPPER_PDSS);
                    }

                    stringBuilder.AppendLine(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15379_PDSS_UPPER_SCS_REASON);
                }

                // All failed tests are reported together in one detail, one line per reason.
                if (plausibilityError != null)
                {
                    plausibilityError.Details.Add(stringBuilder.ToString());
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the Maximally compensated Slip value is less than or equal Position Comparison Tolerance value.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule40()
        {
            PlausibilityError plausibilityError = null;
            // A slip of zero counts as not parameterized and passes, whatever the tolerance.
            if (CompareValue(MaximallyCompensatedSlip, 0) != 0)
            {
                // The tolerance is converted to the slip's data type; a slip above the tolerance
                // fails, so 50 against 40 fails and 40 against 40 passes.
                if (CompareValue(MaximallyCompensatedSlip, GetParameterValue(PositionComparisonTolerance)) > 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15540_MCS);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15540_MCS_REASON);
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks SREF function parameters.
        /// REF function parameters are available, but sensor function is misconfigured.
        /// </summary>
        /// <returns>A plausibility error or null.</returns>
        public PlausibilityError CheckRule46()
        {
            PlausibilityError plausibilityError = null;
            // Runs when either the SREF start or the SREF load parameter equals zero; every block
            // below adds its findings to one shared error, created lazily by whichever block fails
            // first.
            if (CompareValue(SrefStart, 0) == 0 || CompareValue(SrefLoad, 0) == 0)
            {
                // Lists inputs with sensor function 6 and returns an empty string when there are
                // none, which counts as passing.
                var sensorValidation = SensorFunctionValidation();

                if (!string.IsNullOrEmpty(sensorValidation))
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF_REASON);
                    // The input list follows the SREF reason detail.
                    plausibilityError.Details.Add(sensorValidation);
                }

                // The variable is reused for the free assignment list, which holds the inputs set
                // to 12 through 16.
                sensorValidation = FreeAssignmentValidation();
                if (!string.IsNullOrEmpty(sensorValidation))
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15032_ASSIGNMENT_REASON);
                    plausibilityError.Details.Add(sensorValidation);
                }

                // The bus filter flags are read only with a configured bus; each nonzero flag for
                // SLP1 to SLP4, SREF start, SREF load and PDSS adds its own reason detail without
                // a list.
                if (CompareValue(SbusConfiguration, 0) != 0)
                {
                    if (CompareValue(SBusFilterControlSlp1, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_SLP1);
                    }

                    if (CompareValue(SBusFilterControlSlp2, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_SLP2);
                    }

                    if (CompareValue(SBusFilterControlSlp3, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_SLP3);
                    }

                    if (CompareValue(SBusFilterControlSlp4, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_SLP4);
                    }

                    if (CompareValue(SBusFilterControlSrefStart, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_SREFSTART);
                    }

                    if (CompareValue(SBusFilterControlSrefLoad, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_SREFLOAD);
                    }

                    if (CompareValue(SBusFilterControlPdss, 0) != 0)
                    {
                        if (plausibilityError == null)
                        {
                            plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                        }

                        plausibilityError.AddDetail(PlausibilityCheck_V14.FILTERCONTROLDATA_REASON_PDSS);
                    }
                }

                // Any nonzero SLP lower position is reported with a reason followed by the list of
                // slots.
                sensorValidation = SlpLowerPositionValidation();
                if (!string.IsNullOrEmpty(sensorValidation))
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.AddDetail(PlausibilityCheck_V14.SLP_LOWER_POSITION_REASON);
                    plausibilityError.Details.Add(sensorValidation);
                }

                // Same for nonzero SLP upper positions.
                sensorValidation = SlpUpperPositionValidation();
                if (!string.IsNullOrEmpty(sensorValidation))
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.AddDetail(PlausibilityCheck_V14.SLP_UPPER_POSITION_REASON);
                    plausibilityError.Details.Add(sensorValidation);
                }

                // Any nonzero lower SCA limit is reported with a reason followed by the slot list.
                sensorValidation = ScaLowerPositionValidation();
                if (!string.IsNullOrEmpty(sensorValidation))
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.AddDetail(PlausibilityCheck_V14.SCA_LOWER_POSITION_REASON);
                    plausibilityError.Details.Add(sensorValidation);
                }

                // Same for nonzero upper SCA limits.
                sensorValidation = ScaUpperPositionvalidation();
                if (!string.IsNullOrEmpty(sensorValidation))
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.AddDetail(PlausibilityCheck_V14.SCA_UPPER_POSITION_REASON);
                    plausibilityError.Details.Add(sensorValidation);
                }

                // The PDSS limits, SCS limits and position tolerance must all be zero here; each
                // nonzero one adds a fixed text directly to Details instead of going through
                // AddDetail.
                if (CompareValue(PdssLowerPositionLimit, 0) != 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.Details.Add(PlausibilityCheck_V14.LOWER_POSITION);
                }

                if (CompareValue(PdssUpperPositionLimit, 0) != 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.Details.Add(PlausibilityCheck_V14.UPPER_POSITION);
                }

                if (CompareValue(PdssLowerScsLimit, 0) != 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.Details.Add(PlausibilityCheck_V14.LOWER_SCS);
                }

                if (CompareValue(PdssUpperScsLimit, 0) != 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.Details.Add(PlausibilityCheck_V14.UPPER_SCS);
                }

                if (CompareValue(PositionComparisonTolerance, 0) != 0)
                {
                    if (plausibilityError == null)
                    {
                        plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_SREF);
                    }

                    plausibilityError.Details.Add(PlausibilityCheck_V14.POSITION_TOLERANCE);
                }
            }

            // Returns null only when every block above found nothing or neither SREF parameter is
            // zero.
            return plausibilityError;
        }

        /// <summary>
        /// Checks the sd input sensor function parameters
        /// </summary>
        /// <returns>Returns the sd input sensor functions</returns>
        private string SensorFunctionValidation()
        {
            // Collects inputs whose sensor function equals 6, the same value CheckRule28 and
            // CheckRule35 test.
            var sdInWithRef = new List<string>();

            foreach (string sdInSensorFunction in SdInSensorFunctions)
            {
                if (CompareValue(sdInSensorFunction, 6) == 0)
                {
                    sdInWithRef.Add(sdInSensorFunction);
                }
            }

            // With no match an empty string is returned, which the caller treats as passing
            // through string.IsNullOrEmpty.
            if (sdInWithRef.Count > 0)
            {
                var builder = new StringBuilder(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                var first = true;
                foreach (string item in sdInWithRef)
                {
                    // The id "C15031.2" splits into "C15031" and "2", so the label is the
                    // SAFEINPUT text followed by 2.
                    string[] parts = item.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SAFEINPUT,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SAFEINPUT);
                    }

                    if (first)
                    {
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }

                // The helper text starts the result, so a nonempty return always begins with it.
                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks the free assignment parameters
        /// </summary>
        /// <returns>Returns the sd input free assignment functions</returns>
        private string FreeAssignmentValidation()
        {
            var first = true;
            var builder = new StringBuilder();
            foreach (string sdInFreeAssignment in SdInFreeAssignments)
            {
                // Converted with Convert.ToByte without a format provider, so the stored value
                // must be numeric and lie within 0 to 255.
                var sdInFreeAssignmentValue = Convert.ToByte(GetParameterValue(sdInFreeAssignment));

                // The range is inclusive: 12 and 16 are reported, 11 and 17 are not.
                if (sdInFreeAssignmentValue >= 12 && sdInFreeAssignmentValue <= 16)
                {
                    string[] parts = sdInFreeAssignment.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SAFEINPUT,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SAFEINPUT);
                    }

                    // The helper text is written only before the first match, so a builder that
                    // stays empty returns an empty string and means no input was found.
                    if (first)
                    {
                        builder.Append(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Lists every SLP slot with a nonzero lower position, each named by the SLP text and the
        /// id's segment after the dot.
        /// </summary>
        private string SlpLowerPositionValidation()
        {
            var first = true;
            var builder = new StringBuilder();
            foreach (string slpLowerPosition in SlpLowerPositions)
            {
                // Any nonzero lower position, in the parameter's own data type, puts the slot on
                // the list.
                if (CompareValue(slpLowerPosition, 0) != 0)
                {
                    // "C15360.2" splits into "C15360" and "2", so the label becomes the SLP text
                    // followed by 2.
                    string[] parts = slpLowerPosition.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SLP,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SLP);
                    }

                    // As in FreeAssignmentValidation, the helper text is added only with the first
                    // match, so no match yields an empty string.
                    if (first)
                    {
                        builder.Append(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Same scheme as SlpLowerPositionValidation for the upper SLP positions.
        /// </summary>
        private string SlpUpperPositionValidation()
        {
            var first = true;
            var builder = new StringBuilder();
            foreach (string slpUpperPosition in SlpUpperPositions)
            {
                // A nonzero upper position puts its slot on the list, labelled from the segment
                // after the dot.
                if (CompareValue(slpUpperPosition, 0) != 0)
                {
                    string[] parts = slpUpperPosition.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SLP,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SLP);
                    }

                    if (first)
                    {
                        builder.Append(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Lists the SCA slots with a nonzero lower limit, labelled with the SCA text and the slot
        /// number taken from the id.
        /// </summary>
        private string ScaLowerPositionValidation()
        {
            var first = true;
            var builder = new StringBuilder();
            foreach (string slpLowerPosition in ScaLowerPositionList)
            {
                if (CompareValue(slpLowerPosition, 0) != 0)
                {
                    // "C15365.3" splits into "C15365" and "3", so the label becomes the SCA text
                    // followed by 3.
                    string[] parts = slpLowerPosition.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SCA,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SCA);
                    }

                    // The helper text is written once before the first label and the rest follow
                    // with ", ", leaving an empty result when no limit is set.
                    if (first)
                    {
                        builder.Append(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Same scheme for the upper SCA limits.
        /// </summary>
        private string ScaUpperPositionvalidation()
        {
            var first = true;
            var builder = new StringBuilder();
            foreach (string slpUpperPosition in ScaUpperPositionList)
            {
                // A nonzero upper limit puts its slot on the list.
                if (CompareValue(slpUpperPosition, 0) != 0)
                {
                    string[] parts = slpUpperPosition.Split('.');
                    string safeInput;
                    if (parts.Length > 1)
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}",
                            PlausibilityCheck_V14.SCA,
                            parts[1]);
                    }
                    else
                    {
                        safeInput = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}x",
                            PlausibilityCheck_V14.SCA);
                    }

                    if (first)
                    {
                        builder.Append(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER);
                        builder.Append(safeInput);
                        first = false;
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, ", {0}", safeInput);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Checks whether the Cascading function is parameterized with value 4 and
        /// the input 4 configurations are correct.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule11()
        {
            PlausibilityError plausibilityError = null;
            // All requirements below apply only while the cascading function equals 4; otherwise
            // the rule returns null at once.
            if (IsCascadingFunctionParameterized())
            {
                // The error is created up front and each violated requirement adds one detail; the
                // return statement drops it again when no detail was added.
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15035);
                // Sensor type 4 must equal 2 and the sensor function of SD-IN4 must equal 1.
                if (CompareValue(SensorType4, 2) != 0)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15030_4_REASON);
                }

                if (CompareValue(SdIn4Sensorfunction, 1) != 0)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_4_REASON);
                }

                // The emergency stop function must stay zero with cascading active.
                if (CompareValue(EmergencyStopFunction, 0) != 0)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15205_REASON);
                }

                // The input delay for input 4 may be at most 10: 10 passes and 11 is reported.
                if (CompareValue(InputDelay4, 10) > 0)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15034_4_REASON);
                }

                // The restart setting must be zero.
                if (CompareValue(RestartStoSs1, 0) != 0)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15300_1_REASON);
                }

                // With a configured bus the filter control entry 24 must be zero; without a bus it
                // is not read.
                if ((CompareValue(SbusConfiguration, 0) != 0) && (CompareValue(FilterControl, 0) != 0))
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_24_REASON);
                }
            }

            // A non-null error with an empty detail list is turned into null, so callers only see
            // errors that name a violated requirement.
            return (plausibilityError != null && plausibilityError.Details.Count == 0) ? null : plausibilityError;
        }

        /// <summary>
        /// Checks whether Cascading function is parameterized with value 4.
        /// </summary>
        /// <returns>True if the Cascading function is parameterized with value 4, otherwise false.</returns>
        private bool IsCascadingFunctionParameterized()
        {
            return (CompareValue(CascadingFunction, 4) == 0);
        }
        /// <summary>
        /// Checks whether the motor feedback system is parameterized with second option and
        /// the selected speed aquisition upper threshold is observed.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule12()
        {
            PlausibilityError plausibilityError = null;
            // Only a motor encoder system of 2 triggers the speed limit checks.
            if (IsMotorEncoderSystemParameterized())
            {
                // Created before the checks and set back to null at the end when no detail was
                // added.
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400_2);
                // The direct cast unboxes, so the stored pole pair value must be a boxed byte; any
                // other boxed type throws InvalidCastException.
                var numberOfResolverPolePairs = (byte)GetParameterValue(NumberOfResolverPolePairsId);
                // Integer ceiling for all speeds below: with 4 pole pairs it is 10000 / 4 = 2500,
                // with 3 pole pairs 3333.
                var maxSpeedForNumberOfPolePairs = Rpm / numberOfResolverPolePairs;

                // Each speed is unboxed as ushort and compared strictly, so a value equal to the
                // ceiling passes: with 4 pole pairs, 2500 passes and 2501 adds the reason.
                if ((ushort)GetParameterValue(SpeedWindowId) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15310_REASON);
                }

                if ((ushort)GetParameterValue(SMSMaximumSpeedNMax) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15320_REASON_2);
                }

                if ((ushort)GetParameterValue(Sls1LimitedSpeeNlim1Id) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_1_REASON);
                }

                if ((ushort)GetParameterValue(Sls2LimitedSpeeNlim2Id) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_2_REASON);
                }

                if ((ushort)GetParameterValue(Sls3LimitedSpeeNlim3Id) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_3_REASON);
                }

                if ((ushort)GetParameterValue(Sls4LimitedSpeeNlim4Id) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_4_REASON);
                }

                // The comparison tolerance and the SS1/SS2 start offset are held against the same
                // ceiling as the speed limits.
                if ((ushort)GetParameterValue(SpeedComparisonToleranceId) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15411_REASON);
                }

                if ((ushort)GetParameterValue(Ss1Ss2StartOffsetRampAbsId) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15318_REASON);
                }

                // The PDSS speeds at both limits and the PDSS maximum speed are held against the
                // ceiling as well, each with its own reason.
                if ((ushort)GetParameterValue(PdssScsAtLowerLimit) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15374_REASON);
                }

                if ((ushort)GetParameterValue(PdssScsAtUpperLimit) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15375_REASON);
                }

                if ((ushort)GetParameterValue(PdssMaxSpeedId) > maxSpeedForNumberOfPolePairs)
                {
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15376_REASON);
                }

                // No speed above the ceiling means the rule passes, so the pre-built error is
                // discarded.
                if (plausibilityError.Details.Count == 0)
                {
                    plausibilityError = null;
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether Motor encoder system is parameterized with second option.
        /// </summary>
        /// <returns>True if the motor encoder system is parameterized with value 2, otherwise false.</returns>
        private bool IsMotorEncoderSystemParameterized()
        {
            return (CompareValue(MotorEncoderSystem, 2) == 0);
        }

        /// <summary>
        /// Checks whether the OMS function via safety bus is combined with an OMS function at low level.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule14()
        {
            PlausibilityError plausibilityError = null;
            // Without a configured bus the rule cannot fail, so it returns before reading any
            // filter entry.
            if (CompareValue(SbusConfiguration, 0) == 0)
            {
                return null;
            }

            // Fails when the bus OMS filter flag equals exactly 1 and the OMS function at low
            // level is nonzero.
            if (CompareValue(SBusFilterControlOms, 1) == 0
                && CompareValue(OmsFunctionAtLowLevel, 0) != 0)
            {
                // The filter flag reason serves as title and the low level reason as detail.
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_11_REASON);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15202_REASON);
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks an OMS default filter control flags are parameterized.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule15()
        {
            // Without a configured bus the rule returns null before touching the filter entries.
            if (CompareValue(SbusConfiguration, 0) == 0)
            {
                return null;
            }

            PlausibilityError plausibilityError = null;
            // Only an OMS filter flag of exactly 1 requires a stop function flag to be set as
            // well.
            if (CompareValue(SBusFilterControlOms, 1) == 0)
            {
                // At least one of the STO, SS1, SS2 and SSE filter flags must equal 1; the rule
                // fails only when all four differ from 1.
                if (CompareValue(SBusFilterControlSto, 1) != 0 && CompareValue(SBusFilterControlSs1, 1) != 0
                    && CompareValue(SBusFilterControlSs2, 1) != 0 && CompareValue(SBusFilterControlSse, 1) != 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_11_REASON);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_STOPP_REASON);
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether SS1 lag is specified incorrectly.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule18()
        {
            PlausibilityError plausibilityError = null;
            // With motor encoder 0 the SS1 time lag must stay zero; any nonzero lag fails.
            if (CompareValue(MotorEncoderSystem, 0) == 0 && CompareValue(Ss1TimeLagSto, 0) != 0)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_1);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_2);
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the motor encoder system and the position encoder system
        /// are both parameterized with value 1.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule20()
        {
            PlausibilityError plausibilityError = null;
            // Fails only when both encoder systems equal 1; any other combination passes.
            if (CompareValue(MotorEncoderSystem, 1) == 0 && CompareValue(PositionEncoderSystem, 1) == 0)
            {
                plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_POSITION_ENCODER_SYSTEM);
                plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_POSITION_ENCODER_SYSTEM_REASON);
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the Lower Scs limit is less than or equal to Lower position limit when
        /// the Lower Scs limit is parameterized.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule30()
        {
            PlausibilityError plausibilityError = null;
            // A lower SCS limit of zero counts as not parameterized and passes.
            if (CompareValue(PdssLowerScsLimit, 0) != 0)
            {
                var valueForPdssLowerLimit = GetParameterValue(PdssLowerPositionLimit);
                // The lower position limit is converted to the SCS limit's data type; the SCS
                // limit must lie strictly above it, so limit 100 with SCS 100 fails and SCS 101
                // passes.
                if (CompareValue(PdssLowerScsLimit, valueForPdssLowerLimit) <= 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15372_PDSS_LOWER);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15372_PDSS_LOWER_REASON);
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether the SS1 standstill time is parameterized with a higher value than the SS1(STO) standstill time.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule13()
        {
            PlausibilityError plausibilityError = null;
            // Only an SS1 mode of 1 compares the time lag with the STO stop time.
            if (CompareValue(Ss1Mode, 1) == 0)
            {
                var valueForSToStopTime = GetParameterValue(SToStopTime);
                // The stop time is converted to the time lag's type; a lag strictly above the stop
                // time fails, while equal values pass.
                if (CompareValue(Ss1TimeLagSto, valueForSToStopTime) > 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_1);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_3);
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Checks whether Upper Scs limit is higher or equal to Upper position limit when
        /// the Upper Scs limit is parameterized.
        /// </summary>
        /// <returns>An error if the check fails otherwise null.</returns>
        public PlausibilityError CheckRule31()
        {
            PlausibilityError plausibilityError = null;
            // An upper SCS limit of zero counts as not parameterized and passes.
            if (CompareValue(PdssUpperScsLimit, 0) != 0)
            {
                var valueForPdssUpperLimit = GetParameterValue(PdssUpperPositionLimit);
                // The SCS limit must lie strictly below the upper position limit: with limit 900,
                // SCS 900 fails and 899 passes.
                if (CompareValue(PdssUpperScsLimit, valueForPdssUpperLimit) >= 0)
                {
                    plausibilityError = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15373_PDSS_UPPER);
                    plausibilityError.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_15373_PDSS_UPPER_REASON);
                }
            }

            return plausibilityError;
        }

        /// <summary>
        /// Compares the <see cref="IParameter"/> value specified by its id to an another value.
        /// Objects can only be compared of the same type.
        /// </summary>
        /// <param name="parameterId">The Id of the <see cref="IParameter"/>.</param>
        /// <param name="value">The value to compare this instance with.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the compared order. To see the concrete comparison
        /// factory please see <see cref="IComparable.CompareTo"/>.
        /// </returns>
        /// <exception cref="PlausibilityException">Will be thrown when the parameter does not exist.</exception>
        /// <exception cref="NotImplementedException">Comparison of the data type is not implemented.</exception>
        private int CompareValue(string parameterId, object value)
        {
            // A missing id throws instead of returning a value, so no rule can treat an absent
            // parameter as zero.
            if (!parameterValues.ContainsKey(parameterId))
            {
                throw new PlausibilityException(string.Format(CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
            }

            // The declared data type of the stored parameter, not the runtime type of either
            // value, selects the conversion for both sides.
            IParameterValue paraValue = parameterValues[parameterId];
            ParameterDataType dataType = paraValue.Parameter.DataType;
            // Both sides are converted to the same type and compared with CompareTo, which returns
            // a negative number, zero or a positive number; rules test only the sign. A right-hand
            // value outside the type's range, such as 300 for a BYTE, makes Convert throw
            // OverflowException.
            switch (dataType)
            {
                // Convert.ToBoolean turns any nonzero number into true, and false sorts below
                // true, so comparing with 0 asks whether the flag is set.
                case ParameterDataType.BOOL:
                    bool boolValue = Convert.ToBoolean(paraValue.Value);
                    bool boolActValue = Convert.ToBoolean(value);
                    return boolValue.CompareTo(boolActValue);
                // Comparisons against the literals used by the rules, such as 0, 2 or 11, are
                // converted into the parameter's own type here before comparing.
                case ParameterDataType.BYTE:
                    byte byteValue = Convert.ToByte(paraValue.Value);
                    byte byteActValue = Convert.ToByte(value);
                    return byteValue.CompareTo(byteActValue);
                case ParameterDataType.SINT:
                    short short16Value = Convert.ToInt16(paraValue.Value);
                    short short16ActValue = Convert.ToInt16(value);
                    return short16Value.CompareTo(short16ActValue);
                case ParameterDataType.DINT:
                    // A value from another parameter passed in by GetParameterValue is converted
                    // to this parameter's type as well, so mixed types compare as long as the
                    // value fits.
                    int part32Value = Convert.ToInt32(paraValue.Value);
                    int part32ActValue = Convert.ToInt32(value);
                    return part32Value.CompareTo(part32ActValue);
                case ParameterDataType.LINT:
                    long long64Value = Convert.ToInt64(paraValue.Value);
                    long long64ActValue = Convert.ToInt64(value);
                    return long64Value.CompareTo(long64ActValue);
                case ParameterDataType.USINT:
                    ushort ushort16Value = Convert.ToUInt16(paraValue.Value);
                    ushort ushort16ActValue = Convert.ToUInt16(value);
                    return ushort16Value.CompareTo(ushort16ActValue);
                case ParameterDataType.UDINT:
                    uint uint32Value = Convert.ToUInt32(paraValue.Value);
                    uint uint32ActValue = Convert.ToUInt32(value);
                    return uint32Value.CompareTo(uint32ActValue);
                case ParameterDataType.ULINT:
                    ulong ulong64Value = Convert.ToUInt64(paraValue.Value);
                    ulong ulong64ActValue = Convert.ToUInt64(value);
                    return ulong64Value.CompareTo(ulong64ActValue);
                // Data types without a case, including any type not listed above, throw
                // NotImplementedException instead of returning a result.
                default:
                    throw new NotImplementedException("Conversion of data type not implemented.");
            }
        }

        /// <summary>
        /// Gets the parameter by the parameters id.
        /// </summary>
        /// <param name="parameterId">The id of the parameter.</param>
        /// <returns>The <see cref="ISafetyParameter"/> of the parameter.</returns>
        /// <exception cref="PlausibilityException">Will be thrown when the parameter does not exist.</exception>
        private ISafetyParameter GetParameter(string parameterId)
        {
            // Same existence check and exception text as CompareValue and GetParameterValue.
            if (!parameterValues.ContainsKey(parameterId))
            {
                throw new PlausibilityException(string.Format(CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
            }

            // Returns the parameter description stored with the value, not the value itself.
            return parameterValues[parameterId].Parameter;
        }

        /// <summary>
        /// Gets the parameter value by the parameters id.
        /// </summary>
        /// <param name="parameterId">The id of the parameter.</param>
        /// <returns>The value of the parameter.</returns>
        /// <exception cref="PlausibilityException">Will be thrown when the parameter does not exist.</exception>
        private object GetParameterValue(string parameterId)
        {
            // Fails fast on an unknown id, so rules that pass the result straight to a conversion
            // never receive null for a missing parameter.
            if (!parameterValues.ContainsKey(parameterId))
            {
                throw new PlausibilityException(string.Format(CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
            }

            // The stored object is returned as is; callers either pass it to CompareValue, convert
            // it, or unbox it with a cast whose type must match.
            return parameterValues[parameterId].Value;
        }
    }
}
