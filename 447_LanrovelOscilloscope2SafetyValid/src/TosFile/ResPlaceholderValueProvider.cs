/*
 * Resolves placeholders whose names begin with "res_" into numeric strings, for example when
 * filling in a document template. Each placeholder reads one or two parameters by index and
 * subindex through the toolbase's model factory. The value is then scaled, usually multiplied by 2
 * and divided by 9, or taken as the difference of two parameters divided by 9.
 * GetResulting1ByDivValue then rounds that intermediate result up to the next step of a 1-2-5-10
 * series. GetResolvedValue is the only entry point, and every branch ends in
 * GetResulting1ByDivValue, so every successful result is a power of ten, or twice or five times
 * one.
 */
namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    using Lanrovel.Engineering.Oscilloscope.Contracts;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
    using Convert = System.Convert;
    using Math = System.Math;

    /// <summary>
    /// Each private getter builds its addresses on each call and reads them. Nothing is cached
    /// between calls, so every resolution reflects the current parameter values.
    /// </summary>
    internal class ResPlaceholderValueProvider : PlaceholderValueProvider
    {
        /// <summary>
        /// This divisor is shared by every calculation in the class. Changing it rescales all
        /// results at once.
        /// </summary>
        private const int MaxSize = 9;

        /// <summary>
        /// Both arguments are stored on inherited properties without null checks. A null toolbase
        /// only fails later, when a getter first reaches ModelFactory or CreateNumber.
        /// </summary>
        internal ResPlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            this.Toolbase = toolBase;
            this.SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        internal override string GetResolvedValue(string placeholder)
        {
            // Matching is exact and case-sensitive. A null placeholder matches no case and goes to
            // the default branch.
            switch (placeholder)
            {
                case "res_n_safe":
                    return this.GetNSafeValue();
                case "res_sos":
                    return this.GetSosValue();
                case "res_sls1":
                    return this.GetSls1Value();
                case "res_sls2":
                    return this.GetSls2Value();
                case "res_sls3":
                    return this.GetSls3Value();
                case "res_sls4":
                    return this.GetSls4Value();
                case "res_sms":
                    return this.GetResSmsValue();
                case "res_ssm":
                    return this.GetResSsmValue();
                case "res_sli_std":
                    return this.GetResSliStdValue();
                case "res_sli_spcl":
                    return this.GetResSliSpclValue();
                case "res_sdi":
                    return this.GetResSdiValue();
                // This placeholder and the two "res_shom_neg" variants below run identical
                // calculations, so they always resolve to the same string.
                case "res_shom_pos_shp":
                    return this.GetResShomPosShpValue();
                case "res_shom_pos_mh":
                    return this.GetResShomPosMhValue();
                case "res_shom_neg":
                    return this.GetResShomNegValue();
                case "res_shom_neg_irsirl":
                    return this.GetResShomNegIrsirlValue();
                case "res_sca1":
                    return this.GetResSca1Value();
                case "res_sca2":
                    return this.GetResSca2Value();
                case "res_sca3":
                    return this.GetResSca3Value();
                case "res_sca4":
                    return this.GetResSca4Value();
                case "res_slp1":
                    return this.GetResSlp1Value();
                case "res_slp2":
                    return this.GetResSlp2Value();
                case "res_slp3":
                    return this.GetResSlp3Value();
                case "res_slp4":
                    return this.GetResSlp4Value();
                case "res_pdss_pos":
                    return this.GetResPdssPosValue();
                case "res_pdss_speed":
                    return this.GetResPdssSpeedValue();
                case "res_dv1":
                    return this.GetResDv1Value();
                case "res_dv2":
                    return this.GetResDv2Value();
                case "res_sbc":
                    return this.GetResSbcValue();
                case "res_2_encoder_system":
                    return this.GetTwoEncoderSystemValue();
                case "res_oms":
                    return this.GetResOmsValue();
                default:
                    // The exception carries the unmatched placeholder, so callers can report which
                    // name failed.
                    throw new PlaceholderResolutionException("Invalid Placeholder", placeholder);
            }
        }

        private string GetResOmsValue()
        {
            // The value read here only chooses which parameter is scaled. It is not part of the
            // arithmetic itself.
            var encoderMonitoringMethodAddress = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10409, 2);
            var encoderMonitoringMethodValue = this.ReadParamValueInDoubleNumberFormat(encoderMonitoringMethodAddress);

            IIndexAddress resOmsAddress = null;
            INumber resOmsValue = null;

            // Codes 3 to 6 map to subindices 1 to 4 of parameter 10434, and code 11 maps to
            // 11265/4.
            if (encoderMonitoringMethodValue.IsEqualTo(3))
            {
                resOmsAddress = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 1);
            }
            else if (encoderMonitoringMethodValue.IsEqualTo(4))
            {
                resOmsAddress = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
            }
            else if (encoderMonitoringMethodValue.IsEqualTo(5))
            {
                resOmsAddress = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
            }
            else if (encoderMonitoringMethodValue.IsEqualTo(6))
            {
                resOmsAddress = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);
            }
            else if (encoderMonitoringMethodValue.IsEqualTo(11))
            {
                resOmsAddress = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4);
            }
            else
            {
                // Any other code uses the constant 32767. Traced through: 32767 × 2 / 9 ≈ 7281.6,
                // the exponent is 3 and 7281.6 is greater than 5000, so the result is "10000".
                resOmsValue = this.Toolbase.CreateNumber(32767d);
            }

            // A null value here means one of the address branches ran, so resOmsAddress is
            // non-null when it is read.
            if (resOmsValue == null)
            {
                resOmsValue = this.ReadParamValueInDoubleNumberFormat(resOmsAddress);
            }

            // No absolute value is taken. A negative parameter therefore reaches the non-positive
            // branch of GetResulting1ByDivValue and yields "1000".
            var resultInterimValue = resOmsValue.Mul(2).Div(MaxSize);

            return this.GetResulting1ByDivValue(resultInterimValue);
        }

        private string GetTwoEncoderSystemValue()
        {
            var safeMaximumBrakingDeceleration = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4);
            var safeMaximumBrakingDecelerationValue = this.ReadParamValueInDoubleNumberFormat(safeMaximumBrakingDeceleration);

            // This constant takes the place of the larger of the two parameters that
            // GetResSbcValue uses as its multiplier.
            var toSquareSecondsPer = this.Toolbase.CreateNumber(5000d);

            // For example, a reading of 600 gives 600 / 60 = 10, then × 5000 = 50000, × 65536 =
            // 3276800000, / 1000 = 3276800, and / 9 ≈ 364088.9. The exponent is 5, and the value
            // exceeds 200000 but not 500000, so the result is "500000".
            var interimValue = safeMaximumBrakingDecelerationValue.Div(60).Mul(toSquareSecondsPer).Mul(65536).Div(1000).Div(MaxSize);

            return this.GetResulting1ByDivValue(interimValue);
        }

        private string GetResSbcValue()
        {
            var safeMaximumBrakingDeceleration = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4);
            var controlParameter = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10470, 2);
            var mapping = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10470, 4);

            var safeMaximumBrakingDecelerationValue = this.ReadParamValueInDoubleNumberFormat(safeMaximumBrakingDeceleration);
            var controlParameterValue = this.ReadParamValueInDoubleNumberFormat(controlParameter);
            var mappingValue = this.ReadParamValueInDoubleNumberFormat(mapping);

            // When the two values are equal, mappingValue is chosen, which yields the same number.
            var maxValue = controlParameterValue.IsGreaterThan(mappingValue) ? controlParameterValue : mappingValue;

            // This is the same chain as in GetTwoEncoderSystemValue, except that the multiplier
            // comes from the larger of the two parameters instead of the constant 5000.
            var interimValue = safeMaximumBrakingDecelerationValue.Div(60).Mul(maxValue).Mul(65536).Div(1000).Div(MaxSize);

            return this.GetResulting1ByDivValue(interimValue);
        }

        private string GetResDv2Value()
        {
            var number = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10472, 2);
            // The reading is converted to an integer so that GetResDvValue can match it against
            // discrete codes. Res_dv1 and res_dv2 differ only in subindex 1 or 2.
            var value = Convert.ToInt32(this.ReadParamValueInDoubleNumberFormat(number).Value);

            return this.GetResDvValue(value);
        }

        private string GetResDv1Value()
        {
            var number = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10472, 1);
            var value = Convert.ToInt32(this.ReadParamValueInDoubleNumberFormat(number).Value);

            return this.GetResDvValue(value);
        }

        private string GetResDvValue(int value)
        {
            IAddress address;

            // Code 1 reads 10462/8, and codes 2, 10 and 11 all read 11265/4. Any other code leaves
            // the address null.
            switch (value)
            {
                case 1:
                    address = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10462, 8);
                    break;
                case 2:
                case 10:
                case 11:
                    address = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4);
                    break;
                default:
                    address = null;
                    break;
            }

            INumber resultValue;

            if (address == null)
            {
                // The fallback constant 32767 matches the one in GetResOmsValue, so unknown codes
                // resolve to "10000" in both methods.
                resultValue = this.Toolbase.CreateNumber(32767);
            }
            else
            {
                resultValue = this.ReadParamValueInDoubleNumberFormat(address);
            }

            // As with res_oms, no absolute value is taken before rounding.
            var resultInterimValue = resultValue.Mul(2).Div(MaxSize);

            return this.GetResulting1ByDivValue(resultInterimValue);
        }

        private string GetResPdssSpeedValue()
        {
            var number = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10462, 8);
            // This reads the same parameter as DV code 1, but reads it unconditionally.
            return this.GetValueTimesTwoDivideMaxSize(number);
        }

        private string GetResPdssPosValue()
        {
            var number1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10462, 3);
            var number2 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10462, 2);
            var valueOfCycleNumber = this.ReadParamValueInDoubleNumberFormat(number1);
            var valuOfLastCycleNumber = this.ReadParamValueInDoubleNumberFormat(number2);
            // The difference goes to the INumber overload, which takes no absolute value. If
            // 10462/2 is larger than 10462/3, the result is therefore "1000".
            var dividendValue = valueOfCycleNumber.Sub(valuOfLastCycleNumber);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSlp4Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10451, 4);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10450, 4);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            // Res_slp1 to res_slp4 differ only in subindex n, computing (10451/n − 10450/n) / 9. A
            // negative difference yields "1000".
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSlp3Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10451, 3);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10450, 3);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSlp2Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10451, 2);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10450, 2);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSlp1Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10451, 1);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10450, 1);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSca4Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10457, 4);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10456, 4);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            // Res_sca1 to res_sca4 follow the same pattern with 10457/n − 10456/n. A negative
            // difference likewise yields "1000".
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSca3Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10457, 3);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10456, 3);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSca2Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10457, 2);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10456, 2);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResSca1Value()
        {
            var limitingValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10457, 1);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10456, 1);
            var limitingValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(limitingValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = limitingValueCycleNumber1Value.Sub(cycleNumber1Value);

            return this.GetValueDivideMaxSize(dividendValue);
        }

        private string GetResShomNegIrsirlValue()
        {
            var referenceValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10364, 2);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);
            var referenceValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(referenceValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = referenceValueCycleNumber1Value.Sub(cycleNumber1Value);

            // The sign is removed so that the order of the two readings does not matter. For
            // example, 100 and 160 give 60, then 120 / 9 ≈ 13.3, which rounds up to "20".
            if (dividendValue.IsLessThan(0))
            {
                dividendValue = dividendValue.Mul(-1);
            }

            dividendValue = dividendValue.Mul(2).Div(MaxSize);

            return this.GetResulting1ByDivValue(dividendValue);
        }

        private string GetResShomNegValue()
        {
            var referenceValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10364, 2);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);
            var referenceValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(referenceValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = referenceValueCycleNumber1Value.Sub(cycleNumber1Value);

            if (dividendValue.IsLessThan(0))
            {
                dividendValue = dividendValue.Mul(-1);
            }

            dividendValue = dividendValue.Mul(2).Div(MaxSize);

            return this.GetResulting1ByDivValue(dividendValue);
        }

        private string GetResShomPosMhValue()
        {
            var referenceValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10364, 1);
            // This uses a factor of 8 instead of 2 and no difference. For example, 100 gives 800 /
            // 9 ≈ 88.9, the exponent is 1, and 88.9 is greater than 50, so the result is "100".
            var dividendValue = this.ReadParamValueInDoubleNumberFormat(referenceValueCycleNumber1).Mul(8).Div(MaxSize);

            return this.GetResulting1ByDivValue(dividendValue);
        }

        private string GetResShomPosShpValue()
        {
            var referenceValueCycleNumber1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10364, 2);
            var cycleNumberAddress1 = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);
            var referenceValueCycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(referenceValueCycleNumber1);
            var cycleNumber1Value = this.ReadParamValueInDoubleNumberFormat(cycleNumberAddress1);
            var dividendValue = referenceValueCycleNumber1Value.Sub(cycleNumber1Value);

            // As in the two neg variants, the absolute difference is taken before scaling.
            if (dividendValue.IsLessThan(0))
            {
                dividendValue = dividendValue.Mul(-1);
            }

            dividendValue = dividendValue.Mul(2).Div(MaxSize);

            return this.GetResulting1ByDivValue(dividendValue);
        }

        private string GetResSdiValue()
        {
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3);

            // The address overload makes the quotient positive, so a negative reading resolves
            // like its positive counterpart.
            return this.GetValueDivideMaxSize(target);
        }

        private string GetResSliSpclValue()
        {
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10442, 3);

            // Res_sli_spcl and res_sli_std read subindices 3 and 1 of the same parameter 10442.
            return this.GetValueDivideMaxSize(target);
        }

        private string GetResSliStdValue()
        {
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10442, 1);

            return this.GetValueDivideMaxSize(target);
        }

        private string GetResSsmValue()
        {
            // times 2 and divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10418, 1);

            // Unlike the divide-only path, no absolute value is applied, so a negative reading
            // yields "1000".
            return this.GetValueTimesTwoDivideMaxSize(target);
        }

        private string GetResSmsValue()
        {
            // times 2 and divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10416, 1);

            return this.GetValueTimesTwoDivideMaxSize(target);
        }

        private string GetSls4Value()
        {
            // times 2 and divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);

            return this.GetValueTimesTwoDivideMaxSize(target);
        }

        private string GetSls3Value()
        {
            // times 2 and divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);

            return this.GetValueTimesTwoDivideMaxSize(target);
        }

        private string GetSls2Value()
        {
            // times 2 and divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);

            return this.GetValueTimesTwoDivideMaxSize(target);
        }

        private string GetSls1Value()
        {
            // times 2 and divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 1);

            return this.GetValueTimesTwoDivideMaxSize(target);
        }

        private string GetSosValue()
        {
            // divide by 9
            var target = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10399, 1);

            // Because the address overload is used, a negative reading is made positive before
            // rounding.
            return this.GetValueDivideMaxSize(target);
        }

        private string GetNSafeValue()
        {
            // times 2 and divide by 9
            var number = this.Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4);

            // This reads the same parameter that several other placeholders use, 11265/4.
            return this.GetValueTimesTwoDivideMaxSize(number);
        }

        /// <summary>
        /// This overload reads the parameter, divides it by 9, and flips the sign of a negative
        /// quotient. For example, −45 gives −5, which becomes 5 and resolves to "5".
        /// </summary>
        private string GetValueDivideMaxSize(IAddress address)
        {
            var resultInterimValue = this.ReadParamValueInDoubleNumberFormat(address).Div(MaxSize);

            if (resultInterimValue.IsLessThan(0))
            {
                resultInterimValue = resultInterimValue.Mul(-1);
            }

            return this.GetResulting1ByDivValue(resultInterimValue);
        }

        /// <summary>
        /// This overload takes an already computed number and does not flip the sign, so zero or
        /// negative input resolves to "1000".
        /// </summary>
        private string GetValueDivideMaxSize(INumber number)
        {
            var resultInterimValue = number.Div(MaxSize);

            return this.GetResulting1ByDivValue(resultInterimValue);
        }

        /// <summary>
        /// No sign handling is done here. For example, 20 gives 40 / 9 ≈ 4.44, the exponent is 0,
        /// and 4.44 exceeds 2 but not 5, so the result is "5".
        /// </summary>
        private string GetValueTimesTwoDivideMaxSize(IAddress address)
        {
            var resultInterimValue = this.ReadParamValueInDoubleNumberFormat(address).Mul(2).Div(MaxSize);

            return this.GetResulting1ByDivValue(resultInterimValue);
        }

        /// <summary>
        /// Rounds a value up to the nearest of 1, 2, 5 or 10 times the power of ten at or below it.
        /// The value is returned through the number's string form.
        /// </summary>
        private string GetResulting1ByDivValue(INumber interimValue)
        {
            int exponent;

            // Zero or negative input cannot go through Log10, so it is replaced by 1000. It then
            // matches the equality check below and always returns "1000".
            if (interimValue.IsLessOrEqualThan(0))
            {
                exponent = (int)Math.Floor(Math.Log10(1000));
                interimValue = this.Toolbase.CreateNumber(1000);
            }
            else
            {
                // The floor of log10 gives the decade. For example, 0.3 gives −1 and a base of
                // 0.1, while 7281.6 gives 3 and a base of 1000.
                exponent = (int)Math.Floor(Math.Log10(interimValue.ToDouble()));
            }

            // These checks work as long as the base is at or below the value; here they are, by
            // construction of the exponent.
            var brake = this.Toolbase.CreateNumber(Math.Pow(10, exponent));
            var stepValue1 = brake.Mul(2);
            var stepValue2 = brake.Mul(5);
            var stepValue3 = brake.Mul(10);

            // Values above 5 × base round to the next decade. For example, with a base of 10, 60
            // returns "100".
            if (interimValue.IsGreaterThan(stepValue2))
            {
                return stepValue3.ToString();
            }

            // Values in the interval (2 × base, 5 × base] return 5 × base. For example, 37 returns
            // "50".
            if (interimValue.IsGreaterThan(stepValue1))
            {
                return stepValue2.ToString();
            }

            // Only a value exactly equal to the base is returned unchanged. A value such as 10
            // stays "10", while 10.5 becomes "20".
            if (interimValue.IsEqualTo(brake))
            {
                return brake.ToString();
            }

            // The remaining values lie in the interval (base, 2 × base] and round to 2 × base. For
            // example, 14 returns "20".
            return stepValue1.ToString();
        }
    }
}
