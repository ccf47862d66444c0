/*
 * Replaces safety hint placeholders with display values. "%c" becomes a unit string from the
 * resources, each "%aNN" becomes the raw text of one safety parameter, and each "%bNN" becomes
 * that same parameter multiplied by a velocity or position factor and formatted with four
 * decimals. Unlike ResolverFori950OtherTa, the factors use a total transmission and a feed
 * constant that the constructor takes once from the device data. These are rounded to five and
 * four decimals and stay fixed for the object's lifetime. A %b value is shown only when parameter
 * 10362 subindex 1 is zero; otherwise the text is "-". A zero transmission gives "NaN" in the
 * two-argument path, and unknown placeholders are returned unchanged.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    internal class ResolverFori950TaCia402Ori750 : PlaceholderResolverBase
    {
        /// <summary>
        /// Divisor for the relative- and absolute-position factors, built once through the
        /// toolbase.
        /// </summary>
        private INumber constant65536;
        /// <summary>
        /// Set by ReadDeviceDataXml to the device's total transmission, rounded to five decimals.
        /// Every factor divides by it, and the formatting step returns "NaN" when it is zero.
        /// </summary>
        private INumber totalTransmissionValue = null;
        /// <summary>
        /// Feed constant from the device data, rounded to four decimals. It is the numerator of
        /// every factor.
        /// </summary>
        private INumber feedConstantValue = null;
        /// <summary>
        /// Toolbase must be assigned before ReadDeviceDataXml runs, because that method creates the
        /// safety validation and the numbers through it. Moving the call above the assignment would
        /// use the property before it is set.
        /// </summary>
        public ResolverFori950TaCia402Ori750(IToolBase toolbase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            constant65536 = toolbase.CreateNumber(65536d);

            this.Toolbase = toolbase;
            this.SafetyParameterValueStorage = safetyParameterValueStorage;

            ReadDeviceDataXml(toolbase.FrameSafetyValidationFactory.CreateSafetyValidation().ActiveDeviceSafetyValidationOutputFolderPath);
        }

        /// <summary>
        /// Each "%bNN" reads the same index and subindex as "%aNN", but as a number. Cases 01 and
        /// 08 to 10 use the relative-position factor, and 02 to 07, 13 and 14 use the velocity
        /// factor. Cases 11, 12 and 15 to 30 go through the one-argument overload. The "%a" and
        /// "%c" cases compute nothing.
        /// </summary>
        internal override string GetResolvedValue(string placeholder)
        {
            switch (placeholder)
            {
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
                    // The factor is evaluated before GetPercentbValues is entered. The division by
                    // the stored transmission therefore happens even when the result is later
                    // replaced by "NaN" or "-".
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
                // Unrecognised tokens are returned unchanged, so the hint keeps them literally.
                default:
                    return placeholder;
            }
        }

        /// <summary>
        /// Tests in a fixed order: a zero transmission gives "NaN" first, then a nonzero parameter
        /// 10362 subindex 1 gives "-". Only otherwise is the product rounded to four decimals, with
        /// midpoints going to even, and formatted with the current culture. Example: feed constant
        /// 360 and transmission 15 give a velocity factor of 0.4, so a value of 250 gives
        /// "100.0000".
        /// </summary>
        private string GetPercentbValues(INumber param, INumber IntermidiateValue)
        {
            if (totalTransmissionValue != null && totalTransmissionValue.IsEqualTo(0))
                return "NaN";
            var param_L_AbsenkodSerieSerie = ReadParamValueDoubleNumberFormat(10362, 1);
            if (param_L_AbsenkodSerieSerie.IsEqualTo(0))
                return Math.Round(param.Mul(IntermidiateValue).ToDouble(), 4).ToString("0.0000");
            return "-";
        }

        /// <summary>
        /// Tests parameter 10362 subindex 1 before the transmission. With transmission 0 and that
        /// parameter 1, these placeholders give "-" while the two-argument cases give "NaN". When
        /// the parameter is zero, it is read again inside the two-argument overload.
        /// </summary>
        private string GetPercentbValues(INumber param)
        {
            var param_L_AbsenkodSerieSerie = ReadParamValueDoubleNumberFormat(10362, 1);
            if (param_L_AbsenkodSerieSerie.IsEqualTo(0))
                return GetPercentbValues(param, GetAbsPosOneEncValue());
            else
                return "-";
        }

        #region Calculation Methods
        /// <summary>
        /// Velocity factor: feed constant ÷ transmission ÷ 60. Only the constant 60 is created per
        /// call; the other operands are the fields set in the constructor.
        /// </summary>
        private INumber GetVelLoadValue()
        {
            var param_60 = Toolbase.CreateNumber(60d);
            return feedConstantValue.Div(totalTransmissionValue).Div(param_60);
        }

        /// <summary>
        /// Relative-position factor: feed constant ÷ transmission ÷ 65536. With 360 and 15 this is
        /// 0.0003662109375, so a value of 1000 gives "0.3662".
        /// </summary>
        private INumber GetRelPosValue()
        {
            return feedConstantValue.Div(totalTransmissionValue).Div(constant65536);
        }

        /// <summary>
        /// Same formula as GetRelPosValue. It is reached only when parameter 10362 subindex 1 is
        /// zero, so this resolver has no second encoder factor.
        /// </summary>
        private INumber GetAbsPosOneEncValue()
        {
            return feedConstantValue.Div(totalTransmissionValue).Div(constant65536);
        }
        #endregion

        void ReadDeviceDataXml(string directory)
        {
            var deviceData = Toolbase.FrameSafetyValidationFactory.CreateSafetyValidation().GetDeviceData();
            // Rounding to five decimals stores a transmission with magnitude below 0.000005 as
            // zero. Every two-argument %b case then returns "NaN".
            totalTransmissionValue = Toolbase.CreateNumber(Math.Round(System.Convert.ToDouble(deviceData.TotalTransmission), 5));
            feedConstantValue = Toolbase.CreateNumber(Math.Round(System.Convert.ToDouble(deviceData.FeedConstant), 4));
        }
    }
}
