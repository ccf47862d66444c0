/*
 * Factory and metadata for the 8-bit unsigned representation: it turns other numbers, primitives,
 * strings, symbols, raw bytes and boxed objects into ByteNumber values. It describes the set as
 * one byte wide, unsigned and whole-numbered, with bounds 0 and 255. Numeric inputs are
 * range-checked by Convert.ToByte, so values outside 0..255 throw OverflowException, whereas
 * string parsing reports failure by returning null. ByteNumber reaches a shared instance through
 * its NumberSet property for formatting.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.Reflection;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// Factory to create USINT number representations.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class ByteNumberSet : INumberSet
    {
        #region Public Methods
        /// <inheritdoc />
        public INumber CreateNumber(INumber a)
        {
            if (null == a)
            {
                throw new ArgumentNullException("a");
            }

            // Values from a.ToInt32 that fall outside the range, such as 300 or -1, throw
            // OverflowException.
            return (INumber)new ByteNumber(Convert.ToByte(a.ToInt32()));
        }

        /// <inheritdoc />
        public INumber CreateNumber(float a)
        {
            // Convert.ToInt32 rounds half to even before the range check: 2.5f gives 2, 3.5f gives
            // 4, and 255.6f rounds to 256 and throws.
            return new ByteNumber(Convert.ToByte(Convert.ToInt32(a)));
        }

        /// <inheritdoc />
        public INumber CreateNumber(double a)
        {
            // Math.Round also rounds half to even by default, so 2.5 gives 2 and 254.5 gives 254.
            return new ByteNumber(Convert.ToByte(Math.Round(a)));
        }

        /// <inheritdoc />
        public INumber CreateNumber(int a)
        {
            return new ByteNumber(Convert.ToByte(a));
        }

        /// <inheritdoc />
        public INumber CreateNumber(long a)
        {
            return new ByteNumber(Convert.ToByte(a));
        }

        /// <inheritdoc />
        public INumber CreateNumber(string a)
        {
            return this.CreateNumber(a, CultureInfo.CurrentCulture);
        }

        /// <inheritdoc />
        public INumber CreateNumber(string a, IFormatProvider formatProvider)
        {
            // Accepts surrounding whitespace and a leading sign. Null, empty, fractional or
            // out-of-range text such as "1.5" or "256" fails the parse.
            if (Byte.TryParse(a, NumberStyles.Integer, formatProvider, out byte converted))
            {
                return new ByteNumber(converted);
            }
            // Unparsable text is reported by returning null, so callers must check the result
            // instead of catching an exception.
            return null;
        }

        /// <inheritdoc />
        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            var converted = new ByteNumber();
            // Each symbol maps to a nearby byte: π and e both round to 3, the smallest step ε is
            // 1, and positive infinity saturates to 255. Not-a-number, negative infinity and any
            // other symbol become 0.
            switch (numberSymbol)
            {
                case NumberSymbol.Zero:
                    converted = new ByteNumber(0);
                    break;
                case NumberSymbol.One:
                    converted = new ByteNumber(1);
                    break;
                case NumberSymbol.π:
                    converted = new ByteNumber(Convert.ToByte(Math.Round(Math.PI)));
                    break;
                case NumberSymbol.E:
                    converted = new ByteNumber(Convert.ToByte(Math.Round(Math.E)));
                    break;
                case NumberSymbol.ε:
                    converted = new ByteNumber(1);
                    break;
                case NumberSymbol.NotANumber:
                    converted = new ByteNumber(0);
                    break;
                case NumberSymbol.NegativeInfinity:
                    converted = new ByteNumber(0);
                    break;
                case NumberSymbol.PositiveInfinity:
                    converted = new ByteNumber(255);
                    break;
                default:
                    converted = new ByteNumber(0);
                    break;
            }

            return converted;
        }

        /// <inheritdoc />
        public INumber CreateNumber(ref byte[] array, int offset)
        {
            // Reads exactly one byte and never writes to the array; an offset outside the array
            // throws IndexOutOfRangeException.
            return new ByteNumber(array[offset]);
        }

        /// <inheritdoc />
        public INumber CreateNumber(object a)
        {
            // Strings are parsed with the invariant culture, and floating values are rounded half
            // to even. A null object gives 0, and a value that does not implement IConvertible
            // throws InvalidCastException.
            return new ByteNumber(Convert.ToByte(a, CultureInfo.InvariantCulture));
        }

        /// <inheritdoc />
        public int SignificantDecimalDigitsMaximumCount => 0;
        #endregion Public Methods

        #region Public Properties

        /// <inheritdoc />
        public INumber ToleranceOffsetValue => CreateNumber(1);

        /// <inheritdoc />
        public INumber MinValue => new ByteNumber(Byte.MinValue);

        /// <inheritdoc />
        public INumber MaxValue => new ByteNumber(Byte.MaxValue);

        /// <inheritdoc />
        public byte ByteLength => sizeof(byte);

        /// <inheritdoc />
        public bool IsSigned => false;

        /// <inheritdoc />
        public bool IsFloat => false;

        /// <inheritdoc />
        public bool IsBool => false;
        #endregion Public Properties

        #region Public Methods

        /// <inheritdoc />
        public INumber ConvertBinary(INumber number)
        {
            if (null == number)
            {
                return null;
            }
            // Reinterprets the other number's raw bytes instead of its value: if GetBytes returns
            // {44, 1}, the result is 44, not 300.
            var arr = number.GetBytes();
            // With a byte length of 1, only an empty array is short enough to be padded, and that
            // zero-filled copy yields 0.
            if (arr.Length < ((INumberSet)this).ByteLength)
            {
                var tmp = new byte[((INumberSet)this).ByteLength];
                for (int i = 0; i < arr.Length; ++i)
                {
                    tmp[i] = arr[i];
                }
                arr = tmp;
            }
            return new ByteNumber(arr[0]);
        }
        #endregion

        #region Public Class Properties

        /// <summary>
        /// ToString format
        /// </summary>
        public string NumberDisplayFormatString => "F00";

        /// <summary>
        /// ToString format
        /// </summary>
        public string NumberSerializationFormatString => "F00";
        #endregion

        #region Public Methods
        /// <inheritdoc />
        public override string ToString()
        {
            // This is the label under which this number set is displayed.
            return "USINT";
        }
        #endregion
    }
}
