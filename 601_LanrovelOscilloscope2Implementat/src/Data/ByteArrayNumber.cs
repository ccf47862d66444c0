using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.Globalization;
using System.Text;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	internal struct ByteArrayNumber : INumber
	{
		/// <summary>
		/// The array reference is stored without a copy, and readonly protects only the reference,
		/// not the contents. In default(ByteArrayNumber) this field is null, and every member that
		/// reads it then throws NullReferenceException.
		/// </summary>
		private readonly byte[] _number;

		/// <summary>
		/// A single static set is shared by all instances and is created on first access through
		/// NumberSet.
		/// </summary>
		private static ByteArrayNumberSet _factory;

		internal ByteArrayNumber(byte[] number)
		{
			_number = number;
		}

		/// <summary>
		/// Each byte gets the operand's Int32 value added. For example, bytes {10, 250} with an
		/// operand of 5 give {15, 255}, while an operand of 6 makes Convert.ToByte throw
		/// OverflowException on the second byte. The operand's ToInt32 is called once per byte.
		/// </summary>
		public INumber Add(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] + a.ToInt32());
			}
			return new ByteArrayNumber(result);
		}

		public INumber Add(float a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				// Convert.ToByte rounds the float sum to the nearest integer with ties to even
				// before the range check.
				result[i] = System.Convert.ToByte(_number[i] + a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Add(double a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] + a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Add(int a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] + a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Add(long a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] + a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Sub(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				// Subtraction works per byte in the same way; any result below 0 throws
				// OverflowException, so {3} minus 4 fails.
				result[i] = System.Convert.ToByte(_number[i] - a.ToInt32());
			}
			return new ByteArrayNumber(result);
		}

		public INumber Sub(float a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] - a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Sub(double a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] - a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Sub(int a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] - a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Sub(long a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] - a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Mul(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				// A product above 255 throws, so {200} multiplied by 2 fails; multiplying by 0
				// zeroes every byte.
				result[i] = System.Convert.ToByte(_number[i] * a.ToInt32());
			}
			return new ByteArrayNumber(result);
		}

		public INumber Mul(float a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] * a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Mul(double a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] * a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Mul(int a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] * a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Mul(long a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] * a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Div(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				// This is integer division, so 7 / 2 gives 3. A zero operand throws
				// DivideByZeroException.
				result[i] = System.Convert.ToByte(_number[i] / a.ToInt32());
			}
			return new ByteArrayNumber(result);
		}

		public INumber Div(float a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				// Floating division yields a fraction that Convert.ToByte rounds, so 7 / 2.0 gives
				// 3.5 and then 4. A zero divisor gives infinity, which Convert.ToByte rejects with
				// OverflowException.
				result[i] = System.Convert.ToByte(_number[i] / a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Div(double a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] / a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Div(int a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] / a);
			}
			return new ByteArrayNumber(result);
		}

		public INumber Div(long a)
		{
			byte[] result = new byte[_number.Length];
			for (int i = 0; i < _number.Length; i++)
			{
				result[i] = System.Convert.ToByte(_number[i] / a);
			}
			return new ByteArrayNumber(result);
		}

		public bool IsNaN()
		{
			return false;
		}

		public double ToDouble()
		{
			// BitConverter reads 8 bytes from index 0, so an array shorter than 8 bytes throws
			// ArgumentException. The 4-byte and 2-byte readers below need 4 and 2 bytes.
			return System.BitConverter.ToDouble(_number, 0);
		}

		public float ToSingle()
		{
			return System.BitConverter.ToSingle(_number, 0);
		}

		public int ToInt32()
		{
			return System.BitConverter.ToInt32(_number, 0);
		}

		public long ToInt64()
		{
			return System.BitConverter.ToInt64(_number, 0);
		}

		/// <summary>
		/// The 16-bit and 32-bit unsigned readers widen their result to UInt64.
		/// </summary>
		public UInt64 ToUInt16()
		{
			return System.BitConverter.ToUInt16(_number, 0);
		}

		public UInt64 ToUInt32()
		{
			return System.BitConverter.ToUInt32(_number, 0);
		}

		public UInt64 ToUInt64()
		{
			return System.BitConverter.ToUInt64(_number, 0);
		}

		public Byte[] GetBytes()
		{
			// Returns the stored array itself, not a copy, so a caller's writes change this
			// number.
			return _number;
		}
		public String ToString(String format)
		{
			// Bytes are written from the highest index down with no separator, so {0x01, 0x02}
			// with format "X2" gives "0201".
			StringBuilder sb = new StringBuilder();
			if (_number.Length > 0)
			{
				for (int i = _number.Length - 1; i >= 0; --i)
				{
					sb.Append(_number[i].ToString(format, CultureInfo.CurrentCulture));
				}
			}
			return sb.ToString();
		}

		public String ToString(String format, IFormatProvider formatProvider)
		{
			StringBuilder sb = new StringBuilder();
			if (_number.Length > 0)
			{
				for (int i = _number.Length - 1; i >= 0; --i)
				{
					sb.Append(_number[i].ToString(format, formatProvider));
				}
			}
			return sb.ToString();
		}

		public String ToString(IFormatProvider formatProvider)
		{
			StringBuilder sb = new StringBuilder();
			if (_number.Length > 0)
			{
				for (int i = _number.Length - 1; i >= 0; --i)
				{
					sb.Append(_number[i].ToString(formatProvider));
				}
			}
			return sb.ToString();
		}

		public override String ToString()
		{
			// The format comes from the shared set, which returns "F00", that is fixed-point with
			// no decimals. For example, {1, 255} prints as "2551".
			StringBuilder sb = new StringBuilder();
			if (_number.Length > 0)
			{
				for (int i = _number.Length - 1; i >= 0; --i)
				{
					sb.Append(_number[i].ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture));
				}
			}
			return sb.ToString();
		}

		public bool IsEqualTo(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			// Both sides are read as 8-byte integers. Any exception, such as one side having fewer
			// than 8 bytes, is treated as not equal instead of being passed on.
			try { return this.ToInt64() == a.ToInt64(); }
			catch (Exception) { return false; }
		}

		public bool IsEqualTo(INumber a, INumber tolerance)
		{
			// The tolerance is not used; this is the plain Int64 equality above.
			return IsEqualTo(a);
		}

		public bool IsEqualTo(float a)
		{
			return ToSingle() == a;
		}

		public bool IsEqualTo(double a)
		{
			return ToDouble() == a;
		}

		public bool IsEqualTo(int a)
		{
			return ToInt32() == a;
		}

		public bool IsEqualTo(long a)
		{
			return ToInt64() == a;
		}

		public bool IsGreaterThan(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			return this.ToInt64() > a.ToInt64();
		}

		public bool IsGreaterThan(INumber a, INumber tolerance)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			// The tolerance is applied through the operand's own Add and Sub. The result is true
			// if this value exceeds either a + tolerance or a − tolerance, so it is at least as
			// permissive as exceeding a − tolerance. A null tolerance is passed on unchecked.
			return this.IsGreaterThan(a.Add(tolerance)) || this.IsGreaterThan(a.Sub(tolerance));
		}

		public bool IsGreaterThan(float a)
		{
			return ToSingle() > a;
		}

		public bool IsGreaterThan(double a)
		{
			return ToDouble() > a;
		}

		public bool IsGreaterThan(int a)
		{
			return ToInt32() > a;
		}

		public bool IsGreaterThan(long a)
		{
			return ToInt64() > a;
		}

		public bool IsGreaterOrEqualThan(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			return this.ToInt64() >= a.ToInt64();
		}

		public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			// This uses the same two-sided tolerance pattern as IsGreaterThan, built on the
			// greater-or-equal test.
			return this.IsGreaterOrEqualThan(a.Add(tolerance)) || this.IsGreaterOrEqualThan(a.Sub(tolerance));
		}

		public bool IsGreaterOrEqualThan(float a)
		{
			return ToSingle() >= a;
		}

		public bool IsGreaterOrEqualThan(double a)
		{
			return ToDouble() >= a;
		}

		public bool IsGreaterOrEqualThan(int a)
		{
			return ToInt32() >= a;
		}

		public bool IsGreaterOrEqualThan(long a)
		{
			return ToInt64() >= a;
		}

		public bool IsLessThan(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			return this.ToInt64() < a.ToInt64();
		}

		public bool IsLessThan(INumber a, INumber tolerance)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			// True if this value is below either a + tolerance or a − tolerance.
			return this.IsLessThan(a.Add(tolerance)) || this.IsLessThan(a.Sub(tolerance));
		}

		public bool IsLessThan(float a)
		{
			return ToSingle() < a;
		}

		public bool IsLessThan(double a)
		{
			return ToDouble() < a;
		}

		public bool IsLessThan(int a)
		{
			return ToInt32() < a;
		}

		public bool IsLessThan(long a)
		{
			return ToInt64() < a;
		}

		public bool IsLessOrEqualThan(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			return this.ToInt64() <= a.ToInt64();
		}

		public bool IsLessOrEqualThan(INumber a, INumber tolerance)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			return this.IsLessOrEqualThan(a.Add(tolerance)) || this.IsLessOrEqualThan(a.Sub(tolerance));
		}

		public bool IsLessOrEqualThan(float a)
		{
			return ToSingle() <= a;
		}

		public bool IsLessOrEqualThan(double a)
		{
			return ToDouble() <= a;
		}

		public bool IsLessOrEqualThan(int a)
		{
			return ToInt32() <= a;
		}

		public bool IsLessOrEqualThan(long a)
		{
			return ToInt64() <= a;
		}

		public INumberSet NumberSet
		{
			// The static set is created lazily with ??=-style logic and has no locking.
			get { return _factory ?? (_factory = new ByteArrayNumberSet()); }
		}

		/// <summary>
		/// Exposes the same array that GetBytes returns.
		/// </summary>
		public object Value
		{ get { return _number; } }
	}
}
