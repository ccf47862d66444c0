/*
 * Wraps a signed 64-bit integer as an INumber that is never NaN. Another INumber operand is first
 * reduced with its own ToInt64, and a float or double operand is first rounded to a whole number.
 * Every operation returns a new Int64Number and leaves the receiver unchanged. Comparisons with
 * float or double work the other way round: the stored value is promoted to the floating type.
 * Formatting and type metadata come from one Int64NumberSet, which all values share through a
 * static field filled on first use.
 */
using System;
using System.Globalization;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	internal struct Int64Number : INumber
	{
		/// <summary>
		/// The only instance state. It is readonly, so each operation builds a fresh struct, and
		/// default(Int64Number) holds 0.
		/// </summary>
		private readonly Int64 _number;
		/// <summary>
		/// Shared by every Int64Number. It is filled on the first read of NumberSet and reused
		/// after that.
		/// </summary>
		private static Int64NumberSet _factory;

		internal Int64Number(Int64 number)
		{
			_number = number;
		}

		/// <summary>
		/// The other operand is reduced with its own ToInt64 before the sum, so that type's
		/// conversion rules decide what is added.
		/// </summary>
		public INumber Add(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			return new Int64Number(_number + a.ToInt64());
		}

		public INumber Add(float a)
		{
			// Convert.ToInt64 rounds the float to the nearest whole number, ties to even, before
			// adding: Add(2.5f) adds 2 and Add(3.5f) adds 4. NaN or out-of-range values throw
			// OverflowException.
			return new Int64Number(_number + Convert.ToInt64(a));
		}

		public INumber Add(double a)
		{
			// The double is rounded the same way as in the float overload.
			return new Int64Number(_number + Convert.ToInt64(a));
		}

		public INumber Add(int a)
		{
			return new Int64Number(_number + a);
		}

		public INumber Add(long a)
		{
			return new Int64Number(_number + a);
		}

		public INumber Sub(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			return new Int64Number(_number - a.ToInt64());
		}

		public INumber Sub(float a)
		{
			return new Int64Number(_number - Convert.ToInt64(a));
		}

		public INumber Sub(double a)
		{
			return new Int64Number(_number - Convert.ToInt64(a));
		}

		public INumber Sub(int a)
		{
			return new Int64Number(_number - a);
		}

		public INumber Sub(long a)
		{
			return new Int64Number(_number - Convert.ToInt64(a));
		}

		public INumber Mul(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			return new Int64Number(_number * a.ToInt64());
		}

		public INumber Mul(float a)
		{
			// The factor is rounded first, so Mul(0.4f) multiplies by 0 and Mul(1.5f) multiplies
			// by 2.
			return new Int64Number(_number * Convert.ToInt64(a));
		}

		public INumber Mul(double a)
		{
			return new Int64Number(_number * Convert.ToInt64(a));
		}

		public INumber Mul(int a)
		{
			return new Int64Number(_number * a);
		}

		public INumber Mul(long a)
		{
			return new Int64Number(_number * a);
		}

		public INumber Div(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			// Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3. A divisor
			// whose ToInt64 is 0 throws DivideByZeroException.
			return new Int64Number(_number / a.ToInt64());
		}

		public INumber Div(float a)
		{
			// The divisor is rounded before dividing. Div(0.4f) therefore divides by 0 and throws
			// DivideByZeroException, and Div(2.5f) divides by 2.
			return new Int64Number(_number / Convert.ToInt64(a));
		}

		public INumber Div(double a)
		{
			return new Int64Number(_number / Convert.ToInt64(a));
		}

		public INumber Div(int a)
		{
			return new Int64Number(_number / a);
		}

		public INumber Div(long a)
		{
			return new Int64Number(_number / a);
		}

		public bool IsNaN()
		{
			// A 64-bit integer has no NaN representation. Int64NumberSet creates the NotANumber
			// symbol as 0.
			return false;
		}

		public double ToDouble()
		{
			return (double)_number;
		}

		public float ToSingle()
		{
			return (float)_number;
		}

		public int ToInt32()
		{
			// Convert.ToInt32 throws OverflowException for values outside the Int32 range; it does
			// not truncate.
			return Convert.ToInt32(_number);
		}

		public UInt64 ToUInt16()
		{
			// Convert.ToUInt16 throws OverflowException for values below 0 or above 65535. The
			// ushort is then widened to the UInt64 return type.
			return Convert.ToUInt16(_number);
		}

		public UInt64 ToUInt32()
		{
			return Convert.ToUInt32(_number);
		}

		public UInt64 ToUInt64()
		{
			// Any negative value throws OverflowException.
			return Convert.ToUInt64(_number);
		}

		public Int64 ToInt64()
		{
			return _number;
		}

		public byte[] GetBytes()
		{
			// Returns eight bytes in the machine byte order that BitConverter.IsLittleEndian
			// reports. Int64NumberSet.CreateNumber(ref byte[], int) reads them back in the same
			// order.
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

		public override string ToString()
		{
			// The display format comes from Int64NumberSet. "F00" prints no decimal places, so 42
			// shows as 42 with the current culture's sign.
			return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
		}

		public bool IsEqualTo(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			// An exception from the other operand's ToInt64 counts as not equal and is not passed
			// on.
			try
			{
				return _number.Equals(a.ToInt64());
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool IsEqualTo(INumber a, INumber tolerance)
		{
			// The tolerance is not consulted, so the result is the exact comparison. A null
			// tolerance is accepted.
			return IsEqualTo(a);
		}

		public bool IsEqualTo(float a)
		{
			// The long is promoted to float, which has 24 bits of precision, so 16777217 compares
			// equal to 16777216f.
			return _number == a;
		}

		public bool IsEqualTo(double a)
		{
			// Promotion to double is exact only up to 2^53 in magnitude. Beyond that, neighbouring
			// longs can compare equal to the same double.
			return _number == a;
		}

		public bool IsEqualTo(int a)
		{
			return _number.Equals(a);
		}

		public bool IsEqualTo(long a)
		{
			return _number.Equals(a);
		}
		
		public bool IsGreaterThan(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			return _number.CompareTo(a.ToInt64()) > 0;
		}

		public bool IsGreaterThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// a.Add and a.Sub run in the other operand's own type. With a non-negative tolerance
			// the second test is the weaker one, so the result is true when the value exceeds a
			// minus tolerance. Example: 10 against a = 10 with tolerance 1 checks 10 > 11 (false),
			// then 10 > 9 (true).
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
			return _number >= a.ToInt64();
		}

		public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// True when the value reaches either a + tolerance or a - tolerance. For 9 against a =
			// 10 with tolerance 1, the check 9 >= 9 holds.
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
			return _number < a.ToInt64();
		}

		public bool IsLessThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// True when the value is below either bound, so an equal value counts as less: 10
			// against a = 10 with tolerance 1 passes through 10 < 11.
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
			return _number <= a.ToInt64();
		}

		public bool IsLessOrEqualThan(INumber a, INumber tolerance)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			if (tolerance == null) throw new ArgumentNullException(nameof(tolerance));
			// True when the value is at most either bound. 11 against a = 10 with tolerance 1
			// passes through 11 <= 11.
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
		/// The first read creates the Int64NumberSet and stores it in the static field. Later
		/// reads, from any Int64Number, return that same object.
		/// </summary>
		public INumberSet NumberSet =>
			_factory ?? (_factory = new Int64NumberSet());

		/// <summary>
		/// Boxes the stored long, so callers receive an Int64 object.
		/// </summary>
		public object Value => _number;
	}
}
