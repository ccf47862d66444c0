/*
 * Resolves placeholders in safety hint texts into display strings. Each %aNN maps to a parameter's
 * text, and each %bNN maps to the same parameter multiplied by a scaling factor and formatted with
 * four decimals. The constructor reads the feed constant and total transmission once from the
 * device data. The velocity and position factors divide the feed constant by the total
 * transmission and then by 60 or 65536. No %b placeholder here yields "-": parameter 10362
 * subindex 1 only chooses, for the one-argument cases, between that feed-based factor and one
 * derived from parameter 20494 subindex 32.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    /// <summary>
    /// Toolbase, SafetyParameterValueStorage and the two parameter readers are inherited from
    /// PlaceholderResolverBase. The constructor fills the first two before any lookup.
    /// </summary>
    class Par0x4000ValEqual1: PlaceholderResolverBase
    {
        /// <summary>
        /// These two fields are set only by ReadDeviceDataXml during construction and are read by
        /// every feed-based factor helper.
        /// </summary>
        private INumber totalTransmissionValue,feedConstantValue;
        /// <summary>
        /// This constant serves as the divisor of the position factors and as the numerator of the
        /// load encoder ratio in GetLoadIncoderResolutionValue.
        /// </summary>
        private INumber constant65536;
        public Par0x4000ValEqual1(IToolBase toolbase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            // This line takes the toolbase argument directly, so it works before the Toolbase
            // property is assigned.
            this.constant65536 = toolbase.CreateNumber(65536d);
            this.Toolbase = toolbase;

            this.SafetyParameterValueStorage = safetyParameterValueStorage;
            // This call must follow the Toolbase assignment, because ReadDeviceDataXml reaches the
            // factory through this.Toolbase. All %b results depend on what it stores.
            this.ReadDeviceDataXml();
        }
        #region Methods
        /// <summary>
        /// Gets the resolved value.
        /// </summary>
        /// <param name="placeholder">The placeholder.</param>
        /// <returns></returns>
        internal override string GetResolvedValue(string placeholder)
        {
            // Each %bNN reads the same parameter number and subindex as the %aNN with the same
            // suffix, so the two pairs must change together.
            switch (placeholder)
            {
                // %c reads no parameter and returns a fixed resource string.
                case "%c":
                    return Resources.PerCvalueUnit;
                case "%a01":
                    return this.ReadParamValueInStringFormat(10399,1);
                case "%a02":
                    return this.ReadParamValueInStringFormat(10434,1);
                case "%a03":
                    return this.ReadParamValueInStringFormat(10434,2);
                case "%a04":
                    return this.ReadParamValueInStringFormat(10434,3);
                case "%a05":
                    return this.ReadParamValueInStringFormat(10434,4);
                case "%a06":
                    return this.ReadParamValueInStringFormat(10416,1);
                case "%a07":
                    return this.ReadParamValueInStringFormat(10418,1);
                case "%a08":
                    return this.ReadParamValueInStringFormat(10442,1);
                case "%a09":
                    return this.ReadParamValueInStringFormat(10442,3);
                case "%a10":
                    return this.ReadParamValueInStringFormat(10426,3);
                case "%a11":
                    return this.ReadParamValueInStringFormat(10462,2);
                case "%a12":
                    return this.ReadParamValueInStringFormat(10462,3);
                case "%a13":
                    return this.ReadParamValueInStringFormat(10462,6);
                case "%a14":
                    return this.ReadParamValueInStringFormat(10462,7);
                case "%a15":
                    return this.ReadParamValueInStringFormat(10450,1);
                case "%a16":
                    return this.ReadParamValueInStringFormat(10451,1);
                case "%a17":
                    return this.ReadParamValueInStringFormat(10450,2);
                case "%a18":
                    return this.ReadParamValueInStringFormat(10451,2);
                case "%a19":
                    return this.ReadParamValueInStringFormat(10450,3);
                case "%a20":
                    return this.ReadParamValueInStringFormat(10451,3);
                case "%a21":
                    return this.ReadParamValueInStringFormat(10450,4);
                case "%a22":
                    return this.ReadParamValueInStringFormat(10451,4);
                case "%a23":
                    return this.ReadParamValueInStringFormat(10456,1);
                case "%a24":
                    return this.ReadParamValueInStringFormat(10457,1);
                case "%a25":
                    return this.ReadParamValueInStringFormat(10456,2);
                case "%a26":
                    return this.ReadParamValueInStringFormat(10457,2);
                case "%a27":
                    return this.ReadParamValueInStringFormat(10456,3);
                case "%a28":
                    return this.ReadParamValueInStringFormat(10457,3);
                case "%a29":
                    return this.ReadParamValueInStringFormat(10456,4);
                case "%a30":
                    return this.ReadParamValueInStringFormat(10457,4);
                // %b01 and %b08 to %b10 use the position factor, which is recomputed from the
                // stored fields on every call.
                case "%b01":
                    INumber param01 = this.ReadParamValueDoubleNumberFormat(10399, 1);
                    return GetPercentbValues(param01, this.GetAdvRelPosValue());
                // %b02 to %b07, %b13 and %b14 use the velocity factor, which divides by 60 instead
                // of 65536.
                case "%b02":
                    INumber param02 = this.ReadParamValueDoubleNumberFormat(10434,1);
                    return GetPercentbValues(param02, this.GetAdvVelLoadValue());
                case "%b03":
                    INumber param03 = this.ReadParamValueDoubleNumberFormat(10434,2);
                    return GetPercentbValues(param03, this.GetAdvVelLoadValue());
                case "%b04":
                    INumber param04 = this.ReadParamValueDoubleNumberFormat(10434,3);
                    return GetPercentbValues(param04, this.GetAdvVelLoadValue());
                case "%b05":
                    INumber param05 = this.ReadParamValueDoubleNumberFormat(10434,4);
                    return GetPercentbValues(param05, this.GetAdvVelLoadValue());
                case "%b06":
                    INumber param06 = this.ReadParamValueDoubleNumberFormat(10416,1);
                    return GetPercentbValues(param06, this.GetAdvVelLoadValue());
                case "%b07":
                    INumber param07 = this.ReadParamValueDoubleNumberFormat(10418,1);
                    return GetPercentbValues(param07, this.GetAdvVelLoadValue());
                case "%b08":
                    INumber param08 = this.ReadParamValueDoubleNumberFormat(10442,1);
                    return GetPercentbValues(param08, this.GetAdvRelPosValue());
                case "%b09":
                    INumber param09 = this.ReadParamValueDoubleNumberFormat(10442,3);
                    return  GetPercentbValues(param09, this.GetAdvRelPosValue());
                case "%b10":
                    INumber param10 = this.ReadParamValueDoubleNumberFormat(10426,3);
                    return  GetPercentbValues(param10, this.GetAdvRelPosValue());
                // %b11, %b12 and %b15 to %b30 pass only the parameter. The one-argument overload
                // then picks the one-encoder or two-encoder factor.
                case "%b11":
                    INumber param11 = this.ReadParamValueDoubleNumberFormat(10462,2);
                    return GetPercentbValues(param11);
                case "%b12":
                    INumber param12 = this.ReadParamValueDoubleNumberFormat(10462,3);
                    return GetPercentbValues(param12);
                case "%b13":
                    INumber param13 = this.ReadParamValueDoubleNumberFormat(10462,6);
                    return GetPercentbValues(param13, this.GetAdvVelLoadValue());
                case "%b14":
                    INumber param14 = this.ReadParamValueDoubleNumberFormat(10462,7);
                    return GetPercentbValues(param14, this.GetAdvVelLoadValue());
                case "%b15":
                    INumber param15 = this.ReadParamValueDoubleNumberFormat(10450,1);
                    return GetPercentbValues(param15);
                case "%b16":
                    INumber param16 = this.ReadParamValueDoubleNumberFormat(10451,1);
                    return GetPercentbValues(param16);
                case "%b17":
                    INumber param17 = this.ReadParamValueDoubleNumberFormat(10450,2);
                    return GetPercentbValues(param17);
                case "%b18":
                    INumber param18 = this.ReadParamValueDoubleNumberFormat(10451,2);
                    return GetPercentbValues(param18);
                case "%b19":
                    INumber param19 = this.ReadParamValueDoubleNumberFormat(10450,3);
                    return GetPercentbValues(param19);
                case "%b20":
                    INumber param20 = this.ReadParamValueDoubleNumberFormat(10451,3);
                    return GetPercentbValues(param20);
                case "%b21":
                    INumber param21 = this.ReadParamValueDoubleNumberFormat(10450,4);
                    return GetPercentbValues(param21);
                case "%b22":
                    INumber param22 = this.ReadParamValueDoubleNumberFormat(10451,4);
                    return GetPercentbValues(param22);
                case "%b23":
                    INumber param23 = this.ReadParamValueDoubleNumberFormat(10456,1);
                    return GetPercentbValues(param23);
                case "%b24":
                    INumber param24 = this.ReadParamValueDoubleNumberFormat(10457,1);
                    return GetPercentbValues(param24);
                case "%b25":
                    INumber param25 = this.ReadParamValueDoubleNumberFormat(10456,2);
                    return GetPercentbValues(param25);
                case "%b26":
                    INumber param26 = this.ReadParamValueDoubleNumberFormat(10457,2);
                    return GetPercentbValues(param26);
                case "%b27":
                    INumber param27 = this.ReadParamValueDoubleNumberFormat(10456,3);
                    return GetPercentbValues(param27);
                case "%b28":
                    INumber param28 = this.ReadParamValueDoubleNumberFormat(10457,3);
                    return GetPercentbValues(param28);
                case "%b29":
                    INumber param29 = this.ReadParamValueDoubleNumberFormat(10456,4);
                    return GetPercentbValues(param29);
                case "%b30":
                    INumber param30 = this.ReadParamValueDoubleNumberFormat(10457,4);
                    return GetPercentbValues(param30);
                default:
                    return placeholder;  // not handled here --> continue with next resolver
            }
        }

        /// <summary>
        /// Gets the percent b values.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="IntermidiateValue">The intermidiate value.</param>
        /// <returns></returns>
        private string GetPercentbValues(INumber param, INumber IntermidiateValue)
        {
            // Only a stored total transmission of 0 changes the outcome here. There is no
            // parameter test in this overload, so every other case prints the rounded product.
            if (this.totalTransmissionValue != null && this.totalTransmissionValue.IsEqualTo(0))
            {
                return "NaN";
            }
            else
            {
               // The product is rounded to four places and printed with exactly four in the
               // current culture's format. For example, 10 prints as 10.0000 and 0.123456 prints
               // as 0.1235.
               return Math.Round(param.Mul(IntermidiateValue).ToDouble(), 4).ToString("0.0000");
            }
        }

        /// <summary>
        /// Gets the percent b values.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        private string GetPercentbValues(INumber param)
        {
            // This chooses the factor for the one-argument cases. A 0 in parameter 10362 subindex
            // 1 selects feed constant / total transmission / 65536, and any other value selects 1
            // divided by the load encoder ratio.
            if (this.ReadParamValueDoubleNumberFormat(10362, 1).IsEqualTo(0))
            {
                // Using Oneencoder logic
                return GetPercentbValues(param, this.GetAdvAbsPosOneEncValue());
            }
            else
            {
                // The two-encoder factor ignores the feed constant. Even so, a total transmission
                // stored as 0 still makes the two-argument overload return "NaN".
                return GetPercentbValues(param, this.GetAdvAbsPosTwoEncValue());
            }
        }
        /// <summary>
        /// Gets the load incoder resolution value.
        /// </summary>
        /// <returns></returns>
        private INumber GetLoadIncoderResolutionValue()
        {
            // Parameter 20494 subindex 32 is read again on every call rather than cached in a
            // field like the device values.
            INumber loadEncoderResolution = this.ReadParamValueDoubleNumberFormat(20494, 32);
            // This is 65536 divided by that parameter, rounded to five decimals. For example, 4096
            // gives 16, while 1000000 gives 0.065536, which is stored as 0.06554.
            return Toolbase.CreateNumber(Math.Round(this.constant65536.Div(loadEncoderResolution).ToDouble(), 5));
        }
        /// <summary>
        /// Gets the velocity load value.
        /// </summary>
        /// <returns></returns>
        private INumber GetAdvVelLoadValue()
        {
            // With feed constant 10 and total transmission 2, the velocity factor is 10 / 2 / 60 ≈
            // 0.083333, so a parameter value of 120 prints 10.0000.
            INumber _feedconstantby60 = Toolbase.CreateNumber((double)60);
            return this.feedConstantValue.Div(this.totalTransmissionValue).Div(_feedconstantby60);
        }
        /// <summary>
        /// Gets the rel position value.
        /// </summary>
        /// <returns></returns>
        private INumber GetAdvRelPosValue()
        {
            // With feed constant 10 and total transmission 2, the position factor is 5 / 65536, so
            // a parameter value of 131072 prints 10.0000.
            return this.feedConstantValue.Div(this.totalTransmissionValue).Div(this.constant65536);
        }
        /// <summary>
        /// Gets the ABS position one encoder value.
        /// </summary>
        /// <returns></returns>
        private INumber GetAdvAbsPosOneEncValue()
        {
            // This uses the same formula as GetAdvRelPosValue and is used when parameter 10362
            // subindex 1 is 0.
            return this.feedConstantValue.Div(this.totalTransmissionValue).Div(this.constant65536);
        }
        /// <summary>
        /// Gets the ABS position two encoder value.
        /// </summary>
        /// <returns></returns>
        private INumber GetAdvAbsPosTwoEncValue()
        {
            // This inverts the rounded ratio. A ratio of 16 gives 0.0625, so a parameter value of
            // 160 prints 10.0000. The rounded ratio 0.06554 gives about 15.25785 rather than the
            // 15.2587890625 that the unrounded 0.065536 would give.
            return Toolbase.CreateNumber(1d).Div(this.GetLoadIncoderResolutionValue());
        }
        /// <summary>
        /// Reads the device data XML.
        /// </summary>
        private void ReadDeviceDataXml()
        {
            // Device data comes from a safety-validation object newly created by the factory,
            // separate from the parameter storage.
            IDeviceData devicedata = this.Toolbase.FrameSafetyValidationFactory.CreateSafetyValidation().GetDeviceData();
            // The value is rounded to five decimals, so a total transmission smaller than 0.000005
            // in magnitude is stored as 0 and every %b placeholder returns "NaN".
            this.totalTransmissionValue = Toolbase.CreateNumber(Math.Round(Convert.ToDouble(devicedata.TotalTransmission),5));
            // The feed constant is rounded to four decimals. For example, 12.34567 is stored as
            // 12.3457, and both feed-based factors use that rounded value.
            this.feedConstantValue = Toolbase.CreateNumber(Math.Round(Convert.ToDouble(devicedata.FeedConstant),4));
        }
        #endregion
    }
}
