/*
 * Checks a safety-module parameter set for value combinations that conflict with one another.
 * CheckPlausibility loads the supplied values into a map keyed by parameter Id and then calls the
 * version-specific DoCheck. DoCheck runs a chosen set of the CheckRule helpers, which all read the
 * map through GetParameterValue. Each helper returns a list of PlausibilityError objects, each
 * with a headline and zero or more detail strings. Subclasses select which rules run and pass
 * their arguments, such as how many filters rule 2 inspects.
 */
namespace Lanrovel.Safety.SM301.PlausibilityCheckV14
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.PlausibilityCheckBase;
    using Lanrovel.Safety.Strategies;
    
    /// <summary>
    /// The plausibility check for the Safety Module SM301.
    /// </summary>
    public abstract class PlausibilityCheckerBase : IPlausibilityCheckStrategy
    {
        /// <summary>
        /// The SensorFunction1 parameter.
        /// </summary>
        private const string SensorFunction1 = "C15031.1";

        /// <summary>
        /// The SensorFunction2 parameter.
        /// </summary>
        private const string SensorFunction2 = "C15031.2";

        /// <summary>
        /// The SensorFunction3 parameter.
        /// </summary>
        private const string SensorFunction3 = "C15031.3";

        /// <summary>
        /// The SensorFunction4 parameter.
        /// </summary>
        private const string SensorFunction4 = "C15031.4";

        /// <summary>
        /// The enabling switch parameter.
        /// </summary>
        private const string EnablingSwitch = "C15113.0.9";

        /// <summary>
        /// The operating mode selector parameter.
        /// </summary>
        private const string OpModeSelector = "C15113.0.11";

        /// <summary>
        /// Converted to a byte in rules 1, 2, 3 and 6, where any non-zero value turns on the
        /// safety-bus branches of those rules.
        /// </summary>
        private const string SafetyBusSystemSelected = "C15100";

        /// <summary>
        /// Converted to a boolean in rule 2 and to a byte in rules 4, 6, 7 and 8, where the values
        /// 2, 0, 1 and 2 respectively select which checks run.
        /// </summary>
        private const string SensorSystem = "C15400";
        /// <summary>
        /// Compared with 0 in rules 4 and 8 and with 1 in rule 7, each time together with the
        /// SensorSystem value.
        /// </summary>
        private const string PostionEnelreViatem = "C15500";

        /// <summary>
        /// EvaluateNumberOfFilters reads these only up to the count the version passes in. Rule 6
        /// also reads Filter2 as one of its stop-function flags.
        /// </summary>
        private const string Filter2 = "C15113.0.2";
        private const string Filter3 = "C15113.0.3";
        private const string Filter4 = "C15113.0.4";
        private const string Filter5 = "C15113.0.5";
        private const string Filter6 = "C15113.0.6";
        private const string Filter7 = "C15113.0.7";
        private const string Filter8 = "C15113.0.8";

        /// <summary>
        /// Read by rule 2 once the sensor-system value converts to false. Rule 4 also reads
        /// MaximumRotation against its own limit.
        /// </summary>
        private const string ExceptionalMode = "C15201";
        private const string MaximumRotation = "C15320";
        private const string FreeAssignment1 = "C15032.1";
        private const string FreeAssignment2 = "C15032.2";
        private const string FreeAssignment3 = "C15032.3";
        private const string FreeAssignment4 = "C15032.4";
        private const string StoppFuncExcepMode = "C15200";

        /// <summary>
        /// Read by rule 3, which reads Kaskadierung first and the others only when it equals 4.
        /// Filter24 is read only when a safety bus is also selected.
        /// </summary>
        private const string Kaskadierung = "C15035";
        private const string SensorTyp = "C15030.4";
        private const string EingangsVerz = "C15034.4";
        private const string WiederanlStoSs1 = "C15300.1";
        private const string NotStopFunction = "C15205";
        private const string Filter24 = "C15113.0.24";

        /// <summary>
        /// Refilled by every CheckPlausibility call and read by all rule helpers, so calls on one
        /// instance must not overlap.
        /// </summary>
        private readonly Dictionary<string, IParameterValue> parameterValues = new Dictionary<string, IParameterValue>();

        /// <summary>
        /// Rule 1 reacts only to the values 2 and 3 in a sensor function parameter. Any other
        /// value, including 0, adds nothing.
        /// </summary>
        protected enum SensorFunctionValue
        {
            None,
            OpModeSelector = 2,
            EnablingSwitch = 3
        }

        public abstract string Name { get; }
        
        /// <summary>
        /// Runs after the value map is filled. Each shown version concatenates its rule results and
        /// reports success only when the list is empty.
        /// </summary>
        protected abstract OperationResult<PlausibilityErrorCollection> DoCheck();

        /// <summary>
        /// A null sequence throws before the map is touched, so the previous call's values stay in
        /// place in that case.
        /// </summary>
        public virtual OperationResult<PlausibilityErrorCollection> CheckPlausibility(IEnumerable<IParameterValue> values, string deviceFamily)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Clearing first keeps values from an earlier call from leaking into this check.
            this.parameterValues.Clear();
            foreach (var value in values)
            {
                // Dictionary.Add throws ArgumentException when two values share a parameter Id, so
                // duplicate Ids abort the whole check.
                this.parameterValues.Add(value.Parameter.Id, value);
            }

            return DoCheck();
        }

        /// <summary>
        /// Lookups for absent Ids throw a PlausibilityException instead of returning null. Rules
        /// therefore only read the parameters their active branches need.
        /// </summary>
        protected object GetParameterValue(string parameterId)
        {
            if (this.parameterValues.ContainsKey(parameterId))
            {
                return this.parameterValues[parameterId].Value;
            }

            throw new PlausibilityException(string.Format(CultureInfo.InvariantCulture, "Parameter {0} does not exist.", parameterId));
        }


        /// <summary>
        /// Reports when more than one source drives the enabling-switch function or the
        /// operating-mode-selector function. A source is either the safety bus or one of the four
        /// sensor inputs.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule1()
        {
            var error = new List<PlausibilityError>();
            var safeInputsSafetybus = new List<int>();
            var safeInputsOms = new List<int>();

            // The bus flags count only when a safety bus is selected. Each set flag is recorded as
            // source 0.
            var safetyBusSelection = Convert.ToByte(GetParameterValue(SafetyBusSystemSelected), CultureInfo.CurrentCulture);
            if (safetyBusSelection != 0)
            {
                var enable = Convert.ToBoolean(GetParameterValue(EnablingSwitch), CultureInfo.CurrentCulture);
                if (enable)
                {
                    safeInputsSafetybus.Add(0);
                }
                var mode = Convert.ToBoolean(GetParameterValue(OpModeSelector), CultureInfo.CurrentCulture);
                if (mode)
                {
                    safeInputsOms.Add(0);
                }
            }

            // All four sensor functions are read up front, so every one must be present even if an
            // earlier one already matches.
            var p = new[] {GetParameterValue(SensorFunction1), GetParameterValue(SensorFunction2), GetParameterValue(SensorFunction3), GetParameterValue(SensorFunction4)};
            for (int i = 0; i < p.Length; i++)
            {
                var val = Convert.ToInt32(p[i], CultureInfo.CurrentCulture);
                if (val == (int)SensorFunctionValue.EnablingSwitch)
                {
                    // Inputs are stored one-based, so p[0] becomes input 1, which keeps 0 free for
                    // the bus.
                    safeInputsSafetybus.Add(i + 1);                        
                }

                if (val == (int)SensorFunctionValue.OpModeSelector)
                {
                    safeInputsOms.Add(i + 1);
                }
            }
            
            // One source is allowed; a second one triggers the error. Example: bus selected with
            // the enabling switch set, and sensor functions 2 and 4 both equal to 3, gives the
            // list [0, 2, 4].
            if (safeInputsSafetybus.Count > 1)
            {
                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_ES);
                err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_ES_REASON);
                string strec15031 = PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER;
                var esname = PlausibilityCheck_V14.SAFEINPUT;
                int i = 0;
                // The bus is always first when present, so its entry gets ", " and only the last
                // input gets ".". For [0, 2, 4], the helper text is followed by the bus name, then
                // input 2 with ", ", then input 4 with ".".
                foreach (var sfi in safeInputsSafetybus)
                {
                    if(sfi==0)
                    { 
                        var esnameinputnumber = PlausibilityCheck_V14.SAFETYBUS; 
                        strec15031 += esnameinputnumber + ", ";
                    }
                    else { if (i== safeInputsSafetybus.Count-1) { 
                        strec15031 += esname + sfi.ToString(CultureInfo.CurrentCulture) + "."; 
                        }
                         else { 
                        strec15031 += esname + sfi.ToString(CultureInfo.CurrentCulture) + ", "; }}
                    i++;
                }
                err.AddDetail(strec15031);
                error.Add(err);
               
            }

            // The same count and message build as above, for the operating-mode-selector function
            // (value 2).
            if (safeInputsOms.Count > 1)
            {
                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_OMS);
                err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_OMS_REASON);
                string strec15031 = PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_HELPER;
                var esname = PlausibilityCheck_V14.SAFEINPUT;
                int i = 0;
                foreach (var sfi in safeInputsOms)
                {
                    if (sfi == 0)
                    {
                        var esnameinputnumber = PlausibilityCheck_V14.SAFETYBUS;
                        strec15031 += esnameinputnumber + ", ";
                    }
                    else
                    {
                        if (i == safeInputsOms.Count - 1) { 
                        strec15031 += esname + sfi.ToString(CultureInfo.CurrentCulture) + "."; }
                        else
                        { strec15031 += esname + sfi.ToString(CultureInfo.CurrentCulture) + ", "; }
                    }
                    i++;
                }
                err.AddDetail(strec15031);
                error.Add(err);
            }
        return error;
        }
        
        /// <summary>
        /// Runs only when the sensor-system value converts to false, meaning no sensor system in
        /// use. It then collects every setting that requires one into a single C15400 error.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule2(int numberOfFilters)
        {
            var error = new List<PlausibilityError>();

            // All seven parameters below are read before any test, so each must exist whenever
            // this branch runs.
            if (!Convert.ToBoolean(GetParameterValue(SensorSystem), CultureInfo.CurrentCulture))
            {
                var exceptionalMode = GetParameterValue(ExceptionalMode);
                var maximumRotation = GetParameterValue(MaximumRotation);
                var fa1 = GetParameterValue(FreeAssignment1);
                var fa2 = GetParameterValue(FreeAssignment2);
                var fa3 = GetParameterValue(FreeAssignment3);
                var fa4 = GetParameterValue(FreeAssignment4);
                var stoppfunctionexceptionalMode = GetParameterValue(StoppFuncExcepMode);

                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400);

                // safetybus goes first
                var safetyBusSelection = Convert.ToByte(GetParameterValue(SafetyBusSystemSelected), CultureInfo.CurrentCulture);

                // Filter details are added first and only with a safety bus selected.
                // numberOfFilters limits how many filter flags are read.
                if (safetyBusSelection != 0)
                {
                    var evaluationDetails = this.EvaluateNumberOfFilters(numberOfFilters);
                    err.AddDetails(evaluationDetails);
                }

                // Any exceptional-mode value other than 11 adds a detail.
                if (Convert.ToInt32(exceptionalMode, CultureInfo.CurrentCulture) != 11)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15201_REASON);
                }

                if (Convert.ToInt32(maximumRotation, CultureInfo.CurrentCulture) != 0)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15320_REASON);
                }

                // Values 2 to 8 are flagged, while 0, 1 and 9 or more pass. Convert.ToByte throws
                // OverflowException for numbers outside 0 to 255.
                var fafa1 = Convert.ToByte(fa1, CultureInfo.CurrentCulture);
                if (fafa1 > 1 && fafa1 < 9)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_1_REASON);
                }
                
                var fafa2 = Convert.ToByte(fa2, CultureInfo.CurrentCulture);
                if (fafa2 > 1 && fafa2 < 9)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_2_REASON);
                }

                var fafa3 = Convert.ToByte(fa3, CultureInfo.CurrentCulture);
                if (fafa3 > 1 && fafa3 < 9)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_3_REASON);
                }

                var fafa4 = Convert.ToByte(fa4, CultureInfo.CurrentCulture);
                if (fafa4 > 1 && fafa4 < 9)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15032_4_REASON);
                }


                // Values 0 and 1 pass; 2 or more add a detail.
                if (Convert.ToByte(stoppfunctionexceptionalMode, CultureInfo.CurrentCulture) > 1)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15200_REASON);
                }

                // The error is returned only if at least one detail was added, so a clean set
                // yields an empty list.
                if (err.Details.Count > 0)
                {
                    error.Add(err);
                }
            }

            return error;
        }

        /// <summary>
        /// Returns one detail for each set filter flag from Filter2 up to Filter{numberOfFilters}.
        /// With 3, only Filter2 and Filter3 are read; with 8, Filter2 through Filter8; below 2,
        /// nothing is read.
        /// </summary>
        private IEnumerable<string> EvaluateNumberOfFilters(int numberOfFilters)
        {           
            var details = new List<string>();
            if (numberOfFilters >= 2)
            {
                var filter2 = Convert.ToBoolean(GetParameterValue(Filter2), CultureInfo.CurrentCulture);
                if (filter2)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_2_REASON);
                }
            }

            if (numberOfFilters >= 3)
            {
                var filter3 = Convert.ToBoolean(GetParameterValue(Filter3), CultureInfo.CurrentCulture);
                if (filter3)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_3_REASON);
                }
            }

            if (numberOfFilters >= 4)
            {
                var filter4 = Convert.ToBoolean(GetParameterValue(Filter4), CultureInfo.CurrentCulture);
                if (filter4)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_4_REASON);
                }
            }

            if (numberOfFilters >= 5)
            {
                var filter5 = Convert.ToBoolean(GetParameterValue(Filter5), CultureInfo.CurrentCulture);
                if (filter5)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_5_REASON);
                }
            }

            if (numberOfFilters >= 6)
            {
                var filter6 = Convert.ToBoolean(GetParameterValue(Filter6), CultureInfo.CurrentCulture);
                if (filter6)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_6_REASON);
                }
            }

            if (numberOfFilters >= 7)
            {
                var filter7 = Convert.ToBoolean(GetParameterValue(Filter7), CultureInfo.CurrentCulture);
                if (filter7)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_7_REASON);
                }
            }

            if (numberOfFilters >= 8)
            {
                var filter8 = Convert.ToBoolean(GetParameterValue(Filter8), CultureInfo.CurrentCulture);
                if (filter8)
                {
                    details.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_8_REASON);
                }
            }


            return details;
        }

        /// <summary>
        /// Applies only when C15035 equals 4. It then checks the sensor type, sensor function 4,
        /// input delay, restart, emergency-stop and Filter24 settings, and reports all violations
        /// together under one C15035 error.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule3()
        {
            var error = new List<PlausibilityError>();
            var kaskadierung = Convert.ToInt32(GetParameterValue(Kaskadierung), CultureInfo.CurrentCulture);
            if (4 == kaskadierung)
            {
                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15035);
                // The local named sensorFunction4 holds C15030.4 (SensorTyp), while the next test
                // also reads the separate SensorFunction4 parameter C15031.4.
                var sensorFunction4 = GetParameterValue(SensorTyp);

                if (Convert.ToInt32(sensorFunction4, CultureInfo.CurrentCulture) != 2)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15030_4_REASON);
                }

                // A sensor type of 0 suppresses this detail. Otherwise sensor function 4 must be
                // 1. Example: type 2 with function 3 adds it; type 2 with function 1 does not.
                if (Convert.ToInt32(sensorFunction4, CultureInfo.CurrentCulture) != 0 &&
                    Convert.ToInt32(GetParameterValue(SensorFunction4), CultureInfo.CurrentCulture) != 1)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15031_4_REASON);
                }

                // An input delay up to 10 passes; 11 or more adds a detail.
                if (Convert.ToInt32(GetParameterValue(EingangsVerz), CultureInfo.CurrentCulture) > 10)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15034_4_REASON);
                }

                if (Convert.ToInt32(GetParameterValue(WiederanlStoSs1), CultureInfo.CurrentCulture) != 0)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15300_1_REASON);
                }

                if (Convert.ToInt32(GetParameterValue(NotStopFunction), CultureInfo.CurrentCulture) != 0)
                {
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15205_REASON);
                }

                var safetyBusSelection = Convert.ToByte(GetParameterValue(SafetyBusSystemSelected), CultureInfo.CurrentCulture);

                // Filter24 is read only with a safety bus selected, so it may be absent otherwise.
                if (safetyBusSelection != 0)
                {
                    if (Convert.ToInt32(GetParameterValue(Filter24), CultureInfo.CurrentCulture) != 0)
                    {
                        err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_24_REASON);
                    }
                }


                // As in rule 2, an error without details is dropped.
                if (err.Details.Count > 0)
                {
                    error.Add(err);
                }
            }

            return error;
        }

        /// <summary>
        /// Applies only when SensorSystem is 2. checkPositionEncoderSystem decides whether a
        /// PostionEnelreViatem of 0 is reported, so callers can turn that check off.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule4(bool checkPositionEncoderSystem)
        {
            // Up to two errors can be returned. One is the encoder-system error. The other is a
            // C15400_3 error that gathers every limit breach in the fixed order C15310, C15320,
            // C15330.1 to .4, and C15411.
            var error = new List<PlausibilityError>();
            var sensorSystem = GetParameterValue(SensorSystem);
            var evaluationDetails = new List<string>();

            if (Convert.ToByte(sensorSystem, CultureInfo.CurrentCulture) == 2)
            {
                if (checkPositionEncoderSystem && Convert.ToByte(GetParameterValue(PostionEnelreViatem), CultureInfo.CurrentCulture) == 0)
                {
                    var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15500_REASON);
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400_2);

                    error.Add(err);
                }

                var gebermultiplikator = GetParameterValue("C15430");
                // The limit is 10000 integer-divided by the C15430 multiplier. Example: a
                // multiplier of 4 gives 2500, and 3 gives 3333 because the remainder is dropped.
                // Each parameter below must not exceed it.
                var max_guk_value = 10000 / Convert.ToInt32(gebermultiplikator, CultureInfo.CurrentCulture);
                
                if (Convert.ToInt32(GetParameterValue("C15310"), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15310_REASON);
                }

                if (Convert.ToInt32(GetParameterValue(MaximumRotation), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15320_REASON_2);
                }

                if (Convert.ToInt32(GetParameterValue("C15330.1"), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_1_REASON);
                }
                if (Convert.ToInt32(GetParameterValue("C15330.2"), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_2_REASON);
                }
                if (Convert.ToInt32(GetParameterValue("C15330.3"), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_3_REASON);
                }
                if (Convert.ToInt32(GetParameterValue("C15330.4"), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15330_4_REASON);
                }
                if (Convert.ToInt32(GetParameterValue("C15411"), CultureInfo.CurrentCulture) > max_guk_value)
                {
                    evaluationDetails.Add(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15411_REASON);
                }

                // The limit error is created only if at least one parameter exceeded the limit.
                if (evaluationDetails.Count > 0)
                {
                    var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400_3);
                    foreach (var detail in evaluationDetails)
                    {
                        err.AddDetail(detail);
                    }

                    error.Add(err);
                }
            }


            return error;
        }

        /// <summary>
        /// When C15306 equals 1, C15307 must not be greater than C15305. Equal values pass.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule5()
        {
            var error = new List<PlausibilityError>();

            if (Convert.ToByte(GetParameterValue("C15306"), CultureInfo.CurrentCulture) == 1)
            {
                var weg = Convert.ToInt32(GetParameterValue("C15305"), CultureInfo.CurrentCulture);
                if (Convert.ToInt32(GetParameterValue("C15307"), CultureInfo.CurrentCulture) > weg)
                {
                    var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_1);
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_3);

                    error.Add(err);
                }
            }

            return error;
        }

        /// <summary>
        /// Holds two independent checks. The first applies when the operating-mode selector is set
        /// and a safety bus is selected. The second applies when no sensor system is set (value 0).
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule6()
        {
            var error = new List<PlausibilityError>();

            var oms = GetParameterValue(OpModeSelector);
            var safetyBusSelection = GetParameterValue(SafetyBusSystemSelected);

            if (Convert.ToBoolean(oms, CultureInfo.CurrentCulture) && Convert.ToByte(safetyBusSelection, CultureInfo.CurrentCulture) != 0)
            {
                // A non-zero C15202 together with the selector yields its own error, separate from
                // the stop-function check below.
                if (Convert.ToByte(GetParameterValue("C15202"), CultureInfo.CurrentCulture) != 0)
                {
                    // OMS and Binary input as STO
                    var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_11_REASON);
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15202_REASON);

                    error.Add(err);
                }

                // The flags C15113.0.0, C15113.0.1, Filter2 and C15113.0.23 are read in that
                // order, stopping at the first true one. Later flags therefore only need to exist
                // when all earlier ones are false.
                var stopFunction = Convert.ToBoolean(GetParameterValue("C15113.0.0"), CultureInfo.CurrentCulture);
                if (!stopFunction)
                {
                    stopFunction = Convert.ToBoolean(GetParameterValue("C15113.0.1"), CultureInfo.CurrentCulture);
                }

                if (!stopFunction)
                {
                    stopFunction = Convert.ToBoolean(GetParameterValue(Filter2), CultureInfo.CurrentCulture);
                }

                if (!stopFunction)
                {
                    stopFunction = Convert.ToBoolean(GetParameterValue("C15113.0.23"), CultureInfo.CurrentCulture);
                }

                if (!stopFunction)
                {
                    // OMS and no stop function
                    var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_11_REASON);
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15113_STOPP_REASON);

                    error.Add(err);
                }
            }


            // Uses the same headline as rule 5 but a different detail. Here any non-zero C15307 is
            // reported when the sensor-system value is 0.
            if (Convert.ToByte(GetParameterValue(SensorSystem), CultureInfo.CurrentCulture) == 0 &&
                Convert.ToInt32(GetParameterValue("C15307"), CultureInfo.CurrentCulture) != 0)
            {
                // sensor system
                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_1);
                err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15307_REASON_2);

                error.Add(err);
            }

            return error;
        }

        /// <summary>
        /// Flags the combination of SensorSystem 1 with PostionEnelreViatem 1.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule7()
        {
            var error = new List<PlausibilityError>();

            var sensorSystem = GetParameterValue(SensorSystem);
            var positionenconoderSystem = GetParameterValue(PostionEnelreViatem);
            // The sensor system is converted to a byte and the encoder system to an int. Both must
            // match exactly for the error to be added.
            if (Convert.ToByte(sensorSystem, CultureInfo.CurrentCulture) == 1 && Convert.ToInt32(positionenconoderSystem, CultureInfo.CurrentCulture) == 1)
            {
                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15400_2);
                    err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15500_REASON_2);

                    error.Add(err);
            }

            return error;
        }

        /// <summary>
        /// When SensorSystem is 2 and PostionEnelreViatem is 0, C15410 must be at least 10.
        /// </summary>
        protected IEnumerable<PlausibilityError> CheckRule8()
        {
            var error = new List<PlausibilityError>();

            var sensorSystem = GetParameterValue(SensorSystem);
            var positionenconoderSystem = GetParameterValue(PostionEnelreViatem);
            if (Convert.ToByte(sensorSystem, CultureInfo.CurrentCulture) == 2 && Convert.ToInt32(positionenconoderSystem, CultureInfo.CurrentCulture) == 0)
            {
                // A C15410 of 9 or less adds the error; 10 and above pass.
                if (Convert.ToInt32(GetParameterValue("C15410"), CultureInfo.CurrentCulture) < 10)
                { 
                var err = new PlausibilityError(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15410_REASON);
                err.AddDetail(PlausibilityCheck_V14.PLAUSICHECK_FAILED_C15410_REASON_2);

                error.Add(err);
                }
                }

            return error;
        }

    }
}
