using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using DorsaVo;
using static System.Math;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents a linear value
    /// </summary>
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterOptionBase" />
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.ILinearValue" />
    internal class LinearValue : ParameterOptionBase, ILinearValue
    {
        private readonly Engineering.ITracing tracing;
        private readonly LXDElement lxdElement;

        /// <summary>
        /// The pow10 denominators
        /// </summary>
        private static readonly List<int> Pow10Denominators = new List<int>
            {
                1,
                10,
                100,
                1000,
                10000,
                100000,
                100000,
                1000000,
                10000000,
                100000000,
                1000000000
            };

        /// <summary>
        /// Gets the numerator.
        /// </summary>
        /// <value>
        /// The numerator.
        /// </value>
        public int Numerator { get; private set; } = 1;

        /// <summary>
        /// Gets the denominator.
        /// </summary>
        /// <value>
        /// The denominator.
        /// </value>
        
       public int Denominator { get; private set; } = 1;


    /// <summary>
    /// Initializes a new instance of the <see cref="LinearValue" /> class.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="lxdElement">The LXD element.</param>
    public LinearValue(IParameter parameter, LXDElement lxdElement)
            : base(parameter)
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
            this.lxdElement = lxdElement;

            this.Initialize();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is crooked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is crooked; otherwise, <c>false</c>.
        /// </value>
        public bool IsCrooked { get; private set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // get factor
            LXDDisplayFactor lxdDisplayFactor = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(this.lxdElement);
            if (lxdDisplayFactor != null)
            {
                this.Numerator = int.Parse(lxdDisplayFactor.Numerator, ParameterBase.LxdFormatProvider);
                this.Denominator = int.Parse(lxdDisplayFactor.Denominator, ParameterBase.LxdFormatProvider);

                // A factor counts as crooked unless it is one over an entry of Pow10Denominators,
                // e.g. 1/100 is plain but 3/10 or 1/7 is crooked.
                this.IsCrooked = 1 != this.Numerator || !Pow10Denominators.Contains(this.Denominator);

                if (lxdDisplayFactor.HasAttribute("Decimals"))
                {
                    this.AfterCommaDigits = lxdDisplayFactor.Decimals;
                }
                else
                {
                    // Decimal places derive from the digit-count difference when both terms are
                    // powers of ten, e.g. 1/1000 gives 4 minus 1 equals 3.
                    var log10Zaehler = System.Math.Log10(this.Numerator);
                    var log10Nenner = System.Math.Log10(this.Denominator);

                    if (!this.IsInt(log10Zaehler) || !this.IsInt(log10Nenner) || this.IsCrooked)
                    {
                        // Factors with no exact decimal step get 15 places.
                        this.AfterCommaDigits = 15;
                    }
                    else
                    {
                        int laenge = this.Numerator.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
                        int laenge2 = this.Denominator.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;

                        this.AfterCommaDigits = laenge2 - laenge;
                    }
                }
            }
            else
            {
                this.AfterCommaDigits = 0;
            }

            // get limits
            LXDLimits lxdLimits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(this.lxdElement);
            if (lxdLimits != null)
            {
                var lowLimit = ParameterBase.Parse(this.Parameter.ValueDataType, lxdLimits.LowLimit, ParameterBase.LxdFormatProvider);
                this.LowLimit = new ParameterValue(this.Parameter, lowLimit, null);

                var highLimit = ParameterBase.Parse(this.Parameter.ValueDataType, lxdLimits.HighLimit, ParameterBase.LxdFormatProvider);
                this.HighLimit = new ParameterValue(this.Parameter, highLimit, null);
            }
            else
            {
                // Without limits the device type range is scaled; for factors other than one the
                // result is pulled back inside the device range.
                if (this.Numerator == 1)
                {
                    this.LowLimit = new ParameterValue(this.Parameter, this.ConvertToValue(ParameterBase.GetMinValue(this.Parameter.ItemDataType)), null);
                    this.HighLimit = new ParameterValue(this.Parameter, this.ConvertToValue(ParameterBase.GetMaxValue(this.Parameter.ItemDataType)), null);
                }
                else
                {
                    double factor = this.Numerator / (double)this.Denominator;
                    double deviceHighLimit = Convert.ToDouble(ParameterBase.GetMaxValue(this.Parameter.ItemDataType));
                    double highLimit = (double)this.ConvertToValue(ParameterBase.GetMaxValue(this.Parameter.ItemDataType));
                    this.HighLimit = new ParameterValue(this.Parameter, this.CalculateValidHighLimit(highLimit, factor, deviceHighLimit), null);

                    double deviceLowLimit = Convert.ToDouble(ParameterBase.GetMinValue(this.Parameter.ItemDataType));
                    double lowLimit = (double)this.ConvertToValue(ParameterBase.GetMinValue(this.Parameter.ItemDataType));
                    this.LowLimit = new ParameterValue(this.Parameter, this.CalculateValidLowLimit(lowLimit, factor, deviceLowLimit), null);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified value is an integer.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if it is an integer; otherwise, <c>false</c>.</returns>
        private bool IsInt(double value)
        {
            // Tolerance absorbs floating error in Log10, e.g. Log10(1000) may not be exactly 3.
            return (System.Math.Abs(value - System.Math.Round(value)) < 0.000001);
        }

        /// <summary>
        /// Converts the specified value to its corresponding device value.
        /// </summary>
        /// <param name="value">The value representation in LXD.</param>
        /// <returns>
        /// The device value.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">Data type for linear value not supported!</exception>
        /// <exception cref="OverflowException">If the converted value is outside the range of the device data type.</exception>
        public override object ConvertToDeviceValue(object value)
        {

            if (this.Numerator == 1 && this.Denominator == 1)
            {
                return value;
            }

            // Numerator and denominator are swapped here to undo the display scaling; the result
            // is rounded to a whole number for integer device types.
            double tmpResult = this.EvaluateDisplayFactor(Convert.ToDouble(value, CultureInfo.InvariantCulture), this.Denominator, this.Numerator);

            switch (this.Parameter.ItemDataType)
            {
                case ItemDataType.Short:
                    // Convert.To* already throws OverflowException when the value exceeds the
                    // target range.
                    checked
                    {
                        return Convert.ToInt16(tmpResult);
                    }
                case ItemDataType.Dint:
                    checked
                    {
                        return Convert.ToInt32(tmpResult);
                    }
                case ItemDataType.Lint:
                    checked
                    {
                        return Convert.ToInt64(tmpResult);
                    }
                case ItemDataType.Ushort:
                    checked
                    {
                        return Convert.ToUInt16(tmpResult);
                    }
                case ItemDataType.Udint:
                    checked
                    {
                        return Convert.ToUInt32(tmpResult);
                    }
                case ItemDataType.Ulint:
                    checked
                    {
                        return Convert.ToUInt64(tmpResult);
                    }
                case ItemDataType.Byte:
                    checked
                    {
                        return Convert.ToByte(tmpResult);
                    }
                case ItemDataType.Sint:
                    checked
                    {
                        return Convert.ToSByte(tmpResult);
                    }
                case ItemDataType.Real:
                    checked
                    {
                        return Convert.ToSingle(tmpResult);
                    }
                case ItemDataType.Lreal:
                    checked
                    {
                        return Convert.ToDouble(tmpResult);
                    }
                default:
                    throw new InvalidOperationException("Data type for linear value not supported!");
            }
        }

        /// <summary>
        /// Converts the specified device value to its corresponding LXD value.
        /// </summary>
        /// <param name="deviceValue">The device value.</param>
        /// <returns>
        /// The LXD value.
        /// </returns>
        public override object ConvertToValue(object deviceValue)
        {
            if (this.Numerator == 1 && this.Denominator == 1)
            {
                return deviceValue;
            }
            // Scaling to display units rounds to AfterCommaDigits, or for crooked factors is
            // nudged toward the limits.
            double result = this.EvaluateDisplayFactor(Convert.ToDouble(deviceValue, CultureInfo.InvariantCulture), this.Numerator, this.Denominator, this.AfterCommaDigits);
            return Convert.ChangeType(result, this.Parameter.ValueDataType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Validates a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// A reason if the value is invalid; otherwise <c>null</c>.
        /// </returns>
        public override string ValidateValue(object value)
        {
            this.tracing.EnterMethod(value);

            string reason = null;

            if (value == null)
            {
                reason = Resources.ValueNotSet;
            }
            else if (value.GetType() != this.Parameter.ValueDataType)
            {
                // The type must match exactly; e.g. an int is rejected for a double parameter.
                reason = Resources.WrongDataType;
            }
            else if (ParameterBase.Compare(value, this.LowLimit.Value) < 0)
            {
                if (string.IsNullOrEmpty(this.Parameter.Unit))
                {
                    reason = $"{Resources.ValueBelowLowLimit} [{this.LowLimit.GetFormattedValueText(NumberFormat.Default)}]";
                }
                else
                {
                    reason = $"{Resources.ValueBelowLowLimit} [{this.LowLimit.GetFormattedValueText(NumberFormat.Default)} {this.Parameter.Unit}]";
                }
            }
            else if (ParameterBase.Compare(value, this.HighLimit.Value) > 0)
            {
                if (string.IsNullOrEmpty(this.Parameter.Unit))
                {
                    reason = $"{Resources.ValueAboveHighLimit} [{this.HighLimit.GetFormattedValueText(NumberFormat.Default)}]";
                }
                else
                {
                    reason = $"{Resources.ValueAboveHighLimit} [{this.HighLimit.GetFormattedValueText(NumberFormat.Default)} {this.Parameter.Unit}]";
                }
            }

            this.tracing.LeaveMethod(reason);
            return reason;
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>
        /// The value as text.
        /// </returns>
        public override string GetValueText(object value, NumberFormat numberFormat)
        {
            if (numberFormat == NumberFormat.Default || numberFormat == NumberFormat.Decimal)
            {
                // Check if value in real format
                if (Parameter.ItemDataType == ItemDataType.Lreal && String.Format(Engineering.CultureSettings.RegionalSettings,"{0}", value).ToUpperInvariant().Contains("E"))
                {
                    try
                    {
                        // Convert value as decimal to avoid scientific notation
                        decimal newValue = Convert.ToDecimal(value);
                        return String.Format(Engineering.CultureSettings.RegionalSettings, "{0}", newValue);
                    }
                    catch (OverflowException)
                    {
                        // If max/min real range is less or greater then decimal format, use default exponential notation
                        return String.Format(Engineering.CultureSettings.RegionalSettings, "{0:E5}", value);
                    }
               }
            }

            // Regular and advanced mode
            if (numberFormat == NumberFormat.Default || numberFormat == NumberFormat.Decimal || numberFormat == NumberFormat.AdvancedDecimal)
            {
                // Crooked factors give inexact doubles, so G17 keeps every significant digit for
                // round-tripping.
                if (this.IsCrooked && value is double)
                {
                    double valueDouble = (double)value;

                    // Normal
                    if (numberFormat != NumberFormat.AdvancedDecimal)
                    {
                        // return the same number for double values in high-precision format
                        return valueDouble.ToString("G17", Engineering.CultureSettings.RegionalSettings);
                    }

                    // Advanced -> enforce same number of digits after comma 
                    else
                    {
                        // calculate the exact same number and display the corresponding number of digits
                        double exp = System.Math.Pow(10, AfterCommaDigits);
                        // Truncation rather than rounding keeps the shown digits from exceeding
                        // the stored value.
                        double truncatedValue  = System.Math.Truncate(valueDouble * exp) / exp;
                        return truncatedValue.ToString("F" + AfterCommaDigits.ToString());
                    }
                }
                else
                {
                    string format = "{0}";

                    if (this.AfterCommaDigits > 0)
                    {
                        format = "{0:0.";
                        for (int i = 0; i < this.AfterCommaDigits; i++)
                        {
                            format += "0";
                        }

                        format += "}";
                    }

                    return string.Format(Engineering.CultureSettings.RegionalSettings, format, value);
                }
            }

            // hex + bin
            return base.GetValueText(value, numberFormat);
        }
        #region ILinearValue Members

        /// <summary>
        /// Gets the low limit.
        /// </summary>
        /// <value>
        /// The low limit.
        /// </value>
        public IParameterValue LowLimit { get; private set; }

        /// <summary>
        /// Gets the high limit.
        /// </summary>
        /// <value>
        /// The high limit.
        /// </value>
        public IParameterValue HighLimit { get; private set; }

        /// <summary>
        /// Gets the after comma digits.
        /// </summary>
        /// <value>
        /// The after comma digits.
        /// </value>
        public int AfterCommaDigits { get; private set; }

        /// <summary>
        /// Compares the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A value indication the result.</returns>
        /// <exception cref="System.NotImplementedException">Always.</exception>
        public int Compare(object value)
        {
            this.tracing.EnterMethod(value);

            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Evaluates the display factor.
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        /// <param name="numeratorValue">The numerator value.</param>
        /// <param name="denominatorValue">The denominator value.</param>
        /// <returns>The evaluated value.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Ausstehend>")]
        private double EvaluateDisplayFactor(double sourceValue, int numeratorValue, int denominatorValue)
        {
            double result = (sourceValue * numeratorValue) / denominatorValue;
            if (this.Parameter.ItemDataType != ItemDataType.Real && this.Parameter.ItemDataType != ItemDataType.Lreal)
            {
                result = Math.Round(result, 0);
            }

            // On overflow to infinity the unscaled input is returned unchanged.
            if (double.IsNegativeInfinity(result) || double.IsPositiveInfinity(result))
            {
                return sourceValue;
            }
            return result;
        }

        /// <summary>
        /// Evaluates the display factor.
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        /// <param name="numeratorValue">The numerator value.</param>
        /// <param name="denominatorValue">The denominator value.</param>
        /// <param name="afterCommaDigits">The after comma digits.</param>
        /// <returns>The evaluated value.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "<Ausstehend>")]
        private double EvaluateDisplayFactor(double sourceValue, int numeratorValue, int denominatorValue, int afterCommaDigits)
        {
            double result = (sourceValue * numeratorValue) / denominatorValue;

            if (double.IsNegativeInfinity(result) || double.IsPositiveInfinity(result))
            {
                return sourceValue;
            }

            result = this.IsCrooked ?
                this.RoundNew(result) :
                this.Round(result, afterCommaDigits);

            return result;
        }

        /// <summary>
        /// Rounds the new.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The rounded value.</returns>
        private double RoundNew(double value)
        {
            double valueTmp = value;

            if (HighLimit != null)
            {
                // At most 100 steps of one unit in the last place each, so a value far beyond the
                // high limit may stay above it.
                for (int roundIterator = 0; (ParameterBase.Compare(valueTmp, HighLimit.Value) > 0) && (roundIterator < 100); ++roundIterator, valueTmp = this.GetSmallerValue(valueTmp))
                {
                }
            }

            if (LowLimit != null)
            {
                int roundIter = 0;
                while ((ParameterBase.Compare(valueTmp, LowLimit.Value) < 0) && (roundIter < 100))
                {
                    ++roundIter;
                    // Below the low limit this also steps downward, so the gap does not close for
                    // positive values.
                    valueTmp = this.GetSmallerValue(valueTmp);
                }
            }
            return valueTmp;
        }

        /// <summary>
        /// Gets the smaller value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The result.</returns>
        private double GetSmallerValue(double value)
        {
            ulong x = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);

            // Subtracting one from the mantissa gives the next lower magnitude; a zero mantissa
            // borrows into the exponent and sign bits.
            ulong sign = x & 0x8000000000000000UL;
            ulong exponent = x & 0x7FF0000000000000UL;
            ulong mantissa = x & 0x000FFFFFFFFFFFFFUL;

            mantissa -= 1;

            return BitConverter.ToDouble(BitConverter.GetBytes(sign + exponent + mantissa), 0);
        }

        /// <summary>
        /// Rounds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="afterCommaDigits">The after comma digits.</param>
        /// <returns>The rounded value.</returns>
        internal double Round(double value, int afterCommaDigits)
        {
            double tmpResult = Math.Round(value, afterCommaDigits);

            double result;
            // Rounding may push a value over a limit; then it is floored or ceiled instead, e.g.
            // 9.996 with limit 9.99 and two places gives 9.99.
            if (HighLimit != null && (ParameterBase.Compare(tmpResult, HighLimit.Value) > 0))
            {
                result = Round(value, afterCommaDigits, true);
            }
            else if (LowLimit != null && (ParameterBase.Compare(tmpResult, LowLimit.Value) < 0))
            {
                result = Round(value, afterCommaDigits, false);
            }
            else
            {
                result = tmpResult;
            }
            return result;
        }

        /// <summary>
        /// Rounds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="afterCommaDigits">The after comma digits.</param>
        /// <param name="floor">if set to <c>true</c>, floor the value; otherwise ceil the value.</param>
        /// <returns>
        /// The rounded value.
        /// </returns>
        private double Round(double value, int afterCommaDigits, bool floor)
        {
            double factor = Math.Pow(10, afterCommaDigits);
            double tmpValue = Math.Floor(value * factor);
            if (!floor)
            {
                // Ceiling here is floor plus one, so an exact value is still raised one step.
                tmpValue++;
            }
            return tmpValue / factor;
        }

        /// <summary>
        /// Calculates the a valid high limit.
        /// </summary>
        /// <param name="highLimit">The high limit.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="deviceHighLimit">The device high limit.</param>
        /// <returns>The high limit.</returns>
        private double CalculateValidHighLimit(double highLimit, double factor, double deviceHighLimit)
        {
            // The display limit is checked against the device range by undoing the factor.
            if ((highLimit / factor) <= deviceHighLimit)
            {
                return highLimit;
            }

            double result = highLimit;

            // Plausibility - also necessary - check for the FDI (HighLimit)
            if (this.IsCrooked)
            {
                while ((result / factor) > deviceHighLimit)
                {
                    result = this.GetSmallerValue(result);
                }
            }
            else
            {
                // calculate separator
                double resultAsDouble = 1;
                // The step is one unit of the last shown decimal, e.g. 0.01 for two places.
                for (int i = 0; i < this.AfterCommaDigits; i++)
                {
                    resultAsDouble /= 10;
                }


                while ((result / factor) > deviceHighLimit)
                {
                    result -= resultAsDouble;
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates the valid low limit.
        /// </summary>
        /// <param name="lowLimit">The low limit.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="deviceLowLimit">The device low limit.</param>
        /// <returns>
        /// The low limit.
        /// </returns>
        private double CalculateValidLowLimit(double lowLimit, double factor, double deviceLowLimit)
        {
            if ((lowLimit / factor) >= deviceLowLimit)
            {
                return lowLimit;
            }

            double result = lowLimit;

            // Plausibility - also necessary - check for the FDI (LowLimit)
            if (this.IsCrooked)
            {
                while ((result / factor) < deviceLowLimit)
                {
                    result = this.GetSmallerValue(result);
                }
            }
            else
            {

                // calculate separator
                double resultAsDouble = 1;
                // The low-limit step stops at five decimals, so for more places it is coarser than
                // one display unit.
                for (int i = 0; i < System.Math.Min(this.AfterCommaDigits, 5); i++)
                {
                    resultAsDouble /= 10;
                }

                while ((result / factor) < deviceLowLimit)
                {
                    result += resultAsDouble;
                }
            }

            return result;
        }
       
    }
}
