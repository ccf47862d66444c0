/*
 * Resolves a timebase placeholder name to a rounded timebase given as a numeric string. Each name
 * selects a raw value: a fixed constant, or a figure built from safety-device parameters read by
 * index and subindex, usually scaled by 1.1 or 1.15, with a fallback constant when a parameter
 * reads zero. Most paths divide that value by MaxSize and pass it through GettbInterimValue2 and
 * calculateNormValues, which round it up onto a 1-2-5 step and scale it to nanoseconds.
 * Position-related names first check parameter 10362/1 to choose between a fixed 65536 divisor and
 * a load-encoder resolution computed from other parameters. Zero divisors throw
 * CustomDivideByZeroException with the offending address, and unknown names throw
 * PlaceholderResolutionException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Hardware.SafetyConfiguration;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    /// <summary>
    /// Apart from the constructor, GetResolvedValue is the only non-private member; every other
    /// method is a helper reached from its switch.
    /// </summary>
    internal class TimebasePlaceholderValueProvider : PlaceholderValueProvider
    {
        /// <summary>
        /// Serves two roles: it is the divisor applied before normalization, and it is the base of
        /// the power of ten in calculateNormValues. Changing it changes both the scaling and the
        /// rounding grid.
        /// </summary>
        private const double MaxSize = 10;

        /// <summary>
        /// Toolbase supplies number creation, address creation and device access.
        /// SafetyParameterValueStorage is used only in getMinValue, for bit reads.
        /// </summary>
        internal TimebasePlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;

        }

        /// <summary>
        /// Checks whether the parameter is available in the safety device
        /// </summary>
        /// <param name="parameter">Parameter address</param>
        /// <returns>True if available, False if not</returns>
        private bool IsParameterAvailable(IIndexAddress parameter)
        {
            // Called only for parameter 10362/1. When the device lacks that parameter, the
            // position helpers take the 65536-constant branch without reading it.
            return Toolbase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }
        
        /// <summary>
        /// Maps each supported placeholder to its normalized timebase string. Fixed constants go
        /// straight through GettbValueHavingOnePar. Parameter-based cases use the parameter times
        /// 1.1 or 1.15, or a fallback when it is zero. Cases that need more logic are delegated to
        /// dedicated helpers.
        /// </summary>
        internal override string GetResolvedValue(string placeholder)
        {
            switch(placeholder)
            {
                // A constant of 500 becomes 50 after division by MaxSize, which rounds to the 50
                // step and returns a value of 50,000,000.
                case "tb_STO":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(500));
                case "tb_SS1":
                    // Reads 10388/1. A value of 200 gives 220, then 22 after division, which
                    // rounds up to 50. A value of 0 falls back to 500.
                    var tb11 = ReadParamValueInDoubleNumberFormat(10388, 1);
                    return GettbValueHavingOnePar(tb11.IsEqualTo(0) ? Toolbase.CreateNumber(500) : tb11.Mul(1.1));
                case "tb_SSE":
                    return GettbSSEValue();
                case "tb_SS2":
                    var tb12 = ReadParamValueInDoubleNumberFormat(10388, 1);
                    return GettbValueHavingOnePar(tb12.IsEqualTo(0) ? Toolbase.CreateNumber(500) : tb12.Mul(1.1));
                case "tb_SOS":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(500));
                case "tb_SLS1_pos_dec":
                    var tb13 = ReadParamValueInDoubleNumberFormat(10435, 1);
                    return GettbValueHavingOnePar(tb13.IsEqualTo(0) ? Toolbase.CreateNumber(500) : tb13.Mul(1.1));
                case "tb_SLS2_pos_dec":
                    var tb14 = ReadParamValueInDoubleNumberFormat(10435, 2);
                    return GettbValueHavingOnePar(tb14.IsEqualTo(0) ? Toolbase.CreateNumber(500) : tb14.Mul(1.1));
                case "tb_SLS1_pos_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLS2_pos_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLS1_neg_dec":
                    return GettbSLS1NegDecValue();
                case "tb_SLS2_neg_dec":
                    return GettbSLS2NegDecValue();
                case "tb_SLS1_neg_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(10000));
                case "tb_SLS2_neg_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(10000));
                case "tb_SLS3_pos_dec":
                    var tb15 = ReadParamValueInDoubleNumberFormat(10435, 3);
                    return GettbValueHavingOnePar(tb15.IsEqualTo(0) ? Toolbase.CreateNumber(500) : tb15.Mul(1.1));
                case "tb_SLS4_pos_dec":
                    var tb16 = ReadParamValueInDoubleNumberFormat(10435, 4);
                    return GettbValueHavingOnePar(tb16.IsEqualTo(0) ? Toolbase.CreateNumber(500) : tb16.Mul(1.1));
                case "tb_SLS3_pos_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLS4_pos_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLS3_neg_dec":
                    return GettbSLS3NegDecValue();
                case "tb_SLS4_neg_dec":
                    return GettbSLS4NegDecValue();
                case "tb_SLS3_neg_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(10000));
                case "tb_SLS4_neg_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(10000));
                case "tb_AIS":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(20000));
                case "tb_SSM":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(10000));
                case "tb_SMS_pos":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(10000));
                case "tb_SMS_neg":
                    return GettbSMSNegDecValue();
                case "tb_SLI_standard_op":
                    return GetSLIStandardOPValue();
                case "tb_SLI_special_op":
                    return GetSLISpecialOPValue();
                case "tb_SDI_pos_dec":
                    return GettbSDIPosDecValue();
                case "tb_SDI_pos_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SDI_neg_dec":
                    return GettbSDINegDecValue();
                case "tb_SDI_neg_acc":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SCA1":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(20000));
                case "tb_SCA2":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(20000));
                case "tb_SCA3":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(20000));
                case "tb_SCA4":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(20000));
                case "tb_SLP1_pos":
                    return GettbSLP1posValue();
                case "tb_SLP1_neg":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLP2_pos":
                    return GettbSLP2posValue();
                case "tb_SLP2_neg":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLP3_pos":
                    return GettbSLP3posValue();
                case "tb_SLP3_neg":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SLP4_pos":
                    return GettbSLP4posValue();
                case "tb_SLP4_neg":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_OMS":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_RMS":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SHom_pos_shp":
                    var tb18 = ReadParamValueInDoubleNumberFormat(10370, 2);
                    // The zero fallback calls GettbInterimValue2 directly, skipping the division
                    // by MaxSize. So 500 normalizes to the 500 step (500,000,000), not the 50 step
                    // that GettbValueHavingOnePar(500) yields.
                    return !tb18.IsEqualTo(0) ? GettbValueHavingOnePar(tb18.Mul(1.1)) : GettbInterimValue2(Toolbase.CreateNumber(500d));
                case "tb_SHom_pos_mh":
                    return GettbShomposValue();
                case "tb_SHom_neg":
                    var tb19 = ReadParamValueInDoubleNumberFormat(10370, 2);
                    // Reads the same parameter as tb_SHom_pos_shp but uses a factor of 1.15
                    // instead of 1.1. The undivided 500 fallback is the same.
                    return !tb19.IsEqualTo(0)? GettbValueHavingOnePar(tb19.Mul(1.15)) : GettbInterimValue2(Toolbase.CreateNumber(500d));
                case "tb_PDSS_pos":
                    return GettbPDSSposValue();
                case "tb_PDSS_neg":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                case "tb_SBC_app":
                    var v1 = ReadParamValueInDoubleNumberFormat(10470, 2);
                    var v2 = ReadParamValueInDoubleNumberFormat(10470, 3);
                    // Only v1 decides between the computed value and the fallback; a nonzero v2 is
                    // ignored when v1 is zero. Otherwise the larger of the two is scaled: v1 = 100
                    // and v2 = 300 gives 345, then 34.5, which rounds up to 50.
                    return !v1.IsEqualTo(0) ? GettbValueHavingOnePar((v1.IsGreaterThan(v2) ? v1 : v2).Mul(1.15)) : GettbInterimValue2(Toolbase.CreateNumber(500d));
                case "tb_SBC_rel":
                    var tb21 = ReadParamValueInDoubleNumberFormat(10470, 4);
                    return !tb21.IsEqualTo(0) ? GettbValueHavingOnePar(tb21.Mul(1.15)) : GettbInterimValue2(Toolbase.CreateNumber(500d));
                case "tb_2_encoder_system":
                    return GettbValueHavingOnePar(Toolbase.CreateNumber(5000));
                default:
                    // Names are matched case-sensitively and exactly. Any name not listed here is
                    // rejected rather than given a default.
                    throw new PlaceholderResolutionException("Invalid Placeholder", placeholder);
            }
            
        }

        /// <summary>
        /// Divides by MaxSize before normalizing. For example, 5000 becomes 500, which returns
        /// 500,000,000.
        /// </summary>
        private string GettbValueHavingOnePar(INumber param1)
        {
            var interimValue1 = getDivideByMaxSizeValue(param1);
            return GettbInterimValue2(interimValue1);
        }
        /// <summary>
        /// When 10362/1 exists and reads 0, or does not exist, the fixed 65536 divisor is used. A
        /// nonzero value switches to the load-encoder resolution from
        /// GetResolutionLoadEncoderIncrVal. The SLP2 to SLP4 and PDSS versions repeat this gate
        /// exactly.
        /// </summary>
        private string GettbSLP1posValue()
        {
            IIndexAddress safetyMonitoringConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10362,1);
            if (IsParameterAvailable(safetyMonitoringConfigurationAddress))
            {
                return ReadParamValueInDoubleNumberFormat(10362, 1).IsEqualTo(0) ?
                    GettbSLP1posValue(true) : GettbSLP1posValue(false);

            }
            return GettbSLP1posValue(true);
        }
        private string GettbSLP2posValue()
        {
            IIndexAddress safetyMonitoringConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10362,1);
            if (IsParameterAvailable(safetyMonitoringConfigurationAddress))
            {
                return ReadParamValueInDoubleNumberFormat(10362, 1).IsEqualTo(0) ?
                    GettbSLP2posValue(true) : GettbSLP2posValue(false);

            }
            return GettbSLP2posValue(true);
        }
        private string GettbSLP3posValue()
        {
            IIndexAddress safetyMonitoringConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10362,1);
            if (IsParameterAvailable(safetyMonitoringConfigurationAddress))
            {
                return ReadParamValueInDoubleNumberFormat(10362, 1).IsEqualTo(0) ?
                    GettbSLP3posValue(true) : GettbSLP3posValue(false);

            }
            return GettbSLP3posValue(true);
        }
        private string GettbSLP4posValue()
        {
            IIndexAddress safetyMonitoringConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10362,1);
            if (IsParameterAvailable(safetyMonitoringConfigurationAddress))
            {
                return ReadParamValueInDoubleNumberFormat(10362, 1).IsEqualTo(0) ?
                    GettbSLP4posValue(true) : GettbSLP4posValue(false);

            }
            return GettbSLP4posValue(true);
        }
        private string GettbPDSSposValue()
        {
            IIndexAddress safetyMonitoringConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10362,1);
            if (IsParameterAvailable(safetyMonitoringConfigurationAddress))
            {
                return ReadParamValueInDoubleNumberFormat(10362, 1).IsEqualTo(0) ?
                    GettbPDSSposValue(true) : GettbPDSSposValue(false);

            }
            return GettbPDSSposValue(true);
        }
        /// <summary>
        /// Uses the same 10362/1 gate as the SLP helpers, but picks between GetShomPosY14Value
        /// (65536 divisor) and GetShomPosY23Value (encoder resolution).
        /// </summary>
        private string GettbShomposValue()
        {
            IIndexAddress safetyMonitoringConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10362,1);
            if (IsParameterAvailable(safetyMonitoringConfigurationAddress))
            {
                return ReadParamValueInDoubleNumberFormat(10362, 1).IsEqualTo(0) ? 
                    GetShomPosY14Value() : GetShomPosY23Value();

            }
            return GetShomPosY14Value();
        }

        /// <summary>
        /// Computes 10364/1 divided by the selected denominator, times 60000 times 8, divided by
        /// 65536, then divides by MaxSize and normalizes. With 10364/1 = 32767 and the default
        /// denominator 32767, this gives 480000 / 65536 ≈ 7.32, then 0.732, which rounds up to 1
        /// and returns 1,000,000.
        /// </summary>
        private string GetShomPosY14Value()
        {
            var tb = ReadParamValueInDoubleNumberFormat(10364, 1);
            // A zero 10364/1 aborts the whole resolution, even though it is the numerator here.
            if (tb.IsEqualTo(0))
                throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10364, 1));
            var denominator = GetDenominatorValueForShomPos();
            var interimValue = tb.Div(denominator).Mul(60000).Mul(8).Div(65536);
            return GettbValueHavingOnePar(interimValue);
        }

        /// <summary>
        /// Same formula as GetShomPosY14Value, except the final division uses the load-encoder
        /// resolution instead of 65536.
        /// </summary>
        private string GetShomPosY23Value()
        {
            var param1 = ReadParamValueInDoubleNumberFormat(10364, 1);
            if (param1.IsEqualTo(0))
                throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10364, 1));
            var denominator = GetDenominatorValueForShomPos();
            var interimValue1 = param1.Div(denominator).Mul(60000).Mul(8);
            var resolutionLoadEncoderIncrVal = GetResolutionLoadEncoderIncrVal();
            return GettbValueHavingOnePar(interimValue1.Div(resolutionLoadEncoderIncrVal));


        }

        /// <summary>
        /// Selects the divisor from 10370/3. Values 3, 4, 5 and 6 choose 10434 subindex 1, 2, 3 and
        /// 4, and a zero in the chosen parameter throws. Any other value, including 0, gives the
        /// constant 32767.
        /// </summary>
        private INumber GetDenominatorValueForShomPos()
        {
            var tb = ReadParamValueInDoubleNumberFormat(10370, 3);
            if (tb.IsEqualTo(3))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 1);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 1));
                return tb2;
            }
            else if (tb.IsEqualTo(4))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 2);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2));
                return tb2;
            }
            else if (tb.IsEqualTo(5))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 3);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3));
                return tb2;
            }
            else if (tb.IsEqualTo(6))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 4);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4));
                return tb2;
            }
            else
                return Toolbase.CreateNumber(32767d);
        }

        /// <summary>
        /// All four SLP variants share 11265/4 as the divisor. They differ only in the subindex
        /// used for 10451 and 10450.
        /// </summary>
        private string GettbSLP2posValue(bool use65536constant)
        {
            var param1 = ReadParamValueInDoubleNumberFormat(10451, 2);
            var param2 = ReadParamValueInDoubleNumberFormat(10450, 2);
            var param3 = ReadParamValueInDoubleNumberFormat(11265, 4);
            return GetInterim1Value(param1, param2, param3,use65536constant);
        }

        private string GettbSLP3posValue(bool use65536constant)
        {
            var param1 = ReadParamValueInDoubleNumberFormat(10451, 3);
            var param2 = ReadParamValueInDoubleNumberFormat(10450, 3);
            var param3 = ReadParamValueInDoubleNumberFormat(11265, 4);
            return GetInterim1Value(param1, param2, param3,use65536constant);
        }

        private string GettbSLP4posValue(bool use65536constant)
        {
            var param1 = ReadParamValueInDoubleNumberFormat(10451, 4);
            var param2 = ReadParamValueInDoubleNumberFormat(10450, 4);
            var param3 = ReadParamValueInDoubleNumberFormat(11265, 4);
            return GetInterim1Value(param1, param2, param3,use65536constant);
        }

        /// <summary>
        /// Reads subindices 3, 2 and 8 of 10462, in that order, as the minuend, subtrahend and
        /// divisor for GetInterim1ValueForPDSS.
        /// </summary>
        private string GettbPDSSposValue(bool use65536constant)
        {
            var param1 = ReadParamValueInDoubleNumberFormat(10462, 3);
            var param2 = ReadParamValueInDoubleNumberFormat(10462, 2);
            var param3 = ReadParamValueInDoubleNumberFormat(10462, 8);
            return GetInterim1ValueForPDSS(param1, param2, param3,use65536constant);
        }

        /// <summary>
        /// Identical to GetInterim1Value except for the factor of 2 instead of 4. The same inputs
        /// therefore give half the interim value before rounding.
        /// </summary>
        private string GetInterim1ValueForPDSS(INumber param1, INumber param2, INumber param3, bool use65536constant)
        {
            // If the first value is not greater than the second, or the divisor is zero, the
            // undivided 500 fallback is used. This also covers a negative difference.
            if (param1.IsLessOrEqualThan(param2) || param3.IsEqualTo(0))
            {
                return GettbInterimValue2(Toolbase.CreateNumber(500d));
            }
            INumber interimValue1 = null;
            if (use65536constant)
            {
                interimValue1 = (param1.Sub(param2)).Div(param3).Mul(60000).Mul(2).Div(65536).Div(MaxSize);
            }
            else
            {
                var interimValue2 = GetResolutionLoadEncoderIncrVal();
                interimValue1 = (param1.Sub(param2)).Div(param3).Mul(60000).Mul(2).Div(interimValue2).Div(MaxSize);
            }
            return GettbInterimValue2(interimValue1);

        }

        /// <summary>
        /// Computes (param1 - param2) / param3 × 60000 × 4 / divisor / MaxSize, then normalizes
        /// directly, since MaxSize is already applied. For example, 1000, 0, 1 with the 65536
        /// divisor gives 240,000,000 / 65536 ≈ 3662.1, then 366.2, which rounds up to 500 and
        /// returns 500,000,000.
        /// </summary>
        private string GetInterim1Value(INumber param1, INumber param2, INumber param3, bool use65536constant)
        {
            // Guards the subtraction and the division by param3. The fallback 500 is not divided
            // by MaxSize, unlike the computed branch.
            if (param1.IsLessOrEqualThan(param2) || param3.IsEqualTo(0))
            {
                return GettbInterimValue2(Toolbase.CreateNumber(500d));
            }
            INumber interimValue1 = null;
            if(use65536constant)
            {
                interimValue1 = (param1.Sub(param2)).Div(param3).Mul(60000).Mul(4).Div(65536).Div(MaxSize);
            }
            else
            {
                var interimValue2 = GetResolutionLoadEncoderIncrVal();
                interimValue1 = (param1.Sub(param2)).Div(param3).Mul(60000).Mul(4).Div(interimValue2).Div(MaxSize);
            }
            return GettbInterimValue2(interimValue1);

        }

        private string GettbSLP1posValue(bool use65536constant)
        {
            var param1 = ReadParamValueInDoubleNumberFormat(10451, 1);
            var param2 = ReadParamValueInDoubleNumberFormat(10450, 1);
            var param3 = ReadParamValueInDoubleNumberFormat(11265, 4);
            return GetInterim1Value(param1, param2, param3,use65536constant);
        }

        /// <summary>
        /// Computes 24719/1 / ((10362/3 / 10362/4) × (10362/8 / 10362/9)). For example, 4096 with
        /// ratios 2/1 and 1/1 gives 2048. None of these divisors are checked for zero here.
        /// </summary>
        private INumber GetResolutionLoadEncoderIncrVal()
        {
            var param1 = ReadParamValueInDoubleNumberFormat(24719, 1);
            var param2 = ReadParamValueInDoubleNumberFormat(10362, 3);
            var param3 = ReadParamValueInDoubleNumberFormat(10362, 4);
            var param4 = ReadParamValueInDoubleNumberFormat(10362, 8);
            var param5 = ReadParamValueInDoubleNumberFormat(10362, 9);
            var tb1 = param2.Div(param3);
            var tb2 = param4.Div(param5);
            var tb3 = tb1.Mul(tb2);
            return param1.Div(tb3);
        }

        /// <summary>
        /// Falls back to 500 when either 10403/1 or 10388/1 is zero. Otherwise it uses 10388/1 ×
        /// 1.1. Either way the value is divided by MaxSize before normalizing.
        /// </summary>
        private string GettbSSEValue()
        {
            var tb1 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb2 = Toolbase.CreateNumber(500);
            var interimValue1 = (ReadParamValueInDoubleNumberFormat(10403, 1).IsEqualTo(0) || tb1.IsEqualTo(0)) ? getDivideByMaxSizeValue(tb2) : getDivideByMaxSizeValue(tb1.Mul(1.1));
            return GettbInterimValue2(interimValue1);
        }

        /// <summary>
        /// Like the 1.1 cases in the switch, but with a fallback of 2000 instead of 500. A zero
        /// 10426/2 gives 200, which rounds to the 200 step.
        /// </summary>
        private string GettbSDIPosDecValue()
        {
            var tb1 = ReadParamValueInDoubleNumberFormat(10426, 2);
            var tb2 = Toolbase.CreateNumber(2000);
            var interimValue1 = tb1.IsEqualTo(0) ? getDivideByMaxSizeValue(tb2) : getDivideByMaxSizeValue(tb1.Mul(1.1));
            return GettbInterimValue2(interimValue1);
        }
        /// <summary>
        /// Computes 10442/3 divided by the divisor from getDivideValue, times 60000, divided by
        /// 65536, then applies MaxSize and normalization. A zero 10442/3 aborts before the divisor
        /// is read.
        /// </summary>
        private string GetSLISpecialOPValue()
        {
            var tb1 = ReadParamValueInDoubleNumberFormat(10442, 3);
            if (tb1.IsEqualTo(0))
                throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10442, 3));
            var divideByValue = getDivideValue();
            return GettbValueHavingOnePar(tb1.Div(divideByValue).Mul(60000).Div(65536));
        }

        /// <summary>
        /// Uses the same mapping as GetDenominatorValueForShomPos, but the selector is 10409/2. A
        /// selector of 11 adds 11265/4 as a source, and any unmatched selector gives 32767.
        /// </summary>
        private INumber getDivideValue()
        {
            var tb = ReadParamValueInDoubleNumberFormat(10409, 2);
            if (tb.IsEqualTo(3))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 1);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 1));
                return tb2;
            }
            else if (tb.IsEqualTo(4))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 2);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2));
                return tb2;
            }
            else if (tb.IsEqualTo(5))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 3);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3));
                return tb2;
            }
            else if (tb.IsEqualTo(6))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(10434, 4);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4));
                return tb2;
            }
            else if (tb.IsEqualTo(11))
            {
                var tb2 = ReadParamValueInDoubleNumberFormat(11265, 4);
                if (tb2.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4));
                return tb2;
            }
            else
                return Toolbase.CreateNumber(32767d);
        }
        /// <summary>
        /// Unlike the special variant, the divisor here is the smallest of four candidates from
        /// getMinValue, not a single parameter chosen by a selector.
        /// </summary>
        private string GetSLIStandardOPValue()
        {
            var tb1 = ReadParamValueInDoubleNumberFormat(10442, 1);
            if (tb1.IsEqualTo(0))
                throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10442, 1));
            var divideByValue = Toolbase.CreateNumber(getMinValue());
            var interimValue = tb1.Div(divideByValue).Mul(60000.0).Div(65536.0);
            return GettbValueHavingOnePar(interimValue);
        }

        /// <summary>
        /// Bits 4 to 7 of 10352/1 correspond, in order, to 10434 subindices 1 to 4. A set bit uses
        /// that parameter, and a clear bit uses 11265/4. For example, only bit 4 set with 10434/1 =
        /// 50 and 11265/4 = 1000 gives a minimum of 50.
        /// </summary>
        private double getMinValue()
        {
            var resultValues = new List<double>();
            var encoderConfigurationAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10352, 1);
            var param1 = SafetyParameterValueStorage.ReadBitValue(encoderConfigurationAddress, 4).IsEqualTo(1);
            var magnetPitchPolePairsAddress = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 1);
            var interimValue1 = GetValueForMinCalculation(param1, magnetPitchPolePairsAddress);
            resultValues.Add(interimValue1);
            var param2 = SafetyParameterValueStorage.ReadBitValue(encoderConfigurationAddress, 5).IsEqualTo(1);
            var param3Address = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
            var interimValue2 = GetValueForMinCalculation(param2, param3Address);
            resultValues.Add(interimValue2);
            var param4 = SafetyParameterValueStorage.ReadBitValue(encoderConfigurationAddress, 6).IsEqualTo(1);
            var param5Address = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
            var interimValue3 = GetValueForMinCalculation(param4, param5Address);
            resultValues.Add(interimValue3);
            var param6 = SafetyParameterValueStorage.ReadBitValue(encoderConfigurationAddress, 7).IsEqualTo(1);
            var param7Address = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);
            var interimValue4 = GetValueForMinCalculation(param6, param7Address);
            resultValues.Add(interimValue4);
            // The list always holds exactly four entries, so Min never sees an empty sequence. Any
            // zero candidate has already thrown.
            return resultValues.Min();
        }

        /// <summary>
        /// Returns the parameter at the given address when the bit is set, or 11265/4 when it is
        /// not. Both paths throw on zero, so the returned value is never zero.
        /// </summary>
        private double GetValueForMinCalculation(bool parmeterBitValue, IAddress parameterForTrueScenario)
        {
            if(parmeterBitValue == true)
            {
                // Every caller passes an address built as IIndexAddress. The cast recovers Index
                // and SubIndex for the read.
                var param1 = parameterForTrueScenario as IIndexAddress;
                var tb = ReadParamValueInDoubleNumberFormat(param1.Index, param1.SubIndex);
                if (tb.IsEqualTo(0))
                    throw new CustomDivideByZeroException("", null, parameterForTrueScenario);
                return tb.ToDouble();
            }
            var param2 = ReadParamValueInDoubleNumberFormat(11265, 4);
            if (param2.IsEqualTo(0))
                throw new CustomDivideByZeroException("", null, Toolbase.ModelFactory.CreateAddress<IIndexAddress>(11265, 4));
            return param2.ToDouble();

        }

        /// <summary>
        /// Rebuilds the number from its double value through Toolbase.CreateNumber before dividing.
        /// The result is the input divided by 10.
        /// </summary>
        private INumber getDivideByMaxSizeValue(INumber param1)
        {
            param1 = Toolbase.CreateNumber(param1.ToDouble());
            return param1.Div(MaxSize);
        }

        /// <summary>
        /// For values of 1000 or more, the value is divided by 1000 before the decade is computed.
        /// This switches from milliseconds to seconds, so 2000 becomes 2 with a decade of 0.
        /// </summary>
        private string GettbInterimValue2(INumber interimValue1)
        {
            var interimValue2 = interimValue1.IsGreaterOrEqualThan(1000) ? interimValue1.Div(1000) : interimValue1;
            // Computes the decade exponent. For example, 366.2 gives 2 and 0.732 gives -1.
            var x = (int)Math.Floor(Math.Log10(interimValue2.ToDouble()));


            return calculateNormValues(interimValue1, interimValue2, x);
        }

        /// <summary>
        /// Rounds interimValue2 up to the next value in its decade's 1-2-5 sequence: start,
        /// 2×start, 5×start or 10×start. It then scales the step so both unit branches give
        /// nanoseconds: milliseconds are multiplied by 1,000,000 and seconds by 1,000,000,000.
        /// </summary>
        private string calculateNormValues(INumber interimValue1, INumber interimValue2, int x)
        {
            INumber start = Toolbase.CreateNumber(Math.Pow(MaxSize, x));
            var step1 = start.Mul(2);
            var step2 = start.Mul(5);
            var step3 = start.Mul(10);

            // 2×start is the default, so any value from start (exclusive) up to 2×start maps to
            // it. Only a value exactly equal to start keeps start, so 1.5 gives 2 and 1 gives 1.
            var normValue = step1;
            // The comparisons are strict, so a value exactly on a step keeps that step: 50 stays
            // 50 rather than rising to 100.
            if (interimValue2.IsGreaterThan(step2))
            {
                normValue = step3;
            }
            else if (interimValue2.IsGreaterThan(step1))
                normValue = step2;
            else if(interimValue2.IsEqualTo(start))
                normValue = start;
            
            // The unit is chosen from interimValue1, before the division by 1000. This matches the
            // test in GettbInterimValue2, so 1000 becomes 1 s, which is 1,000,000,000.
            var unit = interimValue1.IsGreaterOrEqualThan(1000) ? "s" : "ms";
            var factor = unit.Equals("ms") ? normValue.Mul(1000000) : normValue.Mul(1000000000);
            return factor.ToString();
        }

        /// <summary>
        /// Sums two terms. The first is 10435/1 × 1.1, or 500 when that is zero. The second is
        /// 10388/1 × 1.1 when 10437/1 is positive, otherwise 10435/1 × 1.1 again. For example, 200,
        /// 300 and 1 give 220 + 330 = 550, then 55, which rounds up to 100. SLS2 to SLS4 change
        /// only the subindex of 10435 and 10437.
        /// </summary>
        private string GettbSLS1NegDecValue()
        {
            var tb11 = ReadParamValueInDoubleNumberFormat(10435, 1);
            var tb12 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb13 = ReadParamValueInDoubleNumberFormat(10437, 1);
            var param1 = Toolbase.CreateNumber(500);
            return GettbValueHavingOnePar((tb11.IsEqualTo(0) ? param1 : tb11.Mul(1.1)).Add(tb13.IsGreaterThan(0) ? tb12.Mul(1.1) : tb11.Mul(1.1)));
        }

        private string GettbSLS2NegDecValue()
        {
            var tb11 = ReadParamValueInDoubleNumberFormat(10435, 2);
            var tb12 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb13 = ReadParamValueInDoubleNumberFormat(10437, 2);
            var param1 = Toolbase.CreateNumber(500);
            return GettbValueHavingOnePar((tb11.IsEqualTo(0) ? param1 : tb11.Mul(1.1)).Add(tb13.IsGreaterThan(0) ? tb12.Mul(1.1) : tb11.Mul(1.1)));
        }

        private string GettbSLS3NegDecValue()
        {
            var tb11 = ReadParamValueInDoubleNumberFormat(10435, 3);
            var tb12 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb13 = ReadParamValueInDoubleNumberFormat(10437, 3);
            var param1 = Toolbase.CreateNumber(500);
            return GettbValueHavingOnePar((tb11.IsEqualTo(0) ? param1 : tb11.Mul(1.1)).Add(tb13.IsGreaterThan(0) ? tb12.Mul(1.1) : tb11.Mul(1.1)));
        }

        private string GettbSLS4NegDecValue()
        {
            var tb11 = ReadParamValueInDoubleNumberFormat(10435, 4);
            var tb12 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb13 = ReadParamValueInDoubleNumberFormat(10437, 4);
            var param1 = Toolbase.CreateNumber(500);
            return GettbValueHavingOnePar((tb11.IsEqualTo(0) ? param1 : tb11.Mul(1.1)).Add(tb13.IsGreaterThan(0) ? tb12.Mul(1.1) : tb11.Mul(1.1)));
        }

        /// <summary>
        /// A positive 10416/2 gives 10000 plus the raw 10388/1, without the 1.1 factor. Otherwise
        /// the result is 20000, which becomes 2000 and normalizes to 2 s.
        /// </summary>
        private string GettbSMSNegDecValue()
        {
            var param1 = Toolbase.CreateNumber(10000);
            var tb11 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb12 = ReadParamValueInDoubleNumberFormat(10416, 2);
            return GettbValueHavingOnePar(tb12.IsGreaterThan(0) ? param1.Add(tb11) : param1.Mul(2));
        }

        /// <summary>
        /// Follows the SLS negative-deceleration formula, using 10426/2 as the base, 10426/4 as the
        /// switch, and a fallback of 2000. When 10426/2 is zero and 10426/4 is not positive, the
        /// second term is 0 and the sum stays 2000.
        /// </summary>
        private string GettbSDINegDecValue()
        {
            var tb11 = ReadParamValueInDoubleNumberFormat(10426, 2);
            var tb12 = ReadParamValueInDoubleNumberFormat(10388, 1);
            var tb13 = ReadParamValueInDoubleNumberFormat(10426, 4);
            var param1 = Toolbase.CreateNumber(2000);
            return GettbValueHavingOnePar((tb11.IsEqualTo(0) ? param1 : tb11.Mul(1.1)).Add(tb13.IsGreaterThan(0) ? tb12.Mul(1.1) : tb11.Mul(1.1)));
        }
    }
}
