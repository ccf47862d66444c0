/*
 * Wraps a signed 8-bit integer as an INumber that is never NaN. Arithmetic runs in the wider type
 * of the operand (int, long, float or double). Convert.ToSByte then brings the result back,
 * rounding fractional results to the nearest whole number with ties to even, and throwing
 * OverflowException for anything outside -128 to 127. Another INumber operand is first reduced
 * with its own ToInt32. Comparisons promote the stored value and never convert back. Formatting
 * and metadata come from one SByteNumberSet cached in a static field.
 */
using System;
using System.Globalization;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	internal struct SByteNumber : INumber
	{
		/// <summary>
		/// Readonly, so every operation builds a new struct, and default(SByteNumber) holds 0.
		/// </summary>
		private readonly SByte _number;
		/// <summary>
		/// Shared by all SByteNumber values. It is created on the first read of NumberSet.
		/// </summary>
		private static SByteNumberSet _factory;

		internal SByteNumber(SByte number)
		{
			_number = number;
		}

		public INumber Add(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			// The sum is an int, so the range check happens only in Convert.ToSByte: 100 + 50 =
			// 150 throws OverflowException instead of wrapping.
			return new SByteNumber(Convert.ToSByte(_number + a.ToInt32()));
		}

		public INumber Add(float a)
		{
			// The sum is a float, and Convert.ToSByte rounds it with ties to even: 1 + 0.5f = 1.5
			// gives 2, and 2 + 0.5f = 2.5 also gives 2.
			return new SByteNumber(Convert.ToSByte(_number + a));
		}

		public INumber Add(double a)
		{
			return new SByteNumber(Convert.ToSByte(_number + a));
		}

		public INumber Add(int a)
		{
			return new SByteNumber(Convert.ToSByte(_number + a));
		}

		public INumber Add(long a)
		{
			// sbyte + long is computed as a long and then range-checked by Convert.ToSByte.
			return new SByteNumber(Convert.ToSByte(_number + a));
		}

		public INumber Sub(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			// Follows the same pattern as Add: the int difference is range-checked, so -100 - 50
			// throws OverflowException.
			return new SByteNumber(Convert.ToSByte(_number - a.ToInt32()));
		}

		public INumber Sub(float a)
		{
			return new SByteNumber(Convert.ToSByte(_number - a));
		}

		public INumber Sub(double a)
		{
			return new SByteNumber(Convert.ToSByte(_number - a));
		}

		public INumber Sub(int a)
		{
			return new SByteNumber(Convert.ToSByte(_number - a));
		}

		public INumber Sub(long a)
		{
			return new SByteNumber(Convert.ToSByte(_number - a));
		}

		public INumber Mul(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			return new SByteNumber(Convert.ToSByte(_number * a.ToInt32()));
		}

		public INumber Mul(float a)
		{
			// The float product is rounded, so 3 * 0.5f = 1.5 becomes 2 and 5 * 0.5f = 2.5 also
			// becomes 2.
			return new SByteNumber(Convert.ToSByte(_number * a));
		}

		public INumber Mul(double a)
		{
			return new SByteNumber(Convert.ToSByte(_number * a));
		}

		public INumber Mul(int a)
		{
			return new SByteNumber(Convert.ToSByte(_number * a));
		}

		public INumber Mul(long a)
		{
			return new SByteNumber(Convert.ToSByte(_number * a));
		}

		public INumber Div(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			// Integer division truncates toward zero, so -7 / 2 is -3. A divisor whose ToInt32 is
			// 0 throws DivideByZeroException. -128 divided by -1 gives 128 as an int, which
			// Convert.ToSByte rejects with OverflowException.
			return new SByteNumber(Convert.ToSByte(_number / a.ToInt32()));
		}

		public INumber Div(float a)
		{
			// Float division keeps the fraction until Convert.ToSByte rounds it, so 7 / 2f = 3.5
			// gives 4 while Div(2) gives 3. Dividing by 0f yields infinity, which makes
			// Convert.ToSByte throw OverflowException.
			return new SByteNumber(Convert.ToSByte(_number / a));
		}

		public INumber Div(double a)
		{
			return new SByteNumber(Convert.ToSByte(_number / a));
		}

		public INumber Div(int a)
		{
			return new SByteNumber(Convert.ToSByte(_number / a));
		}

		public INumber Div(long a)
		{
			// Division is done in long, so Div(0L) throws DivideByZeroException.
			return new SByteNumber(Convert.ToSByte(_number / a));
		}

		public bool IsNaN()
		{
			return false;
		}

		public double ToDouble()
		{
			return Convert.ToDouble(_number);
		}

		public float ToSingle()
		{
			return Convert.ToSingle(_number);
		}

		public int ToInt32()
		{
			// Every sbyte fits in an int, so this conversion is exact and cannot throw.
			return _number;
		}

		public Int64 ToInt64()
		{
			return Convert.ToInt64(_number);
		}

		public UInt64 ToUInt16()
		{
			// Any negative value throws OverflowException. The ushort is then widened to the
			// UInt64 return type.
			return Convert.ToUInt16(_number);
		}

		public UInt64 ToUInt32()
		{
			return Convert.ToUInt32(_number);
		}

		public UInt64 ToUInt64()
		{
			// Negative values throw OverflowException.
			return Convert.ToUInt64(_number);
		}

		public byte[] GetBytes()
		{
			// The value is widened to Int16 first, giving two sign-extended bytes instead of one.
			// On a little-endian machine, -1 becomes FF FF and 5 becomes 05 00.
			return BitConverter.GetBytes((Int16)_number);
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

		public override string ToString()
		{
			// The display format is read from the cached SByteNumberSet.
			return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
		}

		public bool IsEqualTo(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			try
			{
				// An exception from the other operand's ToInt32 counts as not equal. One example
				// is an Int64Number outside the Int32 range.
				return _number == a.ToInt32();
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool IsEqualTo(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// Both arguments must be non-null, but the tolerance is then unused and the comparison
			// is exact.
			return IsEqualTo(a);
		}

		public bool IsEqualTo(float a)
		{
			// Every sbyte is exactly representable as a float, so 5 equals 5.0f and differs from
			// 5.1f.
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
			if (a == null) throw new ArgumentNullException(nameof(a));
			// Unlike in IsEqualTo, an exception from a.ToInt32 is not caught here. An Int64Number
			// holding 3000000000 makes Convert.ToInt32 throw OverflowException.
			return _number > a.ToInt32();
		}

		public bool IsGreaterThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// The other operand's Add and Sub compute the bounds. An SByteNumber of 127 with
			// tolerance 1 therefore throws OverflowException from a.Add before any comparison.
			// Otherwise, 10 against a = 10 with tolerance 1 checks 10 > 11, then 10 > 9, and
			// returns true.
			return IsGreaterThan(a.Add(tolerance)) || IsGreaterThan(a.Sub(tolerance));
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
			if (a == null) throw new ArgumentNullException(nameof(a));
			return _number >= a.ToInt32();
		}

		public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// True when the value reaches either bound. 9 against 10 with tolerance 1 succeeds
			// through 9 >= 9.
			return IsGreaterOrEqualThan(a.Add(tolerance)) || IsGreaterOrEqualThan(a.Sub(tolerance));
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
			if (a == null) throw new ArgumentNullException(nameof(a));
			return _number < a.ToInt32();
		}

		public bool IsLessThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// An equal value counts as less: 10 against 10 with tolerance 1 succeeds through 10 <
			// 11.
			return IsLessThan(a.Add(tolerance)) || IsLessThan(a.Sub(tolerance));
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
			if (a == null) throw new ArgumentNullException(nameof(a));
			return _number <= a.ToInt32();
		}

		public bool IsLessOrEqualThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// True when the value is at most either bound. 11 against 10 with tolerance 1 succeeds
			// through 11 <= 11.
			return IsLessOrEqualThan(a.Add(tolerance)) || IsLessOrEqualThan(a.Sub(tolerance));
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

		/// <summary>
		/// The first read creates the SByteNumberSet and keeps it in the static field for all later
		/// reads from any SByteNumber.
		/// </summary>
		public INumberSet NumberSet =>
			_factory ?? (_factory = new SByteNumberSet());

		/// <summary>
		/// Boxes the sbyte, so callers receive an SByte object.
		/// </summary>
		public object Value => _number;
	}
}
