/*
 * Creates byte-array numbers by taking the raw bytes of a value: the BitConverter form of numbers,
 * ASCII for text, or a tail slice of a buffer. It describes this set as one byte wide and
 * unsigned. Symbol creation, MinValue, MaxValue and ConvertBinary return single ByteNumber values
 * instead of byte arrays.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.Globalization;
using System.Text;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
	public class ByteArrayNumberSet : INumberSet
	{
		public INumber CreateNumber(INumber a)
		{
			if (a == null) { throw new ArgumentNullException("a"); }
			// The result wraps whatever array the source's GetBytes returns.
			return new ByteArrayNumber(a.GetBytes());
		}

		public INumber CreateNumber(float a)
		{

			// BitConverter gives 4 bytes for float and int and 8 bytes for double and long, in
			// machine byte order.
			return new ByteArrayNumber(System.BitConverter.GetBytes(a));
		}

		public INumber CreateNumber(double a)
		{
			return new ByteArrayNumber(System.BitConverter.GetBytes(a));
		}

		public INumber CreateNumber(int a)
		{
			return new ByteArrayNumber(System.BitConverter.GetBytes(a));
		}

		public INumber CreateNumber(long a)
		{
			return new ByteArrayNumber(System.BitConverter.GetBytes(a));
		}

		public INumber CreateNumber(string a)
		{
			return CreateNumber(a, System.Globalization.CultureInfo.CurrentCulture);
		}

		public INumber CreateNumber(string a, System.IFormatProvider formatProvider)
		{
			// Each character becomes one ASCII byte; characters outside ASCII are encoded as '?'.
			// The formatProvider argument is never used.
			return new ByteArrayNumber(System.Text.Encoding.ASCII.GetBytes(a));
		}

		public INumber CreateNumber(NumberSymbol numberSymbol)
		{
			switch (numberSymbol)
			{
				case NumberSymbol.Zero:
					return new ByteNumber(0);
				case NumberSymbol.One:
					return new ByteNumber(1);
				case NumberSymbol.π:
					// Rounding leaves 3 for π and also 3 for e.
					return new ByteNumber(System.Convert.ToByte(System.Math.Round(Math.PI)));
				case NumberSymbol.E:
					return new ByteNumber(System.Convert.ToByte(System.Math.Round(Math.E)));
				case NumberSymbol.ε:
					return new ByteNumber(1);
				case NumberSymbol.NotANumber:
					return new ByteNumber(0);
				case NumberSymbol.NegativeInfinity:
					return new ByteNumber(0);
				case NumberSymbol.PositiveInfinity:
					return new ByteNumber(255);
				default:
					// Symbols that are not listed fall back to a default ByteNumber.
					return default(ByteNumber);
			}
		}

		public INumber CreateNumber(ref byte[] array, int offset)
		{
			// Copies from offset through the end of the array. An offset equal to the length gives
			// an empty array, so {1, 2, 3} at offset 1 yields {2, 3}.
			byte[] data = new byte[array.Length - offset];
			Array.Copy(array, offset, data, 0, data.Length);
			return new ByteArrayNumber(data);
		}

		public INumber CreateNumber(object a)
		{
			var byteArray = a as byte[];
			// Only a byte[] is wrapped, and it is not copied; any other object, including null,
			// gives an empty array.
			return byteArray != null ? new ByteArrayNumber(byteArray) : new ByteArrayNumber(new byte[0]);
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
				return new ByteNumber(0);
			}
		}

		public INumber MaxValue
		{
			get
			{
				return new ByteNumber(255);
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
				return false;
			}
		}

		public INumber ConvertBinary(INumber number)
		{
			if (number == null) { return null; }
			var data = number.GetBytes();
			// An empty source is padded to one zero byte, so data[0] can always be read. Only the
			// first byte of a longer source is kept.
			if (data.Length < this.ByteLength)
			{
				var swap = new byte[this.ByteLength];
				for (int i = 0; i < data.Length; i++)
				{
					swap[i] = data[i];
				}
				data = swap;
			}
			return new ByteNumber(data[0]);
		}

		public string NumberDisplayFormatString
		{
			get { return "F00"; }
		}

		public string NumberSerializationFormatString
		{
			get { return "F00"; }
		}

		public override String ToString()
		{
			return "BYTEARRAY";
		}
	}
}
