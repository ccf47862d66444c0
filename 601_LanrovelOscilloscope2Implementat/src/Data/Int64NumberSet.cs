/*
 * Creates Int64Number values from other numbers, primitives, strings, symbolic constants, raw
 * bytes and arbitrary objects. It also describes the 64-bit signed type through fixed properties
 * such as byte length and format strings. Floating inputs are rounded to whole numbers, and text
 * that does not parse yields null instead of throwing. ConvertBinary reinterprets another number's
 * bytes, not its value.
 */
using System;
using System.Globalization;
using System.Reflection;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	[Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
	public class Int64NumberSet : INumberSet
	{
		public INumber CreateNumber(INumber a)
		{
			if (a == null) throw new ArgumentNullException(nameof(a));
			return new Int64Number(a.ToInt64());
		}

		public INumber CreateNumber(float a)
		{
			return new Int64Number(Convert.ToInt64(a));
		}

		public INumber CreateNumber(double a)
		{
			// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
			// NaN, or a value beyond the Int64 range, makes Convert.ToInt64 throw
			// OverflowException.
			return new Int64Number(Convert.ToInt64(Math.Round(a)));
		}

		public INumber CreateNumber(Int32 a)
		{
			return new Int64Number(a);
		}

		public INumber CreateNumber(Int64 a)
		{
			return new Int64Number(a);
		}

		public INumber CreateNumber(string a)
		{
			return CreateNumber(a, CultureInfo.CurrentCulture);
		}

		public INumber CreateNumber(string a, IFormatProvider formatProvider)
		{
			// NumberStyles.Integer allows surrounding whitespace and a leading sign, but no
			// decimal point or group separators, so "1.5" and "1,000" fail. Any failure, including
			// a null string, returns null.
			if (Int64.TryParse(a, NumberStyles.Integer, formatProvider, out var res))
				return new Int64Number(res);

			return null;
		}

		public INumber CreateNumber(NumberSymbol numberSymbol)
		{
			// Starts at 0, which is the result for any symbol not listed below.
			var res = new Int64Number();
			switch (numberSymbol)
			{
				case NumberSymbol.NegativeInfinity:
					res = new Int64Number(Int64.MinValue);
					break;
				case NumberSymbol.Zero:
					res = new Int64Number(0);
					break;
				case NumberSymbol.E:
					// Constants are rounded to the nearest integer, so both E and π become 3.
					res = new Int64Number(Convert.ToInt64(Math.Round(Math.E)));
					break;
				case NumberSymbol.One:
					res = new Int64Number(1);
					break;
				case NumberSymbol.π:
					res = new Int64Number(Convert.ToInt64(Math.Round(Math.PI)));
					break;
				case NumberSymbol.ε:
					// 1 is the smallest positive step an integer can take.
					res = new Int64Number(1);
					break;
				case NumberSymbol.NotANumber:
					// The type has no NaN, so NotANumber maps to 0.
					res = new Int64Number(0);
					break;
				case NumberSymbol.PositiveInfinity:
					res = new Int64Number(Int64.MaxValue);
					break;
			}

			return res;
		}
		
		public INumber CreateNumber(ref byte[] array, int offset)
		{
			// Reads eight bytes starting at offset, in machine byte order. BitConverter throws if
			// fewer than eight bytes remain past offset. The array reference is never reassigned.
			return new Int64Number(BitConverter.ToInt64(array, offset));
		}

		public INumber CreateNumber(object a)
		{
			// Convert.ToInt64 with the invariant culture parses strings independently of the
			// current culture and rounds floating values. A null object returns 0.
			return new Int64Number(Convert.ToInt64(a, CultureInfo.InvariantCulture));
		}

		public int SignificantDecimalDigitsMaximumCount => 0;

		/// <summary>
		/// Builds a new value of 1 on each read, matching the smallest step of an integer.
		/// </summary>
		public INumber ToleranceOffsetValue => CreateNumber(1);

		public INumber MinValue => new Int64Number(Int64.MinValue);

		public INumber MaxValue => new Int64Number(Int64.MaxValue);
		public byte ByteLength => 8;
		public bool IsSigned => true;
		public bool IsFloat => false;
		public bool IsBool => false;


		public INumber ConvertBinary(INumber number)
		{
			if (number == null)
				return null;

			var bytes = number.GetBytes();
			// Shorter byte arrays are padded with zero bytes at the high indexes. On a
			// little-endian machine, an SByteNumber of -1 gives FF FF, which is padded to FF FF 00
			// 00 00 00 00 00 and reads back as 65535. Longer arrays contribute only their first
			// eight bytes.
			if (bytes.Length < ByteLength)
			{
				var newBytes = new byte[ByteLength];
				for (var i = 0; i < bytes.Length; i++)
				{
					newBytes[i] = bytes[i];
				}

				bytes = newBytes;
			}

			return new Int64Number(BitConverter.ToInt64(bytes, 0));
		}
		
		/// <summary>
		/// "F00" is fixed-point with zero decimals, matching SignificantDecimalDigitsMaximumCount
		/// of 0.
		/// </summary>
		public string NumberDisplayFormatString => "F00";
		public string NumberSerializationFormatString => "F00";

		public override string ToString()
		{
			return "LINT";
		}
	}
}
