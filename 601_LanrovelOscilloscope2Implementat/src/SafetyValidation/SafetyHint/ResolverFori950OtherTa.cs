/*
 * Turns the placeholders of a safety hint text into display values. "%c" becomes a unit string
 * from the resources, and each "%aNN" becomes the raw text of one safety parameter. The matching
 * "%bNN" reads that same parameter as a number, multiplies it by a conversion factor and formats
 * the result with four decimals. The factors are rebuilt on every call from further parameters: a
 * transmission value, which is the product of two parameter quotients, plus a feed parameter or an
 * encoder resolution. GetTotalTransmissionValue also stores its result in a field that the
 * formatting step tests for zero, so a factor must be computed before that test runs. Placeholders
 * that are not recognised are returned unchanged.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    internal class ResolverFori950OtherTa : PlaceholderResolverBase
    {
        /// <summary>
        /// Created once through the toolbase so it takes part in the same INumber arithmetic as the
        /// parameter values. It is the divisor of the position factors and the dividend of the
        /// encoder resolution.
        /// </summary>
        private INumber constant65536;
        /// <summary>
        /// Holds the transmission value from the most recent GetTotalTransmissionValue call. It is
        /// null until the first velocity or position factor is built, and the two-argument
        /// GetPercentbValues returns "NaN" when it is zero.
        /// </summary>
        private INumber totalTransmissonValue;

        /// <summary>
        /// Sets the base-class Toolbase and SafetyParameterValueStorage. No parameter is read here;
        /// every value is read only when a placeholder is resolved.
        /// </summary>
        public ResolverFori950OtherTa(IToolBase toolbase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            constant65536 = toolbase.CreateNumber(65536d);

            this.Toolbase = toolbase;
            this.SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        /// <summary>
        /// Each "%bNN" reads the same index and subindex as "%aNN", but through the numeric reader
        /// so the value can be scaled. Cases 01 and 08 to 10 use the relative-position factor, and
        /// 02 to 07, 13 and 14 use the velocity factor. Cases 11, 12 and 15 to 30 go through the
        /// one-argument overload, which picks a factor by encoder setting.
        /// </summary>
        internal override string GetResolvedValue(string placeholder)
        {
            switch (placeholder)
            {
                // Returns resource text only; no parameter is read for this token.
                case "%c":
                    return Resources.PerCvalueUnit;
                case "%a01":
                    return ReadParamValueInStringFormat(10399, 1);
                case "%a02":
                    return ReadParamValueInStringFormat(10434, 1);
                case "%a03":
                    return ReadParamValueInStringFormat(10434, 2);
                case "%a04":
                    return ReadParamValueInStringFormat(10434, 3);
                case "%a05":
                    return ReadParamValueInStringFormat(10434, 4);
                case "%a06":
                    return ReadParamValueInStringFormat(10416, 1);
                case "%a07":
                    return ReadParamValueInStringFormat(10418, 1);
                case "%a08":
                    return ReadParamValueInStringFormat(10442, 1);
                case "%a09":
                    return ReadParamValueInStringFormat(10442, 3);
                case "%a10":
                    return ReadParamValueInStringFormat(10426, 3);
                case "%a11":
                    return ReadParamValueInStringFormat(10462, 2);
                case "%a12":
                    return ReadParamValueInStringFormat(10462, 3);
                case "%a13":
                    return ReadParamValueInStringFormat(10462, 6);
                case "%a14":
                    return ReadParamValueInStringFormat(10462, 7);
                case "%a15":
                    return ReadParamValueInStringFormat(10450, 1);
                case "%a16":
                    return ReadParamValueInStringFormat(10451, 1);
                case "%a17":
                    return ReadParamValueInStringFormat(10450, 2);
                case "%a18":
                    return ReadParamValueInStringFormat(10451, 2);
                case "%a19":
                    return ReadParamValueInStringFormat(10450, 3);
                case "%a20":
                    return ReadParamValueInStringFormat(10451, 3);
                case "%a21":
                    return ReadParamValueInStringFormat(10450, 4);
                case "%a22":
                    return ReadParamValueInStringFormat(10451, 4);
                case "%a23":
                    return ReadParamValueInStringFormat(10456, 1);
                case "%a24":
                    return ReadParamValueInStringFormat(10457, 1);
                case "%a25":
                    return ReadParamValueInStringFormat(10456, 2);
                case "%a26":
                    return ReadParamValueInStringFormat(10457, 2);
                case "%a27":
                    return ReadParamValueInStringFormat(10456, 3);
                case "%a28":
                    return ReadParamValueInStringFormat(10457, 3);
                case "%a29":
                    return ReadParamValueInStringFormat(10456, 4);
                case "%a30":
                    return ReadParamValueInStringFormat(10457, 4);
                case "%b01":
                    var a01Percnet = ReadParamValueDoubleNumberFormat(10399, 1);
                    return GetPercentbValues(a01Percnet, GetRelPosValue());
                case "%b02":
                    var a02Percnet = ReadParamValueDoubleNumberFormat(10434, 1);
                    return GetPercentbValues(a02Percnet, GetVelLoadValue());
                case "%b03":
                    var a03Percnet = ReadParamValueDoubleNumberFormat(10434, 2);
                    return GetPercentbValues(a03Percnet, GetVelLoadValue());
                case "%b04":
                    var a04Percnet = ReadParamValueDoubleNumberFormat(10434, 3);
                    return GetPercentbValues(a04Percnet, GetVelLoadValue());
                case "%b05":
                    var a05Percnet = ReadParamValueDoubleNumberFormat(10434, 4);
                    return GetPercentbValues(a05Percnet, GetVelLoadValue());
                case "%b06":
                    var a06Percnet = ReadParamValueDoubleNumberFormat(10416, 1);
                    return GetPercentbValues(a06Percnet, GetVelLoadValue());
                case "%b07":
                    var a0Percnet = ReadParamValueDoubleNumberFormat(10418, 1);
                    return GetPercentbValues(a0Percnet, GetVelLoadValue());
                case "%b08":
                    var a08Percnet = ReadParamValueDoubleNumberFormat(10442, 1);
                    return GetPercentbValues(a08Percnet, GetRelPosValue());
                case "%b09":
                    var a09Percnet = ReadParamValueDoubleNumberFormat(10442, 3);
                    return GetPercentbValues(a09Percnet, GetRelPosValue());
                case "%b10":
                    var a10Percnet = ReadParamValueDoubleNumberFormat(10426, 3);
                    return GetPercentbValues(a10Percnet, GetRelPosValue());
                case "%b11":
                    var a11Percnet = ReadParamValueDoubleNumberFormat(10462, 2);
                    return GetPercentbValues(a11Percnet);
                case "%b12":
                    var a12Percnet = ReadParamValueDoubleNumberFormat(10462, 3);
                    return GetPercentbValues(a12Percnet);
                case "%b13":
                    var a13Percnet = ReadParamValueDoubleNumberFormat(10462, 6);
                    return GetPercentbValues(a13Percnet, GetVelLoadValue());
                case "%b14":
                    var a14Percnet = ReadParamValueDoubleNumberFormat(10462, 7);
                    return GetPercentbValues(a14Percnet, GetVelLoadValue());
                case "%b15":
                    var a15Percnet = ReadParamValueDoubleNumberFormat(10450, 1);
                    return GetPercentbValues(a15Percnet);
                case "%b16":
                    var a16Percnet = ReadParamValueDoubleNumberFormat(10451, 1);
                    return GetPercentbValues(a16Percnet);
                case "%b17":
                    var a17Percnet = ReadParamValueDoubleNumberFormat(10450, 2);
                    return GetPercentbValues(a17Percnet);
                case "%b18":
                    var a18Percnet = ReadParamValueDoubleNumberFormat(10451, 2);
                    return GetPercentbValues(a18Percnet);
                case "%b19":
                    var a19Percnet = ReadParamValueDoubleNumberFormat(10450, 3);
                    return GetPercentbValues(a19Percnet);
                case "%b20":
                    var a20Percnet = ReadParamValueDoubleNumberFormat(10451, 3);
                    return GetPercentbValues(a20Percnet);
                case "%b21":
                    var a21Percnet = ReadParamValueDoubleNumberFormat(10450, 4);
                    return GetPercentbValues(a21Percnet);
                case "%b22":
                    var a22Percnet = ReadParamValueDoubleNumberFormat(10451, 4);
                    return GetPercentbValues(a22Percnet);
                case "%b23":
                    var a23Percnet = ReadParamValueDoubleNumberFormat(10456, 1);
                    return GetPercentbValues(a23Percnet);
                case "%b24":
                    var a24Percnet = ReadParamValueDoubleNumberFormat(10457, 1);
                    return GetPercentbValues(a24Percnet);
                case "%b25":
                    var a25Percnet = ReadParamValueDoubleNumberFormat(10456, 2);
                    return GetPercentbValues(a25Percnet);
                case "%b26":
                    var a26Percnet = ReadParamValueDoubleNumberFormat(10457, 2);
                    return GetPercentbValues(a26Percnet);
                case "%b27":
                    var a27Percnet = ReadParamValueDoubleNumberFormat(10456, 3);
                    return GetPercentbValues(a27Percnet);
                case "%b28":
                    var a28Percnet = ReadParamValueDoubleNumberFormat(10457, 3);
                    return GetPercentbValues(a28Percnet);
                case "%b29":
                    var a29Percnet = ReadParamValueDoubleNumberFormat(10456, 4);
                    return GetPercentbValues(a29Percnet);
                case "%b30":
                    var a30Percnet = ReadParamValueDoubleNumberFormat(10457, 4);
                    return GetPercentbValues(a30Percnet);
                // Unknown tokens, for example numbers past 30, come back as they are, so the hint
                // keeps them literally.
                default:
                    return placeholder;
            }
        }

        /// <summary>
        /// Chooses the factor by parameter 10362 subindex 1. When it is zero, the factor is
        /// parameter 20490/32 ÷ transmission ÷ 65536; otherwise it is 1 divided by the encoder
        /// resolution. Only the first branch recomputes the transmission field. The second leaves
        /// the value stored by an earlier call, or null, for the zero check.
        /// </summary>
        private string GetPercentbValues(INumber param)
        {
            var param_L_AbsenkodSerieSerie = ReadParamValueDoubleNumberFormat(10362, 1);
            if (param_L_AbsenkodSerieSerie.IsEqualTo(0))
                return GetPercentbValues(param, GetAbsPosOneEncValue());
            else
                return GetPercentbValues(param, GetAbsPosTwoEncValue());
        }

        /// <summary>
        /// C# evaluates arguments first, so the factor and, where it applies, the transmission
        /// field are already computed when the zero check runs. The product is rounded to four
        /// decimals, with midpoints going to even, and formatted with exactly four using the
        /// current culture's decimal separator. Example: transmission 15 and parameter 20490/32 =
        /// 360 give a relative-position factor of 360 / 15 / 65536 = 0.0003662109375, so a value of
        /// 1000 becomes 0.3662109375 and the text "0.3662".
        /// </summary>
        private string GetPercentbValues(INumber param, INumber IntermidiateValue)
        {
            if (totalTransmissonValue != null && totalTransmissonValue.IsEqualTo(0))
                return "NaN";
            return Math.Round(param.Mul(IntermidiateValue).ToDouble(), 4).ToString("0.0000");
        }

        /// <summary>
        /// Computes (20490/33 ÷ 20490/34) × (20490/25 ÷ 20490/26). Example: 10/2 × 3/1 = 15. It is
        /// called once per factor, so each %b placeholder rereads all four parameters.
        /// </summary>
        private INumber GetTotalTransmissionValue()
        {
            var param_i_GearmotorLeveling = ReadParamValueDoubleNumberFormat(20490, 33);
            var param_p_GearmotorLeveling = ReadParamValueDoubleNumberFormat(20490, 34);
            var param_i_GearHelical = ReadParamValueDoubleNumberFormat(20490, 25);
            var param_p_GearHelical = ReadParamValueDoubleNumberFormat(20490, 26);
            var formResult = param_i_GearmotorLeveling.Div(param_p_GearmotorLeveling).Mul(param_i_GearHelical.Div(param_p_GearHelical));
            // Rounding to five decimals happens before the value is stored. A result with
            // magnitude below 0.000005 is therefore stored as zero, and the formatting step then
            // returns "NaN".
            totalTransmissonValue = Toolbase.CreateNumber(Math.Round(formResult.ToDouble(), 5));
            return totalTransmissonValue;
        }

        /// <summary>
        /// Divides 65536 by parameter 20491 subindex 32 and rounds to five decimals. For 4096 this
        /// gives 16.
        /// </summary>
        private INumber GetLoadIncoderResolutionValue()
        {
            var param_l_IncoderparsSStrichpSerieumdrehung = ReadParamValueDoubleNumberFormat(20491, 32);
            return Toolbase.CreateNumber(Math.Round(constant65536.Div(param_l_IncoderparsSStrichpSerieumdrehung).ToDouble(), 5));
        }


        #region Calculation Methods

        /// <summary>
        /// Velocity factor: parameter 20490 subindex 32 ÷ transmission ÷ 60. With 360 and 15 this
        /// is 0.4, so a %b value of 250 becomes "100.0000".
        /// </summary>
        private INumber GetVelLoadValue()
        {
            var param_l_ModuloFactorSerieLastseite = ReadParamValueDoubleNumberFormat(20490, 32);
            var param_60 = Toolbase.CreateNumber(60d);

            return param_l_ModuloFactorSerieLastseite.Div(GetTotalTransmissionValue()).Div(param_60);
        }

        /// <summary>
        /// Relative-position factor: parameter 20490 subindex 32 ÷ transmission ÷ 65536. It
        /// refreshes the transmission field as a side effect.
        /// </summary>
        private INumber GetRelPosValue()
        {
            var param_l_ModuloFactorSerieLastseite = ReadParamValueDoubleNumberFormat(20490, 32);

            return param_l_ModuloFactorSerieLastseite.Div(GetTotalTransmissionValue()).Div(constant65536);
        }

        /// <summary>
        /// Same formula as GetRelPosValue. It is used by the one-argument GetPercentbValues when
        /// parameter 10362 subindex 1 is zero.
        /// </summary>
        private INumber GetAbsPosOneEncValue()
        {
            var param_l_ModuloFactorSerieLastseite = ReadParamValueDoubleNumberFormat(20490, 32);

            return param_l_ModuloFactorSerieLastseite.Div(GetTotalTransmissionValue()).Div(constant65536);
        }
        /// <summary>
        /// Reciprocal of the rounded encoder resolution; it does not touch the transmission field.
        /// With resolution 16 the factor is 0.0625, so a value of 80 becomes 5, shown as "5.0000".
        /// </summary>
        private INumber GetAbsPosTwoEncValue()
        {
            var param_1 = Toolbase.CreateNumber(1d);

            return param_1.Div(GetLoadIncoderResolutionValue());
        }
        #endregion
    }
}
