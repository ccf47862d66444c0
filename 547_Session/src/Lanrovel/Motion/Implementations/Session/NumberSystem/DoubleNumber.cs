using System;
using System.Globalization;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Implementations.Session.NumberSystem
{
    /// <summary>
    /// Being a struct, a default instance holds 0.0, and each INumber use boxes a copy.
    /// </summary>
    internal struct DoubleNumber : INumber
    {
        /// <summary>
        /// Readonly, so no operation changes an instance; every result is a new value.
        /// </summary>
        readonly double value;

        internal DoubleNumber(double value)
        {
            this.value = value;
        }

        public INumber Add(INumber v)
        {
            return new DoubleNumber(value + v.ToDouble());
        }
        public INumber Add(float v)
        {
            return new DoubleNumber(value + v);
        }
        public INumber Add(double v)
        {
            return new DoubleNumber(value + v);
        }
        public INumber Add(int v)
        {
            return new DoubleNumber(value + v);
        }
        /// <summary>
        /// A long is promoted to double, so magnitudes above 2^53 can lose their lowest digits
        /// before the addition.
        /// </summary>
        public INumber Add(long v)
        {
            return new DoubleNumber(value + v);
        }

        public INumber Sub(INumber v)
        {
            return new DoubleNumber(value - v.ToDouble());
        }
        public INumber Sub(float v)
        {
            return new DoubleNumber(value - v);
        }
        public INumber Sub(double v)
        {
            return new DoubleNumber(value - v);
        }
        public INumber Sub(int v)
        {
            return new DoubleNumber(value - v);
        }
        public INumber Sub(long v)
        {
            return new DoubleNumber(value - v);
        }

        public INumber Mul(INumber v)
        {
            return new DoubleNumber(value * v.ToDouble());
        }
        public INumber Mul(float v)
        {
            return new DoubleNumber(value * v);
        }
        public INumber Mul(double v)
        {
            return new DoubleNumber(value * v);
        }
        public INumber Mul(int v)
        {
            return new DoubleNumber(value * v);
        }
        public INumber Mul(long v)
        {
            return new DoubleNumber(value * v);
        }

        /// <summary>
        /// Division is always floating point here, so a zero divisor gives infinity or NaN under
        /// IEEE rules instead of throwing.
        /// </summary>
        public INumber Div(INumber v)
        {
            return new DoubleNumber(value / v.ToDouble());
        }
        public INumber Div(float v)
        {
            return new DoubleNumber(value / v);
        }
        public INumber Div(double v)
        {
            return new DoubleNumber(value / v);
        }
        public INumber Div(int v)
        {
            // Even with an int divisor the stored double makes this floating division, so 7 / 2
            // gives 3.5, not 3.
            return new DoubleNumber(value / v);
        }
        public INumber Div(long v)
        {
            return new DoubleNumber(value / v);
        }

        public bool IsNaN()
        {
            return double.IsNaN(value);
        }

        public double ToDouble()
        {
            return value;
        }
        public float ToSingle()
        {
            return Convert.ToSingle(value);
        }
        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4, and it throws
        /// OverflowException for NaN or values outside the int range.
        /// </summary>
        public int ToInt32()
        {
            return Convert.ToInt32(value);
        }
        public long ToInt64()
        {
            return Convert.ToInt64(value);
        }

        /// <summary>
        /// The format is compared for exact string equality with two table keys; any other string,
        /// null included, goes to double.ToString in the current culture.
        /// </summary>
        public string ToString(string format)
        {
            if (format == StringTable.GetString(33512))
            {
                return ToStringLocationTip(CultureInfo.CurrentCulture);
            }
            if (format == StringTable.GetString(33294))
            {
                return ToStringPhysicalUnit(value, CultureInfo.CurrentCulture);
            }
            return value.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The keys checked here differ from those in the single-argument overload, so a format
        /// string may pick a special path in one overload and not the other.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == StringTable.GetString(33335))
            {
                return ToStringLocationTip(formatProvider);
            }
            if (format == StringTable.GetString(33333))
            {
                return ToStringPhysicalUnit(value, formatProvider);
            }
            return value.ToString(format, formatProvider);
        }

        /// <summary>
        /// No special formats are checked here; the value is always written in the general double
        /// format.
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            return value.ToString(formatProvider);
        }

        /// <summary>
        /// Default text output goes through the significant-digit rounding path.
        /// </summary>
        public override string ToString()
        {
            return ToStringLocationTip(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The decimal exponent f = floor(log10(|value|)) picks a band of three exponents, and each
        /// band divides by its own constant and appends its suffix; for example 45000 gives log10 ≈
        /// 4.65, so f = 4, which takes the 3..5 branch.
        /// </summary>
        static string ToStringPhysicalUnit(double value, IFormatProvider formatProvider)
        {
            // For 0 this is negative infinity and for NaN it is NaN, but l is used only when the
            // magnitude check below passes.
            double l = Math.Log10(Math.Abs(value));
            // Only magnitudes at or above this constant are scaled; the sign stays in value, so
            // negative numbers share the band of their absolute value.
            if (Math.Abs(value) >= NumberConstants.GetDouble(0))
            {
                int f = (int)Math.Floor(l);
                switch (f)
                {
                    case 0:
                    case 1:
                    case 2:
                        return value.ToString(StringTable.GetString(33355), formatProvider);
                    case 3:
                    case 4:
                    case 5:
                        return (value / NumberConstants.GetDouble(1)).ToString(StringTable.GetString(33355), formatProvider) + StringTable.GetString(33393);
                    case 6:
                    case 7:
                    case 8:
                        return (value / NumberConstants.GetDouble(2)).ToString(StringTable.GetString(33355), formatProvider) + StringTable.GetString(33382);
                    case 9:
                    case 10:
                    case 11:
                        return (value / NumberConstants.GetDouble(3)).ToString(StringTable.GetString(33355), formatProvider) + StringTable.GetString(33380);
                    case 12:
                    case 13:
                    case 14:
                        return (value / NumberConstants.GetDouble(4)).ToString(StringTable.GetString(33355), formatProvider) + StringTable.GetString(33378);
                    // Exponents outside 0..14 land here, including negative ones if the threshold
                    // admits magnitudes below 1.
                    default:
                        // Divides by the constant base raised to the full exponent f, then builds
                        // the suffix from f minus a constant offset.
                        return (value / Math.Pow(NumberConstants.GetDouble(5), f)).ToString(StringTable.GetString(33355), formatProvider) + StringTable.GetString(33376) + (f - NumberConstants.GetInt32(3)).ToString() + StringTable.GetString(33378);
                }
            }
            // An exact match with this constant is written in the general format, not the fixed
            // one.
            if (value == NumberConstants.GetDouble(6))
            {
                return value.ToString(formatProvider);
            }
            return value.ToString(StringTable.GetString(33355), formatProvider);
        }

        /// <summary>
        /// Decimal places come from the digit budget in
        /// Factory.SignificantDecimalDigitsMaximumCount minus the floored logarithm of the
        /// magnitude. Above a bound the value is rounded to that many places and given an explicit
        /// format; below a different bound it is rounded to a power of the base.
        /// </summary>
        private string ToStringLocationTip(IFormatProvider formatProvider)
        {
            INumber absValue = NumberHelper.Abs(NumberHelper.Normalize(this));
            // A magnitude equal to the special-cased constant skips the logarithm and uses a fixed
            // exponent instead; the result is negated and then the digit budget is added.
            INumber decimalPlace = NumberHelper.Negate(absValue.IsEqualTo(NumberConstants.GetInt32(1)) ? Factory.CreateNumber(NumberConstants.GetInt32(1)) : NumberHelper.Floor(NumberHelper.Log(absValue, NumberConstants.GetInt32(4)))).Add(Factory.SignificantDecimalDigitsMaximumCount);
            double roundedValue = value;
            string format = StringTable.GetString(33391);
            if (decimalPlace.IsGreaterThan(NumberConstants.GetInt32(1)))
            {
                // Rounding can carry the value into the next power, so the exponent is worked out
                // again from the rounded magnitude.
                INumber absRounded = NumberHelper.Abs(NumberHelper.Normalize(NumberHelper.Round(this, decimalPlace.ToInt32())));
                // Max keeps the larger place count, so the recomputed exponent never lowers the
                // number of decimals chosen first.
                decimalPlace = NumberHelper.Max(absRounded.IsEqualTo(NumberConstants.GetInt32(1)) ? Factory.CreateNumber(NumberConstants.GetInt32(1)) : NumberHelper.Floor(NumberHelper.Log(absRounded, NumberConstants.GetInt32(4))).Add(NumberConstants.GetInt32(0)), decimalPlace);
                // The place count is written with the invariant culture and left-padded to a fixed
                // width, so the format string does not depend on the current culture.
                format = StringTable.GetString(33387) + decimalPlace.ToInt32().ToString(CultureInfo.InvariantCulture).PadLeft(NumberConstants.GetInt32(5), (char)NumberConstants.GetInt32(6));
            }
            else if (decimalPlace.IsLessThan(NumberConstants.GetInt32(1)))
            {
                // A negative place count means rounding to the left of the point: the value is
                // divided by the base raised to that count, rounded and multiplied back.
                double factor = Math.Pow(NumberConstants.GetDouble(5), -decimalPlace.ToInt32());
                roundedValue = Math.Round(roundedValue / factor) * factor;
            }
            return roundedValue.ToString(format, formatProvider);
        }

        /// <summary>
        /// Exact comparison, so NaN never equals anything, not even another NaN.
        /// </summary>
        public bool IsEqualTo(INumber actual)
        {
            return value == actual.ToDouble();
        }
        /// <summary>
        /// The difference is computed by actual.Sub, so the actual's implementation does the
        /// subtraction; the absolute tolerance makes its sign irrelevant, and the bound is
        /// inclusive.
        /// </summary>
        public bool IsEqualTo(INumber actual, INumber tolerance)
        {
            return NumberHelper.Abs(actual.Sub(this)).IsLessOrEqualThan(NumberHelper.Abs(tolerance));
        }
        public bool IsEqualTo(float actual)
        {
            return value == actual;
        }
        public bool IsEqualTo(double actual)
        {
            return value == actual;
        }
        public bool IsEqualTo(int actual)
        {
            return value == actual;
        }
        public bool IsEqualTo(long actual)
        {
            return value == actual;
        }

        public bool IsGreaterThan(INumber threshold)
        {
            return value > threshold.ToDouble();
        }
        /// <summary>
        /// Passing either of the two shifted thresholds is enough, so with threshold 10 and
        /// tolerance 1 a value of 9.5 returns true.
        /// </summary>
        public bool IsGreaterThan(INumber threshold, INumber tolerance)
        {
            return value > threshold.Add(tolerance).ToDouble() || value > threshold.Sub(tolerance).ToDouble();
        }
        public bool IsGreaterThan(float threshold)
        {
            return value > threshold;
        }
        public bool IsGreaterThan(double threshold)
        {
            return value > threshold;
        }
        public bool IsGreaterThan(int threshold)
        {
            return value > threshold;
        }
        public bool IsGreaterThan(long threshold)
        {
            return value > threshold;
        }

        public bool IsGreaterOrEqualThan(INumber threshold)
        {
            return (value >= threshold.ToDouble()) == true;
        }
        public bool IsGreaterOrEqualThan(INumber threshold, INumber tolerance)
        {
            return value >= threshold.Add(tolerance).ToDouble() || (value >= threshold.Sub(tolerance).ToDouble()) == true;
        }
        public bool IsGreaterOrEqualThan(float threshold)
        {
            return (value >= threshold) == true;
        }
        public bool IsGreaterOrEqualThan(double threshold)
        {
            return (value >= threshold) == true;
        }
        public bool IsGreaterOrEqualThan(int threshold)
        {
            return (value >= threshold) == true;
        }
        public bool IsGreaterOrEqualThan(long threshold)
        {
            return (value >= threshold) == true;
        }

        public bool IsLessThan(INumber threshold)
        {
            return value < threshold.ToDouble();
        }
        /// <summary>
        /// Either shifted threshold is enough, so with threshold 10 and tolerance 1 a value of 10.5
        /// counts as less.
        /// </summary>
        public bool IsLessThan(INumber threshold, INumber tolerance)
        {
            return value < threshold.Add(tolerance).ToDouble() || value < threshold.Sub(tolerance).ToDouble();
        }
        public bool IsLessThan(float threshold)
        {
            return value < threshold;
        }
        public bool IsLessThan(double threshold)
        {
            return value < threshold;
        }
        public bool IsLessThan(int threshold)
        {
            return value < threshold;
        }
        public bool IsLessThan(long threshold)
        {
            return value < threshold;
        }

        public bool IsLessOrEqualThan(INumber threshold)
        {
            return (value <= threshold.ToDouble()) == true;
        }
        public bool IsLessOrEqualThan(INumber threshold, INumber tolerance)
        {
            return value <= threshold.Add(tolerance).ToDouble() || (value <= threshold.Sub(tolerance).ToDouble()) == true;
        }
        public bool IsLessOrEqualThan(float threshold)
        {
            return (value <= threshold) == true;
        }
        public bool IsLessOrEqualThan(double threshold)
        {
            return (value <= threshold) == true;
        }
        public bool IsLessOrEqualThan(int threshold)
        {
            return (value <= threshold) == true;
        }
        public bool IsLessOrEqualThan(long threshold)
        {
            return (value <= threshold) == true;
        }

        /// <summary>
        /// Static, so every DoubleNumber, default instances included, returns the same set from
        /// Factory.
        /// </summary>
        static readonly DoubleNumberSet numberSet = new DoubleNumberSet();
        public INumberSet Factory
        {
            get { return numberSet; }
        }
    }
}
