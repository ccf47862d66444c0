/*
 * Implements the INumber contract for a boolean by treating false as 0 and true as 1. Each
 * arithmetic overload converts both operands to double and computes the result. FromDouble then
 * turns that result back into a BoolNumber, so any nonzero result becomes true. Comparisons test
 * the same 0 or 1 against the other operand, and the overloads with a tolerance compare exactly.
 * All instances report one shared number set.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// A boolean number: false counts as 0 and true as 1. Results of arithmetic are true when they are not 0.
    /// </summary>
    internal struct BoolNumber : INumber
    {
        /// <summary>
        /// One instance serves every BoolNumber, so NumberSet returns the same object for all
        /// values.
        /// </summary>
        private static readonly BoolNumberSet BoolNumberSet = new BoolNumberSet();

        private readonly bool _number;

        public BoolNumber(bool number)
        {
            _number = number;
        }

        public INumberSet NumberSet => BoolNumberSet;

        /// <summary>
        /// Boxes the bool itself, not the 0 or 1 that arithmetic and comparisons use.
        /// </summary>
        public object Value => _number;

        /// <summary>
        /// The numeric form behind all arithmetic, comparisons and conversions: 1 for true, 0 for
        /// false.
        /// </summary>
        private int AsInt => _number ? 1 : 0;

        /// <summary>
        /// Turns an arithmetic result back into a boolean, where only an exact 0 gives false; for
        /// example 0.0001 gives true, and so does -1.
        /// </summary>
        private static INumber FromDouble(double value)
        {
            return new BoolNumber(value != 0);
        }

        /// <summary>
        /// Adds in double: true plus true is 1 + 1 = 2, which is nonzero, so the sum is true; only
        /// false plus something that converts to 0 gives false. A null operand throws
        /// ArgumentNullException.
        /// </summary>
        public INumber Add(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return FromDouble(AsInt + a.ToDouble());
        }

        public INumber Add(float a)
        {
            return FromDouble(AsInt + (double)a);
        }

        public INumber Add(double a)
        {
            return FromDouble(AsInt + (double)a);
        }

        public INumber Add(int a)
        {
            return FromDouble(AsInt + (double)a);
        }

        public INumber Add(long a)
        {
            return FromDouble(AsInt + (double)a);
        }

        /// <summary>
        /// Subtracts in double: true minus 1 is 0, so false, while false minus 1 is -1, so true.
        /// </summary>
        public INumber Sub(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return FromDouble(AsInt - a.ToDouble());
        }

        public INumber Sub(float a)
        {
            return FromDouble(AsInt - (double)a);
        }

        public INumber Sub(double a)
        {
            return FromDouble(AsInt - (double)a);
        }

        public INumber Sub(int a)
        {
            return FromDouble(AsInt - (double)a);
        }

        public INumber Sub(long a)
        {
            return FromDouble(AsInt - (double)a);
        }

        /// <summary>
        /// Multiplies in double, so the result is false whenever this value is false or the other
        /// operand converts to 0; true times 0.5 is 0.5, so true.
        /// </summary>
        public INumber Mul(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return FromDouble(AsInt * a.ToDouble());
        }

        public INumber Mul(float a)
        {
            return FromDouble(AsInt * (double)a);
        }

        public INumber Mul(double a)
        {
            return FromDouble(AsInt * (double)a);
        }

        public INumber Mul(int a)
        {
            return FromDouble(AsInt * (double)a);
        }

        public INumber Mul(long a)
        {
            return FromDouble(AsInt * (double)a);
        }

        /// <summary>
        /// Divides in double, so a zero divisor does not throw: true divided by 0 is infinity,
        /// which is not 0, so the result is true.
        /// </summary>
        public INumber Div(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return FromDouble(AsInt / a.ToDouble());
        }

        public INumber Div(float a)
        {
            return FromDouble(AsInt / (double)a);
        }

        public INumber Div(double a)
        {
            return FromDouble(AsInt / (double)a);
        }

        public INumber Div(int a)
        {
            return FromDouble(AsInt / (double)a);
        }

        public INumber Div(long a)
        {
            return FromDouble(AsInt / (double)a);
        }

        public bool IsEqualTo(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return AsInt == a.ToDouble();
        }

        /// <summary>
        /// Checks only the tolerance for null, then makes the exact comparison of the
        /// single-argument overload, which in turn checks a for null.
        /// </summary>
        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
            return IsEqualTo(a);
        }

        /// <summary>
        /// The int 0 or 1 is converted to float before the comparison, so true equals 1.0f.
        /// </summary>
        public bool IsEqualTo(float a)
        {
            return AsInt == a;
        }

        public bool IsEqualTo(double a)
        {
            return AsInt == a;
        }

        public bool IsEqualTo(int a)
        {
            return AsInt == a;
        }

        public bool IsEqualTo(long a)
        {
            return AsInt == a;
        }

        /// <summary>
        /// True is greater than any value below 1, such as 0.5, while false is greater only than
        /// negative values.
        /// </summary>
        public bool IsGreaterThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return AsInt > a.ToDouble();
        }

        /// <summary>
        /// As with IsEqualTo, the tolerance is checked only for null and the comparison stays
        /// exact.
        /// </summary>
        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
            return IsGreaterThan(a);
        }

        public bool IsGreaterThan(float a)
        {
            return AsInt > a;
        }

        public bool IsGreaterThan(double a)
        {
            return AsInt > a;
        }

        public bool IsGreaterThan(int a)
        {
            return AsInt > a;
        }

        public bool IsGreaterThan(long a)
        {
            return AsInt > a;
        }

        public bool IsGreaterOrEqualThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return AsInt >= a.ToDouble();
        }

        /// <summary>
        /// The tolerance is checked only for null; the comparison is the exact one of the overload
        /// without it.
        /// </summary>
        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
            return IsGreaterOrEqualThan(a);
        }

        public bool IsGreaterOrEqualThan(float a)
        {
            return AsInt >= a;
        }

        public bool IsGreaterOrEqualThan(double a)
        {
            return AsInt >= a;
        }

        public bool IsGreaterOrEqualThan(int a)
        {
            return AsInt >= a;
        }

        public bool IsGreaterOrEqualThan(long a)
        {
            return AsInt >= a;
        }

        public bool IsLessThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return AsInt < a.ToDouble();
        }

        /// <summary>
        /// The tolerance is checked only for null; the comparison is the exact one of the overload
        /// without it.
        /// </summary>
        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
            return IsLessThan(a);
        }

        public bool IsLessThan(float a)
        {
            return AsInt < a;
        }

        public bool IsLessThan(double a)
        {
            return AsInt < a;
        }

        public bool IsLessThan(int a)
        {
            return AsInt < a;
        }

        public bool IsLessThan(long a)
        {
            return AsInt < a;
        }

        public bool IsLessOrEqualThan(INumber a)
        {
            if (a == null) throw new ArgumentNullException(nameof(a));
            return AsInt <= a.ToDouble();
        }

        /// <summary>
        /// The tolerance is checked only for null; the comparison is the exact one of the overload
        /// without it.
        /// </summary>
        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
            return IsLessOrEqualThan(a);
        }

        public bool IsLessOrEqualThan(float a)
        {
            return AsInt <= a;
        }

        public bool IsLessOrEqualThan(double a)
        {
            return AsInt <= a;
        }

        public bool IsLessOrEqualThan(int a)
        {
            return AsInt <= a;
        }

        public bool IsLessOrEqualThan(long a)
        {
            return AsInt <= a;
        }

        /// <summary>
        /// A boolean never holds NaN, and every conversion below yields 0 or 1.
        /// </summary>
        public bool IsNaN()
        {
            return false;
        }

        public double ToDouble()
        {
            return AsInt;
        }

        public float ToSingle()
        {
            return AsInt;
        }

        public int ToInt32()
        {
            return AsInt;
        }

        public long ToInt64()
        {
            return AsInt;
        }

        public ulong ToUInt64()
        {
            return (ulong)AsInt;
        }

        public ulong ToUInt32()
        {
            return (ulong)AsInt;
        }

        public ulong ToUInt16()
        {
            return (ulong)AsInt;
        }

        /// <summary>
        /// BitConverter writes a bool as a single byte, 1 for true and 0 for false, not at the
        /// width of an int.
        /// </summary>
        public byte[] GetBytes()
        {
            return BitConverter.GetBytes(_number);
        }

        /// <summary>
        /// The format string is not used; the text is the boolean's own name in the current
        /// culture, the same as the parameterless ToString.
        /// </summary>
        public string ToString(string format)
        {
            return _number.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Only the format provider reaches bool.ToString here; the format string is not applied.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return _number.ToString(formatProvider);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return _number.ToString(formatProvider);
        }

        public override string ToString()
        {
            return _number.ToString(CultureInfo.CurrentCulture);
        }
    }
}
