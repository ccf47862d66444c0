/*
 * Resolves placeholders in safety hint texts into display strings. Each %aNN placeholder returns a
 * parameter's value as text, looked up by parameter number and subindex. Each %bNN reads the same
 * number and subindex as the %aNN with the same suffix, multiplies it by a scaling factor and
 * formats it with four decimals. The factors are built from the device's feed constant and total
 * transmission, which the constructor reads once into fields that every scaling helper shares.
 * Whether a %b placeholder yields a number, "-" or "NaN" depends on parameter 10362 subindex 1 and
 * on whether the stored total transmission is 0.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    /// <summary>
    /// Toolbase, SafetyParameterValueStorage and both parameter readers are inherited from
    /// PlaceholderResolverBase, because this class is not partial and declares none of them. The
    /// constructor assigns the first two before any placeholder is resolved.
    /// </summary>
    class Par0x4000ValEqual0OrDevicei750: PlaceholderResolverBase
    {
        /// <summary>
        /// The first two fields are filled by ReadDeviceDataXml during construction, and 65536 is
        /// the fixed divisor of the position factors. Nothing assigns any of the three after the
        /// constructor returns.
        /// </summary>
        private INumber totalTransmissionValue,feedConstantValue,constant65536;
        public Par0x4000ValEqual0OrDevicei750(IToolBase toolbase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            // This line uses the toolbase argument rather than the Toolbase property, so it does
            // not depend on the assignment on the next line.
            this.constant65536 = toolbase.CreateNumber(65536d);
            this.Toolbase = toolbase;

            this.SafetyParameterValueStorage = safetyParameterValueStorage;
            // This call must come after Toolbase is assigned, because ReadDeviceDataXml reaches
            // the factory through this.Toolbase. Every %b result depends on the values it stores.
            this.ReadDeviceDataXml(toolbase.FrameSafetyValidationFactory.CreateSafetyValidation().ActiveDeviceSafetyValidationOutputFolderPath);
        }
        #region Methods
        /// <summary>
        /// Gets the resolved value.
        /// </summary>
        /// <param name="placeholder">The placeholder.</param>
        /// <returns></returns>
        internal override string GetResolvedValue(string placeholder)
        {
            // The %a and %b cases use identical number and subindex pairs for the same suffix, so
            // editing one pair without the other makes the raw value and the scaled value
            // disagree.
            switch (placeholder)
            {
                // %c is the only case that reads no parameter. It returns a fixed resource string.
                case "%c":
                    return Resources.PerCvalueUnit;
                case "%a01":
                    return this.ReadParamValueInStringFormat(10399, 1);
                case "%a02":
                    return this.ReadParamValueInStringFormat(10434, 1);
                case "%a03":
                    return this.ReadParamValueInStringFormat(10434, 2);
                case "%a04":
                    return this.ReadParamValueInStringFormat(10434, 3);
                case "%a05":
                    return this.ReadParamValueInStringFormat(10434, 4);
                case "%a06":
                    return this.ReadParamValueInStringFormat(10416, 1);
                case "%a07":
                    return this.ReadParamValueInStringFormat(10418, 1);
                case "%a08":
                    return this.ReadParamValueInStringFormat(10442, 1);
                case "%a09":
                    return this.ReadParamValueInStringFormat(10442, 3);
                case "%a10":
                    return this.ReadParamValueInStringFormat(10426, 3);
                case "%a11":
                    return this.ReadParamValueInStringFormat(10462, 2);
                case "%a12":
                    return this.ReadParamValueInStringFormat(10462, 3);
                case "%a13":
                    return this.ReadParamValueInStringFormat(10462, 6);
                case "%a14":
                    return this.ReadParamValueInStringFormat(10462, 7);
                case "%a15":
                    return this.ReadParamValueInStringFormat(10450, 1);
                case "%a16":
                    return this.ReadParamValueInStringFormat(10451, 1);
                case "%a17":
                    return this.ReadParamValueInStringFormat(10450, 2);
                case "%a18":
                    return this.ReadParamValueInStringFormat(10451, 2);
                case "%a19":
                    return this.ReadParamValueInStringFormat(10450, 3);
                case "%a20":
                    return this.ReadParamValueInStringFormat(10451, 3);
                case "%a21":
                    return this.ReadParamValueInStringFormat(10450, 4);
                case "%a22":
                    return this.ReadParamValueInStringFormat(10451, 4);
                case "%a23":
                    return this.ReadParamValueInStringFormat(10456, 1);
                case "%a24":
                    return this.ReadParamValueInStringFormat(10457, 1);
                case "%a25":
                    return this.ReadParamValueInStringFormat(10456, 2);
                case "%a26":
                    return this.ReadParamValueInStringFormat(10457, 2);
                case "%a27":
                    return this.ReadParamValueInStringFormat(10456, 3);
                case "%a28":
                    return this.ReadParamValueInStringFormat(10457, 3);
                case "%a29":
                    return this.ReadParamValueInStringFormat(10456, 4);
                case "%a30":
                    return this.ReadParamValueInStringFormat(10457, 4);
                // %b01, %b08, %b09 and %b10 scale by the position factor: feed constant / total
                // transmission / 65536.
                case "%b01":
                    INumber param01 = this.ReadParamValueDoubleNumberFormat(10399, 1);
                    return this.GetPercentbValues(param01, this.GetRelPosValue());
                // %b02 to %b07, %b13 and %b14 scale by the velocity factor: feed constant / total
                // transmission / 60.
                case "%b02":
                    INumber param02 = this.ReadParamValueDoubleNumberFormat(10434, 1);
                    return this.GetPercentbValues(param02, this.GetVelLoadValue());
                case "%b03":
                    INumber param03 = this.ReadParamValueDoubleNumberFormat(10434, 2);
                    return this.GetPercentbValues(param03, this.GetVelLoadValue());
                case "%b04":
                    INumber param04 = this.ReadParamValueDoubleNumberFormat(10434, 3);
                    return this.GetPercentbValues(param04, this.GetVelLoadValue());
                case "%b05":
                    INumber param05 = this.ReadParamValueDoubleNumberFormat(10434, 4);
                    return this.GetPercentbValues(param05, this.GetVelLoadValue());
                case "%b06":
                    INumber param06 = this.ReadParamValueDoubleNumberFormat(10416, 1);
                    return this.GetPercentbValues(param06, this.GetVelLoadValue());
                case "%b07":
                    INumber param07 = this.ReadParamValueDoubleNumberFormat(10418, 1);
                    return this.GetPercentbValues(param07, this.GetVelLoadValue());
                case "%b08":
                    INumber param08 = this.ReadParamValueDoubleNumberFormat(10442, 1);
                    return this.GetPercentbValues(param08, this.GetRelPosValue());
                case "%b09":
                    INumber param09 = this.ReadParamValueDoubleNumberFormat(10442, 3);
                    return this.GetPercentbValues(param09, this.GetRelPosValue());
                case "%b10":
                    INumber param10 = this.ReadParamValueDoubleNumberFormat(10426, 3);
                    return this.GetPercentbValues(param10, this.GetRelPosValue());
                // %b11, %b12 and %b15 to %b30 pass only the parameter. The one-argument overload
                // then chooses the factor itself.
                case "%b11":
                    INumber param11 = this.ReadParamValueDoubleNumberFormat(10462, 2);
                    return this.GetPercentbValues(param11);
                case "%b12":
                    INumber param12 = this.ReadParamValueDoubleNumberFormat(10462, 3);
                    return this.GetPercentbValues(param12);
                case "%b13":
                    INumber param13 = this.ReadParamValueDoubleNumberFormat(10462, 6);
                    return this.GetPercentbValues(param13, this.GetVelLoadValue());
                case "%b14":
                    INumber param14 = this.ReadParamValueDoubleNumberFormat(10462, 7);
                    return this.GetPercentbValues(param14, this.GetVelLoadValue());
                case "%b15":
                    INumber param15 = this.ReadParamValueDoubleNumberFormat(10450, 1);
                    return this.GetPercentbValues(param15);
                case "%b16":
                    INumber param16 = this.ReadParamValueDoubleNumberFormat(10451, 1);
                    return this.GetPercentbValues(param16);
                case "%b17":
                    INumber param17 = this.ReadParamValueDoubleNumberFormat(10450, 2);
                    return this.GetPercentbValues(param17);
                case "%b18":
                    INumber param18 = this.ReadParamValueDoubleNumberFormat(10451, 2);
                    return this.GetPercentbValues(param18);
                case "%b19":
                    INumber param19 = this.ReadParamValueDoubleNumberFormat(10450, 3);
                    return this.GetPercentbValues(param19);
                case "%b20":
                    INumber param20 = this.ReadParamValueDoubleNumberFormat(10451, 3);
                    return this.GetPercentbValues(param20);
                case "%b21":
                    INumber param21 = this.ReadParamValueDoubleNumberFormat(10450, 4);
                    return this.GetPercentbValues(param21);
                case "%b22":
                    INumber param22 = this.ReadParamValueDoubleNumberFormat(10451, 4);
                    return this.GetPercentbValues(param22);
                case "%b23":
                    INumber param23 = this.ReadParamValueDoubleNumberFormat(10456, 1);
                    return this.GetPercentbValues(param23);
                case "%b24":
                    INumber param24 = this.ReadParamValueDoubleNumberFormat(10457, 1);
                    return this.GetPercentbValues(param24);
                case "%b25":
                    INumber param25 = this.ReadParamValueDoubleNumberFormat(10456, 2);
                    return this.GetPercentbValues(param25);
                case "%b26":
                    INumber param26 = this.ReadParamValueDoubleNumberFormat(10457, 2);
                    return this.GetPercentbValues(param26);
                case "%b27":
                    INumber param27 = this.ReadParamValueDoubleNumberFormat(10456, 3);
                    return this.GetPercentbValues(param27);
                case "%b28":
                    INumber param28 = this.ReadParamValueDoubleNumberFormat(10457, 3);
                    return this.GetPercentbValues(param28);
                case "%b29":
                    INumber param29 = this.ReadParamValueDoubleNumberFormat(10456, 4);
                    return this.GetPercentbValues(param29);
                case "%b30":
                    INumber param30 = this.ReadParamValueDoubleNumberFormat(10457, 4);
                    return this.GetPercentbValues(param30);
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
            // This check comes before the parameter test, so when the stored total transmission is
            // 0 this overload returns "NaN" whatever parameter 10362 holds.
            if (this.totalTransmissionValue != null && this.totalTransmissionValue.IsEqualTo(0))
            {
                return "NaN";
            }
            else
            {
                // Only an exact 0 in parameter 10362 subindex 1 gives a number. The product is
                // rounded to four places and printed with exactly four in the current culture's
                // format. For example, 131072 times 10 / 2 / 65536 prints 10.0000, and 0.00004
                // prints 0.0000.
                if (this.ReadParamValueDoubleNumberFormat(10362, 1).IsEqualTo(0))
                {
                    // Using Oneencoder logic
                    return Math.Round(param.Mul(IntermidiateValue).ToDouble(), 4).ToString("0.0000");
                }
                else
                {
                    // Any nonzero value of parameter 10362 subindex 1 gives "-" instead of a
                    // number, even though the factor was already computed by the caller.
                    return "-";
                }
            }
        }

        /// <summary>
        /// Gets the percent b values.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        private string GetPercentbValues(INumber param)
        {
            // The same parameter is tested here and again in the two-argument overload. A nonzero
            // value returns before the total transmission check is reached, while a zero value
            // passes both tests and uses the one-encoder factor.
            if (this.ReadParamValueDoubleNumberFormat(10362, 1).IsEqualTo(0))
            {
                // Using Oneencoder logic
                return GetPercentbValues(param, this.GetAbsPosOneEncValue());
            }
            else
            {
                // For %b11, %b12 and %b15 to %b30, "-" therefore takes precedence over "NaN" when
                // parameter 10362 subindex 1 is nonzero.
                return "-";
            }
        }
        /// <summary>
        /// Gets the velocity load value.
        /// </summary>
        /// <returns></returns>
        private INumber GetVelLoadValue()
        {
            // For the velocity factor, feed constant 10 and total transmission 2 give 10 / 2 / 60
            // ≈ 0.083333, so a parameter value of 120 prints 10.0000. The number 60 is created
            // anew on every call.
            INumber _feedconstantby60 = Toolbase.CreateNumber((double)60);
            return this.feedConstantValue.Div(this.totalTransmissionValue).Div(_feedconstantby60);
        }
        /// <summary>
        /// Gets the rel position value.
        /// </summary>
        /// <returns></returns>
        private INumber GetRelPosValue()
        {
            // For the position factor, feed constant 10 and total transmission 2 give 5 / 65536,
            // so a parameter value of 131072 scales to exactly 10.
            return this.feedConstantValue.Div(this.totalTransmissionValue).Div(this.constant65536);
        }
        /// <summary>
        /// Gets the ABS position one encoder value.
        /// </summary>
        /// <returns></returns>
        private INumber GetAbsPosOneEncValue()
        {
            // This uses the same formula as GetRelPosValue, so in this class the one-argument
            // cases scale exactly like %b01 and %b08 to %b10.
            return this.feedConstantValue.Div(this.totalTransmissionValue).Div(this.constant65536);
        }

        /// <summary>
        /// Reads the device data XML.
        /// </summary>
        /// <param name="directory">The directory.</param>
        private void ReadDeviceDataXml(string directory)
        {
            // Device data comes from a safety-validation object newly created by the factory, not
            // from the parameter storage.
            IDeviceData devicedata = this.Toolbase.FrameSafetyValidationFactory.CreateSafetyValidation().GetDeviceData();
            // The value is rounded to five decimals before storing, so a total transmission
            // smaller than 0.000005 in magnitude is stored as 0 and makes the two-argument
            // formatter return "NaN".
            this.totalTransmissionValue = Toolbase.CreateNumber(Math.Round(Convert.ToDouble(devicedata.TotalTransmission), 5));
            // The feed constant keeps four decimals. For example, 12.34567 is stored as 12.3457,
            // and every factor divides that rounded value.
            this.feedConstantValue = Toolbase.CreateNumber(Math.Round(Convert.ToDouble(devicedata.FeedConstant),4));
        }
        #endregion
    }
}
