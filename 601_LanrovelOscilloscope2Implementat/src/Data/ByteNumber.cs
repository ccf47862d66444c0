/*
 * Wraps one unsigned 8-bit value behind the INumber contract, so generic data code can do
 * arithmetic, comparison, conversion and formatting on it without knowing how it is stored. Each
 * arithmetic method computes in the wider type of its argument and passes the result through
 * Convert.ToByte. A result outside 0..255 therefore throws OverflowException instead of wrapping,
 * and fractional results are rounded to the nearest whole number, ties to even. Comparisons
 * against another INumber use that number's ToInt32. Values are immutable, so every operation
 * returns a new ByteNumber, and a shared ByteNumberSet, created on first use of NumberSet,
 * supplies the display format.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.Globalization;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// USINT Number representation
    /// </summary>
    internal struct ByteNumber : INumber
    {
        #region Private Fields

        /// <summary>
        /// Number
        /// </summary>
        private readonly byte _number;

        /// <summary>
        /// <see cref="INumberSet"/> Factory
        /// </summary>
        private static ByteNumberSet _factory;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="number">Value to initialize ByteNumber with</param>
        internal ByteNumber(byte number)
        {

            // Any byte is a valid value; a default-constructed struct holds 0.
            _number = number;
        }

        #endregion Constructor

        #region Public Class Methods

        /// <inheritdoc />
        public INumber Add(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // a is reduced to an int by its own ToInt32 before adding, and the int sum is
            // range-checked: 200 + 55 gives 255, but 200 + 60 = 260 throws OverflowException.
            return new ByteNumber(Convert.ToByte(_number + a.ToInt32()));
        }

        /// <inheritdoc />
        public INumber Add(float a)
        {
            // The sum is a float, which Convert.ToByte rounds half to even: 10 + 2.5f = 12.5 gives
            // 12, and 10 + 3.5f = 13.5 gives 14.
            return new ByteNumber(Convert.ToByte(_number + a));
        }

        /// <inheritdoc />
        public INumber Add(double a)
        {
            return new ByteNumber(Convert.ToByte(_number + a));
        }

        /// <inheritdoc />
        public INumber Add(int a)
        {
            return new ByteNumber(Convert.ToByte(_number + a));
        }

        /// <inheritdoc />
        public INumber Add(long a)
        {
            return new ByteNumber(Convert.ToByte(_number + a));
        }

        /// <inheritdoc />
        public INumber Sub(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // Results below zero are not clamped, so 5 - 6 = -1 throws OverflowException.
            return new ByteNumber(Convert.ToByte(_number - a.ToInt32()));
        }

        /// <inheritdoc />
        public INumber Sub(float a)
        {
            return new ByteNumber(Convert.ToByte(_number - a));
        }

        /// <inheritdoc />
        public INumber Sub(double a)
        {
            return new ByteNumber(Convert.ToByte(_number - a));
        }

        /// <inheritdoc />
        public INumber Sub(int a)
        {
            return new ByteNumber(Convert.ToByte(_number - a));
        }

        /// <inheritdoc />
        public INumber Sub(long a)
        {
            return new ByteNumber(Convert.ToByte(_number - a));
        }

        /// <inheritdoc />
        public INumber Mul(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // Products leave the range quickly: 16 * 16 = 256 already throws OverflowException.
            return new ByteNumber(Convert.ToByte(_number * a.ToInt32()));
        }

        /// <inheritdoc />
        public INumber Mul(float a)
        {
            // Multiplying by a fraction scales and then rounds, so 7 * 0.5f = 3.5 gives 4.
            return new ByteNumber(Convert.ToByte(_number * a));
        }

        /// <inheritdoc />
        public INumber Mul(double a)
        {
            return new ByteNumber(Convert.ToByte(_number * a));
        }

        /// <inheritdoc />
        public INumber Mul(int a)
        {
            return new ByteNumber(Convert.ToByte(_number * a));
        }

        /// <inheritdoc />
        public INumber Mul(long a)
        {
            return new ByteNumber(Convert.ToByte(_number * a));
        }

        /// <inheritdoc />
        public INumber Div(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // Integer division truncates, so 7 / 2 gives 3, and a divisor of zero throws
            // DivideByZeroException before any conversion.
            return new ByteNumber(Convert.ToByte(_number / a.ToInt32()));
        }

        /// <inheritdoc />
        public INumber Div(float a)
        {
            // Floating division rounds instead of truncating: 7 / 2f = 3.5 gives 4, while dividing
            // by 0 yields infinity, which Convert.ToByte rejects with OverflowException.
            return new ByteNumber(Convert.ToByte(_number / a));
        }

        /// <inheritdoc />
        public INumber Div(double a)
        {
            return new ByteNumber(Convert.ToByte(_number / a));
        }

        /// <inheritdoc />
        public INumber Div(int a)
        {
            // Uses the same truncating rule as the INumber overload; a negative divisor gives a
            // negative quotient that fails the range check, except for 0, where 0 / -3 gives 0.
            return new ByteNumber(Convert.ToByte(_number / a));
        }

        /// <inheritdoc />
        public INumber Div(long a)
        {
            return new ByteNumber(Convert.ToByte(_number / a));
        }

        /// <inheritdoc />
        public bool IsNaN()
        {
            // A byte has no NaN representation, so this is constant.
            return false;
        }

        /// <inheritdoc />
        public double ToDouble()
        {
            return Convert.ToDouble(_number);
        }

        /// <inheritdoc />
        public float ToSingle()
        {
            return Convert.ToSingle(_number);
        }

        /// <inheritdoc />
        public int ToInt32()
        {
            return Convert.ToInt32(_number);
        }

        /// <inheritdoc />
        public long ToInt64()
        {
            return Convert.ToInt64(_number);
        }

        /// <inheritdoc />
        public ulong ToUInt16()
        {
            // The value is widened through ushort, and every byte fits, so this conversion and the
            // two after it cannot fail.
            return Convert.ToUInt16(_number);
        }

        /// <inheritdoc />
        public ulong ToUInt32()
        {
            return Convert.ToUInt32(_number);
        }

        /// <inheritdoc />
        public ulong ToUInt64()
        {
            return Convert.ToUInt64(_number);
        }

        /// <inheritdoc />
        public byte[] GetBytes()
        {
            // The value is widened to a 16-bit integer, so the array always has two bytes in the
            // machine's byte order. On a little-endian machine 200 yields {200, 0}, and
            // ByteNumberSet.ConvertBinary reads only element 0.
            return BitConverter.GetBytes((Int16)_number);
        }

        /// <inheritdoc />
        public string ToString(string format)
        {
            // Formats with the current culture; the parameterless ToString applies the set's
            // display format instead.
            return _number.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <inheritdoc />
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _number.ToString(format, formatProvider);
        }

        /// <inheritdoc />
        public string ToString(IFormatProvider formatProvider)
        {
            return _number.ToString(formatProvider);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The set's format "F00" prints fixed-point with no decimals, so 42 becomes "42".
            return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
        }

        /// <inheritdoc />
        public bool IsEqualTo(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // Any exception from a's own conversion turns into false instead of propagating, while
            // the null check above still throws.
            try
            {
                return _number == a.ToInt32();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <inheritdoc />
        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            // Delegates to the exact comparison, so the result depends only on a.
            return ((INumber)this).IsEqualTo(a);
        }

        /// <inheritdoc />
        public bool IsEqualTo(float a)
        {
            // The byte is promoted to float, so 3 equals 3.0f but not 3.5f.
            return _number == a;
        }

        /// <inheritdoc />
        public bool IsEqualTo(double a)
        {
            return _number == a;
        }

        /// <inheritdoc />
        public bool IsEqualTo(int a)
        {
            return _number == a;
        }

        /// <inheritdoc />
        public bool IsEqualTo(long a)
        {
            return _number == a;
        }

        /// <inheritdoc />
        public bool IsGreaterThan(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // The other value is first converted by its own ToInt32, and the comparison uses that
            // int.
            return _number > a.ToInt32();
        }

        /// <inheritdoc />
        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // The tolerance arithmetic runs in a's own type, and the result is true if this
            // exceeds either a + tolerance or a - tolerance. With a = 6 and tolerance = 1, this =
            // 5 gives false (5 > 7 and 5 > 5 both fail), while this = 6 gives true. For a
            // ByteNumber a of 0 with tolerance 1, a.Sub throws OverflowException, and a null
            // tolerance throws inside a.Add.
            return (((INumber)this).IsGreaterThan(a.Add(tolerance))
                    || ((INumber)this).IsGreaterThan(a.Sub(tolerance)));
        }

        /// <inheritdoc />
        public bool IsGreaterThan(float a)
        {
            return _number > a;
        }

        /// <inheritdoc />
        public bool IsGreaterThan(double a)
        {
            return _number > a;
        }

        /// <inheritdoc />
        public bool IsGreaterThan(int a)
        {
            return _number > a;
        }

        /// <inheritdoc />
        public bool IsGreaterThan(long a)
        {
            return _number > a;
        }

        /// <inheritdoc />
        public bool IsGreaterOrEqualThan(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            return _number >= a.ToInt32();
        }

        /// <inheritdoc />
        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // Either bound is enough: with a = 5 and tolerance = 1, this = 4 passes because 4 >= 5
            // - 1.
            return (((INumber)this).IsGreaterOrEqualThan(a.Add(tolerance))
                    || ((INumber)this).IsGreaterOrEqualThan(a.Sub(tolerance)));
        }

        /// <inheritdoc />
        public bool IsGreaterOrEqualThan(float a)
        {
            return _number >= a;
        }

        /// <inheritdoc />
        public bool IsGreaterOrEqualThan(double a)
        {
            return _number >= a;
        }

        /// <inheritdoc />
        public bool IsGreaterOrEqualThan(int a)
        {
            return _number >= a;
        }

        /// <inheritdoc />
        public bool IsGreaterOrEqualThan(long a)
        {
            return _number >= a;
        }

        /// <inheritdoc />
        public bool IsLessThan(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            return _number < a.ToInt32();
        }

        /// <inheritdoc />
        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // True if this is below either bound: with a = 5 and tolerance = 1, this = 5 passes
            // because 5 < 5 + 1.
            return (((INumber)this).IsLessThan(a.Add(tolerance))
                    || ((INumber)this).IsLessThan(a.Sub(tolerance)));
        }

        /// <inheritdoc />
        public bool IsLessThan(float a)
        {
            return _number < a;
        }

        /// <inheritdoc />
        public bool IsLessThan(double a)
        {
            return _number < a;
        }

        /// <inheritdoc />
        public bool IsLessThan(int a)
        {
            return _number < a;
        }

        /// <inheritdoc />
        public bool IsLessThan(long a)
        {
            return _number < a;
        }

        /// <inheritdoc />
        public bool IsLessOrEqualThan(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            return _number <= a.ToInt32();
        }

        /// <inheritdoc />
        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // With a = 5 and tolerance = 1, this = 6 passes because 6 <= 5 + 1.
            return (((INumber)this).IsLessOrEqualThan(a.Add(tolerance))
                    || ((INumber)this).IsLessOrEqualThan(a.Sub(tolerance)));
        }

        /// <inheritdoc />
        public bool IsLessOrEqualThan(float a)
        {
            return _number <= a;
        }

        /// <inheritdoc />
        public bool IsLessOrEqualThan(double a)
        {
            return _number <= a;
        }

        /// <inheritdoc />
        public bool IsLessOrEqualThan(int a)
        {
            return _number <= a;
        }

        /// <inheritdoc />
        public bool IsLessOrEqualThan(long a)
        {
            return _number <= a;
        }

        #endregion Public Class Methods

        #region Public Class Properties

        /// <inheritdoc />
        public INumberSet NumberSet => _factory ?? (_factory = new ByteNumberSet());

        /// <inheritdoc />
        public object Value => _number;

        #endregion Public Class Properties
    }
}
