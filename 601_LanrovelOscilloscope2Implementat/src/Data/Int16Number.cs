/*
 * Wraps a single Int16 as an immutable INumber, so the data model can do arithmetic, comparisons,
 * conversions and formatting on 16-bit values through the common interface. Each arithmetic call
 * builds a new value. Its result passes back through Convert.ToInt16, which rounds floating
 * results to the nearest integer (ties to even) and throws OverflowException outside
 * -32768..32767. An operand given as another INumber is first reduced through its own ToInt32.
 * Formatting data comes from an Int16NumberSet that all values share through a lazily created
 * static field.
 */
using System;
using System.Globalization;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    internal struct Int16Number : INumber
    {
        /// <summary>
        /// The only state; a default instance holds 0, which
        /// Int16NumberSet.CreateNumber(NumberSymbol) returns for symbols it does not list.
        /// </summary>
        private readonly Int16 _number;
        private static Int16NumberSet _factory;

        internal Int16Number(Int16 number)
        {
            _number = number;
        }

        /// <summary>
        /// The sum is done in Int32 and then range-checked, so 30000 + 5000 gives 35000 and
        /// Convert.ToInt16 throws OverflowException.
        /// </summary>
        public INumber Add(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return new Int16Number(Convert.ToInt16(_number + a.ToInt32()));
        }

        /// <summary>
        /// The Int16 is promoted to float and the float result is rounded with ties to even, so 3 +
        /// 0.5f gives 4 while 2 + 0.5f gives 2.
        /// </summary>
        public INumber Add(Single a)
        {
            return new Int16Number(Convert.ToInt16(_number + a));
        }

        public INumber Add(Double a)
        {
            return new Int16Number(Convert.ToInt16(_number + a));
        }

        public INumber Add(Int32 a)
        {
            return new Int16Number(Convert.ToInt16(_number + a));
        }

        public INumber Add(Int64 a)
        {
            return new Int16Number(Convert.ToInt16(_number + a));
        }

        public INumber Sub(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return new Int16Number(Convert.ToInt16(_number - a.ToInt32()));
        }

        public INumber Sub(Single a)
        {
            return new Int16Number(Convert.ToInt16(_number - a));
        }

        public INumber Sub(Double a)
        {
            return new Int16Number(Convert.ToInt16(_number - a));
        }

        public INumber Sub(Int32 a)
        {
            return new Int16Number(Convert.ToInt16(_number - a));
        }

        public INumber Sub(Int64 a)
        {
            return new Int16Number(Convert.ToInt16(_number - a));
        }

        public INumber Mul(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return new Int16Number(Convert.ToInt16(_number * a.ToInt32()));
        }

        public INumber Mul(Single a)
        {
            return new Int16Number(Convert.ToInt16(_number * a));
        }

        public INumber Mul(Double a)
        {
            return new Int16Number(Convert.ToInt16(_number * a));
        }

        public INumber Mul(Int32 a)
        {
            return new Int16Number(Convert.ToInt16(_number * a));
        }

        public INumber Mul(Int64 a)
        {
            return new Int16Number(Convert.ToInt16(_number * a));
        }

        /// <summary>
        /// Integer division truncates toward zero, so 7 / 2 gives 3; a divisor whose ToInt32 is 0
        /// throws DivideByZeroException.
        /// </summary>
        public INumber Div(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return new Int16Number(Convert.ToInt16(_number / a.ToInt32()));
        }

        public INumber Div(Single a)
        {
            return new Int16Number(Convert.ToInt16(_number / a));
        }

        /// <summary>
        /// Floating division is followed by rounding to even: 7 / 2.0 is 3.5 and gives 4, where
        /// Div(Int32) gives 3. Dividing by 0.0 yields infinity, and Convert.ToInt16 then throws
        /// OverflowException.
        /// </summary>
        public INumber Div(Double a)
        {
            return new Int16Number(Convert.ToInt16(_number / a));
        }

        public INumber Div(Int32 a)
        {
            return new Int16Number(Convert.ToInt16(_number / a));
        }

        public INumber Div(Int64 a)
        {
            return new Int16Number(Convert.ToInt16(_number / a));
        }

        /// <summary>
        /// An Int16 has no NaN, so the answer is constant.
        /// </summary>
        public bool IsNaN()
        {
            return false;
        }

        #region Convert functions

        public Double ToDouble()
        {
            return Convert.ToDouble(_number);
        }

        public Single ToSingle()
        {
            return Convert.ToSingle(_number);
        }

        public Int32 ToInt32()
        {
            return _number;
        }

        public Int64 ToInt64()
        {
            return Convert.ToInt64(_number);
        }

        /// <summary>
        /// The value passes through Convert.ToUInt16 before widening to UInt64, so a negative
        /// number throws OverflowException here, as it does in ToUInt32 and ToUInt64.
        /// </summary>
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
        /// Two bytes in the machine's byte order, the same layout that BitConverter.ToInt16 reads
        /// back in Int16NumberSet.
        /// </summary>
        public Byte[] GetBytes()
        {
            return BitConverter.GetBytes(_number);
        }

        #endregion

        #region String format functions

        public String ToString(String format)
        {
            return _number.ToString(format, CultureInfo.CurrentCulture);
        }

        public String ToString(String format, IFormatProvider formatProvider)
        {
            return _number.ToString(format, formatProvider);
        }

        public String ToString(IFormatProvider formatProvider)
        {
            return _number.ToString(formatProvider);
        }

        /// <summary>
        /// Uses the shared number set's display format with the current culture.
        /// </summary>
        public override String ToString()
        {
            return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
        }

        #endregion

        #region Tolerance functions

        /// <summary>
        /// Any exception thrown by a.ToInt32 is swallowed and counted as inequality.
        /// </summary>
        public bool IsEqualTo(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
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
        /// The tolerance does not enter the result; this delegates to the exact comparison.
        /// </summary>
        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            if (a == null) throw new ArgumentNullException("a");
            return IsEqualTo(a);
        }

        /// <summary>
        /// The Int16 is widened to float here (and to double in the next overload), so fractional
        /// arguments compare exactly: 3 == 3.5f is false and 3 &gt; 2.5 is true.
        /// </summary>
        public bool IsEqualTo(Single a)
        {
            return _number == a;
        }

        public bool IsEqualTo(Double a)
        {
            return _number == a;
        }

        public bool IsEqualTo(Int32 a)
        {
            return _number == a;
        }

        public bool IsEqualTo(Int64 a)
        {
            return _number == a;
        }

        public bool IsGreaterThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return _number > a.ToInt32();
        }

        /// <summary>
        /// True when this value exceeds either a + tolerance or a - tolerance. For a positive
        /// tolerance that reduces to exceeding a - tolerance: with a = 6 and tolerance 1, the value
        /// 6 passes (6 &gt; 5) and 5 fails. When a is an Int16Number at 32767, a.Add(tolerance)
        /// throws OverflowException before the second test runs.
        /// </summary>
        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (a == null) throw new ArgumentNullException("a");
            return IsGreaterThan(a.Add(tolerance)) || IsGreaterThan(a.Sub(tolerance));
        }

        public bool IsGreaterThan(Single a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(Double a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(Int32 a)
        {
            return _number > a;
        }

        public bool IsGreaterThan(Int64 a)
        {
            return _number > a;
        }

        public bool IsGreaterOrEqualThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return _number >= a.ToInt32();
        }

        /// <summary>
        /// Same band test with &gt;=, so with a = 6 and tolerance 1 the value 5 now passes (5 &gt;=
        /// 5).
        /// </summary>
        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null) throw new ArgumentNullException("a");
            if (tolerance == null) throw new ArgumentNullException("tolerance");
            return IsGreaterOrEqualThan(a.Add(tolerance)) || IsGreaterOrEqualThan(a.Sub(tolerance));
        }

        public bool IsGreaterOrEqualThan(Single a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(Double a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(Int32 a)
        {
            return _number >= a;
        }

        public bool IsGreaterOrEqualThan(Int64 a)
        {
            return _number >= a;
        }

        public bool IsLessThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return _number < a.ToInt32();
        }

        /// <summary>
        /// For a positive tolerance this reduces to being below a + tolerance: with a = 6 and
        /// tolerance 1, the value 6 passes (6 &lt; 7) and 7 fails.
        /// </summary>
        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (a == null) throw new ArgumentNullException("a");
            if (tolerance == null) throw new ArgumentNullException("tolerance");
            return IsLessThan(a.Add(tolerance)) || IsLessThan(a.Sub(tolerance));
        }

        public bool IsLessThan(Single a)
        {
            return _number < a;
        }

        public bool IsLessThan(Double a)
        {
            return _number < a;
        }

        public bool IsLessThan(Int32 a)
        {
            return _number < a;
        }

        public bool IsLessThan(Int64 a)
        {
            return _number < a;
        }

        public bool IsLessOrEqualThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return _number <= a.ToInt32();
        }

        /// <summary>
        /// For a positive tolerance this reduces to being at most a + tolerance, so 7 passes
        /// against a = 6 with tolerance 1.
        /// </summary>
        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null) throw new ArgumentNullException("a");
            if (tolerance == null) throw new ArgumentNullException("tolerance");
            return IsLessOrEqualThan(a.Add(tolerance)) || IsLessOrEqualThan(a.Sub(tolerance));
        }

        public bool IsLessOrEqualThan(Single a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(Double a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(Int32 a)
        {
            return _number <= a;
        }

        public bool IsLessOrEqualThan(Int64 a)
        {
            return _number <= a;
        }

        #endregion

        #region Info functions

        /// <summary>
        /// Created on first access and then reused by every Int16Number; ToString() depends on it
        /// for its format string.
        /// </summary>
        public INumberSet NumberSet
        {
            get { return _factory ?? (_factory = new Int16NumberSet()); }
        }

        public Object Value
        {
            // Returns the Int16 boxed, so a caller that unboxes it must unbox to Int16, not Int32.
            get { return _number; }
        }

        #endregion
    }
}
