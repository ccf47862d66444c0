using System;
using System.Globalization;
using System.Reflection;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    #region Constructor

    /// <summary>
    /// Renaming is excluded for the type name, so its name stays stable for lookup by name.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class SingleNumberSet : Engineering.Oscilloscope.Contracts.Model.Data.INumberSet
    {
        #endregion Constructor

        #region CreateNumber

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(Engineering.Oscilloscope.Contracts.Model.Data.INumber a)
        {
            if (a == null) { throw new ArgumentNullException(nameof(a)); }
            return new SingleNumber(a.ToSingle());
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(float a)
        {
            return new SingleNumber(a);
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(double a)
        {
            return new SingleNumber(Convert.ToSingle(a));
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(int a)
        {
            return new SingleNumber(Convert.ToSingle(a));
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(long a)
        {
            // Longs and ints above 2^24 lose low digits when narrowed to float; 16777217 becomes
            // 16777216.
            return new SingleNumber(Convert.ToSingle(a));
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(string a)
        {
            return CreateNumber(a, CultureInfo.CurrentCulture);
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(string a, IFormatProvider formatProvider)
        {
            // NumberStyles.Float allows signs, decimals and exponents but no thousands separators;
            // a failed parse returns null.
            if (float.TryParse(a, NumberStyles.Float, formatProvider, out float result))
            {
                return new SingleNumber(result);
            }
            else
            {
                return null;
            }
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol numberSymbol)
        {
            // An unhandled symbol returns the default struct, which holds 0.
            SingleNumber res = default;
            switch (numberSymbol)
            {
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.NegativeInfinity:
                    res = new SingleNumber(float.NegativeInfinity);
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.NotANumber:
                    res = new SingleNumber(float.NaN);
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.One:
                    res = new SingleNumber(1);
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.π:
                    res = new SingleNumber(Convert.ToSingle(Math.PI));
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.E:
                    res = new SingleNumber(Convert.ToSingle(Math.E));
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.PositiveInfinity:
                    res = new SingleNumber(float.PositiveInfinity);
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.Zero:
                    res = new SingleNumber(0);
                    break;
                case Engineering.Oscilloscope.Contracts.Model.Data.NumberSymbol.ε:
                    // float.Epsilon is the smallest positive denormal, not machine epsilon.
                    res = new SingleNumber(float.Epsilon);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Creates the number.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="offset">the offset in the array</param>
        /// <returns>
        /// The number
        /// </returns>
        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(ref byte[] array, int offset)
        {
            // Needs four bytes from the offset onward, or it throws ArgumentException.
            return new SingleNumber(BitConverter.ToSingle(array, offset));
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber CreateNumber(object a)
        {
            // Strings are parsed with the invariant culture, so "1.5" works whatever the current
            // locale.
            return new SingleNumber(Convert.ToSingle(a, CultureInfo.InvariantCulture));
        }

        #endregion CreateNumber

        #region MinMax

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber MinValue
        {
            get { return new SingleNumber(float.MinValue); }
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber MaxValue
        {
            get { return new SingleNumber(float.MaxValue); }
        }

        #endregion Min max

        #region Misc

        /// <summary>
        /// Gets the num bytes.
        /// </summary>
        /// <value>
        /// The num bytes.
        /// </value>
        public byte ByteLength
        {
            get {return 4; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is signed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is signed; otherwise, <c>false</c>.
        /// </value>
        public bool IsSigned
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is float.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is float; otherwise, <c>false</c>.
        /// </value>
        public bool IsFloat
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is bool.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bool; otherwise, <c>false</c>.
        /// </value>
        public bool IsBool
        {
            get { return false; }
        }

        public Engineering.Oscilloscope.Contracts.Model.Data.INumber ConvertBinary(Engineering.Oscilloscope.Contracts.Model.Data.INumber number)
        {
            if (number == null) { return null; }
            byte[] binary = number.GetBytes();
            // Inputs shorter than 4 bytes are zero-padded at the high end so BitConverter can read
            // a full float, for example from an SByteNumber's single byte.
            if (binary.Length < ByteLength)
            {
                byte[] newBinary = new byte[ByteLength];
                for (int i = 0; i < binary.Length; i++)
                {
                    newBinary[i] = binary[i];
                }
                binary = newBinary;
            }
            // Reinterprets the bits; for source types wider than 4 bytes only the first four are
            // read.
            return new SingleNumber(BitConverter.ToSingle(binary, 0));
        }

        /// <summary>
        /// Gets the significant decimal digits maximum count.
        /// </summary>
        /// <value>
        /// The significant decimal digits maximum count.
        /// </value>
        public int SignificantDecimalDigitsMaximumCount
        {
            // Seven digits match float precision and set how many digits the "A" format shows.
            get { return 7; }
        }

        /// <summary>
        /// Gets the number display format string.
        /// </summary>
        /// <value>
        /// The number display format string.
        /// </value>
        public string NumberDisplayFormatString
        {
            // Selects the significant-digit "A" path in SingleNumber.ToString.
            get { return "A"; }
        }

        /// <summary>
        /// Gets the number serialization format string.
        /// </summary>
        /// <value>
        /// The number serialization format string.
        /// </value>
        public string NumberSerializationFormatString
        {
            // "R" round-trips, so a parsed value equals the one serialized.
            get { return "R"; }
        }

        public override string ToString()
        {
            return "FLOAT";
        }

        /// <summary>
        /// Gets the tolerance offset.
        /// </summary>
        /// <value>
        /// The tolerance offset.
        /// </value>
        public Engineering.Oscilloscope.Contracts.Model.Data.INumber ToleranceOffsetValue
        {
            // A fixed absolute tolerance of 0.01, independent of the value's magnitude.
            get { return CreateNumber(0.01f); }
        }

        #endregion Misc
    }
}
