/*
 * Acts as factory and descriptor for Int16Number values. It turns floats, integers, strings,
 * symbols, raw bytes and objects into 16-bit integers, and it reports the type's range, size and
 * format strings. Fractional inputs are rounded with ties to even and range-checked by
 * Convert.ToInt16, which throws OverflowException outside -32768..32767. String parsing returns
 * null on failure instead of throwing. Int16Number reaches a shared instance of this class through
 * its NumberSet property.
 */
using System;
using System.Globalization;
using System.Reflection;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class Int16NumberSet : INumberSet
    {
        public INumber CreateNumber(INumber a)
        {
            if (a == null) throw new ArgumentNullException("a");
            return new Int16Number(Convert.ToInt16(a.ToInt32()));
        }

        /// <summary>
        /// Convert.ToInt32 rounds ties to even before the range check, so 2.5f gives 2 and 3.5f
        /// gives 4.
        /// </summary>
        public INumber CreateNumber(Single a)
        {
            return new Int16Number(Convert.ToInt16(Convert.ToInt32(a)));
        }

        /// <summary>
        /// Math.Round also rounds ties to even by default, so -2.5 gives -2 and 40000.4 gives
        /// 40000, which then throws OverflowException.
        /// </summary>
        public INumber CreateNumber(Double a)
        {
            return new Int16Number(Convert.ToInt16(Math.Round(a)));
        }

        public INumber CreateNumber(Int32 a)
        {
            return new Int16Number(Convert.ToInt16(a));
        }

        public INumber CreateNumber(Int64 a)
        {
            return new Int16Number(Convert.ToInt16(a));
        }

        public INumber CreateNumber(String a)
        {
            return CreateNumber(a, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// NumberStyles.Integer allows only surrounding whitespace and a leading sign, so "1.5",
        /// "40000" or a null string all return null rather than throwing.
        /// </summary>
        public INumber CreateNumber(String a, IFormatProvider formatProvider)
        {
            Int16 result;
            if (Int16.TryParse(a, NumberStyles.Integer, formatProvider, out result))
            {
                return new Int16Number(result);
            }

            return null;
        }

        /// <summary>
        /// Infinities clamp to the Int16 limits, π and e both round to 3, and any symbol not listed
        /// yields the default value 0.
        /// </summary>
        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            Int16Number result;
            switch (numberSymbol)
            {
                case NumberSymbol.NegativeInfinity:
                    result = new Int16Number(Int16.MinValue);
                    break;

                case NumberSymbol.Zero:
                    result = new Int16Number(0);
                    break;
                    
                case NumberSymbol.One:
                    result = new Int16Number(1);
                    break;

                case NumberSymbol.π:
                    result = new Int16Number(Convert.ToInt16(Math.Round(Math.PI)));
                    break;

                case NumberSymbol.PositiveInfinity:
                    result = new Int16Number(Int16.MaxValue);
                    break;

                case NumberSymbol.E:
                    result = new Int16Number(Convert.ToByte(Math.Round(Math.E)));
                    break;

                    result = new Int16Number(0);
                    break;

                    result = new Int16Number(1);
                    break;
                default:
                    result = new Int16Number();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reads two bytes starting at offset, in machine byte order; it throws when fewer than two
        /// bytes remain from offset.
        /// </summary>
        public INumber CreateNumber(ref Byte[] array, Int32 offset)
        {
            return new Int16Number(BitConverter.ToInt16(array, offset));
        }
        
        /// <summary>
        /// A string inside the object is parsed with invariant culture; a null object gives 0.
        /// </summary>
        public INumber CreateNumber(Object a)
        {
            return new Int16Number(Convert.ToInt16(a, CultureInfo.InvariantCulture));
        }

        public Int32 SignificantDecimalDigitsMaximumCount
        {
            get { return 0; }
        }

        /// <summary>
        /// One unit, the smallest step between two Int16 values.
        /// </summary>
        public INumber ToleranceOffsetValue
        {
            get { return CreateNumber(1); }
        }
        
        public INumber MinValue
        {
            get { return new Int16Number(Int16.MinValue); }
        }

        public INumber MaxValue
        {
            get { return new Int16Number(Int16.MaxValue); }
        }

        public Byte ByteLength
        {
            get { return 2; }
        }

        public Boolean IsSigned
        {
            get { return true; }
        }

        public Boolean IsFloat
        {
            get { return false; }
        }

        public Boolean IsBool
        {
            get { return false; }
        }

        /// <summary>
        /// Reinterprets the other number's bytes rather than its value. Shorter arrays are
        /// zero-filled at the higher indices, and longer ones contribute only their first two
        /// bytes. On a little-endian machine an Int32 of 70000 therefore becomes 4464 (70000 -
        /// 65536).
        /// </summary>
        public INumber ConvertBinary(INumber number)
        {
            if (number == null) return null;
            Byte[] value = number.GetBytes();
            if (value.Length < ByteLength)
            {
                Byte[] resizedValue = new Byte[ByteLength];
                for (Int32 index = 0; index < value.Length; ++index)
                {
                    resizedValue[index] = value[index];
                }

                value = resizedValue;
            }

            return new Int16Number(BitConverter.ToInt16(value, 0));
        }

        public String NumberDisplayFormatString
        {
            // Read by Int16Number.ToString().
            get { return "F00"; }
        }

        public String NumberSerializationFormatString
        {
            get { return "F00"; }
        }

        /// <summary>
        /// A short type label.
        /// </summary>
        public override string ToString()
        {
            return "INT";
        }
    }
}
