namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	#region Using

	using System;
	using System.Globalization;
    using System.Reflection;
	using Engineering.Oscilloscope.Contracts.Model.Data;

	#endregion

	/// <summary>
	/// A class to implement the factory pattern for integer data objects, which are defined in <see cref="UInt64Number"/>.
	/// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
    public class UInt64NumberSet : INumberSet
    {
		#region Methods

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

			// The other number is converted through its own ToUInt64, so a value it cannot
			// represent throws there.
			return new UInt64Number(Convert.ToUInt64(a.ToUInt64()));
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(float a)
		{
			return new UInt64Number(Convert.ToUInt64(a));
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(double a)
		{
			// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4; negative
			// results throw OverflowException.
			return new UInt64Number(Convert.ToUInt64(Math.Round(a)));
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(int a)
		{
			return new UInt64Number(Convert.ToUInt64(a));
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(long a)
		{
			return new UInt64Number(Convert.ToUInt64(a));
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(string a)
		{
	       return CreateNumber(a, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <param name="formatProvider">
		/// The format provider.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(string a, IFormatProvider formatProvider)
		{
		    ulong result;

		    // Only an optional sign, digits and surrounding white space are accepted; a null
		    // string, empty input, decimals, group separators or values out of range make the
		    // parse fail.
		    if (ulong.TryParse(a, NumberStyles.Integer, formatProvider, out result))
		    {
                return new UInt64Number(result);
		    }

		    // Callers must handle null for unparsable input rather than expect an exception.
		    return null;
		}

		/// <summary>
		/// Creates the specified number object.
		/// </summary>
		/// <param name="numberSymbol">
		/// A predefined number symbol.
		/// </param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(NumberSymbol numberSymbol)
		{
			UInt64Number value;
            switch (numberSymbol)
            {
                case NumberSymbol.Zero:
                case NumberSymbol.NegativeInfinity:
					// The minimum of an unsigned type coincides with zero.
					value = new UInt64Number(0);
                    break;
                case NumberSymbol.One:
                case NumberSymbol.ε:
					value = new UInt64Number(1);
                    break;
                case NumberSymbol.π:
					// Rounded to 3, the nearest integer.
					value = new UInt64Number(Convert.ToUInt64(Math.Round(Math.PI)));
                    break;
                case NumberSymbol.E:
					// Rounded to 3, the nearest integer.
					value = new UInt64Number(Convert.ToUInt64(Math.Round(Math.E)));
                    break;
                case NumberSymbol.PositiveInfinity:
					// Infinity maps to long.MaxValue, not ulong.MaxValue, which keeps it positive
					// when read back through ToInt64.
					value = new UInt64Number(Convert.ToUInt64(long.MaxValue));
                    break;

                // .NET-like NaN symbol is not available for this type.
                default:
					value = new UInt64Number(0);
                    break;
            }

            return value;
		}

		/// <summary>
		/// Creates a specific number object from the bytes.
		/// </summary>
		/// <param name="array">The memory array containing the data.</param>
		/// <param name="offset">The offset, at which data starts.</param>
		/// <returns>
		/// A <see cref="INumber"/> object.
		/// </returns>
		public INumber CreateNumber(ref byte[] array, int offset)
		{
		    // Reads 8 bytes from offset in machine byte order; throws if fewer than 8 bytes remain
		    // after offset.
		    return new UInt64Number(BitConverter.ToUInt64(array, offset));
		}

		/// <summary>
		/// Creates a number.
		/// </summary>
		/// <param name="a">THe value from which the a number should be created.</param>
		/// <returns>
		/// A number.
		/// </returns>
		public INumber CreateNumber(object a)
		{
		    // Throws for values that cannot convert; rounding of floating values follows
		    // Convert.ToUInt64.
		    return new UInt64Number(Convert.ToUInt64(a, CultureInfo.InvariantCulture));
		}

        #endregion

		#region Methods to get constant numbers

        /// <summary>
        /// Gets the number of significant decimal digits.
        /// </summary>
        /// <value>
        /// Number of significant decimal digits.
        /// </value>
        public int SignificantDecimalDigitsMaximumCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the tolerance offset value.
        /// </summary>
        /// <value>
        /// The tolerance offset value.
        /// Raw plc values will be converted to real values using an offset defined by this property in case of a tolerance was given.
        /// </value>
        public INumber ToleranceOffsetValue
        {
            get
            {
                 // With no decimal digits, the smallest step of one unit serves as the tolerance
                 // offset.
                 return CreateNumber(1);   
            }
        }

        /// <summary>
        /// Minimum value of this type.
        /// </summary>
        public INumber MinValue
        {
            get
            {
                return new UInt64Number(ulong.MinValue);
            }
        }
		/// <summary>
		/// Maximum value of this type.
		/// </summary>
		public INumber MaxValue
		{
			get
			{
				return new UInt64Number(ulong.MaxValue);
			}
		}
		
		/// <summary>
		/// Byte length of this type.
		/// </summary>
		public byte ByteLength
		{
            get
            {
            	return sizeof(ulong);
            }
		}

        /// <summary>
        ///	Gets a value indicating whether the value is signed.
        /// </summary>
        public bool IsSigned
        {
            get
            {
                // The arithmetic methods of other number types use this flag to decide whether to
                // read this number through ToInt64 or ToUInt64.
                return false;
            }
        }

        /// <summary>
        ///	Gets a value indicating weather this type is an floating point type.
        /// </summary>
        public bool IsFloat
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///	Gets a value indicating weather this type is an boolean type.
        /// </summary>
        public bool IsBool
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the specified number to the binary values.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        /// The number that is converted.
        /// </returns>
        public INumber ConvertBinary(INumber number)
        {
            if (number == null)
            {
                return null;
            }

            byte[] bytes = number.GetBytes();

            // Shorter types are zero-extended by copying into the low bytes; this matches the
            // value only on little-endian machines.
            if (bytes.Length < this.ByteLength)
            {
                var tmp = new byte[this.ByteLength];

                for (int index = 0; index < bytes.Length; index++)
                {
                    tmp[index] = bytes[index];
                }

                bytes = tmp;
            }

            return new UInt64Number(BitConverter.ToUInt64(bytes, 0));
        }

        /// <summary>
        /// Gets the format string used to display numbers of this type.
        /// </summary>
        /// <value>The number display format.</value>
        public string NumberDisplayFormatString
        {
            // F with zero decimals prints the integer with no fractional part, for example 42
            // becomes "42".
            get { return "F00"; }
        }

        /// <summary>
        /// Gets the format string used to serialize numbers of this type.
        /// </summary>
        /// <value>The number serialization format.</value>
        public string NumberSerializationFormatString
        {
            get { return "F00"; }
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
		{
			return "ULINT";
		}

		#endregion
    }
}
