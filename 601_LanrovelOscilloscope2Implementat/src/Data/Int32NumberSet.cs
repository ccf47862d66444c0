using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System;
using System.Globalization;
using System.Reflection;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// This class is a factory for creating new numbers.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming", ApplyToMembers = false)]
    public class Int32NumberSet : INumberSet
    {
        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <returns>A new number.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public INumber CreateNumber(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // The source's own ToInt32 decides how a fractional or out-of-range value is narrowed.
            return new Int32Number(a.ToInt32());
        }

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(float a) =>
            new Int32Number(Convert.ToInt32(a));

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(double a) =>
            new Int32Number(Convert.ToInt32(Math.Round(a)));

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(int a) =>
            new Int32Number(a);

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(long a) =>
            new Int32Number(Convert.ToInt32(a));

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(string a) =>
            CreateNumber(a, CultureInfo.CurrentCulture);

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value that the new instance refers to.</param>
        /// <param name="formatProvider">An System.IFormatProvider that supplies culture-specific format information about this instance.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(string a, IFormatProvider formatProvider) =>
            int.TryParse(a, System.Globalization.NumberStyles.Integer, formatProvider, out var number) ? new Int32Number(number) : null;

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="numberSymbol">A enum value that refers to a special value.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(NumberSymbol numberSymbol)
        {
            Int32Number number;
            switch (numberSymbol)
            {
                case NumberSymbol.NegativeInfinity:
                    number = new Int32Number(Int32.MinValue);
                    break;
                case NumberSymbol.Zero:
                    number = new Int32Number(0);
                    break;
                case NumberSymbol.One:
                    number = new Int32Number(1);
                    break;
                // Whole numbers have no smaller positive step, so Epsilon maps to 1, the same
                // value as ToleranceOffsetValue.
                case NumberSymbol.ε:
                    number = new Int32Number(1);
                    break;
                // An int has no NaN, so NaN maps to 0, and IsNaN on the result is false.
                case NumberSymbol.NotANumber:
                    number = new Int32Number(0);
                    break;
                case NumberSymbol.E:
                    // Rounding e (about 2.718) gives 3.
                    number = new Int32Number(Convert.ToInt32(Math.Round(Math.E)));
                    break;
                // The infinities map to the ends of the int range, so comparisons against them
                // behave like comparisons with the limits.
                case NumberSymbol.PositiveInfinity:
                    number = new Int32Number(Int32.MaxValue);
                    break;
                case NumberSymbol.π:
                    // Rounding pi (about 3.142) gives 3.
                    number = new Int32Number(Convert.ToInt32(Math.Round(Math.PI)));
                    break;
                default:
                    number = new Int32Number(0);
                    break;
            }

            return number;
        }
        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="array">A ByteArray containing the value</param>
        /// <param name="offset">The position in the array where the value starts.</param>
        /// <returns>A new number.</returns>
        public INumber CreateNumber(ref byte[] array, int offset) =>
            new Int32Number(BitConverter.ToInt32(array, offset));

        /// <summary>
        /// Creates a new instance of type <see cref="INumber"/>.
        /// </summary>
        /// <param name="a">A value of type object that is converted into <see cref="INumber"/>.</param>
        /// <returns>An instance of type <see cref="INumber"/> with the value of <paramref name="a"/>.</returns>
        public INumber CreateNumber(object a) =>
            new Int32Number(Convert.ToInt32(a, CultureInfo.InvariantCulture));

        /// <summary>
        /// Returns significant decimal digits for the number set.
        /// </summary>
        /// <value>Significant decimal digits.</value>
        public int SignificantDecimalDigitsMaximumCount => 0;
        /// <summary>
        /// Returns value which defines offset between two adjacent values.
        /// </summary>
        /// <value>Value of one.</value>
        public INumber ToleranceOffsetValue => CreateNumber(1);

        /// <summary>
        /// Returns the lowest possible value of this number set.
        /// </summary>
        /// <value>Minimum value.</value>
        public INumber MinValue => new Int32Number(Int32.MinValue);

        /// <summary>
        /// Returns the highest possible value of this number set.
        /// </summary>
        /// <value>Maximum value.</value>
        public INumber MaxValue => new Int32Number(Int32.MaxValue);
        /// <summary>
        /// Reports the length of current number type in bytes.
        /// </summary>
        public byte ByteLength => 4;

        /// <summary>
        /// Reports whether the number set is signed.
        /// </summary>
        public bool IsSigned => true;

        /// <summary>
        /// Reports whether the number set is float.
        /// </summary>
        public bool IsFloat => false;

        /// <summary>
        /// Reports whether the number set is bool.
        /// </summary>
        public bool IsBool => false;

        /// <summary>
        /// Converts the given <see cref="INumber"/> into a <see cref="INumber"/> containing the exact binary data for the numbers type.
        /// </summary>
        /// <param name="number">The <see cref="INumber"/>.</param>
        /// <returns>The exact same bitmask like it would be used by the device.</returns>
        public INumber ConvertBinary(INumber number)
        {
            if (number is null)
                return null;

            var old = number.GetBytes();
            // A shorter byte array, such as one from a 16-bit number, is zero-padded at its high
            // end to four bytes. This reproduces the same low bytes without sign extension.
            if (old.Length < ByteLength)
            {
                var array = new byte[ByteLength];
                for (var i = 0; i < old.Length; ++i)
                    array[i] = old[i];
                old = array;
            }

            // When the source gives more than four bytes, only the first four are read, keeping
            // the low-order part on a little-endian machine.
            return new Int32Number(BitConverter.ToInt32(old, 0));
        }

        /// <summary>
        /// F with zero decimals prints whole numbers with no fraction, for example 42 prints as
        /// "42".
        /// </summary>
        public string NumberDisplayFormatString => "F00";
        public string NumberSerializationFormatString => "F00";
        public override string ToString() => "DINT";

    }
}
