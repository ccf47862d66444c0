/*
 * Wraps one float as an immutable INumber value: each arithmetic call returns a new SingleNumber
 * and leaves the receiver unchanged. Operands of other types are brought to float first, INumber
 * through ToSingle and double through Convert.ToSingle, so results carry float precision. Strict
 * comparisons use plain operators, while IsEqualTo and the or-equal forms fall back on a relative
 * nearly-equal test. Formatting adds two custom codes, "A" for output limited by the set's
 * significant digit count and "S" for engineering prefixes. One lazily created SingleNumberSet is
 * shared by every value as its number set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System;
using System.Globalization;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// Represents a number
    /// </summary>
    internal struct SingleNumber : INumber
    {

        #region Member

        /// <summary>
        /// The number
        /// </summary>
        private readonly float _number;

        /// <summary>
        /// The factory
        /// </summary>
        private static SingleNumberSet _factory;

        #endregion Member

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleNumber" /> struct.
        /// </summary>
        /// <param name="number">The number.</param>
        internal SingleNumber(float number)
        {
            _number = number;
        }

        #endregion Constructor

        #region Math

        public INumber Add(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            // Null is rejected first; the other value is narrowed by its own ToSingle, so a
            // double-backed operand loses precision beyond float.
            return new SingleNumber(_number + a.ToSingle());
        }

        public INumber Add(float a)
        {
            return new SingleNumber(_number + a);
        }

        public INumber Add(double a)
        {
            // Convert.ToSingle turns a double outside the float range into infinity instead of
            // throwing.
            return new SingleNumber(_number + Convert.ToSingle(a));
        }

        public INumber Add(int a)
        {
            return new SingleNumber(_number + a);
        }

        public INumber Add(long a)
        {
            // The long is converted to float before adding, so values above 2^24 may not be exact;
            // 16777217 becomes 16777216.
            return new SingleNumber(_number + a);
        }

        public INumber Sub(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return new SingleNumber(_number - a.ToSingle());
        }

        public INumber Sub(float a)
        {
            return new SingleNumber(_number - a);
        }

        public INumber Sub(double a)
        {
            return new SingleNumber(_number - Convert.ToSingle(a));
        }

        public INumber Sub(int a)
        {
            return new SingleNumber(_number - a);
        }

        public INumber Sub(long a)
        {
            return new SingleNumber(_number - a);
        }

        public INumber Mul(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return new SingleNumber(_number * a.ToSingle());
        }

        public INumber Mul(float a)
        {
            return new SingleNumber(_number * a);
        }

        public INumber Mul(double a)
        {
            return new SingleNumber(_number * Convert.ToSingle(a));
        }

        public INumber Mul(int a)
        {
            return new SingleNumber(_number * a);
        }

        public INumber Mul(long a)
        {
            return new SingleNumber(_number * a);
        }

        public INumber Div(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return new SingleNumber(_number / a.ToSingle());
        }

        public INumber Div(float a)
        {
            return new SingleNumber(_number / a);
        }

        public INumber Div(double a)
        {
            return new SingleNumber(_number / Convert.ToSingle(a));
        }

        public INumber Div(int a)
        {
            // The division runs in float, so an int divisor of 0 gives infinity, or NaN when
            // _number is also 0, instead of DivideByZeroException.
            return new SingleNumber(_number / a);
        }

        public INumber Div(long a)
        {
            return new SingleNumber(_number / a);
        }

        #endregion Math

        #region Output

        #region Is...

        public bool IsNaN()
        {
            return float.IsNaN(_number);
        }

        #endregion Is...

        #region As...

        public double ToDouble()
        {
            return Convert.ToDouble(_number);
        }

        public float ToSingle()
        {
            return _number;
        }

        public int ToInt32()
        {
            // Convert.ToInt32 rounds half to even (2.5 gives 2) and throws OverflowException for
            // NaN, infinities and out-of-range values.
            return Convert.ToInt32(_number);
        }

        public long ToInt64()
        {
            return Convert.ToInt64(_number);
        }

        public ulong ToUInt16()
        {
            // Values that round below zero throw OverflowException; the 16-bit result is widened
            // to ulong.
            return Convert.ToUInt16(_number);
        }

        public ulong ToUInt32()
        {
            return Convert.ToUInt32(_number);
        }

        public ulong ToUInt64()
        {
            return Convert.ToUInt64(_number);
        }

        public byte[] GetBytes()
        {
            // Four bytes in the machine's byte order, the layout SingleNumberSet reads back with
            // BitConverter.ToSingle and that ConvertBinary reinterprets.
            return BitConverter.GetBytes(_number);
        }

        #endregion As...

        #region ToString

        public string ToString(string format)
        {
            // "A" and "S" are custom codes handled here; every other format string goes straight
            // to float.ToString.
            if (format == "A")
            {
                return AccurateFormat(CultureInfo.CurrentCulture);
            }
            else if (format == "S")
            {
                return ShortcutFormat(_number, CultureInfo.CurrentCulture);
            }
            else
            {
                return _number.ToString(format, CultureInfo.CurrentCulture);
            }
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == "A")
            {
                return AccurateFormat(formatProvider);
            }
            else if (format == "S")
            {
                return ShortcutFormat(_number, formatProvider);
            }
            else
            {
                return _number.ToString(format, formatProvider);
            }
        }

        public string ToString(IFormatProvider formatProvider)
        {
            // Unlike the parameterless overload, this uses float's default formatting rather than
            // AccurateFormat.
            return _number.ToString(formatProvider);
        }

        public override string ToString()
        {
            return AccurateFormat(CultureInfo.CurrentCulture);
        }

        private static string ShortcutFormat(double d, IFormatProvider formatProvider)
        {
            // The decade of |d| picks a prefix in steps of three: 12345 has floor(log10) 4, so it
            // is divided by 1e3 and printed as "12.345k"; magnitudes from 1 up to below 1000 print
            // unscaled with up to five fraction digits.
            double log10 = Math.Log10(Math.Abs(d));
            string unit;
            double exp;
            if (Math.Abs(d) >= 1)
            {
                switch ((int)Math.Floor(log10))
                {
                    case 0:
                    case 1:
                    case 2:
                        return d.ToString("#.#####", formatProvider);
                    case 3:
                    case 4:
                    case 5:
                        exp = 1e3;
                        unit = "k";
                        break;
                    case 6:
                    case 7:
                    case 8:
                        exp = 1e6;
                        unit = "M";
                        break;
                    case 9:
                    case 10:
                    case 11:
                        exp = 1e9;
                        unit = "G";
                        break;
                    case 12:
                    case 13:
                    case 14:
                        exp = 1e12;
                        unit = "T";
                        break;
                    default:
                        exp = Math.Pow(10, Math.Floor(log10));
                        // From 1e15 on, the value is scaled to one leading digit and the exponent
                        // above 12 is written before the T, so 3e16 becomes "3E+4T".
                        return (d / exp).ToString("#.#####", formatProvider) + "E+" + ((int)Math.Floor(log10) - 12) + "T";
                }
            }
            else if (d != 0)
            {
                // Magnitudes below 1 get no leading zero under "#.#####", so 0.5 prints as ".5";
                // NaN also lands here because it fails the first test but is not equal to 0.
                return d.ToString("#.#####", formatProvider);
            }
            else
            {
                // Zero takes the default format because "#.#####" would print it as an empty
                // string.
                return d.ToString(formatProvider);
            }
            return (d / exp).ToString("#.#####", formatProvider) + unit;
        }

        /// <summary>
        /// Limits output to the set's significant digit count (7 for SingleNumberSet): xMult is 7
        /// minus ceil(log10) of the truncated magnitude, so 123.456 gives 4, 1234567 gives 0 and
        /// 1e9 gives −2, while a magnitude below 1 counts as 0 and gives 7.
        /// </summary>
        private string AccurateFormat(IFormatProvider formatProvider)
        {
            // Determine the exponent
            INumber z = Common.Math.Abs(Common.Math.Truncate((INumber)this));
            // truncated multiple of significant decimal 10^x
            INumber xMult = Common.Math.Neg(z.IsEqualTo(0) ? NumberSet.CreateNumber(0) : Common.Math.Ceiling(Common.Math.Log(z, 10))).Add(NumberSet.SignificantDecimalDigitsMaximumCount);

            // convert value
            float val = _number;
            // Kept when xMult is 0: the integer part uses up every significant digit, so no
            // fraction digits are shown.
            string format = "F00";
            // we can show fraction digits!
            if (xMult.IsGreaterThan(0))
            {
                // The fraction digit count is then capped by a value derived from
                // Common.Math.Mirror and written as a two-digit F code such as "F04".
                INumber zFract = Common.Math.Abs(Common.Math.Truncate(Common.Math.Mirror((INumber)this, xMult.ToInt32())));

                // significant digits x + 1 are now digit block of fract part => use xMust as up to fraction digits
                xMult = Common.Math.Min(zFract.IsEqualTo(0) ? NumberSet.CreateNumber(0) : Common.Math.Ceiling(Common.Math.Log(zFract, 10)).Add(1), xMult);
                // print rounded value
                format = "F" + xMult.ToInt32().ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
            }
            else if (xMult.IsLessThan(0))
            {
                // Surplus integer digits are rounded away: xMult −2 gives m = 100, so 1e9-range
                // values are rounded to a multiple of 100 and printed with F00.
                double m = Math.Pow(10, -xMult.ToInt32());
                val = (float)(Math.Round(val / m) * m);
            }
            return val.ToString(format, formatProvider);
        }

        #endregion ToString

        #endregion Output

        #region Compare

        #region IsEqualTo

        public bool IsEqualTo(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            // Delegates to a's own float overload, so the equality rule of a's type decides rather
            // than this one's.
            return a.IsEqualTo(_number);
        }

        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            if (tolerance == null) { throw new ArgumentNullException(nameof(tolerance)); }
            // The difference is computed by a.Sub in a's type and compared inclusively, so 1.0 and
            // 1.005 are equal with tolerance 0.01.
            return Common.Math.Abs(a.Sub(this)).IsLessOrEqualThan(tolerance);
        }

        public bool IsEqualTo(float a)
        {
            return IsNearlyEqual(_number, a);
        }

        public bool IsEqualTo(double a)
        {
            return IsNearlyEqual(_number, a);
        }

        public bool IsEqualTo(int a)
        {
            return IsNearlyEqual(_number, a);
        }

        public bool IsEqualTo(long a)
        {
            return IsNearlyEqual(_number, a);
        }

        #endregion IsEqualTo

        #region IsGreaterThan

        public bool IsGreaterThan(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return _number > a.ToSingle();
        }

        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            if (tolerance == null) { throw new ArgumentNullException(nameof(tolerance)); }
            // Either bound suffices, so with a positive tolerance this holds whenever _number
            // exceeds a − tolerance; 0.995 counts as greater than 1 with tolerance 0.01.
            return _number > a.Add(tolerance).ToSingle() || _number > a.Sub(tolerance).ToSingle();
        }

        public bool IsGreaterThan(float a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(double a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(int a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(long a)
        {
            return _number > a;
        }

        public bool IsGreaterOrEqualThan(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            // The nearly-equal fallback lets a value a rounding error below a still count as
            // greater or equal.
            return _number >= a.ToSingle() || IsNearlyEqual(_number, a.ToSingle());
        }

        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            if (tolerance == null) { throw new ArgumentNullException(nameof(tolerance)); }
            return _number >= a.Add(tolerance).ToSingle() || _number >= a.Sub(tolerance).ToSingle();
        }

        public bool IsGreaterOrEqualThan(float a)
        {
            return _number >= a || IsNearlyEqual(_number, a);
        }

        public bool IsGreaterOrEqualThan(double a)
        {
            return _number >= a || IsNearlyEqual(_number, a);
        }

        public bool IsGreaterOrEqualThan(int a)
        {
            return _number >= a || IsNearlyEqual(_number, a);
        }

        public bool IsGreaterOrEqualThan(long a)
        {
            return _number >= a || IsNearlyEqual(_number, a);
        }

        #endregion IsGreaterThan

        #region IsLessThan

        public bool IsLessThan(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return _number < a.ToSingle();
        }

        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            if (tolerance == null) { throw new ArgumentNullException(nameof(tolerance)); }
            // Either bound suffices, so with a positive tolerance this holds whenever _number is
            // below a + tolerance.
            return _number < a.Add(tolerance).ToSingle() || _number < a.Sub(tolerance).ToSingle();
        }

        public bool IsLessThan(float a)
        {
            return _number < a;
        }

        public bool IsLessThan(double a)
        {
            return _number < a;
        }

        public bool IsLessThan(int a)
        {
            return _number < a;
        }

        public bool IsLessThan(long a)
        {
            return _number < a;
        }

        public bool IsLessOrEqualThan(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return _number <= a.ToSingle() || IsNearlyEqual(_number, a.ToSingle());
        }

        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            if (tolerance == null) { throw new ArgumentNullException(nameof(tolerance)); }
            return _number <= a.Add(tolerance).ToSingle() || _number <= a.Sub(tolerance).ToSingle();
        }

        public bool IsLessOrEqualThan(float a)
        {
            return _number <= a || IsNearlyEqual(_number, a);
        }

        public bool IsLessOrEqualThan(double a)
        {
            return _number <= a || IsNearlyEqual(_number, a);
        }

        public bool IsLessOrEqualThan(int a)
        {
            return _number <= a || IsNearlyEqual(_number, a);
        }

        public bool IsLessOrEqualThan(long a)
        {
            return _number <= a || IsNearlyEqual(_number, a);
        }

        #endregion IsLessThan

        /// <summary>
        /// The minimum relative error to x86-numbers
        /// </summary>
        private const double MinRelError = 4.7683712978141557E-07;

        /// <summary>Determines whether the specified numbers nearly equals.</summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///   <c>true</c> if the specified numbers nearly equals; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsNearlyEqual(float a, double b)
        {
            // b is a double, so the float a is widened and the difference is taken in double
            // precision.
            double difference = Math.Abs(a - b);
            if (a == b)
            {
                // shortcut, handles infinities - PI.0 = PI.0
                return true;
            }
            // With a zero side the relative ratio would always be 1, so an absolute threshold is
            // used: 0 and 1e-7 match, 0 and 1e-6 do not.
            if (a == 0 || b == 0 || difference < float.MinValue)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return difference < MinRelError;
            }

            // Relative test against the summed magnitudes: 1 and 1.0000001 give about 5e-8, below
            // MinRelError, and match, while 100 and 100.001 give about 5e-6 and do not.
            return difference / (Math.Abs(a) + Math.Abs(b)) < MinRelError;
        }

        /// <summary>Determines whether the specified numbers nearly equals.</summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///   <c>true</c> if the specified numbers nearly equals; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsNearlyEqual(float a, float b)
        {
            // Same rule as the double overload, but the difference is taken in float.
            float difference = Math.Abs(a - b);
            if (a == b)
            {
                // shortcut, handles infinities - PI.0 = PI.0
                return true;
            }
            if (a == 0 || b == 0 || difference < float.MinValue)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return difference < MinRelError;
            }

            return difference / (Math.Abs(a) + Math.Abs(b)) < MinRelError;
        }

        /// <summary>Determines whether the specified numbers nearly equals.</summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///   <c>true</c> if the specified numbers nearly equals; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsNearlyEqual(float a, int b)
        {
            // The int is converted to float first, so large ints are compared after rounding to
            // float precision.
            float difference = Math.Abs(a - b);
            if (a == b)
            {
                // shortcut, handles infinities - PI.0 = PI.0
                return true;
            }
            if (a == 0 || b == 0 || difference < float.MinValue)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return difference < MinRelError;
            }

            return difference / (Math.Abs(a) + Math.Abs(b)) < MinRelError;
        }

        /// <summary>Determines whether the specified numbers nearly equals.</summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///   <c>true</c> if the specified numbers nearly equals; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsNearlyEqual(float a, long b)
        {
            float difference = Math.Abs(a - b);
            if (a == b)
            {
                // shortcut, handles infinities - PI.0 = PI.0
                return true;
            }
            if (a == 0 || b == 0 || difference < float.MinValue)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return difference < MinRelError;
            }

            return difference / (Math.Abs(a) + Math.Abs(b)) < MinRelError;
        }

        #endregion Compare

        #region NumberSet

        /// <summary>
        /// Gets the concrete factory.
        /// </summary>
        /// <value>
        /// The factory.
        /// </value>
        public INumberSet NumberSet
        {
            // Created on first access and held in a static field, so every SingleNumber shares one
            // SingleNumberSet; AccurateFormat reads its significant digit count through here.
            get { return _factory ?? (_factory = new SingleNumberSet()); }
        }

        public object Value
        {
            // Returns the float boxed as object.
            get { return _number; }
        }

        #endregion NumberSet
    }
}
