using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using CommonMath = Lanrovel.Oscilloscope2.Common.Math;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// A value type, so default(DoubleNumber) holds 0. The field is readonly and no member writes
    /// it after construction.
    /// </summary>
    internal struct DoubleNumber : INumber
    {
        /// <summary>
        /// One factory for every instance, so NumberSet hands out this same object from any value.
        /// </summary>
        private static readonly DoubleNumberSet MyFactory = new DoubleNumberSet();
        private readonly double _number;

        internal DoubleNumber(double number)
        {
            _number = number;
        }

        public INumber Add(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return new DoubleNumber(_number + a.ToDouble()) as INumber;
        }

        /// <summary>
        /// The primitive overloads widen the argument to double before the operation, so a long
        /// above 2^53 can lose low bits in that widening.
        /// </summary>
        public INumber Add(float a)
        {
            return new DoubleNumber(_number + a) as INumber;
        }

        public INumber Add(double a)
        {
            return new DoubleNumber(_number + a) as INumber;
        }

        public INumber Add(int a)
        {
            return new DoubleNumber(_number + a) as INumber;
        }

        public INumber Add(long a)
        {
            return new DoubleNumber(_number + a) as INumber;
        }

        public INumber Sub(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return new DoubleNumber(_number - a.ToDouble()) as INumber;
        }

        public INumber Sub(float a)
        {
            return new DoubleNumber(_number - a) as INumber;
        }

        public INumber Sub(double a)
        {
            return new DoubleNumber(_number - a) as INumber;
        }

        public INumber Sub(int a)
        {
            return new DoubleNumber(_number - a) as INumber;
        }

        public INumber Sub(long a)
        {
            return new DoubleNumber(_number - a) as INumber;
        }

        public INumber Mul(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return new DoubleNumber(_number*a.ToDouble()) as INumber;
        }

        public INumber Mul(float a)
        {
            return new DoubleNumber(_number*a) as INumber;
        }

        public INumber Mul(double a)
        {
            return new DoubleNumber(_number*a) as INumber;
        }

        public INumber Mul(int a)
        {
            return new DoubleNumber(_number*a) as INumber;
        }

        public INumber Mul(long a)
        {
            return new DoubleNumber(_number*a) as INumber;
        }

        public INumber Div(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return new DoubleNumber(_number/a.ToDouble()) as INumber;
        }

        public INumber Div(float a)
        {
            return new DoubleNumber(_number/a) as INumber;
        }

        public INumber Div(double a)
        {
            return new DoubleNumber(_number/a) as INumber;
        }

        /// <summary>
        /// Division is always floating-point, even in the int and long overloads, so a zero divisor
        /// gives infinity or NaN instead of DivideByZeroException. For example, 1 divided by int 0
        /// yields positive infinity.
        /// </summary>
        public INumber Div(int a)
        {
            return new DoubleNumber(_number/a) as INumber;
        }

        public INumber Div(long a)
        {
            return new DoubleNumber(_number/a) as INumber;
        }

        public bool IsNaN()
        {
            return double.IsNaN(_number);
        }

        public double ToDouble()
        {
            return _number;
        }

        public float ToSingle()
        {
            return Convert.ToSingle(_number);
        }

        /// <summary>
        /// Convert rounds to the nearest integer with ties going to even, so 2.5 gives 2 and 3.5
        /// gives 4. It throws OverflowException for NaN or for values outside the target range.
        /// </summary>
        public int ToInt32()
        {
            return Convert.ToInt32(_number);
        }

        public long ToInt64()
        {
            return Convert.ToInt64(_number);
        }

        public ulong ToUInt16()
        {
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

        /// <summary>
        /// Returns the eight IEEE 754 bytes in machine byte order, the layout that
        /// DoubleNumberSet.CreateNumber(ref byte[], int) and ConvertBinary read back.
        /// </summary>
        public Byte[] GetBytes()
        {
            return BitConverter.GetBytes(_number);
        }

        /// <summary>
        /// "A" and "S" are intercepted before double formatting. The comparison is case-sensitive,
        /// so lowercase letters are passed on to double.ToString.
        /// </summary>
        public string ToString(string format)
        {
            if (format == "A")
            {
                return AccurateFormat(CultureInfo.CurrentCulture);
            }
            if (format == "S")
            {
                return ShortcutFormat(_number, CultureInfo.CurrentCulture);
            }
            return _number.ToString(format, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == "A")
            {
                return AccurateFormat(formatProvider);
            }
            if (format == "S")
            {
                return ShortcutFormat(_number, formatProvider);
            }
            return _number.ToString(format, formatProvider);
        }

        /// <summary>
        /// Unlike the parameterless ToString, this overload skips AccurateFormat and returns the
        /// plain double text.
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            return _number.ToString(formatProvider);
        }

        /// <summary>
        /// Defaults to the "A" form in the current culture.
        /// </summary>
        public override string ToString()
        {
            return AccurateFormat(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The exponent comes from the absolute value, so negatives get the same suffix as
        /// positives. For example, -12345 has a floored log10 of 4 and prints as -12.345k.
        /// </summary>
        private static string ShortcutFormat(Double d, IFormatProvider formatProvider)
        {
            // unit prefix table for 10^3 range
            var e = Math.Log10(Math.Abs(d));
            if (Math.Abs(d) >= 1)
            {
                // Exponents 0 to 14 map in groups of three to no suffix, k, M, G and T. The value
                // is divided by the matching power and shown with up to five decimals.
                var exp = (int) Math.Floor(e);
                switch (exp)
                {
                    case 0:
                    case 1:
                    case 2:
                        return d.ToString("#.#####", formatProvider);
                    case 3:
                    case 4:
                    case 5:
                        return (d/1.0e03).ToString("#.#####", formatProvider) + "k";
                    case 6:
                    case 7:
                    case 8:
                        return (d/1.0e06).ToString("#.#####", formatProvider) + "M";
                    case 9:
                    case 10:
                    case 11:
                        return (d/1.0e09).ToString("#.#####", formatProvider) + "G";
                    case 12:
                    case 13:
                    case 14:
                        return (d/1.0e12).ToString("#.#####", formatProvider) + "T";
                    default:
                        // From 10^15 up, the mantissa is scaled by the full power and the text
                        // keeps T with an extra exponent of exp minus 12. For example, 2e15 gives
                        // exp 15, value 2 and the text "2E+3T".
                        var value = d/Math.Pow(10, exp);
                        return value.ToString("#.#####", formatProvider) + "E+" + (exp - 12) + "T";
                }
            }
            // Fractions below one keep up to five decimals with no prefix. The "#" before the
            // point drops the leading zero, so 0.123456 prints as .12346 in the invariant culture.
            if (d != 0)
            {
                return d.ToString("#.#####", formatProvider);
            }
            // Zero is formatted plainly because "#.#####" would give an empty string for it.
            return d.ToString(formatProvider);
        }

        /// <summary>
        /// Budgets decimals from NumberSet.SignificantDecimalDigitsMaximumCount (15 in
        /// DoubleNumberSet), minus the digits taken by basicOrder.
        /// </summary>
        private string AccurateFormat(IFormatProvider formatProvider)
        {
            var basicOrder = CommonMath.Abs(CommonMath.Truncate(this));
            // neededDigits is the digit maximum minus the ceiling of the base-10 log of
            // basicOrder. When basicOrder is zero it is the full maximum, which also keeps the log
            // of zero out of the calculation.
            var neededDigits = CommonMath.Neg(basicOrder.IsEqualTo(0) ? NumberSet.CreateNumber(0) : CommonMath.Ceiling(CommonMath.Log(basicOrder, 10))).Add(NumberSet.SignificantDecimalDigitsMaximumCount);
            var returnValue = _number;
            // A zero budget leaves this format, so the value prints with no decimals and no
            // rounding step.
            var formatString = "F00";
            // With a positive budget, decimals are shown but capped by the figure derived from the
            // Mirror result. The count is then written as a two-digit fixed-point format, such as
            // F07 for 7.
            if (neededDigits.IsGreaterThan(0))
            {
                var order = CommonMath.Abs(CommonMath.Truncate(CommonMath.Mirror(this, neededDigits.ToInt32())));
                neededDigits = CommonMath.Min(order.IsEqualTo(0) ? NumberSet.CreateNumber(0) : CommonMath.Ceiling(CommonMath.Log(order, 10)).Add(1), neededDigits);
                formatString = "F" + neededDigits.ToInt32().ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
            }
            else if (neededDigits.IsLessThan(0))
            {
                // With a negative budget, no decimals fit, so the value is rounded to a multiple
                // of 10^-neededDigits and printed with F00. With -2, for example, 123456789
                // becomes Round(1234567.89) * 100 = 123456800. Math.Round sends midpoints to the
                // even multiple.
                var fac1E = Math.Pow(10, -neededDigits.ToInt32());
                returnValue = Math.Round(returnValue/fac1E)*fac1E;
            }
            return returnValue.ToString(formatString, formatProvider);
        }

        public bool IsEqualTo(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            try
            {
                return _number == a.ToDouble();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Values that differ by no more than the tolerance count as equal.
        /// </summary>
        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            // A null a throws ArgumentNullException from the exact check. Otherwise the absolute
            // difference is compared inclusively, so 1.0 and 1.5 are equal with a tolerance of
            // 0.5.
            return IsEqualTo(a) || Math.Abs(_number - a.ToDouble()) <= tolerance.ToDouble();
        }

        public bool IsEqualTo(float a)
        {
            return _number == a;
        }

        public bool IsEqualTo(double a)
        {
            return _number == a;
        }

        public bool IsEqualTo(int a)
        {
            return _number == a;
        }

        public bool IsEqualTo(long a)
        {
            return _number == a;
        }

        public bool IsGreaterThan(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return _number > a.ToDouble();
        }

        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            // The tolerance goes through a's own Add and Sub, and the two bounds are joined with
            // or. For a non-negative tolerance the result therefore equals value > a - tolerance,
            // so 9.5 against 10 with tolerance 1 is true.
            return _number > a.Add(tolerance).ToDouble() || _number > a.Sub(tolerance).ToDouble();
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
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return _number >= a.ToDouble();
        }

        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            // As in IsGreaterThan, the or makes this equal value >= a - tolerance for a
            // non-negative tolerance.
            return _number >= a.Add(tolerance).ToDouble() || _number >= a.Sub(tolerance).ToDouble();
        }

        public bool IsGreaterOrEqualThan(float a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(double a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(int a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(long a)
        {
            return _number >= a;
        }

        public bool IsLessThan(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return _number < a.ToDouble();
        }

        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            // For a non-negative tolerance, the or makes this equal value < a + tolerance, so 10.5
            // against 10 with tolerance 1 is true.
            return _number < a.Add(tolerance).ToDouble() || _number < a.Sub(tolerance).ToDouble();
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
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return _number <= a.ToDouble();
        }

        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            // For a non-negative tolerance, the or makes this equal value <= a + tolerance.
            return _number <= a.Add(tolerance).ToDouble() || _number <= a.Sub(tolerance).ToDouble();
        }

        public bool IsLessOrEqualThan(float a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(double a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(int a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(long a)
        {
            return _number <= a;
        }

        public INumberSet NumberSet => MyFactory;

        /// <summary>
        /// Boxes the raw double, so callers receive a System.Double rather than this struct.
        /// </summary>
        public object Value => _number;
    }
}
