using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data
{
	/// <summary>
	/// Defines symbols used for internal used special numbers.
	/// </summary>
	public enum NumberSymbol : int
	{
		/// <summary>
		/// The explicit values decide the integer of each symbol, not the declaration order.
		/// NotANumber is 5 though listed last, and the infinities are -8 and 8.
		/// </summary>
		NegativeInfinity = -8,
		/// <summary>
		/// Zero and One are 0 and 1, so casting those integers gives the matching symbols.
		/// </summary>
		Zero = 0,
		One = 1,
		E = 2,
		π = 3,
		ε = 4,
		PositiveInfinity = 8,
		/// <summary>
		/// This is declared last but has value 5, so a sorted list of the values does not match the
		/// source order.
		/// </summary>
		NotANumber = 5,
	}

	/// <summary>
	/// Defines the interface of a number set.
	/// </summary>
	public interface INumberSet
	{
		/// <summary>
		/// Creates a number.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns></returns>
		INumber CreateNumber( INumber a );

		/// <summary>
		/// Creates the number.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns></returns>
		INumber CreateNumber( float a );

		/// <summary>
		/// Creates a number.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns></returns>
		INumber CreateNumber( double a );

		/// <summary>
		/// Creates a number.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns></returns>
		INumber CreateNumber( int a );

		/// <summary>
		/// Creates a number.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns></returns>
		INumber CreateNumber( long a );

		/// <summary>
		/// Creates a number from a neutral representation like 'π', 'E-1', '∞', etc.
		/// Resulting in an INumber object of this set.
		/// </summary>
		/// <param name="a">A string number representation.</param>
		/// <returns>
		/// The a number object of this set.
		/// </returns>
		INumber CreateNumber( string a );

		/// <summary>
		/// Creates the number.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <param name="formatProvider">The format provider.</param>
		/// <returns></returns>
		INumber CreateNumber( string a, IFormatProvider formatProvider );

		/// <summary>
		/// Creates a number.
		/// </summary>
		/// <param name="numberSymbol">The number symbol.</param>
		/// <returns></returns>
		INumber CreateNumber( NumberSymbol numberSymbol );

		/// <summary>
		/// Creates the number.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="offset">The offset.</param>
		/// <returns></returns>
		INumber CreateNumber( ref byte[] array, int offset );

		/// <summary>
		/// Creates the number for the fitting number set.
		/// </summary>
		/// <param name="a">The number.</param>
		/// <returns>An <see cref="INumber"/> object.</returns>
		INumber CreateNumber( object a );

		/// <summary>
		/// Gets the significant decimal digits count.
		/// </summary>
		/// <value>The significant decimal digits count.</value>
		int SignificantDecimalDigitsMaximumCount
		{
			// This bounds how many digits formatting and comparison can treat as meaningful.
			get;
		}

		/// <summary>
		/// Gets a value which is used to to tolerate rounding value pollution.
		/// </summary>
		/// <value>A value which is used to tolerate rounding value pollution.</value>
		INumber ToleranceOffsetValue
		{
			// The tolerance comparisons on INumber can use this to absorb rounding errors. It
			// belongs to the set, so each set may differ.
			get;
		}

		/// <summary>
		/// Gets the minimal value.
		/// </summary>
		INumber MinValue
		{
			// Results beyond MinValue or MaxValue are outside the set. Mul documents that factors
			// beyond these borders are not allowed.
			get;
		}

		/// <summary>
		/// Gets the maximum value.
		/// </summary>
		INumber MaxValue
		{
			get;
		}

		/// <summary>
		/// Gets the length of the byte.
		/// </summary>
		/// <value>The length of the byte.</value>
		byte ByteLength
		{
			// This is the count of bytes read by CreateNumber(ref byte[], int). The offset plus
			// this length must fit in the array.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is signed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is signed; otherwise, <c>false</c>.
		/// </value>
		bool IsSigned
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is float.
		/// </summary>
		/// <value><c>true</c> if this instance is float; otherwise, <c>false</c>.</value>
		bool IsFloat
		{
			// IsNaN can only be true for float sets; other sets always return false.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is bool.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is bool; otherwise, <c>false</c>.
		/// </value>
		bool IsBool
		{
			get;
		}

		/// <summary>
		/// Converts immanent binary representation of a received aggregation and converts in to another set type.
		/// </summary>
		/// <param name="number">A TO received number object aggregated of its TODescription.numberType'.</param>
		/// <returns>An object of this number set type immanent converted from the received number type.</returns>
		/// <remarks>Use the receiving number as basis.</remarks>
		INumber ConvertBinary( INumber number );

		/// <summary>
		/// Returns the number display format used by .Net Framework function 'ToString'.
		/// </summary>
		/// <value>The number display format.</value>
		string NumberDisplayFormatString
		{
			// This format is for display. Use NumberSerializationFormatString when writing values
			// for the protocol.
			get;
		}

		/// <summary>
		/// Returns the number display format used by the native protocol for serialization 'ToString'.
		/// </summary>
		/// <value>The number display format.</value>
		string NumberSerializationFormatString
		{
			get;
		}
	}
}
