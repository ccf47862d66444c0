using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data
{
	/// <summary>
	/// Defines the interface of a number object.
	/// </summary>
	public interface INumber
	{
		/// <summary>
		/// Gets the number set.
		/// </summary>
		/// <value>The number set.</value>
		INumberSet NumberSet
		{
			// Arithmetic between numbers of different sets relies on this to choose the result
			// set.
			get;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		object Value
		{
			get;
		}

		/// <summary>
		/// Return a new number as sum operand and given number.
		/// </summary>
		/// <param name="a">An addend for addition.</param>
		/// <returns>
		/// Another number as the sum of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Add( INumber a );

		/// <summary>
		/// Return a new number as sum operand and given number.
		/// </summary>
		/// <param name="a">An addend for addition.</param>
		/// <returns>
		/// Another number as the sum of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Add( float a );

		/// <summary>
		/// Return a new number as sum operand and given number.
		/// </summary>
		/// <param name="a">An addend for addition.</param>
		/// <returns>
		/// Another number as the sum of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Add( double a );

		/// <summary>
		/// Return a new number as sum operand and given number.
		/// </summary>
		/// <param name="a">An addend for addition.</param>
		/// <returns>
		/// Another number as the sum of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Add( int a );

		/// <summary>
		/// Return a new number as sum operand and given number.
		/// </summary>
		/// <param name="a">An addend for addition.</param>
		/// <returns>
		/// Another number as the sum of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Add( long a );

		/// <summary>
		/// Return a new number as difference operand and given number.
		/// </summary>
		/// <param name="a">A subtractor for subtraction.</param>
		/// <returns>
		/// Another number as the difference of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Sub( INumber a );

		/// <summary>
		/// Return a new number as difference operand and given number.
		/// </summary>
		/// <param name="a">A subtractor for subtraction.</param>
		/// <returns>
		/// Another number as the difference of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Sub( float a );

		/// <summary>
		/// Return a new number as difference operand and given number.
		/// </summary>
		/// <param name="a">A subtractor for subtraction.</param>
		/// <returns>
		/// Another number as the difference of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Sub( double a );

		/// <summary>
		/// Return a new number as difference operand and given number.
		/// </summary>
		/// <param name="a">A subtractor for subtraction.</param>
		/// <returns>
		/// Another number as the difference of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Sub( int a );

		/// <summary>
		/// Return a new number as difference operand and given number.
		/// </summary>
		/// <param name="a">A subtractor for subtraction.</param>
		/// <returns>
		/// Another number as the difference of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Sub( long a );

		/// <summary>
		/// Return a new number as product operand and given number.
		/// </summary>
		/// <param name="a">A factor for multiplication.</param>
		/// <returns>Another number as the product of this number and number a.</returns>
		/// <remarks>
		/// You may not multiply by any number beyond number set range borders.
		/// This and the argument number are not changed here!
		/// </remarks>
		INumber Mul( INumber a );

		/// <summary>
		/// Return a new number as product operand and given number.
		/// </summary>
		/// <param name="a">A factor for multiplication.</param>
		/// <returns>Another number as the product of this number and number a.</returns>
		/// <remarks>
		/// You may not multiply by any number beyond number set range borders.
		/// This and the argument number are not changed here!
		/// </remarks>
		INumber Mul( float a );

		/// <summary>
		/// Return a new number as product operand and given number.
		/// </summary>
		/// <param name="a">A factor for multiplication.</param>
		/// <returns>Another number as the product of this number and number a.</returns>
		/// <remarks>
		/// You may not multiply by any number beyond number set range borders.
		/// This and the argument number are not changed here!
		/// </remarks>
		INumber Mul( double a );

		/// <summary>
		/// Return a new number as product operand and given number.
		/// </summary>
		/// <param name="a">A factor for multiplication.</param>
		/// <returns>Another number as the product of this number and number a.</returns>
		/// <remarks>
		/// You may not multiply by any number beyond number set range borders.
		/// This and the argument number are not changed here!
		/// </remarks>
		INumber Mul( int a );

		/// <summary>
		/// Return a new number as product operand and given number.
		/// </summary>
		/// <param name="a">A factor for multiplication.</param>
		/// <returns>Another number as the product of this number and number a.</returns>
		/// <remarks>
		/// You may not multiply by any number beyond number set range borders.
		/// This and the argument number are not changed here!
		/// </remarks>
		INumber Mul( long a );

		/// <summary>
		/// Return a new number as quotient operand and given number.
		/// </summary>
		/// <param name="a">A divisor for division.</param>
		/// <returns>
		/// Another number as the quotient of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Div( INumber a );

		/// <summary>
		/// Return a new number as quotient operand and given number.
		/// </summary>
		/// <param name="a">A divisor for division.</param>
		/// <returns>
		/// Another number as the quotient of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Div( float a );

		/// <summary>
		/// Return a new number as quotient operand and given number.
		/// </summary>
		/// <param name="a">A divisor for division.</param>
		/// <returns>
		/// Another number as the quotient of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Div( double a );

		/// <summary>
		/// Return a new number as quotient operand and given number.
		/// </summary>
		/// <param name="a">A divisor for division.</param>
		/// <returns>
		/// Another number as the quotient of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Div( int a );

		/// <summary>
		/// Return a new number as quotient operand and given number.
		/// </summary>
		/// <param name="a">A divisor for division.</param>
		/// <returns>
		/// Another number as the quotient of this number and number a.
		/// </returns>
		/// <remarks>
		/// This and the argument number are not changed!
		/// </remarks>
		INumber Div( long a );

		/// <summary>
		/// Determines whether this number instance object has the same value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsEqualTo( INumber a );

		/// <summary>
		/// Determines whether this number instance object has the same value
		/// as the given one with a given tolerance.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <param name="tolerance">The allowed tolerance.</param>
		/// <returns>
		///   <c>true</c> if equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsEqualTo( INumber a, INumber tolerance );

		/// <summary>
		/// Determines whether this number instance object has the same value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsEqualTo( float a );

		/// <summary>
		/// Determines whether this number instance object has the same value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsEqualTo( double a );

		/// <summary>
		/// Determines whether this number instance object has the same value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsEqualTo( int a );

		/// <summary>
		/// Determines whether this number instance object has the same value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsEqualTo( long a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterThan( INumber a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater value
		/// than a given one with a given tolerance.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <param name="tolerance">The allowed tolerance.</param>
		/// <returns>
		///   <c>true</c> if greater; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterThan( INumber a, INumber tolerance );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterThan( float a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterThan( double a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterThan( int a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterThan( long a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterOrEqualThan( INumber a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater
		/// value as a equal given one with a given tolerance.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <param name="tolerance">The allowed tolerance.</param>
		/// <returns>
		///   <c>true</c> if greater or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterOrEqualThan( INumber a, INumber tolerance );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterOrEqualThan( float a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterOrEqualThan( double a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterOrEqualThan( int a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable greater
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if greater or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsGreaterOrEqualThan( long a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessThan( INumber a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a given one with a given tolerance.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <param name="tolerance">The allowed tolerance.</param>
		/// <returns>
		///   <c>true</c> if lesser; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessThan( INumber a, INumber tolerance );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessThan( float a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessThan( double a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessThan( int a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessThan( long a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessOrEqualThan( INumber a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a equal given one with a given tolerance.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <param name="tolerance">The allowed tolerance.</param>
		/// <returns>
		///   <c>true</c> if lesser or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessOrEqualThan( INumber a, INumber tolerance );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessOrEqualThan( float a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessOrEqualThan( double a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessOrEqualThan( int a );

		/// <summary>
		/// Determines whether this number instance object has an recognizable lesser
		/// value as a equal given one.
		/// </summary>
		/// <param name="a">The given number.</param>
		/// <returns>
		///   <c>true</c> if lesser or equal; otherwise, <c>false</c>.
		/// </returns>
		bool IsLessOrEqualThan( long a );

		/// <summary>
		/// Determines whether the value of this number is
		/// not presentable as a number. Means: The value is IEEE754
		/// representing 'Not a Number'.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the value of this number
		///     is 'Not a Number'; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Returns <c>false</c> for all number types not representing
		/// floating point values according IEEE754.
		/// </remarks>
		bool IsNaN();

		/// <summary>
		/// Returns the double representation of this number.
		/// </summary>
		/// <returns>The double representation.</returns>
		double ToDouble();

		/// <summary>
		/// Returns the single (float) representation of this number.
		/// </summary>
		/// <returns>The single (float) representation.</returns>
		float ToSingle();

		/// <summary>
		/// Returns the signed 32-bit integer representation of this number.
		/// </summary>
		/// <returns>The signed 32-bit integer representation.</returns>
		int ToInt32();

		/// <summary>
		/// Returns the signed 64-bit integer representation of this number.
		/// </summary>
		/// <returns>The signed 64-bit integer representation.</returns>
		long ToInt64();

		/// <summary>
		/// Returns the unsigned 64-bit integer representation of this number.
		/// </summary>
		/// <returns>The unsigned 64-bit integer representation.</returns>
		ulong ToUInt64();

		/// <summary>
		/// Returns the unsigned 32-bit integer representation of this number.
		/// </summary>
		/// <returns>The unsigned 32-bit integer representation.</returns>
		ulong ToUInt32();

		/// <summary>
		/// Returns the unsigned 16-bit integer representation of this number.
		/// </summary>
		/// <returns>The unsigned 16-bit integer representation.</returns>
		ulong ToUInt16();

		/// <summary>
		/// Gets all the bytes this number handles.
		/// </summary>
		/// <returns></returns>
		byte[] GetBytes();

		/// <summary>
		/// Returns text representation of this number in the given format.
		/// </summary>
		/// <param name="format">The number format.</param>
		/// <returns>
		/// Text representation of this number in the given format.
		/// </returns>
		string ToString( string format );

		/// <summary>
		/// Returns text representation of this number in the given format.
		/// </summary>
		/// <param name="format">The number format.</param>
		/// <param name="formatProvider">An object that supplies culture-specific formatting information.</param>
		/// <returns>
		/// Text representation of this number in the given format.
		/// </returns>
		string ToString( string format, IFormatProvider formatProvider );

		/// <summary>
		/// Returns text representation of this number in the given format.
		/// </summary>
		/// <param name="formatProvider">An object that supplies culture-specific formatting information.</param>
		/// <returns>
		/// Text representation of this number in the given format.
		/// </returns>
		string ToString( IFormatProvider formatProvider );
	}
}
