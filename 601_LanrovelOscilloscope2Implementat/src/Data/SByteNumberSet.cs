/*
 * Creates SByteNumber values from other numbers, primitives, strings, symbolic constants and raw
 * bytes, and reports the properties of the signed 8-bit number type: range, size, signedness,
 * formatting and tolerance. Numeric inputs are rounded to a whole number, and Convert throws when
 * the result falls outside −128..127, while string parsing returns null instead. The byte-array
 * and ConvertBinary paths reinterpret bits rather than converting values.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System;
using System.Globalization;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    #region Constructor

    public class SByteNumberSet : INumberSet
    {
        #endregion Constructor

        #region CreateNumber

        public INumber CreateNumber(INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            // The other number is first rounded to an int by its own ToInt32; Convert.ToSByte then
            // throws OverflowException for anything outside −128..127, such as 300.
            return new SByteNumber(Convert.ToSByte(a.ToInt32()));
        }

        public INumber CreateNumber(float a)
        {
            // Convert.ToInt32 rounds half to even, so 2.5f gives 2 and 3.5f gives 4; 127.6f rounds
            // to 128 and throws, as does NaN.
            return new SByteNumber(Convert.ToSByte(Convert.ToInt32(a)));
        }

        public INumber CreateNumber(double a)
        {
            // Math.Round also rounds half to even (2.5 gives 2), and results beyond the sbyte
            // range throw rather than clamp.
            return new SByteNumber(Convert.ToSByte(Math.Round(a)));
        }

        public INumber CreateNumber(int a)
        {
            return new SByteNumber(Convert.ToSByte(a));
        }

        public INumber CreateNumber(long a)
        {
            return new SByteNumber(Convert.ToSByte(a));
        }

        public INumber CreateNumber(string a)
        {
            return CreateNumber(a, CultureInfo.CurrentCulture);
        }

        public INumber CreateNumber(string a, IFormatProvider formatProvider)
        {
            // NumberStyles.Integer accepts a leading sign and surrounding white space but no
            // decimal point, so "1.5" and the out-of-range "200" both return null.
            if (sbyte.TryParse(a, NumberStyles.Integer, formatProvider, out sbyte result))
            {
                return new SByteNumber(result);
            }
            else
            {
                return null;
            }
        }

        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            SByteNumber res = default;
            // The infinities clamp to the range ends, NaN becomes 0, ε becomes 1 as the smallest
            // nonzero step, and π and E both round to 3; any other symbol returns
            // default(SByteNumber).
            switch (numberSymbol)
            {
                case NumberSymbol.NegativeInfinity:
                    res = new SByteNumber(sbyte.MinValue);
                    break;
                case NumberSymbol.NotANumber:
                    res = new SByteNumber(0);
                    break;
                case NumberSymbol.One:
                case NumberSymbol.ε:
                    res = new SByteNumber(1);
                    break;
                case NumberSymbol.π:
                    res = new SByteNumber(Convert.ToSByte(Math.Round(Math.PI)));
                    break;
                case NumberSymbol.E:
                    res = new SByteNumber(Convert.ToSByte(Math.Round(Math.E)));
                    break;
                case NumberSymbol.PositiveInfinity:
                    res = new SByteNumber(sbyte.MaxValue);
                    break;
                case NumberSymbol.Zero:
                    res = new SByteNumber(0);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Creates the number.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="offset">the offset in the array</param>
        /// <returns>The number
        /// </returns>
        public INumber CreateNumber(ref byte[] array, int offset)
        {
            // Reads one byte as two's complement, so 0xFF gives −1 and 200 gives −56; offset must
            // lie inside the array.
            return new SByteNumber((sbyte)array[offset]);
        }

        public INumber CreateNumber(object a)
        {
            // Strings are parsed with the invariant culture; out-of-range or non-convertible
            // values throw.
            return new SByteNumber(Convert.ToSByte(a, CultureInfo.InvariantCulture));
        }
        #endregion CreateNumber

        /// <summary>
        /// Gets the significant decimal digits maximum count.
        /// </summary>
        /// <value>
        /// The significant decimal digits maximum count.
        /// </value>
        public int SignificantDecimalDigitsMaximumCount
        {
            get { return 0; }
        }

        public INumber ToleranceOffsetValue
        {
            // One unit is the smallest nonzero difference between two sbyte values.
            get { return CreateNumber(1); }
        }

        #region MinMax

        public INumber MinValue
        {
            get { return new SByteNumber(sbyte.MinValue); }
        }

        public INumber MaxValue
        {
            get { return new SByteNumber(sbyte.MaxValue); }
        }

        #endregion Min max

        public byte ByteLength
        {
            get { return 1; }
        }

        public bool IsSigned
        {
            get { return true; }
        }

        public bool IsFloat
        {
            get { return false; }
        }

        public bool IsBool
        {
            get { return false; }
        }

        public INumber ConvertBinary(INumber number)
        {
            if (number == null) { return null; }
            // Uses the source's raw bytes, not its value, and keeps only the first byte: a
            // SingleNumber 1.0f, stored as 00 00 80 3F on a little-endian machine, becomes 0.
            byte[] binary = number.GetBytes();
            // Padding only applies to an empty byte array, which then yields 0.
            if (binary.Length < ByteLength)
            {
                byte[] newBinary = new byte[ByteLength];
                for (int i = 0; i < binary.Length; i++)
                {
                    newBinary[i] = binary[i];
                }
                binary = newBinary;
            }
            return new SByteNumber(unchecked((sbyte)binary[0]));
        }

        /// <summary>
        /// Gets the number display format string.
        /// </summary>
        /// <value>
        /// The number display format string.
        /// </value>
        public string NumberDisplayFormatString
        {
            get { return "F00"; }
        }

        /// <summary>
        /// Gets the number serialization format string.
        /// </summary>
        /// <value>
        /// The number serialization format string.
        /// </value>
        public string NumberSerializationFormatString
        {
            get { return "F00"; }
        }

        #region String Output

        public override string ToString()
        {
            return "SINT";
        }

        #endregion String Output
    }
}
