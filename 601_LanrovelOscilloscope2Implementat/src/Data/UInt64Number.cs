namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
	#region Using

	using System;
	using System.Globalization;
	using Engineering.Oscilloscope.Contracts.Model.Data;

	#endregion

	/// <summary>
	/// Number class to calculate with the different number types (Int32, UINT,...)
	/// </summary>
	internal struct UInt64Number : INumber
    {
		#region Fields

		/// <summary>
		/// The wrapped value.
		/// </summary>
		private readonly ulong _number;

		/// <summary>
		/// The number set shared by all numbers of this type.
		/// </summary>
		private static UInt64NumberSet _factory;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UInt64Number"/> struct.
		/// </summary>
		/// <param name="number">The number.</param>
		internal UInt64Number(ulong number)
		{
			_number = number;
		}

        #endregion

		#region Math operations

		/// <summary>
		/// Adds the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Add(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

		    // A signed operand is reinterpreted as its two's-complement bit pattern, so adding -1
		    // wraps to subtracting 1 (5 + (ulong)-1 gives 4); overflow wraps silently unless the
		    // build checks arithmetic.
		    return a.NumberSet.IsSigned ? new UInt64Number(_number + (ulong)a.ToInt64()) : new UInt64Number(_number + a.ToUInt64());
		}

		/// <summary>
		/// Adds the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Add(float a)
		{
			// Convert.ToUInt64 rounds the float to the nearest integer, with halves going to even,
			// and throws OverflowException for negative values below -0.5, so Add(2.5f) adds 2 and
			// Add(3.5f) adds 4.
			return new UInt64Number(_number + Convert.ToUInt64(a));
		}

		/// <summary>
		/// Adds the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Add(double a)
		{
			return new UInt64Number(_number + Convert.ToUInt64(a));
		}

		/// <summary>
		/// Adds the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Add(int a)
		{
			return new UInt64Number(_number + Convert.ToUInt64(a));
		}

		/// <summary>
		/// Adds the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Add(long a)
		{
			return new UInt64Number(_number + Convert.ToUInt64(a));
		}

		/// <summary>
		/// Subtracts the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Sub(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

            // A negative signed operand becomes a huge unsigned value, so the subtraction wraps
            // back to an addition: 5 - (ulong)-3 gives 8. Subtracting past zero wraps toward
            // ulong.MaxValue instead of throwing.
            return a.NumberSet.IsSigned ? new UInt64Number(_number - (ulong)a.ToInt64()) : new UInt64Number(_number - a.ToUInt64());
		}

		/// <summary>
		/// Subtracts the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Sub(float a)
		{
			// The operand is rounded before subtracting, so Sub(0.4f) subtracts 0 and Sub(0.6f)
			// subtracts 1.
			return new UInt64Number(_number - Convert.ToUInt64(a));
		}

		/// <summary>
		/// Subtracts the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Sub(double a)
		{
			return new UInt64Number(_number - Convert.ToUInt64(a));
		}

		/// <summary>
		/// Subtracts the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Sub(int a)
		{
			// Convert.ToUInt64 throws OverflowException for a negative int, so unlike Sub(INumber)
			// a negative operand here is never turned into an addition.
			return new UInt64Number(_number - Convert.ToUInt64(a));
		}

		/// <summary>
		/// Subtracts the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Sub(long a)
		{
			return new UInt64Number(_number - Convert.ToUInt64(a));
		}

		/// <summary>
		/// Multiple with the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Mul(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

			// A negative signed factor is multiplied as its two's-complement pattern; the product
			// wraps modulo 2^64, so for nonzero values the result equals the true negative product
			// reinterpreted as unsigned.
			return a.NumberSet.IsSigned ? new UInt64Number(_number * (ulong)a.ToInt64()) : new UInt64Number(_number * a.ToUInt64());
		}

		/// <summary>
		/// Multiple with the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Mul(float a)
		{
			// The factor is rounded to an integer first, so Mul(0.4f) always gives 0 and
			// fractional scaling is lost.
			return new UInt64Number(_number * Convert.ToUInt64(a));
		}

		/// <summary>
		/// Multiple with the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Mul(double a)
		{
			return new UInt64Number(_number * Convert.ToUInt64(a));
		}

		/// <summary>
		/// Multiple with the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Mul(int a)
		{
			return new UInt64Number(_number * Convert.ToUInt64(a));
		}

		/// <summary>
		/// Multiple with the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Mul(long a)
		{
			return new UInt64Number(_number * Convert.ToUInt64(a));
		}

		/// <summary>
		/// Divides the specified number.
		/// </summary>
		/// <param name="a">
		/// the number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Div(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

			// Division by a zero operand throws DivideByZeroException. A negative signed divisor
			// becomes a value near 2^64, so the quotient is usually 0.
			return a.NumberSet.IsSigned ? new UInt64Number(_number / (ulong)a.ToInt64()) : new UInt64Number(_number / a.ToUInt64());
		}

		/// <summary>
		/// Divides the specified number.
		/// </summary>
		/// <param name="a">
		/// the number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Div(float a)
		{
			// The divisor is rounded first, so any value below 0.5 rounds to 0 and throws
			// DivideByZeroException rather than giving a large quotient.
			return new UInt64Number(_number / Convert.ToUInt64(a));
		}

		/// <summary>
		/// Divides the specified number.
		/// </summary>
		/// <param name="a">
		/// the number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Div(double a)
		{
			return new UInt64Number(_number / Convert.ToUInt64(a));
		}

		/// <summary>
		/// Divides the specified number.
		/// </summary>
		/// <param name="a">
		/// the number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Div(int a)
		{
			return new UInt64Number(_number / Convert.ToUInt64(a));
		}

		/// <summary>
		/// Divides the specified number.
		/// </summary>
		/// <param name="a">
		/// the number.
		/// </param>
		/// <returns>
		/// Result of the math operation
		/// </returns>
		public INumber Div(long a)
		{
			return new UInt64Number(_number / Convert.ToUInt64(a));
		}
		#endregion

		#region Convert and compare methods

		/// <summary>
		/// Determines whether the number is NaN.
		/// </summary>
		/// <returns>Flag, indicating whether the number is NaN</returns>
		public bool IsNaN()
		{
			// An integer value can never be NaN.
			return false;
		}

		/// <summary>
		/// Converts the wrapped value to double.
		/// </summary>
		/// <returns>The result as double.</returns>
		public double ToDouble()
		{
			return Convert.ToDouble(_number);
		}

		/// <summary>
		/// Converts the wrapped value to single (float).
		/// </summary>
		/// <returns>The result as single (float).</returns>
		public float ToSingle()
		{
			return Convert.ToSingle(_number);
		}

		/// <summary>
		/// Converts the wrapped value to Int32.
		/// </summary>
		/// <returns>The result as Int32.</returns>
		public int ToInt32()
		{
			// Throws OverflowException for values above int.MaxValue, while ToInt64 below
			// reinterprets bits without checking.
			return Convert.ToInt32(_number);
		}

		/// <summary>
		/// Converts the wrapped value to Int64.
		/// </summary>
		/// <returns>The result as Int64.</returns>
		public long ToInt64()
		{
			// Unchecked cast: values above long.MaxValue come back negative, and the signed
			// branches of the arithmetic methods depend on this round trip.
			return (long)_number;
		}

		/// <summary>
		/// Converts the wrapped value to UInt16.
		/// </summary>
		/// <returns>The result as UInt16.</returns>
		public ulong ToUInt16()
		{
			// Throws OverflowException for values above ushort.MaxValue; the result is widened
			// back to ulong by the return type.
			return Convert.ToUInt16(_number);
		}

		/// <summary>
		/// Converts the wrapped value to UInt32.
		/// </summary>
		/// <returns>The result as UInt32.</returns>
		public ulong ToUInt32()
		{
			return Convert.ToUInt32(_number);
		}

		/// <summary>
		/// Converts the wrapped value to UInt64.
		/// </summary>
		/// <returns>The result as UInt64.</returns>
		public ulong ToUInt64()
		{
			return Convert.ToUInt64(_number);
		}

		/// <summary>
		/// Gets the bytes.
		/// </summary>
		/// <returns>
		/// Processzed bytes
		/// </returns>
		public byte[] GetBytes()
		{
			// Byte order follows the machine's endianness, always 8 bytes for this type.
			return BitConverter.GetBytes(_number);
		}

		/// <summary>
		/// Converts numeric value to string using format.
		/// </summary>
		/// <param name="format">
		/// Format definition
		/// </param>
		/// <returns>
		/// String representation of number
		/// </returns>
		public string ToString(string format)
		{
			return _number.ToString(format, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts numeric value to string using format.
		/// </summary>
		/// <param name="format">
		/// Format definition
		/// </param>
		/// <param name="formatProvider">
		/// Format provider.
		/// </param>
		/// <returns>
		/// String representation of number
		/// </returns>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return _number.ToString(format, formatProvider);
		}

		/// <summary>
		/// Converts numeric value to string using format.
		/// </summary>
		/// <param name="formatProvider">
		///  Format provider.
		/// </param>
		/// <returns>
		/// String representation of number
		/// </returns>
		public string ToString(IFormatProvider formatProvider)
		{
			return _number.ToString(formatProvider);
		}

		/// <summary>
		/// Converts the numeric value of wrapped value to its equivalent String representation.
		/// </summary>
		/// <returns>
		/// The string representation of the value of this instance.
		/// </returns>
		public override string ToString()
		{
			// Uses the number set's display format, so ToString output with no arguments always
			// matches what NumberDisplayFormatString specifies.
			return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Determines whether the specified number is equal.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether the specified number is equal.
		/// </returns>
		public bool IsEqualTo(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

		    // Any conversion failure from the other number, for example an overflow, is treated as
		    // not equal instead of propagating.
		    try
			{
				return _number == a.ToUInt64();
			}
			catch (Exception)
			{
				return false;
			}
		}

        /// <summary>
        /// Determines whether the specified number is equal.
        /// </summary>
        /// <param name="a">
        /// The number.
        /// </param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// Flag, indicating whether the specified number is equal.
        /// </returns>
        public bool IsEqualTo(INumber a, INumber tolerance)
	    {
            // The tolerance is ignored; equality is exact for this integer type.
            return IsEqualTo(a);
	    }

		/// <summary>
		/// Determines whether the specified number is equal.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether the specified number is equal.
		/// </returns>
		public bool IsEqualTo(float a)
		{
			// Comparisons with float and double convert the ulong to floating point, so large
			// values can compare equal to a neighbouring float.
			return _number == a;
		}

		/// <summary>
		/// Determines whether the specified number is equal.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether the specified number is equal.
		/// </returns>
		public bool IsEqualTo(double a)
		{
			return _number == a;
		}

		/// <summary>
		/// Determines whether the specified number is equal.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether the specified number is equal.
		/// </returns>
		public bool IsEqualTo(int a)
		{
			// Throws OverflowException for a negative argument instead of returning false.
			return _number == Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether the specified number is equal.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether the specified number is equal.
		/// </returns>
		public bool IsEqualTo(long a)
		{
			return _number == Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether it is greater than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is greater than the specified number.
		/// </returns>
		public bool IsGreaterThan(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
			
			return _number > a.ToUInt64();
		}

        /// <summary>
        /// Determines whether it is greater than the specified number.
        /// </summary>
        /// <param name="a">
        /// The number.
        /// </param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// Flag, indicating whether it is greater than the specified number.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The argument a should not be null.
        /// </exception>
        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

            // True if this value exceeds either bound a + tolerance or a - tolerance; because of
            // the OR, it is enough to exceed the lower bound. A null tolerance is not checked here
            // and reaches a.Add.
            return IsGreaterThan(a.Add(tolerance)) || IsGreaterThan(a.Sub(tolerance));
        }

		/// <summary>
		/// Determines whether it is greater than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is greater than the specified number.
		/// </returns>
		public bool IsGreaterThan(float a)
		{
			return _number > a;
		}

		/// <summary>
		/// Determines whether it is greater than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is greater than the specified number.
		/// </returns>
		public bool IsGreaterThan(double a)
		{
			return _number > a;
		}

		/// <summary>
		/// Determines whether it is greater than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is greater than the specified number.
		/// </returns>
		public bool IsGreaterThan(int a)
		{
			return _number > Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether it is greater than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is greater than the specified number.
		/// </returns>
		public bool IsGreaterThan(long a)
		{
			return _number > Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether is greater or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is greater or equal than the specified number.
		/// </returns>
		public bool IsGreaterOrEqualThan(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
			
			return _number >= a.ToUInt64();
		}

        /// <summary>
        /// Determines whether is greater or equal than the specified number.
        /// </summary>
        /// <param name="a">
        /// The number.
        /// </param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// Flag, indicating whether is greater or equal than the specified number.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The argument a should not be null.
        /// or
        /// The argument tolerance should not be null.
        /// </exception>
        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }

            // True if this value reaches the lower bound a - tolerance, given that Sub does not
            // wrap; with a = 10 and tolerance = 1, the value 9 passes.
            return IsGreaterOrEqualThan(a.Add(tolerance)) || IsGreaterOrEqualThan(a.Sub(tolerance));
        }

		/// <summary>
		/// Determines whether is greater or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is greater or equal than the specified number.
		/// </returns>
		public bool IsGreaterOrEqualThan(float a)
		{
			return _number >= a;
		}

		/// <summary>
		/// Determines whether is greater or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is greater or equal than the specified number.
		/// </returns>
		public bool IsGreaterOrEqualThan(double a)
		{
			return _number >= a;
		}

		/// <summary>
		/// Determines whether is greater or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is greater or equal than the specified number.
		/// </returns>
		public bool IsGreaterOrEqualThan(int a)
		{
			return _number >= Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether is greater or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is greater or equal than the specified number.
		/// </returns>
		public bool IsGreaterOrEqualThan(long a)
		{
			return _number >= Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether it is less than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is less than the specified number.
		/// </returns>
		public bool IsLessThan(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

			return _number < a.ToUInt64();
		}

        /// <summary>
        /// Determines whether it is less than the specified number.
        /// </summary>
        /// <param name="a">
        /// The number.
        /// </param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// Flag, indicating whether it is less than the specified number.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">The argument a should not be null.</exception>
        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

            // True when below the upper bound a + tolerance; with a = 10 and tolerance = 1, the
            // value 10 passes.
            return IsLessThan(a.Add(tolerance)) || IsLessThan(a.Sub(tolerance));
        }

		/// <summary>
		/// Determines whether it is less than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is less than the specified number.
		/// </returns>
		public bool IsLessThan(float a)
		{
			return _number < a;
		}

		/// <summary>
		/// Determines whether it is less than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is less than the specified number.
		/// </returns>
		public bool IsLessThan(double a)
		{
			return _number < a;
		}

		/// <summary>
		/// Determines whether it is less than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is less than the specified number.
		/// </returns>
		public bool IsLessThan(int a)
		{
			return _number < Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether it is less than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether it is less than the specified number.
		/// </returns>
		public bool IsLessThan(long a)
		{
			return _number < Convert.ToUInt64(a);
		}
		
		/// <summary>
		/// Determines whether is less or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is less or equal than the specified number.
		/// </returns>
		public bool IsLessOrEqualThan(INumber a)
		{
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
			
			return _number <= a.ToUInt64();
		}

        /// <summary>
        /// Determines whether is less or equal than the specified number.
        /// </summary>
        /// <param name="a">
        /// The number.
        /// </param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// Flag, indicating whether is less or equal than the specified number.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The argument a should not be null.
        /// or
        /// The argument tolerance should not be null.
        /// </exception>
        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }

            if (tolerance == null)
            {
                throw new ArgumentNullException("tolerance");
            }

            // True when at or below a + tolerance, so the tolerance widens the accepted range
            // upward.
            return IsLessOrEqualThan(a.Add(tolerance)) || IsLessOrEqualThan(a.Sub(tolerance));
        }

		/// <summary>
		/// Determines whether is less or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is less or equal than the specified number.
		/// </returns>
		public bool IsLessOrEqualThan(float a)
		{
			return _number <= a;
		}

		/// <summary>
		/// Determines whether is less or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is less or equal than the specified number.
		/// </returns>
		public bool IsLessOrEqualThan(double a)
		{
			return _number <= a;
		}

		/// <summary>
		/// Determines whether is less or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is less or equal than the specified number.
		/// </returns>
		public bool IsLessOrEqualThan(int a)
		{
			return _number <= Convert.ToUInt64(a);
		}

		/// <summary>
		/// Determines whether is less or equal than the specified number.
		/// </summary>
		/// <param name="a">
		/// The number.
		/// </param>
		/// <returns>
		/// Flag, indicating whether is less or equal than the specified number.
		/// </returns>
		public bool IsLessOrEqualThan(long a)
		{
			return _number <= Convert.ToUInt64(a);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the number set this number belongs to.
		/// </summary>
		public INumberSet NumberSet
		{
			get
			{
				// Created lazily and shared by all instances; the unsynchronised check can create
				// more than one set when threads race, and only the last stored one is kept.
				return _factory ?? (_factory = new UInt64NumberSet());
			}
		}

		/// <summary>
		/// Gets the wrapped value.
		/// </summary>
		public object Value
		{
			get
			{
				// Returns the ulong boxed, so callers must unbox it as ulong.
				return _number;
			}
		}

		#endregion
	}
}
