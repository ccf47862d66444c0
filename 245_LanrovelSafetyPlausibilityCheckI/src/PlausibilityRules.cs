/*
 * Checks a set of safety-drive parameter values for combinations that contradict each other. Each
 * rule returns a PlausibilityError describing the violation, or null when the rule holds or does
 * not apply. The constructor indexes every IParameterValue by its parameter Id. Each public
 * CheckRuleN method then looks values up by the ID constants, compares them through CompareValue,
 * and builds its message from PlausibilityCheck_ISeries format strings. Most rules first compare
 * the device description version against a minimum and return null below it. Shared helpers
 * collect one detail line per offending parameter, so a single error can list several causes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.PlausibilityCheckBase;

namespace Lanrovel.Safety.PlausibilityCheckISeries
{
    /// <summary>
    /// The only state is the parameter lookup and the version, both set in the constructor. The
    /// rules can therefore be called in any order and any number of times; each call reads the same
    /// dictionary and builds a new error object.
    /// </summary>
    internal class PlausibilityRules
    {
        /// <summary>
        /// Display names passed as the second argument to the incorrect-value reason format, naming
        /// the input a rule is about. They are text for messages, not lookup keys.
        /// </summary>
        private const string SdIn1_Name = "SD-In1";
        private const string SdIn2_Name = "SD-In2";
        private const string SdIn3_Name = "SD-In3";
        private const string SdIn4_Name = "SD-In4";
        private const string SBus_Name = "S-Bus";

        /// <summary>
        /// Parameter IDs used as keys into parameterValues. Every lookup through CompareValue,
        /// GetParameterValue or GetParameterDisplayName throws PlausibilityException when the ID
        /// was not among the values given to the constructor, except where a rule calls Exists
        /// first.
        /// </summary>
        private const string SDIn1 = "I0x2118.1";
        private const string SDIn2 = "I0x2118.2";
        private const string SDIn3 = "I0x2118.3";
        private const string SDIn4 = "I0x2118.4";
        private const string SHomDiagInSource =  "I0x2883.0";
        private const string STOSourceSDIn =  "I0x2890.0";
        private const string SS1SourceSDIn =  "I0x2895.0";
        private const string SS2SourceSDIn =  "I0x2899.0";
        private const string SOSSourceSDIn =  "I0x289D.0";
        private const string SSESourceSDIn =  "I0x28A1.0";
        private const string OMSSource =  "I0x28A8.0";
        private const string RMSSource =  "I0x28AB.0";
        private const string ESSource =  "I0x28AE.0";
        private const string SLS2SourceSDIn =  "I0x28C0.2";
        private const string SLS3SourceSDIn =  "I0x28C0.3";
        private const string SLS4SourceSDIn =  "I0x28C0.4";
        private const string SLISourceSDIn =  "I0x28C8.0";
        private const string SLP1SourceSDIn =  "I0x28D0.1";
        private const string SLP2SourceSDIn =  "I0x28D0.2";
        private const string SDIposSourceSDIn = "I0x28B8.1";
        private const string SDInegSourceSDIn = "I0x28B8.2";
        private const string SLS1SourceSDIn =  "I0x28C0.1";
        private const string SLP3SourceSDIn =  "I0x28D0.3";
        private const string SLP4SourceSDIn =  "I0x28D0.4";
        private const string PDSSSourceSDIn =  "I0x28DC.0";
        private const string CASSourceSDIn =  "I0x2124.0";
        private const string SBus = "I0x2128.0";
        private const string SDOut1SourceSBus =  "I0x2120.1";
        private const string SHom_StartSource =  "I0x2880.1";
        private const string SHom_LoadSource =  "I0x2881.1";
        private const string STOSourceSBus =  "I0x2891.0";
        private const string SS1SourceSBus =  "I0x2896.0";
        private const string SS2SourceSBus =  "I0x289A.0";
        private const string SOSSourceSBus =  "I0x289E.0";
        private const string SSESourceSBus =  "I0x28A2.0";
        private const string SDIposSourceSBus = "I0x28B9.1";
        private const string SDInegSourceSBus = "I0x28B9.2";
        private const string SLS1SourceSBus =  "I0x28C1.1";
        private const string SLS2SourceSBus =  "I0x28C1.2";
        private const string SLS3SourceSBus =  "I0x28C1.3";
        private const string SLS4SourceSBus =  "I0x28C1.4";
        private const string SLISourceSBus =  "I0x28C9.0";
        private const string SLP1SourceSBus =  "I0x28D1.1";
        private const string SLP2SourceSBus =  "I0x28D1.2";
        private const string SLP3SourceSBus =  "I0x28D1.3";
        private const string SLP4SourceSBus =  "I0x28D1.4";
        private const string PDSSSourceSBus =  "I0x28DD.0";
        private const string MotorEncoderSystem =  "I0x2878.1";
        /// <summary>
        /// Holds the same ID as SHomMaximalCompensatedSlip further down, so CheckRule6 and
        /// CheckRule18 read one and the same parameter under two names.
        /// </summary>
        private const string SHOMMaxCompensatedSlip =  "I0x2885.1";
        private const string SHomSlipcompEndArea =  "I0x2885.2";
        private const string SS1_SS2_RampMonitoring =  "I0x2894.2";
        private const string OMSStopFunction = "I0x28A9.1";
        private const string OMSMotionFunction = "I0x28A9.2";
        private const string SMSMaxSpeedNmax =  "I0x28B0.1";
        private const string SSMMonitoredSpeed =  "I0x28B2.1";
        private const string SDImonitoringNormalOperation = "I0x28BA.1";
        private const string SLIIncrementalMeasureSpclOperation =  "I0x28CA.3";
        private const string SCA1LowerPositionLimit =  "I0x28D8.1";
        private const string SCA2LowerPositionLimit =  "I0x28D8.2";
        private const string SCA3LowerPositionLimit =  "I0x28D8.3";
        private const string SCA4LowerPositionLimit =  "I0x28D8.4";
        private const string SCA1UpperPositionLimit =  "I0x28D9.1";
        private const string SCA2UpperPositionLimit =  "I0x28D9.2";
        private const string SCA3UpperPositionLimit =  "I0x28D9.3";
        private const string SCA4UpperPositionLimit =  "I0x28D9.4";
        private const string PDSSPermanentActivation =  "I0x28DE.1";
        private const string STORestart = "I0x2892.1";
        private const string SSEEmergencyStopFunction =  "I0x28A3.1";
        private const string SDIn4InputDelay =  "I0x211A.4";                           
        /// <summary>
        /// Speed and tolerance values that CheckRule8 compares against the resolver speed limit
        /// when the motor encoder system is 2.
        /// </summary>
        private const string ToleranceWindowN0 = "I0x287B.1";
        private const string ToleranceSpeedComp =  "I0x287B.2";
        private const string SS1_SS2StartOffsetRampAbs = "I0x2894.6";
        private const string SLS1LimitedSpeedNlim1 =  "I0x28C2.1";
        private const string SLS2LimitedSpeedNlim1 =  "I0x28C2.2";
        private const string SLS3LimitedSpeedNlim1 =  "I0x28C2.3";
        private const string SLS4LimitedSpeedNlim1 =  "I0x28C2.4";
        private const string PDSS_SCSLowerLimit =  "I0x28DE.6";
        private const string PDSS_SCSUpperLimit =  "I0x28DE.7";
        private const string PDSS_MaxSpeed =  "I0x28DE.8";
        private const string NumberOfResolverPolePairs =  "I0x2878.3";
        private const string SS1Mode =  "I0x2897.1";
        private const string SS1DelaySTOAfterN0 = "I0x2897.2";
        private const string SS1_SS2StopTime =  "I0x2894.1";
        private const string OMSLowLevelFunction = "I0x28A9.3";
        private const string PDSSLowerPositionLimit =  "I0x28DE.2";
        private const string PDSSUpperPositionLimit =  "I0x28DE.3";
        private const string PDSSLowerSCSLimit =  "I0x28DE.4";
        private const string PDSSUpperSCSLimit =  "I0x28DE.5";
        private const string SLP1LowerPositionLimit =  "I0x28D2.1";
        private const string SLP2LowerPositionLimit =  "I0x28D2.2";
        private const string SLP3LowerPositionLimit =  "I0x28D2.3";
        private const string SLP4LowerPositionLimit =  "I0x28D2.4";
        private const string SLP1UpperPositionLimit =  "I0x28D3.1";
        private const string SLP2UpperPositionLimit =  "I0x28D3.2";
        private const string SLP3UpperPositionLimit =  "I0x28D3.3";
        private const string SLP4UpperPositionLimit =  "I0x28D3.4";
        private const string SHomLowerDiagnosticPosition =  "I0x2884.2";
        private const string SHomUpperDiagnosisPosition =  "I0x2884.3";
        private const string SHomMaximalCompensatedSlip =  "I0x2885.1";
        private const string TolerancePositionComparison =  "I0x287C.1";
        private const string ResponseTimeSpeedAcquisition =  "I0x2878.4";
        private const string PositionEncoderSystem =  "I0x287A.1";
        private const string PositionEncoderGearFactorCounter =  "I0x287A.3";
        private const string PositionEncoderGearFactorDenominator =  "I0x287A.4";
        private const string PositionEncoderMountingDirection =  "I0x287A.5";
        /// <summary>
        /// Mute source parameters read by CheckRule27 and CheckRule29 to CheckRule33. Those rules
        /// compare them against false, which Convert turns into 0 for numeric data types.
        /// </summary>
        private const string MUTSBus = "I0x213A.1";
        private const string MUTSDIn1 ="I0x213A.2";
        private const string MUTSDIn2 = "I0x213A.3";
        private const string MUTSDIn3 ="I0x213A.4";
        private const string MUTSDIn4 ="I0x213A.5";
        private const string MUTPwd = "I0x213B.1";
        /// <summary>
        /// The SBC source IDs on the SDIn and S-Bus side are compared against input numbers or 0 in
        /// CheckRule35 to CheckRule39.
        /// </summary>
        private const string SBCBrakeMode = "I0x28E6.1";
        private const string SBCDelaySBC = "I0x28E6.2";
        private const string SBCDelaySTO = "I0x28E6.3";
        private const string SBCSourceSDIn = "I0x28E4.0";
        private const string SBCSourceSBus = "I0x28E5.0";
        private const string SHomToleranceDiagnosisPosition = "I0x2884.4";

        /// <summary>
        /// Function source parameters that may name a safe digital input. CheckRule1 to CheckRule4
        /// pass this list with the input number 1 to 4 as the target, so any entry whose value
        /// equals that number is reported when the input itself is 0. The list is static and
        /// shared, so changing its contents changes all four rules at once.
        /// </summary>
        private static readonly List<string> SDIn1To3DependentParameters = new List<string>
            {
                SHomDiagInSource,        //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SHom_DiagInSource = DIn1
                STOSourceSDIn,         //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and STO_Source = SDIn1
                SS1SourceSDIn,         //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SS1_Source = SDIn1
                SS2SourceSDIn,         //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SS2_Source = SDIn1
                SOSSourceSDIn,        //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SOS_Source = SDIn1
                SSESourceSDIn,       //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SSE_Source = SDIn1
                OMSSource,        //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and OMS_Source = SDIn1
                RMSSource,        //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and RMS_Source = SDIn1
                ESSource,         //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and ES_Source = SDIn1
                SLS2SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLS_x_Source[2] = SDIn1
                SLS3SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLS_x_Source[3] = SDIn1
                SLS4SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLS_x_Source[4] = SDIn1
                SLISourceSDIn,       //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLI_Source = SDIn1
                SLP1SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLP_x_Source[1] = SDIn1
                SLP2SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLP_x_Source[2] = SDIn1
                SDIposSourceSDIn,    //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SD_Pos_Source = SDIn1
                SDInegSourceSDIn,    //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SD_Neg_Source = SDIn1
                SLS1SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLS_x_Source[1] = SDIn1
                SLP3SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLP_x_Source[3] = SDIn1
                SLP4SourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and SLP_x_Source[4] = SDIn1
                PDSSSourceSDIn,      //  SDIn1 => 0 and SDIn2 => 0 and SDIn3 => 0 and PDSS_Source = SDIn1               
            };

        #region Private Fields

        /// <summary>
        /// Lookup of every supplied value by its parameter Id. It is filled once in the constructor
        /// and only read by the rules afterwards.
        /// </summary>
        private readonly Dictionary<string, IParameterValue> parameterValues = new Dictionary<string, IParameterValue>();

        /// <summary>
        /// Minimum device description versions. Each guarded rule returns null when
        /// deviceDescriptionVersion is below its threshold, so rules 27, 29 to 33 and 35 to 39
        /// apply from 1.1 and rule 46 from 1.4.
        /// </summary>
        private Version Version_1_0 = new Version(1, 0);
        private Version Version_1_1 = new Version(1, 1);
        private Version Version_1_4 = new Version(1, 4);
        /// <summary>
        /// Version of the device description the values belong to. A null value makes every guarded
        /// rule return null, because Version.CompareTo treats null as smaller than any version.
        /// </summary>
        private readonly Version deviceDescriptionVersion;

        #endregion

        #region Ctor

        /// <summary>
        /// Indexes the values once so that rules can look them up by Id. A null sequence throws
        /// ArgumentNullException. Two values with the same parameter Id make Dictionary.Add throw
        /// ArgumentException, so each Id may occur only once. The version is stored as given,
        /// without checks.
        /// </summary>
        public PlausibilityRules(IEnumerable<IParameterValue> values, Version deviceDescriptionVersion)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            foreach (var parameterValue in values)
            {
                // The key must match the ID constants exactly, including case, since the
                // dictionary uses the default ordinal string comparer.
                parameterValues.Add(parameterValue.Parameter.Id, parameterValue);
            }

            this.deviceDescriptionVersion = deviceDescriptionVersion;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Boolean method to check availability of parameter.
        /// </summary>                
        private bool Exists(string parameterId)
        {
            // Lets rules skip parameters that a device description may not define, instead of
            // letting CompareValue throw for them.
            return parameterValues.ContainsKey(parameterId);
        }

        /// <summary>
        /// Check if the parameter value equals to the specified value.
        /// </summary>
        /// <param name="parameterId">Parameter ID.</param>
        /// <param name="value">Value to be checked.</param>
        /// <returns>0 = Equals, 1 = Greater than, -1 = Less than.</returns>
        private int CompareValue(string parameterId, object value)
        {
            // Throws rather than returning a default. A rule that reads a missing parameter stops
            // with PlausibilityException unless it calls Exists first.
            if (!parameterValues.ContainsKey(parameterId))
            {
                throw new PlausibilityException(string.Format(
                    CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
            }

            IParameterValue param = parameterValues[parameterId];
            // Both the stored value and the comparison value are converted to the parameter's own
            // data type, so the second argument may be an int literal, a bool or another
            // parameter's raw value. For example, CompareValue(x, false) on an INTEGER parameter
            // compares against Convert.ToInt16(false), which is 0. A comparison value that does
            // not fit the type, such as 300 for a BYTE parameter, makes Convert throw
            // OverflowException.
            switch (param.Parameter.DataType)
            {
                case ParameterDataType.BOOLEAN:
                    var valueBoolean = Convert.ToBoolean(param.Value, CultureInfo.InvariantCulture);
                    var valueParamBoolean = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                    // Callers test only the sign of the CompareTo result, never its size.
                    return valueBoolean.CompareTo(valueParamBoolean);
                case ParameterDataType.BYTE:
                    var valueByte = Convert.ToByte(param.Value, CultureInfo.InvariantCulture);
                    var valueParamByte = Convert.ToByte(value, CultureInfo.InvariantCulture);
                    return valueByte.CompareTo(valueParamByte);
                case ParameterDataType.INTEGER:
                    var valueShort = Convert.ToInt16(param.Value, CultureInfo.InvariantCulture);
                    var valueParamShort = Convert.ToInt16(value, CultureInfo.InvariantCulture);
                    return valueShort.CompareTo(valueParamShort);
                case ParameterDataType.INTEGER32:
                    var valueInt = Convert.ToInt32(param.Value, CultureInfo.InvariantCulture);
                    var valueParamInt = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    return valueInt.CompareTo(valueParamInt);
                case ParameterDataType.INTEGER64:
                    var valueLong = Convert.ToInt64(param.Value, CultureInfo.InvariantCulture);
                    var valueParamLong = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    return valueLong.CompareTo(valueParamLong);
                case ParameterDataType.UNSIGNED16:
                    var valueUShort = Convert.ToUInt16(param.Value, CultureInfo.InvariantCulture);
                    var valueParamUShort = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                    return valueUShort.CompareTo(valueParamUShort);
                case ParameterDataType.UNSIGNED32:
                    var valueUInt = Convert.ToUInt32(param.Value, CultureInfo.InvariantCulture);
                    var valueParamUInt = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                    return valueUInt.CompareTo(valueParamUInt);
                case ParameterDataType.UNSIGNED64:
                    var valueULong = Convert.ToUInt64(param.Value, CultureInfo.InvariantCulture);
                    var valueParamULong = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                    return valueULong.CompareTo(valueParamULong);
                // Any data type not listed above throws NotImplementedException, so no rule can
                // compare such a parameter.
                default:
                    throw new NotImplementedException("Conversion of data type not implemented.");
            }
        }

        /// <summary>
        /// Returns the parameter value as object.
        /// </summary>
        /// <param name="parameterId">Id of the parameter.</param>
        /// <returns>Parameter value as object.</returns>
        private object GetParameterValue(string parameterId)
        {
            // Returns the raw stored object without conversion. Rules pass it on to CompareValue,
            // which converts it to the type of the parameter it is compared with.
            if (!parameterValues.ContainsKey(parameterId))
            {
                throw new PlausibilityException(string.Format(
                    CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
            }

            return parameterValues[parameterId].Value;
        }

        /// <summary>
        /// Returns the parameter display name.
        /// </summary>
        /// <param name="parameterId">Id of the parameter.</param>
        private string GetParameterDisplayName(string parameterId)
        {
            if (!parameterValues.ContainsKey(parameterId))
            {
                throw new PlausibilityException(string.Format(
                    CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
            }

            // The display name is what appears in detail messages, so reports show these names
            // instead of the ID constants.
            return parameterValues[parameterId].Parameter.DisplayName;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Check rule 1 : (SDIn1 => 0) and (SDIn2 => 0) and (SDIn3 => 0) and (SDIn4 => 0)>PlausibilityCheck failed:
        /// SD-In1: At least one function does not satisfy the condition! SD-In1 (P) = 0, SD-In2 (P) = 0, SD-In3 (P) = 0,
        /// SD-In4 (P) = 0:</summary>
        public PlausibilityError CheckRule1()
        {
            // A null return below the minimum version looks the same to the caller as a rule that
            // holds.
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            // Stays null unless a dependent parameter points at the disabled input.
            PlausibilityError error = null;

            // Only an SD-In1 value of 0 starts the check; any other value means the rule holds.
            // Example: SDIn1 = 0 and the STO source on the SDIn side = 1 gives one detail line
            // naming that STO source parameter.
            if (CompareValue(SDIn1, 0) == 0)
            {
                // Target 1 is the input number: dependent sources holding exactly 1 are reported,
                // while sources holding 2, 3 or 4 pass.
                string result = SatisfiesNoMatchCondition(SDIn1To3DependentParameters, SdIn1_Name, 1);

                // An empty result means no dependent parameter pointed at input 1, so error stays
                // null.
                if (!string.IsNullOrEmpty(result))
                {
                    // The input number fills the failed-SD-In headline, and the helper's lines are
                    // attached as a single detail block.
                    error = new PlausibilityError(string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN, 1));
                    error.AddDetail(result);
                }
            }          

            return error;
        }

        /// <summary>
        /// Check rule 2 : (SDIn1 => 0) and (SDIn2 => 0) and (SDIn3 => 0) and (SDIn4 => 0)>PlausibilityCheck failed:
        /// SD-In1: At least one function does not satisfy the condition! SD-In1 (P) = 0, SD-In2 (P) = 0, SD-In3 (P) = 0,
        /// SD-In4 (P) = 0:</summary>
        public PlausibilityError CheckRule2()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same pattern as CheckRule1 with input number 2: while SD-In2 is 0, dependent sources
            // equal to 2 are reported.
            if (CompareValue(SDIn2, 0) == 0)
            {
                string result = SatisfiesNoMatchCondition(SDIn1To3DependentParameters, SdIn2_Name, 2);

                if (!string.IsNullOrEmpty(result))
                {
                    error = new PlausibilityError(string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN, 2));
                    error.AddDetail(result);
                }
            }            

            return error;
        }

        /// <summary>Check rule 3 : (SDIn1 => 0) and (SDIn2 => 0) and (SDIn3 => 0) and (SDIn4 => 0)>PlausibilityCheck failed:
        /// SD-In1: At least one function does not satisfy the condition! SD-In1 (P) = 0, SD-In2 (P) = 0, SD-In3 (P) = 0,
        /// SD-In4 (P) = 0:</summary>
        public PlausibilityError CheckRule3()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same pattern as CheckRule1 with input number 3: while SD-In3 is 0, dependent sources
            // equal to 3 are reported.
            if (CompareValue(SDIn3, 0) == 0)
            {
                string result = SatisfiesNoMatchCondition(SDIn1To3DependentParameters, SdIn3_Name, 3);

                if (!string.IsNullOrEmpty(result))
                {
                    error = new PlausibilityError(string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN, 3));
                    error.AddDetail(result);
                }
            }            

            return error;
        }

        /// <summary>
        /// Check rule 4 : (SDIn1 => 0) and (SDIn2 => 0) and (SDIn3 => 0) and (SDIn4 => 0)>PlausibilityCheck failed:
        /// SD-In1: At least one function does not satisfy the condition! SD-In1 (P) = 0, SD-In2 (P) = 0, SD-In3 (P) = 0,
        /// SD-In4 (P) = 0:</summary>
        public PlausibilityError CheckRule4()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Uses the same shared list as rules 1 to 3 with target 4, plus one extra check for
            // the CAS source.
            if (CompareValue(SDIn4, 0) == 0)
            {
                string result = SatisfiesNoMatchCondition(SDIn1To3DependentParameters, SdIn4_Name, 4);

                // Any non-zero CAS source counts as a use of SD-In4 here, so it is reported even
                // though its value is not 4.
                if (CompareValue(CASSourceSDIn, 0) != 0)
                {
                    // Formatted with InvariantCulture and the SD-In4 display name. The CAS line is
                    // added even when the shared list produced no lines.
                    var cmpResult = string.Format(CultureInfo.InvariantCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_INCORRECTVALUE_REASON + Environment.NewLine,
                        GetParameterDisplayName(CASSourceSDIn), SdIn4_Name);
                    result += cmpResult;
                }

                // The CAS line ends in a line break, so result is non-empty whenever the CAS
                // source is set, and the error is raised.
                if (!string.IsNullOrEmpty(result))
                {
                    error = new PlausibilityError(string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN, 4));
                    error.AddDetail(result);
                }
            }

            return error;
        }

        /// <summary>
        /// Reports every listed parameter whose value equals targetValue, one reason line each,
        /// formatted with the parameter's display name and ruleIfParamName. Each line ends in
        /// Environment.NewLine and the final TrimEnd removes the last one. The result is an empty
        /// string when nothing matched. Every listed ID must exist, since CompareValue throws
        /// otherwise.
        /// </summary>
        private string SatisfiesNoMatchCondition(List<string> dependentParameterList, string ruleIfParamName, int targetValue)
        {
            var detailedMsg = new StringBuilder();

            foreach (string parameterId in dependentParameterList)
            {
                if (this.CompareValue(parameterId, targetValue) == 0)
                {
                    var cmpresult = string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_INCORRECTVALUE_REASON + Environment.NewLine,
                        GetParameterDisplayName(parameterId), ruleIfParamName);

                    // AppendFormat with "{0}" copies the already formatted line as an argument, so
                    // braces inside a display name are not read as format items.
                    detailedMsg.AppendFormat(CultureInfo.InvariantCulture, "{0}", cmpresult);
                }
            }

            // TrimEnd strips all trailing carriage returns and line feeds, which leaves the string
            // empty when no parameter matched.
            return detailedMsg.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// Inverse of SatisfiesNoMatchCondition: reports every listed parameter whose value differs
        /// from targetValue, with the same reason format and line handling. Example: with target 0,
        /// a parameter holding 1 gives one line and a parameter holding 0 gives none. Missing IDs
        /// throw, unlike in the two-argument overload further down.
        /// </summary>
        private string SatisfiesMatchCondition(List<string> dependentParameterList, string ruleIfParamName, int targetValue)
        {
            var detailedMsg = new StringBuilder();

            foreach (string parameterId in dependentParameterList)
            {
                if (this.CompareValue(parameterId, targetValue) != 0)
                {
                    var cmpresult = string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_INCORRECTVALUE_REASON + Environment.NewLine,
                        GetParameterDisplayName(parameterId), ruleIfParamName);

                    detailedMsg.AppendFormat(CultureInfo.InvariantCulture, "{0}", cmpresult);
                }               
            }

            return detailedMsg.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// Check if safety function is programmed with conditions where SDIn3 =>1.
        /// </summary>        
        public PlausibilityError CheckRule37()
        {
            // Rules from here through CheckRule39 need version 1.1, so the SBC source parameters
            // are not read for 1.0 descriptions.
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Reports when SD-In3 is 0 while the SBC source on the SDIn side holds 3. The error
            // carries no detail lines.
            if (CompareValue(SDIn3, 0) == 0 && CompareValue(SBCSourceSDIn, 3) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN3_DEACTIVATED);
            }


            return error;
        }

        /// <summary>
        /// Check if safety function is parameterized with condition where SDIn4 => 0.
        /// </summary>        
        public PlausibilityError CheckRule38()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Reports when SD-In4 is 0 while the SBC source on the SDIn side holds 4. The error
            // carries no detail lines.
            if (CompareValue(SDIn4, 0) == 0 && CompareValue(SBCSourceSDIn, 4) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN4_DEACTIVATED);
            }


            return error;
        }

        /// <summary>
        /// Reports when S-Bus is 0 but the SBC source on the S-Bus side holds anything other than
        /// 0. It applies from description version 1.1.
        /// </summary>
        public PlausibilityError CheckRule39()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            if (CompareValue(SBus, 0) == 0 && CompareValue(SBCSourceSBus, 0)!=0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SBUS_SVCONFIGURATION_SBC);
            }


            return error;
        }

        /// <summary>
        /// Check if the lower or upper diagnostic position plus or minus SHomToleranceDiagnosisPosition leaves the range -2147483648 .. +2147483647
        /// </summary>  
        public PlausibilityError CheckRule40()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;
            // Values are widened to Int64 so that adding or subtracting the tolerance cannot
            // overflow, whatever the parameters' stored types are.
            var lowerDiagnosticPosition = Convert.ToInt64(GetParameterValue(SHomLowerDiagnosticPosition), CultureInfo.InvariantCulture);
            var toleranceDiagnosisPosition = Convert.ToInt64(GetParameterValue(SHomToleranceDiagnosisPosition), CultureInfo.InvariantCulture);
            var upperDiagnosticPosition = Convert.ToInt64(GetParameterValue(SHomUpperDiagnosisPosition), CultureInfo.InvariantCulture);

            // Each bound is strict: a sum equal to int.MaxValue, or a difference equal to
            // int.MinValue, also fails. Example: lower 2147483640 plus tolerance 7 gives
            // 2147483647, which is not less than int.MaxValue, so the rule reports an error.
            bool lowerDiagnosticPosition_ToleranceDiagnosisPosition = (lowerDiagnosticPosition + toleranceDiagnosisPosition) < int.MaxValue;
            bool lowerDiagnosticPosition_ToleranceDiagnosisPosition2 = (lowerDiagnosticPosition - toleranceDiagnosisPosition) > int.MinValue;
            bool upperDiagnosticPosition_ToleranceDiagnosisPosition = (upperDiagnosticPosition + toleranceDiagnosisPosition) < int.MaxValue;
            bool upperDiagnosticPosition_ToleranceDiagnosisPosition2 = (upperDiagnosticPosition - toleranceDiagnosisPosition) > int.MinValue;

            // One failing bound is enough for the error. The error carries no details about which
            // position left the range.
            if (!(lowerDiagnosticPosition_ToleranceDiagnosisPosition &&
                lowerDiagnosticPosition_ToleranceDiagnosisPosition2 &&
                upperDiagnosticPosition_ToleranceDiagnosisPosition &&
                upperDiagnosticPosition_ToleranceDiagnosisPosition2))
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_TOLERANCE_WITHIN_RANGE);
            }


            return error;
        }

        /// <summary>
        /// Check if safety function is programmed with conditions (S-Bus_Pos << I0x2128.0) & (SDOut1_Source == 0 and STO_Source == 0 and SS1_Source_S-Bus == 0 and SS2_Source_S-Bus == 0 and SOS_Source_S-Bus == 0 and SSE_Source == 0 and SD_Pos_Source == 0 and SD_Neg_Source == 0 and SLS_x_Source[1] == 0 and SLS_x_Source[2] == 0 and SLS_x_Source[3] == 0 and SLS_x_Source[4] == 0 and SLI_Source == 0 and SLP_x_Source[1] == 0 and SLP_x_Source[2] == 0 and SLP_x_Source[3] == 0 and SLP_x_Source[4] == 0 and PDSS_Source == 0)
        /// or (SDOut1_Source == 1 or STO_Source == 1 or SS1_Source_S-Bus == 1 or SS2_Source_S-Bus == 1 or SOS_Source_S-Bus == 1 or SSE_Source == 1 or SD_Pos_Source == 1 or SD_Neg_Source == 1 or SLS_x_Source[1] == 1 or SLS_x_Source[2] == 1 or SLS_x_Source[3] == 1 or SLS_x_Source[4] == 1 or SLI_Source == 1 or SLP_x_Source[1] == 1 or SLP_x_Source[2] == 1 or SLP_x_Source[3] == 1 or SLP_x_Source[4] == 1 or PDSS_Source == 1)CheckRule5 PlausibilityCheck failed:
        /// S-Bus: At least one function does not satisfy the condition! shomMinPos(P) = 13, sHomMaxPos(P) = 13, sHomMinNeg(P) = 13, 
        /// sHomMaxNeg(P) = 13, OMS_Source_[1] = 13, RMS_Source = 13, ES_Source = 13:</summary>
        public PlausibilityError CheckRule5()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Both lists below are checked only while S-Bus is 0.
            if (CompareValue(SBus, 0) == 0)
            {
                // None of these sources may hold 13 while S-Bus is 0; SatisfiesNoMatchCondition
                // reports each one that does.
                var sbusConfigList = new List<string>
                {
                    SHom_StartSource,
                    SHom_LoadSource,
                    OMSSource,
                    RMSSource,
                    ESSource
                };
                string configResult = SatisfiesNoMatchCondition(sbusConfigList, SBus_Name, 13);

                // All of these S-Bus sources must be 0 while S-Bus is 0. Any other value, such as
                // 1, is reported.
                var inputConfigList_1 = new List<string>
                {
                    SDOut1SourceSBus,
                    STOSourceSBus,
                    SS1SourceSBus,
                    SS2SourceSBus,
                    SOSSourceSBus,
                    SSESourceSBus,
                    SDIposSourceSBus,
                    SDInegSourceSBus,
                    SLS1SourceSBus,
                    SLS2SourceSBus,
                    SLS3SourceSBus,
                    SLS4SourceSBus,
                    SLISourceSBus,
                    SLP1SourceSBus,
                    SLP2SourceSBus,
                    SLP3SourceSBus,
                    SLP4SourceSBus,
                    PDSSSourceSBus
                };
                string inputConfigResult = SatisfiesMatchCondition(inputConfigList_1, SBus_Name, 0);

                // Either list alone is enough to raise the error. Both detail strings are
                // attached, the 13-valued sources first.
                if (!string.IsNullOrEmpty(configResult) || !string.IsNullOrEmpty(inputConfigResult) )
                {
                    error = new PlausibilityError(string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SBBUSCONFIGURATION));
                    error.AddDetail(configResult);
                    error.AddDetail(inputConfigResult);
                }
            }          

            return error;
        }

        /// <summary>
        /// Check if safety function is programmed with conditions (S-Bus_Pos << I0x2128.0) & (STO_Source == 0 and SS1_Source_S-Bus == 0) or (STO_Source == 1 or SS1_Source_S-Bus == 1)CheckRule5b PlausibilityCheck failed:
        /// S-Bus: At least one function does not satisfy the condition! STO_Source (P) = 0, SS1_Source_S-Bus (P) = 0
        /// </summary>
        public PlausibilityError CheckRule5b()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            if (CompareValue(SBus, 0) == 0)
            {
                // A reduced form of CheckRule5: only the STO and SS1 sources on the S-Bus side
                // must be 0, and the sources tested for 13 are not read.
                var inputConfigList_1 = new List<string>
                {
                    STOSourceSBus,
                    SS1SourceSBus,
                };
                string inputConfigResult = SatisfiesMatchCondition(inputConfigList_1, SBus_Name, 0);
                if (!string.IsNullOrEmpty( inputConfigResult) )
                {
                    error = new PlausibilityError(string.Format(CultureInfo.CurrentCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SBBUSCONFIGURATION));
                    error.AddDetail(inputConfigResult);
                }
            }            

            return error;
        }

        /// <summary>
        /// Check if safety function is programmed with conditions (I0x2118.0 << 2) and ((SHom_Start_Source =>1) or (SHom_Diag_In = 1) or (I0x2885.1 != 0) or (I0x2885.2 = 0) or (I0x2894.2 = 2) or ( SS_x_Source_[2-3] != 0) or (SOS_Source!= 0) or (SMS_Selec_SLS_x_Source[0-1] != 0 or SMS_Selec_SLS_x_Source[1][0-1] != 0) or (SS[Monitored_Speed_x_Source[0-1] != 0) or (SDI_PosDiffThreshold_Source[1] != 0 or SDI_NegDiffThreshold_Source[1] != 0) or (SDI_PosDiffThreshold_Source[0] != 0 or SDI_NegDiffThreshold_Source[0] != 0) or (SDI_monitoring_in_normal_operation_Source[1][0-1] != 0) or (SLS_x_Source[1] != 0) or (SLS_x_Source[2] != 0) or  (SLS_x_Source[3] != 0) or (SLS_x_Source[4] != 0) or (SLS_x_Source[3] != 0) or   (SLI_Source != 0) or (SLI_Source != 0) or (SLS[Enable_Incremental_Measure_spcl_operation_x_Source[3]] != 0) or (SLP_x_Source[1] != 0) or (SLP_x_Source[2] != 0) or (SLP_x_Source[3] != 0) or (SLP_x_Source[4] != 0) or (SLP_x_Source[1] != 0) or (SLP_x_Source[2] != 0) or (SLP_x_Source[3] != 0) or (SLP_x_Source[4] != 0) or (PDSS_Source != 0) or (PDSS_Source != 0) or  (PDSS_permanent_activation != 0) or ((SCA_1_Low_Pos_Limit != 0) and (SCA_1_Up_Pos_Limit != 0)) or ((SCA_2_Low_Pos_Limit != 0) and (SCA_2_Up_Pos_Limit != 0)) or ((SCA_3_Low_Pos_Limit != 0) and (SCA_3_Up_Pos_Limit != 0)) or ((SCA_4_Low_Pos_Limit != 0) and (SCA_4_Up_Pos_Limit != 0)))CheckRule6 PlausibilityCheck failed:
        /// Motor encoder feedback for drive-based safety functions is not configured correctly! </summary>
        public PlausibilityError CheckRule6()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;
            // Collects one entry per failing group, so the error can carry several detail blocks.
            var detailedMsg = new List<string>();

            // Every check below applies only when the motor encoder system is 0. With any other
            // value, the method returns null.
            if (CompareValue(MotorEncoderSystem, 0) == 0)
            {
                // Exists guards these two parameters, so a description without them skips the
                // check rather than throwing. A stop function value of 2 or above is reported.
                if (Exists(OMSStopFunction) && CompareValue(OMSStopFunction, 2) >= 0)
                {
                    detailedMsg.Add(GetParameterNotDeactivatedErrorMsg(GetParameterDisplayName(OMSStopFunction)));
                }


                // The motion function must be exactly 11; any other value is reported.
                if (Exists(OMSMotionFunction) && CompareValue(OMSMotionFunction, 11) != 0)
                {
                    detailedMsg.Add(GetParameterNotDeactivatedErrorMsg(GetParameterDisplayName(OMSMotionFunction)));
                }
                // Every entry must be 0. Missing entries are skipped by the two-argument
                // SatisfiesMatchCondition.
                var inputConfigList_1 = new List<string>
                {
                    SHom_StartSource,
                    SHomDiagInSource,
                    SHOMMaxCompensatedSlip,
                    SHomSlipcompEndArea,
                    SS1_SS2_RampMonitoring,
                    SS2SourceSDIn,
                    SS2SourceSBus,
                    SOSSourceSDIn,
                    SOSSourceSBus,
                    SMSMaxSpeedNmax,
                    SSMMonitoredSpeed,
                    SDIposSourceSDIn,
                    SDInegSourceSDIn,
                    SDIposSourceSBus,
                    SDInegSourceSBus,
                    SDImonitoringNormalOperation,
                    SLS1SourceSDIn,
                    SLS2SourceSDIn,
                    SLS3SourceSDIn,
                    SLS4SourceSDIn,
                    SLS1SourceSBus,
                    SLS2SourceSBus,
                    SLS3SourceSBus,
                    SLS4SourceSBus,
                    SLISourceSDIn,
                    SLISourceSBus,
                    SLIIncrementalMeasureSpclOperation,
                    SLP1SourceSDIn,
                    SLP2SourceSDIn,
                    SLP3SourceSDIn,
                    SLP4SourceSDIn,
                    SLP1SourceSBus,
                    SLP2SourceSBus,
                    SLP3SourceSBus,
                    SLP4SourceSBus,
                    PDSSSourceSDIn,
                    PDSSSourceSBus,
                    PDSSPermanentActivation
                };
                string inputConfigResult = SatisfiesMatchCondition(inputConfigList_1, 0);
                if (!string.IsNullOrEmpty(inputConfigResult))
                {
                    detailedMsg.Add(inputConfigResult);
                }

                // compares each lower limit with its upper limit; differing values are added to the error report
                var inputConfigList_2 = new Dictionary<string, string>
                {
                    {SCA1LowerPositionLimit, SCA1UpperPositionLimit},
                    {SCA2LowerPositionLimit, SCA2UpperPositionLimit},
                    {SCA3LowerPositionLimit, SCA3UpperPositionLimit},
                    {SCA4LowerPositionLimit, SCA4UpperPositionLimit}
                };
                // Unlike the list overload, the dictionary overload does not call Exists, so all
                // eight SCA limit IDs must be present.
                inputConfigResult = SatisfiesMatchCondition(inputConfigList_2);
                if (!string.IsNullOrEmpty(inputConfigResult))
                {
                    detailedMsg.Add(inputConfigResult);
                }

                // An error is created only when at least one group produced text; AddDetails
                // attaches the groups in the order they were collected.
                if (detailedMsg.Count > 0)
                {
                    error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_FEEDBACK);
                    error.AddDetails(detailedMsg);
                }
            }           

            return error;
        }

        /// <summary>
        /// Reports each key parameter whose value differs from the value of the parameter it maps
        /// to. CompareValue converts that value to the key parameter's type. Example: lower 0 with
        /// upper 0 passes; lower -100 with upper 100 gives one line naming the lower limit. Both
        /// IDs of every pair must exist.
        /// </summary>
        private string SatisfiesMatchCondition(Dictionary<string, string> multiParameterComparison)
        {
            var detailedMsg = new StringBuilder();

            foreach (string parameterId in multiParameterComparison.Keys)
            {
                object value = this.GetParameterValue(multiParameterComparison[parameterId]);
                if (this.CompareValue(parameterId, value) != 0)
                {
                    var configCheck = GetParameterNotDeactivatedErrorMsg(GetParameterDisplayName(parameterId));
                    // The line break added here is removed again from the last line by the TrimEnd
                    // below.
                    detailedMsg.AppendFormat(CultureInfo.InvariantCulture, "{0}" + Environment.NewLine, configCheck);
                }
            }

            return detailedMsg.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// Like the three-argument SatisfiesMatchCondition, but IDs missing from the values are
        /// skipped. Each line uses the not-deactivated message instead of the incorrect-value
        /// reason, with no input name.
        /// </summary>
        private string SatisfiesMatchCondition(List<string> dependentParameterList, int targetValue)
        {
            var detailedMsg = new StringBuilder();

            foreach (string parameterId in dependentParameterList)
            {
                if (this.Exists(parameterId))
                {
                    if (CompareValue(parameterId, targetValue) != 0)
                    {
                        var configCheck = GetParameterNotDeactivatedErrorMsg(GetParameterDisplayName(parameterId));
                        detailedMsg.AppendFormat(CultureInfo.InvariantCulture, "{0}" + Environment.NewLine, configCheck);
                    }
                }
            }

            return detailedMsg.ToString().TrimEnd('\n', '\r');
        }

        /// <summary>
        /// Shared by CheckRule6 and the two SatisfiesMatchCondition overloads that take no input
        /// name, so all their reports use the motor feedback reason text.
        /// </summary>
        private static string GetParameterNotDeactivatedErrorMsg(string paramName)
        {
            return string.Format(CultureInfo.InvariantCulture,
                PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_FEEDBACK_REASON, paramName);
        }   

        /// <summary>
        /// Check if CAS Source is set while SDIn4 is not 2, SSE Source is not SDIn4, SSE emergency stop function is not 0,
        /// SDIn4 input delay is greater than 10, STO restart is not 0 or SDOut1 Source is not 0.
        /// </summary>
        public PlausibilityError CheckRule7()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Nothing is checked unless the CAS source is non-zero.
            if (CompareValue(CASSourceSDIn, 0) != 0)
            {
                // The conditions are tested in order and stop at the first true one. A passing
                // configuration therefore needs all six parameters to exist, since CompareValue
                // throws on a missing ID. The input delay may be at most 10: a value of 11 raises
                // the error, while 10 does not.
                if (CompareValue(SDIn4, 2) != 0 ||
                    CompareValue(SSESourceSDIn, 4) != 0 ||
                    CompareValue(SSEEmergencyStopFunction, 0) != 0 ||
                    CompareValue(SDIn4InputDelay, 10) > 0 ||
                    CompareValue(STORestart, 0) != 0 ||
                    CompareValue(SDOut1SourceSBus, 0) != 0)
                {
                    error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_CAS_SOURCE_SDIN);
                }
            }

            return error;
        }

        /// <summary>
        /// Check if the motor encoder type is 'Resolver' and SS1 activated and the product of paramters Tolerance_N_0, 
        /// Tolerance_Speed_Comp,  
        /// SS1_SS2_StartOffsetRampAbs,
        /// SMS[Max_SpeedNmax],
        /// SSM[Monitored_Speed] or any resolver speed comparison value SL Sx:Limited_Speed_NLim1 & PDSSSCS_Speed_Vlimit_1 and PDSSSCS_Speed_Vlimit_2 and PDSS_max_Speed is 
        /// greaterthan the integer conversion of 1/Amount of pole pairs according to the table below: 
        /// resolver: 10000/0,x    (with x = Number Of Resolver PolePairs)        
        /// </summary>
        public PlausibilityError CheckRule8()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }
            // Numerator of the resolver speed limit; the limit is this value divided by the number
            // of resolver pole pairs.
            const int res_factor = 10000;

            var detailedMsg = new List<string>();
            PlausibilityError error = null;
            // Every entry must exist once the encoder system is 2, because each one is compared
            // without Exists.
            var inputConfigList = new List<string>
                                      {
                                          ToleranceWindowN0,
                                          ToleranceSpeedComp,
                                          SS1_SS2StartOffsetRampAbs,
                                          SMSMaxSpeedNmax,
                                          SSMMonitoredSpeed,
                                          SLS1LimitedSpeedNlim1,
                                          SLS2LimitedSpeedNlim1,
                                          SLS3LimitedSpeedNlim1,
                                          SLS4LimitedSpeedNlim1,
                                          PDSS_SCSLowerLimit,
                                          PDSS_SCSUpperLimit,
                                          PDSS_MaxSpeed
                                      };

            // Only encoder system 2 is checked. Any other value leaves detailedMsg empty, and the
            // method returns null.
            if (CompareValue(MotorEncoderSystem, 2) == 0)
            {
                // Integer division truncates: 3 pole pairs give 10000 / 3 = 3333. A pole pair
                // count of 0 makes the division throw DivideByZeroException. CompareValue later
                // converts the limit to each parameter's type, so for a BYTE parameter a limit
                // above 255 throws OverflowException.
                int resolverMinSpeedValue = res_factor / Convert.ToByte(GetParameterValue(NumberOfResolverPolePairs));
                foreach (var parameter in inputConfigList)
                {
                    // A value equal to the limit passes. With 3 pole pairs, 3333 passes and 3334
                    // is reported.
                    if (CompareValue(parameter, resolverMinSpeedValue) > 0)
                    {
                        var param = GetParameterDisplayName(parameter);
                        var details = string.Format(CultureInfo.InvariantCulture,
                            PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_FEEDBACK_INCORRECTLY_PARAMETERIZED_REASON,
                            param);
                        detailedMsg.Add(details);
                    }
                }
                
            }

            // Each parameter over the limit has its own detail line under one shared headline.
            if (detailedMsg.Count > 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_FEEDBACK_INCORRECTLY_PARAMETERIZED);
                error.AddDetails(detailedMsg);
            }

            return error;
        }

        /// <summary>
        /// Check if the STO delay is greater than the SS1 stop time while SS1 mode 1 is selected.
        /// </summary>
        public PlausibilityError CheckRule9()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // The stop time is read as a raw object and converted to the STO delay's data type, so
            // both are compared as numbers of that type. Example: mode 1, delay 200 and stop time
            // 150 report an error. With mode 0, the && stops after the first test and the stop
            // time is never read.
            if (CompareValue(SS1Mode, 1) == 0 &&
                CompareValue(SS1DelaySTOAfterN0, GetParameterValue(SS1_SS2StopTime)) > 0)
            {
                // Display names fill both the headline and the reason; the reason takes the delay
                // first and the stop time second.
                string stoDelay = GetParameterDisplayName(SS1DelaySTOAfterN0);
                string noN0Time = GetParameterDisplayName(SS1_SS2StopTime);
                error = new PlausibilityError(string.Format(CultureInfo.InvariantCulture,
                    PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SS1DELAY_STO_INCORRECT, stoDelay));

                error.AddDetail(string.Format(CultureInfo.InvariantCulture, 
                    PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SS1DELAY_STO_INCORRECT_REASON, stoDelay, noN0Time));
            }

            return error;
        }

        /// <summary>
        /// Check if OMS at low level is 0 while OMS Source is set to ‘Configurable OMS’.
        /// </summary>
        public PlausibilityError CheckRule10()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // When the OMS source holds 13, any non-zero low-level function value is reported with
            // a fixed reason and no parameter names.
            if (CompareValue(OMSSource, 13) == 0 &&
                CompareValue(OMSLowLevelFunction, 0) != 0)
            {
                error = new PlausibilityError(string.Format(CultureInfo.InvariantCulture,
                    PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_OMS_INCORRECT));
                error.AddDetail(string.Format(CultureInfo.InvariantCulture,
                    PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_OMS_INCORRECT_REASON1));
            }

            return error;
        }

        /// <summary>
        /// Check if S-Bus is parametrized to initiate a stop monitoring function while OMS Source is ‘Configurable OMS’.
        /// </summary>
        public PlausibilityError CheckRule11()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // S-Bus stop sources, at least one of which must hold 1 while the OMS source is 13.
            var list = new List<string>()
            {
                STOSourceSBus,
                SS1SourceSBus,
                SS2SourceSBus,
                SOSSourceSBus,
                SSESourceSBus
            };

            if (CompareValue(OMSSource, 13) == 0)
            {
                bool oms_stop_monitoring = false;
                // Stops at the first source equal to 1. Later entries are then not read, so a
                // missing later ID throws only when no earlier source matched.
                foreach (var element in list)
                {
                    if (this.CompareValue(element, 1) == 0)
                    {
                        oms_stop_monitoring = true;
                        break;
                    }
                }

                // The error is raised when no source holds 1. This is the opposite of most rules
                // here, which report a value that is set.
                if (!oms_stop_monitoring)
                {
                    error = new PlausibilityError(string.Format(CultureInfo.InvariantCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_OMS_INCORRECT));
                    error.AddDetail(string.Format(CultureInfo.InvariantCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_OMS_INCORRECT_REASON2));
                }
            }

            return error;
        }

        /// <summary>
        /// Check if the SS1 STO delay is not 0 while no motor encoder system is configured.
        /// </summary>
        public PlausibilityError CheckRule12()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // With motor encoder system 0, any non-zero SS1 STO delay is reported with a fixed
            // reason.
            if (CompareValue(MotorEncoderSystem, 0) == 0 &&
                CompareValue(SS1DelaySTOAfterN0, 0) != 0)
            {
                error = new PlausibilityError(string.Format(CultureInfo.InvariantCulture,
                    PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_TIMELAG_INCORRECT));
                error.AddDetail(string.Format(CultureInfo.InvariantCulture,
                    PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_TIMELAG_INCORRECT_REASON));
            }

            return error;
        }

        /// <summary>
        /// Check if PDSS lower position limit > upper position limit .
        /// </summary>
        public PlausibilityError CheckRule13()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Equal limits pass; only a lower limit strictly above the upper one is reported. The
            // upper value is converted to the lower limit's data type before the comparison.
            if (CompareValue(PDSSLowerPositionLimit, GetParameterValue(PDSSUpperPositionLimit)) > 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_PDSS_LOWER_POSITION_LIMIT);
            }

            return error;
        }

        /// <summary>
        /// Check if PDSS SCS lower speed limit > upper speed limit .
        /// </summary>
        public PlausibilityError CheckRule14()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // As in CheckRule13, equal SCS limits pass; only a lower limit strictly above the
            // upper one gives the error, without details.
            if (CompareValue(PDSSLowerSCSLimit, GetParameterValue(PDSSUpperSCSLimit)) > 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SCS_LOWER_LIMIT);
            }

            return error;
        }

        /// <summary>
        /// Check if SLP lower limit > upper limit .
        /// </summary>
        public PlausibilityError CheckRule15()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // The || chain stops at the first pair whose lower limit is above its upper limit. One
            // error covers all four SLP pairs without saying which one failed, and later pairs are
            // not read once an earlier one fails.
            if (CompareValue(SLP1LowerPositionLimit, GetParameterValue(SLP1UpperPositionLimit)) > 0 ||
                CompareValue(SLP2LowerPositionLimit, GetParameterValue(SLP2UpperPositionLimit)) > 0 ||
                CompareValue(SLP3LowerPositionLimit, GetParameterValue(SLP3UpperPositionLimit)) > 0 ||
                CompareValue(SLP4LowerPositionLimit, GetParameterValue(SLP4UpperPositionLimit)) > 0)
            {
                error =
                    new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SLP_LOWER_POSITION_LIMIT);
            }

            return error;
        }

        /// <summary>
        /// Check if SCA lower limit > upper limit .
        /// </summary>
        public PlausibilityError CheckRule16()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same as CheckRule15 for the four SCA pairs. A pair set to 0 and 0 passes, because
            // equal limits are allowed.
            if (CompareValue(SCA1LowerPositionLimit, GetParameterValue(SCA1UpperPositionLimit)) > 0 ||
                CompareValue(SCA2LowerPositionLimit, GetParameterValue(SCA2UpperPositionLimit)) > 0 ||
                CompareValue(SCA3LowerPositionLimit, GetParameterValue(SCA3UpperPositionLimit)) > 0 ||
                CompareValue(SCA4LowerPositionLimit, GetParameterValue(SCA4UpperPositionLimit)) > 0)
            {
                error =
                    new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SCA_LOWER_POSITION_LIMIT);
            }

            return error;
        }

        /// <summary>
        /// Check if SHom lower limit > upper limit .
        /// </summary>
        public PlausibilityError CheckRule17()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same comparison as the first check in CheckRule23, but it applies whatever the
            // diagnostic input source holds.
            if (CompareValue(SHomLowerDiagnosticPosition, GetParameterValue(SHomUpperDiagnosisPosition)) > 0)
            {
                error =
                    new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_LOWER_DIAGNOSTIC_LIMIT);
            }

            return error;
        }

        /// <summary>
        /// Check if SHomMaximalCompensatedSlip is not 0 while SHomMaximalCompensatedSlip > TolerancePositionComparison .
        /// </summary>
        public PlausibilityError CheckRule18()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // A slip of 0 always passes; otherwise it may not exceed the position comparison
            // tolerance. Example: slip 5 with tolerance 4 is reported, while slip 4 with tolerance
            // 4 is not.
            if (CompareValue(SHomMaximalCompensatedSlip, 0) != 0 &&
                CompareValue(SHomMaximalCompensatedSlip, GetParameterValue(TolerancePositionComparison)) > 0)
            {
                error =
                    new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_MAX_COMP_SLIP);
                error.AddDetail(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_MAX_COMP_SLIP_REASON);
            }

            return error;
        }

        /// <summary>
        /// Check if SHom is on while any of the conditions below are not 0 
        /// SLP_xSource[3|4] or SLP_xSource[1|2] or PDSSSource or PDSSPermanentActivation or [SCA_1_Low_PosLimit <|| SCA_4_Low_PosLimit] != 0
        /// and [SCA_1_Up_PosLimit <|| SCA_4_Up_PosLimit] != 0 .
        /// </summary>
        public PlausibilityError CheckRule19()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;
            var detailedMsg = new List<string>();
            // Sources and settings that must all be 0; ones missing from the values are skipped.
            var inputConfigList_1 = new List<string>
                                        {
                                            SLP1SourceSDIn,
                                            SLP2SourceSDIn,
                                            SLP3SourceSDIn,
                                            SLP4SourceSDIn,
                                            SLP1SourceSBus,
                                            SLP2SourceSBus,
                                            SLP3SourceSBus,
                                            SLP4SourceSBus,
                                            PDSSSourceSDIn,
                                            PDSSSourceSBus,
                                            PDSSPermanentActivation,
                                            SHomDiagInSource
                                        };
            // Each SCA lower limit must equal its upper limit, checked by the dictionary overload,
            // which needs all eight IDs to exist.
            var inputConfigList_2 = new Dictionary<string, string>
                                        {
                                            {SCA1LowerPositionLimit, SCA1UpperPositionLimit},
                                            {SCA2LowerPositionLimit, SCA2UpperPositionLimit},
                                            {SCA3LowerPositionLimit, SCA3UpperPositionLimit},
                                            {SCA4LowerPositionLimit, SCA4UpperPositionLimit}
                                        };

            // Both groups are checked only when the SHom start source is 0. With any other value
            // the method returns null, whatever the lists hold.
            if (CompareValue(SHom_StartSource, 0) == 0)
            {
                string inputConfig1Result = SatisfiesMatchCondition(inputConfigList_1, 0);
                if (!string.IsNullOrEmpty(inputConfig1Result))
                {
                    detailedMsg.Add(inputConfig1Result);
                }

                inputConfig1Result = SatisfiesMatchCondition(inputConfigList_2);
                if (!string.IsNullOrEmpty(inputConfig1Result))
                {
                    detailedMsg.Add(inputConfig1Result);
                }

                // Both groups use the not-deactivated reason text, so one error lists every
                // offending parameter by display name.
                if (detailedMsg.Count > 0)
                {
                    error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_MISPARAMETERIZATION);
                    error.AddDetails(detailedMsg);
                }
            }           

            return error;
        }

        /// <summary>
        /// Check if the motor encoder type is 'Resolver' and Response time speed acquisition is less than 50 ms for SCA functions.
        /// </summary>
        public PlausibilityError CheckRule20()
        {
            PlausibilityError error = null;

            // Minimum response time for speed acquisition; a value of exactly 50 passes.
            const int MINIMUM_RESPONSE_TIME = 50;

            // All three conditions must hold for an error: encoder system 2, position encoder
            // system 1 and a response time below 50, for example 40.
            if (CompareValue(MotorEncoderSystem, 2) == 0 &&
                CompareValue(PositionEncoderSystem, 1) == 0 &&
                CompareValue(ResponseTimeSpeedAcquisition, MINIMUM_RESPONSE_TIME) < 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_RESPONSE_TIME_SPEED_ACQ);

                error.AddDetail(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_RESPONSE_TIME_SPEED_ACQ_REASON);
            }

            return error;
        }

        /// <summary>
        /// Check If SHomDiagIn => 0, SHomLowerDiagnosticPosition > SHomUpperDiagnosisPosition or SHomLowerDiagnosticPosition <= PDSS_LowerPositionLimit or SHomLowerDiagnosticPosition <= PDSS_SCSLowerLimit 
        /// </summary>
        public PlausibilityError CheckRule23()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            var detailedMsg = new List<string>();
            // These checks run only when the diagnostic input source is non-zero; otherwise the
            // method returns null.
            if (CompareValue(SHomDiagInSource, 0) != 0)
            {
                // The operator is passed as a format argument, so the same reason format serves
                // '>', '<=', '<' and '>='.
                if (CompareValue(SHomLowerDiagnosticPosition, GetParameterValue(SHomUpperDiagnosisPosition)) >
                    0)
                {
                    detailedMsg.Add(string.Format(CultureInfo.InvariantCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON,
                        GetParameterDisplayName(SHomLowerDiagnosticPosition), '>',
                        GetParameterDisplayName(SHomUpperDiagnosisPosition)));
                }

                // The PDSS bounds are compared only when PDSS is in use through either source or
                // through permanent activation.
                if (CompareValue(PDSSSourceSDIn, 0) != 0 ||
                    CompareValue(PDSSSourceSBus, 0) != 0 ||
                    CompareValue(PDSSPermanentActivation, 0) != 0)
                {
                    // Equality also fails here: the lower diagnostic position must lie strictly
                    // above the PDSS lower position limit. Example: lower position 100 and PDSS
                    // limit 100 give a detail line.
                    if (CompareValue(SHomLowerDiagnosticPosition, GetParameterValue(PDSSLowerPositionLimit)) <=
                        0)
                    {
                        detailedMsg.Add(string.Format(CultureInfo.InvariantCulture,
                            PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON
                            , GetParameterDisplayName(SHomLowerDiagnosticPosition), "<=",
                            GetParameterDisplayName(PDSSLowerPositionLimit)));
                    }

                    // The position is also checked against the PDSS lower SCS limit, so one error
                    // can hold up to three detail lines.
                    if (CompareValue(SHomLowerDiagnosticPosition, GetParameterValue(PDSSLowerSCSLimit)) <= 0)
                    {
                        detailedMsg.Add(string.Format(CultureInfo.InvariantCulture,
                            PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON,
                            GetParameterDisplayName(SHomLowerDiagnosticPosition), "<=",
                            GetParameterDisplayName(PDSSLowerSCSLimit)));
                    }
                }

                if (detailedMsg.Count > 0)
                {
                    error =
                        new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION);
                    error.AddDetails(detailedMsg);
                }
            }
           

            return error;
        }

        /// <summary>
        /// Check If SHomDiagIn => 0, SHomUpperDiagnosisPosition < SHomLowerDiagnosticPosition or ( SHomUpperDiagnosisPosition >= PDSS Upper Pos Limit) or ( SHomUpperDiagnosisPosition >= PDSS SCS Upper Limit)
        /// </summary>
        public PlausibilityError CheckRule24()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            var detailedMsg = new List<string>();

            // Mirror of CheckRule23 for the upper diagnostic position, again only when the
            // diagnostic input source is non-zero.
            if (CompareValue(SHomDiagInSource, 0) != 0)
            {
                // Reports upper below lower, the reverse of the first check in CheckRule23, so a
                // swapped pair is reported by both rules.
                if (CompareValue(SHomUpperDiagnosisPosition, GetParameterValue(SHomLowerDiagnosticPosition)) <
                    0)
                {
                    detailedMsg.Add(string.Format(CultureInfo.InvariantCulture,
                        PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON,
                        GetParameterDisplayName(SHomUpperDiagnosisPosition), '<',
                        GetParameterDisplayName(SHomLowerDiagnosticPosition)));
                }

                if (CompareValue(PDSSSourceSDIn, 0) != 0 ||
                    CompareValue(PDSSSourceSBus, 0) != 0 ||
                    CompareValue(PDSSPermanentActivation, 0) != 0)
                {
                    // The upper diagnostic position must lie strictly below the PDSS upper
                    // position limit; equal values are reported.
                    if (CompareValue(SHomUpperDiagnosisPosition, GetParameterValue(PDSSUpperPositionLimit)) >=
                        0)
                    {
                        detailedMsg.Add(string.Format(CultureInfo.InvariantCulture,
                            PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON,
                            GetParameterDisplayName(SHomUpperDiagnosisPosition), ">=",
                            GetParameterDisplayName(PDSSUpperPositionLimit)));
                    }

                    // A second bound against the PDSS upper SCS limit, where equality is reported
                    // as well.
                    if (CompareValue(SHomUpperDiagnosisPosition, GetParameterValue(PDSSUpperSCSLimit)) >= 0)
                    {
                        detailedMsg.Add(string.Format(CultureInfo.InvariantCulture,
                            PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION_REASON,
                            GetParameterDisplayName(SHomUpperDiagnosisPosition), ">=",
                            GetParameterDisplayName(PDSSUpperSCSLimit)));
                    }
                }

                if (detailedMsg.Count > 0)
                {
                    error =
                        new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SHOM_DIAGNOSTIC_MISPARAMETERIZATION);
                    error.AddDetails(detailedMsg);
                }
            }


            return error;
        }

        /// <summary>
        /// Check if no motor encoder system is configured while a position encoder system is set.
        /// </summary>
        public PlausibilityError CheckRule25()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // Reports a non-zero position encoder system while the motor encoder system is 0.
            if (CompareValue(MotorEncoderSystem, 0) == 0 &&
                CompareValue(PositionEncoderSystem, 0) != 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_ENCODER_POSITION_ENCODER);
            }

            return error;
        }

        /// <summary>
        /// Check if the position encoder gear factors or mounting direction differ from their defaults while no position encoder system is set.
        /// </summary>
        public PlausibilityError CheckRule26()
        {
            if (!(deviceDescriptionVersion >= Version_1_0))
            {
                return null;
            }

            PlausibilityError error = null;

            // While the position encoder system is 0, both gear factors must stay at 100 and the
            // mounting direction at 0. Any deviation raises one error without details.
            if (CompareValue(PositionEncoderSystem, 0) == 0)
            {
                if (CompareValue(PositionEncoderGearFactorCounter, 100) != 0 ||
                    CompareValue(PositionEncoderGearFactorDenominator, 100) != 0 ||
                    CompareValue(PositionEncoderMountingDirection, 0) != 0)
                {
                    error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MOTOR_ENCODER_GEARBOX_FACTORS);
                }
            }

            return error;
        }

        /// <summary>        
        /// Check if Mute = 0 and MUTS[S-Bus]=1 or MUTS[SDIn1]==1 or MUTS[SDIn2]=1 or MUTS[SDIn3]==1 or MUTS[SDIn4]==1.
        /// </summary>
        public PlausibilityError CheckRule27()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Mute source parameters; any of them may be absent from the values, in which case it
            // is skipped.
            var allMutParameters = new List<string>();
            allMutParameters.Add(MUTSBus);
            allMutParameters.Add(MUTSDIn1);
            allMutParameters.Add(MUTSDIn2);
            allMutParameters.Add(MUTSDIn3);
            allMutParameters.Add(MUTSDIn4);

            bool mutsConfigured = false;
            foreach (var par in allMutParameters)
            {
                if (Exists(par))
                {
                    // Compared against false, which for numeric types means against 0. The flag is
                    // overwritten for each parameter, but the break keeps it true once any
                    // existing one is non-zero.
                    mutsConfigured = (CompareValue(par, false) != 0);
                    if (mutsConfigured)
                    {
                        break;
                    }
                }
            }         

            // The password check uses <= against false. For a BOOLEAN parameter, a false value
            // gives 0 and raises the error; for a numeric one, 0 or a negative value does. Unlike
            // the mute sources, the password parameter must exist once any mute source is set.
            if (mutsConfigured && CompareValue(MUTPwd, false) <= 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_MUTINGPASSWORD_NOTSET);
            }

            return error;
        }

        /// <summary>
        /// Check if MUTS not programmed SBUS_Pos=0.        
        /// </summary>
        public PlausibilityError CheckRule29()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Reports a set S-Bus mute source while S-Bus itself is 0. Because false is converted
            // to each parameter's data type, the test works for both BOOLEAN and numeric
            // parameters.
            if (CompareValue(MUTSBus, false) != 0 && CompareValue(SBus, false) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SBUS_PARAMETERIZED);
            }

            return error;
        }

        /// <summary>
        /// Check if MUTS[DIn1_Pos]=0.
        /// </summary>
        public PlausibilityError CheckRule30()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same pattern as CheckRule29 for SD-In1 and its mute source.
            if (CompareValue(MUTSDIn1, false) != 0 && CompareValue(SDIn1, false) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN1_PARAMETERIZED);
            }

            return error;
        }

        /// <summary>
        /// Check if MUTS[DIn2_Pos]=0.
        /// </summary>
        public PlausibilityError CheckRule31()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same pattern as CheckRule29 for SD-In2 and its mute source.
            if (CompareValue(MUTSDIn2, false) != 0 && CompareValue(SDIn2, false) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN2_PARAMETERIZED);
            }

            return error;
        }

        /// <summary>
        /// Check if MUTS[DIn3_Pos]=0.
        /// </summary>
        public PlausibilityError CheckRule32()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same pattern as CheckRule29 for SD-In3 and its mute source.
            if (CompareValue(MUTSDIn3, false) != 0 && CompareValue(SDIn3, false) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN3_PARAMETERIZED);
            }

            return error;
        }

        /// <summary>
        /// Check if MUTS[DIn4_Pos] is set while SDIn4 = 0.
        /// </summary>
        public PlausibilityError CheckRule33()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Same pattern as CheckRule29 for SD-In4 and its mute source.
            if (CompareValue(MUTSDIn4, false) != 0 && CompareValue(SDIn4, false) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN4_PARAMETERIZED);
            }

            return error;
        }

        /// <summary>
        /// Check if safety function is parameterized SDIn1 = 0 and SBC Brake Source = SDIn1.
        /// </summary>
        public PlausibilityError CheckRule35()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Reports when SD-In1 is 0 while the SBC source on the SDIn side holds 1, the input
            // number. CheckRule36 to CheckRule38 repeat this for inputs 2 to 4.
            if (CompareValue(SDIn1, 0) == 0 && CompareValue(SBCSourceSDIn, 1) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN1_DEACTIVATED);
            }

            return error;
        }

        /// <summary>
        /// Check if safety function is parameterized   SDIn2 = 0 and SBC Brake Source = SDIn2 (P).
        /// </summary>
        public PlausibilityError CheckRule36()
        {
            if (!(deviceDescriptionVersion >= Version_1_1))
            {
                return null;
            }

            PlausibilityError error = null;

            // Reports when SD-In2 is 0 while the SBC source on the SDIn side holds 2.
            if (CompareValue(SDIn2, 0) == 0 && CompareValue(SBCSourceSDIn, 2) == 0)
            {
                error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_SDIN2_DEACTIVATED);
            }

            return error;
        }

        /// <summary>
        /// Check if CAS Source = 0 and if SDIn1.STO > 0 or SDIn2.STO > 0 or SDIn3.STO > 0 or SDIn4.STO > 0 or SDIn1.SS1 > 0
        /// or SDIn2.SS1 > 0 or SDIn3.SS1 > 0
        /// or SDIn4.SS1 > 0 or SDIn1.SS2 > 0 or SDIn2.SS2 > 0 or SDIn3.SS2 > 0 or SDIn4.SS2 > 0 or SDIn1.SOS > 0 or SDIn2.SOS > 0 or SDIn3.SOS > 0
        /// or SDIn4.SOS > 0 or SDIn1.SSE > 0 or SDIn2.SSE > 0 or SDIn3.SSE > 0 or SDIn4.SSE > 0
        /// or SDIn1.SLS1 > 0 or SDIn2.SLS1 > 0 or SDIn3.SLS1 > 0 or SDIn4.SLS1 > 0
        /// or SDIn1.SLS2 > 0 or SDIn2.SLS2 > 0 or SDIn3.SLS2 > 0 or SDIn4.SLS2 > 0
        /// or SDIn1.SLS3 > 0 or SDIn2.SLS3 > 0 or SDIn3.SLS3 > 0 or SDIn4.SLS3 > 0
        /// or SDIn1.SLS4 > 0 or SDIn2.SLS4 > 0 or SDIn3.SLS4 > 0 or SDIn4.SLS4 > 0
        /// or SDIn1.SLI > 0 or SDIn2.SLI > 0 or SDIn3.SLI > 0 or SDIn4.SLI > 0
        /// or SDIn1.SLP1 > 0 or SDIn2.SLP1 > 0 or SDIn3.SLP1 > 0 or SDIn4.SLP1 > 0
        /// or SDIn1.SLP2 > 0 or SDIn2.SLP2 > 0 or SDIn3.SLP2 > 0 or SDIn4.SLP2 > 0
        /// or SDIn1.SLP3 > 0 or SDIn2.SLP3 > 0 or SDIn3.SLP3 > 0 or SDIn4.SLP3 > 0
        /// or SDIn1.SLP4 > 0 or SDIn2.SLP4 > 0 or SDIn3.SLP4 > 0 or SDIn4.SLP4 > 0
        /// or SDIn1.STO > 0 or SDIn2.STO > 0 or SDIn3.STO > 0 or SDIn4.STO > 0        
        /// or SDIn1.PDSS > 0 or SDIn2.PDSS > 0 or SDIn3.PDSS > 0 or SDIn4.PDSS > 0
        /// or SDIn1.SDI1 > 0 or SDIn2.SDI1 > 0 or SDIn3.SDI1 > 0 or SDIn4.SDI1 > 0
        /// or SDIn1.SCS > 0 or SDIn2.SCS > 0 or SDIn3.SCS > 0 or SDIn4.SCS > 0
        /// or OMS > 0 or SSM > 0 or SMS > 0 or OMS_Limit > 0 or PMHU > 0 or TS > 0 or SBC > 0 or SBC_DRS > 0 or Safe_Speed_Limit_SSR > 0 or SHom_Start > 0 or SHOM_Load > 0
        /// or SHOM_Diag > 0 or ES_SS1 > 0 or ES_SS1t > 0 or SS1-r_ramp > 0
        /// )
        /// </summary>
        public PlausibilityError CheckRule46()
        {
            // Needs description version 1.4; for older descriptions the listed IDs are never
            // looked up.
            if (!(deviceDescriptionVersion >= Version_1_4))
            {
                return null;
            }

            PlausibilityError error = null;

            // The list is scanned only when the CAS source is non-zero.
            if (CompareValue(CASSourceSDIn, 0) != 0)
            {
                // Parameter IDs given as literals instead of constants. Each one must exist
                // whenever the CAS source is set, because CompareValue is called without Exists.
                foreach (var sdInParam in new List<string>
                                              {
                                                  "I0x211D.1",
                                                  "I0x211D.2",
                                                  "I0x211D.3",
                                                  "I0x211D.4",
                                                  "I0x213C.0",
                                                  "I0x2121.2",
                                                  "I0x287B.7",
                                                  "I0x287B.8",
                                                  "I0x2893.0",
                                                  "I0x2898.0",
                                                  "I0x289C.0",
                                                  "I0x28A0.0",
                                                  "I0x28A4.0",
                                                  "I0x28B1.0",
                                                  "I0x28B3.0",
                                                  "I0x28C6.1",
                                                  "I0x28C6.2",
                                                  "I0x28C6.3",
                                                  "I0x28C6.4",
                                                  "I0x28C7.1",
                                                  "I0x28C7.2",
                                                  "I0x28C7.3",
                                                  "I0x28C7.4",
                                                  "I0x28BB.1",
                                                  "I0x28BB.2",
                                                  "I0x28CB.0",
                                                  "I0x28D5.1",
                                                  "I0x28D5.2",
                                                  "I0x28D5.3",
                                                  "I0x28D5.4",
                                                  "I0x28DA.1",
                                                  "I0x28DA.2",
                                                  "I0x28DA.3",
                                                  "I0x28DA.4",
                                                  "I0x28DF.0",
                                                  "I0x28E0.0",
                                                  "I0x28E7.1",
                                                  "I0x28E7.2",
                                                  "I0x28AA.0",
                                                  "I0x28AD.0",
                                                  "I0x28AF.0",
                                                  "I0x2886.0",
                                                  "I0x2887.0"
                                              })
                {
                    // The loop does not stop at the first hit: every non-zero entry assigns a new
                    // error with the same message. The result is one error without details if any
                    // listed value is non-zero.
                    if (CompareValue(sdInParam, 0) != 0)
                    {
                        error = new PlausibilityError(PlausibilityCheck_ISeries.PLAUSICHECK_FAILED_CASCADING_SDIN1_CONTROL);
                    }
                }
            }

            return error;
        }

        #endregion
    }
}
