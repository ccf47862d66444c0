/*
 * Wraps a 16-bit unsigned integer as an immutable INumber value, so callers can do arithmetic,
 * comparisons, conversions and formatting without knowing the underlying type. Every arithmetic
 * result goes back through Convert.ToUInt16, so a result outside 0..65535 throws OverflowException
 * and a fractional result is rounded to the nearest integer, ties to even. The plain comparisons
 * read the other INumber through ToInt32. The tolerance overloads build a band from Add and Sub on
 * the other operand and use SubBelowZero to keep an unsigned subtraction from going below zero.
 * Type metadata and the display format come from one UInt16NumberSet shared by all instances.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Math = Lanrovel.Oscilloscope2.Common.Math;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    internal struct UInt16Number : INumber
    {
        internal UInt16Number(ushort number)
        {
            _number = number;
        }

        #region operators

        /// <summary>
        /// A signed a is read as int, so a negative operand lowers the sum; an unsigned a is read
        /// through ToUInt16. Either way the sum must land in 0..65535: 10 + (-3) gives 7, but 10 +
        /// (-11) throws OverflowException.
        /// </summary>
        public INumber Add(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (a.NumberSet.IsSigned)
            {
                return new UInt16Number(Convert.ToUInt16(_number + a.ToInt32()));
            }
            return new UInt16Number(Convert.ToUInt16(_number + a.ToUInt16()));
        }

        /// <summary>
        /// Convert.ToUInt16 rounds the float sum with ties to even, so 2 + 0.5f gives 2 and 3 +
        /// 0.5f gives 4.
        /// </summary>
        public INumber Add(float a)
        {
            return new UInt16Number(Convert.ToUInt16(_number + a));
        }

        public INumber Add(double a)
        {
            return new UInt16Number(Convert.ToUInt16(_number + a));
        }

        public INumber Add(int a)
        {
            return new UInt16Number(Convert.ToUInt16(_number + a));
        }

        public INumber Add(long a)
        {
            return new UInt16Number(Convert.ToUInt16(_number + a));
        }

        /// <summary>
        /// Uses the same signed/unsigned split as Add(INumber). A result below zero, such as 3 - 5,
        /// throws OverflowException rather than wrapping.
        /// </summary>
        public INumber Sub(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (a.NumberSet.IsSigned)
            {
                return new UInt16Number(Convert.ToUInt16(_number - a.ToInt32()));
            }
            return new UInt16Number(Convert.ToUInt16(_number - a.ToUInt16()));
        }

        public INumber Sub(float a)
        {
            return new UInt16Number(Convert.ToUInt16(_number - a));
        }

        public INumber Sub(double a)
        {
            return new UInt16Number(Convert.ToUInt16(_number - a));
        }

        public INumber Sub(int a)
        {
            return new UInt16Number(Convert.ToUInt16(_number - a));
        }

        public INumber Sub(long a)
        {
            return new UInt16Number(Convert.ToUInt16(_number - a));
        }

        /// <summary>
        /// The product must fit in 0..65535: 300 * 300 = 90000 throws OverflowException.
        /// Multiplying by a negative signed value throws too, unless this is 0.
        /// </summary>
        public INumber Mul(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (a.NumberSet.IsSigned)
            {
                return new UInt16Number(Convert.ToUInt16(_number * a.ToInt32()));
            }
            return new UInt16Number(Convert.ToUInt16(_number * a.ToUInt16()));
        }

        /// <summary>
        /// The float product is rounded rather than truncated, so 3 * 0.5f = 1.5 becomes 2.
        /// </summary>
        public INumber Mul(float a)
        {
            return new UInt16Number(Convert.ToUInt16(_number * a));
        }

        public INumber Mul(double a)
        {
            return new UInt16Number(Convert.ToUInt16(_number * a));
        }

        public INumber Mul(int a)
        {
            return new UInt16Number(Convert.ToUInt16(_number * a));
        }

        public INumber Mul(long a)
        {
            return new UInt16Number(Convert.ToUInt16(_number * a));
        }

        /// <summary>
        /// Integer division truncates toward zero, so 7 / 2 gives 3, and a zero divisor throws
        /// DivideByZeroException. A negative signed divisor gives a negative quotient, which throws
        /// OverflowException unless the quotient truncates to 0, as 1 / -2 does.
        /// </summary>
        public INumber Div(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (a.NumberSet.IsSigned)
            {
                return new UInt16Number(Convert.ToUInt16(_number / a.ToInt32()));
            }
            return new UInt16Number(Convert.ToUInt16(_number / a.ToUInt16()));
        }

        /// <summary>
        /// Float division is rounded, not truncated: 7 / 2f = 3.5 becomes 4, unlike Div(int).
        /// Dividing by zero gives infinity, or NaN for 0 / 0, and Convert.ToUInt16 rejects both
        /// with OverflowException.
        /// </summary>
        public INumber Div(float a)
        {
            return new UInt16Number(Convert.ToUInt16(_number / a));
        }

        public INumber Div(double a)
        {
            return new UInt16Number(Convert.ToUInt16(_number / a));
        }

        public INumber Div(int a)
        {
            return new UInt16Number(Convert.ToUInt16(_number / a));
        }

        public INumber Div(long a)
        {
            return new UInt16Number(Convert.ToUInt16((Int64)_number / a));
        }

        /// <summary>
        /// An integer value can never be NaN.
        /// </summary>
        public bool IsNaN()
        {
            return false;
        }

        #endregion

        #region to...

        public double ToDouble()
        {
            return Convert.ToDouble(_number);
        }

        public float ToSingle()
        {
            return Convert.ToSingle(_number);
        }

        /// <summary>
        /// Every value in 0..65535 fits in int, so the widening never fails.
        /// </summary>
        public int ToInt32()
        {
            return _number;
        }

        public long ToInt64()
        {
            return Convert.ToInt64(_number);
        }

        public UInt64 ToUInt16()
        {
            return Convert.ToUInt16(_number);
        }

        public UInt64 ToUInt32()
        {
            return Convert.ToUInt32(_number);
        }

        public UInt64 ToUInt64()
        {
            return Convert.ToUInt64(_number);
        }

        /// <summary>
        /// Yields two bytes in the machine's byte order, the layout that
        /// UInt16NumberSet.ConvertBinary and CreateNumber(byte[], int) read back.
        /// </summary>
        public byte[] GetBytes()
        {
            return BitConverter.GetBytes(_number);
        }

        public string ToString(string format)
        {
            return _number.ToString(format, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _number.ToString(format, formatProvider);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return _number.ToString(formatProvider);
        }

        /// <summary>
        /// Uses the set's display format "F00", fixed-point with no decimals, so 1234 prints as
        /// "1234".
        /// </summary>
        public override string ToString()
        {
            return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
        }

        #endregion

        #region comp...

        public bool IsEqualTo(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            // If reading a as int throws, the values count as unequal instead of the exception
            // propagating.
            try
            {
                return _number == a.ToInt32();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Example with tolerance 2: this 5 and unsigned a 3 give this.Sub(a) = 2, and unsigned a 7
        /// gives a.Sub(this) = 2, so both are equal within tolerance.
        /// </summary>
        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }
            // Equal within tolerance means |a - this| <= tolerance. The difference is taken in the
            // other operand's type, smaller from larger when that operand is unsigned.
            return Math.Abs(!a.NumberSet.IsSigned && a.IsLessThan(this) ? Sub(a) : a.Sub(this)).IsLessOrEqualThan(tolerance);
        }

        public bool IsEqualTo(float a)
        {
            return _number == a;
        }

        public bool IsEqualTo(double a)
        {
            return _number == a;
        }

        public bool IsEqualTo(Int32 a)
        {
            return _number == a;
        }

        public bool IsEqualTo(Int64 a)
        {
            return (Int64)_number == a;
        }

        /// <summary>
        /// Compares against a.ToInt32(), so the result depends on a's value being readable as int.
        /// </summary>
        public bool IsGreaterThan(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            return _number > a.ToInt32();
        }

        /// <summary>
        /// The test amounts to "greater than a - tolerance", checked in order. First it checks for
        /// a value above a + tolerance. Next, when a is unsigned and smaller than tolerance, every
        /// unsigned value counts as greater. Only then does it check above a - tolerance.
        /// SubBelowZero must run before a.Sub, which for an unsigned a of this type would throw
        /// OverflowException. Example: this 4, a 5, tolerance 2: 4 &gt; 7 fails, 5 &lt; 2 fails, 4
        /// &gt; 3 holds, so the result is true. a.Add(tolerance) runs first, so a UInt16 a near
        /// 65535 can throw OverflowException.
        /// </summary>
        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }
            return IsGreaterThan(a.Add(tolerance)) || SubBelowZero(a, tolerance) || IsGreaterThan(a.Sub(tolerance));
        }

        public bool IsGreaterThan(float a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(double a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(Int32 a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(Int64 a)
        {
            return (Int64)_number > a;
        }

        public bool IsGreaterOrEqualThan(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            return _number >= a.ToInt32();
        }

        /// <summary>
        /// Follows the same three-step order as the tolerance overload of IsGreaterThan, but with
        /// &gt;=. With this 3, a 5 and tolerance 2, 3 &gt;= 3 holds, so the result is true.
        /// </summary>
        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }
            return IsGreaterOrEqualThan(a.Add(tolerance)) || SubBelowZero(a, tolerance) || IsGreaterOrEqualThan(a.Sub(tolerance));
        }

        public bool IsGreaterOrEqualThan(float a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(double a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(Int32 a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(Int64 a)
        {
            return (Int64)_number >= a;
        }

        public bool IsLessThan(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            return _number < a.ToInt32();
        }

        /// <summary>
        /// True when this is below a + tolerance. The a - tolerance check runs only when
        /// SubBelowZero is false, so an unsigned a smaller than tolerance never reaches a.Sub.
        /// Example: with a 5 and tolerance 2, this 6 gives 6 &lt; 7, true, while this 8 gives
        /// false.
        /// </summary>
        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }
            return IsLessThan(a.Add(tolerance)) || (!SubBelowZero(a, tolerance) && IsLessThan(a.Sub(tolerance)));
        }

        public bool IsLessThan(float a)
        {
            return _number < a;
        }

        public bool IsLessThan(double a)
        {
            return _number < a;
        }

        public bool IsLessThan(Int32 a)
        {
            return _number < a;
        }

        public bool IsLessThan(Int64 a)
        {
            return (Int64)_number < a;
        }

        public bool IsLessOrEqualThan(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            return _number <= a.ToInt32();
        }

        /// <summary>
        /// Has the same shape as the tolerance overload of IsLessThan, but with &lt;=. With this 7,
        /// a 5 and tolerance 2, 7 &lt;= 7 holds, so the result is true.
        /// </summary>
        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }
            return IsLessOrEqualThan(a.Add(tolerance)) || (!SubBelowZero(a, tolerance) && IsLessOrEqualThan(a.Sub(tolerance)));
        }

        public bool IsLessOrEqualThan(float a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(double a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(Int32 a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(Int64 a)
        {
            return (Int64)_number <= a;
        }

        /// <summary>
        /// Example: an unsigned a of 1 with tolerance 3 gives true, since 1 - 3 has no unsigned
        /// result. A signed a always gives false, because it can hold the negative difference.
        /// </summary>
        private static bool SubBelowZero(INumber a, INumber tolerance)
        {
            // a - tolerance is negative and cannot be held by an unsigned operand.
            return !a.NumberSet.IsSigned && a.IsLessThan(tolerance);
        }

        #endregion

        /// <summary>
        /// The set is created on first access and kept in a static field, so every UInt16Number
        /// shares one UInt16NumberSet instance.
        /// </summary>
        public INumberSet NumberSet
        {
            get { return _factory ?? (_factory = new UInt16NumberSet()); }
        }

        /// <summary>
        /// Returns the boxed ushort, so a caller that unboxes it must unbox to ushort.
        /// </summary>
        public object Value
        {
            get { return _number; }
        }

        #region private

        /// <summary>
        /// The wrapped value is readonly, so every operation returns a new struct rather than
        /// changing this one.
        /// </summary>
        private readonly UInt16 _number;
        private static UInt16NumberSet _factory;

        #endregion
    }
}
