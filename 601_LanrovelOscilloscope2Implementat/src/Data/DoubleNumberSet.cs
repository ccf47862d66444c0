/*
 * Creates DoubleNumber values from other numbers, primitives, text, named symbols and raw bytes.
 * It also describes the double number kind to callers: byte length, signedness, digit limit, value
 * bounds, format strings and a comparison tolerance. DoubleNumber keeps one static instance of
 * this class as its NumberSet, and its "A" formatting reads SignificantDecimalDigitsMaximumCount
 * from here.
 */
using System;
using System.Globalization;
using System.Reflection;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class DoubleNumberSet : INumberSet
    {
        public INumber CreateNumber(INumber a)
        {
            if (a == null)
            {
                throw new ArgumentNullException(nameof(a));
            }
            return new DoubleNumber(a.ToDouble()) as INumber;
        }

        public INumber CreateNumber(float a)
        {
            return new DoubleNumber(Convert.ToDouble(a)) as INumber;
        }

        public INumber CreateNumber(double a)
        {
            return new DoubleNumber(a) as INumber;
        }

        public INumber CreateNumber(int a)
        {
            return new DoubleNumber(Convert.ToDouble(a)) as INumber;
        }

        public INumber CreateNumber(long a)
        {
            return new DoubleNumber(Convert.ToDouble(a)) as INumber;
        }

        /// <summary>
        /// Parses with the current culture through the overload below.
        /// </summary>
        public INumber CreateNumber(string a)
        {
            return CreateNumber(a, CultureInfo.CurrentCulture);
        }

        public INumber CreateNumber(string a, IFormatProvider formatProvider)
        {
            double value;
            // NumberStyles.Float accepts surrounding white space, a leading sign, a decimal point
            // and an exponent, but no thousands separators, so "1,000" fails in the invariant
            // culture. A failed parse, including a null string, returns null instead of throwing.
            var success = double.TryParse(a, NumberStyles.Float, formatProvider, out value);
            return success ? new DoubleNumber(value) as INumber : null;
        }

        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            // Symbols not listed in the switch keep this default, whose value is 0.
            var value = default(DoubleNumber);
            switch (numberSymbol)
            {
                case NumberSymbol.NegativeInfinity:
                    value = new DoubleNumber(double.NegativeInfinity);
                    break;
                case NumberSymbol.NotANumber:
                    value = new DoubleNumber(double.NaN);
                    break;
                case NumberSymbol.One:
                    value = new DoubleNumber(1.0);
                    break;
                case NumberSymbol.π:
                    value = new DoubleNumber(Math.PI);
                    break;
                case NumberSymbol.PositiveInfinity:
                    value = new DoubleNumber(double.PositiveInfinity);
                    break;
                case NumberSymbol.Zero:
                    value = new DoubleNumber(0);
                    break;
                case NumberSymbol.E:
                    value = new DoubleNumber(Math.E);
                    break;
                case NumberSymbol.ε:
                    // double.Epsilon is the smallest positive subnormal double, about 4.94e-324,
                    // not the gap between 1 and the next double.
                    value = new DoubleNumber(double.Epsilon);
                    break;
            }
            return value;
        }

        public INumber CreateNumber(ref byte[] array, int offset)
        {
            // Reads eight bytes starting at offset in machine byte order. BitConverter throws when
            // fewer than eight bytes remain after offset.
            return new DoubleNumber(BitConverter.ToDouble(array, offset));
        }

        public INumber CreateNumber(object a)
        {
            // Uses the invariant culture, so a string argument must use a period as its decimal
            // separator whatever the current culture is. A null argument gives 0.
            return new DoubleNumber(Convert.ToDouble(a, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// DoubleNumber.AccurateFormat uses this as its digit budget.
        /// </summary>
        public int SignificantDecimalDigitsMaximumCount => 15;

        /// <summary>
        /// The ±1e50 bounds are fixed here and lie far inside the double range.
        /// </summary>
        public INumber MinValue => new DoubleNumber(-1E+50);

        public INumber MaxValue => new DoubleNumber(1E+50);

        public byte ByteLength => 8;

        public bool IsSigned => true;

        public bool IsFloat => true;

        public bool IsBool => false;

        /// <summary>
        /// Reinterprets the other number's bytes as a double instead of converting its value. A
        /// shorter array is zero-padded at the high indexes, so a four-byte source fills indexes 0
        /// to 3 and leaves 4 to 7 zero. Only the first eight bytes of a longer array are read.
        /// </summary>
        public INumber ConvertBinary(INumber number)
        {
            if (Equals(number, null))
            {
                return null;
            }
            var arrayValue = number.GetBytes();
            if (arrayValue.Length < ByteLength)
            {
                var arrayValueNew = new byte[ByteLength];
                for (var i = 0; i < arrayValue.Length; i++)
                {
                    arrayValueNew[i] = arrayValue[i];
                }
                arrayValue = arrayValueNew;
            }
            return new DoubleNumber(BitConverter.ToDouble(arrayValue, 0));
        }

        public string NumberDisplayFormatString => "A";

        /// <summary>
        /// "R" is the round-trip format, so serialized text parses back to the same double.
        /// </summary>
        public string NumberSerializationFormatString => "R";

        public override string ToString()
        {
            return "DOUBLE";
        }

        /// <summary>
        /// Builds a new 1e-6 value on each read.
        /// </summary>
        public INumber ToleranceOffsetValue => CreateNumber(0.000001);
    }
}
