/*
 * Turns hint placeholder tokens into display text built from stored safety parameter values. %c
 * becomes a unit string from resources. Each %aNN becomes one parameter's value rounded to four
 * decimals. Each %bNN reads the same address as its %aNN and multiplies it by a scale factor
 * derived from other parameters, giving a fixed four-decimal string. The factor uses helpers for
 * total transmission, velocity and position. Some tokens pick between a one-encoder and a
 * two-encoder factor based on parameter 10362/1. Unknown tokens are returned unchanged.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    /// <summary>
    /// Base-class reads convert stored values to doubles, so all arithmetic here works on
    /// double-backed INumber values.
    /// </summary>
    internal class Par0x4000ValGreaterThan1 : PlaceholderResolverBase
    {
        /// <summary>
        /// Shared divisor and dividend for the position and encoder-resolution factors.
        /// </summary>
        private INumber constant65536;
        /// <summary>
        /// Caches the last computed total transmission; it stays null until
        /// GetTotalTransmissionValue runs, and GetPercentbValues checks it.
        /// </summary>
        private INumber totalTransmissonValue;

        /// <summary>
        /// Only the constant is built here; all parameter reads happen lazily per placeholder.
        /// </summary>
        public Par0x4000ValGreaterThan1(IToolBase toolbase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            constant65536 = toolbase.CreateNumber(65536d);
            Toolbase = toolbase;
            SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        /// <summary>
        /// Called once per token; each call reads parameters afresh, so values reflect the storage
        /// at resolution time.
        /// </summary>
        internal override string GetResolvedValue(string placeholder)
        {
            switch (placeholder)
            {
                // The only token that needs no parameter read.
                case PlaceholderConstants.per_c:
                    return Resources.PerCvalueUnit;
                // The %a cases show plain rounded values; their %b counterparts below read the
                // same index/subindex pairs.
                case PlaceholderConstants.per_a01:
                    return ReadParamValueInStringFormat(10399, 1);
                case PlaceholderConstants.per_a02:
                    return ReadParamValueInStringFormat(10434, 1);
                case PlaceholderConstants.per_a03:
                    return ReadParamValueInStringFormat(10434, 2);
                case PlaceholderConstants.per_a04:
                    return ReadParamValueInStringFormat(10434, 3);
                case PlaceholderConstants.per_a05:
                    return ReadParamValueInStringFormat(10434, 4);
                case PlaceholderConstants.per_a06:
                    return ReadParamValueInStringFormat(10416, 1);
                case PlaceholderConstants.per_a07:
                    return ReadParamValueInStringFormat(10418, 1);
                case PlaceholderConstants.per_a08:
                    return ReadParamValueInStringFormat(10442, 1);
                case PlaceholderConstants.per_a09:
                    return ReadParamValueInStringFormat(10442, 3);
                case PlaceholderConstants.per_a10:
                    return ReadParamValueInStringFormat(10426, 3);
                case PlaceholderConstants.per_a11:
                    return ReadParamValueInStringFormat(10462, 2);
                case PlaceholderConstants.per_a12:
                    return ReadParamValueInStringFormat(10462, 3);
                case PlaceholderConstants.per_a13:
                    return ReadParamValueInStringFormat(10462, 6);
                case PlaceholderConstants.per_a14:
                    return ReadParamValueInStringFormat(10462, 7);
                case PlaceholderConstants.per_a15:
                    return ReadParamValueInStringFormat(10450, 1);
                case PlaceholderConstants.per_a16:
                    return ReadParamValueInStringFormat(10451, 1);
                case PlaceholderConstants.per_a17:
                    return ReadParamValueInStringFormat(10450, 2);
                case PlaceholderConstants.per_a18:
                    return ReadParamValueInStringFormat(10451, 2);
                case PlaceholderConstants.per_a19:
                    return ReadParamValueInStringFormat(10450, 3);
                case PlaceholderConstants.per_a20:
                    return ReadParamValueInStringFormat(10451, 3);
                case PlaceholderConstants.per_a21:
                    return ReadParamValueInStringFormat(10450, 4);
                case PlaceholderConstants.per_a22:
                    return ReadParamValueInStringFormat(10451, 4);
                case PlaceholderConstants.per_a23:
                    return ReadParamValueInStringFormat(10456, 1);
                case PlaceholderConstants.per_a24:
                    return ReadParamValueInStringFormat(10457, 1);
                case PlaceholderConstants.per_a25:
                    return ReadParamValueInStringFormat(10456, 2);
                case PlaceholderConstants.per_a26:
                    return ReadParamValueInStringFormat(10457, 2);
                case PlaceholderConstants.per_a27:
                    return ReadParamValueInStringFormat(10456, 3);
                case PlaceholderConstants.per_a28:
                    return ReadParamValueInStringFormat(10457, 3);
                case PlaceholderConstants.per_a29:
                    return ReadParamValueInStringFormat(10456, 4);
                case PlaceholderConstants.per_a30:
                    return ReadParamValueInStringFormat(10457, 4);
                // Multiplies the window value by the relative-position factor, e.g. 10399/1 = 2
                // with factor 0.5 gives "1.0000".
                case PlaceholderConstants.per_b01:
                    INumber windowValue = ReadParamValueDoubleNumberFormat(10399, 1);
                    return GetPercentbValues(windowValue, GetRelPosValue());
                case PlaceholderConstants.per_b02:
                    // Cases b02 to b07 scale by the velocity factor, which recomputes the total
                    // transmission on each call.
                    INumber accelerationValue = ReadParamValueDoubleNumberFormat(10434, 1);
                    return GetPercentbValues(accelerationValue, GetVelLoadValue());
                case PlaceholderConstants.per_b03:
                    INumber constantMotionValue = ReadParamValueDoubleNumberFormat(10434, 2);
                    return GetPercentbValues(constantMotionValue, GetVelLoadValue());
                case PlaceholderConstants.per_b04:
                    INumber decelerationValue = ReadParamValueDoubleNumberFormat(10434, 3);
                    return GetPercentbValues(decelerationValue, GetVelLoadValue());
                case PlaceholderConstants.per_b05:
                    INumber changeTimeValue = ReadParamValueDoubleNumberFormat(10434, 4);
                    return GetPercentbValues(changeTimeValue, GetVelLoadValue());
                case PlaceholderConstants.per_b06:
                    INumber maxAccelerationValue = ReadParamValueDoubleNumberFormat(10416, 1);
                    return GetPercentbValues(maxAccelerationValue, GetVelLoadValue());
                case PlaceholderConstants.per_b07:
                    INumber maxDecelerationValue = ReadParamValueDoubleNumberFormat(10418, 1);
                    return GetPercentbValues(maxDecelerationValue, GetVelLoadValue());
                case PlaceholderConstants.per_b08:
                    // b08 to b10 use the relative-position factor, like b01.
                    INumber positionToleranceValue = ReadParamValueDoubleNumberFormat(10442, 1);
                    return GetPercentbValues(positionToleranceValue, GetRelPosValue());
                case PlaceholderConstants.per_b09:
                    INumber positionToleranceValue1 = ReadParamValueDoubleNumberFormat(10442, 3);
                    return GetPercentbValues(positionToleranceValue1, GetRelPosValue());
                case PlaceholderConstants.per_b10:
                    INumber timeValue = ReadParamValueDoubleNumberFormat(10426, 3);
                    return GetPercentbValues(timeValue, GetRelPosValue());
                case PlaceholderConstants.per_b11:
                    // Without an explicit factor, the one-argument overload chooses the factor
                    // from the encoder setting 10362/1.
                    INumber rpValue1 = ReadParamValueDoubleNumberFormat(10462, 2);
                    return GetPercentbValues(rpValue1);
                case PlaceholderConstants.per_b12:
                    INumber rpValue2 = ReadParamValueDoubleNumberFormat(10462, 3);
                    return GetPercentbValues(rpValue2);
                case PlaceholderConstants.per_b13:
                    INumber rpValue3 = ReadParamValueDoubleNumberFormat(10462, 6);
                    // Unlike b11 and b12 from the same index, b13 and b14 use the velocity factor.
                    return GetPercentbValues(rpValue3, GetVelLoadValue());
                case PlaceholderConstants.per_b14:
                    INumber rpValue4 = ReadParamValueDoubleNumberFormat(10462, 7);
                    return GetPercentbValues(rpValue4, GetVelLoadValue());
                case PlaceholderConstants.per_b15:
                    // From here to b30, every case uses the encoder-dependent factor through the
                    // one-argument overload.
                    INumber ppvalue1 = ReadParamValueDoubleNumberFormat(10450, 1);
                    return GetPercentbValues(ppvalue1);
                case PlaceholderConstants.per_b16:
                    INumber npValue1 = ReadParamValueDoubleNumberFormat(10451, 1);
                    return GetPercentbValues(npValue1);
                case PlaceholderConstants.per_b17:
                    INumber ppValue2 = ReadParamValueDoubleNumberFormat(10450, 2);
                    return GetPercentbValues(ppValue2);
                case PlaceholderConstants.per_b18:
                    INumber npValue2 = ReadParamValueDoubleNumberFormat(10451, 2);
                    return GetPercentbValues(npValue2);
                case PlaceholderConstants.per_b19:
                    INumber ppValue3 = ReadParamValueDoubleNumberFormat(10450, 3);
                    return GetPercentbValues(ppValue3);
                case PlaceholderConstants.per_b20:
                    INumber npValue3 = ReadParamValueDoubleNumberFormat(10451, 3);
                    return GetPercentbValues(npValue3);
                case PlaceholderConstants.per_b21:
                    INumber ppValue4 = ReadParamValueDoubleNumberFormat(10450, 4);
                    return GetPercentbValues(ppValue4);
                case PlaceholderConstants.per_b22:
                    INumber npValue4 = ReadParamValueDoubleNumberFormat(10451, 4);
                    return GetPercentbValues(npValue4);
                case PlaceholderConstants.per_b23:
                    INumber pdValue1 = ReadParamValueDoubleNumberFormat(10456, 1);
                    return GetPercentbValues(pdValue1);
                case PlaceholderConstants.per_b24:
                    INumber ndValue1 = ReadParamValueDoubleNumberFormat(10457, 1);
                    return GetPercentbValues(ndValue1);
                case PlaceholderConstants.per_b25:
                    INumber pdValue2 = ReadParamValueDoubleNumberFormat(10456, 2);
                    return GetPercentbValues(pdValue2);
                case PlaceholderConstants.per_b26:
                    INumber ndValue2 = ReadParamValueDoubleNumberFormat(10457, 2);
                    return GetPercentbValues(ndValue2);
                case PlaceholderConstants.per_b27:
                    INumber pdValue3 = ReadParamValueDoubleNumberFormat(10456, 3);
                    return GetPercentbValues(pdValue3);
                case PlaceholderConstants.per_b28:
                    INumber ndValue3 = ReadParamValueDoubleNumberFormat(10457, 3);
                    return GetPercentbValues(ndValue3);
                case PlaceholderConstants.per_b29:
                    INumber pdValue4 = ReadParamValueDoubleNumberFormat(10456, 4);
                    return GetPercentbValues(pdValue4);
                case PlaceholderConstants.per_b30:
                    INumber ndValue4 = ReadParamValueDoubleNumberFormat(10457, 4);
                    return GetPercentbValues(ndValue4);
                // Unrecognised text is passed through unchanged, so callers can feed in any token
                // without special handling.
                default:
                    return placeholder;
            }
        }

        /// <summary>
        /// 10362/1 equal to 0 selects the one-encoder factor, which depends on total transmission;
        /// any other value uses the load-encoder resolution only.
        /// </summary>
        private string GetPercentbValues(INumber param)
        {
            if (ReadParamValueDoubleNumberFormat(10362, 1).IsEqualTo(0))
            {
                return GetPercentbValues(param, GetAbsPosOneEncValue());
            }
            else
            {
                return GetPercentbValues(param, GetAbsPosTwoEncValue());
            }
        }

        /// <summary>
        /// Arguments are evaluated before the call, so for factors built through
        /// GetTotalTransmissionValue this sees the freshly cached transmission. The two-encoder
        /// factor leaves the cache as it was, which may be null, and then the check passes.
        /// </summary>
        private string GetPercentbValues(INumber param, INumber IntermidiateValue)
        {
            if (totalTransmissonValue != null && totalTransmissonValue.IsEqualTo(0))
            {
                // A zero total transmission yields the literal text "NaN" instead of a number.
                return "NaN";
            }

            // Rounds to four decimals and always prints four places, e.g. 0.5 × 0.25 = 0.125 gives
            // "0.1250"; the decimal separator follows the current culture.
            return Math.Round(param.Mul(IntermidiateValue).ToDouble(),
                             4).ToString("0.0000");
        }

        /// <summary>
        /// Computes (20490/33 ÷ 20490/34) × (20490/25 ÷ 20490/26), rounded to five decimals, and
        /// caches it. For example, 3/1 × 10/2 = 15.
        /// </summary>
        private INumber GetTotalTransmissionValue()
        {
            INumber load = ReadParamValueDoubleNumberFormat(
                20490,
                33);
            INumber motor = ReadParamValueDoubleNumberFormat(
                20490,
                34);
            INumber feedcons = ReadParamValueDoubleNumberFormat(
                20490,
                25);
            INumber denomin = ReadParamValueDoubleNumberFormat(
                20490,
                26);

            INumber totaltransmission = load.Div(motor).Mul(feedcons.Div(denomin));
            totalTransmissonValue = Toolbase.CreateNumber(Math.Round(totaltransmission.ToDouble(), 5));
            return totalTransmissonValue;
        }

        /// <summary>
        /// Computes 65536 ÷ 20491/32, rounded to five decimals, e.g. a resolution of 4096 gives 16.
        /// </summary>
        private INumber GetLoadIncoderResolutionValue()
        {
            INumber loadIncoderResolution = ReadParamValueDoubleNumberFormat(
                20491, 32);
            return Toolbase.CreateNumber(
                Math.Round(constant65536.Div(loadIncoderResolution).ToDouble(),
                5));
        }

        /// <summary>
        /// Computes 20490/32 ÷ total transmission ÷ 60, e.g. 6000 ÷ 15 ÷ 60 ≈ 6.6667; this also
        /// refreshes the cached transmission.
        /// </summary>
        private INumber GetVelLoadValue()
        {
            INumber load = ReadParamValueDoubleNumberFormat(
                20490,
                32);
            INumber secondsInOneMinute = Toolbase.CreateNumber(60d);

            return load.Div(GetTotalTransmissionValue()).Div(secondsInOneMinute);
        }

        /// <summary>
        /// Computes 20490/32 ÷ total transmission ÷ 65536, e.g. 131072 ÷ 2 ÷ 65536 = 1.
        /// </summary>
        private INumber GetRelPosValue()
        {
            INumber load = ReadParamValueDoubleNumberFormat(
                20490,
                32);

            return load.Div(GetTotalTransmissionValue()).Div(constant65536);
        }

        /// <summary>
        /// Same formula as GetRelPosValue; used for the encoder setting 0 case.
        /// </summary>
        private INumber GetAbsPosOneEncValue()
        {
            INumber load = ReadParamValueDoubleNumberFormat(
                20490, 32);
            return load.Div(GetTotalTransmissionValue()).Div(constant65536);
        }

        /// <summary>
        /// The reciprocal of the rounded resolution factor, e.g. resolution 4096 gives 1 ÷ 16 =
        /// 0.0625. No total transmission is involved.
        /// </summary>
        private INumber GetAbsPosTwoEncValue()
        {
            INumber one = Toolbase.CreateNumber(1d);
            return one.Div(GetLoadIncoderResolutionValue());
        }
    }
}
