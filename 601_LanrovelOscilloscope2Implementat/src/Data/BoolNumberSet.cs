/*
 * Builds boolean numbers from integers, floating-point values, text, symbols and raw bytes, and
 * describes the boolean number set as one byte wide, unsigned and not floating-point. Every
 * numeric conversion maps zero to false and any nonzero value to true. The string parser returns
 * null for text it cannot read instead of throwing.
 */
using System;
using System.Globalization;
using System.Reflection;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	[Obfuscation(ApplyToMembers = false, Feature = "renaming", Exclude = true)]
	public class BoolNumberSet : INumberSet
	{
		public INumber CreateNumber(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			// The other number is first reduced to its Int32 value, so 5 becomes true and 0
			// becomes false.
			return new BoolNumber(System.Convert.ToBoolean(a.ToInt32()));
		}

		public INumber CreateNumber(float a)
		{
			// Convert.ToInt32 rounds to the nearest integer with ties to even, so 0.4 and 0.5 give
			// false while 0.6 gives true.
			return new BoolNumber(System.Convert.ToBoolean(System.Convert.ToInt32(a)));
		}

		public INumber CreateNumber(double a)
		{
			// Math.Round also breaks ties to even: 0.5 rounds to 0 (false) and 1.5 rounds to 2
			// (true).
			return new BoolNumber(System.Convert.ToBoolean(System.Math.Round(a)));
		}

		public INumber CreateNumber(int a)
		{
			return new BoolNumber(System.Convert.ToBoolean(a));
		}

		public INumber CreateNumber(long a)
		{
			return new BoolNumber(System.Convert.ToBoolean(a));
		}

		public INumber CreateNumber(string a)
		{
			return CreateNumber(a, System.Globalization.CultureInfo.CurrentCulture);
		}

		public INumber CreateNumber(string a, System.IFormatProvider formatProvider)
		{
			// Blank or whitespace-only text gives null. The formatProvider argument is never used.
			if (string.IsNullOrWhiteSpace(a)) { return null; }
			// The trimmed text is matched against TRUE or FALSE in any letter case, then against
			// the digits 1 and 0. Anything else falls through to bool.TryParse, and a failed parse
			// returns null.
			if (a.Trim().ToUpperInvariant() == "TRUE") { return new BoolNumber(true); }
			if (a.Trim().ToUpperInvariant() == "FALSE") { return new BoolNumber(false); }
			if (a.Trim() == "1") { return new BoolNumber(true); }
			if (a.Trim() == "0") { return new BoolNumber(false); }
			bool result;
			if (bool.TryParse(a, out result))
			{
				return new BoolNumber(result);
			}
			return null;
		}

		public INumber CreateNumber(NumberSymbol numberSymbol)
		{
			// Only One maps to true; Zero and every other symbol give false.
			switch (numberSymbol)
			{
				case NumberSymbol.Zero:
					return new BoolNumber(false);
				case NumberSymbol.One:
					return new BoolNumber(true);
				default:
					return new BoolNumber(false);
			}
		}

		public INumber CreateNumber(ref byte[] array, int offset)
		{
			// Only the single byte at offset is read; the other bytes in the array are ignored.
			return new BoolNumber(array[offset] != 0);
		}

		public INumber CreateNumber(object a)
		{
			// Convert.ToBoolean returns false for a null object.
			return new BoolNumber(System.Convert.ToBoolean(a, CultureInfo.InvariantCulture));
		}

		public int SignificantDecimalDigitsMaximumCount
		{
			get
			{
				return 0;
			}
		}

		public INumber ToleranceOffsetValue
		{
			get
			{
				return CreateNumber(1);
			}
		}

		public INumber MinValue
		{
			get
			{
				return new BoolNumber(false);
			}
		}

		public INumber MaxValue
		{
			get
			{
				return new BoolNumber(true);
			}
		}



		public byte ByteLength
		{
			get
			{
				return 1;
			}
		}
		public bool IsSigned
		{
			get
			{
				return false;
			}
		}
		public bool IsFloat
		{
			get
			{
				return false;
			}
		}
		public bool IsBool
		{
			get
			{
				return true;
			}
		}

		public INumber ConvertBinary(INumber number)
		{
			if (number == null) { return null; }
			var data = number.GetBytes();
			// An empty byte array is padded to one zero byte, so it converts to false instead of
			// failing when data[0] is read.
			if (data.Length < this.ByteLength)
			{
				var swap = new byte[this.ByteLength];
				for (int i = 0; i < data.Length; i++)
				{
					swap[i] = data[i];
				}
				data = swap;
			}
			return new BoolNumber(data[0] != 0);
		}

		public string NumberDisplayFormatString
		{
			get { return "F00"; }
		}

		public string NumberSerializationFormatString
		{
			get { return "R"; }
		}

		public override string ToString()
		{
			return "BOOL";
		}
	}
}
