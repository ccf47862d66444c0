/*
 * Describes the 16-bit unsigned integer number type and builds UInt16Number values from numbers,
 * floats, strings, symbols, raw bytes and arbitrary objects. The constructors send input through
 * Convert.ToUInt16 or BitConverter, so out-of-range input throws OverflowException; string parsing
 * is the exception, returning null on failure instead. The metadata properties describe the type
 * to callers that handle numbers generically: range 0..65535, two bytes, unsigned, integer, no
 * decimals and "F00" formats. ConvertBinary reinterprets another number's bytes as this type.
 */
using System;
using System.Globalization;
using System.Reflection;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = false, Feature = "renaming")]
    public class UInt16NumberSet : INumberSet
    {
        #region INumberSet Members

        /// <summary>
        /// Reads a through ToInt32, so a negative signed value throws OverflowException instead of
        /// wrapping.
        /// </summary>
        public INumber CreateNumber(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            return new UInt16Number(Convert.ToUInt16(a.ToInt32()));
        }

        /// <summary>
        /// Convert.ToInt32 rounds ties to even, so 2.5f gives 2 and 3.5f gives 4. A value that
        /// rounds below zero throws OverflowException at the ToUInt16 step.
        /// </summary>
        public INumber CreateNumber(float a)
        {
            return new UInt16Number(Convert.ToUInt16(Convert.ToInt32(a)));
        }

        /// <summary>
        /// Math.Round also rounds ties to even by default, giving the same result as the float
        /// overload: 2.5 becomes 2.
        /// </summary>
        public INumber CreateNumber(double a)
        {
            return new UInt16Number(Convert.ToUInt16(Math.Round(a)));
        }

        public INumber CreateNumber(int a)
        {
            return new UInt16Number(Convert.ToUInt16(a));
        }

        public INumber CreateNumber(long a)
        {
            return new UInt16Number(Convert.ToUInt16(a));
        }

        public INumber CreateNumber(string a)
        {
            return CreateNumber(a, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding whitespace and a sign, so " 12 " parses. "-1",
        /// "70000", "1.5" and null all yield null rather than throwing.
        /// </summary>
        public INumber CreateNumber(string a, IFormatProvider formatProvider)
        {
            UInt16 valueRead;
            return UInt16.TryParse(a, NumberStyles.Integer, formatProvider, out valueRead) ? new UInt16Number(valueRead) : null;
        }

        /// <summary>
        /// Each symbol maps to the nearest value in range. π and E round to 3, the infinities clamp
        /// to 65535 and 0, and NaN, Zero and any other symbol become 0.
        /// </summary>
        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            UInt16Number value;
            switch (numberSymbol)
            {
                case NumberSymbol.π:
                    value = new UInt16Number(Convert.ToUInt16(Math.Round(Math.PI)));
                    break;
                case NumberSymbol.PositiveInfinity:
                    value = new UInt16Number(UInt16.MaxValue);
                    break;
                case NumberSymbol.E:
                    value = new UInt16Number(Convert.ToByte(Math.Round(Math.E)));   // not expected for integers
                    break;
                case NumberSymbol.One:
                    value = new UInt16Number(0x01);
                    break;
                case NumberSymbol.NegativeInfinity:
                    value = new UInt16Number(0x00);
                    break;
                case NumberSymbol.NotANumber:
                case NumberSymbol.Zero:
                    value = new UInt16Number(0x00);
                    break;
                    value = new UInt16Number(0x01);
                    break;
                default:
                    value = new UInt16Number(0x00);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Reads two bytes starting at offset in machine byte order, matching
        /// UInt16Number.GetBytes. BitConverter throws when fewer than two bytes follow offset.
        /// </summary>
        public INumber CreateNumber(ref byte[] array, int offset)
        {
            return new UInt16Number(BitConverter.ToUInt16(array, offset));
        }

        /// <summary>
        /// Converts through IConvertible with the invariant culture, so a string such as "1234"
        /// parses the same on every machine. A null object gives 0.
        /// </summary>
        public INumber CreateNumber(object a)
        {
            return new UInt16Number(Convert.ToUInt16(a, CultureInfo.InvariantCulture));
        }

        public int SignificantDecimalDigitsMaximumCount
        {
            get { return 0; } // integer. No decimals.
        }

        /// <summary>
        /// 1 is the smallest step between two distinct values of this type.
        /// </summary>
        public INumber ToleranceOffsetValue
        {
            get { return CreateNumber(1); }
        }

        public INumber MinValue
        {
            get { return new UInt16Number(UInt16.MinValue); }
        }

        public INumber MaxValue
        {
            get { return new UInt16Number(UInt16.MaxValue); }
        }
        public Byte ByteLength
        {
            get { return 2; }
        }

        public Boolean IsSigned
        {
            get { return false; }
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
        /// Copies the other number's bytes and zero-pads them to two bytes when shorter, so on
        /// little-endian machines a one-byte 0xFF becomes 255. When there are more bytes, only the
        /// first two are read. On little-endian, the Int32 70000 (bytes 70 11 01 00) becomes
        /// 0x1170, that is 4464. A null input gives null.
        /// </summary>
        public INumber ConvertBinary(INumber number)
        {
            if (number == null)
            {
                return null;
            }
            var bytes = number.GetBytes();
            if (bytes.Length < ByteLength)
            {
                var help = new Byte[ByteLength];
                for (var i = 0; i < bytes.Length; i++)
                {
                    help[i] = bytes[i];
                }
                bytes = help;
            }
            return new UInt16Number(BitConverter.ToUInt16(bytes, 0));
        }

        /// <summary>
        /// "F00" means fixed-point with zero decimals, matching
        /// SignificantDecimalDigitsMaximumCount of 0.
        /// </summary>
        public string NumberDisplayFormatString
        {
            get { return "F00"; }
        }

        public string NumberSerializationFormatString
        {
            get { return "F00"; }
        }

        #endregion

        /// <summary>
        /// Returns the short type label rather than a value.
        /// </summary>
        public override string ToString()
        {
            return "UINT";
        }
    }
}
